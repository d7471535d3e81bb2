/*
 * Stores one 32-bit shadow flag for a light, so the chunk is a fixed 4 bytes.
 */
using System.IO;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            public class LightShadowData : Data
            {
                /// <summary>
                /// Tagged Boolean but kept as uint, so any value read is written back as is.
                /// </summary>
                [Data.Boolean]
                public uint Shadow;

                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    this.Shadow = DalnoZo.Utility.ReadUInt32(Reader, BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    DalnoZo.Utility.Write(Writer, this.Shadow, BigEndian);
                }

                public override long GetLength()
                {
                    long Length = 0;

                    Length += 4;

                    return Length;
                }
            }
        }
    }
}
