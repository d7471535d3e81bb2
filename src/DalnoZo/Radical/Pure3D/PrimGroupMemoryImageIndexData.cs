/*
 * Keeps a primitive group's memory image index block as opaque bytes behind a version and a
 * parameter. The bytes are never reordered, so the instance records the byte order it was read
 * with, and Write asserts that the same order is used again. The stored size is not kept:
 * MemoryImageIndexSize is the array length, which feeds both Write and GetLength.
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
            /// Primitive group Xbox memory image index.
            /// </summary>
            public class PrimGroupMemoryImageIndexData : Chunk.Data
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
                [Chunk.Data.Name("Memory image index size")]
                public uint MemoryImageIndexSize
                {
                    get
                    {
                        return (uint)MemoryImageIndex.Length;
                    }
                }
                /// <summary>
                /// Memory image data.
                /// </summary>
                [Chunk.Data.Name("Memory image index")]
                public byte[] MemoryImageIndex;
                /// <summary>
                /// Big endian.
                /// </summary>
                [Chunk.Data.Hidden]
                public bool BigEndian;


                /// <summary>
                /// Reads the version, the parameter and a byte count, then that many bytes.
                /// ReadBytes returns fewer at the end of the stream, and the size property then
                /// reports the shorter count.
                /// </summary>
                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    Version = Utility.ReadUInt32(Reader, BigEndian);
                    Param = Utility.ReadUInt32(Reader, BigEndian);

                    uint MemoryImageSize = Utility.ReadUInt32(Reader, BigEndian);
                    MemoryImageIndex = Reader.ReadBytes((int)MemoryImageSize);

                    // We keep track of big endian flag to make sure all chunks match when writing.
                    this.BigEndian = BigEndian;
                }

                /// <summary>
                /// Writes the same four values that Read consumed. The size written is the current
                /// array length, so replacing MemoryImageIndex changes it with no other step.
                /// </summary>
                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    // Fails when the requested byte order differs from the one recorded by Read,
                    // because the raw block would otherwise sit under a header written in the
                    // other order.
                    Trace.Assert(BigEndian == this.BigEndian);

                    Utility.Write(Writer, Version, BigEndian);
                    Utility.Write(Writer, Param, BigEndian);
                    Utility.Write(Writer, MemoryImageIndexSize, BigEndian);
                    Writer.Write(MemoryImageIndex);
                }

                /// <summary>
                /// Three uint header values plus the block, so a 256-byte block gives 3 ×
                /// SizeOf.UInt32 + 256.
                /// </summary>
                public override long GetLength()
                {
                    long Length = 0;
                    Length += Pure3D.SizeOf.UInt32;
                    Length += Pure3D.SizeOf.UInt32;
                    Length += Pure3D.SizeOf.UInt32;
                    Length += MemoryImageIndex.Length;
                    return Length;
                }

                /// <summary>
                /// Clone.
                /// </summary>
                /// <returns></returns>
                public override object Clone()
                {
                    // The byte array is copied so the clone owns its own block; Version, Param and
                    // BigEndian are value fields.
                    PrimGroupMemoryImageIndexData Clone = (PrimGroupMemoryImageIndexData)base.Clone();
                    Clone.MemoryImageIndex = (byte[])this.MemoryImageIndex.Clone();
                    return Clone;
                }
            }
        }
    }
}
