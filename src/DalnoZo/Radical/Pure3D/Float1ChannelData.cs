/*
 * Holds one 32-bit float per frame for a channel, stored after the ChannelData fields. Read and
 * Write both loop NumFrames times, so Values must hold at least NumFrames entries before Write.
 */
using System.Collections.Generic;
using System.IO;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            public class Float1ChannelData : ChannelData
            {
                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    base.Read(Reader, Length, BigEndian);

                    for (int i = 0; i < this.NumFrames; i++)
                    {
                        // Values are appended, so the list should start empty.
                        this.Values.Add(Utility.ReadSingle(Reader, BigEndian));
                    }
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    base.Write(Writer, BigEndian);

                    for (int i = 0; i < this.NumFrames; i++)
                    {
                        Utility.Write(Writer, this.Values[i], BigEndian);
                    }
                }

                public override long GetLength()
                {
                    long Length = 0;

                    Length += base.GetLength();
                    // Four bytes per frame: 10 frames add 40 bytes to the base length.
                    Length += this.NumFrames * 4;

                    return Length;
                }

                public List<float> Values = new List<float>();
            }
        }
    }
}
