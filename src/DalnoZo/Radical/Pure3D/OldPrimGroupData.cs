/*
 * Describes one old primitive group: the shader it uses, its primitive kind, a bit set of vertex
 * components, and counts of vertices, indices and matrices. Unlike the named chunks here, it
 * derives from plain Data, so there is no inherited name and the version is the very first value.
 * Read, Write and GetLength cover only this fixed header, and both enums are stored as raw uints.
 */
using System;
using System.IO;
using DalnoZo;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            /// <summary>
            /// Primitive group data.
            /// </summary>
            public class OldPrimGroupData : Chunk.Data
            {
                /// <summary>
                /// Primitive type enum.
                /// </summary>
                public enum PrimitiveTypes : uint
                {
                    /// <summary>
                    /// Triangle list.
                    /// </summary>
                    [Chunk.Data.Name("Triangle list")]
                    TriangleList = 0,
                    /// <summary>
                    /// Triangle strip.
                    /// </summary>
                    [Chunk.Data.Name("Triangle strip")]
                    TriangleStrip,
                    /// <summary>
                    /// Line list.
                    /// </summary>
                    [Chunk.Data.Name("Line list")]
                    LineList,
                    /// <summary>
                    /// Line strip.
                    /// </summary>
                    [Chunk.Data.Name("Line strip")]
                    LineStrip,
                }

                /// <summary>
                /// Vertex type enum.
                /// </summary>
                [Flags]
                public enum VertexTypes : uint
                {
                    /// <summary>
                    /// UVs 0.
                    /// </summary>
                    [Chunk.Data.Name("UVs 0")]
                    UVs0        = 1 << 0,
                    /// <summary>
                    /// UVs 1.
                    /// </summary>
                    [Chunk.Data.Name("UVs 1")]
                    UVs1        = 1 << 1,
                    /// <summary>
                    /// UVs 2.
                    /// </summary>
                    [Chunk.Data.Name("UVs 2")]
                    UVs2        = 1 << 2,
                    /// <summary>
                    /// UVs 3.
                    /// </summary>
                    [Chunk.Data.Name("UVs 3")]
                    UVs3        = 1 << 3,
                    /// <summary>
                    /// Bits 0 to 3 flag up to four UV sets and bit 4 flags normals; bit 6 and bits
                    /// 9 to 12 have no named member. For example, a stored value of 0x31 reads as
                    /// UVs0 | Normals | Colours (1 + 16 + 32).
                    /// </summary>
                    Normals     = 1 << 4,
                    Colours     = 1 << 5,
                    /// <summary>
                    /// Bit 7 follows Colours at bit 5, skipping bit 6.
                    /// </summary>
                    Matrices    = 1 << 7,
                    Weights     = 1 << 8,
                    /// <summary>
                    /// Bit 13. Any unnamed bits in a read value are kept, because the cast from
                    /// uint does no checking.
                    /// </summary>
                    Unknown     = 1 << 13,
                }

                /// <summary>
                /// Version.
                /// </summary>
                public uint Version;
                /// <summary>
                /// Shader name.
                /// </summary>
                [Chunk.Data.Name("Shader name")]
                [References.ResourceReference2(References.Resources.Shader, false)]
                public string ShaderName;
                /// <summary>
                /// Primitive type.
                /// </summary>
                [Chunk.Data.Name("Primitive type")]
                public PrimitiveTypes PrimitiveType;
                /// <summary>
                /// Vertex type.
                /// </summary>
                [Chunk.Data.Name("Vertex type")]
                public VertexTypes VertexType;
                /// <summary>
                /// Number of vertices.
                /// </summary>
                [Chunk.Data.Name("Number of vertices")]
                public uint NumVertices;
                /// <summary>
                /// Number of indices.
                /// </summary>
                [Chunk.Data.Name("Number of indices")]
                public uint NumIndices;
                /// <summary>
                /// Number of matrices.
                /// </summary>
                [Chunk.Data.Name("Number of matrices")]
                public uint NumMatrices;


                /// <summary>
                /// Reads only the header. The version comes first because there is no base name,
                /// and ShaderName uses the Pure3D string reader without the byte order flag.
                /// </summary>
                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    Version = Utility.ReadUInt32(Reader, BigEndian);
                    ShaderName = Pure3D.ReadString(Reader);
                    // The cast does not validate, so a value above LineStrip (3) is stored as an
                    // unnamed enum value and written back unchanged.
                    PrimitiveType = (PrimitiveTypes)Utility.ReadUInt32(Reader, BigEndian);
                    VertexType = (VertexTypes)Utility.ReadUInt32(Reader, BigEndian);
                    NumVertices = Utility.ReadUInt32(Reader, BigEndian);
                    NumIndices = Utility.ReadUInt32(Reader, BigEndian);
                    NumMatrices = Utility.ReadUInt32(Reader, BigEndian);
                }

                /// <summary>
                /// Each enum is cast back to uint so it fills the same slot the reader consumed, in
                /// the same order.
                /// </summary>
                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    Utility.Write(Writer, Version, BigEndian);
                    Pure3D.Write(Writer, ShaderName);
                    Utility.Write(Writer, (uint)PrimitiveType, BigEndian);
                    Utility.Write(Writer, (uint)VertexType, BigEndian);
                    Utility.Write(Writer, NumVertices, BigEndian);
                    Utility.Write(Writer, NumIndices, BigEndian);
                    Utility.Write(Writer, NumMatrices, BigEndian);
                }

                /// <summary>
                /// The literal 4s are the size of each uint field; if a field type changes, Read,
                /// Write and this sum must all change together. For a shader name whose Pure3D
                /// length is L, the total is SizeOf.Version + L + 20.
                /// </summary>
                public override long GetLength()
                {
                    long Length = 0;
                    Length += Pure3D.SizeOf.Version;
                    Length += Pure3D.GetLength(ShaderName);
                    Length += 4; // PrimitiveType.
                    Length += 4; // VertexType.
                    Length += 4; // NumVertices.
                    Length += 4; // NumIndices.
                    Length += 4; // NumMatrices.
                    return Length;
                }
            }
        }
    }
}
