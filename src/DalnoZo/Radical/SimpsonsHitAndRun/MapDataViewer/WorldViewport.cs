/*
 * Renders the world through the active camera, then lets the active tool draw its own geometry and
 * sprites on top. The on-screen entities are cached in WorldView and rebuilt only on the first
 * draw after InvalidateOnScreen. SetCamera calls InvalidateOnScreen, which also asks the render
 * panel to repaint.
 */
using System.Drawing;
using SharpDX;
using SharpDX.Direct3D9;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer
{
    public class WorldViewport : InputViewport
    {
        private readonly MainWindow MainWindow;
        public Camera ActiveCamera { get; private set; }
        public readonly World.View WorldView = new World.View();
        public bool OnScreenInvalid { get; private set; } = true;

        public WorldViewport(MainWindow MainWindow)
        {
            this.MainWindow = MainWindow;
        }

        /// <summary>
        /// Keeps the camera's size equal to the viewport rectangle whenever the viewport is
        /// resized.
        /// </summary>
        public override void UpdateSize()
        {
            if (ActiveCamera != null)
            {
                ActiveCamera.Size = Rectangle.Size;
                ActiveCamera.UpdateSize();
            }
        }

        public void SetCamera(Camera Camera)
        {
            // Re-setting the same camera returns early, so the tool is not notified and the entity
            // cache stays valid.
            if (ActiveCamera == Camera)
                return;

            ActiveCamera = Camera;
            if (ActiveCamera != null)
            {
                ActiveCamera.Size = Rectangle.Size;
                ActiveCamera.UpdateSize();
            }

            MainWindow.ActiveTool?.OnCameraChanged(this);
            InvalidateOnScreen();
        }

        protected override void Clear()
        {
            // Only the colour target is cleared with the theme colour; with ClearFlags.Target
            // alone, the depth and stencil arguments have no effect.
            Program.Renderer.Device.Clear(ClearFlags.Target, (ColorBGRA)MainWindow.ActiveTheme.MainWindowClearColour, 1.0f, 0);
        }

        public void InvalidateOnScreen()
        {
            OnScreenInvalid = true;
            MainWindow.renderPanel1.Invalidate();
        }

        protected override void DrawInternal()
        {
            if (OnScreenInvalid)
            {
                WorldView.UpdateOnScreenEntities(MainWindow.World, ActiveCamera);
                // Clearing the flag lets later draws reuse the cached list until something
                // invalidates it again.
                OnScreenInvalid = false;
            }

            // The 3D world pass needs a camera and at least one on-screen entity.
            if (ActiveCamera != null &&
                WorldView.OnScreenEntities.Count > 0)
            {
                ActiveCamera.Set();
                WorldView.Draw(ActiveCamera);
            }

            if (MainWindow.HasWorld)
            {
                MainWindow.ActiveTool?.DrawViewport(this);
            }

            RendererUtility.Flush();
            Program.Renderer.Sprite.Begin(SpriteFlags.AlphaBlend);
            try
            {
                RendererUtility.Theme = MainWindow.ActiveTheme;

                // Sprites need both a world and a camera, unlike the tool's earlier DrawViewport
                // call, which only checks for a world.
                if (MainWindow.HasWorld &&
                    ActiveCamera != null)
                {
                    WorldView.DrawSprite(ActiveCamera);
                    MainWindow.ActiveTool?.DrawViewportSprite(this);
                }
            }
            finally
            {
                Program.Renderer.Sprite.End();
            }
        }
    }
}
