/*
 * Sends each mouse wheel event to rotation while Shift is held and to zoom otherwise, so the two
 * never both act on the same event.
 */
using System.Windows.Forms;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer
{
	public class ZoomAndRotateToolFeature:IMouseWheelToolFeature
	{
		private readonly ZoomToolFeature ZoomFeature;
		private readonly RotateToolFeature RotateFeature;

		public ZoomAndRotateToolFeature(MainWindow MainWindow)
		{
            ZoomFeature = new ZoomToolFeature(MainWindow);
            RotateFeature = new RotateToolFeature(MainWindow);
		}

		public void OnMouseWheel(int Delta)
		{
			if(DalnoZo.Utility.IsKeyDown(Keys.ShiftKey))
			{
				RotateFeature.OnMouseWheel(Delta);
			}
			else
			{
				ZoomFeature.OnMouseWheel(Delta);
			}
		}
	}
}
