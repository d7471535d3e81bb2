/*
 * Draws a text overlay in the top-left corner of its area, built by asking each registered
 * provider, in list order, to append to one shared StringBuilder. While the debug-info menu item
 * is unchecked, nothing happens at all, not even setting the device viewport.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using SharpDX.Direct3D9;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer
{
    public class DebugInfoViewport : Viewport
    {
        public interface IProvider
        {
            void AppendDebugInfo(StringBuilder StringBuilder);
        }

        protected readonly MainWindow MainWindow;
        public readonly List<IProvider> Providers = new List<IProvider>();

        public DebugInfoViewport(MainWindow MainWindow)
        {
            this.MainWindow = MainWindow;
        }

        /// <summary>
        /// Nothing is cleared, so the text is drawn over whatever already occupies this area.
        /// </summary>
        protected override void Clear()
        {
        }

        protected override void DrawInternal()
        {
            // End sits in the finally block, so the sprite batch is closed even if a provider or
            // the text drawing throws.
            Program.Renderer.Sprite.Begin(SpriteFlags.AlphaBlend);
            try
            {
                RendererUtility.Theme = MainWindow.ActiveTheme;
                string text = GetText();
                RendererUtility.DrawTextSprite(new Point(0, 0), text, FontDrawFlags.Left);
            }
            finally
            {
                Program.Renderer.Sprite.End();
            }
        }

        public override void Draw()
        {
            if (!MainWindow.showDebugInfoToolStripMenuItem.Checked)
            {
                return;
            }

            base.Draw();
        }

        public string GetText()
        {
            StringBuilder stringBuilder = new StringBuilder();

            // With no providers, the result is an empty string.
            foreach (var provider in Providers)
            {
                provider.AppendDebugInfo(stringBuilder);
            }

            return stringBuilder.ToString();
        }
    }
}
