/*
 * Holds a primitive group's memory image vertex block as raw bytes after a version and a
 * parameter. Because the block is stored exactly as read, the byte order used by Read is
 * remembered, and Write asserts that it is the same on output. MemoryImageVertexSize has no
 * storage of its own: it returns the array length, which Write and GetLength both rely on.
 */
using System.Diagnostics;
using System.IO;
using DalnoZo;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            /// <summary>
            /// Primitive group Xbox memory image vertex.
            /// </summary>
            public class PrimGroupMemoryImageVertexData : Chunk.Data
            {
                /// <summary>
                /// Version.
                /// </summary>
                public uint Version;
                /// <summary>
                /// Parameter.
                /// </summary>
                [Chunk.Data.Name("Parameter")]
                public uint Param;
                /// <summary>
                /// Memory image size.
                /// </summary>
                [Chunk.Data.Name("Memory image vertex size")]
                public uint MemoryImageVertexSize
                {
                    get
                    {
                        return (uint)MemoryImageVertex.Length;
                    }
                }
                /// <summary>
                /// Memory image data.
                /// </summary>
                [Chunk.Data.Name("Memory image vertex")]
                public byte[] MemoryImageVertex;
                /// <summary>
                /// Big endian.
                /// </summary>
                [Chunk.Data.Hidden]
                public bool BigEndian;


                /// <summary>
                /// The header values honour the byte order flag, but the vertex block that follows
                /// is taken as-is. A stream that ends early yields a shorter array, and the size
                /// property follows it.
                /// </summary>
                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    Version = Utility.ReadUInt32(Reader, BigEndian);
                    Param = Utility.ReadUInt32(Reader, BigEndian);

                    uint MemoryImageSize = Utility.ReadUInt32(Reader, BigEndian);
                    MemoryImageVertex = Reader.ReadBytes((int)MemoryImageSize);

                    // We keep track of big endian flag to make sure all chunks match when writing.
                    this.BigEndian = BigEndian;
                }

                /// <summary>
                /// Output order matches Read: version, parameter, the block length from the array,
                /// then the bytes unchanged.
                /// </summary>
                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    // Asserts that the writer's byte order equals the recorded one, since only the
                    // header would be converted and the vertex bytes would stay in the old order.
                    Trace.Assert(BigEndian == this.BigEndian);

                    Utility.Write(Writer, Version, BigEndian);
                    Utility.Write(Writer, Param, BigEndian);
                    Utility.Write(Writer, MemoryImageVertexSize, BigEndian);
                    Writer.Write(MemoryImageVertex);
                }

                /// <summary>
                /// Three uint terms plus the vertex block length; with a 1,000-byte block the
                /// result is 3 × SizeOf.UInt32 + 1000.
                /// </summary>
                public override long GetLength()
                {
                    long Length = 0;
                    Length += Pure3D.SizeOf.UInt32;
                    Length += Pure3D.SizeOf.UInt32;
                    Length += Pure3D.SizeOf.UInt32;
                    Length += MemoryImageVertex.Length;
                    return Length;
                }

                /// <summary>
                /// Clone.
                /// </summary>
                /// <returns></returns>
                public override object Clone()
                {
                    // Replaces the copied reference with a new array from Array.Clone, so changing
                    // the clone's vertex bytes leaves this instance untouched.
                    PrimGroupMemoryImageVertexData Clone = (PrimGroupMemoryImageVertexData)base.Clone();
                    Clone.MemoryImageVertex = (byte[])this.MemoryImageVertex.Clone();
                    return Clone;
                }
            }
        }
    }
}
