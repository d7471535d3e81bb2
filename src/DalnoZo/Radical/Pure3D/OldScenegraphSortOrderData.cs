/*
 * Carries a single float sort order for an old scenegraph node, which forms the entire payload for
 * reading, writing and sizing.
 */
using System.IO;
using DalnoZo;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            /// <summary>
            /// Scenegraph sort order.
            /// </summary>
            public class OldScenegraphSortOrderData : Chunk.Data
            {
                /// <summary>
                /// Sort order.
                /// </summary>
                [Chunk.Data.Name("Sort order")]
                public float SortOrder;


                /// <summary>
                /// The payload is just this float, read with the chunk's byte order; Length is not
                /// checked against it.
                /// </summary>
                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    SortOrder = Utility.ReadSingle(Reader, BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    Utility.Write(Writer, SortOrder, BigEndian);
                }

                /// <summary>
                /// One Single term, matching the one value Write emits, so Read, Write and this sum
                /// stay in step.
                /// </summary>
                public override long GetLength()
                {
                    long Length = 0;
                    Length += Pure3D.SizeOf.Single;
                    return Length;
                }
            }
        }
    }
}
