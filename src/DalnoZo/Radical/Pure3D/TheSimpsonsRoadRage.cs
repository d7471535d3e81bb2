/*
 * Maps chunk payloads to typed fields using the same Read, Write and GetLength pattern, with each
 * method walking the fields in stream order so that GetLength matches what Write emits. Several
 * classes inherit a layout from a collision, physics or image class and only forward to the base,
 * which keeps that layout under a new type. Counts are handled in two ways: TriggerVolume2Data
 * derives its count from its array, while IntersectMeshData and PhVolumeData store a count read
 * from the stream and write it back unchanged. PhData puts a word ahead of its base part, and
 * PhCylinderData skips its base part entirely.
 */
using System;
using System.IO;

using SharpDX;


namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            public static partial class TheSimpsonsRoadRage
            {
                #region Chunks

                /// <summary>
                /// The payload is the base part followed by seven 32-bit words, for a length of
                /// base plus 28.
                /// </summary>
                public class Image2Data : NamedData
                {
                    public UInt32 Unknown;
                    public UInt32 Width;
                    public UInt32 Height;
                    [Name("Bits per pixel")]
                    public UInt32 Bpp;
                    /// <summary>
                    /// Stored as a full 32-bit word despite the Boolean attribute, so any value
                    /// read, not only 0 or 1, is kept and written back as is.
                    /// </summary>
                    [Name("Palettised"), Boolean]
                    public UInt32 Palettized;
                    [Name("Has alpha"), Boolean]
                    public UInt32 HasAlpha;
                    public ImageData.Formats Format;

                    public override void Read(BinaryReader Reader, Int64 Length, Boolean BigEndian)
                    {
                        base.Read(Reader, Length, BigEndian);

                        Unknown = Utility.ReadUInt32(Reader, BigEndian);
                        Width = Utility.ReadUInt32(Reader, BigEndian);
                        Height = Utility.ReadUInt32(Reader, BigEndian);
                        Bpp = Utility.ReadUInt32(Reader, BigEndian);
                        Palettized = Utility.ReadUInt32(Reader, BigEndian);
                        HasAlpha = Utility.ReadUInt32(Reader, BigEndian);
                        // The cast from UInt32 does not check that the value is a defined Formats
                        // member, so an unknown format code survives a read and a write unchanged.
                        Format = (ImageData.Formats)Utility.ReadUInt32(Reader, BigEndian);
                    }

                    public override void Write(BinaryWriter Writer, Boolean BigEndian)
                    {
                        base.Write(Writer, BigEndian);

                        Utility.Write(Writer, Unknown, BigEndian);
                        Utility.Write(Writer, Width, BigEndian);
                        Utility.Write(Writer, Height, BigEndian);
                        Utility.Write(Writer, Bpp, BigEndian);
                        Utility.Write(Writer, Palettized, BigEndian);
                        Utility.Write(Writer, HasAlpha, BigEndian);
                        Utility.Write(Writer, (UInt32)Format, BigEndian);
                    }

                    public override Int64 GetLength()
                    {
                        Int64 L = 0;

                        L += base.GetLength();
                        L += 4; // Unknown
                        L += 4; // Width
                        L += 4; // Height
                        L += 4; // Bpp
                        L += 4; // Palettized
                        L += 4; // HasAlpha
                        L += 4; // Format

                        return L;
                    }
                }

                /// <summary>
                /// Adds nothing to ImageDataData, so it reads, writes and measures exactly as that
                /// class does, under a separate type.
                /// </summary>
                public class ImageData2Data : ImageDataData
                {
                }

                /// <summary>
                /// Fixed 4-byte payload holding a single 32-bit word, with no base part ahead of
                /// it.
                /// </summary>
                public class IntersectMesh2Data : Data
                {
                    [Name("Surface type")]
                    public UInt32 SurfaceType;

                    public override void Read(BinaryReader Reader, Int64 Length, Boolean BigEndian)
                    {
                        SurfaceType = Utility.ReadUInt32(Reader, BigEndian);
                    }

                    public override void Write(BinaryWriter Writer, Boolean BigEndian)
                    {
                        Utility.Write(Writer, SurfaceType, BigEndian);
                    }

                    public override Int64 GetLength()
                    {
                        Int64 L = 0;

                        L += 4; // SurfaceType

                        return L;
                    }
                }

                public class IntersectMeshData : NamedData
                {
                    /// <summary>
                    /// Kept as read; nothing here recomputes it from other chunks, so it is written
                    /// back with whatever value it holds.
                    /// </summary>
                    [Name("Number of intersect mesh 2's")]
                    public UInt32 NumIntersectMesh2s;

                    public override void Read(BinaryReader Reader, Int64 Length, Boolean BigEndian)
                    {
                        base.Read(Reader, Length, BigEndian);

                        NumIntersectMesh2s = Utility.ReadUInt32(Reader, BigEndian);
                    }

                    public override void Write(BinaryWriter Writer, Boolean BigEndian)
                    {
                        base.Write(Writer, BigEndian);

                        Utility.Write(Writer, NumIntersectMesh2s, BigEndian);
                    }

                    public override Int64 GetLength()
                    {
                        Int64 L = 0;

                        L += base.GetLength();
                        L += 4; // NumIntersectMesh2s

                        return L;
                    }
                }

                /// <summary>
                /// Layout is the base part, a string, a signed 32-bit integer and a 12-byte vector.
                /// </summary>
                public class Locator2Data : NamedData
                {
                    public String Unknown;
                    [Name("Unknown 2")]
                    public Int32 Unknown2;
                    public Vector3 Position;

                    public override void Read(BinaryReader Reader, Int64 Length, Boolean BigEndian)
                    {
                        base.Read(Reader, Length, BigEndian);

                        Unknown = ReadString(Reader);
                        // The string before this is read without BigEndian; only the integer and
                        // the vector use the flag.
                        Unknown2 = Utility.ReadInt32(Reader, BigEndian);
                        Position = Utility.ReadVector3(Reader, BigEndian);
                    }

                    public override void Write(BinaryWriter Writer, Boolean BigEndian)
                    {
                        base.Write(Writer, BigEndian);

                        Pure3D.Write(Writer, Unknown);
                        Utility.Write(Writer, Unknown2, BigEndian);
                        Utility.Write(Writer, Position, BigEndian);
                    }

                    /// <summary>
                    /// Base length plus the string's length plus 16; for example, a 10-byte base
                    /// part and a string measuring 6 give 32.
                    /// </summary>
                    public override Int64 GetLength()
                    {
                        Int64 L = 0;

                        L += base.GetLength();
                        L += Pure3D.GetLength(Unknown);
                        L += 4; // Unknown2
                        L += 12; // Position

                        return L;
                    }
                }

                /// <summary>
                /// Every override forwards to CollisionAABBData, so this type reads, writes and
                /// measures exactly as that class does.
                /// </summary>
                public class PhAABBData : CollisionAABBData
                {
                    public override void Read(BinaryReader Reader, Int64 Length, Boolean BigEndian)
                    {
                        base.Read(Reader, Length, BigEndian);
                    }

                    public override void Write(BinaryWriter Writer, Boolean BigEndian)
                    {
                        base.Write(Writer, BigEndian);
                    }

                    public override Int64 GetLength()
                    {
                        Int64 L = 0;

                        L += base.GetLength();

                        return L;
                    }
                }

                /// <summary>
                /// Inherits CollisionSphereData, but its overrides do not call the base, so the
                /// payload is only these two floats (8 bytes) and inherited fields are neither read
                /// nor written.
                /// </summary>
                public class PhCylinderData : CollisionSphereData
                {
                    [Name("Radius")]
                    public Single CylinderRadius;
                    /// <summary>
                    /// This field shares its name with Read's Int64 Length parameter, the payload
                    /// size passed in.
                    /// </summary>
                    [Name("Half length")]
                    public Single Length;

                    public override void Read(BinaryReader Reader, Int64 Length, Boolean BigEndian)
                    {
                        // this. is required for the Length assignment below, where the bare name
                        // would mean the Int64 parameter rather than the field.
                        this.CylinderRadius = Utility.ReadSingle(Reader, BigEndian);
                        this.Length = Utility.ReadSingle(Reader, BigEndian);
                    }

                    public override void Write(BinaryWriter Writer, Boolean BigEndian)
                    {
                        Utility.Write(Writer, CylinderRadius, BigEndian);
                        // Write has no parameter named Length, so here the bare name means the
                        // field.
                        Utility.Write(Writer, Length, BigEndian);
                    }

                    public override Int64 GetLength()
                    {
                        Int64 L = 0;

                        L += 4; // Radius
                        L += 4; // Length

                        return L;
                    }
                }

                /// <summary>
                /// Stream order is a 32-bit word, then the base part, then a string, a 16-bit flag,
                /// two floats and two 32-bit words.
                /// </summary>
                public class PhData : NamedData
                {
                    public UInt32 Unknown;
                    [Name("Unknown 2")]
                    public String Unknown2;
                    [Name("Unknown 3"), Boolean]
                    public UInt16 Unknown3;
                    [Name("Volume")]
                    public Single Volume;
                    [Name("Unknown 4")]
                    public Single Unknown4;
                    [Name("Unknown 5")]
                    public UInt32 Unknown5;
                    [Name("Unknown 6")]
                    public UInt32 Unknown6;

                    public override void Read(BinaryReader Reader, Int64 Length, Boolean BigEndian)
                    {
                        // This word comes before the base part in the stream, so it must be read
                        // before base.Read; Write and GetLength keep the same order.
                        Unknown = Utility.ReadUInt32(Reader, BigEndian);
                        base.Read(Reader, Length, BigEndian);
                        Unknown2 = ReadString(Reader);
                        // Only 2 bytes despite the Boolean attribute; the value is kept as read.
                        Unknown3 = Utility.ReadUInt16(Reader, BigEndian);
                        Volume = Utility.ReadSingle(Reader, BigEndian);
                        Unknown4 = Utility.ReadSingle(Reader, BigEndian);
                        Unknown5 = Utility.ReadUInt32(Reader, BigEndian);
                        Unknown6 = Utility.ReadUInt32(Reader, BigEndian);
                    }

                    public override void Write(BinaryWriter Writer, Boolean BigEndian)
                    {
                        Utility.Write(Writer, Unknown, BigEndian);
                        base.Write(Writer, BigEndian);
                        Pure3D.Write(Writer, Unknown2);
                        Utility.Write(Writer, Unknown3, BigEndian);
                        Utility.Write(Writer, Volume, BigEndian);
                        Utility.Write(Writer, Unknown4, BigEndian);
                        Utility.Write(Writer, Unknown5, BigEndian);
                        Utility.Write(Writer, Unknown6, BigEndian);
                    }

                    /// <summary>
                    /// The total is the base length plus the string's length plus 22 (4 + 2 + 4 + 4
                    /// + 4 + 4).
                    /// </summary>
                    public override Int64 GetLength()
                    {
                        Int64 L = 0;

                        L += 4; // Unknown
                        L += base.GetLength();
                        L += Pure3D.GetLength(Unknown2);
                        L += 2; // Unknown3
                        L += 4; // Volume
                        L += 4; // Unknown4
                        L += 4; // Unknown5
                        L += 4; // Unknown6

                        return L;
                    }
                }

                /// <summary>
                /// Every override forwards to PhysicsInertiaMatrixData, so the layout is that
                /// class's.
                /// </summary>
                public class PhInertiaMatrixData : PhysicsInertiaMatrixData
                {
                    public override void Read(BinaryReader Reader, Int64 Length, Boolean BigEndian)
                    {
                        base.Read(Reader, Length, BigEndian);
                    }

                    public override void Write(BinaryWriter Writer, Boolean BigEndian)
                    {
                        base.Write(Writer, BigEndian);
                    }

                    public override Int64 GetLength()
                    {
                        Int64 L = 0;

                        L += base.GetLength();

                        return L;
                    }
                }

                /// <summary>
                /// Every override forwards to CollisionOBBData, so the layout is that class's.
                /// </summary>
                public class PhOBBData : CollisionOBBData
                {
                    public override void Read(BinaryReader Reader, Int64 Length, Boolean BigEndian)
                    {
                        base.Read(Reader, Length, BigEndian);
                    }

                    public override void Write(BinaryWriter Writer, Boolean BigEndian)
                    {
                        base.Write(Writer, BigEndian);
                    }

                    public override Int64 GetLength()
                    {
                        Int64 L = 0;

                        L += base.GetLength();

                        return L;
                    }
                }

                /// <summary>
                /// Every override forwards to CollisionSphereData, so, unlike PhCylinderData, it
                /// keeps the full inherited layout.
                /// </summary>
                public class PhSphereData : CollisionSphereData
                {
                    public override void Read(BinaryReader Reader, Int64 Length, Boolean BigEndian)
                    {
                        base.Read(Reader, Length, BigEndian);
                    }

                    public override void Write(BinaryWriter Writer, Boolean BigEndian)
                    {
                        base.Write(Writer, BigEndian);
                    }

                    public override Int64 GetLength()
                    {
                        Int64 L = 0;

                        L += base.GetLength();

                        return L;
                    }
                }

                /// <summary>
                /// Every override forwards to CollisionVectorData, so the layout is that class's.
                /// </summary>
                public class PhVectorData : CollisionVectorData
                {
                    public override void Read(BinaryReader Reader, Int64 Length, Boolean BigEndian)
                    {
                        base.Read(Reader, Length, BigEndian);
                    }

                    public override void Write(BinaryWriter Writer, Boolean BigEndian)
                    {
                        base.Write(Writer, BigEndian);
                    }

                    public override Int64 GetLength()
                    {
                        Int64 L = 0;

                        L += base.GetLength();

                        return L;
                    }
                }

                /// <summary>
                /// Eight-byte payload; the sub-volume count is kept as read and is not tied to any
                /// list here.
                /// </summary>
                public class PhVolumeData : Data
                {
                    public UInt32 Unknown;
                    [Name("Number of sub volumes")]
                    public UInt32 NumSubVolume;

                    public override void Read(BinaryReader Reader, Int64 Length, Boolean BigEndian)
                    {
                        Unknown = Utility.ReadUInt32(Reader, BigEndian);
                        NumSubVolume = Utility.ReadUInt32(Reader, BigEndian);
                    }

                    public override void Write(BinaryWriter Writer, Boolean BigEndian)
                    {
                        Utility.Write(Writer, Unknown, BigEndian);
                        Utility.Write(Writer, NumSubVolume, BigEndian);
                    }

                    public override Int64 GetLength()
                    {
                        Int64 L = 0;

                        L += 4; // Unknown
                        L += 4; // NumSubVolume

                        return L;
                    }
                }

                /// <summary>
                /// The base part is followed by ten 32-bit words, for a length of base plus 40.
                /// </summary>
                public class Texture2Data : NamedData
                {
                    public UInt32 Unknown;
                    public UInt32 Width;
                    public UInt32 Height;
                    [Name("Bits per pixel")]
                    public UInt32 Bpp;
                    [Name("Alpha depth")]
                    public UInt32 AlphaDepth;
                    [Name("Number of mipmaps")]
                    public UInt32 NumMipMaps;
                    [Name("Unknown 2")]
                    public UInt32 Unknown2;
                    [Name("Unknown 3")]
                    public UInt32 Unknown3;
                    [Name("Unknown 4")]
                    public UInt32 Unknown4;
                    [Name("Unknown 5")]
                    public UInt32 Unknown5;

                    public override void Read(BinaryReader Reader, Int64 Length, Boolean BigEndian)
                    {
                        base.Read(Reader, Length, BigEndian);

                        Unknown = Utility.ReadUInt32(Reader, BigEndian);
                        // Width through NumMipMaps sit between one leading unknown word and four
                        // trailing ones; Write and GetLength list them in the same order.
                        this.Width = Utility.ReadUInt32(Reader, BigEndian);
                        this.Height = Utility.ReadUInt32(Reader, BigEndian);
                        this.Bpp = Utility.ReadUInt32(Reader, BigEndian);
                        this.AlphaDepth = Utility.ReadUInt32(Reader, BigEndian);
                        this.NumMipMaps = Utility.ReadUInt32(Reader, BigEndian);
                        Unknown2 = Utility.ReadUInt32(Reader, BigEndian);
                        Unknown3 = Utility.ReadUInt32(Reader, BigEndian);
                        Unknown4 = Utility.ReadUInt32(Reader, BigEndian);
                        Unknown5 = Utility.ReadUInt32(Reader, BigEndian);
                    }

                    public override void Write(BinaryWriter Writer, Boolean BigEndian)
                    {
                        base.Write(Writer, BigEndian);

                        Utility.Write(Writer, Unknown, BigEndian);
                        Utility.Write(Writer, Width, BigEndian);
                        Utility.Write(Writer, Height, BigEndian);
                        Utility.Write(Writer, Bpp, BigEndian);
                        Utility.Write(Writer, AlphaDepth, BigEndian);
                        Utility.Write(Writer, NumMipMaps, BigEndian);
                        Utility.Write(Writer, Unknown2, BigEndian);
                        Utility.Write(Writer, Unknown3, BigEndian);
                        Utility.Write(Writer, Unknown4, BigEndian);
                        Utility.Write(Writer, Unknown5, BigEndian);
                    }

                    public override Int64 GetLength()
                    {
                        Int64 L = 0;

                        L += base.GetLength();
                        L += 4; // Unknown
                        L += 4; // Width
                        L += 4; // Height
                        L += 4; // Bpp
                        L += 4; // AlphaDepth
                        L += 4; // NumMipMaps
                        L += 4; // Unknown2
                        L += 4; // Unknown3
                        L += 4; // Unknown4
                        L += 4; // Unknown5

                        return L;
                    }
                }

                /// <summary>
                /// Layout is the base part, a string, a 32-bit count, that many 12-byte vectors, a
                /// float and one more vector.
                /// </summary>
                public class TriggerVolume2Data : NamedData
                {
                    [Name("Number of positions")]
                    public UInt32 NumPositions
                    {
                        // Derived from the array, so the count written matches the vectors that
                        // follow; Positions is null until Read or an assignment sets it, and this
                        // getter dereferences it, as do Write and GetLength.
                        get { return (UInt32)this.Positions.Length; }
                    }

                    public String Type;
                    public Vector3[] Positions;
                    /// <summary>
                    /// Private, so it is set only by Read and carried through to Write unchanged.
                    /// </summary>
                    private Single Radius;
                    public Vector3 Position;

                    public override void Read(BinaryReader Reader, Int64 Length, Boolean BigEndian)
                    {
                        base.Read(Reader, Length, BigEndian);

                        Type = ReadString(Reader);
                        // This local hides the NumPositions property and sizes the array before
                        // the vectors are read; a count of zero gives an empty array.
                        UInt32 NumPositions = Utility.ReadUInt32(Reader, BigEndian);
                        this.Positions = new Vector3[NumPositions];
                        for (Int32 I = 0; I < NumPositions; I++)
                            this.Positions[I] = Utility.ReadVector3(Reader, BigEndian);
                        Radius = Utility.ReadSingle(Reader, BigEndian);
                        Position = Utility.ReadVector3(Reader, BigEndian);
                    }

                    public override void Write(BinaryWriter Writer, Boolean BigEndian)
                    {
                        base.Write(Writer, BigEndian);

                        Pure3D.Write(Writer, Type);
                        Utility.Write(Writer, NumPositions, BigEndian);
                        // The loop variable hides the Position field only inside the loop; the
                        // write after the loop uses the field.
                        foreach (Vector3 Position in this.Positions)
                            Utility.Write(Writer, Position, BigEndian);
                        Utility.Write(Writer, Radius, BigEndian);
                        Utility.Write(Writer, Position, BigEndian);
                    }

                    /// <summary>
                    /// For example, three positions add 4 + 36 + 4 + 12 = 56 bytes to the base and
                    /// string lengths; with no positions the fixed tail is 20.
                    /// </summary>
                    public override Int64 GetLength()
                    {
                        Int64 L = 0;

                        L += base.GetLength();
                        L += Pure3D.GetLength(Type);
                        L += 4; // NumPositions
                        L += (12 * Positions.Length); // Positions
                        L += 4; // Radius
                        L += 12; // Position

                        return L;
                    }
                }

                #endregion
            }
        }
    }
}
