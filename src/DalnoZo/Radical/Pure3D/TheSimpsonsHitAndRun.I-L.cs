/*
 * Reads, writes, sizes and clones the payloads of several chunk types: a static physics instance
 * record, collision geometry made of index, position and normal arrays, a traffic intersection,
 * and locators with a typed nested payload. In every class, Read consumes fields in the same order
 * that Write emits them. GetLength adds up the same fields in bytes, so all three must change
 * together. A locator stores a type number and a payload size counted in 4-byte words. CreateData
 * turns the type into a payload class, and that class's own GetLength, also in words, is what gets
 * written as the size. Strings inside payloads are zero-terminated, padded to whole words and
 * byte-swapped per word when BigEndian is set.
 */
using SharpDX;
using SharpDX.Mathematics.Interop;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace DalnoZo
{
    using Radical;

    namespace Radical
    {
        public static partial class Pure3D
        {
            // No point in inheriting from Data. The Data Chunk is purely data anyway
            public partial class Chunk : ICloneable
            {
                #region Games
                public static partial class TheSimpsonsHitAndRun
                {
                    public partial class InstStatEntityData : NamedData
                    {
                        public InstStatEntityData()
                        {
                        }
                    }

                    /// <summary>
                    /// Named chunk followed by two 32-bit words; the NamedData header comes first
                    /// in every direction (read, write, size).
                    /// </summary>
                    public class InstStatPhysData : NamedData
                    {
                        #region Fields
                        /// <summary>
                        /// First word after the named header, ahead of RenderOrder; swapping the
                        /// two fields' order in Read or Write would exchange their values on the
                        /// next load.
                        /// </summary>
                        public uint Unknown;
                        [Name("Render order")]
                        public uint RenderOrder;
                        #endregion

                        #region Methods
                        /// <summary>
                        /// The base reads the named header using Length; the two words after it are
                        /// read without consulting Length, so a longer chunk body is left for the
                        /// caller to deal with.
                        /// </summary>
                        public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                        {
                            base.Read(Reader, Length, BigEndian);
                            Unknown = Utility.ReadUInt32(Reader, BigEndian);
                            RenderOrder = Utility.ReadUInt32(Reader, BigEndian);
                        }

                        public override void Write(BinaryWriter Writer, bool BigEndian)
                        {
                            base.Write(Writer, BigEndian);
                            Utility.Write(Writer, Unknown, BigEndian);
                            Utility.Write(Writer, RenderOrder, BigEndian);
                        }

                        /// <summary>
                        /// Base header size plus 4 bytes per 32-bit word, so 8 bytes more than
                        /// NamedData alone.
                        /// </summary>
                        public override long GetLength()
                        {
                            long Length = 0L;
                            Length += base.GetLength();
                            Length += 4u;
                            Length += 4u;
                            return Length;
                        }
                        #endregion
                    }

                    /// <summary>
                    /// Collision geometry stored as three counted arrays in a fixed order: indices,
                    /// positions, normals. Each array is preceded by its own 32-bit element count.
                    /// </summary>
                    public class IntersectData : Data
                    {
                        #region Fields
                        /// <summary>
                        /// Null until Read runs or a caller assigns it; the count properties,
                        /// Write, GetLength and Clone all dereference these arrays and need all
                        /// three set.
                        /// </summary>
                        public uint[] Indices;
                        public Vector3[] Positions;
                        public Vector3[] Normals;

                        /// <summary>
                        /// Derived from the array, so the written count can never disagree with the
                        /// number of elements written after it.
                        /// </summary>
                        [Name("Number of indices")]
                        public uint NumIndices
                        {
                            get
                            {
                                return (uint)Indices.Length;
                            }
                        }

                        [Name("Number of positions")]
                        public uint NumPositions
                        {
                            get
                            {
                                return (uint)Positions.Length;
                            }
                        }

                        [Name("Number of normals")]
                        public uint NumNormals
                        {
                            get
                            {
                                return (uint)Normals.Length;
                            }
                        }
                        #endregion

                        #region Helpers
                        /// <summary>
                        /// Rejects a count that would need more bytes than remain in the stream
                        /// before any array is allocated. This means a corrupt count fails here
                        /// rather than with a huge allocation. Count is widened to long by the
                        /// multiplication, so even the largest uint times 12 does not overflow.
                        /// </summary>
                        private static void CheckCount(BinaryReader Reader, uint Count, long ElementSize)
                        {
                            // Example: a position count of 1000 needs 1000 * 12 = 12000 bytes;
                            // with 8000 bytes left after the count word, this throws
                            // EndOfStreamException.
                            if (Count * ElementSize > Reader.BaseStream.Length - Reader.BaseStream.Position)
                            {
                                throw new EndOfStreamException();
                            }
                        }
                        #endregion

                        #region Methods
                        /// <summary>
                        /// Length is not used; the three count prefixes alone decide how much is
                        /// consumed. The sections must stay in this order because each count sits
                        /// directly before its own elements.
                        /// </summary>
                        public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                        {
                            #region Indices
                            uint IndexCount = Utility.ReadUInt32(Reader, BigEndian);
                            // Each index is a 4-byte word, hence an element size of 4.
                            CheckCount(Reader, IndexCount, 4L);
                            Indices = new uint[IndexCount];

                            for (uint i = 0; i < IndexCount; i++)
                            {
                                Indices[i] = Utility.ReadUInt32(Reader, BigEndian);
                            }
                            #endregion

                            #region Positions
                            uint PositionCount = Utility.ReadUInt32(Reader, BigEndian);
                            // A position is three 4-byte floats, so 12 bytes per element; normals
                            // below use the same size.
                            CheckCount(Reader, PositionCount, 12L);
                            Positions = new Vector3[PositionCount];

                            for (uint i = 0; i < PositionCount; i++)
                            {
                                Positions[i] = Utility.ReadVector3(Reader, BigEndian);
                            }
                            #endregion

                            #region Normals
                            uint NormalCount = Utility.ReadUInt32(Reader, BigEndian);
                            CheckCount(Reader, NormalCount, 12L);
                            Normals = new Vector3[NormalCount];

                            for (uint i = 0; i < NormalCount; i++)
                            {
                                Normals[i] = Utility.ReadVector3(Reader, BigEndian);
                            }
                            #endregion
                        }

                        /// <summary>
                        /// Mirrors Read exactly: count word, then elements, for indices, then
                        /// positions, then normals.
                        /// </summary>
                        public override void Write(BinaryWriter Writer, bool BigEndian)
                        {
                            #region Indices
                            Utility.Write(Writer, NumIndices, BigEndian);

                            for (uint i = 0; i < NumIndices; i++)
                            {
                                Utility.Write(Writer, Indices[i], BigEndian);
                            }
                            #endregion

                            #region Positions
                            Utility.Write(Writer, NumPositions, BigEndian);

                            for (uint i = 0; i < NumPositions; i++)
                            {
                                Utility.Write(Writer, Positions[i], BigEndian);
                            }
                            #endregion

                            #region Normals
                            Utility.Write(Writer, NumNormals, BigEndian);

                            for (uint i = 0; i < NumNormals; i++)
                            {
                                Utility.Write(Writer, Normals[i], BigEndian);
                            }
                            #endregion
                        }

                        /// <summary>
                        /// 4 bytes per count word plus element bytes. Example: 3 indices, 2
                        /// positions and 2 normals give 4 + 12 + 4 + 24 + 4 + 24 = 72 bytes.
                        /// </summary>
                        public override long GetLength()
                        {
                            long Length = 0L;
                            Length += 4u;
                            Length += NumIndices * 4u;
                            Length += 4u;
                            Length += NumPositions * 12u;
                            Length += 4u;
                            Length += NumNormals * 12u;
                            return Length;
                        }

                        /// <summary>
                        /// Replaces the three arrays with copies so that editing the clone's
                        /// geometry does not alter the source; Vector3 is a struct, so the copied
                        /// elements are independent values.
                        /// </summary>
                        public override object Clone()
                        {
                            IntersectData Clone = (IntersectData)base.Clone();
                            Clone.Indices = (uint[])Clone.Indices.Clone();
                            Clone.Positions = (Vector3[])Clone.Positions.Clone();
                            Clone.Normals = (Vector3[])Clone.Normals.Clone();
                            return Clone;
                        }
                        #endregion
                    }

                    /// <summary>
                    /// Named chunk followed by a centre position, a radius and a 32-bit traffic
                    /// behaviour value.
                    /// </summary>
                    public class IntersectionData : NamedData
                    {
                        #region Fields
                        public Vector3 Position;
                        public float Radius;
                        [Name("Traffic behaviour")]
                        public uint TrafficBehaviour;
                        #endregion

                        #region Methods
                        public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                        {
                            base.Read(Reader, Length, BigEndian);
                            Position = Utility.ReadVector3(Reader, BigEndian);
                            Radius = Utility.ReadSingle(Reader, BigEndian);
                            TrafficBehaviour = Utility.ReadUInt32(Reader, BigEndian);
                        }

                        public override void Write(BinaryWriter Writer, bool BigEndian)
                        {
                            base.Write(Writer, BigEndian);
                            Utility.Write(Writer, Position, BigEndian);
                            Utility.Write(Writer, Radius, BigEndian);
                            Utility.Write(Writer, TrafficBehaviour, BigEndian);
                        }

                        /// <summary>
                        /// Base size plus 12 bytes for the three-float position, 4 for Radius and 4
                        /// for TrafficBehaviour, 20 bytes beyond the header.
                        /// </summary>
                        public override long GetLength()
                        {
                            long Length = 0L;
                            Length += base.GetLength();
                            Length += 4u * 3u;
                            Length += 4u;
                            Length += 4u;
                            return Length;
                        }
                        #endregion
                    }

                    public partial class LocatorData : NamedData
                    {
                        #region Fields
                        /// <summary>
                        /// Selects the payload class through CreateData when read; it is written
                        /// back unchanged, so assigning a new Type does not replace Data2 and the
                        /// two can disagree unless the caller updates both.
                        /// </summary>
                        public uint Type;
                        /// <summary>
                        /// Inside LocatorData the name Data means the nested abstract class below,
                        /// whose lengths are counted in 4-byte words rather than bytes. Null until
                        /// Read or a caller assigns it.
                        /// </summary>
                        [Name("Data")]
                        public Data Data2;
                        public Vector3 Position;
                        /// <summary>
                        /// Stored and written as a plain count after the position; this class reads
                        /// no trigger volume records itself.
                        /// </summary>
                        [Name("Number of trigger volumes")]
                        public uint NumTriggerVolumes;
                        #endregion

                        #region Properties
                        /// <summary>
                        /// Word count of the payload as written into the chunk, for example 2 for a
                        /// type 0 payload that has a Parameter.
                        /// </summary>
                        [Name("Data length")]
                        public uint DataLength
                        {
                            get
                            {
                                return (uint)Data2.GetLength();
                            }
                        }
                        #endregion

                        #region Helpers
                        /// <summary>
                        /// With NullTerminated set, the text ends at the first zero byte, or uses
                        /// the whole array if there is none. For instance, bytes 'a','b',0,0 give
                        /// "ab". Without it every byte is decoded, zeros included.
                        /// </summary>
                        protected static string GetString(byte[] Bytes, bool NullTerminated)
                        {
                            if (NullTerminated)
                            {
                                int Index = Array.IndexOf<byte>(Bytes, 0);
                                return Encoding.ASCII.GetString(Bytes, 0, Index != -1 ? Index : Bytes.Length);
                            }

                            return Encoding.ASCII.GetString(Bytes);
                        }

                        /// <summary>
                        /// Adds one byte for the terminator and then extra zero bytes from
                        /// Utility.GetAlignSize(Size, 4) to pad the array. The result is the
                        /// word-padded form that Write and GetLength(string) expect. The new array
                        /// starts zeroed, so the terminator and padding need no explicit writes.
                        /// </summary>
                        protected static byte[] GetBytes(string String)
                        {
                            int Size = Encoding.ASCII.GetByteCount(String) + 1;
                            byte[] Bytes = new byte[Size + Utility.GetAlignSize(Size, 4)];
                            Encoding.ASCII.GetBytes(String).CopyTo(Bytes, 0);
                            return Bytes;
                        }

                        /// <summary>
                        /// Word count of a zero-terminated string padded to 4 bytes: ceil((n + 1) /
                        /// 4). Example: "abc" gives (3 + 1 + 3) / 4 = 1 word; "abcd" gives (4 + 1 +
                        /// 3) / 4 = 2 words, 8 bytes.
                        /// </summary>
                        protected static long GetLength(string String)
                        {
                            return (Encoding.ASCII.GetByteCount(String) + 1 + 4 - 1) / 4;
                        }

                        /// <summary>
                        /// Length is a count of 4-byte words, not bytes, so Length 3 reads 12
                        /// bytes. A negative length or one past the end of the stream throws before
                        /// anything is read or allocated.
                        /// </summary>
                        protected static byte[] ReadBytes(BinaryReader Reader, long Length, bool BigEndian)
                        {
                            if (Length < 0 || Length * 4L > Reader.BaseStream.Length - Reader.BaseStream.Position)
                            {
                                throw new EndOfStreamException();
                            }

                            // On big-endian data every word is byte-reversed as it is copied, so
                            // text stored inside words comes out in reading order. Example: a
                            // stored word 'c','b','a',0 becomes 'a','b','c',0.
                            if (BigEndian)
                            {
                                byte[] Bytes = new byte[(int)Length * 4];
                                byte[] Buffer = new byte[4];

                                for (int i = 0; i < Length; i++)
                                {
                                    Reader.BaseStream.Read(Buffer, 0, 4);
                                    Array.Reverse(Buffer);
                                    Array.Copy(Buffer, 0, Bytes, i * 4, 4);
                                }

                                return Bytes;
                            }

                            return Reader.ReadBytes((int)Length * 4);
                        }

                        /// <summary>
                        /// Reads word by word until a word contains a zero byte, appending the
                        /// bytes before that zero. The string therefore always consumes whole
                        /// words, including the one holding the terminator. Example: "abcde"
                        /// occupies "abcd" and then "e",0,0,0, which is two words. A word cut short
                        /// by the end of the stream throws EndOfStreamException.
                        /// </summary>
                        protected static string ReadString(BinaryReader Reader, bool BigEndian)
                        {
                            string Result = "";
                            byte[] Buffer = new byte[4];
                            int Index;

                            do
                            {
                                if (Reader.BaseStream.Read(Buffer, 0, 4) < 4)
                                {
                                    throw new EndOfStreamException();
                                }

                                if (BigEndian)
                                {
                                    Array.Reverse(Buffer);
                                }

                                // The search happens after the big-endian reversal, so the zero is
                                // found in reading order and not in stored byte order.
                                Index = Array.IndexOf<byte>(Buffer, 0);
                                Result += Encoding.ASCII.GetString(Buffer, 0, Index != -1 ? Index : Buffer.Length);
                            } while (Index == -1);

                            return Result;
                        }

                        /// <summary>
                        /// Fixed-size variant: exactly Length words are consumed whatever the text
                        /// length, and the text stops at the first zero when NullTerminated is set.
                        /// </summary>
                        protected static string ReadString(BinaryReader Reader, long Length, bool BigEndian, bool NullTerminated)
                        {
                            return GetString(ReadBytes(Reader, Length, BigEndian), NullTerminated);
                        }

                        /// <summary>
                        /// Inverse of ReadBytes: on big-endian each 4-byte group is reversed before
                        /// writing, otherwise the array is written as is.
                        /// </summary>
                        protected static void Write(BinaryWriter Writer, byte[] Bytes, bool BigEndian)
                        {
                            if (BigEndian)
                            {
                                // Integer division, so only whole words are written on the
                                // big-endian path; the arrays from GetBytes and ReadBytes are
                                // always whole words.
                                long Count = Bytes.Length / 4L;
                                byte[] Buffer = new byte[4];

                                for (int i = 0; i < Count; i++)
                                {
                                    Array.Copy(Bytes, i * 4, Buffer, 0, 4);
                                    Array.Reverse(Buffer);
                                    Writer.BaseStream.Write(Buffer, 0, 4);
                                }

                                return;
                            }

                            Writer.Write(Bytes);
                        }

                        protected static void Write(BinaryWriter Writer, string String, bool BigEndian)
                        {
                            Write(Writer, GetBytes(String), BigEndian);
                        }

                        /// <summary>
                        /// Maps the locator type number to a payload class; each class then decides
                        /// how many words it reads.
                        /// </summary>
                        public static Data CreateData(uint Type)
                        {
                            switch (Type)
                            {
                                case 0:
                                    return new Type0Data();
                                case 1:
                                    return new Type1Data();
                                case 2:
                                    return new Type2Data();
                                case 3:
                                    return new Type3Data();
                                case 4:
                                    return new Type4Data();
                                case 5:
                                    return new Type5Data();
                                case 6:
                                    return new Type6Data();
                                case 7:
                                    return new Type7Data();
                                case 8:
                                    return new Type8Data();
                                case 9:
                                    return new Type9Data();
                                case 10:
                                    return new Type10Data();
                                case 12:
                                    return new Type12Data();
                                case 13:
                                    return new Type13Data();
                                case 14:
                                    return new Type14Data();
                                // Type values with no case, such as 11 or anything above 14, keep
                                // their payload as raw words. This lets them be written back
                                // unchanged.
                                default:
                                    return new UnknownData();
                            }
                        }
                        #endregion

                        #region Methods
                        /// <summary>
                        /// After the named header come the type and the payload size in words. The
                        /// payload is read by the class chosen for the type, and then the position
                        /// and trigger volume count follow.
                        /// </summary>
                        public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                        {
                            base.Read(Reader, Length, BigEndian);
                            Type = Utility.ReadUInt32(Reader, BigEndian);
                            uint DataSize = Utility.ReadUInt32(Reader, BigEndian);
                            long DataStart = Reader.BaseStream.Position;
                            Data2 = CreateData(Type);
                            Data2.Read(Reader, DataSize, BigEndian);
                            // The size is in words, so for example DataSize 3 starting at offset
                            // 100 ends at 112.
                            long DataEnd = DataStart + 4u * DataSize;

                            // If the payload class consumed a different number of bytes than the
                            // stored size, the assert reports it. The seek then realigns the
                            // stream so that Position and NumTriggerVolumes are still read from
                            // the right offset.
                            if (Reader.BaseStream.Position != DataEnd)
                            {
                                Trace.Assert(false);
                                Reader.BaseStream.Seek(DataEnd, SeekOrigin.Begin);
                            }

                            Position = Utility.ReadVector3(Reader, BigEndian);
                            NumTriggerVolumes = Utility.ReadUInt32(Reader, BigEndian);
                        }

                        /// <summary>
                        /// The size word comes from DataLength, the payload's own word count. This
                        /// keeps it consistent with what Data2.Write emits, as long as the payload
                        /// class's Write and GetLength agree.
                        /// </summary>
                        public override void Write(BinaryWriter Writer, bool BigEndian)
                        {
                            base.Write(Writer, BigEndian);
                            Utility.Write(Writer, Type, BigEndian);
                            Utility.Write(Writer, DataLength, BigEndian);
                            Data2.Write(Writer, BigEndian);
                            Utility.Write(Writer, Position, BigEndian);
                            Utility.Write(Writer, NumTriggerVolumes, BigEndian);
                        }

                        /// <summary>
                        /// Header, the type and size words, payload words times 4, 12 bytes for the
                        /// position and 4 for the count. Example: a type 0 payload with a Parameter
                        /// adds 4 + 4 + 8 + 12 + 4 = 32 bytes to the base.
                        /// </summary>
                        public override long GetLength()
                        {
                            long Length = 0L;
                            Length += base.GetLength();
                            Length += 4u;
                            Length += 4u;
                            Length += Data2.GetLength() * 4L;
                            Length += 4u * 3u;
                            Length += 4u;
                            return Length;
                        }

                        /// <summary>
                        /// Replaces the payload with its own clone, so that each payload class's
                        /// Clone decides how deeply its contents are copied.
                        /// </summary>
                        public override object Clone()
                        {
                            LocatorData Clone = (LocatorData)base.Clone();
                            Clone.Data2 = (Data)Clone.Data2.Clone();
                            return Clone;
                        }
                        #endregion

                        #region Types
                        /// <summary>
                        /// Base for locator payloads. Read receives the payload size in 4-byte
                        /// words, and GetLength must return the number of words that Write emits.
                        /// </summary>
                        public abstract class Data : ICloneable
                        {
                            #region Methods
                            public abstract void Read(BinaryReader Reader, long Length, bool BigEndian);

                            public abstract void Write(BinaryWriter Writer, bool BigEndian);

                            public abstract long GetLength();

                            /// <summary>
                            /// Shallow copy by default; subclasses holding arrays override it to
                            /// copy them.
                            /// </summary>
                            public virtual object Clone()
                            {
                                return MemberwiseClone();
                            }
                            #endregion
                        }

                        /// <summary>
                        /// Keeps a payload as raw bytes in whole words, byte-swapped per word on
                        /// big-endian exactly as ReadBytes and Write do.
                        /// </summary>
                        public class DataData : Data
                        {
                            #region Fields
                            [DataAttribute]
                            public byte[] Data;
                            #endregion

                            #region Methods
                            public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                            {
                                Data = LocatorData.ReadBytes(Reader, Length, BigEndian);
                            }

                            public override void Write(BinaryWriter Writer, bool BigEndian)
                            {
                                LocatorData.Write(Writer, Data, BigEndian);
                            }

                            public override long GetLength()
                            {
                                // Bytes divided by 4, so a 12-byte array is 3 words; the array
                                // comes from ReadBytes and is whole words.
                                return Data.Length / 4L;
                            }

                            public override object Clone()
                            {
                                DataData Clone = (DataData)base.Clone();
                                Clone.Data = (byte[])Clone.Data.Clone();
                                return Clone;
                            }
                            #endregion
                        }

                        /// <summary>
                        /// Fallback for type numbers that CreateData has no case for; it behaves
                        /// exactly like DataData.
                        /// </summary>
                        public class UnknownData : DataData
                        {
                        }

                        /// <summary>
                        /// Type 0 payload: one event word, optionally followed by a parameter word.
                        /// </summary>
                        public class Type0Data : Data
                        {
                            #region Fields
                            public uint Event;
                            public uint? Parameter;
                            #endregion

                            #region Methods
                            public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                            {
                                Event = Utility.ReadUInt32(Reader, BigEndian);
                                // A payload of 1 word gives a null Parameter, while 2 or more
                                // words read it; any words beyond the second are left for the
                                // enclosing realignment seek.
                                Parameter = (Length < 2u ? null : (uint?)Utility.ReadUInt32(Reader, BigEndian));
                            }

                            public override void Write(BinaryWriter Writer, bool BigEndian)
                            {
                                Utility.Write(Writer, Event, BigEndian);

                                if (Parameter != null)
                                {
                                    Utility.Write(Writer, (uint)Parameter, BigEndian);
                                }
                            }

                            /// <summary>
                            /// Counts one word for Event and one more only when Parameter is
                            /// present, matching Write.
                            /// </summary>
                            public override long GetLength()
                            {
                                uint Length = 0u;
                                Length += 1u;

                                if (Parameter != null)
                                {
                                    Length += 1u;
                                }

                                return Length;
                            }
                            #endregion
                        }

                        /// <summary>
                        /// Type 1 payload: a single zero-terminated string filling the whole
                        /// payload.
                        /// </summary>
                        public class Type1Data : Data
                        {
                            #region Fields
                            public string Unknown;
                            #endregion

                            #region Methods
                            public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                            {
                                // Uses the stored word count rather than scanning, so all Length
                                // words are consumed and the text ends at the first zero.
                                Unknown = LocatorData.ReadString(Reader, (int)Length, BigEndian, true);
                            }

                            public override void Write(BinaryWriter Writer, bool BigEndian)
                            {
                                LocatorData.Write(Writer, Unknown, BigEndian);
                            }

                            /// <summary>
                            /// The string's padded word count; if the stored payload had more
                            /// padding words than the string needs, the written payload is shorter.
                            /// </summary>
                            public override long GetLength()
                            {
                                long Length = 0L;
                                Length += LocatorData.GetLength(Unknown);
                                return Length;
                            }
                            #endregion
                        }

                        /// <summary>
                        /// Type 10 payload: three floats, FOV first.
                        /// </summary>
                        public class Type10Data : Data
                        {
                            #region Fields
                            public float FOV;
                            public float Unknown;
                            [Name("Unknown 2")]
                            public float Unknown2;
                            #endregion

                            #region Methods
                            public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                            {
                                FOV = Utility.ReadSingle(Reader, BigEndian);
                                Unknown = Utility.ReadSingle(Reader, BigEndian);
                                Unknown2 = Utility.ReadSingle(Reader, BigEndian);
                            }

                            public override void Write(BinaryWriter Writer, bool BigEndian)
                            {
                                Utility.Write(Writer, FOV, BigEndian);
                                Utility.Write(Writer, Unknown, BigEndian);
                                Utility.Write(Writer, Unknown2, BigEndian);
                            }

                            /// <summary>
                            /// Three single-word floats, 3 words.
                            /// </summary>
                            public override long GetLength()
                            {
                                long Length = 0L;
                                Length += 1u;
                                Length += 1u;
                                Length += 1u;
                                return Length;
                            }
                            #endregion
                        }

                        /// <summary>
                        /// Type 12 payload: six fixed words followed by up to four optional
                        /// trailing words whose presence depends on the payload length.
                        /// </summary>
                        public class Type12Data : Data
                        {
                            #region Types
                            [Flags]
                            public enum Flags3 : uint
                            {
                                Unknown                             = 1 << 0,
                                [Name("Unknown 2")]
                                Unknown2                            = 1 << 1,
                            }

                            [Flags]
                            public enum Flags4 : uint
                            {
                                [Name("In car only")]
                                InCarOnly                           = 1 << 0,
                                [Name("On foot only")]
                                OnFootOnly                          = 1 << 1,
                            }
                            #endregion

                            #region Fields
                            [Name("Target position")]
                            public Vector3 TargetPosition;
                            public float FOV;
                            [Name("Target speed")]
                            public float TargetSpeed;
                            [Name("Follow player")]
                            public uint FollowPlayer;
                            [Name("Transition speed")]
                            public float? TransitionSpeed;
                            public Flags3? Flags;
                            [Name("Jump cut")]
                            public uint? JumpCut;
                            [Name("Flags 2")]
                            public Flags4 Flags2;
                            #endregion

                            #region Methods
                            /// <summary>
                            /// The fixed part is 6 words: 3 for TargetPosition and one each for
                            /// FOV, TargetSpeed and FollowPlayer. Each later field is read only
                            /// when the payload is long enough to hold it.
                            /// </summary>
                            public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                            {
                                TargetPosition = Utility.ReadVector3(Reader, BigEndian);
                                FOV = Utility.ReadSingle(Reader, BigEndian);
                                TargetSpeed = Utility.ReadSingle(Reader, BigEndian);
                                FollowPlayer = Utility.ReadUInt32(Reader, BigEndian);
                                // The 7th word is TransitionSpeed and the 8th is Flags; shorter
                                // payloads leave them null so that Write and GetLength omit them.
                                TransitionSpeed = (Length < 7u ? null : (float?)Utility.ReadSingle(Reader, BigEndian));
                                Flags = (Length < 8u ? null : (Flags3?)Utility.ReadUInt32(Reader, BigEndian));

                                // JumpCut is the 9th word. Flags2 is the 10th and becomes 0 when
                                // absent, so a 9-word payload reads back with Flags2 = 0 and is
                                // sized and written as 10 words.
                                if (Length >= 9u)
                                {
                                    JumpCut = Utility.ReadUInt32(Reader, BigEndian);
                                    Flags2 = (Length < 10u ? 0 : (Flags4)Utility.ReadUInt32(Reader, BigEndian));
                                }
                                else
                                {
                                    JumpCut = null;
                                }
                            }

                            /// <summary>
                            /// Each optional field is written only when non-null, in the same order
                            /// that Read expects. Flags2 has no null state and is tied to JumpCut.
                            /// </summary>
                            public override void Write(BinaryWriter Writer, bool BigEndian)
                            {
                                Utility.Write(Writer, TargetPosition, BigEndian);
                                Utility.Write(Writer, FOV, BigEndian);
                                Utility.Write(Writer, TargetSpeed, BigEndian);
                                Utility.Write(Writer, FollowPlayer, BigEndian);

                                if (TransitionSpeed != null)
                                {
                                    Utility.Write(Writer, (float)TransitionSpeed, BigEndian);
                                }

                                if (Flags != null)
                                {
                                    Utility.Write(Writer, (uint)Flags, BigEndian);
                                }

                                // Flags2 is emitted together with JumpCut and never without it.
                                if (JumpCut != null)
                                {
                                    Utility.Write(Writer, (uint)JumpCut, BigEndian);
                                    Utility.Write(Writer, (uint)Flags2, BigEndian);
                                }
                            }

                            /// <summary>
                            /// 6 fixed words plus one for each present optional field and two for
                            /// JumpCut with Flags2. Example: all fields present gives 6 + 1 + 1 + 2
                            /// = 10.
                            /// </summary>
                            public override long GetLength()
                            {
                                long Length = 0L;
                                Length += 3u + 1u + 1u + 1u;

                                if (TransitionSpeed != null)
                                {
                                    Length += 1u;
                                }

                                if (Flags != null)
                                {
                                    Length += 1u;
                                }

                                if (JumpCut != null)
                                {
                                    Length += 1u;
                                    Length += 1u;
                                }

                                return Length;
                            }
                            #endregion
                        }

                        /// <summary>
                        /// Type 13 payload: one word, the ped group.
                        /// </summary>
                        public class Type13Data : Data
                        {
                            #region Fields
                            [Name("Ped group")]
                            public uint PedGroup;
                            #endregion

                            #region Methods
                            public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                            {
                                PedGroup = Utility.ReadUInt32(Reader, BigEndian);
                            }

                            public override void Write(BinaryWriter Writer, bool BigEndian)
                            {
                                Utility.Write(Writer, PedGroup, BigEndian);
                            }

                            public override long GetLength()
                            {
                                long Length = 0L;
                                Length += 1u;
                                return Length;
                            }
                            #endregion
                        }

                        /// <summary>
                        /// Type 2 payload: empty. It reads and writes nothing and reports zero
                        /// words.
                        /// </summary>
                        public class Type2Data : Data
                        {
                            #region Methods
                            public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                            {
                            }

                            public override void Write(BinaryWriter Writer, bool BigEndian)
                            {
                            }

                            public override long GetLength()
                            {
                                long Length = 0L;
                                return Length;
                            }
                            #endregion
                        }

                        /// <summary>
                        /// Type 3 payload: a rotation, an optional parked car word and, only when
                        /// that word is present, an optional zero-terminated string.
                        /// </summary>
                        public class Type3Data : Data
                        {
                            #region Fields
                            public float Rotation;
                            /// <summary>
                            /// Backing fields reached through the properties below, which keep the
                            /// rule that FreeCar2 is set only while ParkedCar2 is.
                            /// </summary>
                            uint? ParkedCar2;

                            string FreeCar2;
                            #endregion

                            #region Properties
                            /// <summary>
                            /// Clearing ParkedCar also clears FreeCar, because the string cannot be
                            /// written without the word before it.
                            /// </summary>
                            [Name("Parked car"), BooleanAttribute]
                            public uint? ParkedCar
                            {
                                get
                                {
                                    return ParkedCar2;
                                }
                                set
                                {
                                    ParkedCar2 = value;

                                    if (value == null)
                                    {
                                        FreeCar2 = null;
                                    }
                                }
                            }

                            /// <summary>
                            /// Setting a non-null FreeCar while ParkedCar is null sets ParkedCar to
                            /// 0, so that the string is written after a parked car word.
                            /// </summary>
                            [Name("Free car"), NullableAttribute]
                            public string FreeCar
                            {
                                get
                                {
                                    return FreeCar2;
                                }
                                set
                                {
                                    FreeCar2 = value;

                                    if (value != null && ParkedCar2 == null)
                                    {
                                        ParkedCar2 = 0u;
                                    }
                                }
                            }
                            #endregion

                            #region Methods
                            /// <summary>
                            /// Rotation is word 1 and ParkedCar word 2, and any remaining words
                            /// hold the string.
                            /// </summary>
                            public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                            {
                                Rotation = Utility.ReadSingle(Reader, BigEndian);
                                ParkedCar2 = (Length < 2u ? null : (uint?)Utility.ReadUInt32(Reader, BigEndian));
                                // The string takes exactly Length - 2 words; for example, a 5-word
                                // payload gives 3 words of string text.
                                FreeCar2 = (Length < 3u ? null : LocatorData.ReadString(Reader, (int)Length - 2, BigEndian, true));
                            }

                            /// <summary>
                            /// The string is nested under the ParkedCar2 check, matching Read,
                            /// which only reaches the string after the parked car word.
                            /// </summary>
                            public override void Write(BinaryWriter Writer, bool BigEndian)
                            {
                                Utility.Write(Writer, Rotation, BigEndian);

                                if (ParkedCar2 != null)
                                {
                                    Utility.Write(Writer, (uint)ParkedCar2, BigEndian);

                                    if (FreeCar2 != null)
                                    {
                                        LocatorData.Write(Writer, FreeCar2, BigEndian);
                                    }
                                }
                            }

                            public override long GetLength()
                            {
                                long Length = 0L;
                                Length += 1u;

                                if (ParkedCar2 != null)
                                {
                                    Length += 1u;

                                    if (FreeCar2 != null)
                                    {
                                        Length += LocatorData.GetLength(FreeCar2);
                                    }
                                }

                                return Length;
                            }
                            #endregion
                        }

                        /// <summary>
                        /// Type 4 payload: empty. It reads and writes nothing and reports zero
                        /// words.
                        /// </summary>
                        public class Type4Data : Data
                        {
                            #region Methods
                            public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                            {
                            }

                            public override void Write(BinaryWriter Writer, bool BigEndian)
                            {
                            }

                            public override long GetLength()
                            {
                                long Length = 0L;
                                return Length;
                            }
                            #endregion
                        }

                        /// <summary>
                        /// Type 5 payload kept as raw word-padded bytes, with a string view exposed
                        /// through DynaLoadData.
                        /// </summary>
                        public class Type5Data : Data
                        {
                            #region Fields
                            byte[] Data;
                            #endregion

                            #region Properties
                            /// <summary>
                            /// The getter decodes up to the first zero byte, and the setter
                            /// re-encodes the value as a zero-terminated, 4-byte padded array, so
                            /// the payload's word count follows the new string.
                            /// </summary>
                            [Name("Dyna load data")]
                            public string DynaLoadData
                            {
                                get
                                {
                                    return LocatorData.GetString(Data, true);
                                }
                                set
                                {
                                    Data = LocatorData.GetBytes(value);
                                }
                            }
                            #endregion

                            #region Methods
                            /// <summary>
                            /// Stores the words as raw bytes, reversed per word on big-endian, so
                            /// that Write restores the same bytes and padding.
                            /// </summary>
                            public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                            {
                                Data = LocatorData.ReadBytes(Reader, Length, BigEndian);
                            }

                            public override void Write(BinaryWriter Writer, bool BigEndian)
                            {
                                LocatorData.Write(Writer, Data, BigEndian);
                            }

                            public override long GetLength()
                            {
                                return Data.Length / 4L;
                            }

                            public override object Clone()
                            {
                                Type5Data Clone = (Type5Data)base.Clone();
                                Clone.Data = (byte[])Clone.Data.Clone();
                                return Clone;
                            }
                            #endregion
                        }

                        /// <summary>
                        /// Type 6 payload: either empty or a single occlusions word.
                        /// </summary>
                        public class Type6Data : Data
                        {
                            #region Fields
                            public uint? Occlusions;
                            #endregion

                            #region Methods
                            public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                            {
                                // A zero-length payload leaves Occlusions null; GetLength then
                                // reports 0 and Write emits nothing.
                                Occlusions = (Length < 1u ? null : (uint?)Utility.ReadUInt32(Reader, BigEndian));
                            }

                            public override void Write(BinaryWriter Writer, bool BigEndian)
                            {
                                if (Occlusions != null)
                                {
                                    Utility.Write(Writer, (uint)Occlusions, BigEndian);
                                }
                            }

                            public override long GetLength()
                            {
                                long Length = 0L;

                                if (Occlusions != null)
                                {
                                    Length += 1u;
                                }

                                return Length;
                            }
                            #endregion
                        }

                        /// <summary>
                        /// Type 7 payload: a zero-terminated interior name followed by a 3x3
                        /// matrix.
                        /// </summary>
                        public class Type7Data : Data
                        {
                            #region Fields
                            [Name("Interior name")]
                            public string InteriorName;
                            public Matrix3x3 Matrix;
                            #endregion

                            #region Methods
                            public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                            {
                                // The name is read by scanning for its terminator, not by using
                                // Length, so the matrix is read from the word right after the
                                // terminator's word.
                                InteriorName = LocatorData.ReadString(Reader, BigEndian);
                                Matrix = Utility.ReadMatrix3x3(Reader, BigEndian);
                            }

                            public override void Write(BinaryWriter Writer, bool BigEndian)
                            {
                                LocatorData.Write(Writer, InteriorName, BigEndian);
                                Utility.Write(Writer, Matrix, BigEndian);
                            }

                            /// <summary>
                            /// The name's padded word count plus 9 words for the matrix; for
                            /// example, "abcd" gives 2 + 9 = 11.
                            /// </summary>
                            public override long GetLength()
                            {
                                long Length = 0L;
                                Length += LocatorData.GetLength(InteriorName);
                                Length += 9u;
                                return Length;
                            }
                            #endregion
                        }

                        /// <summary>
                        /// Type 8 payload: only a 3x3 matrix, counted as 9 words.
                        /// </summary>
                        public class Type8Data : Data
                        {
                            #region Fields
                            public Matrix3x3 Matrix;
                            #endregion

                            #region Methods
                            public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                            {
                                Matrix = Utility.ReadMatrix3x3(Reader, BigEndian);
                            }

                            public override void Write(BinaryWriter Writer, bool BigEndian)
                            {
                                Utility.Write(Writer, Matrix, BigEndian);
                            }

                            public override long GetLength()
                            {
                                long Length = 0L;
                                Length += 9u;
                                return Length;
                            }
                            #endregion
                        }
                        #endregion
                    }
                }
                #endregion
            }
        }
    }
}
