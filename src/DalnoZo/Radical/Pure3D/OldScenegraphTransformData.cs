/*
 * Extends the old scenegraph branch with a transform matrix, so the payload is the branch's name
 * and child count followed by the matrix. Each method calls the base first so the branch fields
 * keep their leading position.
 */
using System.IO;
using SharpDX;
using DalnoZo;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            /// <summary>
            /// Scenegraph transform, branch node.
            /// </summary>
            public class OldScenegraphTransformData : Chunk.OldScenegraphBranchData
            {
                /// <summary>
                /// Transform.
                /// </summary>
                public Matrix Transform;


                /// <summary>
                /// The base call must come first because the matrix follows the branch fields in
                /// the stream.
                /// </summary>
                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    base.Read(Reader, Length, BigEndian);
                    Transform = Utility.ReadMatrix(Reader, BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    base.Write(Writer, BigEndian);
                    Utility.Write(Writer, Transform, BigEndian);
                }

                public override long GetLength()
                {
                    long Length = 0;
                    Length += base.GetLength();
                    // 64 bytes is a SharpDX Matrix of sixteen 4-byte floats.
                    Length += 64; // Transform.
                    return Length;
                }
            }
        }
    }
}
