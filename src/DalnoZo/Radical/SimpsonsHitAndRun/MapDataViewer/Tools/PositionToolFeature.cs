/*
 * Shows the horizontal world coordinates under the mouse next to the cursor. Every mouse move
 * repaints the panel. For the viewport under the cursor, DrawSprite converts the cursor point to a
 * world position and writes its X and Z right-aligned at the cursor.
 */
using System.Drawing;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer
{
    public class PositionToolFeature : IBegunToolFeature, IMouseMoveToolFeature, IDrawableToolFeature, ITextToolFeature
    {
        protected readonly MainWindow MainWindow;

        public bool Begun
        {
            get
            {
                return MainWindow.CursorViewportCursorPosition != null;
            }
        }

        public PositionToolFeature(MainWindow MainWindow)
        {
            this.MainWindow = MainWindow;
        }

        public void OnMouseMove()
        {
            MainWindow.renderPanel1.Invalidate();
        }

        public void Draw(WorldViewport Viewport)
        {
        }

        public void DrawSprite(WorldViewport Viewport)
        {
            string Text = GetText(Viewport);
            if (Text == null)
            {
                return;
            }
            // The cursor point is relative to the viewport, so the viewport's location is added to
            // place the text in panel coordinates; e.g. cursor (50,20) in a viewport at (400,0)
            // draws at (450,20).
            RendererUtility.DrawTextSprite(MainWindow.CursorViewportCursorPosition.Value + new Size(Viewport.Rectangle.Location), Text, SharpDX.Direct3D9.FontDrawFlags.Right | SharpDX.Direct3D9.FontDrawFlags.VerticalCenter);
        }

        public string GetText(WorldViewport Viewport)
        {
            if (MainWindow.CursorViewport != Viewport)
            {
                return null;
            }
            SharpDX.Vector3 Position = MainWindow.CursorCamera.ScreenToWorld(MainWindow.CursorViewportCursorPosition.Value);
            // Height is left out; e.g. a world point (12.5, 3, -4) shows as "12.5, -4".
            return Position.X + ", " + Position.Z;
        }
    }
}
