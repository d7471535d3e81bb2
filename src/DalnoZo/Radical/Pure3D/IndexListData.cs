/*
 * Holds an array of 32-bit indices stored as a count followed by that many values. NumIndices is
 * derived from the array, so the count written always matches; Indices must be set, by Read or by
 * assignment, before Write, GetLength or Clone, which all dereference it.
 */
using System.IO;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            public class IndexListData : Data
            {
                public uint[] Indices;

                [Data.Name("Number of indices")]
                public uint NumIndices
                {
                    get
                    {
                        return (uint)this.Indices.Length;
                    }
                }

                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    // The stored count sizes the array; the chunk Length parameter is not used.
                    uint Indices = DalnoZo.Utility.ReadUInt32(Reader, BigEndian);

                    this.Indices = new uint[Indices];

                    for (uint i = 0; i < Indices; i++)
                    {
                        this.Indices[i] = DalnoZo.Utility.ReadUInt32(Reader, BigEndian);
                    }
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    DalnoZo.Utility.Write(Writer, this.NumIndices, BigEndian);

                    for (uint i = 0; i < this.NumIndices; i++)
                    {
                        DalnoZo.Utility.Write(Writer, this.Indices[i], BigEndian);
                    }
                }

                public override long GetLength()
                {
                    long Length = 0;

                    Length += sizeof(uint);
                    // Four bytes per index after the count: 300 indices give 4 + 1200 = 1204
                    // bytes.
                    Length += this.NumIndices * sizeof(uint);

                    return Length;
                }

                public override object Clone()
                {
                    IndexListData Data = (IndexListData)base.Clone();

                    // The copied array lets the clone's indices change without touching the
                    // original's.
                    Data.Indices = (uint[])Data.Indices.Clone();

                    return Data;
                }
            }
        }
    }
}
