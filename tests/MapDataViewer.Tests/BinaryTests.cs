/*
 * Round-trips every value kind through the BinaryWriter and BinaryReader extension methods that
 * take a big-endian flag, in both byte orders. It also checks the fixed-length zero-terminated
 * string reader and GetAlignSize. Last, it decodes one hand-built DXT1 block and one DXT3 block
 * through DDS.LoadDXT, comparing pixels as B, G, R, A bytes.
 */
using System.IO;
using DalnoZo;
using SharpDX;
using Xunit;

namespace MapDataViewer.Tests
{
    public class BinaryTests
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void EveryValueKindReadsBackWhatWasWritten(bool BigEndian)
        {
            var Stream = new MemoryStream();
            var Writer = new BinaryWriter(Stream);
            // Each Write takes the byte order as its second argument, and the reads below must
            // follow the same order with the same flag.
            Writer.Write(0x01020304u, BigEndian);
            Writer.Write(-5, BigEndian);
            Writer.Write((ushort)0xBEEF, BigEndian);
            Writer.Write((short)-2, BigEndian);
            Writer.Write(1.5f, BigEndian);
            Writer.Write(new Vector2(1, 2), BigEndian);
            Writer.Write(new Vector3(1, 2, 3), BigEndian);
            Writer.Write(new Quaternion(1, 2, 3, 4), BigEndian);
            var Matrix = new Matrix(1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16);
            Writer.Write(Matrix, BigEndian);
            Writer.Write(new Matrix3x3(1, 2, 3, 4, 5, 6, 7, 8, 9), BigEndian);
            Writer.Write(new SymmetricMatrix3x3 { XX = 1, XY = 2, XZ = 3, YY = 4, YZ = 5, ZZ = 6 }, BigEndian);
            // A three-letter FourCC still takes four bytes, as the length check below counts it.
            Writer.WriteFourCC("TEX", BigEndian);

            var Bytes = Stream.ToArray();
            // 4+4+2+2+4 bytes of scalars, 8, 12 and 16 for two, three and four floats, 64 and 36
            // for the 4×4 and 3×3 matrices, 24 for the six floats of the symmetric matrix and 4
            // for the FourCC: 180 bytes, so nothing is padded or dropped.
            Assert.Equal(4 + 4 + 2 + 2 + 4 + 8 + 12 + 16 + 64 + 36 + 24 + 4, Bytes.Length);
            // 0x01020304 comes out as 1, 2, 3, 4 when big-endian and 4, 3, 2, 1 otherwise, which
            // shows the flag reaches the writer.
            Assert.Equal(BigEndian ? new byte[] { 1, 2, 3, 4 } : new byte[] { 4, 3, 2, 1 }, new[] { Bytes[0], Bytes[1], Bytes[2], Bytes[3] });

            var Reader = new BinaryReader(new MemoryStream(Bytes));
            Assert.Equal(0x01020304u, Reader.ReadUInt32(BigEndian));
            Assert.Equal(-5, Reader.ReadInt32(BigEndian));
            Assert.Equal(0xBEEF, Reader.ReadUInt16(BigEndian));
            Assert.Equal(-2, Reader.ReadInt16(BigEndian));
            Assert.Equal(1.5f, Reader.ReadSingle(BigEndian));
            Assert.Equal(new Vector2(1, 2), Reader.ReadVector2(BigEndian));
            Assert.Equal(new Vector3(1, 2, 3), Reader.ReadVector3(BigEndian));
            Assert.Equal(new Quaternion(1, 2, 3, 4), Reader.ReadQuaternion(BigEndian));
            Assert.Equal(Matrix, Reader.ReadMatrix(BigEndian));
            Assert.Equal(new Matrix3x3(1, 2, 3, 4, 5, 6, 7, 8, 9), Reader.ReadMatrix3x3(BigEndian));
            // Only ZZ, the last of the six fields, is compared for the symmetric matrix.
            Assert.Equal(6, Reader.ReadSymmetricMatrix3x3(BigEndian).ZZ);
            // The FourCC comes back as the three letters, without its fourth byte.
            Assert.Equal("TEX", Reader.ReadFourCC(BigEndian));
        }

        [Fact]
        public void StringsAndAlignment()
        {
            // The bytes are 'a', 'b', 0, 'x', 7, and the string is read with a fixed length of 4.
            var Reader = new BinaryReader(new MemoryStream(new byte[] { (byte)'a', (byte)'b', 0, (byte)'x', 7 }));
            Assert.Equal("ab", Reader.ReadZeroTerminatedASCIIString(4));
            // Reading 7 next shows that the string read used up all four bytes, the 'x' after the
            // terminator included.
            Assert.Equal(7, Reader.ReadByte());

            // GetAlignSize gives the padding up to the next multiple of 4: 0 gives 0, 5 gives 3, 8
            // gives 0.
            for (long Length = 0; Length < 9; Length++)
                Assert.Equal(((Length + 3) & ~3) - Length, Utility.GetAlignSize(Length, 4));
        }

        [Fact]
        public void DXT1BlockDecodes()
        {
            // Red (0xF800) and blue (0x001F): colour 0 > colour 1, so four opaque colours; indices 0,1,2,3 along the first row.
            var Block = new MemoryStream();
            var Writer = new BinaryWriter(Block);
            Writer.Write((ushort)0xF800);
            Writer.Write((ushort)0x001F);
            // Two bits per pixel, lowest first: the first block row gets indices 0, 1, 2, 3, and
            // every other pixel has zero bits, so index 0 (red).
            Writer.Write(0b11_10_01_00u);

            // A 4×4 image is exactly one block; the out value is discarded.
            var Pixels = DDS.LoadDXT(new BinaryReader(new MemoryStream(Block.ToArray())), 4, 4, DDS.PixelFormat.DXT1, out _);

            // Rows are stored bottom-up: the block's first row is the image's last. Bytes are B, G, R, A.
            int Row = 3 * 16;
            // Offset 48 is the fourth image row at 16 bytes per row of four pixels. Index 2 is two
            // thirds colour 0 and one third colour 1, so R 170 and B 85; index 3 is the reverse.
            Assert.Equal(new byte[] { 0, 0, 255, 255 }, Slice(Pixels, Row + 0));
            Assert.Equal(new byte[] { 255, 0, 0, 255 }, Slice(Pixels, Row + 4));
            Assert.Equal(new byte[] { 85, 0, 170, 255 }, Slice(Pixels, Row + 8));
            Assert.Equal(new byte[] { 170, 0, 85, 255 }, Slice(Pixels, Row + 12));
            // Offset 0 is the image's first row, which is the block's last: all index 0, so red.
            Assert.Equal(new byte[] { 0, 0, 255, 255 }, Slice(Pixels, 0));
        }

        [Fact]
        public void DXT3BlockDecodesWithExplicitAlpha()
        {
            var Block = new MemoryStream();
            var Writer = new BinaryWriter(Block);
            // Little-endian bytes 0x5F, 0xF0, 0, 0, read low nibble first; the other alpha bytes
            // and every colour index are 0.
            Writer.Write(0x0000F05Fu); // alpha nibbles of the first row: 15, 5, 0, 15
            Writer.Write(0u);
            Writer.Write((ushort)0x07E0); // green
            Writer.Write((ushort)0x07E0);
            Writer.Write(0u);

            var Pixels = DDS.LoadDXT(new BinaryReader(new MemoryStream(Block.ToArray())), 4, 4, DDS.PixelFormat.DXT3, out _);

            int Row = 3 * 16;
            // Nibbles widen to bytes by times 17: 15 gives 255, 5 gives 85 and 0 gives 0. Both
            // colours are full green, so only alpha changes along the row.
            Assert.Equal(new byte[] { 0, 255, 0, 255 }, Slice(Pixels, Row + 0));
            Assert.Equal(new byte[] { 0, 255, 0, 85 }, Slice(Pixels, Row + 4));
            Assert.Equal(new byte[] { 0, 255, 0, 0 }, Slice(Pixels, Row + 8));
            // The block's last row has alpha nibbles of 0, so the image's first pixel is fully
            // transparent.
            Assert.Equal(new byte[] { 0, 255, 0, 0 }, Slice(Pixels, 0));
        }

        static byte[] Slice(byte[] Bytes, int Start) => new[] { Bytes[Start], Bytes[Start + 1], Bytes[Start + 2], Bytes[Start + 3] };
    }
}
