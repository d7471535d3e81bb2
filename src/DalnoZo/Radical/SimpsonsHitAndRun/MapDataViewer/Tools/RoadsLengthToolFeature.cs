/*
 * Shows the current route length from a PathFindingToolFeature as text beside the cursor. It holds
 * no route state of its own. It subscribes to PathChanged in the constructor to repaint whenever
 * the route changes, reports itself begun while a path exists, and reads PathLength when drawing
 * in the viewport under the cursor.
 */
using System;
using System.Drawing;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer
{
    public class RoadsLengthToolFeature : IBegunToolFeature, IDrawableToolFeature, ITextToolFeature
    {
        protected readonly MainWindow MainWindow;
        /// <summary>
        /// Shared with the path finding tool; this feature only reads HasPath and PathLength from
        /// it.
        /// </summary>
        private readonly PathFindingToolFeature PathFindingToolFeature;

        public bool Begun
        {
            get
            {
                return PathFindingToolFeature.HasPath;
            }
        }

        public RoadsLengthToolFeature(MainWindow MainWindow, PathFindingToolFeature PathFindingToolFeature)
        {
            this.MainWindow = MainWindow;
            this.PathFindingToolFeature = PathFindingToolFeature;
            this.PathFindingToolFeature.PathChanged += PathFindingToolFeature_PathChanged;
        }

        private void PathFindingToolFeature_PathChanged(object sender, EventArgs e)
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
            // Placed like the position readout: the viewport-relative cursor point is shifted by
            // the viewport's location.
            RendererUtility.DrawTextSprite(MainWindow.CursorViewportCursorPosition.Value + new Size(Viewport.Rectangle.Location), Text, SharpDX.Direct3D9.FontDrawFlags.Right | SharpDX.Direct3D9.FontDrawFlags.VerticalCenter);
        }

        public string GetText(WorldViewport Viewport)
        {
            if (MainWindow.CursorViewport != Viewport)
            {
                return null;
            }
            if (!PathFindingToolFeature.HasPath)
            {
                return null;
            }
            // PathLength is a horizontal distance, summed with heights ignored.
            return PathFindingToolFeature.PathLength.ToString();
        }
    }
}
