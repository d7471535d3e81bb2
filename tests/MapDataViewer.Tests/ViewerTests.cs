/*
 * Checks that opening a terra file lists it and its zone file in the file tree, with only the
 * terra file checked and loaded at first. It then checks that ticking the zone loads that zone's
 * roads and intersections.
 */
using System.IO;
using System.Linq;
using DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer;
using Xunit;

namespace MapDataViewer.Tests
{
    public class ViewerTests
    {
        [Fact]
        public void StartsWithATerraFileAndItsZones() => Viewer.Run(() =>
        {
            var Terra = TestMap.Write(Viewer.MapDirectory());
            using (var Viewer = new Viewer(new[] { Terra }))
            {
                Assert.Equal(new[] { "terra.p3d", "zone1.p3d" }, Viewer.Files.Cast<System.Windows.Forms.TreeNode>().Select(n => n.Text).ToArray());
                Assert.True(Viewer.Files[0].Checked);
                Assert.False(Viewer.Files[1].Checked);
                var World = Viewer.Window.World;
                Assert.NotNull(World.TreeEntity2);
                Assert.Equal(2, World.TreeEntity2.MaxDepth + 1);
                Assert.Equal(2, World.LoadedEntities.Count); // the tree and the zones locator

                // Ticking the zone node and then pumping is what loads the zone file, and the
                // expected counts come from the map that TestMap writes.
                Viewer.Files[1].Checked = true;
                Viewer.Pump();
                Assert.Equal(4, World.LoadedEntities.OfType<World.RoadEntity>().Count());
                Assert.Equal(4, World.LoadedEntities.OfType<World.IntersectionEntity>().Count());
                Assert.Contains(World.ActiveEntities, e => e is World.RoadEntity);
            }
        });
    }
}
