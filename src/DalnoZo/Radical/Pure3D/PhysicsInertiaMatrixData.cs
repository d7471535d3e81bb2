/*
 * Holds a physics object's inertia as a symmetric 3×3 matrix, which forms the whole payload.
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
            /// Physics object inertia matrix.
            /// </summary>
            public class PhysicsInertiaMatrixData : Chunk.Data
            {
                /// <summary>
                /// Matrix.
                /// </summary>
                public SymmetricMatrix3x3 Matrix;


                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    // The whole payload is this matrix, and Length is ignored.
                    Matrix = Utility.ReadSymmetricMatrix3x3(Reader, BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    Utility.Write(Writer, Matrix, BigEndian);
                }

                public override long GetLength()
                {
                    long Length = 0;
                    // A hard-coded 24 bytes, since no size constant is used here. It must equal
                    // what ReadSymmetricMatrix3x3 consumes and Write emits.
                    Length += 24; // Matrix.
                    return Length;
                }
            }
        }
    }
}
