using System.IO;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            /// <summary>
            /// Named list of light names, preceded by their count.
            /// </summary>
            public class LightGroupData : NamedData
            {
                /// <summary>
                /// Each entry names a Light resource.
                /// </summary>
                [References.ResourceReference2(References.Resources.Light, false)]
                public string[] Lights;

                [Data.Name("Number of lights")]
                public uint NumLights
                {
                    get
                    {
                        // Lights must be set before NumLights, Write or GetLength are used, or
                        // they throw.
                        return (uint)this.Lights.Length;
                    }
                }

                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    base.Read(Reader, Length, BigEndian);

                    uint NumLights = DalnoZo.Utility.ReadUInt32(Reader, BigEndian);

                    // The array is sized from the count in the file, then the names are filled in
                    // the order they appear.
                    this.Lights = new string[NumLights];

                    for (uint i = 0; i < NumLights; i++)
                    {
                        this.Lights[i] = ReadString(Reader);
                    }
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    base.Write(Writer, BigEndian);

                    DalnoZo.Utility.Write(Writer, this.NumLights, BigEndian);

                    for (uint i = 0; i < this.NumLights; i++)
                    {
                        Pure3D.Write(Writer, this.Lights[i]);
                    }
                }

                public override long GetLength()
                {
                    long Length = 0;

                    Length += base.GetLength();
                    // A 4-byte count, plus each name at its own encoded length.
                    Length += sizeof(uint);

                    for (uint i = 0; i < this.NumLights; i++)
                    {
                        Length += Pure3D.GetLength(this.Lights[i]);
                    }

                    return Length;
                }
            }
        }
    }
}
