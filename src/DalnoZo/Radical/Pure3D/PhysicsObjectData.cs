/*
 * Serialises a physics object header: the inherited name, a version, a material name, a joint
 * count, a volume and a resting sensitivity. Unlike the other versioned chunks here, the name
 * comes before the version, and Read, Write and GetLength all keep that order. NumJoints is a
 * plain stored value with no ChildCount attribute, so nothing in this class keeps it in step with
 * any joints.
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
            /// Physics object.
            /// </summary>
            public class PhysicsObjectData : Chunk.NamedData
            {
                /// <summary>
                /// Version.
                /// </summary>
                public uint Version;
                /// <summary>
                /// Material name.
                /// </summary>
                [Chunk.Data.Name("Material name")]
                public string MaterialName;
                /// <summary>
                /// Number of joints.
                /// </summary>
                [Chunk.Data.Name("Number of joints")]
                public uint NumJoints;
                /// <summary>
                /// Volume.
                /// </summary>
                public float Volume;
                /// <summary>
                /// Resting sensitivity.
                /// </summary>
                [Chunk.Data.Name("Resting sensitivity")]
                public float RestingSensitivity;


                /// <summary>
                /// The base name is read before Version. Moving Version first, as the billboard
                /// chunks do, would misread this chunk's stream.
                /// </summary>
                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    base.Read(Reader, Length, BigEndian);
                    Version = Utility.ReadUInt32(Reader, BigEndian);
                    MaterialName = Pure3D.ReadString(Reader);
                    NumJoints = Utility.ReadUInt32(Reader, BigEndian);
                    Volume = Utility.ReadSingle(Reader, BigEndian);
                    RestingSensitivity = Utility.ReadSingle(Reader, BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    // Writes the base name first, to match the order Read expects.
                    base.Write(Writer, BigEndian);
                    Utility.Write(Writer, Version, BigEndian);
                    Pure3D.Write(Writer, MaterialName);
                    Utility.Write(Writer, NumJoints, BigEndian);
                    Utility.Write(Writer, Volume, BigEndian);
                    Utility.Write(Writer, RestingSensitivity, BigEndian);
                }

                /// <summary>
                /// Only the two names vary in size. Renaming the material changes just its
                /// Pure3D.GetLength term, while the other four terms are fixed.
                /// </summary>
                public override long GetLength()
                {
                    long Length = 0;
                    Length += base.GetLength();
                    Length += Pure3D.SizeOf.Version;
                    Length += Pure3D.GetLength(MaterialName);
                    Length += Pure3D.SizeOf.UInt32;
                    Length += Pure3D.SizeOf.Single;
                    Length += Pure3D.SizeOf.Single;
                    return Length;
                }
            }
        }
    }
}
