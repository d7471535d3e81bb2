/*
 * Pans the camera of the viewport under the cursor while dragging, and can undo the whole drag.
 * OnBegin records the viewport, its camera and the cursor point. Each OnMouseMove in that viewport
 * turns the cursor's movement since the last point into a Pan call and adds it to a running total.
 * OnEnd with Cancel, which a camera change in that viewport also triggers, pans by the negated
 * total to restore the view.
 */
using System.Drawing;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer
{
    public class PanToolFeature : IBeginableToolFeature, IBegunToolFeature, IMouseMoveToolFeature, ICameraChangedToolFeature
    {
        protected readonly MainWindow MainWindow;

        public bool Begun
        {
            get
            {
                return DraggingViewport != null;
            }
        }

        private WorldViewport DraggingViewport;
        private Camera DraggingCamera;
        /// <summary>
        /// Last cursor position seen, in the viewport's coordinates; each move is measured from
        /// here.
        /// </summary>
        private Point DraggingPoint;
        /// <summary>
        /// Sum of all pans applied in this drag; e.g. moves of (3,0) and then (2,-1) give (5,-1),
        /// and cancelling pans by (-5,1).
        /// </summary>
        private Size DraggedDelta;

        public PanToolFeature(MainWindow MainWindow)
        {
            this.MainWindow = MainWindow;
        }

        public bool OnBegin()
        {
            if (MainWindow.CursorCamera == null)
            {
                return false;
            }
            DraggingViewport = MainWindow.CursorWorldViewport;
            DraggingCamera = DraggingViewport.ActiveCamera;
            DraggingPoint = DraggingViewport.CursorPosition.Value;
            DraggedDelta = Size.Empty;
            return true;
        }

        public void OnEnd(bool Cancel)
        {
            // A normal end keeps the panned view. Only a cancel reverts it, and only when a world
            // is loaded.
            if (Cancel)
            {
                if (MainWindow.HasWorld)
                {
                    DraggingCamera.Pan(new Size(-DraggedDelta.Width, -DraggedDelta.Height));
                    DraggingViewport.InvalidateOnScreen();
                }
            }
            DraggingViewport = null;
        }

        private void Drag(System.Drawing.Size Delta)
        {
            // Without a world no pan happens and the delta is not added, so the total matches what
            // was actually applied.
            if (!MainWindow.HasWorld)
            {
                return;
            }
            DraggingCamera.Pan(Delta);
            DraggingViewport.InvalidateOnScreen();
            DraggedDelta += Delta;
        }

        public void OnMouseMove()
        {
            if (MainWindow.CursorViewportCursorPosition == null)
            {
                return;
            }
            if (DraggingViewport != MainWindow.CursorViewport)
            {
                return;
            }
            Size Delta = new Size(MainWindow.CursorViewportCursorPosition.Value) - new Size(DraggingPoint);
            // Updated before Drag, so the next move is measured from this one even when Drag skips
            // the pan.
            DraggingPoint = MainWindow.CursorViewportCursorPosition.Value;
            Drag(Delta);
        }

        public void OnCameraChanged(WorldViewport Viewport)
        {
            if (DraggingViewport != Viewport)
            {
                return;
            }
            OnEnd(true);
        }
    }
}
