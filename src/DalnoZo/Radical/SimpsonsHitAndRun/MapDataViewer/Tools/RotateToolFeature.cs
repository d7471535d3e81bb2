/*
 * Rotates the camera under the cursor, or else the main camera, as the mouse wheel turns, pivoting
 * on the cursor's offset from the viewport centre.
 */
using SharpDX;
using System.Drawing;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer
{
    public class RotateToolFeature : IMouseWheelToolFeature
    {
        protected readonly MainWindow MainWindow;

        public RotateToolFeature(MainWindow MainWindow)
        {
            this.MainWindow = MainWindow;
        }

        public void OnMouseWheel(int Delta)
        {
            if (!MainWindow.HasWorld)
            {
                return;
            }
            if (MainWindow.CursorOrMainCamera == null)
            {
                return;
            }
            // Each 120 units of wheel Delta turn 5 degrees, so Delta -240 turns -10 degrees. The
            // pivot is the cursor minus half the viewport size; e.g. an 800x600 viewport with the
            // cursor at (500,200) gives (100,-100). With no cursor, Point.Empty acts like a cursor
            // at the centre.
            MainWindow.CursorOrMainCamera.Rotate(MathUtil.DegreesToRadians((Delta / 120f) * 5), MainWindow.CursorViewportCursorPosition.HasValue ? (MainWindow.CursorViewportCursorPosition.Value - new Size(MainWindow.CursorViewport.Rectangle.Width / 2, MainWindow.CursorViewport.Rectangle.Height / 2)) : System.Drawing.Point.Empty);
            MainWindow.InvalidateOnScreen();
        }
    }
}
