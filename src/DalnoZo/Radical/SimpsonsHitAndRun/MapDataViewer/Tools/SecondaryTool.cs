/*
 * Provides the shared navigation for tools whose left button does their own work. The middle
 * button pans, the wheel zooms or rotates, and cancel and camera changes are passed to the pan
 * feature. Derived tools call these base overrides so the navigation keeps working alongside their
 * own handling.
 */
using System.Windows.Forms;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer
{
	public abstract class SecondaryTool:Tool
	{
		protected readonly MainWindow MainWindow;
		private readonly PanToolFeature PanFeature;
		private readonly ZoomAndRotateToolFeature ZoomAndRotateFeature;

		public SecondaryTool(MainWindow MainWindow)
		{
			this.MainWindow=MainWindow;
			PanFeature=new PanToolFeature(this.MainWindow);
			ZoomAndRotateFeature=new ZoomAndRotateToolFeature(this.MainWindow);
		}

		public override void OnMouseWheel(int Delta)
		{
			base.OnMouseWheel(Delta);
			ZoomAndRotateFeature.OnMouseWheel(Delta);
		}

		public override bool OnMouseDown(MouseButtons Button)
		{
			// Only the middle button starts a pan here, which leaves the left button free for the
			// derived tool.
			if(Button==MouseButtons.Middle)
			{
				if(PanFeature.OnBegin())
				{
					MainWindow.ViewportManager.CaptureMouse(Button);
					return true;
				}
			}
			return base.OnMouseDown(Button);
		}

		public override void OnMouseMove()
		{
			base.OnMouseMove();
			// Pan updates are skipped while the main window reports no cursor position inside a
			// viewport.
			if(!MainWindow.CursorViewportCursorPosition.HasValue)
			{
				return;
			}
			PanFeature.OnMouseMove();
		}

		public override void OnMouseUp(MouseButtons Button)
		{
			base.OnMouseUp(Button);
			if(Button!=MouseButtons.Middle)
			{
				return;
			}
			if(!PanFeature.Begun)
			{
				return;
			}
			PanFeature.OnEnd(false);
		}

		public override void OnCancel()
		{
			base.OnCancel();
			if(!PanFeature.Begun)
			{
				return;
			}
			PanFeature.OnEnd(true);
		}

		public override void OnCameraChanged(WorldViewport Viewport)
		{
			base.OnCameraChanged(Viewport);
			PanFeature.OnCameraChanged(Viewport);
		}
	}
}
