/*
 * Represents the old scenegraph root chunk, which has no payload of its own: nothing is read or
 * written, and its length is zero.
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
            /// Scenegraph root.
            /// </summary>
            public class OldScenegraphRootData : Chunk.Data
            {
                /// <summary>
                /// Reads nothing, so the stream position is left unchanged and Length is ignored.
                /// </summary>
                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                }

                public override long GetLength()
                {
                    long Length = 0;
                    return Length;
                }
            }
        }
    }
}
