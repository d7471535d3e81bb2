using System.Linq;
using System.Windows.Forms;
using DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer;
using Xunit;

namespace MapDataViewer.Tests
{
    /// <summary>
    /// The rules the Measure Roads tool finds its paths by.
    /// </summary>
    public class PathFindingTests
    {
        /// <summary>The length along the roads from one world point to another, or null where no path goes.</summary>
        static float? Measure(Viewer Viewer, bool AllowBackwards, bool AllowUTurns, float X1, float Z1, float X2, float Z2)
        {
            // The feature is built before any mouse move, so the moves below are what set the
            // start and end points.
            var Feature = new PathFindingToolFeature(Viewer.Window, AllowBackwards, true, AllowUTurns, true);
            var Start = Viewer.ToScreen(X1, Z1);
            var End = Viewer.ToScreen(X2, Z2);
            // The mouse must be over the start point when OnBegin runs, and over the end point
            // when OnMouseMove runs.
            Viewer.Mouse("MainWindow_MouseMove", MouseButtons.None, Start.X, Start.Y);
            Feature.OnBegin();
            Viewer.Mouse("MainWindow_MouseMove", MouseButtons.None, End.X, End.Y);
            Feature.OnMouseMove();
            // This is read before OnEnd, while the path is still held.
            float? Length = Feature.HasPath ? Feature.PathLength : (float?)null;
            Feature.OnEnd(true);
            return Length;
        }

        [Fact]
        public void PathFindingKeepsToOneWayRoadsAndTurnsOnlyWhereUTurnsAreAllowed() => Viewer.Run(() =>
        {
            var Terra = TestMap.Write(Viewer.MapDirectory());
            using (var Viewer = new Viewer(new[] { Terra }))
            {
                Viewer.Files[1].Checked = true;
                Viewer.Click("resetViewportToolStripMenuItem");

                // Along r1, then back along r4 after a U-turn at i2.
                Assert.Equal(106, Measure(Viewer, false, true, 60, 0, 40, 6).Value, 0);
                // Without U-turns the only way back to r4 is closed, so no path is found.
                Assert.Null(Measure(Viewer, false, false, 60, 0, 40, 6));

                // Behind on the same road: the long way round (r1, r4, r1 again) unless going backwards is allowed.
                Assert.Equal(192, Measure(Viewer, false, true, 60, 0, 40, 0).Value, 0);
                // Going backwards allows the direct run from X 60 to X 40, which is 20.
                Assert.Equal(20, Measure(Viewer, true, true, 60, 0, 40, 0).Value, 0);

                // Against r2's direction there is no way from i3 to i2.
                Assert.Null(Measure(Viewer, false, true, 100, 100, 100, 50));
            }
        });
    }
}
