/*
 * Exercises the renderer's drawing helpers against recording targets and real Direct3D 9
 * resources. Each test runs inside Viewer.Run and creates the shared Program.Renderer on first
 * use, because the helpers and the device both need it. The first test swaps in a target that
 * records each flushed primitive group. It then checks the grouping and the debug statistics
 * counters. The other tests read back the vertices of a vertex-buffer mesh, and turn a cleared
 * render surface into a bitmap.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Text;
using DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer;
using SharpDX;
using SharpDX.Direct3D9;
using Xunit;
using Color = SharpDX.Color;

namespace MapDataViewer.Tests
{
    public class RendererTests
    {
        /// <summary>
        /// Stores only the type and count of each group passed to it, so tests can compare what
        /// Flush hands over without drawing anything.
        /// </summary>
        class RecordingTarget : RendererUtility.ITarget
        {
            public readonly List<(PrimitiveType, int)> Groups = new List<(PrimitiveType, int)>();

            public void AddPrimitives(VertexDeclaration VertexDeclaration, Texture Texture, PrimitiveType PrimitiveType, int PrimitiveCount, Renderer.Vertex[] Vertices) =>
                Groups.Add((PrimitiveType, PrimitiveCount));
        }

        /// <summary>
        /// Reads the current counters through the debug-info text, so assertions match substrings
        /// such as "Sprite draw calls: 1".
        /// </summary>
        static string Statistics()
        {
            var Text = new StringBuilder();
            RendererUtility.DebugInfoProvider.AppendDebugInfo(Text);
            return Text.ToString();
        }

        [Fact]
        public void DrawingIsFlushedAsPrimitiveGroupsToTheTarget() => Viewer.Run(() =>
        {
            // Program.Renderer is static and shared across tests, so it is created only when no
            // earlier test has made it.
            if (Program.Renderer == null)
                Program.Renderer = new Renderer();
            var OldTarget = RendererUtility.Target;
            var Target = new RecordingTarget();
            // The recorder is paired with the previous target. The finally block puts the old
            // target back even if a draw throws, so later tests are not left drawing into the
            // recorder.
            RendererUtility.SetTarget(new RendererUtility.Targets(Target, OldTarget));
            // Counters are reset before drawing, so the total checked below counts only these four
            // calls.
            RendererUtility.ResetStatistics();
            try
            {
                RendererUtility.DrawAAB(new Vector3(0), new Vector3(1), Color.Red); // four lines
                RendererUtility.DrawCircle(Vector3.Zero, 1, Color.Red, 6); // six lines
                RendererUtility.FillAABB(new Vector3(0), new Vector3(1), Color.Blue); // two triangles
                RendererUtility.DrawPoint(Vector3.Zero, Color.White);
                RendererUtility.Flush();
            }
            finally
            {
                RendererUtility.SetTarget(OldTarget);
            }

            // The lines from the box and the circle are merged into one LineList group of 4 + 6 =
            // 10. Groups come out as lines, then triangles, then points.
            Assert.Equal(new[] { (PrimitiveType.LineList, 10), (PrimitiveType.TriangleList, 2), (PrimitiveType.PointList, 1) }, Target.Groups.ToArray());
            // 13 is 10 lines plus 2 triangles plus 1 point.
            Assert.Contains("Array primitives drawn: 13", Statistics());

            RendererUtility.Theme = DefaultThemes.CreateThemes()[0];
            RendererUtility.DrawTextSprite(new System.Drawing.Point(10, 10), "two\nlines");
            RendererUtility.DrawTextSprite(new System.Drawing.Point(10, 10), "");
            // Two text sprite calls were made but only one sprite draw call is counted, so the
            // empty string adds none. The two-line string counts as one text call.
            Assert.Contains("Sprite draw calls: 1", Statistics());
            Assert.Contains("Sprite draw text calls: 1", Statistics());
        });

        [Fact]
        public void VertexBufferMeshHoldsTheTrianglesDrawnIntoIt() => Viewer.Run(() =>
        {
            if (Program.Renderer == null)
                Program.Renderer = new Renderer();
            var OldTarget = RendererUtility.Target;
            // The mesh acts as the target here, so the triangle's vertices go into its vertex
            // buffer instead of the screen.
            using (var Mesh = new RendererUtility.VertexBufferMesh())
            {
                RendererUtility.SetTarget(Mesh);
                RendererUtility.FillTriangle(new Vector3(1, 2, 3), new Vector3(4, 5, 6), new Vector3(7, 8, 9), Color.Red, Color.Green, Color.Blue);
                RendererUtility.Flush();
                // The old target is restored before the assertions, so a failing check cannot
                // leave the mesh as the global target.
                RendererUtility.SetTarget(OldTarget);

                var Group = Assert.Single(Mesh.PrimitiveGroups);
                // PrimitiveGroup keeps its vertex buffer in a non-public field, so it is read
                // through reflection.
                var Buffer = (VertexBuffer)typeof(RendererUtility.VertexBufferMesh.PrimitiveGroup).GetField("VertexBuffer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Group);
                using (var Stream = Buffer.Lock(0, 0, LockFlags.ReadOnly))
                {
                    var Vertices = new[] { Stream.Read<Renderer.Vertex>(), Stream.Read<Renderer.Vertex>(), Stream.Read<Renderer.Vertex>() };
                    // The second vertex keeps the second point, with its Vector3 widened to a
                    // Vector4 whose W is 1.
                    Assert.Equal(new Vector4(4, 5, 6, 1), Vertices[1].Position);
                    // Color.Blue on the third vertex appears as ColorBGRA with red 0, green 0,
                    // blue 255 and alpha 255.
                    Assert.Equal(new ColorBGRA(0, 0, 255, 255), Vertices[2].Colour);
                    Assert.Equal(new Vector2(1, 1), Vertices[2].Texture);
                    // Each vertex takes 28 bytes: a 16-byte Vector4 position, a 4-byte colour and
                    // an 8-byte Vector2 texture coordinate. Three vertices make 84 bytes.
                    Assert.Equal(3 * 28, Stream.Length);
                }

                // Counters are cleared so the vertex count checked next comes only from Mesh.Draw.
                RendererUtility.ResetStatistics();
                Mesh.Draw();
                Assert.Contains("Vertex buffer vertices drawn: 3", Statistics());
            }
        });

        [Fact]
        public void ClearedSurfaceBecomesABitmapOfItsColourAndSize() => Viewer.Run(() =>
        {
            if (Program.Renderer == null)
                Program.Renderer = new Renderer();
            var Device = Program.Renderer.Device;
            // Both a lockable and a non-lockable render target are tried, and the same flag is
            // passed to SurfaceToBitmap.
            foreach (var Lockable in new[] { true, false })
                using (var Surface = SharpDX.Direct3D9.Surface.CreateRenderTarget(Device, 7, 5, Format.X8R8G8B8, MultisampleType.None, 0, Lockable))
                {
                    Device.SetRenderTarget(0, Surface);
                    // SharpDX's ColorBGRA constructor takes red, green, blue and alpha, so this
                    // clear colour is red 10, green 20, blue 30.
                    Device.Clear(ClearFlags.Target, new ColorBGRA(10, 20, 30, 255), 1, 0);
                    using (var Bitmap = DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer.Utility.SurfaceToBitmap(Surface, Lockable))
                    {
                        Assert.Equal(new Size(7, 5), Bitmap.Size);
                        // Pixel (6, 4) is the bottom-right corner of the 7 by 5 surface, so the
                        // check covers the far edge as well as the size.
                        Assert.Equal(System.Drawing.Color.FromArgb(255, 10, 20, 30), Bitmap.GetPixel(6, 4));
                    }
                }
        });
    }
}
