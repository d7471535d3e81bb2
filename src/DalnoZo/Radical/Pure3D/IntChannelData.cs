/*
 * Holds one unsigned 32-bit value per frame for a channel, after the ChannelData fields. Read and
 * Write loop NumFrames times and index Values directly, so Values needs at least NumFrames items
 * when writing.
 */
using System.Collections.Generic;
using System.IO;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            public class IntChannelData : ChannelData
            {
                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    base.Read(Reader, Length, BigEndian);

                    for (int i = 0; i < this.NumFrames; i++)
                    {
                        // Values are appended, so the list should start empty.
                        this.Values.Add(DalnoZo.Utility.ReadUInt32(Reader, BigEndian));
                    }
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    base.Write(Writer, BigEndian);

                    for (int i = 0; i < this.NumFrames; i++)
                    {
                        DalnoZo.Utility.Write(Writer, this.Values[i], BigEndian);
                    }
                }

                public override long GetLength()
                {
                    long Length = 0;

                    Length += base.GetLength();
                    // Four bytes per frame: 25 frames add 100 bytes.
                    Length += this.NumFrames * 4;

                    return Length;
                }

                public List<uint> Values = new List<uint>();

            }

        }

    }

}
