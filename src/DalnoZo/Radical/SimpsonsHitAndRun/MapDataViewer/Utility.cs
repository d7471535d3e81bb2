/*
 * Collects helpers for the viewer: walking a Pure3D instance list down to its old scenegraph
 * transform chunks, mirroring menu items into another menu with live state sync, and reading a
 * Direct3D 9 surface back into a GDI+ bitmap.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using static DalnoZo.Radical.Pure3D;

using SharpDX.Direct3D9;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer
{
	public static class Utility
	{
		public static void Warning(string Message,bool Error=false)
		{
		}

		public static IEnumerable<Chunk> GetInstanceOldScenegraphTransformChunks(Chunk InstanceListChunk)
		{
			// Each lookup searches inside the chunk found by the previous one. Because the method
			// is an iterator, these lookups run only when enumeration starts, not when the method
			// is called.
			Chunk ScenegraphChunk=Pure3D.Utility.FindChunk(InstanceListChunk,Chunk.Types.Scenegraph);
			Chunk ScenegraphRootChunk=Pure3D.Utility.FindChunk(ScenegraphChunk,Chunk.Types.OldScenegraphRoot);
			Chunk ScenegraphBranchChunk=Pure3D.Utility.FindChunk(ScenegraphRootChunk,Chunk.Types.OldScenegraphBranch);
			Chunk ScenegraphTransformChunk=Pure3D.Utility.FindChunk(ScenegraphBranchChunk,Chunk.Types.OldScenegraphTransform);

			foreach(Chunk C in ScenegraphTransformChunk.Children)
			{
				// Only children of the transform type are yielded, and other child chunk types are
				// skipped.
				if(C.Type!=Chunk.Types.OldScenegraphTransform)
				{
					continue;
				}
				yield return C;
			}
		}

		public static void CopyMenuItem(ToolStripItem Item,ToolStripItemCollection Destination)
		{
			if(Item is ToolStripSeparator)
			{
				Destination.Add(new ToolStripSeparator());
				return;
			}

			// Item types other than separators and menu items are not copied.
			ToolStripMenuItem MenuItem=Item as ToolStripMenuItem;
			if(MenuItem!=null)
			{
				ToolStripMenuItem NewItem=new ToolStripMenuItem(MenuItem.Text)
				{
					Checked=MenuItem.Checked,
					ShortcutKeyDisplayString=MenuItem.ShortcutKeyDisplayString,
					Enabled=MenuItem.Enabled,
					Available=MenuItem.Available,
				};

				// State flows one way, from the source to the copy, and a click on the copy is
				// replayed on the source so its handlers run. These handlers on the source keep
				// the copy referenced for as long as the source lives.
				MenuItem.CheckedChanged+=(sender,e) => NewItem.Checked=MenuItem.Checked;
				MenuItem.EnabledChanged+=(sender,e) => NewItem.Enabled=MenuItem.Enabled;
				MenuItem.AvailableChanged+=(sender,e) => NewItem.Available=MenuItem.Available;

				NewItem.Click+=(sender,e) => MenuItem.PerformClick();
				CopyMenuItems(MenuItem.DropDownItems,NewItem.DropDownItems);
				Destination.Add(NewItem);
			}
		}

		public static void CopyMenuItems(ToolStripItemCollection Source,ToolStripItemCollection Destination)
		{
			foreach(ToolStripItem C in Source)
			{
				CopyMenuItem(C,Destination);
			}
		}

		[DllImport("kernel32.dll")]
		private static extern void CopyMemory(IntPtr dest,IntPtr src,UIntPtr count);

		public static Bitmap SurfaceToBitmap(Surface Surface,bool Lockable)
		{
			SurfaceDescription Description=Surface.Description;
			if(!Lockable)
			{
				// A surface that cannot be locked is first copied into a lockable 32-bit render
				// target, and the method recurses on that copy with Lockable true.
				using(Surface TempSurface=Surface.CreateRenderTarget(Program.Renderer.Device,Description.Width,Description.Height,Format.X8R8G8B8,MultisampleType.None,0,true))
				{
					Program.Renderer.Device.StretchRectangle(Surface,TempSurface,TextureFilter.None);
					return SurfaceToBitmap(TempSurface,true);
				}
			}

			SharpDX.DataRectangle ReadSurfaceRectangle=Surface.LockRectangle(LockFlags.ReadOnly);
			try
			{
				Bitmap Result=new Bitmap(Description.Width,Description.Height);
				BitmapData WriteBitmapData=Result.LockBits(new Rectangle(0,0,Description.Width,Description.Height),ImageLockMode.WriteOnly,PixelFormat.Format32bppRgb);
				try
				{
					for(int Y=0;Y<Description.Height;Y++)
					{
						// Rows are copied one at a time because the surface pitch and the bitmap
						// stride may differ. Each row moves 4 bytes per pixel, so a 100-pixel-wide
						// row is 400 bytes.
						CopyMemory(new IntPtr(WriteBitmapData.Scan0.ToInt64()+WriteBitmapData.Stride*Y),new IntPtr(ReadSurfaceRectangle.DataPointer.ToInt64()+ReadSurfaceRectangle.Pitch*Y),new UIntPtr((uint)(4*Description.Width)));
					}
				}
				finally
				{
					Result.UnlockBits(WriteBitmapData);
				}

				return Result;
			}
			finally
			{
				Surface.UnlockRectangle();
			}
		}
	}
}
