/*
 * Checks the camera's screen-to-world mapping through pan, zoom and rotate, and checks the
 * viewport reset on the loaded test map. It also checks that RegistrySettings values stored under
 * a path of names survive into a new instance on the same key. Project maps world points back to
 * pixels, so its agreement with ScreenToWorld ties picking to drawing.
 */
using System;
using System.Drawing;
using DalnoZo;
using DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer;
using Microsoft.Win32;
using SharpDX;
using Xunit;
using Point = System.Drawing.Point;

namespace MapDataViewer.Tests
{
    public class CameraAndSettingsTests
    {
        /// <summary>Where the camera's transform puts a world point on the screen, as RendererUtility.DrawTextSprite works it out.</summary>
        static PointF Project(Camera Camera, Vector3 Position)
        {
            var Screen = Vector4.Transform(new Vector4(Position, 1), Camera.WorldViewProjection);
            // x/w and y/w run from -1 to 1. They are moved into 0..1 and scaled by the viewport,
            // with y negated because screen y grows downward: clip (0, 0) in a 200×100 viewport
            // lands at pixel (100, 50).
            return new PointF((Screen.X / Screen.W / 2 + 0.5f) * Camera.Size.Width, (-Screen.Y / Screen.W / 2 + 0.5f) * Camera.Size.Height);
        }

        /// <summary>
        /// Vectors count as equal within 0.001 units of distance.
        /// </summary>
        static void AssertNear(Vector3 Expected, Vector3 Actual) => Assert.True((Expected - Actual).Length() < 1e-3f, $"{Expected} != {Actual}");

        [Fact]
        public void ScreenToWorldFollowsPanZoomAndRotateAboutTheCursor()
        {
            var Camera = new TopCamera { Size = new Size(200, 100) };
            Camera.UpdateSize();
            // At the start one pixel is one world unit about the origin, so 10 pixels right and 20
            // up from the centre is (10, 0, 20).
            AssertNear(Vector3.Zero, Camera.ScreenToWorld(new Point(100, 50)));
            AssertNear(new Vector3(10, 0, 20), Camera.ScreenToWorld(new Point(110, 30))); // +X right, +Z up

            Camera.Pan(new Size(10, -20)); // the world follows the cursor
            // After the pan, the centre shows the point that was 10 pixels left of it and 20
            // below.
            AssertNear(new Vector3(-10, 0, -20), Camera.ScreenToWorld(new Point(100, 50)));

            var Cursor = new Point(150, 20);
            var Under = Camera.ScreenToWorld(Cursor);
            // The second argument is the cursor's offset from the viewport centre, (150, 20) minus
            // (100, 50). Two zoom steps give 1.25 squared = 1.5625, so 10 pixels now span 10 /
            // 1.5625 = 6.4 units.
            Camera.Zoom(2, new Point(50, -30));
            Assert.Equal(1.5625f, Camera.WorldScale, 4);
            AssertNear(Under, Camera.ScreenToWorld(Cursor));
            Assert.Equal(10 / 1.5625f, (Camera.ScreenToWorld(new Point(160, 20)) - Under).X, 3);

            // A quarter turn about the same cursor keeps its point fixed and moves a horizontal
            // screen step from X onto Z.
            Camera.Rotate(MathUtil.PiOverTwo, new Point(50, -30));
            AssertNear(Under, Camera.ScreenToWorld(Cursor));
            var Turned = Camera.ScreenToWorld(new Point(160, 20)) - Under;
            Assert.Equal(0, Turned.X, 3);
            Assert.Equal(10 / 1.5625f, Math.Abs(Turned.Z), 3);

            // The transform that draws agrees with ScreenToWorld, and cancelling a pan is exact.
            var World = Camera.ScreenToWorld(new Point(30, 70));
            var Projected = Project(Camera, World);
            Assert.Equal(30, Projected.X, 2);
            Assert.Equal(70, Projected.Y, 2);
            // A point 500 units above the picked one is still not outside the frustum.
            Assert.NotEqual(ContainmentType.Disjoint, Camera.Frustum.Contains(World + new Vector3(0, 500, 0)));
            Camera.Pan(new Size(13, 7));
            Camera.Pan(new Size(-13, -7));
            AssertNear(World, Camera.ScreenToWorld(new Point(30, 70)));
        }

        [Fact]
        public void ResetFitsTheLoadedWorld() => Viewer.Run(() =>
        {
            var Terra = TestMap.Write(Viewer.MapDirectory());
            using (var Viewer = new Viewer(new[] { Terra }))
            {
                var Camera = Viewer.Window.CursorOrMainCamera;
                // The view is panned away first, so only the reset can bring it back to the fit.
                Camera.Pan(new Size(300, 300));
                Viewer.Click("resetViewportToolStripMenuItem");

                // The tree's box (-10..110 on X and Z) fills the viewport along one axis and is centred.
                AssertNear(new Vector3(50, 0, 50), Camera.ScreenToWorld(new Point(Camera.Size.Width / 2, Camera.Size.Height / 2)));
                var Low = Project(Camera, new Vector3(-10, 0, -10));
                var High = Project(Camera, new Vector3(110, 0, 110));
                Assert.True(Math.Abs(High.X - Low.X - Camera.Size.Width) < 1 || Math.Abs(Low.Y - High.Y - Camera.Size.Height) < 1);
                // Neither side spills over by more than a pixel, so the whole box is in view.
                Assert.True(High.X - Low.X <= Camera.Size.Width + 1 && Low.Y - High.Y <= Camera.Size.Height + 1);
            }
        });

        [Fact]
        public void SettingsAreKeptBetweenInstances()
        {
            // The key path belongs to this test alone; finally deletes its tree, and false means a
            // missing key raises no error.
            var Key = Viewer.NewSettingsKey();
            try
            {
                var Settings = new RegistrySettings(Key);
                // Values sit under a path of names, and the same name under another path is a
                // separate value, as the null read of Draw under View alone shows.
                Settings.Set("Draw", true, new[] { "View", "Entities", "Roads" });
                Settings.Set("Antialiasing", 4, new[] { "View" });
                Settings.Set("Name", "x");

                // A fresh instance on the same key sees every value, so Set writes through to the
                // registry.
                var Again = new RegistrySettings(Key);
                Assert.True(Again.GetBoolean("Draw", new[] { "View", "Entities", "Roads" }));
                Assert.Equal(4, Again.GetInteger("Antialiasing", new[] { "View" }));
                Assert.Equal("x", Again.GetString("Name"));
                Assert.Null(Again.GetBoolean("Draw", new[] { "View" }));
                // Missing names and paths read as null, not as defaults.
                Assert.Null(Again.GetInteger("Missing", new[] { "Nowhere" }));

                Again.Delete("Antialiasing", new[] { "View" });
                // Setting a string to null removes it as Delete does, and Get on a new instance
                // gives null.
                Again.Set("Name", (string)null);
                Assert.Null(new RegistrySettings(Key).GetInteger("Antialiasing", new[] { "View" }));
                Assert.Null(new RegistrySettings(Key).Get("Name"));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(Key, false);
            }
        }
    }
}
