/*
 * Holds a light's direction as a single Vector3, with no count or name; every method covers
 * exactly those 12 bytes.
 */
using System.IO;
using SharpDX;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            public class LightDirectionData : Data
            {
                public Vector3 Direction;

                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    this.Direction = DalnoZo.Utility.ReadVector3(Reader, BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    DalnoZo.Utility.Write(Writer, this.Direction, BigEndian);
                }

                public override long GetLength()
                {
                    long Length = 0;

                    // Three 4-byte floats give 12.
                    Length += 12;

                    return Length;
                }
            }
        }
    }
}
