/*
 * Holds one three-component vector for a physics object and serialises it as the entire payload.
 */
using System.IO;
using DalnoZo;
using SharpDX;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            /// <summary>
            /// Physics object vector.
            /// </summary>
            public class PhysicsVectorData : Chunk.Data
            {
                /// <summary>
                /// Vector.
                /// </summary>
                public Vector3 Vector;


                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    // Reads the vector with the chunk's byte order; nothing else is in the payload
                    // and Length is not used.
                    Vector = Utility.ReadVector3(Reader, BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    Utility.Write(Writer, Vector, BigEndian);
                }

                public override long GetLength()
                {
                    long Length = 0;
                    // One Vector3 term, so the size is the same for every instance.
                    Length += Pure3D.SizeOf.Vector3;
                    return Length;
                }
            }
        }
    }
}
