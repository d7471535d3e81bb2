/*
 * Stores a list of 3D positions preceded by a uint count. NumPositions is always derived from the
 * array, so Write, GetLength and Clone need Positions to be set, while Read replaces the array
 * with one of the size it reads.
 */
using System.IO;
using DalnoZo;
using SharpDX;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            /// <summary>
            /// Position list.
            /// </summary>
            public class PositionListData : Chunk.Data
            {
                /// <summary>
                /// Positions.
                /// </summary>
                public Vector3[] Positions;
                /// <summary>
                /// Number of positions.
                /// </summary>
                [Data.Name("Number of positions")]
                public uint NumPositions
                {
                    get
                    {
                        return (uint)Positions.Length;
                    }
                }


                /// <summary>
                /// The local count shadows the property. The array is sized from it before any
                /// element is read, so a count of 0 gives an empty array and reads nothing more.
                /// </summary>
                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    uint NumPositions = Utility.ReadUInt32(Reader, BigEndian);
                    Positions = new Vector3[NumPositions];
                    for (uint i = 0; i < NumPositions; i++)
                    {
                        Positions[i] = Utility.ReadVector3(Reader, BigEndian);
                    }
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    Utility.Write(Writer, NumPositions, BigEndian);
                    // NumPositions is taken from the array on each pass; it equals
                    // Positions.Length, so every element is written once.
                    for (uint i = 0; i < NumPositions; i++)
                    {
                        Utility.Write(Writer, Positions[i], BigEndian);
                    }
                }

                /// <summary>
                /// The count plus one Vector3 per position, so 3 positions give SizeOf.UInt32 + 3 ×
                /// SizeOf.Vector3.
                /// </summary>
                public override long GetLength()
                {
                    long Length = 0;
                    Length += Pure3D.SizeOf.UInt32;
                    Length += NumPositions * Pure3D.SizeOf.Vector3;
                    return Length;
                }

                /// <summary>
                /// Clone instance.
                /// </summary>
                /// <returns></returns>
                public override object Clone()
                {
                    // Array.Clone copies the Vector3 values because they are structs, so the
                    // clone's positions are independent of this instance's.
                    PositionListData Clone = (PositionListData)base.Clone();
                    Clone.Positions = (Vector3[])Positions.Clone();
                    return Clone;
                }
            }
        }
    }
}
