/*
 * Holds a list of tracks, each a name and three floats, stored as a 32-bit count followed by the
 * tracks in order. The count comes from the list size on write, so it can't disagree with the
 * tracks written. Track reads, writes and measures itself, and the outer methods loop over the
 * list, adding 4 bytes for the count.
 */
using System.Collections.Generic;
using System.IO;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            public class MultiControllerTracksData : Data
            {
                /// <summary>
                /// One track record: the name string first, then start time, end time and scale, in
                /// that order in Read, Write and GetLength.
                /// </summary>
                public class Track
                {
                    public string Name;
                    [Data.Name("Start time")]
                    public float StartTime;
                    [Data.Name("End time")]
                    public float EndTime;
                    public float Scale;

                    public void Read(BinaryReader Reader, bool BigEndian)
                    {
                        this.Name = ReadString(Reader);
                        this.StartTime = DalnoZo.Utility.ReadSingle(Reader, BigEndian);
                        this.EndTime = DalnoZo.Utility.ReadSingle(Reader, BigEndian);
                        this.Scale = DalnoZo.Utility.ReadSingle(Reader, BigEndian);
                    }

                    public void Write(BinaryWriter Writer, bool BigEndian)
                    {
                        Pure3D.Write(Writer, this.Name);
                        DalnoZo.Utility.Write(Writer, this.StartTime, BigEndian);
                        DalnoZo.Utility.Write(Writer, this.EndTime, BigEndian);
                        DalnoZo.Utility.Write(Writer, this.Scale, BigEndian);
                    }

                    /// <summary>
                    /// The name's encoded length plus 12 bytes for the three floats.
                    /// </summary>
                    public long GetLength()
                    {
                        long Length = 0;

                        Length += Pure3D.GetLength(this.Name);
                        Length += sizeof(float);
                        Length += sizeof(float);
                        Length += sizeof(float);

                        return Length;
                    }
                }

                public List<Track> Tracks = new List<Track>();

                /// <summary>
                /// Derived from the list, so there is no separate count to keep in step.
                /// </summary>
                public uint NumTracks
                {
                    get
                    {
                        return (uint)this.Tracks.Count;
                    }
                }

                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    // The stored count drives the loop; tracks are appended to any already in the
                    // list.
                    uint NumTracks = DalnoZo.Utility.ReadUInt32(Reader, BigEndian);

                    for (int i = 0; i < NumTracks; i++)
                    {
                        Track Track = new Track();

                        Track.Read(Reader, BigEndian);

                        this.Tracks.Add(Track);
                    }
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    DalnoZo.Utility.Write(Writer, this.NumTracks, BigEndian);

                    foreach (Track Track in this.Tracks)
                    {
                        Track.Write(Writer, BigEndian);
                    }
                }

                public override long GetLength()
                {
                    long Length = 0;

                    // Example: two tracks whose names encode to 8 and 10 bytes give 4 + (8 + 12) +
                    // (10 + 12) = 46.
                    Length += sizeof(uint);

                    foreach (Track Track in this.Tracks)
                    {
                        Length += Track.GetLength();
                    }

                    return Length;
                }
            }

        }

    }

}
