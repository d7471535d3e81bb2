/*
 * Serialises an old scenegraph branch node as its inherited name followed by a child count. The
 * transform node class extends this one and appends its own data after these fields.
 */
using System.IO;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            /// <summary>
            /// Scenegraph branch, child node.
            /// </summary>
            public class OldScenegraphBranchData : Chunk.NamedData
            {
                /// <summary>
                /// Number of children.
                /// </summary>
                [Chunk.Data.Name("Number of children")]
                [Chunk.Data.ChildCount]
                public uint NumChildren;


                /// <summary>
                /// There is no version field, so the base name is the first thing read and the
                /// count follows it; Write keeps the same order.
                /// </summary>
                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    base.Read(Reader, Length, BigEndian);
                    NumChildren = Utility.ReadUInt32(Reader, BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    base.Write(Writer, BigEndian);
                    Utility.Write(Writer, NumChildren, BigEndian);
                }

                /// <summary>
                /// The base name size plus one uint; subclasses add their own terms on top of this
                /// sum.
                /// </summary>
                public override long GetLength()
                {
                    long Length = 0;
                    Length += base.GetLength();
                    Length += Pure3D.SizeOf.UInt32;
                    return Length;
                }
            }
        }
    }
}
