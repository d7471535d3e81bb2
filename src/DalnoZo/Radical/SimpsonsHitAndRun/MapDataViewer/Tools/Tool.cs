/*
 * Defines the base for viewport tools. Its input, camera, theme and drawing hooks are virtual and
 * do nothing by default, so a derived tool overrides only what it handles, and cursor changes are
 * published through an event.
 */
using System;
using System.Windows.Forms;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer
{
	public abstract class Tool
	{
		public class CursorChangedEventArgs:EventArgs
		{
			public readonly Cursor Cursor;

			public CursorChangedEventArgs(Cursor Cursor)
			{
				this.Cursor=Cursor;
			}
		}

		public event EventHandler<CursorChangedEventArgs> CursorChanged;
		public Cursor Cursor{get;private set;}
		public ToolStripMenuItem Item;

		public virtual void OnActivate()
		{
		}

		public virtual void OnDeactivate()
		{
		}

		public virtual void OnMouseWheel(int Delta)
		{
		}

		/// <summary>
		/// The cursor is stored before the event is raised, so handlers that read the Cursor
		/// property see the new value.
		/// </summary>
		protected void OnCursorChanged(Cursor Cursor)
		{
			this.Cursor=Cursor;
			CursorChanged?.Invoke(this,new CursorChangedEventArgs(Cursor));
		}

		/// <summary>
		/// Returning false means the press was not handled. The shown overrides return true only
		/// after they capture the mouse.
		/// </summary>
		public virtual bool OnMouseDown(MouseButtons Button)
		{
			return false;
		}

		public virtual void OnMouseMove()
		{
		}

		public virtual void OnMouseUp(MouseButtons Button)
		{
		}

		public virtual void OnMouseDoubleClick()
		{
		}

		public virtual void OnCancel()
		{
		}

		public virtual void OnThemeChanged()
		{
		}

		public virtual void OnCameraChanged(WorldViewport Viewport)
		{
		}

		public virtual void Draw()
		{
		}

		public virtual void DrawViewport(WorldViewport Viewport)
		{
		}

		public virtual void DrawViewportSprite(WorldViewport Viewport)
		{
		}

		/// <summary>
		/// Null means no text, and the shown tools fall back to this when their own features return
		/// null.
		/// </summary>
		public virtual string GetText(WorldViewport Viewport)
		{
			return null;
		}
	}
}
