/*
 * Defines how several chunk payload types in a Pure3D file are read, written and measured. Each
 * hand-written class reads its fields from a BinaryReader in a fixed order, and Write emits them
 * in that same order. GetLength returns the byte count that Write would produce, so the three
 * methods must be changed together. The BigEndian flag is passed into every Utility call so that
 * one layout serves both byte orders. Element counts such as glyphs, UVs, frames and entities are
 * read into locals on read and taken from the collection on write. The TheSimpsonsRoadRage group
 * adds types that declare only attributed fields and a Check override that calls the base.
 */
using System;
using System.Collections.Generic;
using SharpDX;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Diagnostics;
using DalnoZo;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            public partial class SkinData : MeshData
            {
                /// <summary>
                /// Does not call the MeshData base Read: the name, version, skeleton name and
                /// primitive-group count are read directly in that on-disk order. Write mirrors
                /// this order exactly.
                /// </summary>
                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    Name = ReadString(Reader);
                    Version = Utility.ReadUInt32(Reader, BigEndian);
                    SkeletonName = ReadString(Reader);
                    NumPrimGroups = Utility.ReadUInt32(Reader, BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    Pure3D.Write(Writer, Name);
                    Utility.Write(Writer, Version, BigEndian);
                    Pure3D.Write(Writer, SkeletonName);
                    Utility.Write(Writer, NumPrimGroups, BigEndian);
                }

                /// <summary>
                /// Sums the two strings' encoded lengths and two 4-byte integers. This matches the
                /// four values that Write emits, so a field added to Read or Write must also be
                /// counted here.
                /// </summary>
                public override long GetLength()
                {
                    long Length = 0;
                    Length += Pure3D.GetLength(Name);
                    Length += sizeof(uint);
                    Length += Pure3D.GetLength(SkeletonName);
                    Length += sizeof(uint);
                    return Length;
                }
            }

            /// <summary>
            /// Texture header: the named base data is followed by nine unsigned 32-bit properties.
            /// </summary>
            public class TextureData : NamedData
            {
                public uint Version;
                public uint Width, Height;
                [Name("Bits per pixel")]
                public uint Bpp;
                [Name("Alpha depth")]
                public uint AlphaDepth;
                /// <summary>
                /// The ChildCount attribute ties this value to the Image child chunks of the
                /// texture.
                /// </summary>
                [Name("Number of mipmaps"), ChildCount(Types.Image)]
                public uint NumMipMaps;
                [Name("Texture type")]
                public uint TextureType;
                public uint Usage;
                public uint Priority;

                /// <summary>
                /// The base name is read first, then the nine integers in declaration order. Write
                /// uses the same sequence, and the two must stay aligned.
                /// </summary>
                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    base.Read(Reader, Length, BigEndian);
                    Version = Utility.ReadUInt32(Reader, BigEndian);
                    Width = Utility.ReadUInt32(Reader, BigEndian);
                    Height = Utility.ReadUInt32(Reader, BigEndian);
                    Bpp = Utility.ReadUInt32(Reader, BigEndian);
                    AlphaDepth = Utility.ReadUInt32(Reader, BigEndian);
                    NumMipMaps = Utility.ReadUInt32(Reader, BigEndian);
                    TextureType = Utility.ReadUInt32(Reader, BigEndian);
                    Usage = Utility.ReadUInt32(Reader, BigEndian);
                    Priority = Utility.ReadUInt32(Reader, BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    base.Write(Writer, BigEndian);
                    Utility.Write(Writer, Version, BigEndian);
                    Utility.Write(Writer, Width, BigEndian);
                    Utility.Write(Writer, Height, BigEndian);
                    Utility.Write(Writer, Bpp, BigEndian);
                    Utility.Write(Writer, AlphaDepth, BigEndian);
                    Utility.Write(Writer, NumMipMaps, BigEndian);
                    Utility.Write(Writer, TextureType, BigEndian);
                    Utility.Write(Writer, Usage, BigEndian);
                    Utility.Write(Writer, Priority, BigEndian);
                }

                public override long GetLength()
                {
                    long Length = 0;
                    Length += base.GetLength();
                    // Nine uint fields of 4 bytes each give 36 bytes after the base part, one for
                    // each value written after base.Write.
                    Length += sizeof(uint) * 9;
                    return Length;
                }
            }

            /// <summary>
            /// Font header whose version number comes before the inherited name, unlike
            /// TextureData.
            /// </summary>
            public class TextureFontData : NamedData
            {
                public uint Version;
                public string Shader;
                [Name("Size")]
                public float FontSize;
                [Name("Width")]
                public float FontWidth;
                [Name("Height")]
                public float FontHeight;
                [Name("Baseline")]
                public float FontBaseLine;
                [Name("Number of textures"), ChildCount(Types.Texture)]
                public uint NumTextures;

                /// <summary>
                /// Version is read before base.Read, so the base name comes second on disk. Write
                /// and GetLength keep this order.
                /// </summary>
                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    Version = Utility.ReadUInt32(Reader, BigEndian);
                    base.Read(Reader, Length, BigEndian);
                    Shader = ReadString(Reader);
                    FontSize = Utility.ReadSingle(Reader, BigEndian);
                    FontWidth = Utility.ReadSingle(Reader, BigEndian);
                    FontHeight = Utility.ReadSingle(Reader, BigEndian);
                    FontBaseLine = Utility.ReadSingle(Reader, BigEndian);
                    NumTextures = Utility.ReadUInt32(Reader, BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    Utility.Write(Writer, Version, BigEndian);
                    base.Write(Writer, BigEndian);
                    Pure3D.Write(Writer, Shader);
                    Utility.Write(Writer, FontSize, BigEndian);
                    Utility.Write(Writer, FontWidth, BigEndian);
                    Utility.Write(Writer, FontHeight, BigEndian);
                    Utility.Write(Writer, FontBaseLine, BigEndian);
                    Utility.Write(Writer, NumTextures, BigEndian);
                }

                public override long GetLength()
                {
                    long Length = 0;
                    Length += sizeof(uint);
                    Length += base.GetLength();
                    Length += Pure3D.GetLength(Shader);
                    // Size, width, height and baseline are four floats, or 16 bytes. With the
                    // version and texture count this gives 24 bytes beyond the name and shader
                    // strings.
                    Length += sizeof(float) * 4;
                    Length += sizeof(uint);
                    return Length;
                }
            }

            /// <summary>
            /// Holds a counted list of fixed-size glyph records.
            /// </summary>
            public class TextureGlyphListData : Data
            {
                /// <summary>
                /// One glyph record of 40 bytes. It holds its texture index, UV corners, metrics
                /// and character code.
                /// </summary>
                public class Glyph
                {
                    [Name("Texture number")]
                    public uint TextureNum;
                    [Name("Bottom left")]
                    public Vector2 BottomLeft;
                    [Name("Top right")]
                    public Vector2 TopRight;
                    [Name("Left bearing")]
                    public float LeftBearing;
                    [Name("Right bearing")]
                    public float RightBearing;
                    public float Width;
                    public float Advance;
                    public int Code;

                    /// <summary>
                    /// Char.ConvertFromUtf32 throws ArgumentOutOfRangeException when Code is
                    /// negative, above 0x10FFFF, or a surrogate value. Any such code makes ToString
                    /// throw.
                    /// </summary>
                    public override string ToString()
                    {
                        return Char.ConvertFromUtf32(Code);
                    }

                    /// <summary>
                    /// Reads a 4-byte texture index, two Vector2 corners, four floats and a 4-byte
                    /// signed code, in the same order that Write uses.
                    /// </summary>
                    public void Read(BinaryReader Reader, bool BigEndian)
                    {
                        TextureNum = Utility.ReadUInt32(Reader, BigEndian);
                        BottomLeft = Utility.ReadVector2(Reader, BigEndian);
                        TopRight = Utility.ReadVector2(Reader, BigEndian);
                        LeftBearing = Utility.ReadSingle(Reader, BigEndian);
                        RightBearing = Utility.ReadSingle(Reader, BigEndian);
                        Width = Utility.ReadSingle(Reader, BigEndian);
                        Advance = Utility.ReadSingle(Reader, BigEndian);
                        Code = Utility.ReadInt32(Reader, BigEndian);
                    }

                    public void Write(BinaryWriter Writer, bool BigEndian)
                    {
                        Utility.Write(Writer, TextureNum, BigEndian);
                        Utility.Write(Writer, BottomLeft, BigEndian);
                        Utility.Write(Writer, TopRight, BigEndian);
                        Utility.Write(Writer, LeftBearing, BigEndian);
                        Utility.Write(Writer, RightBearing, BigEndian);
                        Utility.Write(Writer, Width, BigEndian);
                        Utility.Write(Writer, Advance, BigEndian);
                        Utility.Write(Writer, Code, BigEndian);
                    }

                    /// <summary>
                    /// Fixed size of 4 + 16 (two Vector2) + 16 (four floats) + 4 = 40 bytes,
                    /// whatever the values are.
                    /// </summary>
                    public long GetLength()
                    {
                        long Length = 0;
                        Length += sizeof(uint);
                        Length += sizeof(float) * 2 * 2;
                        Length += sizeof(float) * 4;
                        Length += sizeof(int);
                        return Length;
                    }
                }

                /// <summary>
                /// Source of truth for the glyph count; NumGlyphs is derived from it.
                /// </summary>
                public List<Glyph> Glyphs = new List<Glyph>();

                [Name("Number of glyphs")]
                public uint NumGlyphs { get { return (uint)Glyphs.Count; } }

                /// <summary>
                /// The local NumGlyphs shadows the property and holds the count from the stream.
                /// Glyphs are appended to the existing list, so calling Read on an instance that
                /// already has glyphs adds to them.
                /// </summary>
                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    uint NumGlyphs = Utility.ReadUInt32(Reader, BigEndian);
                    for (int i = 0; i < NumGlyphs; i++)
                    {
                        Glyph Glyph = new Glyph();
                        Glyph.Read(Reader, BigEndian);
                        Glyphs.Add(Glyph);
                    }
                }

                /// <summary>
                /// The count comes from Glyphs.Count, so the written count always matches the
                /// records that follow.
                /// </summary>
                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    Utility.Write(Writer, NumGlyphs, BigEndian);
                    foreach (Glyph Glyph in Glyphs)
                        Glyph.Write(Writer, BigEndian);
                }

                /// <summary>
                /// One 4-byte count plus 40 bytes per glyph. For example, 3 glyphs give 4 + 3 × 40
                /// = 124 bytes.
                /// </summary>
                public override long GetLength()
                {
                    long Length = 0;
                    Length += sizeof(uint);
                    foreach (Glyph Glyph in Glyphs)
                        Length += Glyph.GetLength();
                    return Length;
                }
            }

            /// <summary>
            /// Keeps the byte order seen on read so Write can compare it with the byte order being
            /// requested.
            /// </summary>
            public class UnknownData : DataData
            {
                [Hidden]
                public bool BigEndian;

                /// <summary>
                /// Stores the reader's byte order after the base read. Without this, the check in
                /// Write would compare against the field's default of false.
                /// </summary>
                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    base.Read(Reader, Length, BigEndian);
                    this.BigEndian = BigEndian;
                }

                /// <summary>
                /// Trace.Assert reports a failure when the output byte order differs from the one
                /// recorded in Read. This class does not convert the inherited data between byte
                /// orders.
                /// </summary>
                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    Trace.Assert(BigEndian == this.BigEndian);
                    base.Write(Writer, BigEndian);
                }
            }

            /// <summary>
            /// One UV channel: a count, a channel number and that many Vector2 coordinates.
            /// </summary>
            public class UVListData : Data
            {
                public uint Channel;
                /// <summary>
                /// Stays null until Read runs or it is assigned; NumUVs, Write, GetLength and Clone
                /// all dereference it.
                /// </summary>
                public Vector2[] UVs;

                [Name("Number of UVs")]
                public uint NumUVs { get { return (uint)UVs.Length; } }

                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    // The count comes before Channel on disk. It sizes the array exactly, so an
                    // empty channel yields a zero-length array rather than null.
                    uint NumUVs = Utility.ReadUInt32(Reader, BigEndian);
                    Channel = Utility.ReadUInt32(Reader, BigEndian);
                    UVs = new Vector2[NumUVs];
                    for (uint i = 0; i < NumUVs; i++)
                        UVs[i] = Utility.ReadVector2(Reader, BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    Utility.Write(Writer, NumUVs, BigEndian);
                    Utility.Write(Writer, Channel, BigEndian);
                    // The loop runs up to NumUVs, which is the array's own length, so every
                    // element is written and none is skipped.
                    for (uint i = 0; i < NumUVs; i++)
                        Utility.Write(Writer, UVs[i], BigEndian);
                }

                public override long GetLength()
                {
                    long Length = 0;
                    Length += sizeof(uint);
                    Length += sizeof(uint);
                    // uint times int is evaluated as long, so large counts do not wrap. For
                    // example, 100 UVs give 4 + 4 + 100 × 8 = 808 bytes.
                    Length += NumUVs * sizeof(float) * 2;
                    return Length;
                }

                /// <summary>
                /// After the base clone, the UV array is cloned so the copy does not share storage
                /// with the original. Vector2 is a struct, so the new array holds independent
                /// values.
                /// </summary>
                public override object Clone()
                {
                    UVListData Clone = (UVListData)base.Clone();
                    Clone.UVs = (Vector2[])Clone.UVs.Clone();
                    return Clone;
                }
            }

            /// <summary>
            /// Animation channel of single floats. The keys are stored as one block of frame
            /// numbers followed by one block of values, not interleaved.
            /// </summary>
            public class Vector1DOFChannelData : Data
            {
                public uint Version;
                /// <summary>
                /// The FourCC attribute marks a four-character code. It takes 4 bytes, which
                /// GetLength counts as sizeof(uint).
                /// </summary>
                [Name("Parameter"), FourCC]
                public string Param;
                public ushort Mapping;
                public Vector3 Constants;
                /// <summary>
                /// Frames and Values are parallel lists. NumFrames comes from Frames alone, so
                /// Values must hold at least as many entries or Write will index past its end.
                /// </summary>
                public List<ushort> Frames = new List<ushort>();
                public List<float> Values = new List<float>();

                [Name("Number of frames")]
                public uint NumFrames { get { return (uint)Frames.Count; } }

                /// <summary>
                /// Header order is version, four-character parameter, 2-byte mapping, Vector3
                /// constants, then the frame count. All frame numbers are read before any values.
                /// </summary>
                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    Version = Utility.ReadUInt32(Reader, BigEndian);
                    Param = Utility.ReadFourCC(Reader, BigEndian);
                    Mapping = Utility.ReadUInt16(Reader, BigEndian);
                    Constants = Utility.ReadVector3(Reader, BigEndian);
                    uint NumFrames = Utility.ReadUInt32(Reader, BigEndian);
                    // The local NumFrames shadows the property. Both loops use the count from the
                    // stream, and the lists are appended to rather than cleared.
                    for (int i = 0; i < NumFrames; i++)
                        Frames.Add(Utility.ReadUInt16(Reader, BigEndian));
                    for (int i = 0; i < NumFrames; i++)
                        Values.Add(Utility.ReadSingle(Reader, BigEndian));
                }

                /// <summary>
                /// Writes the same header order as Read, then NumFrames frame numbers followed by
                /// NumFrames values.
                /// </summary>
                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    Utility.Write(Writer, Version, BigEndian);
                    Utility.WriteFourCC(Writer, Param, BigEndian);
                    Utility.Write(Writer, Mapping, BigEndian);
                    Utility.Write(Writer, Constants, BigEndian);
                    Utility.Write(Writer, NumFrames, BigEndian);
                    for (int i = 0; i < NumFrames; i++)
                        Utility.Write(Writer, Frames[i], BigEndian);
                    for (int i = 0; i < NumFrames; i++)
                        Utility.Write(Writer, Values[i], BigEndian);
                }

                /// <summary>
                /// A fixed 26 bytes (4 + 4 + 2 + 12 + 4) plus 6 bytes per frame. For example, 10
                /// frames give 26 + 20 + 40 = 86 bytes.
                /// </summary>
                public override long GetLength()
                {
                    long Length = 0;
                    Length += sizeof(uint);
                    Length += sizeof(uint);
                    Length += sizeof(ushort);
                    Length += sizeof(float) * 3;
                    Length += sizeof(uint);
                    Length += NumFrames * sizeof(ushort);
                    Length += NumFrames * sizeof(float);
                    return Length;
                }
            }

            /// <summary>
            /// Same layout as the one-float channel, but each value is a Vector2 of 8 bytes.
            /// </summary>
            public class Vector2DOFChannelData : Data
            {
                public uint Version;
                [Name("Parameter"), FourCC]
                public string Param;
                public ushort Mapping;
                public Vector3 Constants;
                /// <summary>
                /// Parallel to Values. The count written is Frames.Count, so both lists must be
                /// kept the same length.
                /// </summary>
                public List<ushort> Frames = new List<ushort>();
                public List<Vector2> Values = new List<Vector2>();

                [Name("Number of frames")]
                public uint NumFrames { get { return (uint)Frames.Count; } }

                /// <summary>
                /// Reads the header, then the frame block, then the Vector2 block, using one count
                /// for both blocks.
                /// </summary>
                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    Version = Utility.ReadUInt32(Reader, BigEndian);
                    Param = Utility.ReadFourCC(Reader, BigEndian);
                    Mapping = Utility.ReadUInt16(Reader, BigEndian);
                    Constants = Utility.ReadVector3(Reader, BigEndian);
                    uint NumFrames = Utility.ReadUInt32(Reader, BigEndian);
                    for (int i = 0; i < NumFrames; i++)
                        Frames.Add(Utility.ReadUInt16(Reader, BigEndian));
                    for (int i = 0; i < NumFrames; i++)
                        Values.Add(Utility.ReadVector2(Reader, BigEndian));
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    Utility.Write(Writer, Version, BigEndian);
                    Utility.WriteFourCC(Writer, Param, BigEndian);
                    Utility.Write(Writer, Mapping, BigEndian);
                    Utility.Write(Writer, Constants, BigEndian);
                    Utility.Write(Writer, NumFrames, BigEndian);
                    for (int i = 0; i < NumFrames; i++)
                        Utility.Write(Writer, Frames[i], BigEndian);
                    for (int i = 0; i < NumFrames; i++)
                        Utility.Write(Writer, Values[i], BigEndian);
                }

                /// <summary>
                /// A fixed 26-byte header plus 2 + 8 = 10 bytes per frame. For example, 10 frames
                /// give 26 + 20 + 80 = 126 bytes.
                /// </summary>
                public override long GetLength()
                {
                    long Length = 0;
                    Length += sizeof(uint);
                    Length += sizeof(uint);
                    Length += sizeof(ushort);
                    Length += sizeof(float) * 3;
                    Length += sizeof(uint);
                    Length += NumFrames * sizeof(ushort);
                    Length += NumFrames * sizeof(float) * 2;
                    return Length;
                }
            }

            /// <summary>
            /// The header and frame list come from ChannelData, and only the Vector3 values are
            /// handled here.
            /// </summary>
            public class Vector3DOFChannelData : ChannelData
            {
                public List<Vector3> Values = new List<Vector3>();

                /// <summary>
                /// base.Read must run first: it consumes the header and frames, and it sets the
                /// NumFrames that sizes the value loop.
                /// </summary>
                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    base.Read(Reader, Length, BigEndian);
                    for (int i = 0; i < NumFrames; i++)
                        Values.Add(Utility.ReadVector3(Reader, BigEndian));
                }

                /// <summary>
                /// Values follow the base part on disk, so the base is written first. Values needs
                /// at least NumFrames entries.
                /// </summary>
                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    base.Write(Writer, BigEndian);
                    for (int i = 0; i < NumFrames; i++)
                        Utility.Write(Writer, Values[i], BigEndian);
                }

                /// <summary>
                /// Adds 12 bytes per frame to the base length. For example, 5 frames add 60 bytes.
                /// </summary>
                public override long GetLength()
                {
                    long Length = 0;
                    Length += base.GetLength();
                    Length += NumFrames * sizeof(float) * 3;
                    return Length;
                }
            }

            /// <summary>
            /// Payload made of a single string.
            /// </summary>
            public class VertexShaderData : Data
            {
                [Name("Vertex shader name")]
                public string VertexShaderName;

                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    VertexShaderName = ReadString(Reader);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    Pure3D.Write(Writer, VertexShaderName);
                }

                /// <summary>
                /// The length is just the shader name's encoded length, as reported by
                /// Pure3D.GetLength.
                /// </summary>
                public override long GetLength()
                {
                    long Length = 0;
                    Length += Pure3D.GetLength(VertexShaderName);
                    return Length;
                }
            }

            public static partial class TheSimpsonsRoadRage
            {
                /// <summary>
                /// Declares no fields of its own, and its Check override only calls the base check.
                /// </summary>
                public class BlackMagicData : ReflectionData
                {
                    protected override void Check()
                    {
                        base.Check();
                    }
                }

                /// <summary>
                /// Declares a Name field to go with the INamedData interface, followed by the
                /// animation's shader reference, frame count and frame rate.
                /// </summary>
                public class TextureAnimationData : ReflectionData, INamedData
                {
                    public string Name;
                    public uint Unknown;
                    /// <summary>
                    /// Marks the string as a reference to a shader resource through
                    /// References.ResourceReference2.
                    /// </summary>
                    [Name("Shader name"), References.ResourceReference2(References.Resources.Shader, false)]
                    public string ShaderName;
                    [Name("Number of frames")]
                    public uint NumFrames;
                    [Name("Frame rate")]
                    public float FrameRate;
                    /// <summary>
                    /// Stored as a uint while the Data.Boolean attribute marks it for boolean use.
                    /// </summary>
                    [Name("Unknown 2"), Data.Boolean]
                    public uint Unknown2;

                    protected override void Check()
                    {
                        base.Check();
                    }
                }

                public class TextureAnimation2Data : ReflectionData
                {
                    protected override void Check()
                    {
                        base.Check();
                    }
                }

                /// <summary>
                /// Both arrays name NumFrames as their length field, so they share that one count.
                /// </summary>
                public class TextureAnimation3Data : ReflectionData
                {
                    [Name("Number of frames")]
                    public uint NumFrames;
                    /// <summary>
                    /// Declared after NumFrames, so the count precedes the arrays that depend on
                    /// it.
                    /// </summary>
                    [LengthField("NumFrames")]
                    public ushort[] Unknown;
                    /// <summary>
                    /// Each entry references a texture resource. The array must hold NumFrames
                    /// entries, the same as Unknown.
                    /// </summary>
                    [Name("Texture names"), LengthField("NumFrames"), References.ResourceReference2(References.Resources.Texture, false)]
                    public string[] TextureNames;

                    protected override void Check()
                    {
                        base.Check();
                    }
                }

                /// <summary>
                /// A named list of locator pairs, with NumPairs giving the length of Pairs.
                /// </summary>
                public class NAVData : ReflectionData, INamedData
                {
                    public class Pair
                    {
                        [Name("Locator 1 name"), References.ResourceReference2(References.Resources.Locator2, false)]
                        public string Locator1Name;
                        [Name("Locator 2 name"), References.ResourceReference2(References.Resources.Locator2, false)]
                        public string Locator2Name;

                        /// <summary>
                        /// Shows the two locator names joined by a comma and a space.
                        /// </summary>
                        public override string ToString()
                        {
                            return Locator1Name + ", " + Locator2Name;
                        }
                    }

                    public string Name;
                    [Name("Number of pairs")]
                    public uint NumPairs;
                    /// <summary>
                    /// The LengthField attribute ties the array's length to NumPairs, which is
                    /// declared just before it.
                    /// </summary>
                    [LengthField("NumPairs")]
                    public Pair[] Pairs;

                    protected override void Check()
                    {
                        base.Check();
                    }
                }

                /// <summary>
                /// A named record holding two floats, flags, a counted array of Unknown7 entries, a
                /// position and a trailing uint.
                /// </summary>
                public class Spline2Data : ReflectionData, INamedData
                {
                    /// <summary>
                    /// Element type of Unknown5: four uint values, the last of them marked
                    /// Data.Boolean.
                    /// </summary>
                    public class Unknown7
                    {
                        public uint Unknown;
                        [Name("Unknown 2")]
                        public uint Unknown2;
                        [Name("Unknown 3")]
                        public uint Unknown3;
                        [Name("Unknown 4"), Data.Boolean]
                        public uint Unknown4;
                    }

                    public string Name;
                    public float Unknown;
                    [Name("Unknown 2")]
                    public float Unknown2;
                    [Name("Unknown 3"), Data.Boolean]
                    public uint Unknown3;
                    [Name("Unknown 4")]
                    public uint Unknown4;
                    /// <summary>
                    /// The length comes from Unknown4, declared just before it, rather than from a
                    /// field named like a count.
                    /// </summary>
                    [Name("Unknown 5"), LengthField("Unknown4")]
                    public Unknown7[] Unknown5;
                    public Vector3 Position;
                    [Name("Unknown 6")]
                    public uint Unknown6;

                    protected override void Check()
                    {
                        base.Check();
                    }
                }
                
                /// <summary>
                /// One cell of a spatial grid. It holds the cell's X and Z indices and a list of
                /// entity records.
                /// </summary>
                public class GridCellData : Data
                {
                    /// <summary>
                    /// Entity record of variable size: a type code, two strings, an index and a 4×4
                    /// transform.
                    /// </summary>
                    public class Entity
                    {
                        /// <summary>
                        /// Inside Entity, the name Types means this enum and hides the outer Types
                        /// used by attributes such as ChildCount(Types.Image).
                        /// </summary>
                        public enum Types : uint
                        {
                            [Name("Static entity")]
                            StaticEntity = 0x1020,
                            [Name("Intersect mesh")]
                            IntersectMesh = 0x1008,
                            [Name("Static phys")]
                            StaticPhys = 0x1021,
                            [Name("Trigger volume")]
                            TriggerVolume = 0x1004,
                            Locator = 0x1003,
                            [Name("Dyna phys")]
                            DynaPhys = 0x1022,
                            [Name("Texture animation")]
                            TextureAnimation = 0x3520,
                            [Hidden]
                            Unknown1024 = 0x1024,
                            [Name("Particle system")]
                            ParticleSystem = 0x15000,
                            [Hidden]
                            Unknown4700 = 0x4700,
                        }

                        /// <summary>
                        /// The Hex attribute marks the type code for hexadecimal use.
                        /// </summary>
                        [Hex]
                        public Types Type;
                        /// <summary>
                        /// Inside Entity this resolves to the nested ResourceReferenceAttribute
                        /// below, not to the one in References.
                        /// </summary>
                        [ResourceReference]
                        public string Name;
                        public string Unknown;
                        public uint Index;
                        public Matrix Transform;

                        /// <summary>
                        /// Casting the read uint to Types does no checking, so codes outside the
                        /// listed members are kept as they are and written back unchanged.
                        /// </summary>
                        public void Read(BinaryReader Reader, bool BigEndian)
                        {
                            Type = (Types)Utility.ReadUInt32(Reader, BigEndian);
                            Name = ReadString(Reader);
                            Unknown = ReadString(Reader);
                            Index = Utility.ReadUInt32(Reader, BigEndian);
                            Transform = Utility.ReadMatrix(Reader, BigEndian);
                        }

                        /// <summary>
                        /// Writes the enum back as its raw uint, followed by the strings, index and
                        /// matrix in Read's order.
                        /// </summary>
                        public void Write(BinaryWriter Writer, bool BigEndian)
                        {
                            Utility.Write(Writer, (uint)Type, BigEndian);
                            Pure3D.Write(Writer, Name);
                            Pure3D.Write(Writer, Unknown);
                            Utility.Write(Writer, Index, BigEndian);
                            Utility.Write(Writer, Transform, BigEndian);
                        }

                        /// <summary>
                        /// 4-byte type + both strings' encoded lengths + 4-byte index + 64-byte
                        /// matrix (16 floats). With two strings of encoded length 8, for example,
                        /// this is 4 + 8 + 8 + 4 + 64 = 88 bytes.
                        /// </summary>
                        public long GetLength()
                        {
                            long Length = 0;
                            Length += sizeof(uint);
                            Length += Pure3D.GetLength(Name);
                            Length += Pure3D.GetLength(Unknown);
                            Length += sizeof(uint);
                            Length += 4 * 4 * sizeof(float);
                            return Length;
                        }

                        /// <summary>
                        /// Subclass of the References attribute whose ShouldIgnoreMissing override
                        /// always returns false.
                        /// </summary>
                        public class ResourceReferenceAttribute : References.ResourceReferenceAttribute
                        {
                            public override bool ShouldIgnoreMissing()
                            {
                                return false;
                            }
                        }
                    }

                    /// <summary>
                    /// The entity count is derived from this list; it is not stored separately.
                    /// </summary>
                    public List<Entity> Entities = new List<Entity>();
                    [Name("Cell X")]
                    public uint CellX;
                    [Name("Cell Z")]
                    public uint CellZ;
                    [Name("Number of entities")]
                    public uint NumEntities { get { return (uint)Entities.Count; } }

                    /// <summary>
                    /// Reads the cell coordinates and then the count into a local. Entities are
                    /// appended to the existing list.
                    /// </summary>
                    public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                    {
                        CellX = Utility.ReadUInt32(Reader, BigEndian);
                        CellZ = Utility.ReadUInt32(Reader, BigEndian);
                        uint NumEntities = Utility.ReadUInt32(Reader, BigEndian);
                        for (int i = 0; i < NumEntities; i++)
                        {
                            Entity Entity = new Entity();
                            Entity.Read(Reader, BigEndian);
                            Entities.Add(Entity);
                        }
                    }

                    /// <summary>
                    /// The count comes from Entities.Count, so it always matches the records that
                    /// follow.
                    /// </summary>
                    public override void Write(BinaryWriter Writer, bool BigEndian)
                    {
                        Utility.Write(Writer, CellX, BigEndian);
                        Utility.Write(Writer, CellZ, BigEndian);
                        Utility.Write(Writer, NumEntities, BigEndian);
                        foreach (Entity Entity in Entities)
                            Entity.Write(Writer, BigEndian);
                    }

                    /// <summary>
                    /// Three 4-byte integers plus each entity's own length. For example, two
                    /// 88-byte entities give 12 + 176 = 188 bytes.
                    /// </summary>
                    public override long GetLength()
                    {
                        long Length = 0;
                        Length += sizeof(uint);
                        Length += sizeof(uint);
                        Length += sizeof(uint);
                        foreach (Entity Entity in Entities)
                            Length += Entity.GetLength();
                        return Length;
                    }
                }
                
                /// <summary>
                /// Grid header: the named base data, then the X and Z cell counts and the minimum
                /// and maximum corners as Vector3 values.
                /// </summary>
                public class GridData : NamedData
                {
                    [Name("Cell count X")]
                    public uint CellCountX;
                    [Name("Cell count Z")]
                    public uint CellCountZ;
                    public Vector3 Minimum;
                    public Vector3 Maximum;

                    /// <summary>
                    /// The base name is read first, then the two counts, then the two corners in
                    /// minimum-then-maximum order. Write follows the same order.
                    /// </summary>
                    public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                    {
                        base.Read(Reader, Length, BigEndian);
                        CellCountX = Utility.ReadUInt32(Reader, BigEndian);
                        CellCountZ = Utility.ReadUInt32(Reader, BigEndian);
                        Minimum = Utility.ReadVector3(Reader, BigEndian);
                        Maximum = Utility.ReadVector3(Reader, BigEndian);
                    }

                    public override void Write(BinaryWriter Writer, bool BigEndian)
                    {
                        base.Write(Writer, BigEndian);
                        Utility.Write(Writer, CellCountX, BigEndian);
                        Utility.Write(Writer, CellCountZ, BigEndian);
                        Utility.Write(Writer, Minimum, BigEndian);
                        Utility.Write(Writer, Maximum, BigEndian);
                    }

                    /// <summary>
                    /// The base length plus 8 bytes for the two counts and 24 bytes for the two
                    /// Vector3 corners, 32 bytes in all after the base.
                    /// </summary>
                    public override long GetLength()
                    {
                        long Length = 0;
                        Length += base.GetLength();
                        Length += sizeof(uint);
                        Length += sizeof(uint);
                        Length += sizeof(float) * 3;
                        Length += sizeof(float) * 3;
                        return Length;
                    }
                }
            }
        }
    }
}
