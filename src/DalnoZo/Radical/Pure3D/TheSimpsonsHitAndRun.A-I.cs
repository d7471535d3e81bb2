/*
 * Reads, writes and measures the payloads of several chunk types. In each class, Read, Write and
 * GetLength walk the same fields in the same order, so GetLength equals the number of bytes Write
 * emits. Multi-byte numbers go through Utility with the BigEndian flag passed down by the caller,
 * and strings go through ReadString and the Pure3D string writer. Classes derived from NamedData
 * handle the base fields first and their own after, so the base part leads the payload. ATCData
 * owns a list of Entry records that it reads, writes and measures one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;

using SharpDX;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            public static partial class TheSimpsonsHitAndRun
            {
                #region Chunks
                #region Chunks that hold a list of data

                /// <summary>
                /// Holds only Index and Count and defines no Read, Write or GetLength of its own,
                /// so its serialisation is inherited from ReflectionData; GetIndex and SetIndex
                /// expose Index through IIndexData.
                /// </summary>
                public class BreakableObjectData : ReflectionData, IIndexData
                {
                    public UInt32 Index;
                    public UInt32 Count;

                    /// <summary>
                    /// Adds no checks beyond those of the base class.
                    /// </summary>
                    protected override void Check()
                    {
                        base.Check();
                    }

                    public UInt32 GetIndex()
                    {
                        return Index;
                    }

                    /// <summary>
                    /// The parameter shares the field's name, so this.Index is needed to reach the
                    /// field; without it the assignment would set the parameter to itself.
                    /// </summary>
                    public void SetIndex(UInt32 Index)
                    {
                        this.Index = Index;
                    }
                }

                /// <summary>
                /// Same shape as BreakableObjectData: Index and Count, with serialisation inherited
                /// from ReflectionData and Index exposed through IIndexData.
                /// </summary>
                public class InstParticleSystemData : ReflectionData, IIndexData
                {
                    public UInt32 Index;
                    public UInt32 Count;

                    protected override void Check()
                    {
                        base.Check();
                    }

                    public UInt32 GetIndex()
                    {
                        return Index;
                    }

                    public void SetIndex(UInt32 Index)
                    {
                        this.Index = Index;
                    }
                }

                #endregion

                /// <summary>
                /// The payload is the NamedData base part followed by two 32-bit words, the second
                /// of which is shown as the render order.
                /// </summary>
                public class AnimCollData : NamedData
                {
                    public UInt32 Unknown;
                    [Name("Render order")]
                    public UInt32 RenderOrder;

                    /// <summary>
                    /// The base part is read first because it comes first in the stream; reading
                    /// the two words before it would shift every field by the base part's size.
                    /// </summary>
                    public override void Read(BinaryReader Reader, Int64 Length, Boolean BigEndian)
                    {
                        base.Read(Reader, Length, BigEndian);

                        Unknown = Utility.ReadUInt32(Reader, BigEndian);
                        RenderOrder = Utility.ReadUInt32(Reader, BigEndian);
                    }

                    /// <summary>
                    /// Mirrors Read: the base part first, then the two words in the byte order
                    /// chosen by BigEndian.
                    /// </summary>
                    public override void Write(BinaryWriter Writer, Boolean BigEndian)
                    {
                        base.Write(Writer, BigEndian);

                        Utility.Write(Writer, Unknown, BigEndian);
                        Utility.Write(Writer, RenderOrder, BigEndian);
                    }

                    /// <summary>
                    /// Must match Write byte for byte: the base length plus 4 + 4, so a base part
                    /// of N bytes gives N + 8.
                    /// </summary>
                    public override Int64 GetLength()
                    {
                        Int64 L = 0;

                        L += base.GetLength();
                        L += 4; // Unknown
                        L += 4; // RenderOrder

                        return L;
                    }
                }

                /// <summary>
                /// Same layout as AnimCollData, the base part then two 32-bit words; the classes
                /// share no code, so a layout change in one does not reach the others.
                /// </summary>
                public class AnimData : NamedData
                {
                    public UInt32 Unknown;
                    [Name("Render order")]
                    public UInt32 RenderOrder;

                    public override void Read(BinaryReader Reader, Int64 Length, Boolean BigEndian)
                    {
                        base.Read(Reader, Length, BigEndian);

                        Unknown = Utility.ReadUInt32(Reader, BigEndian);
                        RenderOrder = Utility.ReadUInt32(Reader, BigEndian);
                    }

                    public override void Write(BinaryWriter Writer, Boolean BigEndian)
                    {
                        base.Write(Writer, BigEndian);

                        Utility.Write(Writer, Unknown, BigEndian);
                        Utility.Write(Writer, RenderOrder, BigEndian);
                    }

                    public override Int64 GetLength()
                    {
                        Int64 L = 0;

                        L += base.GetLength();
                        L += 4; // Unknown
                        L += 4; // Render order

                        return L;
                    }
                }

                /// <summary>
                /// Same base-plus-two-words layout as AnimData and AnimCollData, for a length of
                /// base plus 8.
                /// </summary>
                public class AnimDynaPhysData : NamedData
                {
                    public UInt32 Unknown;
                    [Name("Render order")]
                    public UInt32 RenderOrder;

                    public override void Read(BinaryReader Reader, Int64 Length, Boolean BigEndian)
                    {
                        base.Read(Reader, Length, BigEndian);

                        Unknown = Utility.ReadUInt32(Reader, BigEndian);
                        RenderOrder = Utility.ReadUInt32(Reader, BigEndian);
                    }

                    public override void Write(BinaryWriter Writer, Boolean BigEndian)
                    {
                        base.Write(Writer, BigEndian);

                        Utility.Write(Writer, Unknown, BigEndian);
                        Utility.Write(Writer, RenderOrder, BigEndian);
                    }

                    public override Int64 GetLength()
                    {
                        Int64 L = 0;

                        L += base.GetLength();
                        L += 4; // Unknown
                        L += 4; // Render order

                        return L;
                    }
                }

                /// <summary>
                /// Same base-plus-two-words layout again, for a length of base plus 8.
                /// </summary>
                public class AnimDynaPhysWrapperData : NamedData
                {
                    public UInt32 Unknown;
                    [Name("Render order")]
                    public UInt32 RenderOrder;

                    public override void Read(BinaryReader Reader, Int64 Length, Boolean BigEndian)
                    {
                        base.Read(Reader, Length, BigEndian);

                        Unknown = Utility.ReadUInt32(Reader, BigEndian);
                        RenderOrder = Utility.ReadUInt32(Reader, BigEndian);
                    }

                    public override void Write(BinaryWriter Writer, Boolean BigEndian)
                    {
                        base.Write(Writer, BigEndian);

                        Utility.Write(Writer, Unknown, BigEndian);
                        Utility.Write(Writer, RenderOrder, BigEndian);
                    }

                    public override Int64 GetLength()
                    {
                        Int64 L = 0;

                        L += base.GetLength();
                        L += 4; // Unknown
                        L += 4; // Render order

                        return L;
                    }
                }

                /// <summary>
                /// Unlike its siblings, this layout stores both values as single bytes, so the
                /// payload is the base part plus 2 bytes rather than plus 8.
                /// </summary>
                public class AnimObjWrapperData : NamedData
                {
                    public Byte Unknown;
                    [Name("Render order")]
                    public Byte RenderOrder;

                    public override void Read(BinaryReader Reader, Int64 Length, Boolean BigEndian)
                    {
                        base.Read(Reader, Length, BigEndian);

                        // Single bytes are read straight from the BinaryReader because byte order
                        // does not apply to one byte, so BigEndian plays no part for these two
                        // fields.
                        Unknown = Reader.ReadByte();
                        RenderOrder = Reader.ReadByte();
                    }

                    public override void Write(BinaryWriter Writer, Boolean BigEndian)
                    {
                        base.Write(Writer, BigEndian);

                        Writer.Write(Unknown);
                        Writer.Write(RenderOrder);
                    }

                    public override Int64 GetLength()
                    {
                        Int64 L = 0;

                        L += base.GetLength();
                        L += 1; // Unknown
                        L += 1; // Render order

                        return L;
                    }
                }

                /// <summary>
                /// Audio Terrain Collision Data
                /// </summary>
                public class ATCData : Data
                {
                    /// <summary>
                    /// Holds the entries; the on-disk count is not kept in a separate field but is
                    /// derived from this list by NumEntries.
                    /// </summary>
                    public List<Entry> Entries = new List<Entry>();

                    [Name("Number of entries")]
                    public UInt32 NumEntries { get { return (UInt32)Entries.Count; } }

                    /// <summary>
                    /// Reads a 32-bit count, then that many entries in sequence. Entries are
                    /// appended to the existing list, so reading into an object that already holds
                    /// entries keeps the old ones ahead of the new. A count of zero leaves the list
                    /// unchanged.
                    /// </summary>
                    public override void Read(BinaryReader Reader, Int64 Length, Boolean BigEndian)
                    {
                        // This local hides the NumEntries property; the loop bound is the count
                        // taken from the stream, not the list size.
                        UInt32 NumEntries = Utility.ReadUInt32(Reader, BigEndian);
                        for (Int32 I = 0; I < NumEntries; I++)
                        {
                            Entry E = new Entry();
                            E.Read(Reader, BigEndian);
                            Entries.Add(E);
                        }
                    }

                    public override void Write(BinaryWriter Writer, Boolean BigEndian)
                    {
                        // The count goes ahead of the entries so a reader knows how many records
                        // follow.
                        Utility.Write(Writer, NumEntries, BigEndian);
                        foreach (Entry E in Entries)
                            E.Write(Writer, BigEndian);
                    }

                    /// <summary>
                    /// Four bytes for the count plus each entry's own length; with no entries the
                    /// result is 4.
                    /// </summary>
                    public override Int64 GetLength()
                    {
                        Int64 L = 0;

                        L += 4; // NumEntries

                        foreach (Entry E in Entries)
                            L += E.GetLength();

                        return L;
                    }

                    /// <summary>
                    /// One record: three strings followed by three 32-bit floats, in this order on
                    /// read, write and measure.
                    /// </summary>
                    public class Entry : ICloneable
                    {
                        [Name("Sound resource data name")]
                        public String SoundResouceDataName;
                        public String Particle;
                        [Name("Breakable object")]
                        public String BreakableObject;
                        public Single Friction, Mass, Elasticity;

                        public Entry()
                        {
                        }

                        /// <summary>
                        /// Sets every field at once; the parameterless constructor instead leaves
                        /// the three strings null and the floats zero.
                        /// </summary>
                        public Entry(String SoundResouceDataName, String Particle, String BreakableObject, Single Friction, Single Mass, Single Elasticity)
                        {
                            this.SoundResouceDataName = SoundResouceDataName;
                            this.Particle = Particle;
                            this.BreakableObject = BreakableObject;
                            this.Friction = Friction;
                            this.Mass = Mass;
                            this.Elasticity = Elasticity;
                        }

                        /// <summary>
                        /// Strings are read without the BigEndian flag, which governs only the
                        /// three floats after them.
                        /// </summary>
                        public void Read(BinaryReader Reader, Boolean BigEndian)
                        {
                            SoundResouceDataName = ReadString(Reader);
                            Particle = ReadString(Reader);
                            BreakableObject = ReadString(Reader);
                            Friction = Utility.ReadSingle(Reader, BigEndian);
                            Mass = Utility.ReadSingle(Reader, BigEndian);
                            Elasticity = Utility.ReadSingle(Reader, BigEndian);
                        }

                        public void Write(BinaryWriter Writer, Boolean BigEndian)
                        {
                            Pure3D.Write(Writer, SoundResouceDataName);
                            Pure3D.Write(Writer, Particle);
                            Pure3D.Write(Writer, BreakableObject);
                            Utility.Write(Writer, Friction, BigEndian);
                            Utility.Write(Writer, Mass, BigEndian);
                            Utility.Write(Writer, Elasticity, BigEndian);
                        }

                        /// <summary>
                        /// The strings give the variable part and the floats a fixed 12 bytes; for
                        /// example, strings measuring 8, 4 and 4 bytes give 28.
                        /// </summary>
                        public Int64 GetLength()
                        {
                            Int64 L = 0;

                            L += Pure3D.GetLength(SoundResouceDataName);
                            L += Pure3D.GetLength(Particle);
                            L += Pure3D.GetLength(BreakableObject);
                            L += 4; // Friction
                            L += 4; // Mass
                            L += 4; // Elasticity

                            return L;
                        }

                        /// <summary>
                        /// MemberwiseClone copies every field; the three strings are immutable and
                        /// the rest are value types, so the copy and the original cannot change
                        /// each other.
                        /// </summary>
                        public Object Clone()
                        {
                            Entry Clone = (Entry)MemberwiseClone();

                            return Clone;
                        }
                    }
                }

                /// <summary>
                /// Derives from Data rather than NamedData, so the payload starts directly with two
                /// 32-bit words and ends with a string; its length is 8 plus the string's encoded
                /// length.
                /// </summary>
                public class CollisionEffectData : Data
                {
                    [Name("Classtype ID")]
                    public UInt32 ClasstypeID;
                    [Name("ATC entry")]
                    public UInt32 ATCEntry;
                    [Name("Sound resource data name")]
                    public String SoundResouceDataName;

                    /// <summary>
                    /// Stream order is the two words then the string; BigEndian applies only to the
                    /// words.
                    /// </summary>
                    public override void Read(BinaryReader Reader, Int64 Length, Boolean BigEndian)
                    {
                        ClasstypeID = Utility.ReadUInt32(Reader, BigEndian);
                        ATCEntry = Utility.ReadUInt32(Reader, BigEndian);
                        SoundResouceDataName = ReadString(Reader);
                    }

                    public override void Write(BinaryWriter Writer, Boolean BigEndian)
                    {
                        Utility.Write(Writer, ClasstypeID, BigEndian);
                        Utility.Write(Writer, ATCEntry, BigEndian);
                        Pure3D.Write(Writer, SoundResouceDataName);
                    }

                    public override Int64 GetLength()
                    {
                        Int64 L = 0;

                        L += 4; // ClasstypeID
                        L += 4; // ATCEntry
                        L += Pure3D.GetLength(SoundResouceDataName);

                        return L;
                    }
                }

                /// <summary>
                /// Same two-word tail after the base part as the Anim classes, for a length of base
                /// plus 8.
                /// </summary>
                public class DynaPhysData : NamedData
                {
                    public UInt32 Unknown;
                    [Name("Render order")]
                    public UInt32 RenderOrder;

                    public override void Read(BinaryReader Reader, Int64 Length, Boolean BigEndian)
                    {
                        base.Read(Reader, Length, BigEndian);

                        Unknown = Utility.ReadUInt32(Reader, BigEndian);
                        RenderOrder = Utility.ReadUInt32(Reader, BigEndian);
                    }

                    public override void Write(BinaryWriter Writer, Boolean BigEndian)
                    {
                        base.Write(Writer, BigEndian);

                        Utility.Write(Writer, Unknown, BigEndian);
                        Utility.Write(Writer, RenderOrder, BigEndian);
                    }

                    public override Int64 GetLength()
                    {
                        Int64 L = 0;

                        L += base.GetLength();
                        L += 4; // Unknown
                        L += 4; // Render order

                        return L;
                    }
                }

                /// <summary>
                /// Three vectors of 12 bytes each, so the payload is always 36 bytes whatever the
                /// values.
                /// </summary>
                public class Fence2Data : Data
                {
                    public Vector3 Start, End, Normal;

                    public override void Read(BinaryReader Reader, Int64 Length, Boolean BigEndian)
                    {
                        Start = Utility.ReadVector3(Reader, BigEndian);
                        End = Utility.ReadVector3(Reader, BigEndian);
                        Normal = Utility.ReadVector3(Reader, BigEndian);
                    }

                    public override void Write(BinaryWriter Writer, Boolean BigEndian)
                    {
                        Utility.Write(Writer, Start, BigEndian);
                        Utility.Write(Writer, End, BigEndian);
                        Utility.Write(Writer, Normal, BigEndian);
                    }

                    public override Int64 GetLength()
                    {
                        Int64 L = 0;

                        L += 12; // Start
                        L += 12; // End
                        L += 12; // Normal

                        return L;
                    }
                }

                /// <summary>
                /// Empty payload: Read consumes nothing, Write emits nothing and GetLength returns
                /// 0, so the chunk body carries no fields of its own.
                /// </summary>
                public class FenceData : Data
                {
                    public override void Read(BinaryReader Reader, Int64 Length, Boolean BigEndian)
                    {
                    }

                    public override void Write(BinaryWriter Writer, Boolean BigEndian)
                    {
                    }

                    public override Int64 GetLength()
                    {
                        Int64 L = 0;

                        return L;
                    }
                }

                /// <summary>
                /// Carries only the NamedData base part; each override forwards to the base
                /// unchanged.
                /// </summary>
                public class InstanceListData : NamedData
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

                public partial class InstStatEntityData : NamedData
                {
                    /// <summary>
                    /// Followed by RenderOrder after the base part, giving a length of base plus 8;
                    /// Read, Write and GetLength keep this order.
                    /// </summary>
                    public UInt32 Unknown;
                    [Name("Render order")]
                    public UInt32 RenderOrder;

                    public override void Read(BinaryReader Reader, Int64 Length, Boolean BigEndian)
                    {
                        base.Read(Reader, Length, BigEndian);

                        Unknown = Utility.ReadUInt32(Reader, BigEndian);
                        RenderOrder = Utility.ReadUInt32(Reader, BigEndian);
                    }

                    public override void Write(BinaryWriter Writer, Boolean BigEndian)
                    {
                        base.Write(Writer, BigEndian);

                        Utility.Write(Writer, Unknown, BigEndian);
                        Utility.Write(Writer, RenderOrder, BigEndian);
                    }

                    public override Int64 GetLength()
                    {
                        Int64 L = 0;

                        L += base.GetLength();
                        L += 4; // Unknown
                        L += 4; // Render order

                        return L;
                    }
                }

                #endregion
            }
        }
    }
}
