/*
 * Writes a small map to disk for the viewer tests: two zone files and a terra file that points at
 * a zone. Write saves each file through the program's own Pure3D writer and returns the terra path
 * for the viewer to open. The zone's road layout sets the distances that the path-finding test
 * measures. Moving an intersection, changing a segment's size or changing a road's transform
 * changes those expected lengths.
 */
using System.IO;
using SharpDX;
using File = DalnoZo.Radical.Pure3D.File;
using static DalnoZo.Radical.Pure3D;
using static DalnoZo.Radical.Pure3D.Chunk;
using static DalnoZo.Radical.Pure3D.Chunk.TheSimpsonsHitAndRun;

namespace MapDataViewer.Tests
{
    /// <summary>
    /// A small map: a terra file with a tree split at X = 50 and a locator naming its zone, and the zone's roads, paths,
    /// fences, locators, trigger volumes, an intersect and a static phys object.
    /// Roads: r1 from i1 (0,0,0) to i2 (100,0,0) in two segments, r2 from i2 to i3 (100,0,100), r3 from i4 (0,0,100) to i3,
    /// r4 from i2 back to i1 beside r1 (its centre line at Z = 6).
    /// </summary>
    public static class TestMap
    {
        /// <summary>
        /// CreateDirectory does nothing if the directory already exists, so repeated runs overwrite
        /// the same three files.
        /// </summary>
        public static string Write(string Directory)
        {
            System.IO.Directory.CreateDirectory(Directory);
            WriteFile(Path.Combine(Directory, "zone1.p3d"), MakeZone());
            WriteFile(Path.Combine(Directory, "zone2.p3d"), MakeOtherZone());
            var Terra = Path.Combine(Directory, "terra.p3d");
            WriteFile(Terra, MakeTerra());
            return Terra;
        }

        static void WriteFile(string Path, File File)
        {
            using (var Stream = System.IO.File.Create(Path))
                File.Save(Stream);
        }

        /// <summary>
        /// Builds the terra file: a spatial tree whose bounds, -10 to 110, enclose every
        /// intersection. It also holds a type 5 locator listing the files to load.
        /// </summary>
        static File MakeTerra()
        {
            var File = new File();
            var Tree = P3D.Add(File.RootChunk, Types.Tree, new TreeData { NumChildren = 3, Minimum = new Vector3(-10, -10, -10), Maximum = new Vector3(110, 10, 110) });
            // The first node has two children and splits space at X = 50.
            P3D.Add(P3D.Add(Tree, Types.TreeNode, new TreeNodeData { NumChildren = 2 }), Types.TreeNode2, new TreeNode2Data { SplitAxis = TreeNode2Data.Axes.X, SplitPosition = 50 });
            // The two leaf nodes have no split axis. Their ParentOffset values, -1 and -2, both
            // lead back from index 1 and index 2 to the first node at index 0.
            P3D.Add(P3D.Add(Tree, Types.TreeNode, new TreeNodeData { ParentOffset = -1 }), Types.TreeNode2, new TreeNode2Data { SplitAxis = TreeNode2Data.Axes.None });
            P3D.Add(P3D.Add(Tree, Types.TreeNode, new TreeNodeData { ParentOffset = -2 }), Types.TreeNode2, new TreeNode2Data { SplitAxis = TreeNode2Data.Axes.None });
            // Of the names in this string, only zone1.p3d is written by Write. zone2.p3d is
            // written but not named here.
            P3D.Add(File.RootChunk, Types.Locator, new LocatorData { Name = "zones", Type = 5, Data2 = new LocatorData.Type5Data { DynaLoadData = "zone1.p3d;missing.p3d@music$" } });
            return File;
        }

        /// <summary>
        /// Adds a road and one segment per pair. Segments are named from the road, with an index,
        /// so r1's are r1s0 and r1s1. Each segment gets a shared segment shape placed by its
        /// Transform.
        /// </summary>
        static Chunk Road(Chunk Root, string Name, string Start, string End, params (string Segment, Matrix Transform)[] Segments)
        {
            var Road = P3D.Add(Root, Types.Road, new RoadData { Name = Name, StartIntersection = Start, EndIntersection = End, MaximumCars = 2 });
            for (int i = 0; i < Segments.Length; i++)
                P3D.Add(Road, Types.RoadSegment, new RoadSegmentData { Name = Name + "s" + i, RoadDataSegment = Segments[i].Segment, Transform = Segments[i].Transform, Unknown = Matrix.Identity });
            return Road;
        }

        /// <summary>
        /// Builds the main zone: the four intersections and roads from the summary, then one of
        /// each other feature, each at its own place in the 0 to 100 square.
        /// </summary>
        static File MakeZone()
        {
            var File = new File();
            var Root = File.RootChunk;
            foreach (var (Name, X, Z) in new[] { ("i1", 0, 0), ("i2", 100, 0), ("i3", 100, 100), ("i4", 0, 100) })
                P3D.Add(Root, Types.Intersection, new IntersectionData { Name = Name, Position = new Vector3(X, 0, Z), Radius = 5 });

            // A segment 50 long along X and 4 wide; one 100 long along Z.
            P3D.Add(Root, Types.RoadDataSegment, new RoadDataSegmentData { Name = "x50", Lanes = 1, Position1 = new Vector3(50, 0, 0), Position2 = new Vector3(50, 0, 4), Position3 = new Vector3(0, 0, 4) });
            // The z100 shape runs 100 along Z and is 4 wide, toward negative X.
            P3D.Add(Root, Types.RoadDataSegment, new RoadDataSegmentData { Name = "z100", Lanes = 1, Position1 = new Vector3(0, 0, 100), Position2 = new Vector3(-4, 0, 100), Position3 = new Vector3(-4, 0, 0) });
            // Shifting x50 by Z -2 centres r1 on Z = 0. Its two segments cover X 0 to 50 and 50 to
            // 100.
            Road(Root, "r1", "i1", "i2", ("x50", Matrix.Translation(0, 0, -2)), ("x50", Matrix.Translation(50, 0, -2)));
            // Shifting z100 by X 102 puts r2 between X 98 and 102, centred on X = 100 from Z 0 to
            // 100.
            Road(Root, "r2", "i2", "i3", ("z100", Matrix.Translation(102, 0, 0)));
            // Shifting by Z 98 centres r3 on Z = 100, from i4 at X 0 to i3 at X 100.
            Road(Root, "r3", "i4", "i3", ("x50", Matrix.Translation(0, 0, 98)), ("x50", Matrix.Translation(50, 0, 98)));
            // The half-turn about Y maps (x, z) to (-x, -z) before the translation. For the first
            // segment, X 0 to 50 becomes 100 to 50 and Z 0 to 4 becomes 8 to 4. r4 therefore runs
            // from X 100 to 0 in the opposite direction to r1, centred on Z = 6.
            Road(Root, "r4", "i2", "i1", ("x50", Matrix.RotationY(MathUtil.Pi) * Matrix.Translation(100, 0, 8)), ("x50", Matrix.RotationY(MathUtil.Pi) * Matrix.Translation(50, 0, 8)));

            // An L-shaped path of three points, from (10, 0, 10) to (20, 0, 10) and then to (20,
            // 0, 20).
            P3D.Add(Root, Types.Path, new PathData { Positions = new[] { new Vector3(10, 0, 10), new Vector3(20, 0, 10), new Vector3(20, 0, 20) } });
            // The fence's geometry sits in a Fence2 child: a wall from X 10 to 40 along Z = 30,
            // facing +Z.
            P3D.Add(P3D.Add(Root, Types.Fence, new FenceData()), Types.Fence2, new Fence2Data { Start = new Vector3(10, 0, 30), End = new Vector3(40, 0, 30), Normal = new Vector3(0, 0, 1) });

            // NumTriggerVolumes matches the single TriggerVolume chunk added beneath it.
            var Car = P3D.Add(Root, Types.Locator, new LocatorData { Name = "car1", Type = 3, Data2 = new LocatorData.Type3Data { Rotation = 0 }, Position = new Vector3(30, 0, 60), NumTriggerVolumes = 1 });
            // IsRect 0 marks a sphere, centred by its matrix on the car locator's position.
            P3D.Add(Car, Types.TriggerVolume, new TriggerVolumeData { Name = "sphere1", IsRect = 0, HalfExtents = new Vector3(3), Matrix = Matrix.Translation(30, 0, 60) });
            var Event = P3D.Add(Root, Types.Locator, new LocatorData { Name = "event1", Type = 0, Data2 = new LocatorData.Type0Data { Event = 1 }, Position = new Vector3(70, 0, 60), NumTriggerVolumes = 1 });
            // IsRect 1 marks a box, with half extents 2, 2 and 4 around (70, 0, 60).
            P3D.Add(Event, Types.TriggerVolume, new TriggerVolumeData { Name = "rect1", IsRect = 1, HalfExtents = new Vector3(2, 2, 4), Matrix = Matrix.Translation(70, 0, 60) });

            // A single triangle with one upward normal. Its vertices lie at X 60 to 80 and Z 10 to
            // 30.
            var Intersect = P3D.Add(Root, Types.Intersect, new IntersectData { Indices = new uint[] { 0, 1, 2 }, Positions = new[] { new Vector3(60, 0, 10), new Vector3(80, 0, 10), new Vector3(70, 0, 30) }, Normals = new[] { new Vector3(0, 1, 0) } });
            // The box matches the triangle's extent exactly.
            P3D.Add(Intersect, Types.BBox, new BBoxData { Low = new Vector3(60, 0, 10), High = new Vector3(80, 0, 30) });
            P3D.Add(Intersect, Types.SurfaceTypeList, new SurfaceTypeListData { SurfaceTypes = new byte[] { 1 } });

            var Phys = P3D.Add(Root, Types.StaticPhys, new StaticPhysData { Name = "rock" });
            // The phys object nests as CollisionObject, then CollisionVolume, then
            // CollisionSphere, then CollisionVector.
            var Volume = P3D.Add(P3D.Add(Phys, Types.CollisionObject, new CollisionObjectData { Name = "rock", MaterialName = "" }), Types.CollisionVolume, new CollisionVolumeData { OwnerIndex = -1 });
            // The sphere has radius 2 and one vector child at (20, 0, 80).
            P3D.Add(P3D.Add(Volume, Types.CollisionSphere, new CollisionSphereData { Radius = 2 }), Types.CollisionVector, new CollisionVectorData { Vector = new Vector3(20, 0, 80) });
            return File;
        }

        static File MakeOtherZone()
        {
            var File = new File();
            // The second zone holds only a car locator at (90, 0, 90), with its Type3Data left at
            // default values.
            P3D.Add(File.RootChunk, Types.Locator, new LocatorData { Name = "car2", Type = 3, Data2 = new LocatorData.Type3Data(), Position = new Vector3(90, 0, 90) });
            return File;
        }
    }
}
