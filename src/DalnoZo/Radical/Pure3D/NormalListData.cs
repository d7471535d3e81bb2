/*
 * Holds normals as a 32-bit count followed by that many Vector3 values. NumNormals is taken from
 * the array, so the count written always matches; Normals must be set before Write, GetLength or
 * Clone, which all dereference it.
 */
using System.IO;
using SharpDX;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            public class NormalListData : Data
            {
                public Vector3[] Normals;

                [Data.Name("Number of normals")]
                public uint NumNormals
                {
                    get
                    {
                        return (uint)this.Normals.Length;
                    }
                }

                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    // The local count hides the field name and sizes the array; the chunk Length
                    // parameter is not used.
                    uint Normals = DalnoZo.Utility.ReadUInt32(Reader, BigEndian);

                    this.Normals = new Vector3[Normals];

                    for (uint i = 0; i < Normals; i++)
                    {
                        this.Normals[i] = DalnoZo.Utility.ReadVector3(Reader, BigEndian);
                    }
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    DalnoZo.Utility.Write(Writer, this.NumNormals, BigEndian);

                    for (uint i = 0; i < this.NumNormals; i++)
                    {
                        DalnoZo.Utility.Write(Writer, this.Normals[i], BigEndian);
                    }
                }

                public override long GetLength()
                {
                    long Length = 0;

                    Length += sizeof(uint);
                    // Twelve bytes per normal: 100 normals give 4 + 1200 = 1204.
                    Length += this.NumNormals * 12;

                    return Length;
                }

                public override object Clone()
                {
                    NormalListData Data = (NormalListData)base.Clone();

                    // Vector3 is a value type, so cloning the array copies every normal.
                    Data.Normals = (Vector3[])Data.Normals.Clone();

                    return Data;
                }
            }
        }
    }
}
