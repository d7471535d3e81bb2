/*
 * Base for chunk data that starts with a name string: Read, Write and GetLength handle only the
 * name, and subclasses call them first so the name comes before their own fields. GetName and
 * SetName expose the field through INamedData.
 */
using System.IO;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {

        public partial class Chunk
        {

            public class NamedData : Data, INamedData
            {
                public string Name;

                public string GetName()
                {
                    return this.Name;
                }

                public void SetName(string Name)
                {
                    this.Name = Name;
                }

                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    this.Name = ReadString(Reader);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    Pure3D.Write(Writer, this.Name);
                }

                public override long GetLength()
                {
                    long Length = 0;

                    Length += Pure3D.GetLength(this.Name);

                    return Length;
                }

            }

        }

    }

}
