using System.Linq;
using System.Windows.Forms;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer {
    /// <summary>
    /// A custom panel-like control used for rendering.
    /// </summary>
    public class RenderPanel : NoMouseCaptureControl {
        /// <summary>
        /// Initialises the control.
        /// </summary>
        public RenderPanel() {
            // Invalidate the whole surface on every resize, not just the newly exposed strip.
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.UserMouse, true);

            MouseDown += RenderPanel_MouseDown;
        }

        private void RenderPanel_MouseDown(object sender, MouseEventArgs e) {
            // Only a right, middle or other non-left press takes keyboard focus here; a left press
            // does not call Focus.
            if (e.Button != MouseButtons.Left)
                Focus();
        }

        /// <summary>
        /// Prevents the control from having its background drawn.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e) {
        }
    }
}
