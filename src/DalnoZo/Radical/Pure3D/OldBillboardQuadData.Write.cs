/*
 * Serialises an old-style billboard quad chunk and reports its byte size. These two methods and
 * Read in the companion partial file must walk the fields in one identical order. The version
 * comes before the inherited name data, followed by the billboard mode, position, colour, four
 * UVs, width, height, distance and UV offset.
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
            /// Chunk.
            /// </summary>
            public partial class OldBillboardQuadData : Chunk.NamedData
            {
                /// <summary>
                /// The field order mirrors Read exactly: swapping any two calls would shift every
                /// later field when the chunk is read back. The colour goes through the Pure3D
                /// writer to match ReadColour.
                /// </summary>
                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    Utility.Write(Writer, Version, BigEndian);
                    base.Write(Writer, BigEndian);
                    Utility.WriteFourCC(Writer, BillboardMode, BigEndian);
                    Utility.Write(Writer, Translation, BigEndian);
                    Pure3D.Write(Writer, Colour, BigEndian);
                    Utility.Write(Writer, Uv0, BigEndian);
                    Utility.Write(Writer, Uv1, BigEndian);
                    Utility.Write(Writer, Uv2, BigEndian);
                    Utility.Write(Writer, Uv3, BigEndian);
                    Utility.Write(Writer, Width, BigEndian);
                    Utility.Write(Writer, Height, BigEndian);
                    Utility.Write(Writer, Distance, BigEndian);
                    Utility.Write(Writer, UVOffset, BigEndian);
                }

                /// <summary>
                /// Adds one size term per field that Write emits, in the same order. A field added
                /// to Write without a matching term here makes the reported length disagree with
                /// the bytes written.
                /// </summary>
                public override long GetLength()
                {
                    long Length = 0;
                    Length += Pure3D.SizeOf.Version;
                    Length += base.GetLength();
                    Length += Pure3D.SizeOf.FourCC;
                    Length += Pure3D.SizeOf.Vector3;
                    Length += Pure3D.SizeOf.Color;
                    Length += Pure3D.SizeOf.Vector2;
                    Length += Pure3D.SizeOf.Vector2;
                    Length += Pure3D.SizeOf.Vector2;
                    Length += Pure3D.SizeOf.Vector2;
                    Length += Pure3D.SizeOf.Single;
                    Length += Pure3D.SizeOf.Single;
                    Length += Pure3D.SizeOf.Single;
                    Length += Pure3D.SizeOf.Vector2;
                    return Length;
                }
            }
        }
    }
}
