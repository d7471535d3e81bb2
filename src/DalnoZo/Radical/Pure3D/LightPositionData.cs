/*
 * Holds a light's position as a single Vector3 and nothing else; Read, Write and GetLength cover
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
            public class LightPositionData : Data
            {
                public Vector3 Position;

                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    this.Position = DalnoZo.Utility.ReadVector3(Reader, BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    DalnoZo.Utility.Write(Writer, this.Position, BigEndian);
                }

                public override long GetLength()
                {
                    long Length = 0;

                    // A Vector3 is three 4-byte floats.
                    Length += 12;

                    return Length;
                }
            }
        }
    }
}
