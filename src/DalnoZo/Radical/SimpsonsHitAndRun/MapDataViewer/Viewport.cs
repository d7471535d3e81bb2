/*
 * Base for rectangular regions of the render device: Draw points the device viewport at Rectangle,
 * then calls the subclass's Clear and DrawInternal in that order.
 */
using System.Drawing;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer
{
    public abstract class Viewport
    {
        public Rectangle Rectangle;

        protected abstract void Clear();
        protected abstract void DrawInternal();

        public virtual void UpdateSize()
        {
        }

        public virtual void Draw()
        {
            Program.Renderer.Device.Viewport = new SharpDX.Viewport(new SharpDX.Rectangle(Rectangle.X, Rectangle.Y, Rectangle.Width, Rectangle.Height));
            Clear();
            DrawInternal();
        }

        /// <summary>
        /// Converts a window point to coordinates relative to the viewport by subtracting the
        /// rectangle's top-left corner. A null point gives null, and so does a point outside the
        /// rectangle when Contains is true. Example: rectangle at (100,50) and point (130,70) give
        /// (30,20).
        /// </summary>
        public Point? PointFromWindow(Point? Point, bool Contains = true)
        {
            if (Point == null)
            {
                return null;
            }

            if (Contains && !Rectangle.Contains(Point.Value))
                return null;

            return Point.Value - new Size(Rectangle.Location);
        }
    }
}
