/*
 * Holds a name followed by raw bytes that fill the rest of the chunk's Length.
 */
using System.IO;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            public class NamedDataData : NamedData
            {
                [Data.Data]
                public byte[] Data;

                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    // The position is taken before the name is read so the bytes it used can be
                    // subtracted: with Length 20 and a name taking 8 bytes, 12 data bytes are
                    // read.
                    long StartPosition = Reader.BaseStream.Position;

                    base.Read(Reader, Length, BigEndian);

                    this.Data = Reader.ReadBytes((int)(Length - (Reader.BaseStream.Position - StartPosition)));
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    base.Write(Writer, BigEndian);

                    Writer.Write(this.Data);
                }

                public override long GetLength()
                {
                    long Length = 0;

                    Length += base.GetLength();
                    // Name plus data must equal what Read consumed for the same chunk to
                    // round-trip.
                    Length += this.Data.Length;

                    return Length;
                }

                public override object Clone()
                {
                    NamedDataData Data = (NamedDataData)base.Clone();

                    // Copying the array gives the clone its own data buffer.
                    Data.Data = (byte[])Data.Data.Clone();

                    return Data;
                }
            }
        }
    }
}
