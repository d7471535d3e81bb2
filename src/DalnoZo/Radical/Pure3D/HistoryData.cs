/*
 * Keeps a list of text lines, stored as a 16-bit count followed by that many strings. NumLines
 * both reports the list size and, when set, trims or pads the list, so the count Write emits
 * always matches the lines that follow. GetLength adds 2 bytes for the count plus each string's
 * encoded length.
 */
using System.Collections.Generic;
using System.IO;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            public class HistoryData : Data
            {
                public List<string> History = new List<string>();

                [Data.Name("Number of lines")]
                public ushort NumLines
                {
                    get
                    {
                        return (ushort)this.History.Count;
                    }
                    // A smaller value drops lines from the end, e.g. 5 lines set to 3 removes the
                    // last 2; a larger value pads with empty strings.
                    set
                    {
                        if (value < this.History.Count)
                        {
                            this.History.RemoveRange((int)value, (this.History.Count - value));
                        }
                        else if (value > this.History.Count)
                        {
                            while (this.History.Count < value)
                            {
                            // Add Empty Lines Until Equal
                            this.History.Add("");
                            }
                        }

                    }
                }
                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    // This local hides the property; it holds the stored count, and lines are
                    // appended to History.
                    ushort NumLines = Utility.ReadUInt16(Reader, BigEndian);

                    for (int i = 0; i < NumLines; i++)
                    {
                        this.History.Add(ReadString(Reader));
                    }
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    Utility.Write(Writer, this.NumLines, BigEndian);

                    for (int i = 0; i < this.NumLines; i++)
                    {
                        Pure3D.Write(Writer, this.History[i]);
                    }
                }

                public override long GetLength()
                {
                    long Length = 0;

                    // Two bytes for the ushort line count.
                    Length += 2;

                    for (int i = 0; i < this.NumLines; i++)
                    {
                        Length += Pure3D.GetLength(this.History[i]);
                    }

                    return Length;
                }

            }
        }
    }
}
