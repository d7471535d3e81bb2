/*
 * Holds pixel bytes prefixed by their 32-bit length. The size is never stored separately:
 * ImageDataSize reads the array length, so Write's prefix and GetLength always agree with the
 * bytes written.
 */
using System.IO;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            public class ImageDataData : Data
            {
                [Data.Name("Image data")]
                [Data.Data]
                public byte[] ImageData;

                [Data.Name("Image data size")]
                public uint ImageDataSize
                {
                    get { return (uint)this.ImageData.Length; }
                }

                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    uint Size = DalnoZo.Utility.ReadUInt32(Reader, BigEndian);

                    // The stored size, not the chunk Length parameter, decides how many bytes are
                    // read.
                    this.ImageData = Reader.ReadBytes((int)Size);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    DalnoZo.Utility.Write(Writer, this.ImageDataSize, BigEndian);
                    Writer.Write(this.ImageData);
                }

                public override long GetLength()
                {
                    long Length = 0;

                    Length += sizeof(uint);
                    // Four bytes of prefix plus the data, e.g. 1024 bytes of image give 1028.
                    Length += this.ImageData.Length;

                    return Length;
                }

                public override object Clone()
                {
                    ImageDataData Data = (ImageDataData)base.Clone();

                    // Copying the array gives the clone its own pixel buffer.
                    Data.ImageData = (byte[])Data.ImageData.Clone();

                    return Data;
                }
            }
        }
    }
}
