/*
 * Holds a chunk payload as raw, uninterpreted bytes: Read takes the Length it is given, Write
 * emits the array back unchanged, and GetLength reports the array's size so the length and the
 * written bytes stay in step.
 */
using System.IO;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            public class DataData : Data
            {
                [Data.Data]
                public byte[] Data;

                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    // Length is cast to int for ReadBytes; if the stream ends early, ReadBytes
                    // returns a shorter array, and GetLength then reports that shorter size.
                    Data = Reader.ReadBytes((int)Length);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    Writer.Write(Data);
                }

                public override long GetLength()
                {
                    return Data.Length;
                }

                public override object Clone()
                {
                    // The array is copied after the base clone so the returned object holds its
                    // own buffer, separate from the original's.
                    DataData Data = (DataData)base.Clone();

                    Data.Data = (byte[])Data.Data.Clone();

                    return Data;
                }
            }
        }
    }
}
