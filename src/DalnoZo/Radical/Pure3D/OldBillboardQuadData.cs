/*
 * Holds the decoded fields of an old billboard quad chunk and fills them from a stream, while
 * writing and sizing live in the companion partial file and follow the same field order. Every
 * value is read with the chunk's byte order flag, and the base class reads the inherited name
 * between the version and the billboard mode.
 */
using SharpDX;
using System.IO;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            public partial class OldBillboardQuadData : NamedData
            {
                /// <summary>
                /// Read before the inherited name, so it is the first uint of the payload.
                /// </summary>
                public uint Version;

                /// <summary>
                /// Kept as a string but stored as a four-character code, so Write emits it with
                /// WriteFourCC rather than with the Pure3D string writer.
                /// </summary>
                [Data.Name("Billboard mode")]
                [Data.FourCC]
                public string BillboardMode;
                public Vector3 Translation;
                public Color Colour;
                /// <summary>
                /// The display names count from 1 while the fields count from 0, so "UV 1" labels
                /// Uv0 and "UV 4" labels Uv3.
                /// </summary>
                [Data.Name("UV 1")]
                public Vector2 Uv0;
                [Data.Name("UV 2")]
                public Vector2 Uv1;
                [Data.Name("UV 3")]
                public Vector2 Uv2;
                [Data.Name("UV 4")]
                public Vector2 Uv3;
                public float Width;
                public float Height;
                public float Distance;
                [Data.Name("UV offset")]
                public Vector2 UVOffset;

                /// <summary>
                /// The Length argument is only passed on to the base class; the field readers alone
                /// decide how many bytes are consumed.
                /// </summary>
                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    this.Version = DalnoZo.Utility.ReadUInt32(Reader, BigEndian);

                    // Note: Name is first, but after version
                    base.Read(Reader, Length, BigEndian);

                    this.BillboardMode = DalnoZo.Utility.ReadFourCC(Reader, BigEndian);

                    this.Translation = DalnoZo.Utility.ReadVector3(Reader, BigEndian);
                    // The colour uses the Pure3D colour reader rather than a Utility reader, and
                    // Write pairs it with Pure3D.Write.
                    this.Colour = ReadColour(Reader, BigEndian);
                    this.Uv0 = DalnoZo.Utility.ReadVector2(Reader, BigEndian);
                    this.Uv1 = DalnoZo.Utility.ReadVector2(Reader, BigEndian);
                    this.Uv2 = DalnoZo.Utility.ReadVector2(Reader, BigEndian);
                    this.Uv3 = DalnoZo.Utility.ReadVector2(Reader, BigEndian);
                    this.Width = DalnoZo.Utility.ReadSingle(Reader, BigEndian);
                    this.Height = DalnoZo.Utility.ReadSingle(Reader, BigEndian);
                    this.Distance = DalnoZo.Utility.ReadSingle(Reader, BigEndian);
                    this.UVOffset = DalnoZo.Utility.ReadVector2(Reader, BigEndian);
                }
            }
        }
    }
}
