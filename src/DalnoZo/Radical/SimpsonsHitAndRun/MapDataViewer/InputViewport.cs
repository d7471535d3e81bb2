/*
 * Extends the viewport with a nullable cursor position that other code sets.
 */
using System.Drawing;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer
{
    public abstract class InputViewport : Viewport
    {
        public Point? CursorPosition;
    }
}
