/*
 * Helpers that grow a Pure3D chunk tree in memory and round-trip a whole file through a byte
 * array, so tests can save and reload it without touching disk.
 */
using System.IO;
using DalnoZo.Radical;
using static DalnoZo.Radical.Pure3D;

namespace MapDataViewer.Tests
{
    /// <summary>
    /// Builds test files through the program's own Pure3D writer.
    /// </summary>
    public static class P3D
    {
        public static Chunk Add(Chunk Parent, Chunk.Types Type, Chunk.Data Data)
        {
            // The new chunk is told its parent, but it only joins the parent's list through the
            // Add on the next line.
            var Child = new Chunk(Parent.File, Type, Data, Parent);
            Parent.Children.Add(Child);
            return Child;
        }

        public static byte[] Save(Pure3D.File File)
        {
            var Stream = new MemoryStream();
            File.Save(Stream);
            return Stream.ToArray();
        }

        public static Pure3D.File Load(byte[] Bytes) => new Pure3D.File(new MemoryStream(Bytes));
    }
}
