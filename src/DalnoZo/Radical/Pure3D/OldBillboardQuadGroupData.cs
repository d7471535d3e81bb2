/*
 * Reads, writes and sizes the header of an old billboard quad group chunk: a version, the
 * inherited name, a shader name, three render flags and a quad count. All three methods share one
 * field order, with the version before the name, and GetLength must total exactly what Write
 * produces. The attribute on NumQuads ties the count to child chunks of the old billboard quad
 * type rather than to data inside this payload.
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
            public class OldBillboardQuadGroupData : Chunk.NamedData
            {
                /// <summary>
                /// Version.
                /// </summary>
                public uint Version;
                /// <summary>
                /// Shader.
                /// </summary>
                [References.ResourceReference2(References.Resources.Shader, false)]
                public string Shader;
                /// <summary>
                /// Ztest.
                /// </summary>
                [Chunk.Data.Name("Z test")]
                [Chunk.Data.Boolean]
                public uint ZTest;
                /// <summary>
                /// Zwrite.
                /// </summary>
                [Chunk.Data.Name("Z write")]
                [Chunk.Data.Boolean]
                public uint ZWrite;
                /// <summary>
                /// Fog.
                /// </summary>
                [Chunk.Data.Boolean]
                public uint Fog;
                /// <summary>
                /// Number of quads.
                /// </summary>
                [Chunk.Data.Name("Number of quads")]
                [Chunk.Data.ChildCount(Types.OldBillboardQuad)]
                public uint NumQuads;


                /// <summary>
                /// The shader string is read without the byte order flag, while every uint honours
                /// it; the version comes before the base name, matching Write.
                /// </summary>
                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    Version = Utility.ReadUInt32(Reader, BigEndian);
                    base.Read(Reader, Length, BigEndian);
                    Shader = Pure3D.ReadString(Reader);
                    ZTest = Utility.ReadUInt32(Reader, BigEndian);
                    ZWrite = Utility.ReadUInt32(Reader, BigEndian);
                    Fog = Utility.ReadUInt32(Reader, BigEndian);
                    NumQuads = Utility.ReadUInt32(Reader, BigEndian);
                }

                /// <summary>
                /// ZTest, ZWrite and Fog are written back as the raw uints that were read. A stored
                /// value other than 0 or 1 therefore survives a round trip, even though these
                /// fields carry the Boolean attribute.
                /// </summary>
                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    Utility.Write(Writer, Version, BigEndian);
                    base.Write(Writer, BigEndian);
                    Pure3D.Write(Writer, Shader);
                    Utility.Write(Writer, ZTest, BigEndian);
                    Utility.Write(Writer, ZWrite, BigEndian);
                    Utility.Write(Writer, Fog, BigEndian);
                    Utility.Write(Writer, NumQuads, BigEndian);
                }

                /// <summary>
                /// Only the shader name has a variable size. A longer shader name grows the total
                /// by whatever Pure3D.GetLength reports for it, while the four uints add fixed
                /// terms.
                /// </summary>
                public override long GetLength()
                {
                    long Length = 0;
                    Length += Pure3D.SizeOf.Version;
                    Length += base.GetLength();
                    Length += Pure3D.GetLength(Shader);
                    Length += Pure3D.SizeOf.UInt32;
                    Length += Pure3D.SizeOf.UInt32;
                    Length += Pure3D.SizeOf.UInt32;
                    Length += Pure3D.SizeOf.UInt32;
                    return Length;
                }
            }
        }
    }
}
