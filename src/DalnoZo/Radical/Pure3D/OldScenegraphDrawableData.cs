/*
 * Serialises an old scenegraph leaf that points at a drawable by name and marks whether it is
 * translucent. The inherited name comes first, then the drawable name and the flag, in the same
 * order in Read, Write and GetLength.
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
            /// Scenegraph drawable, leaf node.
            /// </summary>
            public class OldScenegraphDrawableData : Chunk.NamedData
            {
                /// <summary>
                /// Drawable name.
                /// </summary>
                [Chunk.Data.Name("Drawable name")]
                [References.ResourceReference2(References.Resources.Drawable, false)]
                public string DrawableName;
                /// <summary>
                /// Is translucent.
                /// </summary>
                [Chunk.Data.Name("Is translucent")]
                [Chunk.Data.Boolean]
                public uint IsTranslucent;


                /// <summary>
                /// Only the base call receives the byte order flag; DrawableName uses the Pure3D
                /// string reader without it. IsTranslucent is a raw uint, so a stored value other
                /// than 0 or 1 is preserved.
                /// </summary>
                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    base.Read(Reader, Length, BigEndian);
                    DrawableName = Pure3D.ReadString(Reader);
                    IsTranslucent = Utility.ReadUInt32(Reader, BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    base.Write(Writer, BigEndian);
                    Pure3D.Write(Writer, DrawableName);
                    Utility.Write(Writer, IsTranslucent, BigEndian);
                }

                /// <summary>
                /// The sum of the base name size, the drawable name size and one uint; only the two
                /// names vary between instances.
                /// </summary>
                public override long GetLength()
                {
                    long Length = 0;
                    Length += base.GetLength();
                    Length += Pure3D.GetLength(DrawableName);
                    Length += Pure3D.SizeOf.UInt32;
                    return Length;
                }
            }
        }
    }
}
