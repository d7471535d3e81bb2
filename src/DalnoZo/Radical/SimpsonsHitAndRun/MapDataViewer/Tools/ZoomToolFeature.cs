/*
 * Zooms the camera under the cursor, or else the main camera, by wheel notches, anchored at the
 * cursor.
 */
using System.Drawing;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer
{
	public class ZoomToolFeature:IMouseWheelToolFeature
	{
		protected readonly MainWindow MainWindow;

		public ZoomToolFeature(MainWindow MainWindow)
		{
			this.MainWindow=MainWindow;
		}

		public void OnMouseWheel(int Delta)
		{
			if(!MainWindow.HasWorld)
			{
				return;
			}
			if(MainWindow.CursorOrMainCamera==null)
			{
				return;
			}
			// Delta is divided by 120, the standard wheel step, so one notch gives 1 and -240
			// gives -2. The anchor is the cursor's offset from the viewport centre: cursor
			// (500,200) in an 800x600 viewport gives (100,-100). With no cursor position the
			// anchor is Point.Empty, the centre.
			MainWindow.CursorOrMainCamera.Zoom(Delta/120f,MainWindow.CursorViewportCursorPosition.HasValue?MainWindow.CursorViewportCursorPosition.Value-new Size(MainWindow.CursorViewport.Rectangle.Width/2,MainWindow.CursorViewport.Rectangle.Height/2):Point.Empty);
			MainWindow.InvalidateOnScreen();
		}
	}
}
