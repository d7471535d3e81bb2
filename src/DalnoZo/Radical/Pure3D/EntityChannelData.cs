/*
 * Stores one string per animation frame for an entity channel, after the fields handled by
 * ChannelData. Read takes NumFrames strings, while Write and GetLength walk the Values list
 * itself, so the list's count decides what is written. A nested attribute marks Values as texture
 * references when the channel's Param is "TEX", and as no resource otherwise.
 */
using System.Collections.Generic;
using System.IO;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {

        public partial class Chunk
        {

            public class EntityChannelData : ChannelData
            {
                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    base.Read(Reader, Length, BigEndian);

                    for (int i = 0; i < this.NumFrames; i++)
                    {
                        // Strings are appended, so Values should be empty before Read.
                        this.Values.Add(ReadString(Reader));
                    }
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    base.Write(Writer, BigEndian);

                    foreach (string String in this.Values)
                    {
                        Pure3D.Write(Writer, String);
                    }
                }

                public override long GetLength()
                {
                    long Length = 0;

                    // The base fields are counted first, matching their place in Write.
                    Length += base.GetLength();

                    foreach (string String in this.Values)
                    {
                        Length += Pure3D.GetLength(String);
                    }

                    return Length;
                }

                public class ResourceReferenceAttribute : References.ResourceReferenceAttribute
                {
                    /// <summary>
                    /// Casts the annotated object to EntityChannelData, so the attribute only works
                    /// on this type; any Param other than "TEX" yields null.
                    /// </summary>
                    public override References.Resources? GetResource(Data Data)
                    {
                        EntityChannelData EntityChannelData = (EntityChannelData)Data;

                        if (EntityChannelData.Param == "TEX")
                        {
                            return References.Resources.Texture;
                        }

                        return null;
                    }

                    public override bool ShouldIgnoreMissing()
                    {
                        return false;
                    }
                }

                [ResourceReference]
                public List<string> Values = new List<string>();

            }

        }

    }

}
