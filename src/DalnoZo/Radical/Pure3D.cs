/*
 * Reads and writes the binary pieces of a chunked file format: quaternions stored as four 16-bit
 * integers, four-byte colours, length-prefixed ASCII strings padded to four bytes, and a tree of
 * chunks. Each chunk starts with a 12-byte header: type, header-plus-data length, and full length
 * including children. The header is followed by the chunk's data and then its child chunks.
 * Reading recurses: the constructor reads the header and data, then ReadChildren builds child
 * chunks until the full length is consumed, and each child checks that it ends inside its parent.
 * Writing recomputes both lengths from GetDataLength and GetChildrenLength, so the sizes reported
 * by Data must match what its Write emits.
 */
using SharpDX;

namespace DalnoZo.Radical
{

    using System.IO;
    using System.Text;
    using System.Diagnostics;
    using System.Collections.Generic;

    public static partial class Pure3D
    {
        /// <summary>
        /// Stores W first, then X, Y and Z, each in the requested byte order;
        /// ReadCompressedQuaternion reads them back in this order.
        /// </summary>
        public static void Write(BinaryWriter Writer, CompressedQuaternion Value, bool BigEndian)
        {
            Utility.Write(Writer, Value.W, BigEndian);
            Utility.Write(Writer, Value.X, BigEndian);
            Utility.Write(Writer, Value.Y, BigEndian);
            Utility.Write(Writer, Value.Z, BigEndian);
        }

        public static CompressedQuaternion ReadCompressedQuaternion(BinaryReader Reader, bool BigEndian)
        {
            short w = Utility.ReadInt16(Reader, BigEndian);
            short x = Utility.ReadInt16(Reader, BigEndian);
            short y = Utility.ReadInt16(Reader, BigEndian);
            short z = Utility.ReadInt16(Reader, BigEndian);

            // The fields are read W-first, but the constructor takes W last.
            return new CompressedQuaternion(x, y, z, w);
        }

        // No padding in colours I think
        public static void Write(BinaryWriter Writer, Color Value, bool BigEndian)
        {
            // Big-endian output is A, R, G, B and little-endian is the exact reverse, B, G, R, A,
            // so the four bytes read as one 32-bit value give the same number either way.
            if (BigEndian)
            {
                Writer.Write(Value.A);
                Writer.Write(Value.R);
                Writer.Write(Value.G);
                Writer.Write(Value.B);
            }
            else
            {
                Writer.Write(Value.B);
                Writer.Write(Value.G);
                Writer.Write(Value.R);
                Writer.Write(Value.A);
            }
        }

        public static Color ReadColour(BinaryReader Reader, bool BigEndian)
        {
            // The local names don't match the channels they receive: in the little-endian branch r
            // holds the stored blue byte, and in the big-endian branch b holds red. Passing them
            // to the constructor as (b, g, r, a) puts each stored byte back in its proper channel,
            // so this mirrors Write.
            byte r, g, b, a;

            if (BigEndian)
            {
                a = Reader.ReadByte();
                b = Reader.ReadByte();
                g = Reader.ReadByte();
                r = Reader.ReadByte();
            }
            else
            {
                r = Reader.ReadByte();
                g = Reader.ReadByte();
                b = Reader.ReadByte();
                a = Reader.ReadByte();
            }

            return new Color(b, g, r, a);
        }

        /// <summary>
        /// Padding unit for strings: 4 takes a bitmask shortcut, 0 disables padding, and any other
        /// value defers to Utility.GetAlignSize.
        /// </summary>
        private static long StringAlignment = 4;

        private static long PadStringLength(long Length)
        {
            switch (StringAlignment)
            {
                case 4:
                    // Rounds up to the next multiple of four: 5 gives 8, 8 stays 8, and 0 stays 0.
                    return (Length + 3) & ~3;
                case 0:
                    return Length;
                default:
                    return Length + Utility.GetAlignSize(Length, StringAlignment);
            }
        }

        public static void Write(BinaryWriter Writer, string String)
        {
            byte[] Bytes = Encoding.ASCII.GetBytes(String);
            // The new array is zero-filled, so any pad bytes after the text are zeros; a string
            // whose length is already a multiple of four gets no pad bytes.
            byte[] PaddedBytes = new byte[PadStringLength(Bytes.Length)];

            Bytes.CopyTo(PaddedBytes, 0);
            
            // The prefix is the padded length, not the text length, so "abc" is written as 4
            // followed by a, b, c and one zero byte.
            Writer.Write((byte)PaddedBytes.Length);
            Writer.Write(PaddedBytes);
        }

        public static string ReadString(BinaryReader Reader)
        {
            // Length is the padded count written by Write and is passed on as the size of the
            // string field.
            byte Length = Reader.ReadByte();

            return Utility.ReadZeroTerminatedASCIIString(Reader, Length);
        }

        /// <summary>
        /// Mirrors Write: one prefix byte plus the padded text, so "abc" takes 5 bytes. This must
        /// agree with Write for chunk lengths to be correct.
        /// </summary>
        public static long GetLength(string String)
        {
            long Length = 0;

            Length += sizeof(byte); // Length
            Length += PadStringLength(Encoding.ASCII.GetByteCount(String));

            return Length;
        }

        public partial class Chunk : System.ICloneable
        {
            public File File;

            public Types Type;
            public Data Data2;

            public Chunk Parent;
            public List<Chunk> Children = new List<Chunk>();

            public long StartPosition;

            /// <summary>
            /// Falls back to the type value in uppercase hex, so an unnamed type 0x3000 shows as
            /// "Unknown 3000".
            /// </summary>
            public static string GetTypeName2(Types Type)
            {
                string Name = GetTypeName(Type);

                return Name == null ? "Unknown " + ((uint)Type).ToString("X") : Name;
            }

            public Chunk(File File, Types Type, Data Data, Chunk Parent)
            {
                this.File = File;

                this.Type = Type;
                this.Data2 = Data;
                this.Parent = Parent;
            }

            public Chunk(Types Type, Data Data)
                : this(null, Type, Data, null)
            {
            }

            public string GetName()
            {
                // OldPrimGroupData is tested before INamedData, so its shader name is what gets
                // returned for that data type.
                if (Data2 is OldPrimGroupData)
                    return ((OldPrimGroupData)Data2).ShaderName;
                else if (Data2 is INamedData)
                    return ((INamedData)Data2).GetName();
                else
                    return null;
            }

            public override string ToString()
            {
                string Friendly = GetTypeName2(Type);

                if (Data2 is TheSimpsonsHitAndRun.LocatorData)
                    Friendly += " type " + ((TheSimpsonsHitAndRun.LocatorData)Data2).Type.ToString();

                // Shader parameters are labelled by their parameter string rather than by GetName.
                if (Data2 is ShaderParamData)
                    return '"' + ((ShaderParamData)Data2).Param + '"' + " (" + Friendly + ')';

                string Name = GetName();

                return Name == null ? Friendly : '"' + Name + '"' + " (" + Friendly + ')';
            }

            /// <summary>
            /// The public reading constructor passes BigEndian as false, so chunks read through it
            /// are parsed little-endian.
            /// </summary>
            public Chunk(File File, BinaryReader Reader, long ParentEndPosition, Chunk Parent)
                : this(File, Reader, false, ParentEndPosition, Parent)
            {
            }

            private Chunk(File File, BinaryReader Reader, bool BigEndian, long ParentEndPosition, Chunk Parent)
            {
                this.File = File;
                // Positions are absolute stream offsets, so both lengths are measured from the
                // chunk's first header byte.
                StartPosition = Reader.BaseStream.Position;
                Type = (Types)Utility.ReadUInt32(Reader, BigEndian);

                uint Length = Utility.ReadUInt32(Reader, BigEndian);
                Trace.Assert(Length >= 12);
                uint FullLength = Utility.ReadUInt32(Reader, BigEndian);
                Trace.Assert(Length <= FullLength);
                long EndPosition = StartPosition + FullLength;
                Trace.Assert(EndPosition <= ParentEndPosition);
                // Length includes the 12 header bytes, so only the remainder belongs to Data2.
                long DataLength = Length - 12;

                Data2 = CreateData(Type);
                this.Parent = Parent;
                Data2.Read(Reader, DataLength, BigEndian);

                // Write gives a physics object under InstStatPhys two equal lengths, so its header
                // gives no split between data and children. The data reader may stop early, and
                // the remaining bytes are then parsed as children, so the position check is
                // skipped. For every other chunk, the data must end exactly at StartPosition +
                // Length.
                if (Type != Types.PhysicsObject || Parent.Type != Types.InstStatPhys || Length != FullLength)
                {
                    if (Reader.BaseStream.Position != StartPosition + Length)
                    {
                        Trace.Assert(false);
                        // After reporting the mismatch, seeking to the declared boundary lets the
                        // children and the following siblings still parse.
                        Reader.BaseStream.Seek(StartPosition + Length, SeekOrigin.Begin);
                    }
                }

                // Children are read until FullLength bytes from the start are consumed, with
                // EndPosition passed as the bound each child must fit within.
                ReadChildren(Reader, FullLength, EndPosition, BigEndian);

                if (Reader.BaseStream.Position != EndPosition)
                {
                    Trace.Assert(false);
                    Reader.BaseStream.Seek(EndPosition, SeekOrigin.Begin);
                }
            }

            internal void WriteChildren(BinaryWriter Writer, bool BigEndian)
            {
                for (int i = 0; i < Children.Count; i++)
                    Children[i].Write(Writer, BigEndian, Type);
            }

            internal void ReadChildren(BinaryReader Reader, long Length, long ParentEndPosition, bool BigEndian)
            {
                while (Reader.BaseStream.Position < StartPosition + Length)
                {
                    // Each child gets this chunk as Parent and this chunk's end as its limit,
                    // which the child's assert on its own end checks.
                    Chunk Chunk = new Chunk(File, Reader, BigEndian, ParentEndPosition, this);
                    Children.Add(Chunk);
                }
            }

            /// <summary>
            /// ParentType is null for a top-level call, so the InstStatPhys branch is taken only
            /// when WriteChildren supplies a parent type.
            /// </summary>
            public void Write(BinaryWriter Writer, bool BigEndian, Types? ParentType = null)
            {
                Utility.Write(Writer, (uint)Type, BigEndian);

                // InstStatPhys exports as a single physics object chunk
                if (Type == Types.PhysicsObject && ParentType == Types.InstStatPhys)
                {
                    long FullLength = GetLength();
                    Utility.Write(Writer, (uint)FullLength, BigEndian);
                    Utility.Write(Writer, (uint)FullLength, BigEndian);
                }
                else
                {
                    // Length includes the 12-byte header: with 20 data bytes and two 32-byte
                    // children, this writes 32 and then 96.
                    long Length = GetDataLength();
                    Utility.Write(Writer, (uint)Length, BigEndian);
                    long ChildrenLength = GetChildrenLength();
                    long FullLength = Length + ChildrenLength;
                    Utility.Write(Writer, (uint)FullLength, BigEndian);
                }

                if (Data2 != null)
                    Data2.Write(Writer, BigEndian);

                WriteChildren(Writer, BigEndian);
            }

            public long GetDataLength()
            {
                long Length = 0;
                Length += sizeof(uint); // Type
                Length += sizeof(uint); // Length
                Length += sizeof(uint); // Full length

                if (Data2 != null)
                    Length += Data2.GetLength();

                return Length;
            }

            public long GetChildrenLength()
            {
                long Length = 0;

                for (int i = 0; i < Children.Count; i++)
                    Length += Children[i].GetLength();

                return Length;
            }

            public long GetLength()
            {
                long Length = 0;
                Length += GetDataLength();
                Length += GetChildrenLength();

                return Length;
            }

            /// <summary>
            /// The deep copy re-parents each cloned child to the new chunk, while the returned root
            /// has no parent; every chunk in the copy refers to the given File.
            /// </summary>
            public Chunk Clone(File File)
            {
                Chunk Clone = new Chunk(File, Type, (Data)Data2.Clone(), null);

                Clone.Children.Capacity = Children.Count;

                foreach (Chunk Child in Children)
                {
                    Chunk ClonedChild = Child.Clone(File);
                    ClonedChild.Parent = Clone;
                    Clone.Children.Add(ClonedChild);
                }

                return Clone;
            }

            public object Clone()
            {
                // Copies into the same File this chunk belongs to.
                return Clone(File);
            }
        }
    }
}
