/*
 * Stores one quaternion per frame of an animation channel, after the header that the base channel
 * class reads and writes. The frame count comes from that base header, and Read, Write and
 * GetLength each loop over it or multiply by it.
 */
using System.Collections.Generic;
using System.IO;
using DalnoZo;
using SharpDX;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            /// <summary>
            /// Quaternion channel.
            /// </summary>
            public class QuaternionChannelData : Chunk.ChannelData
            {
                /// <summary>
                /// Values.
                /// </summary>
                public List<Quaternion> Values = new List<Quaternion>();


                /// <summary>
                /// Appends to Values without clearing it, so reading into an instance that already
                /// holds values leaves the old ones in front.
                /// </summary>
                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    base.Read(Reader, Length, BigEndian);
                    for (int i = 0; i < NumFrames; i++)
                    {
                        Values.Add(Utility.ReadQuaternion(Reader, BigEndian));
                    }
                }

                /// <summary>
                /// Writes the first NumFrames entries. Values must hold at least that many, or the
                /// indexer throws ArgumentOutOfRangeException, and any extra entries are not
                /// written.
                /// </summary>
                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    base.Write(Writer, BigEndian);
                    for (int i = 0; i < NumFrames; i++)
                    {
                        Utility.Write(Writer, Values[i], BigEndian);
                    }
                }

                public override long GetLength()
                {
                    long Length = 0;
                    Length += base.GetLength();
                    // 16 bytes per frame, since a SharpDX Quaternion is four 4-byte floats; for
                    // example, 10 frames add 160.
                    Length += NumFrames * 16;
                    return Length;
                }
            }
        }
    }
}
