/*
 * Serialises one physics joint as a fixed run of six values: an index, four floats (volume,
 * stiffness, maximum angle and minimum angle) and a final uint named DOF. There is no version or
 * name, and Read, Write and GetLength list the fields in the same order.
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
            /// Physics object joint.
            /// </summary>
            public class PhysicsJointData : Chunk.Data
            {
                /// <summary>
                /// Index.
                /// </summary>
                public uint Index;
                /// <summary>
                /// Volume.
                /// </summary>
                public float Volume;
                /// <summary>
                /// Read between Volume and MaxAngle; its position in the class matches its position
                /// in the stream.
                /// </summary>
                public float Stiffness;
                /// <summary>
                /// Maximum angle.
                /// </summary>
                [Chunk.Data.Name("Maximum angle")]
                public float MaxAngle;
                /// <summary>
                /// Minimum angle.
                /// </summary>
                [Chunk.Data.Name("Minimum angle")]
                public float MinAngle;
                /// <summary>
                /// The last value of the payload, read and written as a uint.
                /// </summary>
                public uint DOF;


                /// <summary>
                /// MaxAngle is read before MinAngle; swapping these two calls would exchange the
                /// two limits in every loaded joint.
                /// </summary>
                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    Index = Utility.ReadUInt32(Reader, BigEndian);
                    Volume = Utility.ReadSingle(Reader, BigEndian);
                    Stiffness = Utility.ReadSingle(Reader, BigEndian);
                    MaxAngle = Utility.ReadSingle(Reader, BigEndian);
                    MinAngle = Utility.ReadSingle(Reader, BigEndian);
                    DOF = Utility.ReadUInt32(Reader, BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    Utility.Write(Writer, Index, BigEndian);
                    Utility.Write(Writer, Volume, BigEndian);
                    Utility.Write(Writer, Stiffness, BigEndian);
                    Utility.Write(Writer, MaxAngle, BigEndian);
                    Utility.Write(Writer, MinAngle, BigEndian);
                    Utility.Write(Writer, DOF, BigEndian);
                }

                /// <summary>
                /// Two UInt32 terms and four Single terms, one per field, so the chunk has a fixed
                /// size whatever the values.
                /// </summary>
                public override long GetLength()
                {
                    long Length = 0;
                    Length += Pure3D.SizeOf.UInt32;
                    Length += Pure3D.SizeOf.Single;
                    Length += Pure3D.SizeOf.Single;
                    Length += Pure3D.SizeOf.Single;
                    Length += Pure3D.SizeOf.Single;
                    Length += Pure3D.SizeOf.UInt32;
                    return Length;
                }
            }
        }
    }
}
