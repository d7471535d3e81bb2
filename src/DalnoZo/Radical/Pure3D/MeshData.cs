/*
 * Holds a mesh header: the name from NamedData followed by a version and a primitive-group count,
 * adding 8 bytes after the name.
 */
using System.IO;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            public class MeshData : NamedData
            {
                public uint Version;
                /// <summary>
                /// A plain stored field tagged with ChildCount for Types.OldPrimGroup; nothing in
                /// this type updates it when children change, so it is written exactly as set.
                /// </summary>
                [Data.Name("Number of primitive groups")]
                [Data.ChildCount(Types.OldPrimGroup)]
                public uint NumPrimGroups;

                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    base.Read(Reader, Length, BigEndian);

                    this.Version = DalnoZo.Utility.ReadUInt32(Reader, BigEndian);
                    this.NumPrimGroups = DalnoZo.Utility.ReadUInt32(Reader, BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    base.Write(Writer, BigEndian);

                    DalnoZo.Utility.Write(Writer, this.Version, BigEndian);
                    DalnoZo.Utility.Write(Writer, this.NumPrimGroups, BigEndian);
                }

                public override long GetLength()
                {
                    long Length = 0;

                    Length += base.GetLength();
                    Length += sizeof(uint);
                    Length += sizeof(uint);

                    return Length;
                }
            }
        }
    }
}
