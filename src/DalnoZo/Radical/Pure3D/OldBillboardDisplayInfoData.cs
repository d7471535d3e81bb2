/*
 * Holds billboard display settings as one fixed 40-byte record: a version, a rotation quaternion,
 * a four-character cut-off mode, a UV offset range and two floats. Read and Write must keep this
 * order, and GetLength counts each field's size beside it.
 */
using System.IO;
using SharpDX;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            public class OldBillboardDisplayInfoData : Data
            {
                public uint Version;
                /// <summary>
                /// Four floats, counted as 16 bytes.
                /// </summary>
                public Quaternion Rotation;
                [Data.Name("Cut off mode")]
                [Data.FourCC]
                public string CutOffMode;
                [Data.Name("UV offset range")]
                public Vector2 UVOffsetRange;
                [Data.Name("Source range")]
                public float SourceRange;
                [Data.Name("Edge range")]
                public float EdgeRange;

                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    this.Version = DalnoZo.Utility.ReadUInt32(Reader, BigEndian);
                    this.Rotation = DalnoZo.Utility.ReadQuaternion(Reader, BigEndian);
                    this.CutOffMode = DalnoZo.Utility.ReadFourCC(Reader, BigEndian);
                    this.UVOffsetRange = DalnoZo.Utility.ReadVector2(Reader, BigEndian);
                    this.SourceRange = DalnoZo.Utility.ReadSingle(Reader, BigEndian);
                    this.EdgeRange = DalnoZo.Utility.ReadSingle(Reader, BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    DalnoZo.Utility.Write(Writer, this.Version, BigEndian);
                    DalnoZo.Utility.Write(Writer, this.Rotation, BigEndian);
                    DalnoZo.Utility.WriteFourCC(Writer, this.CutOffMode, BigEndian);
                    DalnoZo.Utility.Write(Writer, this.UVOffsetRange, BigEndian);
                    DalnoZo.Utility.Write(Writer, this.SourceRange, BigEndian);
                    DalnoZo.Utility.Write(Writer, this.EdgeRange, BigEndian);
                }

                public override long GetLength()
                {
                    long Length = 0;

                    // Total: 4 + 16 + 4 + 8 + 4 + 4 = 40 bytes.
                    Length += sizeof(uint);     // Version
                    Length += 16;               // Rotation
                    Length += sizeof(uint);     // Cut off mode
                    Length += 8;                // UV offset range
                    Length += sizeof(float);    // Source range
                    Length += sizeof(float);    // Edge range

                    return Length;
                }
            }
        }
    }
}
