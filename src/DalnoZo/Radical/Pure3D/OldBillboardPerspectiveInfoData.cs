/*
 * Holds a version and a perspective flag for a billboard, each a 32-bit value, giving a fixed
 * 8-byte record read and written in that order.
 */
using System.IO;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            public class OldBillboardPerspectiveInfoData : Data
            {
                public uint Version;
                /// <summary>
                /// Tagged Boolean but kept as uint, so whatever value was read is written back
                /// unchanged.
                /// </summary>
                [Data.Boolean]
                public uint Perspective;

                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    this.Version = DalnoZo.Utility.ReadUInt32(Reader, BigEndian);
                    this.Perspective = DalnoZo.Utility.ReadUInt32(Reader, BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    DalnoZo.Utility.Write(Writer, this.Version, BigEndian);
                    DalnoZo.Utility.Write(Writer, this.Perspective, BigEndian);
                }

                public override long GetLength()
                {
                    long Length = 0;

                    Length += sizeof(uint);     // Version
                    Length += sizeof(uint);     // Perspective

                    return Length;
                }
            }
        }
    }
}
