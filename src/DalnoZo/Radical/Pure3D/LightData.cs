/*
 * Describes a light: after the name from NamedData come a version, a type code, a colour, three
 * floats and an enabled flag, read and written in that fixed order. Colour goes through the shared
 * Pure3D colour helpers, and GetLength counts it as four bytes, so the fixed part totals 28 bytes
 * after the name.
 */
using System.IO;
using SharpDX;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            public class LightData : NamedData
            {
                /// <summary>
                /// Only 0 and 2 are named; a stored 1 or any other code still loads through the
                /// cast and is written back unchanged.
                /// </summary>
                public enum Types : uint
                {
                    Ambient,
                    Directional = 2
                }

                public uint Version;
                public Types Type;
                public Color Colour;
                public float Constant;
                public float Linear;
                public float Squared;
                /// <summary>
                /// Tagged Boolean but kept as uint, so the read value is written back exactly.
                /// </summary>
                [Data.Boolean]
                public uint Enabled;

                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    base.Read(Reader, Length, BigEndian);

                    this.Version = DalnoZo.Utility.ReadUInt32(Reader, BigEndian);
                    this.Type = (Types)DalnoZo.Utility.ReadUInt32(Reader, BigEndian);
                    this.Colour = ReadColour(Reader, BigEndian);
                    this.Constant = DalnoZo.Utility.ReadSingle(Reader, BigEndian);
                    this.Linear = DalnoZo.Utility.ReadSingle(Reader, BigEndian);
                    this.Squared = DalnoZo.Utility.ReadSingle(Reader, BigEndian);
                    this.Enabled = DalnoZo.Utility.ReadUInt32(Reader, BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    base.Write(Writer, BigEndian);

                    DalnoZo.Utility.Write(Writer, this.Version, BigEndian);
                    DalnoZo.Utility.Write(Writer, (uint)this.Type, BigEndian);
                    Pure3D.Write(Writer, this.Colour, BigEndian);
                    DalnoZo.Utility.Write(Writer, this.Constant, BigEndian);
                    DalnoZo.Utility.Write(Writer, this.Linear, BigEndian);
                    DalnoZo.Utility.Write(Writer, this.Squared, BigEndian);
                    DalnoZo.Utility.Write(Writer, this.Enabled, BigEndian);
                }

                public override long GetLength()
                {
                    long Length = 0;

                    Length += base.GetLength();
                    Length += sizeof(uint);
                    Length += sizeof(uint);
                    // The colour is counted as one four-byte value; this must match what
                    // Pure3D.Write emits for a Color.
                    Length += sizeof(uint);
                    Length += sizeof(float);
                    Length += sizeof(float);
                    Length += sizeof(float);
                    Length += sizeof(uint);

                    return Length;
                }
            }
        }
    }
}
