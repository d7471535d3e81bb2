/*
 * Describes an image chunk's header: after the name handled by NamedData come seven 32-bit fields
 * for version, width, height, bit depth, palette and alpha flags, and format. Read and Write
 * handle them in the same fixed order, and GetLength adds 28 bytes to the name's length. No pixel
 * bytes are held by this type.
 */
using System.IO;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            public class ImageData : NamedData
            {
                /// <summary>
                /// Codes follow declaration order from 0: Raw is 0, PNG 1, DXT1 6, GCDXT1 19, Other
                /// 20, Invalid 21; PSP4Bit is set to 25, leaving 22 to 24 unnamed.
                /// </summary>
                public enum Formats : uint
                {
                    Raw,
                    [Data.Name("Portable Network Graphics")]
                    PNG,
                    [Data.Name("Truevision TGA")]
                    TGA,
                    BMP,
                    IPU,
                    DXT,
                    DXT1,
                    DXT2,
                    DXT3,
                    DXT4,
                    DXT5,
                    [Data.Name("PlayStation 2 (4-bit)")]
                    PS24Bit,
                    [Data.Name("PlayStation 2 (8-bit)")]
                    PS28Bit,
                    [Data.Name("PlayStation 2 (16-bit)")]
                    PS216Bit,
                    [Data.Name("PlayStation 2 (32-bit)")]
                    PS232Bit,
                    [Data.Name("GameCube (4-bit)")]
                    GC4Bit,
                    [Data.Name("GameCube (8-bit)")]
                    GC8Bit,
                    [Data.Name("GameCube (16-bit)")]
                    GC16Bit,
                    [Data.Name("GameCube (32-bit)")]
                    GC32Bit,
                    [Data.Name("GameCube (DXT1)")]
                    GCDXT1,
                    Other,
                    Invalid,
                    [Data.Name("PlayStation Portable (4-bit)")]
                    PSP4Bit = 25,

                }

                public uint Version;
                public uint Width;
                public uint Height;
                [Data.Name("Bits per pixel")]
                public uint Bpp;
                /// <summary>
                /// Tagged Boolean but kept as uint, so any value read is written back unchanged.
                /// </summary>
                [Data.Name("Palettised")]
                [Data.Boolean]
                public uint Palettized;
                [Data.Name("Has alpha")]
                [Data.Boolean]
                public uint HasAlpha;
                public Formats Format;

                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    // The name is read first, so these fields follow it in the stream.
                    base.Read(Reader, Length, BigEndian);

                    this.Version = DalnoZo.Utility.ReadUInt32(Reader, BigEndian);
                    this.Width = DalnoZo.Utility.ReadUInt32(Reader, BigEndian);
                    this.Height = DalnoZo.Utility.ReadUInt32(Reader, BigEndian);
                    this.Bpp = DalnoZo.Utility.ReadUInt32(Reader, BigEndian);
                    this.Palettized = DalnoZo.Utility.ReadUInt32(Reader, BigEndian);
                    this.HasAlpha = DalnoZo.Utility.ReadUInt32(Reader, BigEndian);
                    // The cast does not check the value, so a code with no name, such as 23, is
                    // kept and written back as is.
                    this.Format = (Formats)DalnoZo.Utility.ReadUInt32(Reader, BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    base.Write(Writer, BigEndian);

                    DalnoZo.Utility.Write(Writer, this.Version, BigEndian);
                    DalnoZo.Utility.Write(Writer, this.Width, BigEndian);
                    DalnoZo.Utility.Write(Writer, this.Height, BigEndian);
                    DalnoZo.Utility.Write(Writer, this.Bpp, BigEndian);
                    DalnoZo.Utility.Write(Writer, this.Palettized, BigEndian);
                    DalnoZo.Utility.Write(Writer, this.HasAlpha, BigEndian);
                    DalnoZo.Utility.Write(Writer, (uint)this.Format, BigEndian);
                }

                public override long GetLength()
                {
                    long Length = 0;

                    Length += base.GetLength();
                    // One sizeof(uint) per field, in Write's order: seven fields give 28 bytes
                    // after the name.
                    Length += sizeof(uint);
                    Length += sizeof(uint);
                    Length += sizeof(uint);
                    Length += sizeof(uint);
                    Length += sizeof(uint);
                    Length += sizeof(uint);
                    Length += sizeof(uint);

                    return Length;
                }
            }
        }
    }
}
