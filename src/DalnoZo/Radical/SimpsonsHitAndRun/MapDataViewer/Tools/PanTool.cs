/*
 * Provides the primary navigation tool: a left-button drag pans, the wheel zooms or, with Shift,
 * rotates, and a double click toggles full screen. The cursor shows the theme's open or closed pan
 * cursor depending on whether a pan is in progress. It is refreshed after each state change and on
 * theme changes, so it follows the active theme.
 */
using System.Windows.Forms;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer
{
	public class PanTool:Tool
	{
		public override string ToString()
		{
			return "Pan";
		}

		private readonly MainWindow MainWindow;
		private readonly PanToolFeature PanFeature;
		private readonly ZoomAndRotateToolFeature ZoomAndRotateFeature;

		public PanTool(MainWindow MainWindow)
		{
			this.MainWindow=MainWindow;
			PanFeature=new PanToolFeature(this.MainWindow);
			ZoomAndRotateFeature=new ZoomAndRotateToolFeature(this.MainWindow);
		}

		public override void OnActivate()
		{
			base.OnActivate();
			UpdateCursor();
		}

		public override void OnMouseWheel(int Delta)
		{
			base.OnMouseWheel(Delta);
			ZoomAndRotateFeature.OnMouseWheel(Delta);
		}

		private Cursor GetCursor()
		{
			if(!PanFeature.Begun)
			{
				// With no active theme the cursor is null, and that null is still passed to
				// listeners through OnCursorChanged.
				return MainWindow.ActiveTheme?.PanToolCursorOpen;
			}
			return MainWindow.ActiveTheme?.PanToolCursorClose;
		}

		private void UpdateCursor()
		{
			OnCursorChanged(GetCursor());
		}

		public override bool OnMouseDown(MouseButtons Button)
		{
			if(Button==MouseButtons.Left)
			{
				if(PanFeature.OnBegin())
				{
					// The cursor is updated after OnBegin, so Begun is already true and the closed
					// cursor is chosen.
					UpdateCursor();
					MainWindow.ViewportManager.CaptureMouse(Button);
					return true;
				}
			}

			return base.OnMouseDown(Button);
		}

		public override void OnMouseMove()
		{
			base.OnMouseMove();
			PanFeature.OnMouseMove();
		}

		public override void OnMouseUp(MouseButtons Button)
		{
			base.OnMouseUp(Button);
			if(Button!=MouseButtons.Left)
			{
				return;
			}
			if(!PanFeature.Begun)
			{
				return;
			}
			PanFeature.OnEnd(false);
			UpdateCursor();
		}

		public override void OnMouseDoubleClick()
		{
			base.OnMouseDoubleClick();
			MainWindow.ToggleFullScreen();
		}

		public override void OnCancel()
		{
			base.OnCancel();
			if(!PanFeature.Begun)
			{
				return;
			}
			PanFeature.OnEnd(true);
			UpdateCursor();
		}

		public override void OnThemeChanged()
		{
			base.OnThemeChanged();
			UpdateCursor();
		}

		public override void OnCameraChanged(WorldViewport Viewport)
		{
			base.OnCameraChanged(Viewport);
			PanFeature.OnCameraChanged(Viewport);
		}
	}
}
