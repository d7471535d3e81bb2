/*
 * Pairs a file path with its parsed Pure3D data, which is null until Load runs; the implicit
 * conversion returns that data.
 */
using System.Windows.Forms;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer
{
	public class File
	{
		public readonly string Path;
		public Pure3D.File File2;
		public bool Visible;
		public override string ToString()
		{
			return System.IO.Path.GetFileName(this.Path);
		}
		public TreeNode Node;

		public File(string Path, bool Visible = true)
		{
			this.Path = Path;
			this.Visible = Visible;
		}

		public void Load()
		{
			using (System.IO.FileStream Stream = System.IO.File.OpenRead(this.Path))
			{
				// Parsing happens inside the using block, so the stream is closed even if parsing
				// throws.
				this.File2 = new Pure3D.File(Stream);
			}
		}

		public static implicit operator Pure3D.File(File File)
		{
			return File.File2;
		}
	}
}
