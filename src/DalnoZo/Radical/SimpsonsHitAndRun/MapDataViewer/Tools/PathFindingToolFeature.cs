/*
 * Finds and draws a route along the loaded world's roads between two picked points using A*. The
 * mouse handlers set StartPosition and EndPosition, and every change goes through Invalidate into
 * UpdatePath. UpdatePath snaps each point to the nearest road segment, builds the road graph
 * lazily outward from those segments' sides, and searches it. The resulting Path, its horizontal
 * length and the PathChanged event are what Draw and other features read. The four Allow flags
 * decide which edges exist: reverse travel, roads without traffic, nearly reversing turns at
 * intersections, and tracking the cursor without dragging.
 */
using static DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer.World;
using SharpDX;

using System;
using System.Collections.Generic;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer
{
    public class PathFindingToolFeature : IBeginableToolFeature, IBegunToolFeature, IMouseMoveToolFeature, ICameraChangedToolFeature, IDrawableToolFeature
    {
        protected readonly MainWindow MainWindow;

        public bool AllowBackwards;
        public bool AllowNoTraffic;
        public bool AllowUTurns;
        public bool AllowNoDrag;

        public bool Begun
        {
            get
            {
                return DraggingViewport != null;
            }
        }

        private WorldViewport DraggingViewport;
        private Nullable<Vector3> StartPosition;
        private Nullable<Vector3> EndPosition;

        public event EventHandler PathChanged;

        /// <summary>
        /// Cache of graph nodes per road side for the current UpdatePath call. It is cleared at the
        /// start of each call, so links to the previous call's segment nodes do not linger.
        /// </summary>
        private readonly Dictionary<RoadEntity.SegmentEntity.Side, SideNode> SideNodes = new Dictionary<RoadEntity.SegmentEntity.Side, SideNode>();
        private Node StartNode;
        private Node EndNode;
        /// <summary>
        /// Nodes of the found route in reverse order, from the node just before EndNode back to
        /// StartNode; EndNode itself is not in the list. Null when no route was found or the path
        /// was cleared.
        /// </summary>
        private List<Node> Path;

        public PathFindingToolFeature(MainWindow MainWindow, bool AllowBackwards, bool AllowNoTraffic, bool AllowUTurns, bool AllowNoDrag)
        {
            this.MainWindow = MainWindow;
            this.AllowBackwards = AllowBackwards;
            this.AllowNoTraffic = AllowNoTraffic;
            this.AllowUTurns = AllowUTurns;
            this.AllowNoDrag = AllowNoDrag;
        }

        /// <summary>
        /// Returns the cached node for a side, creating it and then recursively creating nodes for
        /// every side reachable through GetNeighbours. The new node is cached before its neighbours
        /// are built, so a cycle in the road network finds the cached node instead of recursing
        /// forever.
        /// </summary>
        private SideNode GetSideNode(RoadEntity.SegmentEntity.Side Side)
        {
            SideNode Result;
            if (!SideNodes.TryGetValue(Side, out Result))
            {
                Result = new SideNode(Side);
                SideNodes.Add(Side, Result);
                foreach (RoadEntity.SegmentEntity.Side Neighbour in GetNeighbours(Side))
                {
                    Result.Neighbours.Add(GetSideNode(Neighbour));
                }
            }
            return Result;
        }

        /// <summary>
        /// Finds the segment of any loaded road closest to Position and returns, in Position2, the
        /// fraction from 0 to 1 along that segment of its closest point. With Y false, heights are
        /// dropped from all vectors, so distance is measured in the horizontal plane. Returns null
        /// and 0 when no world is loaded or no road segments exist.
        /// </summary>
        private RoadEntity.SegmentEntity GetNearestRoadSegment(Vector3 Position, bool Y, out float Position2)
        {
            if (!MainWindow.HasWorld)
            {
                Position2 = 0;
                return null;
            }
            RoadEntity.SegmentEntity Result = null;
            float ResultPosition = 0;
            float ResultDistance2 = 0;
            foreach (Entity Entity in MainWindow.World.LoadedEntities)
            {
                RoadEntity Road = Entity as RoadEntity;
                if (Road != null)
                {
                    foreach (RoadEntity.SegmentEntity AnySegment in Road.SegmentEntities)
                    {
                        Vector3 ToPoint3 = Position - AnySegment.Start.Centre;
                        if (!Y)
                        {
                            ToPoint3.Y = 0;
                        }
                        Vector3 Direction3 = AnySegment.Delta;
                        if (!Y)
                        {
                            Direction3.Y = 0;
                        }
                        // Projection of the point onto the segment as a fraction of its length;
                        // e.g. segment start (0,0,0), delta (10,0,0) and point (4,5,3) with Y
                        // false give ToPoint3 (4,0,3), a dot with (1,0,0) of 4, and 4 / 10 = 0.4.
                        float ThisPosition = Vector3.Dot(ToPoint3, Vector3.Normalize(Direction3)) / Direction3.Length();
                        // Clamping keeps the closest point on the segment itself, so points beyond
                        // either end measure to that end.
                        if (ThisPosition < 0)
                        {
                            ThisPosition = 0;
                        }
                        if (ThisPosition > 1)
                        {
                            ThisPosition = 1;
                        }
                        Vector3 Point = Direction3 * ThisPosition;
                        Vector3 MidPoint = AnySegment.Start.Centre + Point;
                        Vector3 MidPoint3 = MidPoint - Position;
                        if (!Y)
                        {
                            MidPoint3.Y = 0;
                        }
                        // Squared distance is enough for comparison. Continuing the example,
                        // (4,0,0) minus (4,5,3) with Y dropped is (0,0,-3), which gives 9.
                        float MidDistance2 = MidPoint3.LengthSquared();
                        // Strictly less keeps the first segment found on ties.
                        if (Result == null || MidDistance2 < ResultDistance2)
                        {
                            Result = AnySegment;
                            ResultPosition = ThisPosition;
                            ResultDistance2 = MidDistance2;
                        }
                    }
                }
            }
            Position2 = ResultPosition;
            return Result;
        }

        /// <summary>
        /// Creates a node at the closest point on the nearest segment and splices it between the
        /// nodes of that segment's Start and End sides, so the search can enter the graph partway
        /// along a road. Its position uses the full 3D delta, so it lies on the segment even though
        /// the choice of segment ignored height.
        /// </summary>
        private SegmentNode GetNearestNode(Vector3 Position)
        {
            float Position2;
            RoadEntity.SegmentEntity Half = GetNearestRoadSegment(Position, false, out Position2);
            if (Half == null)
            {
                return null;
            }
            SegmentNode Result = new SegmentNode(Half, Half.Start.Centre + (Half.Delta * Position2));
            SideNode Start = GetSideNode(Half.Start);
            SideNode End = GetSideNode(Half.End);
            Start.Neighbours.Add(Result);
            Result.Neighbours.Add(End);
            // Forward links run from the Start side to this node to the End side; AllowBackwards
            // adds the reverse links as well.
            if (AllowBackwards)
            {
                Result.Neighbours.Add(Start);
                End.Neighbours.Add(Result);
            }
            return Result;
        }

        /// <summary>
        /// Walks CameFrom from Current back to the search start. Current itself is not added, so
        /// the list begins with its predecessor and ends with the start node.
        /// </summary>
        private static List<Node> ReconstructPath(Dictionary<Node, Node> CameFrom, Node Current)
        {
            List<Node> Result = new List<Node>();
            while (true)
            {
                if (!CameFrom.TryGetValue(Current, out Current))
                {
                    break;
                }
                Result.Add(Current);
            }
            return Result;
        }

        /// <summary>
        /// Straight-line distance, equal to the edge cost between directly linked nodes, so it
        /// never overestimates the remaining cost.
        /// </summary>
        private float HeuristicCostEstimate(Node Node1, Node Node2)
        {
            return (Node2.Position - Node1.Position).Length();
        }

        private float DistanceBetween(Node Node1, Node Node2)
        {
            return (Node2.Position - Node1.Position).Length();
        }

        /// <summary>
        /// Yields the sides reachable from Side in one step. With AllowBackwards these are the
        /// other side of the same segment, every connection, and every other side of its
        /// intersection, with no traffic or turn filter. Otherwise a side for which IsEnd is true
        /// leads to its connections and to intersection sides that are not ends, and any other side
        /// leads only to its own segment's End.
        /// </summary>
        private IEnumerable<RoadEntity.SegmentEntity.Side> GetNeighbours(RoadEntity.SegmentEntity.Side Side)
        {
            if (AllowBackwards)
            {
                if (!AllowNoTraffic)
                {
                    System.Diagnostics.Debugger.Break();
                }
                if (!AllowUTurns)
                {
                    System.Diagnostics.Debugger.Break();
                }
                yield return Side.GetOtherSide();
                foreach (RoadEntity.SegmentEntity.Side Connection in Side.Connections)
                {
                    yield return Connection;
                }
                if (Side.Intersection != null)
                {
                    foreach (RoadEntity.SegmentEntity.Side Intersection in Side.Intersection.Sides)
                    {
                        if (Intersection == Side)
                        {
                            continue;
                        }
                        yield return Intersection;
                    }
                }
            }
            else if (Side.IsEnd())
            {
                foreach (RoadEntity.SegmentEntity.Side Connection in Side.Connections)
                {
                    // Roads whose chunk allows fewer than one car are skipped unless
                    // AllowNoTraffic is set.
                    if (!AllowNoTraffic && Connection.Segment.RoadEntity.Chunk.Data.MaximumCars < 1)
                    {
                        continue;
                    }
                    yield return Connection;
                }
                if (Side.Intersection != null)
                {
                    foreach (RoadEntity.SegmentEntity.Side Intersection in Side.Intersection.Sides)
                    {
                        if (Intersection == Side || Intersection.IsEnd() || (!AllowNoTraffic && Intersection.Segment.RoadEntity.Chunk.Data.MaximumCars < 1))
                        {
                            continue;
                        }
                        if (!AllowUTurns)
                        {
                            // Dot of the two segment directions; a value within 0.05 of -1 is
                            // treated as a U-turn and skipped.
                            float Angle = Vector3.Dot(Side.Segment.Direction, Intersection.Segment.Direction);
                            if (MathUtil.WithinEpsilon(Angle, -1, 0.05f))
                            {
                                continue;
                            }
                        }
                        yield return Intersection;
                    }
                }
            }
            else
            {
                // Without backwards travel, a side that is not an end only continues to the End of
                // its own segment.
                yield return Side.Segment.End;
            }
        }

        /// <summary>
        /// Missing entries count as infinite, which A* needs for nodes not yet reached.
        /// </summary>
        private static float GetScore(Dictionary<Node, float> Scores, Node Node)
        {
            float Result;
            if (!Scores.TryGetValue(Node, out Result))
            {
                return float.PositiveInfinity;
            }
            return Result;
        }

        /// <summary>
        /// Linear scan of the open set. It returns null when the set is empty, which ends the A*
        /// loop.
        /// </summary>
        private static Node GetNodeWithLowestScore(HashSet<Node> Nodes, Dictionary<Node, float> Scores)
        {
            Node Result = null;
            float ResultValue = 0;
            foreach (Node Node in Nodes)
            {
                float Value = GetScore(Scores, Node);
                if (Result == null || Value < ResultValue)
                {
                    Result = Node;
                    ResultValue = Value;
                }
            }
            return Result;
        }

        /// <summary>
        /// A* from Start to Goal over the Neighbours links. Returns the reversed route from
        /// ReconstructPath, or null when either node is null or Goal cannot be reached.
        /// </summary>
        private List<Node> AStar(Node Start, Node Goal)
        {
            if (Start == null || Goal == null)
            {
                return null;
            }
            // The set of nodes already evaluated
            HashSet<Node> ClosedSet = new HashSet<Node>();
            // The set of tentative nodes to be evaluated, initially containing the start node
            HashSet<Node> OpenSet = new HashSet<Node>() { Start };
            // The map of navigated nodes.
            Dictionary<Node, Node> CameFrom = new Dictionary<Node, Node>();
            // Cost from start along best known path.
            Dictionary<Node, float> GScore = new Dictionary<Node, float>() { { Start, 0 } };
            // Estimated total cost from start to goal through y.
            Dictionary<Node, float> FScore = new Dictionary<Node, float>() { { Start, HeuristicCostEstimate(Start, Goal) } };
            while (true)
            {
                Node Current = GetNodeWithLowestScore(OpenSet, FScore);
                if (Current == null)
                {
                    break;
                }
                if (Current == Goal)
                {
                    return ReconstructPath(CameFrom, Current);
                }
                OpenSet.Remove(Current);
                ClosedSet.Add(Current);
                foreach (Node Neighbour in Current.Neighbours)
                {
                    if (ClosedSet.Contains(Neighbour))
                    {
                        continue; // Ignore the Neighbour which is already evaluated.
                    }
                    float TentativeGScore = GetScore(GScore, Current) + DistanceBetween(Current, Neighbour);
                    // A newly seen neighbour is always recorded; one already open is updated only
                    // if this route is strictly cheaper.
                    if (!OpenSet.Contains(Neighbour))
                    {
                        OpenSet.Add(Neighbour);
                    }
                    else if (TentativeGScore >= GetScore(GScore, Neighbour))
                    {
                        continue;
                    }
                    CameFrom[Neighbour] = Current;
                    GScore[Neighbour] = TentativeGScore;
                    FScore[Neighbour] = GetScore(GScore, Neighbour) + HeuristicCostEstimate(Neighbour, Goal);
                }
            }
            return null;
        }

        public bool HasPath
        {
            get
            {
                return Path != null;
            }
        }
        public float PathLength { get; private set; }

        /// <summary>
        /// Rebuilds the route from StartPosition, which must have a value; Invalidate checks this.
        /// With no EndPosition, Path holds just StartNode and the snapped road point, so the line
        /// from the cursor to the nearest road is shown. Otherwise A* runs from a node at
        /// StartPosition to a node at EndPosition through the road graph.
        /// </summary>
        private void UpdatePath()
        {
            SideNodes.Clear();
            SegmentNode StartNode1 = GetNearestNode(StartPosition.Value);
            SegmentNode EndNode1 = EndPosition.HasValue ? GetNearestNode(EndPosition.Value) : null;
            if (StartNode1 != null)
            {
                // When both points snap to the same segment, a direct link from start to end is
                // added if the road has traffic or AllowNoTraffic is set. With AllowBackwards the
                // link is always added; otherwise only when the end lies ahead along the segment's
                // direction (dot product zero or more).
                if (EndNode1 != null && StartNode1.Segment == EndNode1.Segment)
                {
                    if (AllowNoTraffic || StartNode1.Segment.RoadEntity.Chunk.Data.MaximumCars > 0)
                    {
                        if (AllowBackwards)
                        {
                            StartNode1.Neighbours.Add(EndNode1);
                        }
                        else
                        {
                            Vector3 Direction = EndNode1.Position - StartNode1.Position;
                            if (Vector3.Dot(Direction, StartNode1.Segment.Direction) >= 0)
                            {
                                StartNode1.Neighbours.Add(EndNode1);
                            }
                        }
                    }
                }
                // The exact picked positions become the first and last nodes, so the route starts
                // and ends at the cursor points, off the road.
                this.StartNode = new PositionNode(StartPosition.Value);
                this.StartNode.Neighbours.Add(StartNode1);
            }
            else
            {
                this.StartNode = null;
            }
            if (EndNode1 != null)
            {
                this.EndNode = new PositionNode(EndPosition.Value);
                EndNode1.Neighbours.Add(EndNode);
            }
            else
            {
                this.EndNode = null;
            }
            // If StartNode is null while EndNode exists, AStar returns null and HasPath becomes
            // false.
            if (EndNode != null)
            {
                Path = AStar(this.StartNode, EndNode);
            }
            else
            {
                Path = new List<Node>();
                if (this.StartNode != null)
                {
                    Path.Add(this.StartNode);
                }
                if (StartNode1 != null)
                {
                    Path.Add(StartNode1);
                }
            }
            // Sums horizontal distances (Y zeroed) along the route. Index -1 stands for the step
            // from EndNode to Path[0], since ReconstructPath leaves EndNode out; without an
            // EndNode that step is skipped. E.g. EndNode (0,5,0) and Path [(3,0,4), (3,9,10)] give
            // 5 + 6 = 11.
            PathLength = 0;
            if (Path != null)
            {
                for (int i = -1; i < Path.Count - 1; i++)
                {
                    if (i == -1 && EndNode == null)
                    {
                        continue;
                    }
                    Node Item1 = i < 0 ? EndNode : Path[i];
                    Node Item2 = Path[i + 1];
                    Vector3 Delta = Item2.Position - Item1.Position;
                    Delta.Y = 0;
                    float Distance = Delta.Length();
                    PathLength += Distance;
                }
            }
            MainWindow.renderPanel1.Invalidate();
            PathChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Acts only when a path exists, so repeated calls do not repaint or raise PathChanged
        /// again.
        /// </summary>
        public void ClearPath()
        {
            if (Path == null)
            {
                return;
            }
            Path = null;
            MainWindow.renderPanel1.Invalidate();
            PathChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Entry point for every position change: recomputes the route when a start is set, and
        /// otherwise drops it.
        /// </summary>
        public void Invalidate()
        {
            if (StartPosition != null)
            {
                UpdatePath();
            }
            else
            {
                ClearPath();
            }
        }

        /// <summary>
        /// Starting a drag fixes StartPosition at the cursor. EndPosition starts equal to it, so
        /// the first search already has both points.
        /// </summary>
        public bool OnBegin()
        {
            if (MainWindow.CursorWorldViewport == null)
            {
                return false;
            }
            if (!MainWindow.HasWorld)
            {
                return false;
            }
            DraggingViewport = MainWindow.CursorWorldViewport;
            StartPosition = DraggingViewport.ActiveCamera.ScreenToWorld(DraggingViewport.CursorPosition.Value);
            EndPosition = StartPosition;
            Invalidate();
            return true;
        }

        /// <summary>
        /// With AllowNoDrag the dropped end becomes the new start, so the route shows from there
        /// until the next mouse move replaces it. Without AllowNoDrag the start is cleared and the
        /// path goes away. Cancel makes no difference.
        /// </summary>
        public void OnEnd(bool Cancel)
        {
            DraggingViewport = null;
            if (AllowNoDrag)
            {
                if (EndPosition.HasValue)
                {
                    StartPosition = EndPosition;
                }
            }
            else
            {
                StartPosition = null;
            }
            EndPosition = null;
            Invalidate();
        }

        /// <summary>
        /// While dragging, the cursor moves the end. While idle with AllowNoDrag and a loaded
        /// world, the cursor moves the start, so the line to the nearest road follows it. In every
        /// other case, including when the cursor is outside all viewports, the start is cleared and
        /// the path removed.
        /// </summary>
        public void OnMouseMove()
        {
            if (MainWindow.CursorWorldViewport != null && (DraggingViewport != null || (AllowNoDrag && MainWindow.HasWorld)))
            {
                if (DraggingViewport != null)
                {
                    EndPosition = DraggingViewport.ActiveCamera.ScreenToWorld(DraggingViewport.CursorPosition.Value);
                }
                else
                {
                    StartPosition = MainWindow.CursorCamera.ScreenToWorld(MainWindow.CursorViewportCursorPosition.Value);
                }
            }
            else
            {
                StartPosition = null;
            }
            Invalidate();
        }

        public void OnCameraChanged(WorldViewport Viewport)
        {
            if (DraggingViewport != Viewport)
            {
                return;
            }
            OnEnd(true);
        }

        /// <summary>
        /// Graph vertex; its edges are the directed Neighbours links, and the cost of each edge is
        /// the distance between the two positions.
        /// </summary>
        abstract private class Node
        {
            public List<Node> Neighbours = new List<Node>();

            public abstract Vector3 Position { get; }
        }

        /// <summary>
        /// Vertex for one side of a road segment, placed at the side's centre and shared through
        /// SideNodes.
        /// </summary>
        private class SideNode : Node
        {
            public readonly RoadEntity.SegmentEntity.Side Side;

            public override Vector3 Position
            {
                get
                {
                    return Side.Centre;
                }
            }

            public SideNode(RoadEntity.SegmentEntity.Side Side)
            {
                this.Side = Side;
            }
        }

        /// <summary>
        /// Vertex at the snapped point on a segment, created anew on each UpdatePath call.
        /// </summary>
        private class SegmentNode : Node
        {
            public readonly RoadEntity.SegmentEntity Segment;

            public override Vector3 Position { get; }

            public SegmentNode(RoadEntity.SegmentEntity Segment, Vector3 Position)
            {
                this.Segment = Segment;
                this.Position = Position;
            }
        }

        /// <summary>
        /// Vertex at a raw picked position, joined to the road graph only through one SegmentNode.
        /// </summary>
        private class PositionNode : Node
        {
            public override Vector3 Position { get; }

            public PositionNode(Vector3 Position)
            {
                this.Position = Position;
            }
        }

        /// <summary>
        /// Draws only in the viewport under the cursor. Walks Path from its last entry towards
        /// index 0, drawing a line from each node to the one before it and finally from index 0 to
        /// EndNode. Without an EndNode that final line is skipped, leaving only the line from the
        /// cursor to the road.
        /// </summary>
        public void Draw(WorldViewport Viewport)
        {
            if (MainWindow.CursorViewport != Viewport)
            {
                return;
            }
            if (Path == null)
            {
                return;
            }
            Color MeasureColour = MainWindow.ActiveTheme.MeasureToolFeatureColour;
            for (int i = Path.Count; i > 0;)
            {
                i--;
                if (i < 1 && EndNode == null)
                {
                    break;
                }
                Node Node1 = Path[i];
                Node Node2 = i > 0 ? Path[i - 1] : EndNode;
                RendererUtility.DrawLine(Node1.Position, Node2.Position, MeasureColour, MeasureColour);
            }
        }

        public void DrawSprite(WorldViewport Viewport)
        {
        }
    }
}
