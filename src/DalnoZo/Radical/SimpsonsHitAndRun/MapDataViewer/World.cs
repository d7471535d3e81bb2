/*
 * Builds a viewable model of map data from parsed chunk files and draws it with SharpDX. LoadFile
 * walks the root chunk's children, and LoadChunk turns each recognised chunk type into an Entity
 * subclass. AddEntity appends each one to LoadedEntities and calls OnAdd, which files it into a
 * node of the spatial tree held in TreeEntity2 through GetNode. Load order matters: entities added
 * while no tree is loaded get no node, and roads need their intersections and road data segments
 * already registered by name in the two dictionaries. View culls ActiveEntities and
 * SpriteActiveEntities against a camera and draws what is left, and Entity.Draw and DrawSprite
 * feed the statistics counters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using static DalnoZo.Radical.Pure3D;
using static DalnoZo.Radical.Pure3D.Chunk;
using static DalnoZo.Radical.Pure3D.Chunk.TheSimpsonsHitAndRun;
using SharpDX;
using SharpDX.Direct3D9;
using Vector3 = SharpDX.Vector3;
using BoundingBox = SharpDX.BoundingBox;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer
{
	public class World : IDisposable
	{
		/// <summary>
		/// Set by AddTree each time a tree chunk loads, so with several trees only the latest one
		/// receives entities added afterwards. Entity.OnAdd reads it to choose a node, and both
		/// Unload overloads clear it.
		/// </summary>
		public World.TreeEntity TreeEntity2
		{
			get;private set;
		}

		/// <summary>
		/// Read through MainWindow on every access, so a theme change is seen at the next draw; the
		/// cached meshes compare their stored theme against this value to know when to rebuild.
		/// </summary>
		private Theme Theme
		{
			get
			{
				return MainWindow.ActiveTheme;
			}
		}

		/// <summary>
		/// Draw and DrawSprite raise the plain counters on every call, including calls that end up
		/// culled. The OnScreen counters rise only for calls that pass culling or skip it.
		/// ResetStatistics sets all four back to zero.
		/// </summary>
		public long EntitiesDrawn,
			EntitiesDrawnOnScreen,
			EntitySpritesDrawn,
			EntitySpritesDrawnOnScreen;

		public World(MainWindow MainWindow)
		{
			this.MainWindow = MainWindow;
		}

		private readonly MainWindow MainWindow;

		public void ResetStatistics()
		{
			EntitiesDrawn =
				EntitiesDrawnOnScreen =
				EntitySpritesDrawn =
				EntitySpritesDrawnOnScreen =
				0L;
		}

		/// <summary>
		/// Keyed by the segment data's name and read by RoadEntity.SegmentEntity constructors, so
		/// these chunks must be loaded before any road that names them. Neither Unload overload
		/// touches this dictionary; only ClearDictionaries empties it.
		/// </summary>
		private readonly Dictionary<string, Chunk<RoadDataSegmentData>> RoadDataSegmentChunks = new Dictionary<string, Chunk<RoadDataSegmentData>>();
		/// <summary>
		/// Keyed by intersection name and read by RoadEntity constructors to resolve start and end
		/// intersections. Only the first intersection loaded under a given name is kept.
		/// </summary>
		private readonly Dictionary<string, World.IntersectionEntity> IntersectionEntities = new Dictionary<string, World.IntersectionEntity>();

		/// <summary>
		/// Holds entities added through AddEntity in insertion order, including trigger volumes and
		/// instance entities created by their owners. Road segments, path segments and billboard
		/// quads are held only by their parent entities.
		/// </summary>
		public readonly List<World.Entity> LoadedEntities = new List<World.Entity>();
		/// <summary>
		/// Candidate lists that View.UpdateOnScreenEntities culls, the first for shape drawing and
		/// the second for text sprites.
		/// </summary>
		public readonly List<World.Entity> ActiveEntities = new List<World.Entity>();
		public readonly List<World.Entity> SpriteActiveEntities = new List<World.Entity>();

		/// <summary>
		/// The entity goes into the list before OnAdd runs. For a ChunkInstanceEntity, OnAdd calls
		/// back into AddEntity for each instance, so those instances land in the list right after
		/// their owner.
		/// </summary>
		private void AddEntity(World.Entity Entity)
		{
			LoadedEntities.Add(Entity);
			Entity.OnAdd();
		}

		/// <summary>
		/// Each loader casts the untyped chunk to the payload type it expects; a mismatched payload
		/// throws InvalidCastException, which LoadFile catches and reports.
		/// </summary>
		private void LoadLocator(Chunk Chunk, File File)
		{
			AddEntity(new World.LocatorEntity(this, File, (Chunk<LocatorData>)Chunk));
		}

		/// <summary>
		/// TreeEntity2 is set before AddEntity so entities loaded after this call can find nodes.
		/// The tree itself does not override GoesInTree, so its own OnAdd returns at once.
		/// </summary>
		private void AddTree(World.TreeEntity TreeEntity)
		{
			TreeEntity2 = TreeEntity;

			AddEntity(TreeEntity);
		}

		private void LoadTree(Chunk Chunk, File File)
		{
			AddTree(new World.TreeEntity(this, File, (Chunk<TreeData>)Chunk));
		}

		private void LoadFence(Chunk Chunk, File File)
		{
			AddEntity(new World.FenceEntity(this, File, (Chunk<FenceData>)Chunk));
		}

		/// <summary>
		/// The entity is built before the name check. A later intersection with a name already
		/// present is dropped and never reaches LoadedEntities.
		/// </summary>
		private void LoadIntersection(Chunk Chunk, File File)
		{
			World.IntersectionEntity IntersectionEntity = new World.IntersectionEntity(this, File, (Chunk<IntersectionData>)Chunk);

			if(!IntersectionEntities.ContainsKey(IntersectionEntity.Name))
			{
				AddEntity(IntersectionEntity);

				IntersectionEntities.Add(IntersectionEntity.Name, IntersectionEntity);
			}
		}

		/// <summary>
		/// Stores the chunk for later lookup without creating an entity. Dictionary.Add throws
		/// ArgumentException on a repeated name, and LoadFile reports it like any other bad chunk.
		/// </summary>
		private void LoadRoadDataSegment(Chunk Chunk)
		{
			Chunk<RoadDataSegmentData> Chunk2 = (Chunk<RoadDataSegmentData>)Chunk;

			RoadDataSegmentChunks.Add(Chunk2.Data.Name, Chunk2);
		}

		private void LoadRoad(Chunk Chunk, File File)
		{
			AddEntity(new World.RoadEntity(this, File, (Chunk<RoadData>)Chunk));
		}

		private void LoadPath(Chunk Chunk, File File)
		{
			AddEntity(new World.PathEntity(this, File, (Chunk<PathData>)Chunk));
		}

		private void LoadStaticEntity(Chunk Chunk, File File)
		{
			AddEntity(new World.StaticEntity(this, File, (Chunk<StaticEntityData>)Chunk));
		}

		private void LoadStaticPhys(Chunk Chunk, File File)
		{
			AddEntity(new World.StaticPhysEntity(this, File, (Chunk<StaticPhysData>)Chunk));
		}

		private void LoadDynaPhys(Chunk Chunk, File File)
		{
		}

		private void LoadIntersect(Chunk Chunk, File File)
		{
			AddEntity(new World.IntersectEntity(this, File, (Chunk<IntersectData>)Chunk));
		}

		private void LoadAnimColl(Chunk Chunk, File File)
		{
		}

		private void LoadInstStatEntity(Chunk Chunk, File File)
		{
			AddEntity(new World.InstStatEntity(this, File, (Chunk<InstStatEntityData>)Chunk));
		}

		private void LoadInstStatPhys(Chunk Chunk, File File)
		{
			AddEntity(new World.InstStatPhysEntity(this, File, (Chunk<InstStatPhysData>)Chunk));
		}

		private void LoadAnim(Chunk Chunk, File File)
		{
		}

		private void LoadAnimDynaPhys(Chunk Chunk, File File)
		{
		}

		private void LoadOldBillboardQuadGroup(Chunk Chunk, File File)
		{
			AddEntity(new World.OldBillboardQuadGroupEntity(this, File, (Chunk<OldBillboardQuadGroupData>)Chunk));
		}

		/// <summary>
		/// Dispatches on chunk type; types with no case here are skipped without any message.
		/// </summary>
		private void LoadChunk(Chunk Chunk, File File)
		{
			switch(Chunk.Type)
			{
			case Chunk.Types.Locator:
				{
					LoadLocator(Chunk, File);
				}
				break;
			case Chunk.Types.Tree:
				{
					LoadTree(Chunk, File);
				}
				break;
			case Chunk.Types.Fence:
				{
					LoadFence(Chunk, File);
				}
				break;
			case Chunk.Types.Intersection:
				{
					LoadIntersection(Chunk, File);
				}
				break;
			case Chunk.Types.RoadDataSegment:
				{
					LoadRoadDataSegment(Chunk);
				}
				break;
			case Chunk.Types.Road:
				{
					LoadRoad(Chunk, File);
				}
				break;
			case Chunk.Types.Path:
				{
					LoadPath(Chunk, File);
				}
				break;
			case Chunk.Types.Anim:
				{
					LoadAnim(Chunk, File);
				}
				break;
			case Chunk.Types.AnimDynaPhys:
				{
					LoadAnimDynaPhys(Chunk, File);
				}
				break;
			case Chunk.Types.StaticEntity:
				{
					LoadStaticEntity(Chunk, File);
				}
				break;
			case Chunk.Types.StaticPhys:
				{
					LoadStaticPhys(Chunk, File);
				}
				break;
			case Chunk.Types.Intersect:
				{
					LoadIntersect(Chunk, File);
				}
				break;
			case Chunk.Types.AnimColl:
				{
					LoadAnimColl(Chunk, File);
				}
				break;
			case Chunk.Types.DynaPhys:
				{
					LoadDynaPhys(Chunk, File);
				}
				break;
			case Chunk.Types.InstStatPhys:
				{
					LoadInstStatPhys(Chunk, File);
				}
				break;
			case Chunk.Types.InstStatEntity:
				{
					LoadInstStatEntity(Chunk, File);
				}
				break;
			case Chunk.Types.OldBillboardQuadGroup:
				{
					LoadOldBillboardQuadGroup(Chunk, File);
				}
				break;
			}
		}

		/// <summary>
		/// Loads one file's top-level chunks in file order, so a road chunk can only use
		/// intersections and segment data that appear earlier in this file or in a file loaded
		/// before it.
		/// </summary>
		public void LoadFile(File File)
		{
			foreach(Chunk Chunk in File.File2.RootChunk.Children)
			{
				// Each chunk is wrapped separately, so one failing chunk does not stop the chunks
				// after it unless the user chooses Cancel.
				try
				{
					LoadChunk(Chunk, File);
				}
				catch(Exception Exception)
				{
					// IndexOf searches the child list again only to give the user a position for
					// the failing chunk in the message.
					int Index = File.File2.RootChunk.Children.IndexOf(Chunk);

					string MessageText = "The file \"" + File.ToString() + "\" contains an invalid chunk (" + Chunk.ToString() + ") at index " + Index.ToString() + ".\n\n" + Exception.ToString();

					// OK moves on to the next chunk; Cancel stops the rest of this file. Entities
					// already loaded from the file stay loaded either way.
					if(MessageBox.Show(MainWindow, MessageText, MainWindow.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Disposes every entity that implements IDisposable, which frees the cached meshes of
		/// IntersectEntity and TreeEntity, then drops the tree reference and empties the list. The
		/// name dictionaries are left for ClearDictionaries.
		/// </summary>
		public void Unload()
		{
			foreach(World.Entity Entity in LoadedEntities)
			{
				IDisposable Disposable = Entity as IDisposable;

				if(Disposable != null)
				{
					Disposable.Dispose();
				}
			}

			TreeEntity2 = null;

			LoadedEntities.Clear();
		}

		/// <summary>
		/// Removes only the entities that came from the given file, disposing them and taking them
		/// out of their tree nodes. The tree reference is cleared first when that file supplied it.
		/// </summary>
		public void Unload(File File)
		{
			if(TreeEntity2 != null && TreeEntity2.File == File)
			{
				TreeEntity2 = null;
			}

			int i = 0;

			// The index advances only when nothing was removed, because RemoveAt shifts later
			// items down. With entities [a(F), b(F), c(G)] and File F, i stays 0 for two removals
			// and then steps past c.
			while(i < LoadedEntities.Count)
			{
				World.Entity Entity = LoadedEntities[i];

				if(Entity.File == File)
				{
					IDisposable Disposable = Entity as IDisposable;

					if(Disposable != null)
					{
						Disposable.Dispose();
					}

					// Runs after Dispose so the entity leaves its tree node's list; entities
					// without a node return from OnRemove without doing anything.
					Entity.OnRemove();

					LoadedEntities.RemoveAt(i);

					continue;
				}

				i++;
			}
		}

		/// <summary>
		/// Empties both name lookups, so roads loaded afterwards cannot resolve names registered
		/// before this call.
		/// </summary>
		public void ClearDictionaries()
		{
			RoadDataSegmentChunks.Clear();
			IntersectionEntities.Clear();
		}

		#region IDisposable Support
		private bool disposedValue = false;

		/// <summary>
		/// The flag makes repeated Dispose calls do nothing. Unload runs only on the disposing
		/// path.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if(!disposedValue)
			{
				if(disposing)
				{
					Unload();
				}

				disposedValue = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}
		#endregion

		/// <summary>
		/// Wraps a chunk whose single mesh is placed many times. Its local-space box comes from the
		/// mesh's BBox child, and each placement becomes a separate Instance entity that goes into
		/// the tree.
		/// </summary>
		public class InstStatPhysEntity : World.ChunkInstanceEntity<InstStatPhysData>
		{
			public InstStatPhysEntity(World World, File File, Chunk<InstStatPhysData> Chunk) : base(World, File, Chunk)
			{
				MeshChunk = (Chunk<MeshData>)Pure3D.Utility.FindChunk(Chunk, Pure3D.Chunk.Types.Mesh);
				BBoxChunk = (Chunk<BBoxData>)Pure3D.Utility.FindChunk(MeshChunk, Pure3D.Chunk.Types.BBox);

				// This box is in the mesh's own space and shared by every Instance, which moves it
				// into world space with its own transform.
				BoundingBox = new BoundingBox(BBoxChunk.Data.Low, BBoxChunk.Data.High);
			}

			public override string ToString()
			{
				return Chunk.Data.Name;
			}

			protected override World.ChunkInstanceEntity<InstStatPhysData>.Instance CreateInstance(Chunk<OldScenegraphTransformData> Chunk)
			{
				return new Instance(this, Chunk);
			}

			private readonly Chunk<MeshData> MeshChunk;
			private readonly Chunk<BBoxData> BBoxChunk;

			private readonly BoundingBox BoundingBox;

			private class Instance : World.ChunkInstanceEntity<InstStatPhysData>.Instance
			{
				public Instance(World.ChunkInstanceEntity<InstStatPhysData> ChunkInstanceEntity, Chunk<OldScenegraphTransformData> Chunk) : base(ChunkInstanceEntity, Chunk)
				{
					// Only the two stored corners are transformed by the instance matrix; the
					// sphere is then fitted around the resulting box.
					BoundingBox = new BoundingBox(Vector3.TransformCoordinate(InstStatPhysEntity.BoundingBox.Minimum, Chunk.Data.Transform), Vector3.TransformCoordinate(InstStatPhysEntity.BoundingBox.Maximum, Chunk.Data.Transform));
					BoundingSphere = SharpDX.BoundingSphere.FromBox(BoundingBox);
				}

				private World.InstStatPhysEntity InstStatPhysEntity
				{
					get
					{
						return (World.InstStatPhysEntity)ChunkInstanceEntity;
					}
				}

				public override string ToString()
				{
					return Chunk.Data.Name;
				}

				/// <summary>
				/// Instances of this type are listed under the node's StaticPhysEntities, beside
				/// StaticPhysEntity objects.
				/// </summary>
				protected override void OnAddInternal()
				{
					Node.StaticPhysEntities.Add(this);
				}

				protected override void OnRemoveInternal()
				{
					Node.StaticPhysEntities.Remove(this);
				}

				protected override bool GoesInTree
				{
					get
					{
						return true;
					}
				}

				public override BoundingSphere? GetBoundingSphere()
				{
					return BoundingSphere;
				}

				public override BoundingBox? GetBoundingBox()
				{
					return BoundingBox;
				}

				private readonly BoundingBox BoundingBox;
				private readonly BoundingSphere BoundingSphere;
			}
		}

		/// <summary>
		/// Same structure as InstStatPhysEntity, except that its instances are listed under the
		/// node's StaticEntities.
		/// </summary>
		public class InstStatEntity : World.ChunkInstanceEntity<InstStatEntityData>
		{
			public InstStatEntity(World World, File File, Chunk<InstStatEntityData> Chunk) : base(World, File, Chunk)
			{
				MeshChunk = (Chunk<MeshData>)Pure3D.Utility.FindChunk(Chunk, Pure3D.Chunk.Types.Mesh);
				BBoxChunk = (Chunk<BBoxData>)Pure3D.Utility.FindChunk(MeshChunk, Pure3D.Chunk.Types.BBox);

				BoundingBox = new BoundingBox(BBoxChunk.Data.Low, BBoxChunk.Data.High);
			}

			public override string ToString()
			{
				return Chunk.Data.Name;
			}

			protected override World.ChunkInstanceEntity<InstStatEntityData>.Instance CreateInstance(Chunk<OldScenegraphTransformData> Chunk)
			{
				return new Instance(this, Chunk);
			}

			private readonly Chunk<MeshData> MeshChunk;
			private readonly Chunk<BBoxData> BBoxChunk;

			private readonly BoundingBox BoundingBox;

			private class Instance : World.ChunkInstanceEntity<InstStatEntityData>.Instance
			{
				public Instance(World.ChunkInstanceEntity<InstStatEntityData> ChunkInstanceEntity, Chunk<OldScenegraphTransformData> Chunk) : base(ChunkInstanceEntity, Chunk)
				{
					// The owner's BoundingBox is already set here, because instances are created
					// in OnAdd, after the owner's constructor has finished.
					BoundingBox = new BoundingBox(Vector3.TransformCoordinate(InstStatEntity.BoundingBox.Minimum, Chunk.Data.Transform), Vector3.TransformCoordinate(InstStatEntity.BoundingBox.Maximum, Chunk.Data.Transform));
					BoundingSphere = SharpDX.BoundingSphere.FromBox(BoundingBox);
				}

				private World.InstStatEntity InstStatEntity
				{
					get
					{
						return (World.InstStatEntity)ChunkInstanceEntity;
					}
				}

				public override string ToString()
				{
					return Chunk.Data.Name;
				}

				/// <summary>
				/// Shares the node's StaticEntities list with StaticEntity and
				/// OldBillboardQuadGroupEntity.
				/// </summary>
				protected override void OnAddInternal()
				{
					Node.StaticEntities.Add(this);
				}

				protected override void OnRemoveInternal()
				{
					Node.StaticEntities.Remove(this);
				}

				protected override bool GoesInTree
				{
					get
					{
						return true;
					}
				}

				public override BoundingSphere? GetBoundingSphere()
				{
					return BoundingSphere;
				}

				public override BoundingBox? GetBoundingBox()
				{
					return BoundingBox;
				}

				private readonly BoundingBox BoundingBox;
				private readonly BoundingSphere BoundingSphere;
			}
		}

		/// <summary>
		/// Groups billboard quads into one tree entity whose bounds are the union of all its quads'
		/// bounds.
		/// </summary>
		public class OldBillboardQuadGroupEntity : World.ChunkEntity<OldBillboardQuadGroupData>
		{
			private readonly List<QuadEntity> QuadEntities = new List<QuadEntity>();

			public OldBillboardQuadGroupEntity(World World, File File, Chunk<OldBillboardQuadGroupData> Chunk) : base(World, File, Chunk)
			{
				// Quads are kept only in this group's list; they never pass through
				// World.AddEntity, so they have no tree node of their own.
				foreach(Chunk OldBillboardQuadChunk in Pure3D.Utility.FindChunks(Chunk, Pure3D.Chunk.Types.OldBillboardQuad))
				{
					AddQuadEntity(new QuadEntity(this.World, File, (Chunk<OldBillboardQuadData>)OldBillboardQuadChunk));
				}

				// A group with no quad children throws ArgumentOutOfRangeException here, and
				// LoadFile reports the chunk as invalid.
				BoundingSphere = QuadEntities[0].BoundingSphere;
				BoundingBox = QuadEntities[0].BoundingBox;

				for(int i = 1;i < QuadEntities.Count;i++)
				{
					// Each step widens the running sphere and box to include the next quad, so
					// after the loop both enclose every quad.
					BoundingSphere = BoundingSphere.Merge(BoundingSphere, QuadEntities[i].BoundingSphere);
					BoundingBox = BoundingBox.Merge(BoundingBox, QuadEntities[i].BoundingBox);
				}
			}

			public override string ToString()
			{
				return Chunk.Data.Name;
			}

			private void AddQuadEntity(OldBillboardQuadGroupEntity.QuadEntity QuadEntity)
			{
				QuadEntities.Add(QuadEntity);
			}

			protected override void OnAddInternal()
			{
				Node.StaticEntities.Add(this);
			}

			protected override void OnRemoveInternal()
			{
				Node.StaticEntities.Remove(this);
			}

			protected override bool GoesInTree
			{
				get
				{
					return true;
				}
			}

			public override BoundingSphere? GetBoundingSphere()
			{
				return BoundingSphere;
			}

			public override BoundingBox? GetBoundingBox()
			{
				return BoundingBox;
			}

			private readonly BoundingBox BoundingBox;
			private readonly BoundingSphere BoundingSphere;

			/// <summary>
			/// Computes world-space bounds for one billboard quad. The shape of the bounds depends
			/// on whether the quad has a fixed orientation.
			/// </summary>
			public class QuadEntity : World.ChunkEntity<OldBillboardQuadData>
			{
				public QuadEntity(World World, File File, Chunk<OldBillboardQuadData> Chunk) : base(World, File, Chunk)
				{
					// The display info supplies the rotation that GetTransform uses; only the NOAX
					// branch calls GetTransform.
					OldBillboardDisplayInfoChunk = (Chunk<OldBillboardDisplayInfoData>)Pure3D.Utility.FindChunk(Chunk, Pure3D.Chunk.Types.OldBillboardDisplayInfo);

					// The mode string is matched exactly and case-sensitively; any other value
					// takes the spherical branch.
					if(string.Equals(this.Chunk.Data.BillboardMode, "NOAX", StringComparison.Ordinal))
					{
						Matrix Transform = GetTransform();

						float HalfWidth = this.Chunk.Data.Width / 2f;
						float HalfHeight = this.Chunk.Data.Height / 2f;

						// The eight corners bound the quad at z = 0 and at z = -Distance in local
						// space. Math.Max and Math.Min put the two planes in order: for Distance 3
						// they give z 0 and -3, for Distance -2 they give z 2 and 0.
						Vector3[] Positions = new Vector3[]
						{
							Vector3.TransformCoordinate(new Vector3(-HalfWidth, -HalfHeight, Math.Max(-this.Chunk.Data.Distance, 0f)), Transform),
							Vector3.TransformCoordinate(new Vector3(+HalfWidth, -HalfHeight, Math.Max(-this.Chunk.Data.Distance, 0f)), Transform),
							Vector3.TransformCoordinate(new Vector3(+HalfWidth, +HalfHeight, Math.Max(-this.Chunk.Data.Distance, 0f)), Transform),
							Vector3.TransformCoordinate(new Vector3(-HalfWidth, +HalfHeight, Math.Max(-this.Chunk.Data.Distance, 0f)), Transform),

							Vector3.TransformCoordinate(new Vector3(-HalfWidth, -HalfHeight, Math.Min(-this.Chunk.Data.Distance, 0f)), Transform),
							Vector3.TransformCoordinate(new Vector3(+HalfWidth, -HalfHeight, Math.Min(-this.Chunk.Data.Distance, 0f)), Transform),
							Vector3.TransformCoordinate(new Vector3(+HalfWidth, +HalfHeight, Math.Min(-this.Chunk.Data.Distance, 0f)), Transform),
							Vector3.TransformCoordinate(new Vector3(-HalfWidth, +HalfHeight, Math.Min(-this.Chunk.Data.Distance, 0f)), Transform),
						};

						BoundingBox = BoundingBox.FromPoints(Positions);
					}
					else
					{
						// Without a fixed orientation the quad can face any way, so a cube is
						// built from the distance to the farthest corner. Width 4, height 2 and
						// distance 0 give the vector (2, 1, 0), a radius of about 2.236, and a
						// cube of that half-size around Translation.
						Vector3 Vector = new Vector3(this.Chunk.Data.Width / 2f, this.Chunk.Data.Height / 2f, this.Chunk.Data.Distance);

						float Radius = Vector.Length();

						BoundingBox = new BoundingBox(this.Chunk.Data.Translation + new Vector3(-Radius, -Radius, -Radius), this.Chunk.Data.Translation + new Vector3(+Radius, +Radius, +Radius));
					}

					BoundingSphere = BoundingSphere.FromBox(BoundingBox);
				}

				public override string ToString()
				{
					return Chunk.Data.Name;
				}

				/// <summary>
				/// Under SharpDX's row-vector convention this product rotates points first and then
				/// translates them to the quad's position.
				/// </summary>
				private Matrix GetTransform()
				{
					return Matrix.RotationQuaternion(OldBillboardDisplayInfoChunk.Data.Rotation) * Matrix.Translation(Chunk.Data.Translation);
				}

				private readonly Chunk<OldBillboardDisplayInfoData> OldBillboardDisplayInfoChunk;

				public readonly BoundingBox BoundingBox;
				public readonly BoundingSphere BoundingSphere;

				public override BoundingSphere? GetBoundingSphere()
				{
					return BoundingSphere;
				}

				public override BoundingBox? GetBoundingBox()
				{
					return BoundingBox;
				}
			}
		}

		/// <summary>
		/// Holds a collision triangle mesh. Bounds come from its BBox child, and the optional
		/// SurfaceTypeList child colours triangles by surface type. Drawn triangles are cached in a
		/// vertex buffer mesh that is rebuilt when the theme or colouring option changes.
		/// </summary>
		public class IntersectEntity : World.ChunkEntity<IntersectData>, IDisposable
		{
			public IntersectEntity(World World, File File, Chunk<IntersectData> Chunk) : base(World, File, Chunk)
			{
				// SurfaceTypeListChunk may be null here, and DrawShape handles that case;
				// BBoxChunk is used without a null check.
				BBoxChunk = (Chunk<BBoxData>)Pure3D.Utility.FindChunk(this.Chunk, Pure3D.Chunk.Types.BBox);
				SurfaceTypeListChunk = (Chunk<SurfaceTypeListData>)Pure3D.Utility.FindChunk(this.Chunk, Pure3D.Chunk.Types.SurfaceTypeList);

				BoundingBox = new BoundingBox(BBoxChunk.Data.Low, BBoxChunk.Data.High);
				BoundingSphere = BoundingSphere.FromBox(BoundingBox);

				// The box centre, used as the anchor for this entity's text sprite.
				Centre = BoundingSphere.Center;
			}

			protected override void OnAddInternal()
			{
				// Entities of this type are expected to fit inside a leaf node. Otherwise the
				// debugger is signalled, but the entity is still listed.
				if(!Node.IsLeaf())
				{
					Debugger.Break();
				}

				Node.IntersectEntities.Add(this);
			}

			protected override void OnRemoveInternal()
			{
				Node.IntersectEntities.Remove(this);
			}

			protected override bool GoesInTree
			{
				get
				{
					return true;
				}
			}

			public override BoundingSphere? GetBoundingSphere()
			{
				return BoundingSphere;
			}

			public override BoundingBox? GetBoundingBox()
			{
				return BoundingBox;
			}

			public override bool SupportsDraw
			{
				get
				{
					return true;
				}
			}

			/// <summary>
			/// Submits every triangle to the current renderer target, one colour per triangle.
			/// DrawInternal redirects the target while calling this, so the triangles are recorded
			/// into the cached mesh.
			/// </summary>
			private void DrawShape()
			{
				// Integer division drops trailing indices: 10 indices make 3 triangles, and the
				// tenth index is never read.
				for(long i = 0, Count = Chunk.Data.Indices.Length / 3;i < Count;i++)
				{
					uint Index1 = Chunk.Data.Indices[i * 3 + 0];
					uint Index2 = Chunk.Data.Indices[i * 3 + 1];
					uint Index3 = Chunk.Data.Indices[i * 3 + 2];

					Vector3 Position1 = Chunk.Data.Positions[Index1];
					Vector3 Position2 = Chunk.Data.Positions[Index2];
					Vector3 Position3 = Chunk.Data.Positions[Index3];

					Color Colour;

					// Surface colouring applies only when the menu option is on and the theme
					// defines at least one surface colour. Triangle i uses surface type i, or 0
					// when there is no surface list, and types missing from the theme fall back to
					// the plain colour.
					if(World.MainWindow.colourBySurfaceTypeToolStripMenuItem.Checked && World.Theme.WorldIntersectEntityColours.Count > 0)
					{
						byte SurfaceType = SurfaceTypeListChunk?.Data.SurfaceTypes[i] ?? 0;

						if(!World.Theme.WorldIntersectEntityColours.TryGetValue(SurfaceType, out Colour))
						{
							Colour = World.Theme.WorldIntersectEntityColour;
						}
					}
					else
					{
						Colour = World.Theme.WorldIntersectEntityColour;
					}

					RendererUtility.FillTriangle(Position1, Position2, Position3, Colour, Colour, Colour, null);
				}
			}

			/// <summary>
			/// Draws the triangles or a filled box depending on the menu options, and optionally
			/// the box outline on top.
			/// </summary>
			protected override void DrawInternal(Camera Camera)
			{
				base.DrawInternal(Camera);

				if(World.MainWindow.drawToolStripMenuItem7.Checked)
				{
					if(World.MainWindow.drawShapeToolStripMenuItem.Checked)
					{
						// The cached mesh is reused only while the theme and the colour-by-surface
						// option match the values it was built with; a change to either causes a
						// rebuild on this frame.
						if(Mesh != null && MeshTheme == World.Theme && MeshColourBySurfaceType == World.MainWindow.colourBySurfaceTypeToolStripMenuItem.Checked)
						{
							Mesh.Draw();
						}
						else
						{
							Mesh?.Dispose();

							Mesh = new RendererUtility.VertexBufferMesh();

							RendererUtility.ITarget OldTarget = RendererUtility.Target;

							// While DrawShape runs, the target is a combined target built from the
							// previous target and the new mesh, so the triangles go into the mesh
							// as they are submitted.
							RendererUtility.SetTarget(new RendererUtility.Targets(OldTarget, Mesh));

							try
							{
								DrawShape();
							}
							finally
							{
								// The finally block restores the previous target even if DrawShape
								// throws, so later drawing is not left pointing at the mesh.
								RendererUtility.SetTarget(OldTarget);
							}

							// The cache keys are stored only after a successful build; if
							// DrawShape throws, the next frame compares against the old keys and
							// rebuilds again.
							MeshTheme = World.Theme;
							MeshColourBySurfaceType = World.MainWindow.colourBySurfaceTypeToolStripMenuItem.Checked;
						}
					}
					else
					{
						RendererUtility.FillAABB(BBoxChunk.Data.Low, BBoxChunk.Data.High, World.Theme.WorldIntersectEntityColour);
					}
				}

				if(World.MainWindow.drawBoundsToolStripMenuItem1.Checked)
				{
					RendererUtility.DrawAAB(BBoxChunk.Data.Low, BBoxChunk.Data.High, World.Theme.WorldIntersectEntityBoundsColour);
				}
			}

			public override bool SupportsDrawSprite
			{
				get
				{
					return true;
				}
			}

			protected override void DrawSpriteInternal(Camera Camera)
			{
				base.DrawSpriteInternal(Camera);

				// Labels are skipped at WorldScale 4 or below. The label shows the file name if
				// enabled, the chunk index, and the tree node index when the entity has a node and
				// that option is on.
				if(Camera.WorldScale <= 4f)
				{
					return;
				}

				StringBuilder StringBuilder = new StringBuilder();

				if(World.MainWindow.showFileNamesToolStripMenuItem.Checked)
				{
					StringBuilder.AppendLine(File.ToString());
				}

				StringBuilder.AppendLine("Chunk index " + Chunk.Index.ToString());

				if(Node != null && World.MainWindow.showTreeNodeIndicesToolStripMenuItem.Checked)
				{
					StringBuilder.AppendLine("Tree node " + Node.Index.ToString());
				}

				RendererUtility.DrawTextSprite(Centre, StringBuilder.ToString(), Camera.WorldViewProjection, FontDrawFlags.Center | FontDrawFlags.VerticalCenter);
			}

			protected readonly Chunk<BBoxData> BBoxChunk;
			protected readonly Chunk<SurfaceTypeListData> SurfaceTypeListChunk;

			private readonly BoundingBox BoundingBox;
			private readonly BoundingSphere BoundingSphere;

			private readonly Vector3 Centre;

			/// <summary>
			/// Cached triangle mesh and the theme and colouring option it was built with, compared
			/// each frame to decide between reuse and rebuild.
			/// </summary>
			private RendererUtility.VertexBufferMesh Mesh;
			private Theme MeshTheme;
			private bool MeshColourBySurfaceType;

			#region IDisposable Support
			private bool disposedValue = false;

			/// <summary>
			/// Frees the cached mesh once; the flag makes later calls do nothing.
			/// </summary>
			protected virtual void Dispose(bool disposing)
			{
				if(!disposedValue)
				{
					if(disposing && Mesh != null)
					{
						Mesh.Dispose();
						Mesh = null;
					}

					disposedValue = true;
				}
			}

			public void Dispose()
			{
				Dispose(true);
			}
			#endregion
		}

		/// <summary>
		/// A road between two named intersections, made of quad segments. The constructor links the
		/// segments into a chain, checks the chain's shape, and attaches its two open ends to the
		/// intersections; a road that fails the checks is taken back out of the tree and its
		/// exception reaches LoadFile.
		/// </summary>
		public class RoadEntity : World.ChunkEntity<RoadData>
		{
			/// <summary>
			/// Per-axis distance below which two segment side corners count as the same point when
			/// chaining segments.
			/// </summary>
			private const float Tolerance = 0.5f;

			public readonly List<World.RoadEntity.SegmentEntity> SegmentEntities = new List<World.RoadEntity.SegmentEntity>();

			public RoadEntity(World World, File File, Chunk<RoadData> Chunk) : base(World, File, Chunk)
			{
				// An intersection name that was not loaded earlier makes the indexer throw
				// KeyNotFoundException before any segment is created.
				StartIntersection = World.IntersectionEntities[this.Chunk.Data.StartIntersection];
				EndIntersection = World.IntersectionEntities[this.Chunk.Data.EndIntersection];

				// Each SegmentEntity constructor calls its own OnAdd, so segments are in tree
				// nodes as soon as they are created.
				foreach(Chunk SegmentChunk in Pure3D.Utility.FindChunks(Chunk, Pure3D.Chunk.Types.RoadSegment))
				{
					AddSegmentEntity(new World.RoadEntity.SegmentEntity(this, (Chunk<RoadSegmentData>)SegmentChunk));
				}

				// A road with no segments keeps default bounds here, and SortSegments then throws
				// for it.
				if(SegmentEntities.Count > 0)
				{
					BoundingSphere = SegmentEntities[0].BoundingSphere;
					BoundingBox = SegmentEntities[0].BoundingBox;
				}

				for(int i = 1;i < SegmentEntities.Count;i++)
				{
					BoundingSphere = BoundingSphere.Merge(BoundingSphere, SegmentEntities[i].BoundingSphere);
					BoundingBox = BoundingBox.Merge(BoundingBox, SegmentEntities[i].BoundingBox);
				}

				// If sorting fails, OnRemove takes the already-placed segments out of their tree
				// nodes before the exception is rethrown, so no half-built road stays listed in
				// the tree.
				try
				{
					SortSegments();
				}
				catch
				{
					OnRemove();
					throw;
				}

				// Runs only after sorting succeeds, so intersections never list a road that failed
				// its checks.
				AddToIntersections();
			}

			/// <summary>
			/// The road itself has no tree node, so base.OnRemove returns at once; only the
			/// segments are removed from their node lists.
			/// </summary>
			public override void OnRemove()
			{
				base.OnRemove();

				foreach(World.RoadEntity.SegmentEntity SegmentEntity in SegmentEntities)
				{
					SegmentEntity.OnRemove();
				}
			}

			/// <summary>
			/// Strict per-axis check against Tolerance: (0,0,0) and (0.4,0.49,0) match, but a gap
			/// of exactly 0.5 on any axis does not.
			/// </summary>
			private static bool IsWithinTolerance(Vector3 Position1, Vector3 Position2)
			{
				if(Math.Abs(Position1.X - Position2.X) >= Tolerance)
				{
					return false;
				}

				if(Math.Abs(Position1.Y - Position2.Y) >= Tolerance)
				{
					return false;
				}

				if(Math.Abs(Position1.Z - Position2.Z) >= Tolerance)
				{
					return false;
				}

				return true;
			}

			/// <summary>
			/// Chains segments by matching side corners, then requires exactly two open end sides
			/// and attaches each end to the start or end intersection. Geometric oddities only
			/// produce warnings; structural problems throw SortSegmentsException.
			/// </summary>
			private void SortSegments()
			{
				if(SegmentEntities.Count < 1)
				{
					throw new SortSegmentsException("Road has no segments.");
				}

				// Links and intersection links are cleared first, so a second call rebuilds them
				// from scratch and the assertions further down still hold.
				foreach(SegmentEntity SegmentEntity in SegmentEntities)
				{
					foreach(SegmentEntity.Side Side in SegmentEntity.GetSides())
					{
						Side.Connections.Clear();
						Side.Intersection = null;
					}

					// The two triangle normals point in opposite directions when their dot product
					// is negative.
					float PreDot1 = Vector3.Dot(SegmentEntity.Normal1, SegmentEntity.Normal2);

					if(PreDot1 < 0f)
					{
						Utility.Warning("Road segment inside out.", false);
					}

					if(SegmentEntity.Normal.Y < 0f)
					{
						Utility.Warning("Road segment upside down.", false);
					}

					// A direction parallel or anti-parallel to world up gives a dot product of 1
					// or -1.
					float Dot = Vector3.Dot(SegmentEntity.Direction, new Vector3(0f, 1f, 0f));

					if(MathUtil.IsOne(Dot) || MathUtil.NearEqual(Dot, -1f))
					{
						Utility.Warning("Road segment vertical.", true);
					}

					// For a level segment the cross product of normal and direction lies in the
					// horizontal plane; any Y component means the segment is banked sideways.
					Vector3 Cross = Vector3.Cross(SegmentEntity.Normal, SegmentEntity.Direction);

					if(!MathUtil.IsZero(Cross.Y))
					{
						Utility.Warning("Road segment tilted.", false);
					}
				}

				// The breaks make Side2 cover only the sides that come before Side1 in segment
				// order, so each pair is tested once. For segments A and B, B's end side is
				// compared with A's start, A's end and B's start.
				foreach(SegmentEntity SegmentEntity1 in SegmentEntities)
				{
					foreach(SegmentEntity.Side Side1 in SegmentEntity1.GetSides())
					{
						foreach(SegmentEntity SegmentEntity2 in SegmentEntities)
						{
							foreach(SegmentEntity.Side Side2 in SegmentEntity2.GetSides())
							{
								if(Side2 == Side1)
								{
									break;
								}

								// Sides match when the corners line up directly or crosswise, so
								// two neighbouring segments facing opposite ways still connect.
								if((IsWithinTolerance(Side1.Left, Side2.Left) && IsWithinTolerance(Side1.Right, Side2.Right)) || (IsWithinTolerance(Side1.Left, Side2.Right) && IsWithinTolerance(Side1.Right, Side2.Left)))
								{
									// Both sides of one segment matching each other means the
									// segment has zero length along the road, which is treated as
									// fatal.
									if(SegmentEntity2 == SegmentEntity1)
									{
										throw new SortSegmentsException("Road segment sides connect.");
									}

									Side1.Connections.Add(Side2);
									Side2.Connections.Add(Side1);
								}
							}

							if(SegmentEntity2 == SegmentEntity1)
							{
								break;
							}
						}
					}
				}

				// Sides with no match are the open ends of the chain. A side matching more than
				// one other side would make the chain branch, so that throws.
				List<SegmentEntity.Side> EndSides = new List<World.RoadEntity.SegmentEntity.Side>();

				foreach(SegmentEntity SegmentEntity in SegmentEntities)
				{
					foreach(SegmentEntity.Side Side in SegmentEntity.GetSides())
					{
						if(Side.Connections.Count <= 0)
						{
							EndSides.Add(Side);
							continue;
						}

						if(Side.Connections.Count > 1)
						{
							throw new SortSegmentsException("Road segment side connects to multiple sides.");
						}
					}
				}

				// A simple chain has exactly two open ends: three segments in a line have six
				// sides, four of them joined in pairs and two open.
				if(EndSides.Count == 0)
				{
					throw new SortSegmentsException("Road has no end side.");
				}

				if(EndSides.Count == 1)
				{
					throw new SortSegmentsException("Road only has one end side.");
				}

				if(EndSides.Count > 2)
				{
					throw new SortSegmentsException("Road has more than two end sides.");
				}

				World.RoadEntity.SegmentEntity.Side EndSide1 = EndSides[0];
				World.RoadEntity.SegmentEntity.Side EndSide2 = EndSides[1];

				// Each open end is projected onto the line from the start to the end intersection,
				// and the farther one is given to the end intersection. With start (0,0,0), end
				// (10,0,0) and end centres at x 9 and x 1, Distance1 is 9 and Distance2 is 1, so
				// EndSide1 goes to the end intersection.
				Vector3 Delta = EndIntersection.Position - StartIntersection.Position;

				float Length = Delta.Length();

				// If both intersections share a position, Length is zero and Direction holds NaN
				// components; every comparison below is then false, and EndSide1 goes to the end
				// intersection.
				Vector3 Direction = Delta / Length;

				Vector3 Centre1 = EndSide1.Centre;
				Vector3 Centre2 = EndSide2.Centre;

				float Distance1 = Vector3.Dot(Centre1 - StartIntersection.Position, Direction);
				float Distance2 = Vector3.Dot(Centre2 - StartIntersection.Position, Direction);

				World.IntersectionEntity Intersection1, Intersection2;

				if(Distance2 > Distance1)
				{
					Intersection1 = StartIntersection;
					Intersection2 = EndIntersection;
				}
				else
				{
					Intersection1 = EndIntersection;
					Intersection2 = StartIntersection;
				}

				Trace.Assert(EndSide1.Intersection == null);

				EndSide1.Intersection = Intersection1;
				Intersection1.Sides.Add(EndSide1);

				Trace.Assert(EndSide2.Intersection == null);

				EndSide2.Intersection = Intersection2;
				Intersection2.Sides.Add(EndSide2);

				foreach(World.RoadEntity.SegmentEntity.Side Side in EndSides)
				{
					Vector3 Centre = Side.Centre;

					World.IntersectionEntity Intersection = Side.Intersection;

					bool End = Intersection == EndIntersection;

					// Each corner's distance from the intersection centre minus the radius is
					// positive when the corner lies outside the circle: radius 10 at the origin
					// with a corner at (12,0,0) gives 2.
					float Distance3 = (Side.Left - Intersection.Position).Length() - Intersection.Radius;
					float Distance4 = (Side.Right - Intersection.Position).Length() - Intersection.Radius;

					bool OutsideIntersection1 = Distance3 > 0f;
					bool OutsideIntersection2 = Distance4 > 0f;

					if(OutsideIntersection1 && OutsideIntersection2)
					{
						Utility.Warning("Road " + (End ? "end" : "start") + " side not in intersecton.", false);
					}
					else if(OutsideIntersection1 || OutsideIntersection2)
					{
						Utility.Warning("One side of road " + (End ? "end" : "start") + " side not in intersecton.", false);
					}
				}
			}

			public IEnumerable<World.IntersectionEntity> GetIntersections()
			{
				yield return StartIntersection;
				yield return EndIntersection;
			}

			/// <summary>
			/// Links both intersections to this road and to each other. Nothing removes repeats, so
			/// two roads between the same pair add each intersection twice to the other's
			/// Connections.
			/// </summary>
			public void AddToIntersections()
			{
				StartIntersection.Roads.Add(this);
				StartIntersection.Connections.Add(EndIntersection);

				EndIntersection.Roads.Add(this);
				EndIntersection.Connections.Add(StartIntersection);
			}

			private void AddSegmentEntity(World.RoadEntity.SegmentEntity SegmentEntity)
			{
				SegmentEntities.Add(SegmentEntity);
			}

			private readonly World.IntersectionEntity StartIntersection;
			private readonly World.IntersectionEntity EndIntersection;

			private BoundingSphere BoundingSphere;
			private BoundingBox BoundingBox;

			public override BoundingSphere? GetBoundingSphere()
			{
				return BoundingSphere;
			}

			public override BoundingBox? GetBoundingBox()
			{
				return BoundingBox;
			}

			public override bool SupportsDraw
			{
				get
				{
					return true;
				}
			}

			/// <summary>
			/// Each segment is culled separately against the camera, because the road itself has no
			/// tree node.
			/// </summary>
			protected override void DrawInternal(Camera Camera)
			{
				base.DrawInternal(Camera);

				foreach(World.RoadEntity.SegmentEntity SegmentEntity in SegmentEntities)
				{
					SegmentEntity.Draw(Camera, true);
				}
			}

			public override bool SupportsDrawSprite
			{
				get
				{
					return true;
				}
			}

			protected override void DrawSpriteInternal(Camera Camera)
			{
				base.DrawSpriteInternal(Camera);

				foreach(World.RoadEntity.SegmentEntity SegmentEntity in SegmentEntities)
				{
					SegmentEntity.DrawSprite(Camera, true);
				}
			}

			/// <summary>
			/// One quad of a road, built from the road segment's transform and the three corner
			/// positions of the named segment data chunk. Its start side and end side are the edges
			/// used to chain segments together.
			/// </summary>
			public class SegmentEntity : World.ChunkEntity<RoadSegmentData>
			{
				public readonly World.RoadEntity RoadEntity;

				private readonly Chunk<RoadDataSegmentData> Chunk2;

				/// <summary>
				/// Corners in world space: index 0 is the transform origin and 1 to 3 come from the
				/// segment data. Corners 0 and 1 run along the left edge and 3 and 2 along the
				/// right.
				/// </summary>
				private readonly Vector3[] Positions;
				public World.RoadEntity.SegmentEntity.Side Start;
				public World.RoadEntity.SegmentEntity.Side End;
				public Vector3 Normal1;
				public Vector3 Normal2;
				public Vector3 Normal;
				public Vector3 Delta1;
				public Vector3 Delta2;
				public Vector3 Delta;
				public float Length1;
				public float Length2;
				public float Length;
				public Vector3 Direction1;
				public Vector3 Direction2;
				public Vector3 Direction;

				private readonly Vector3 Start2;
				private readonly Vector3 End2;

				private readonly Vector3 Left;
				private readonly Vector3 Right;

				public readonly BoundingSphere BoundingSphere;
				public readonly BoundingBox BoundingBox;

				public string Name
				{
					get
					{
						return Chunk2.Data.Name;
					}
				}

				public override string ToString()
				{
					return Name;
				}

				/// <summary>
				/// When true, DrawInternal adds a centre line and a chevron that points toward the
				/// end side.
				/// </summary>
				public bool Arrow = true;

				public SegmentEntity(World.RoadEntity RoadEntity, Chunk<RoadSegmentData> Chunk) : base(RoadEntity.World, RoadEntity.File, Chunk)
				{
					this.RoadEntity = RoadEntity;

					// The named segment data must already be registered, or the indexer throws
					// KeyNotFoundException out of the road's constructor.
					Chunk2 = this.World.RoadDataSegmentChunks[this.Chunk.Data.RoadDataSegment];

					Positions = new Vector3[]
					{
						Vector3.TransformCoordinate(Vector3.Zero, this.Chunk.Data.Transform),
						Vector3.TransformCoordinate(Chunk2.Data.Position1, this.Chunk.Data.Transform),
						Vector3.TransformCoordinate(Chunk2.Data.Position2, this.Chunk.Data.Transform),
						Vector3.TransformCoordinate(Chunk2.Data.Position3, this.Chunk.Data.Transform)
					};

					Start = new World.RoadEntity.SegmentEntity.Side(this, Positions[0], Positions[3]);
					End = new World.RoadEntity.SegmentEntity.Side(this, Positions[1], Positions[2]);

					// UpdateNormal reads Start and End, so it must run after both sides are built.
					UpdateNormal();

					// Start2 and End2 are the midpoints of the start and end edges; Left and Right
					// are the midpoints of the two long edges. Together they give the shaft and
					// the chevron of the direction arrow.
					Vector3 StartDelta = Positions[3] - Positions[0];

					Start2 = Positions[0] + StartDelta / 2f;

					Vector3 EndDelta = Positions[2] - Positions[1];

					End2 = Positions[1] + EndDelta / 2f;

					Vector3 LeftDelta = Positions[1] - Positions[0];

					Left = Positions[0] + LeftDelta / 2f;

					Vector3 RightDelta = Positions[2] - Positions[3];

					Right = Positions[3] + RightDelta / 2f;

					BoundingSphere = BoundingSphere.FromPoints(Positions);
					BoundingBox = BoundingBox.FromPoints(Positions);

					// The segment places itself in the tree from its constructor, unlike most
					// entities, which are placed through World.AddEntity.
					OnAdd();
				}

				protected override void OnAddInternal()
				{
					Node.RoadSegmentEntities.Add(this);
				}

				protected override void OnRemoveInternal()
				{
					Node.RoadSegmentEntities.Remove(this);
				}

				/// <summary>
				/// Normals come from the quad's two triangles, and Normal is their normalised sum.
				/// Each Direction divides by a length, so a zero-length edge gives infinite or NaN
				/// components rather than an exception.
				/// </summary>
				private void UpdateNormal()
				{
					Normal1 = DalnoZo.Utility.GetTriangleNormal(End.Right, End.Left, Start.Left);
					Normal2 = DalnoZo.Utility.GetTriangleNormal(Start.Left, Start.Right, End.Right);
					Normal = Vector3.Normalize(Normal1 + Normal2);
					Delta1 = End.Left - Start.Left;
					Delta2 = End.Right - Start.Right;
					Delta = End.Centre - Start.Centre;
					Length1 = Delta1.Length();
					Length2 = Delta2.Length();
					Length = Delta.Length();
					Direction1 = Delta1 / Length1;
					Direction2 = Delta2 / Length2;
					Direction = Delta / Length;
				}

				public IEnumerable<World.RoadEntity.SegmentEntity.Side> GetSides()
				{
					yield return Start;
					yield return End;
				}

				protected override bool GoesInTree
				{
					get
					{
						return true;
					}
				}

				public override BoundingSphere? GetBoundingSphere()
				{
					return BoundingSphere;
				}

				public override BoundingBox? GetBoundingBox()
				{
					return BoundingBox;
				}

				public override bool SupportsDraw
				{
					get
					{
						return true;
					}
				}

				protected override void DrawInternal(Camera Camera)
				{
					base.DrawInternal(Camera);

					RendererUtility.DrawPolygon(Positions, World.Theme.WorldRoadEntityColour);

					// The arrow runs from the start midpoint to the end midpoint, with a chevron
					// from the left-edge midpoint through End2 to the right-edge midpoint.
					if(Arrow)
					{
						RendererUtility.DrawLine(Start2, End2, World.Theme.WorldRoadEntityColour, World.Theme.WorldRoadEntityColour);

						RendererUtility.DrawLines(new Vector3[]
							{
								Left,
								End2,
								Right,
							},
							World.Theme.WorldRoadEntityColour);
					}
				}

				public override bool SupportsDrawSprite
				{
					get
					{
						return true;
					}
				}

				protected override void DrawSpriteInternal(Camera Camera)
				{
					base.DrawSpriteInternal(Camera);

					// Labels appear only above WorldScale 5. The label position is recomputed from
					// the same four corners as Positions and averaged.
					if(Camera.WorldScale <= 5f)
					{
						return;
					}

					Vector3 Position1 = Vector3.TransformCoordinate(Vector3.Zero, this.Chunk.Data.Transform);
					Vector3 Position2 = Vector3.TransformCoordinate(Chunk2.Data.Position1, this.Chunk.Data.Transform);
					Vector3 Position3 = Vector3.TransformCoordinate(Chunk2.Data.Position2, this.Chunk.Data.Transform);
					Vector3 Position4 = Vector3.TransformCoordinate(Chunk2.Data.Position3, this.Chunk.Data.Transform);

					Vector3 Position = new Vector3((Position1.X + Position2.X + Position3.X + Position4.X) / 4, (Position1.Y + Position2.Y + Position3.Y + Position4.Y) / 4, (Position1.Z + Position2.Z + Position3.Z + Position4.Z) / 4);

					StringBuilder StringBuilder = new StringBuilder();

					StringBuilder.AppendLine(RoadEntity.Chunk.Data.Name);
					StringBuilder.AppendLine(Chunk.Data.Name);

					if(Node != null && World.MainWindow.showTreeNodeIndicesToolStripMenuItem.Checked)
					{
						StringBuilder.AppendLine("Tree node " + Node.Index.ToString());
					}

					RendererUtility.DrawTextSprite(Position, StringBuilder.ToString(), Camera.WorldViewProjection, FontDrawFlags.Center | FontDrawFlags.VerticalCenter);
				}

				/// <summary>
				/// One short edge of a segment. Left and Right are its corners and Centre their
				/// midpoint. Connections collects matching sides of neighbouring segments, and
				/// Intersection is set only on the road's two open ends.
				/// </summary>
				public class Side
				{
					public readonly World.RoadEntity.SegmentEntity Segment;
					public Vector3 Left;
					public Vector3 Right;
					public Vector3 Centre;
					public World.IntersectionEntity Intersection;

					public readonly List<World.RoadEntity.SegmentEntity.Side> Connections = new List<World.RoadEntity.SegmentEntity.Side>();

					public Side(World.RoadEntity.SegmentEntity Segment, Vector3 Left, Vector3 Right)
					{
						this.Segment = Segment;
						this.Left = Left;
						this.Right = Right;
						Centre = new Vector3((this.Left.X + this.Right.X) / 2, (this.Left.Y + this.Right.Y) / 2, (this.Left.Z + this.Right.Z) / 2);
					}

					public override string ToString()
					{
						return Segment.ToString() + " " + (IsEnd() ? "end" : "start");
					}

					/// <summary>
					/// Compares by reference against the owning segment's End field.
					/// </summary>
					public bool IsEnd()
					{
						return this == Segment.End;
					}

					public World.RoadEntity.SegmentEntity.Side GetOtherSide()
					{
						return IsEnd() ? Segment.Start : Segment.End;
					}
				}
			}

			/// <summary>
			/// Thrown by SortSegments for structural faults in a road's segment chain; the
			/// RoadEntity constructor rethrows it after cleanup.
			/// </summary>
			public class SortSegmentsException : Exception
			{
				public SortSegmentsException(string message) : base(message)
				{
				}
			}
		}

		/// <summary>
		/// Collision geometry converted by Collision.Object; the bounds used for tree placement and
		/// culling come from that object.
		/// </summary>
		public class StaticPhysEntity : World.ChunkEntity<StaticPhysData>
		{
			public StaticPhysEntity(World World, File File, Chunk<StaticPhysData> Chunk) : base(World, File, Chunk)
			{
				CollisionObjectChunk = (Chunk<CollisionObjectData>)Pure3D.Utility.FindChunk(this.Chunk, Pure3D.Chunk.Types.CollisionObject);

				CollisionObject = Collision.Object.FromChunk(CollisionObjectChunk);

				BoundingBox = CollisionObject.GetBoundingBox();
				BoundingSphere = SharpDX.BoundingSphere.FromBox(BoundingBox);
			}

			public override string ToString()
			{
				return Chunk.Data.Name;
			}

			protected override void OnAddInternal()
			{
				Node.StaticPhysEntities.Add(this);
			}

			protected override void OnRemoveInternal()
			{
				Node.StaticPhysEntities.Remove(this);
			}

			protected override bool GoesInTree
			{
				get
				{
					return true;
				}
			}

			private readonly Chunk<CollisionObjectData> CollisionObjectChunk;

			private readonly Collision.Object CollisionObject;

			private readonly BoundingBox BoundingBox;
			private readonly BoundingSphere BoundingSphere;

			public override BoundingSphere? GetBoundingSphere()
			{
				return BoundingSphere;
			}

			public override BoundingBox? GetBoundingBox()
			{
				return BoundingBox;
			}
		}

		/// <summary>
		/// A single placed mesh whose bounds come from the BBox child of its mesh chunk. It is
		/// listed in the node's StaticEntities.
		/// </summary>
		public class StaticEntity : World.ChunkEntity<StaticEntityData>
		{
			public StaticEntity(World World, File File, Chunk<StaticEntityData> Chunk) : base(World, File, Chunk)
			{
				MeshChunk = (Chunk<MeshData>)Pure3D.Utility.FindChunk(this.Chunk, Pure3D.Chunk.Types.Mesh);
				BBoxChunk = (Chunk<BBoxData>)Pure3D.Utility.FindChunk(MeshChunk, Pure3D.Chunk.Types.BBox);

				BoundingBox = new BoundingBox(BBoxChunk.Data.Low, BBoxChunk.Data.High);
				BoundingSphere = SharpDX.BoundingSphere.FromBox(BoundingBox);
			}

			public override string ToString()
			{
				return Chunk.Data.Name;
			}

			protected override void OnAddInternal()
			{
				Node.StaticEntities.Add(this);
			}

			protected override void OnRemoveInternal()
			{
				Node.StaticEntities.Remove(this);
			}

			protected override bool GoesInTree
			{
				get
				{
					return true;
				}
			}

			private readonly Chunk<MeshData> MeshChunk;
			private readonly Chunk<BBoxData> BBoxChunk;

			private readonly BoundingBox BoundingBox;
			private readonly BoundingSphere BoundingSphere;

			public override BoundingSphere? GetBoundingSphere()
			{
				return BoundingSphere;
			}

			public override BoundingBox? GetBoundingBox()
			{
				return BoundingBox;
			}
		}

		/// <summary>
		/// A point marker with optional orientation and trigger volumes. It has no bounds of its
		/// own, so culling tests its position only.
		/// </summary>
		public class LocatorEntity : World.ChunkEntity<LocatorData>
		{
			/// <summary>
			/// Length in world units of the two orientation lines drawn from the locator's
			/// position.
			/// </summary>
			private const float Offset = 5f;

			public LocatorEntity(World World, File File, Chunk<LocatorData> Chunk) : base(World, File, Chunk)
			{
				// Trigger volumes are added to the world from inside this constructor, so they
				// appear in LoadedEntities before the locator that owns them.
				foreach(Chunk TriggerVolumeChunk in Pure3D.Utility.FindChunks(Chunk, Pure3D.Chunk.Types.TriggerVolume))
				{
					AddTriggerVolumeEntity(new World.LocatorEntity.TriggerVolumeEntity(this, (Chunk<TriggerVolumeData>)TriggerVolumeChunk));
				}
			}

			/// <summary>
			/// Overridden because GetBoundingSphere returns null, so IsOnScreen falls back to
			/// testing this point.
			/// </summary>
			protected override Vector3? GetPosition()
			{
				return this.Chunk.Data.Position;
			}

			private void AddTriggerVolumeEntity(World.LocatorEntity.TriggerVolumeEntity TriggerVolumeEntity)
			{
				TriggerVolumeEntities.Add(TriggerVolumeEntity);
				World.AddEntity(TriggerVolumeEntity);
			}

			private readonly List<World.LocatorEntity.TriggerVolumeEntity> TriggerVolumeEntities = new List<World.LocatorEntity.TriggerVolumeEntity>();

			/// <summary>
			/// A trigger area read from the chunk's matrix and half extents. It is a rectangle when
			/// IsRect is set and a sphere otherwise. It has no tree node and is culled by its own
			/// bounds.
			/// </summary>
			public class TriggerVolumeEntity : World.ChunkEntity<TriggerVolumeData>
			{
				public bool IsRect
				{
					get
					{
						return Chunk.Data.IsRect != 0;
					}
				}

				public TriggerVolumeEntity(World.LocatorEntity LocatorEntity, Chunk<TriggerVolumeData> Chunk) : base(LocatorEntity.World, LocatorEntity.File, Chunk)
				{
					this.LocatorEntity = LocatorEntity;

					// The matrix's translation, found by transforming the origin.
					Position = Vector3.TransformCoordinate(Vector3.Zero, this.Chunk.Data.Matrix);

					if(IsRect)
					{
						// Rectangle corners span ±X and ±Z of the half extents in the local plane
						// y = 0; the local Y extent is not used.
						Positions = new Vector3[]
						{
							Vector3.TransformCoordinate(new Vector3(0f - this.Chunk.Data.HalfExtents.X, 0f, 0f - this.Chunk.Data.HalfExtents.Z), this.Chunk.Data.Matrix),

							Vector3.TransformCoordinate(new Vector3(0f + this.Chunk.Data.HalfExtents.X, 0f, 0f - this.Chunk.Data.HalfExtents.Z), this.Chunk.Data.Matrix),

							Vector3.TransformCoordinate(new Vector3(0f + this.Chunk.Data.HalfExtents.X, 0f, 0f + this.Chunk.Data.HalfExtents.Z), this.Chunk.Data.Matrix),

							Vector3.TransformCoordinate(new Vector3(0f - this.Chunk.Data.HalfExtents.X, 0f, 0f + this.Chunk.Data.HalfExtents.Z), this.Chunk.Data.Matrix)
						};

						BoundingSphere = BoundingSphere.FromPoints(Positions);
						BoundingBox = BoundingBox.FromPoints(Positions);
					}
					else
					{
						// Spheres use only HalfExtents.X as the radius, and the box is a cube of
						// that half-size.
						BoundingSphere = new BoundingSphere(Position, this.Chunk.Data.HalfExtents.X);
						BoundingBox = new BoundingBox(Position - this.Chunk.Data.HalfExtents.X, Position + this.Chunk.Data.HalfExtents.X);
					}
				}

				public override BoundingSphere? GetBoundingSphere()
				{
					return BoundingSphere;
				}

				public override BoundingBox? GetBoundingBox()
				{
					return BoundingBox;
				}

				private readonly World.LocatorEntity LocatorEntity;

				private readonly Vector3 Position;
				private readonly Vector3[] Positions;

				private readonly BoundingSphere BoundingSphere;
				private readonly BoundingBox BoundingBox;

				public override bool SupportsDraw
				{
					get
					{
						return true;
					}
				}

				protected override void DrawInternal(Camera Camera)
				{
					base.DrawInternal(Camera);

					if(IsRect)
					{
						RendererUtility.DrawPolygon(Positions, World.Theme.WorldLocatorEntityTriggerVolumeEntityColour);
					}
					else
					{
						RendererUtility.DrawCircle(Position, Chunk.Data.HalfExtents.X, World.Theme.WorldLocatorEntityTriggerVolumeEntityColour, 12);
					}
				}

				public override bool SupportsDrawSprite
				{
					get
					{
						return true;
					}
				}

				protected override void DrawSpriteInternal(Camera Camera)
				{
					base.DrawSpriteInternal(Camera);

					if(Camera.WorldScale <= 2f)
					{
						return;
					}

					StringBuilder StringBuilder = new StringBuilder();

					if(World.MainWindow.showFileNamesToolStripMenuItem.Checked)
					{
						StringBuilder.AppendLine(File.ToString());
					}

					StringBuilder.AppendLine(Chunk.Data.Name);

					RendererUtility.DrawTextSprite(Position, StringBuilder.ToString(), Camera.WorldViewProjection, FontDrawFlags.Center | FontDrawFlags.VerticalCenter);
				}
			}

			public override bool SupportsDraw
			{
				get
				{
					return true;
				}
			}

			/// <summary>
			/// Draws an L shape from the position to two points Offset away. At rotation 0 the
			/// points are position + (0,0,5) and position + (5,0,0); the rotation turns both about
			/// the Y axis.
			/// </summary>
			private void DrawInternal(Camera Camera, float Rotation, Color Colour)
			{
				float c = (float)Math.Cos(Rotation);
				float s = (float)Math.Sin(Rotation);

				Vector3 Vector1 = Chunk.Data.Position + new Vector3(s, 0f, c) * Offset;
				Vector3 Vector2 = Chunk.Data.Position + new Vector3(c, 0f, -s) * Offset;

				RendererUtility.DrawLines(new Vector3[]
					{
						Vector1,
						Chunk.Data.Position,
						Vector2,
					},
					Colour);
			}

			/// <summary>
			/// Same L shape, with the local +Z and +X offsets turned by the 3x3 matrix widened to
			/// 4x4. The matrix has no translation part, so the position is added afterwards.
			/// </summary>
			private void DrawInternal(Camera Camera, Matrix3x3 Matrix, Color Colour)
			{
				Matrix m = (Matrix)Matrix;

				Vector3 Vector1 = Chunk.Data.Position + Vector3.TransformCoordinate(new Vector3(0, 0, Offset), m);
				Vector3 Vector2 = Chunk.Data.Position + Vector3.TransformCoordinate(new Vector3(Offset, 0, 0), m);

				RendererUtility.DrawLines(new Vector3[]
					{
						Vector1,
						Chunk.Data.Position,
						Vector2,
					},
					Colour);
			}

			/// <summary>
			/// Locators with a rotation or matrix payload get the oriented L shape; any other
			/// payload is drawn as a single point.
			/// </summary>
			protected override void DrawInternal(Camera Camera)
			{
				base.DrawInternal(Camera);

				if(Chunk.Data.Data2 is LocatorData.Type3Data)
				{
					LocatorData.Type3Data Type3Data = (LocatorData.Type3Data)Chunk.Data.Data2;

					DrawInternal(Camera, Type3Data.Rotation, World.Theme.WorldLocatorEntityColour);
				}
				else if(Chunk.Data.Data2 is LocatorData.Type7Data)
				{
					LocatorData.Type7Data Type7Data = (LocatorData.Type7Data)Chunk.Data.Data2;

					DrawInternal(Camera, Type7Data.Matrix, World.Theme.WorldLocatorEntityColour);
				}
				else if(Chunk.Data.Data2 is LocatorData.Type8Data)
				{
					LocatorData.Type8Data Type8Data = (LocatorData.Type8Data)Chunk.Data.Data2;

					DrawInternal(Camera, Type8Data.Matrix, World.Theme.WorldLocatorEntityColour);
				}
				else
				{
					RendererUtility.DrawPoint(Chunk.Data.Position, World.Theme.WorldLocatorEntityColour);
				}
			}

			public override bool SupportsDrawSprite
			{
				get
				{
					return true;
				}
			}

			protected override void DrawSpriteInternal(Camera Camera)
			{
				base.DrawSpriteInternal(Camera);

				// Locator labels need WorldScale above 1, a lower threshold than the other label
				// types here.
				if(Camera.WorldScale <= 1f)
				{
					return;
				}

				StringBuilder StringBuilder = new StringBuilder();

				if(World.MainWindow.showFileNamesToolStripMenuItem.Checked)
				{
					StringBuilder.AppendLine(File.ToString());
				}

				StringBuilder.AppendLine(Chunk.Data.Name);

				RendererUtility.DrawTextSprite(Chunk.Data.Position, StringBuilder.ToString(), Camera.WorldViewProjection, FontDrawFlags.Center | FontDrawFlags.VerticalCenter);
			}
		}

		/// <summary>
		/// A polyline of points. Each consecutive pair becomes a SegmentEntity placed in the tree,
		/// while the path itself is culled by bounds covering every point.
		/// </summary>
		public class PathEntity : World.ChunkEntity<PathData>
		{
			private readonly List<World.PathEntity.SegmentEntity> SegmentEntities = new List<World.PathEntity.SegmentEntity>();

			public PathEntity(World World, File File, Chunk<PathData> Chunk) : base(World, File, Chunk)
			{
				BoundingSphere = BoundingSphere.FromPoints(Chunk.Data.Positions);
				BoundingBox = BoundingBox.FromPoints(Chunk.Data.Positions);

				// N points give N - 1 segments: 4 points make segments 0-1, 1-2 and 2-3, and with
				// 0 or 1 points the loop does not run.
				for(int i = 0;i < Chunk.Data.Positions.Length - 1;i++)
				{
					AddSegmentEntity(new World.PathEntity.SegmentEntity(this, i));
				}
			}

			private void AddSegmentEntity(World.PathEntity.SegmentEntity SegmentEntity)
			{
				SegmentEntities.Add(SegmentEntity);
				SegmentEntity.OnAdd();
			}

			public override void OnRemove()
			{
				base.OnRemove();

				foreach(World.PathEntity.SegmentEntity SegmentEntity in SegmentEntities)
				{
					SegmentEntity.OnRemove();
				}
			}

			private readonly BoundingSphere BoundingSphere;
			private readonly BoundingBox BoundingBox;

			public override BoundingSphere? GetBoundingSphere()
			{
				return BoundingSphere;
			}

			public override BoundingBox? GetBoundingBox()
			{
				return BoundingBox;
			}

			public override bool SupportsDraw
			{
				get
				{
					return true;
				}
			}

			protected override void DrawInternal(Camera Camera)
			{
				base.DrawInternal(Camera);

				foreach(World.PathEntity.SegmentEntity SegmentEntity in SegmentEntities)
				{
					SegmentEntity.Draw(Camera, true);
				}
			}

			public override bool SupportsDrawSprite
			{
				get
				{
					return true;
				}
			}

			protected override void DrawSpriteInternal(Camera Camera)
			{
				base.DrawSpriteInternal(Camera);

				// Point labels and segment labels appear only above WorldScale 4; each segment
				// then runs its own culling.
				if(Camera.WorldScale <= 4f)
				{
					return;
				}

				for(int i = 0;i < Chunk.Data.Positions.Length;i++)
				{
					RendererUtility.DrawTextSprite(Chunk.Data.Positions[i], "Point " + i.ToString(), Camera.WorldViewProjection, FontDrawFlags.Center | FontDrawFlags.VerticalCenter);
				}

				foreach(World.PathEntity.SegmentEntity SegmentEntity in SegmentEntities)
				{
					SegmentEntity.DrawSprite(Camera, true);
				}
			}

			/// <summary>
			/// One edge of a path. It stores only the index of its first point, so the endpoint
			/// properties read the path's point array on every access.
			/// </summary>
			public class SegmentEntity : World.Entity
			{
				public SegmentEntity(World.PathEntity PathEntity, int Index) : base(PathEntity.World, PathEntity.File)
				{
					this.PathEntity = PathEntity;
					this.Index = Index;

					BoundingBox = BoundingBox.FromPoints(new Vector3[]
						{
							Start,
							End,
						});

					Vector3 Delta = End - Start;

					Centre = Start + Delta / 2f;
					Length = Delta.Length();
				}

				protected override void OnAddInternal()
				{
					Node.PathSegmentEntities.Add(this);
				}

				protected override void OnRemoveInternal()
				{
					Node.PathSegmentEntities.Remove(this);
				}

				private readonly World.PathEntity PathEntity;
				private readonly int Index;

				private Vector3 Start
				{
					get
					{
						return PathEntity.Chunk.Data.Positions[Index];
					}
				}

				private Vector3 End
				{
					get
					{
						return PathEntity.Chunk.Data.Positions[Index + 1];
					}
				}

				private readonly BoundingBox BoundingBox;

				private readonly Vector3 Centre;
				private readonly float Length;

				protected override bool GoesInTree
				{
					get
					{
						return true;
					}
				}

				/// <summary>
				/// The sphere is centred on the midpoint with a radius of half the length, so it
				/// passes through both endpoints: (0,0,0) to (6,8,0) gives centre (3,4,0) and
				/// radius 5.
				/// </summary>
				public override BoundingSphere? GetBoundingSphere()
				{
					return new BoundingSphere(Centre, Length / 2f);
				}

				public override BoundingBox? GetBoundingBox()
				{
					return BoundingBox;
				}

				public override bool SupportsDraw
				{
					get
					{
						return true;
					}
				}

				protected override void DrawInternal(Camera Camera)
				{
					base.DrawInternal(Camera);

					// The colour blends from the start colour to the end colour, showing which way
					// the path runs.
					RendererUtility.DrawLine(Start, End, World.Theme.WorldPathEntitySegmentEntityColourStart, World.Theme.WorldPathEntitySegmentEntityColourEnd);
				}

				public override bool SupportsDrawSprite
				{
					get
					{
						return true;
					}
				}

				protected override void DrawSpriteInternal(Camera Camera)
				{
					base.DrawSpriteInternal(Camera);

					// There is no WorldScale threshold here; the owning PathEntity applies one
					// before calling this method.
					StringBuilder StringBuilder = new StringBuilder();

					if(World.MainWindow.showFileNamesToolStripMenuItem.Checked)
					{
						StringBuilder.AppendLine(File.ToString());
					}

					StringBuilder.AppendLine("Chunk index " + PathEntity.Chunk.Index.ToString());

					if(Node != null && World.MainWindow.showTreeNodeIndicesToolStripMenuItem.Checked)
					{
						StringBuilder.AppendLine("Tree node " + Node.Index.ToString());
					}

					RendererUtility.DrawTextSprite(Centre, StringBuilder.ToString(), Camera.WorldViewProjection, FontDrawFlags.Center | FontDrawFlags.VerticalCenter);
				}
			}
		}

		/// <summary>
		/// A named circle where roads meet. Roads, Connections and Sides start empty and are filled
		/// by RoadEntity once a road's segments have been sorted.
		/// </summary>
		public class IntersectionEntity : World.ChunkEntity<IntersectionData>
		{
			public readonly List<World.RoadEntity> Roads = new List<World.RoadEntity>();
			public readonly List<World.IntersectionEntity> Connections = new List<World.IntersectionEntity>();
			public readonly List<World.RoadEntity.SegmentEntity.Side> Sides = new List<World.RoadEntity.SegmentEntity.Side>();

			public string Name
			{
				get
				{
					return Chunk.Data.Name;
				}
			}

			public Vector3 Position
			{
				get
				{
					return Chunk.Data.Position;
				}
			}

			public float Radius
			{
				get
				{
					return Chunk.Data.Radius;
				}
			}

			public override string ToString()
			{
				return Name;
			}

			public IntersectionEntity(World World, File File, Chunk<IntersectionData> Chunk) : base(World, File, Chunk)
			{
			}

			public override BoundingSphere? GetBoundingSphere()
			{
				return new BoundingSphere(Chunk.Data.Position, Chunk.Data.Radius);
			}

			public override BoundingBox? GetBoundingBox()
			{
				// A cube of half-size Radius around the position, made by subtracting and adding
				// the scalar on every axis.
				return new BoundingBox(Chunk.Data.Position - Chunk.Data.Radius, Chunk.Data.Position + Chunk.Data.Radius);
			}

			public override bool SupportsDraw
			{
				get
				{
					return true;
				}
			}

			protected override void DrawInternal(Camera Camera)
			{
				base.DrawInternal(Camera);

				RendererUtility.DrawCircle(Chunk.Data.Position, Chunk.Data.Radius, World.Theme.WorldIntersectionEntityColour, 12);
			}

			public override bool SupportsDrawSprite
			{
				get
				{
					return true;
				}
			}

			protected override void DrawSpriteInternal(Camera Camera)
			{
				base.DrawSpriteInternal(Camera);

				if(Camera.WorldScale <= 2f)
				{
					return;
				}

				RendererUtility.DrawTextSprite(Chunk.Data.Position, Chunk.Data.Name, Camera.WorldViewProjection, FontDrawFlags.Center | FontDrawFlags.VerticalCenter);
			}
		}

		/// <summary>
		/// A wall line from the Fence2 child's start to its end, with its normal drawn from the
		/// midpoint.
		/// </summary>
		public class FenceEntity : World.ChunkEntity<FenceData>
		{
			protected readonly Chunk<Fence2Data> Chunk2;

			public FenceEntity(World World, File File, Chunk<FenceData> Chunk) : base(World, File, Chunk)
			{
				Chunk2 = (Chunk<Fence2Data>)Pure3D.Utility.FindChunk(this.Chunk, Pure3D.Chunk.Types.Fence2);

				BoundingBox = BoundingBox.FromPoints(new Vector3[]
					{
						Chunk2.Data.Start,
						Chunk2.Data.End,
					});

				Vector3 Delta = Chunk2.Data.End - Chunk2.Data.Start;

				Centre = Chunk2.Data.Start + Delta / 2f;
				Length = Delta.Length();
			}

			protected override void OnAddInternal()
			{
				Node.FenceEntities.Add(this);
			}

			protected override void OnRemoveInternal()
			{
				Node.FenceEntities.Remove(this);
			}

			private readonly BoundingBox BoundingBox;

			private readonly Vector3 Centre;
			private readonly float Length;

			protected override bool GoesInTree
			{
				get
				{
					return true;
				}
			}

			public override BoundingSphere? GetBoundingSphere()
			{
				return new BoundingSphere(Centre, Length / 2f);
			}

			public override BoundingBox? GetBoundingBox()
			{
				return BoundingBox;
			}

			public override bool SupportsDraw
			{
				get
				{
					return true;
				}
			}

			protected override void DrawInternal(Camera Camera)
			{
				base.DrawInternal(Camera);

				RendererUtility.DrawLine(Chunk2.Data.Start, Chunk2.Data.End, World.Theme.WorldFenceEntityColour, World.Theme.WorldFenceEntityColour);

				// The normal line starts at the midpoint and is five units long, assuming the
				// stored normal has unit length.
				RendererUtility.DrawLine(Centre, Centre + Chunk2.Data.Normal * 5f, World.Theme.WorldFenceEntityColourNormal, World.Theme.WorldFenceEntityColourNormal);
			}

			public override bool SupportsDrawSprite
			{
				get
				{
					return true;
				}
			}

			protected override void DrawSpriteInternal(Camera Camera)
			{
				base.DrawSpriteInternal(Camera);

				// Fence labels appear only above WorldScale 7.
				if(Camera.WorldScale <= 7f)
				{
					return;
				}

				StringBuilder StringBuilder = new StringBuilder();

				if(World.MainWindow.showFileNamesToolStripMenuItem.Checked)
				{
					StringBuilder.AppendLine(File.ToString());
				}

				StringBuilder.AppendLine("Chunk index " + Chunk.Index.ToString());

				if(Node != null && World.MainWindow.showTreeNodeIndicesToolStripMenuItem.Checked)
				{
					StringBuilder.AppendLine("Tree node " + Node.Index.ToString());
				}

				RendererUtility.DrawTextSprite(Centre, StringBuilder.ToString(), Camera.WorldViewProjection, FontDrawFlags.Center | FontDrawFlags.VerticalCenter);
			}
		}

		/// <summary>
		/// A spatial tree of binary split nodes read from TreeNode children. Other entities ask it
		/// through GetNode for the deepest node that fully holds their box. It can draw its split
		/// planes and node indices down to VisibleDepth.
		/// </summary>
		public class TreeEntity : World.ChunkEntity<TreeData>, IDisposable
		{
			public readonly List<Node2> Nodes = new List<World.TreeEntity.Node2>();

			/// <summary>
			/// Stays -1 for a tree with no nodes; otherwise it becomes the greatest node depth,
			/// with the root at 0.
			/// </summary>
			public readonly int MaxDepth = -1;

			/// <summary>
			/// Nodes at this depth or deeper are left out when drawing split lines; DrawSprite
			/// shows labels down to this depth.
			/// </summary>
			public int VisibleDepth;

			/// <summary>
			/// Nodes2 turns split-plane drawing on; Bounds turns the outline colour to the tree
			/// colour. Either one causes the outer box to be drawn.
			/// </summary>
			public bool Nodes2;
			public bool Bounds;

			public BoundingBox BoundingBox
			{
				get
				{
					return new BoundingBox(Chunk.Data.Minimum, Chunk.Data.Maximum);
				}
			}

			/// <summary>
			/// The first TreeNode chunk is the root. A tree with no node chunks throws here on any
			/// draw or lookup.
			/// </summary>
			private Node2 RootNode
			{
				get
				{
					return Nodes[0];
				}
			}

			/// <summary>
			/// Each node is added to Nodes only after its constructor returns, because Node2 takes
			/// Nodes.Count as its own index and looks up its parent among the nodes already added.
			/// </summary>
			public TreeEntity(World World, File File, Chunk<TreeData> Chunk) : base(World, File, Chunk)
			{
				foreach(Chunk TreeNodeChunk in Pure3D.Utility.FindChunks(Chunk, Pure3D.Chunk.Types.TreeNode))
				{
					World.TreeEntity.Node2 Node = new World.TreeEntity.Node2(this, (Chunk<TreeNodeData>)TreeNodeChunk);

					if(Node.Depth > MaxDepth)
					{
						MaxDepth = Node.Depth;
					}

					Nodes.Add(Node);
				}

				VisibleDepth = MaxDepth;
			}

			public override bool SupportsDraw
			{
				get
				{
					return true;
				}
			}

			private RendererUtility.VertexBufferMesh Mesh;
			private int MeshVisibleDepth;

			private Theme MeshTheme;

			protected override void DrawInternal(Camera Camera)
			{
				base.DrawInternal(Camera);

				if(Nodes2)
				{
					// The cached split-line mesh is reused only while VisibleDepth and the theme
					// match the values it was built with.
					if(Mesh != null && MeshVisibleDepth == VisibleDepth && MeshTheme == World.Theme)
					{
						Mesh.Draw();
					}
					else
					{
						Mesh?.Dispose();

						Mesh = new RendererUtility.VertexBufferMesh();

						RendererUtility.ITarget OldTarget = RendererUtility.Target;

						RendererUtility.SetTarget(new RendererUtility.Targets(OldTarget, Mesh));

						try
						{
							// Recursive drawing goes through the combined target, so the new mesh
							// captures every split line of the visible depths.
							RootNode.Draw(Camera);
						}
						finally
						{
							RendererUtility.SetTarget(OldTarget);
						}

						MeshVisibleDepth = VisibleDepth;
						MeshTheme = World.Theme;
					}
				}

				if(Bounds || Nodes2)
				{
					RendererUtility.DrawAAB(BoundingBox.Minimum, BoundingBox.Maximum, Bounds ? World.Theme.WorldTreeEntityColour : World.Theme.WorldTreeEntityNodeColour);
				}
			}

			public override bool SupportsDrawSprite
			{
				get
				{
					return true;
				}
			}

			protected override void DrawSpriteInternal(Camera Camera)
			{
				base.DrawSpriteInternal(Camera);

				// The label threshold scales with the visible fraction of the tree: VisibleDepth 3
				// of MaxDepth 6 hides labels at WorldScale 0.5 or below. When both are 0, the
				// division gives NaN, the comparison is false, and labels always draw.
				if(Camera.WorldScale <= 1f * ((float)VisibleDepth / (float)MaxDepth))
				{
					return;
				}

				RootNode.DrawSprite(Camera);
			}

			public World.TreeEntity.Node2 GetNode(BoundingBox BoundingBox)
			{
				return RootNode.GetNode(BoundingBox);
			}

			#region IDisposable Support
			private bool disposedValue = false;

			protected virtual void Dispose(bool disposing)
			{
				if(!disposedValue)
				{
					if(disposing && Mesh != null)
					{
						Mesh.Dispose();
						Mesh = null;
					}

					disposedValue = true;
				}
			}

			public void Dispose()
			{
				Dispose(true);
			}
			#endregion

			/// <summary>
			/// One node of the split tree. It stores a clipped box, children linked by the parent
			/// offset, and per-type lists of the entities placed in it.
			/// </summary>
			public class Node2
			{
				/// <summary>
				/// Slack in world units that lets a box touching a split plane still go down into
				/// one child in GetNode.
				/// </summary>
				private const float Tolerance = 0.02f;

				private readonly World.TreeEntity TreeEntity;
				private readonly Chunk<TreeNodeData> Chunk;
				public readonly Chunk<TreeNode2Data> Chunk2;
				public readonly int Index;

				private readonly World.TreeEntity.Node2 Parent;
				private World.TreeEntity.Node2 LeftNode;
				private World.TreeEntity.Node2 RightNode;

				private BoundingBox BoundingBox;
				private Vector3 Size;
				private Vector3 Centre;

				public readonly int Depth;

				/// <summary>
				/// Filled and emptied by each entity type's OnAddInternal and OnRemoveInternal;
				/// node placement alone does not fill them.
				/// </summary>
				public readonly List<World.FenceEntity> FenceEntities = new List<World.FenceEntity>();
				public readonly List<World.PathEntity.SegmentEntity> PathSegmentEntities = new List<World.PathEntity.SegmentEntity>();
				public readonly List<World.RoadEntity.SegmentEntity> RoadSegmentEntities = new List<World.RoadEntity.SegmentEntity>();
				public readonly List<World.Entity> StaticEntities = new List<World.Entity>();
				public readonly List<World.IntersectEntity> IntersectEntities = new List<World.IntersectEntity>();
				public readonly List<World.Entity> StaticPhysEntities = new List<World.Entity>();

				public Node2(World.TreeEntity TreeEntity, Chunk<TreeNodeData> Chunk)
				{
					this.TreeEntity = TreeEntity;
					this.Chunk = Chunk;

					Chunk2 = (Chunk<TreeNode2Data>)Pure3D.Utility.FindChunk(this.Chunk, Pure3D.Chunk.Types.TreeNode2);

					// The node's position in TreeEntity.Nodes, which works only if nodes are built
					// and added one at a time in chunk order.
					Index = TreeEntity.Nodes.Count;

					// ParentOffset is relative to this node's index and is added to it. The node
					// at index 0 is the root and has no parent.
					Parent = ((Index != 0) ? TreeEntity.Nodes[Index + this.Chunk.Data.ParentOffset] : null);
					// Registering with the parent comes first, so the parent's RightNode is
					// already set when the clipping code below checks whether this node is its
					// right child.
					Parent?.AddChild(this);

					if(Parent != null)
					{
						// The child starts from the parent's box and is cut at the parent's split.
						// For a parent spanning x 0 to 100 split on X at 40, the left child spans
						// 0 to 40 and the right child 40 to 100.
						BoundingBox = Parent.BoundingBox;

						switch(Parent.Chunk2.Data.SplitAxis)
						{
						case TreeNode2Data.Axes.X:
							{
								if(Parent.RightNode == this)
								{
									BoundingBox.Minimum.X = Parent.Chunk2.Data.SplitPosition;
								}
								else
								{
									BoundingBox.Maximum.X = Parent.Chunk2.Data.SplitPosition;
								}
							}
							break;
						case TreeNode2Data.Axes.Y:
							{
								// A Y split signals the debugger but is still clipped like the
								// other axes.
								Debugger.Break();

								if(Parent.RightNode == this)
								{
									BoundingBox.Minimum.Y = Parent.Chunk2.Data.SplitPosition;
								}
								else
								{
									BoundingBox.Maximum.Y = Parent.Chunk2.Data.SplitPosition;
								}
							}
							break;
						case TreeNode2Data.Axes.Z:
							{
								if(Parent.RightNode == this)
								{
									BoundingBox.Minimum.Z = Parent.Chunk2.Data.SplitPosition;
								}
								else
								{
									BoundingBox.Maximum.Z = Parent.Chunk2.Data.SplitPosition;
								}
							}
							break;
						default:
							{
								Debugger.Break();
							}
							break;
						}
					}
					else
					{
						BoundingBox = this.TreeEntity.BoundingBox;
					}

					Size = BoundingBox.Maximum - BoundingBox.Minimum;
					Centre = BoundingBox.Minimum + (Size / 2f);

					// The root has depth 0, and each child is one deeper than its parent.
					Depth = (Parent?.Depth ?? -1) + 1;
				}

				/// <summary>
				/// The first child is placed on the left and the second on the right; a third child
				/// signals the debugger and is not stored.
				/// </summary>
				public void AddChild(World.TreeEntity.Node2 Node)
				{
					if(LeftNode == null)
					{
						LeftNode = Node;
					}
					else if(RightNode == null)
					{
						RightNode = Node;
					}
					else
					{
						Debugger.Break();
					}
				}

				/// <summary>
				/// Children are drawn first, then this node's split line. Nodes at VisibleDepth or
				/// deeper are skipped with all their descendants.
				/// </summary>
				public void Draw(Camera Camera)
				{
					if(Depth >= TreeEntity.VisibleDepth)
					{
						return;
					}

					LeftNode?.Draw(Camera);
					RightNode?.Draw(Camera);

					switch(Chunk2.Data.SplitAxis)
					{
					case TreeNode2Data.Axes.X:
						{
							// The split is shown as one diagonal across the split plane, from the
							// box's low corner to its high corner on that plane; only X and Z
							// splits draw a line.
							RendererUtility.DrawLine(new Vector3(Chunk2.Data.SplitPosition, BoundingBox.Minimum.Y, BoundingBox.Minimum.Z), new Vector3(Chunk2.Data.SplitPosition, BoundingBox.Maximum.Y, BoundingBox.Maximum.Z), TreeEntity.World.Theme.WorldTreeEntityNodeColour, TreeEntity.World.Theme.WorldTreeEntityNodeColour);
						}
						break;
					case TreeNode2Data.Axes.Z:
						{
							RendererUtility.DrawLine(new Vector3(BoundingBox.Minimum.X, BoundingBox.Minimum.Y, Chunk2.Data.SplitPosition), new Vector3(BoundingBox.Maximum.X, BoundingBox.Maximum.Y, Chunk2.Data.SplitPosition), TreeEntity.World.Theme.WorldTreeEntityNodeColour, TreeEntity.World.Theme.WorldTreeEntityNodeColour);
						}
						break;
					}
				}

				/// <summary>
				/// Index labels go on leaves and on nodes exactly at VisibleDepth, at the node's
				/// box centre; nothing deeper is visited.
				/// </summary>
				public void DrawSprite(Camera Camera)
				{
					if(Depth >= (TreeEntity.VisibleDepth + 1))
					{
						return;
					}

					if(LeftNode == null || Depth == TreeEntity.VisibleDepth)
					{
						RendererUtility.DrawTextSprite(Centre, Index.ToString(), Camera.WorldViewProjection, FontDrawFlags.Center | FontDrawFlags.VerticalCenter);
					}

					LeftNode?.DrawSprite(Camera);
					RightNode?.DrawSprite(Camera);
				}

				/// <summary>
				/// Goes down while the box lies wholly on one side of the split, allowing for
				/// Tolerance, and returns the first node whose split the box straddles, or a leaf.
				/// With a split at X 40, a box from 39.99 to 50 goes right, since 39.99 is above
				/// 39.98.
				/// </summary>
				public World.TreeEntity.Node2 GetNode(BoundingBox BoundingBox)
				{
					switch(Chunk2.Data.SplitAxis)
					{
					case TreeNode2Data.Axes.X:
						{
							if(BoundingBox.Minimum.X > (Chunk2.Data.SplitPosition - Tolerance))
							{
								return RightNode.GetNode(BoundingBox);
							}
							else if(BoundingBox.Maximum.X < (Chunk2.Data.SplitPosition + Tolerance))
							{
								return LeftNode.GetNode(BoundingBox);
							}
						}
						break;
					case TreeNode2Data.Axes.Y:
						{
							if(BoundingBox.Minimum.Y > (Chunk2.Data.SplitPosition - Tolerance))
							{
								return RightNode.GetNode(BoundingBox);
							}
							else if(BoundingBox.Maximum.Y < (Chunk2.Data.SplitPosition + Tolerance))
							{
								return LeftNode.GetNode(BoundingBox);
							}
						}
						break;
					case TreeNode2Data.Axes.Z:
						{
							if(BoundingBox.Minimum.Z > (Chunk2.Data.SplitPosition - Tolerance))
							{
								return RightNode.GetNode(BoundingBox);
							}
							else if(BoundingBox.Maximum.Z < (Chunk2.Data.SplitPosition + Tolerance))
							{
								return LeftNode.GetNode(BoundingBox);
							}
						}
						break;
					// A node with no split axis takes the box itself.
					case TreeNode2Data.Axes.None:
						{
						}
						break;
					default:
						{
							Debugger.Break();
						}
						break;
					}

					return this;
				}

				/// <summary>
				/// Children are always assigned left first, so a missing left child means no
				/// children at all.
				/// </summary>
				public bool IsLeaf()
				{
					return LeftNode == null;
				}
			}
		}

		/// <summary>
		/// Base of everything World draws. It provides optional bounds for culling, optional
		/// placement in a tree node, statistics-counting draw entry points, and a sort key.
		/// </summary>
		public abstract class Entity : IComparable<World.Entity>
		{
			public readonly File File;

			protected World World;

			/// <summary>
			/// Set once by OnAdd when the entity goes in a tree and a tree is loaded; stays null
			/// otherwise, and OnRemove then does nothing.
			/// </summary>
			protected World.TreeEntity.Node2 Node;

			protected virtual bool GoesInTree
			{
				get
				{
					return false;
				}
			}

			public Entity(World World, File File)
			{
				this.World = World;
				this.File = File;
			}

			protected virtual void OnAddInternal()
			{
			}

			/// <summary>
			/// Entities that do not go in the tree, or that already have a node, are left alone;
			/// the second case also signals the debugger. Without a loaded tree, Node stays null
			/// and OnAddInternal is never called.
			/// </summary>
			public virtual void OnAdd()
			{
				if(!GoesInTree)
				{
					return;
				}

				if(Node != null)
				{
					Debugger.Break();
					return;
				}

				// Value throws InvalidOperationException if an entity that goes in the tree
				// reports no bounding box.
				Node = World.TreeEntity2?.GetNode(GetBoundingBox().Value);

				if(Node != null)
				{
					OnAddInternal();
				}
			}

			protected virtual void OnRemoveInternal()
			{
			}

			public virtual void OnRemove()
			{
				if(Node == null)
				{
					return;
				}

				OnRemoveInternal();
			}

			public virtual BoundingSphere? GetBoundingSphere()
			{
				return null;
			}

			public virtual BoundingBox? GetBoundingBox()
			{
				return null;
			}

			/// <summary>
			/// By default the position is the bounding sphere's centre, or null when there is no
			/// sphere.
			/// </summary>
			protected virtual Vector3? GetPosition()
			{
				return GetBoundingSphere()?.Center;
			}

			public virtual bool SupportsDraw
			{
				get
				{
					return false;
				}
			}

			protected virtual void DrawInternal(Camera Camera)
			{
			}

			/// <summary>
			/// Tests the sphere against the frustum if there is one, otherwise the position point.
			/// An entity with neither is always treated as on screen.
			/// </summary>
			public virtual bool IsOnScreen(Camera Camera)
			{
				BoundingSphere? BoundingSphere = GetBoundingSphere();

				if(BoundingSphere != null)
				{
					if(Camera.Frustum.Contains(BoundingSphere.Value) == ContainmentType.Disjoint)
					{
						return false;
					}
				}
				else
				{
					Vector3? Vector = GetPosition();

					if(Vector != null)
					{
						if(Camera.Frustum.Contains(Vector.Value) == ContainmentType.Disjoint)
						{
							return false;
						}
					}
				}

				return true;
			}

			/// <summary>
			/// The total counter counts every call. Passing false skips culling for callers that
			/// culled already, such as View, and the draw is then counted as on screen.
			/// </summary>
			public void Draw(Camera Camera, bool OnScreen = true)
			{
				World.EntitiesDrawn++;

				if(OnScreen)
				{
					if(!IsOnScreen(Camera))
					{
						return;
					}
				}

				World.EntitiesDrawnOnScreen++;

				DrawInternal(Camera);
			}

			public virtual bool SupportsDrawSprite
			{
				get
				{
					return false;
				}
			}

			public virtual bool IsSpriteOnScreen(Camera Camera)
			{
				return IsOnScreen(Camera);
			}

			protected virtual void DrawSpriteInternal(Camera Camera)
			{
			}

			/// <summary>
			/// Same counting and culling pattern as Draw, using IsSpriteOnScreen for the test.
			/// </summary>
			public virtual void DrawSprite(Camera Camera, bool OnScreen = true)
			{
				World.EntitySpritesDrawn++;

				if(OnScreen)
				{
					if(!IsSpriteOnScreen(Camera))
					{
						return;
					}
				}

				World.EntitySpritesDrawnOnScreen++;

				DrawSpriteInternal(Camera);
			}

			protected virtual int SortOrder
			{
				get
				{
					return 0;
				}
			}

			/// <summary>
			/// Orders entities by ascending SortOrder; every type shown here keeps the default of
			/// 0, so they all compare equal.
			/// </summary>
			public int CompareTo(World.Entity other)
			{
				return SortOrder.CompareTo(other.SortOrder);
			}
		}

		/// <summary>
		/// Adds the typed chunk that each concrete entity reads its data from.
		/// </summary>
		public abstract class ChunkEntity<T> : World.Entity where T : Pure3D.Chunk.Data
		{
			public readonly Chunk<T> Chunk;

			public ChunkEntity(World World, File File, Chunk<T> Chunk) : base(World, File)
			{
				this.Chunk = Chunk;
			}
		}

		/// <summary>
		/// Base for chunks placed many times through an InstanceList child. Each placement's
		/// transform chunk becomes an Instance entity made by the subclass.
		/// </summary>
		public abstract class ChunkInstanceEntity<T> : World.ChunkEntity<T> where T : Pure3D.Chunk.Data
		{
			public ChunkInstanceEntity(World World, File File, Chunk<T> Chunk) : base(World, File, Chunk)
			{
			}

			protected abstract World.ChunkInstanceEntity<T>.Instance CreateInstance(Chunk<OldScenegraphTransformData> Chunk);

			/// <summary>
			/// Instances are created here rather than in the constructor, because subclass
			/// constructors run after this base class's constructor and set fields such as
			/// BoundingBox that the instances read.
			/// </summary>
			public override void OnAdd()
			{
				Pure3D.Chunk InstanceListChunk = Pure3D.Utility.FindChunk(this.Chunk, Pure3D.Chunk.Types.InstanceList);

				foreach(Chunk OldScenegraphTransformChunk in Utility.GetInstanceOldScenegraphTransformChunks(InstanceListChunk))
				{
					AddInstance(CreateInstance((Chunk<OldScenegraphTransformData>)OldScenegraphTransformChunk));
				}

				// The owner itself keeps the default GoesInTree of false in the shown subclasses,
				// so only its instances are placed in the tree.
				base.OnAdd();
			}

			private void AddInstance(World.ChunkInstanceEntity<T>.Instance Instance)
			{
				Instances.Add(Instance);
				World.AddEntity(Instance);
			}

			private readonly List<World.ChunkInstanceEntity<T>.Instance> Instances = new List<World.ChunkInstanceEntity<T>.Instance>();

			public abstract class Instance : World.ChunkEntity<OldScenegraphTransformData>
			{
				public Instance(World.ChunkInstanceEntity<T> ChunkInstanceEntity, Chunk<OldScenegraphTransformData> Chunk) : base(ChunkInstanceEntity.World, ChunkInstanceEntity.File, Chunk)
				{
					this.ChunkInstanceEntity = ChunkInstanceEntity;
				}

				protected readonly World.ChunkInstanceEntity<T> ChunkInstanceEntity;
			}
		}

		/// <summary>
		/// Keeps per-frame culled copies of the world's active lists, so drawing loops over only
		/// what the camera can see.
		/// </summary>
		public class View
		{
			public View()
			{
			}

			public readonly List<World.Entity> OnScreenEntities = new List<World.Entity>();
			public readonly List<World.Entity> SpriteOnScreenEntities = new List<World.Entity>();

			/// <summary>
			/// Both lists are emptied first, so a null camera or world leaves nothing to draw
			/// instead of stale entries.
			/// </summary>
			public void UpdateOnScreenEntities(World World, Camera Camera)
			{
				OnScreenEntities.Clear();
				SpriteOnScreenEntities.Clear();

				if(Camera != null && World != null)
				{
					foreach(World.Entity Entity in World.ActiveEntities)
					{
						if(Entity.IsOnScreen(Camera))
						{
							OnScreenEntities.Add(Entity);
						}
					}

					foreach(World.Entity Entity in World.SpriteActiveEntities)
					{
						if(Entity.IsSpriteOnScreen(Camera))
						{
							SpriteOnScreenEntities.Add(Entity);
						}
					}
				}
			}

			/// <summary>
			/// Passes false because the list was already culled in UpdateOnScreenEntities; the
			/// statistics still count each call as on screen.
			/// </summary>
			public void Draw(Camera Camera)
			{
				foreach(World.Entity Entity in OnScreenEntities)
				{
					Entity.Draw(Camera, false);
				}
			}

			public void DrawSprite(Camera Camera)
			{
				foreach(World.Entity Entity in SpriteOnScreenEntities)
				{
					Entity.DrawSprite(Camera, false);
				}
			}
		}
	}
}
