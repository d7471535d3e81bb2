/*
 * Lets the user drag a straight line in one viewport and shows its length. OnBegin captures the
 * viewport under the cursor, its active camera and the world point under the cursor. OnMouseMove
 * moves the end point while the cursor stays in that viewport, and OnEnd or a camera change in
 * that viewport stops the drag. Draw renders the line, and DrawSprite writes its length at the
 * midpoint, each only in the viewport being dragged.
 */
using SharpDX;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer
{
    public class MeasureToolFeature : IBeginableToolFeature, IBegunToolFeature, IMouseMoveToolFeature, ICameraChangedToolFeature, IDrawableToolFeature, ITextToolFeature
    {
        protected readonly MainWindow MainWindow;

        /// <summary>
        /// A measurement is in progress exactly while a viewport is held, and OnEnd releases it.
        /// </summary>
        public bool Begun
        {
            get
            {
                return DraggingViewport != null;
            }
        }

        private WorldViewport DraggingViewport;
        /// <summary>
        /// Kept from OnBegin and used for every later screen-to-world conversion; OnCameraChanged
        /// ends the drag when this viewport's camera changes.
        /// </summary>
        private Camera DraggingCamera;
        private Vector3 StartPosition;
        private Vector3 EndPosition;

        public MeasureToolFeature(MainWindow MainWindow)
        {
            this.MainWindow = MainWindow;
        }

        public bool OnBegin()
        {
            // Both a camera under the cursor and a loaded world are required, and returning false
            // leaves the feature idle. Once a cursor camera exists, the cursor position's Value is
            // read without a further check.
            if (MainWindow.CursorCamera == null)
            {
                return false;
            }
            if (!MainWindow.HasWorld)
            {
                return false;
            }
            DraggingViewport = MainWindow.CursorWorldViewport;
            DraggingCamera = DraggingViewport.ActiveCamera;
            StartPosition = DraggingCamera.ScreenToWorld(DraggingViewport.CursorPosition.Value);
            // Start and end coincide at first, so the first frame shows a zero-length line and the
            // text "0".
            EndPosition = StartPosition;
            MainWindow.renderPanel1.Invalidate();
            return true;
        }

        public void OnEnd(bool Cancel)
        {
            // Releasing the viewport is all that ending does. The points stay, but Draw and
            // GetText ignore them once no viewport matches. Both Cancel values behave the same.
            DraggingViewport = null;
            MainWindow.renderPanel1.Invalidate();
        }

        public void OnMouseMove()
        {
            if (MainWindow.CursorViewportCursorPosition == null)
            {
                return;
            }
            // Moves over another viewport are ignored, so the end point only follows the cursor
            // inside the viewport where the drag began.
            if (DraggingViewport != MainWindow.CursorViewport)
            {
                return;
            }
            EndPosition = DraggingCamera.ScreenToWorld(DraggingViewport.CursorPosition.Value);
            MainWindow.renderPanel1.Invalidate();
        }

        public void OnCameraChanged(WorldViewport Viewport)
        {
            if (DraggingViewport != Viewport)
            {
                return;
            }
            OnEnd(true);
        }

        public void Draw(WorldViewport Viewport)
        {
            if (DraggingViewport != Viewport)
            {
                return;
            }
            RendererUtility.DrawLine(StartPosition, EndPosition, MainWindow.ActiveTheme.MeasureToolFeatureColour, MainWindow.ActiveTheme.MeasureToolFeatureColour);
        }

        public void DrawSprite(WorldViewport Viewport)
        {
            string Text = GetText(Viewport);
            if (Text == null)
            {
                return;
            }
            Vector3 Delta = EndPosition - StartPosition;
            // Midpoint of the line, where the centred text is placed; e.g. start (0,0,0) and end
            // (10,0,4) give (5,0,2).
            Vector3 HalfWay = StartPosition + (Delta / 2);
            RendererUtility.DrawTextSprite(HalfWay, Text, Viewport.ActiveCamera.WorldViewProjection, SharpDX.Direct3D9.FontDrawFlags.Center | SharpDX.Direct3D9.FontDrawFlags.VerticalCenter);
        }

        public string GetText(WorldViewport Viewport)
        {
            if (DraggingViewport != Viewport)
            {
                return null;
            }
            // Full 3D distance, including height; e.g. start (0,0,0) to end (3,4,0) gives "5".
            return (EndPosition - StartPosition).Length().ToString();
        }
    }
}
