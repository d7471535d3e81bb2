/*
 * Builds compressed Pure3D data inside the test and checks that Pure3D.File and P3D.Load read it.
 * Compress writes a signature word and the full length, then two halves, each as its encoded size,
 * its plain size and EncodeBlock's tokens. EncodeBlock emits only literal runs and runs repeating
 * the previous byte, and never looks back past its own half.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalnoZo.Radical;
using Xunit;
using static DalnoZo.Radical.Pure3D;
using static DalnoZo.Radical.Pure3D.Chunk;

namespace MapDataViewer.Tests
{
    public class CompressedTests
    {
        /// <summary>A run of tokens: literal runs, and repeats of the byte before as matches at distance 1 (their copies overlap).</summary>
        static byte[] EncodeBlock(byte[] Bytes, int Start, int End)
        {
            var Tokens = new List<byte>();
            var Literal = new List<byte>();

            // A count below 16 goes in the token's low bits. A larger one leaves them zero and
            // follows as count − 15, with a 0 byte for each 255 taken off while more than 255
            // remains: 300 gives the code, 0, then 30, for 15 + 255 + 30.
            void Count(int Code, int Count)
            {
                if (Count < 16) { Tokens.Add((byte)(Code | Count)); return; }
                Tokens.Add((byte)Code);
                for (Count -= 15; Count > 255; Count -= 255) Tokens.Add(0);
                Tokens.Add((byte)Count);
            }

            void Flush()
            {
                for (int n = Literal.Count; n > 0;)
                {
                    // Counts whose n − 15 is a multiple of 255 (15, 270, 525) are never written:
                    // such a literal run goes as n − 1 and then 1, and a match run is shortened by
                    // one just below.
                    int Take = (n - 15) % 255 == 0 ? n - 1 : n;
                    Count(0, Take);
                    Tokens.AddRange(Literal.Take(Take));
                    Literal.RemoveRange(0, Take);
                    n -= Take;
                }
            }

            for (int i = Start; i < End;)
            {
                int Run = 0;
                while (i > Start && i + Run < End && Bytes[i + Run] == Bytes[i - 1]) Run++;
                if ((Run - 15) % 255 == 0) Run--;
                // Runs shorter than 3 stay literal; the 0 after a match count is its distance
                // byte.
                if (Run >= 3)
                {
                    Flush();
                    Count(0x10, Run);
                    Tokens.Add(0);
                    i += Run;
                }
                else
                    Literal.Add(Bytes[i++]);
            }
            Flush();
            return Tokens.ToArray();
        }

        static byte[] Compress(byte[] Bytes)
        {
            var Stream = new MemoryStream();
            var Writer = new BinaryWriter(Stream);
            Writer.Write(0x5A443350u);
            Writer.Write((uint)Bytes.Length);
            int Half = Bytes.Length / 2;
            foreach (var (Start, End) in new[] { (0, Half), (Half, Bytes.Length) })
            {
                var Block = EncodeBlock(Bytes, Start, End);
                Writer.Write((uint)Block.Length);
                Writer.Write((uint)(End - Start));
                Writer.Write(Block);
            }
            return Stream.ToArray();
        }

        [Fact]
        public void CompressedFileOpensToTheSameChunks()
        {
            var File = Pure3DTests.MakeFile();
            P3D.Add(File.RootChunk, (Types)0x7777, new UnknownData { Data = new byte[600] });
            var Bytes = P3D.Save(File);
            var Compressed = Compress(Bytes);
            Assert.Contains((byte)0x10, Compressed); // an extended match

            // Preceded by other bytes: offsets in the file are counted from the start of the uncompressed data.
            var Stream = new MemoryStream();
            Stream.Write(new byte[8], 0, 8);
            Stream.Write(Compressed, 0, Compressed.Length);
            Stream.Position = 8;

            var Read = new Pure3D.File(Stream);
            Assert.True(Read.Compressed);
            Assert.Equal(6, Read.RootChunk.Children.Count);
            Assert.Equal(Bytes, P3D.Save(Read));
        }

        [Fact]
        public void WrongInnerSignatureIsRefused()
        {
            var Bytes = P3D.Save(Pure3DTests.MakeFile());
            // Only the first byte of the uncompressed data changes, so the compressed wrapper
            // itself stays well formed.
            Bytes[0] = (byte)'X';
            Assert.Throws<FileLoadException>(() => P3D.Load(Compress(Bytes)));
        }
    }
}
