/*
 * Holds a multi-controller header: after the name come a version, a float Length, a frame rate and
 * a track count, each four bytes, so the fixed part is 16 bytes after the name.
 */
using System.IO;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            public class MultiControllerData : NamedData
            {
                public uint Version;
                /// <summary>
                /// This field shares its name with the Read parameter and the GetLength local, so
                /// inside those methods the bare name means the parameter or local and only
                /// this.Length reaches the field.
                /// </summary>
                public float Length;
                [Data.Name("Frame rate")]
                public float Framerate;
                [Data.Name("Number of tracks")]
                public uint NumTracks;

                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    // The chunk length parameter goes to the base; the float field is set below
                    // through this.
                    base.Read(Reader, Length, BigEndian);

                    this.Version = DalnoZo.Utility.ReadUInt32(Reader, BigEndian);
                    this.Length = DalnoZo.Utility.ReadSingle(Reader, BigEndian);
                    this.Framerate = DalnoZo.Utility.ReadSingle(Reader, BigEndian);
                    this.NumTracks = DalnoZo.Utility.ReadUInt32(Reader, BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    base.Write(Writer, BigEndian);

                    DalnoZo.Utility.Write(Writer, this.Version, BigEndian);
                    DalnoZo.Utility.Write(Writer, this.Length, BigEndian);
                    DalnoZo.Utility.Write(Writer, this.Framerate, BigEndian);
                    DalnoZo.Utility.Write(Writer, this.NumTracks, BigEndian);
                }

                public override long GetLength()
                {
                    long Length = 0;

                    Length += base.GetLength();
                    Length += sizeof(uint);
                    Length += sizeof(float);
                    Length += sizeof(float);
                    Length += sizeof(uint);

                    return Length;
                }
            }
        }
    }
}
