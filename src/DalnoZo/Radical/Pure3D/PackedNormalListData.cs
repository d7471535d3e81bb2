/*
 * Stores a list of packed normals as raw bytes, one byte per normal, preceded by a uint count. The
 * count is never held separately: NumNormals is always the array length, so Write, GetLength and
 * Clone depend on Normals being set.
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
            /// Packed normal list.
            /// </summary>
            public class PackedNormalListData : Chunk.Data
            {
                /// <summary>
                /// Normals.
                /// </summary>
                public byte[] Normals;
                /// <summary>
                /// Number of normals.
                /// </summary>
                [Data.Name("Number of normals")]
                public uint NumNormals
                {
                    get
                    {
                        // Throws NullReferenceException if Normals is null.
                        return (uint)Normals.Length;
                    }
                }


                /// <summary>
                /// Reads the count, then that many bytes. BinaryReader.ReadBytes returns fewer
                /// bytes at the end of the stream, and NumNormals then reports the shorter length.
                /// </summary>
                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    uint NumNormals = Utility.ReadUInt32(Reader, BigEndian);
                    Normals = Reader.ReadBytes((int)NumNormals);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    Utility.Write(Writer, NumNormals, BigEndian);
                    Writer.Write(Normals);
                }

                /// <summary>
                /// One uint for the count plus one byte per normal, so 10 normals give
                /// SizeOf.UInt32 + 10.
                /// </summary>
                public override long GetLength()
                {
                    long Length = 0;
                    Length += Pure3D.SizeOf.UInt32;
                    Length += NumNormals;
                    return Length;
                }

                /// <summary>
                /// Clone instance.
                /// </summary>
                /// <returns></returns>
                public override object Clone()
                {
                    // Gives the copy its own byte array, so edits to one instance's normals don't
                    // show in the other.
                    PackedNormalListData Clone = (PackedNormalListData)base.Clone();
                    Clone.Normals = (byte[])this.Normals.Clone();
                    return Clone;
                }
            }
        }
    }
}
