/*
 * Hosts a viewer for Pure3D map files. It turns paths into File objects, picks the one file with a
 * Tree chunk as the terra file, and adds the zone files its locator data points to. It builds or
 * extends a World from those files and lists each file as a checkable node in the sidebar tree.
 * UpdateActiveEntities then rebuilds the drawn and labelled entity lists from the View menu
 * checks. UpdateLock and SettingsUpdateLock are counters that mute change handlers and settings
 * writes during programmatic updates. Painting runs Present, Render and Draw through the
 * ViewportManager, and a one-second timer turns the frame count into FramesLastSecond.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer
{
	public class MainWindow : Form
	{
		/// <summary>
		/// Keeps at most one menu item of a group checked. Passing the item already held does
		/// nothing. Passing null unchecks the held item and leaves the group with no check.
		/// </summary>
		private sealed class CheckedItem
		{
			private ToolStripMenuItem Item;

			public void Set(ToolStripMenuItem Item)
			{
				if (this.Item == Item)
				{
					return;
				}
				if (this.Item != null)
				{
					this.Item.Checked = false;
				}
				this.Item = Item;
				if (this.Item != null)
				{
					this.Item.Checked = true;
				}
			}
		}

		/// <summary>
		/// Adds entity statistics to the debug overlay. World-wide counts appear only when HasWorld
		/// is true. The on-screen counts are summed over every active world viewport, so they
		/// appear even with no world and then add up to zero.
		/// </summary>
		private class WorldDebugInfoProvider : DebugInfoViewport.IProvider
		{
			private readonly MainWindow MainWindow;

			public WorldDebugInfoProvider(MainWindow MainWindow)
			{
				this.MainWindow = MainWindow;
			}

			public void AppendDebugInfo(StringBuilder StringBuilder)
			{
				if (MainWindow.HasWorld)
				{
					StringBuilder.AppendLine("Loaded entities: " + MainWindow.World.LoadedEntities.Count);
					StringBuilder.AppendLine("Active entities: " + MainWindow.World.ActiveEntities.Count);
				}
				long OnScreenEntities = 0L;
				long SpriteOnScreenEntities = 0L;
				foreach (WorldViewport activeWorldViewport in MainWindow.ActiveWorldViewports)
				{
					OnScreenEntities += activeWorldViewport.WorldView.OnScreenEntities.Count;
					SpriteOnScreenEntities += activeWorldViewport.WorldView.SpriteOnScreenEntities.Count;
				}
				StringBuilder.AppendLine("On screen entities: " + OnScreenEntities);
				if (MainWindow.HasWorld)
				{
					StringBuilder.AppendLine("Sprite active entities: " + MainWindow.World.SpriteActiveEntities.Count);
				}
				StringBuilder.AppendLine("Sprite on screen entities: " + SpriteOnScreenEntities);
				if (MainWindow.HasWorld)
				{
					StringBuilder.AppendLine("Entities drawn: " + MainWindow.World.EntitiesDrawn);
					StringBuilder.AppendLine("Entities drawn on screen: " + MainWindow.World.EntitiesDrawnOnScreen);
					StringBuilder.AppendLine("Entity sprites drawn: " + MainWindow.World.EntitySpritesDrawn);
					StringBuilder.AppendLine("Entity sprites drawn on screen: " + MainWindow.World.EntitySpritesDrawnOnScreen);
				}
			}
		}

		/// <summary>
		/// Adds the frame rate line only while ShouldProcess is true; otherwise it appends nothing.
		/// </summary>
		private class FramesLastSecondProvider : DebugInfoViewport.IProvider
		{
			private readonly MainWindow MainWindow;

			public FramesLastSecondProvider(MainWindow MainWindow)
			{
				this.MainWindow = MainWindow;
			}

			public void AppendDebugInfo(StringBuilder StringBuilder)
			{
				if (!MainWindow.ShouldProcess)
				{
					return;
				}
				StringBuilder.AppendLine("Frames last second: " + MainWindow.FramesLastSecond);
			}
		}

		public bool FullScreen
		{
			get;
			private set;
		}

		public World World
		{
			get;
			private set;
		}

		/// <summary>
		/// Uses a null-conditional because resize and tool activation can run before the
		/// constructor assigns ViewportManager.
		/// </summary>
		public InputViewport CursorViewport
		{
			get
			{
				return ViewportManager?.CursorViewport;
			}
		}

		public WorldViewport CursorWorldViewport
		{
			get
			{
				return CursorViewport as WorldViewport;
			}
		}

		public Camera CursorCamera
		{
			get
			{
				return CursorWorldViewport?.ActiveCamera;
			}
		}

		/// <summary>
		/// Falls back to the main viewport when the pointer is not over a world viewport, so tool
		/// text and camera queries still have a target.
		/// </summary>
		private WorldViewport CursorWorldOrMainViewport
		{
			get
			{
				return CursorWorldViewport ?? MainViewport;
			}
		}

		public Camera CursorOrMainCamera
		{
			get
			{
				return CursorWorldOrMainViewport?.ActiveCamera;
			}
		}

		public Tool ActiveTool
		{
			get;
			private set;
		}

		public Theme ActiveTheme
		{
			get;
			private set;
		}

		/// <summary>
		/// Every camera here is reset together when a load asks for a reset or the user picks Reset
		/// viewport.
		/// </summary>
		private readonly List<Camera> Cameras = new List<Camera>();

		/// <summary>
		/// Iterated for the debug on-screen counts and by InvalidateOnScreen; this class only reads
		/// it.
		/// </summary>
		public readonly List<WorldViewport> ActiveWorldViewports = new List<WorldViewport>();

		private readonly List<Tool> Tools = new List<Tool>();

		private readonly List<Theme> Themes = new List<Theme>();

		private readonly List<File> LoadedFiles = new List<File>();

		/// <summary>
		/// Keyed by File.Path. LoadFiles uses it to notice a dropped or opened file that is already
		/// loaded and just re-show it.
		/// </summary>
		private readonly Dictionary<string, File> LoadedFilesByName = new Dictionary<string, File>();

		/// <summary>
		/// Starts at 1 so the checked-changed and value-changed handlers do nothing while the
		/// designer and constructor set initial states. MainWindow_Load decrements it to 0, and
		/// handlers act only while it is 0 or less.
		/// </summary>
		private int UpdateLock = 1;

		private readonly CheckedItem CheckedToolItem = new CheckedItem();

		private readonly CheckedItem CheckedThemeItem = new CheckedItem();

		/// <summary>
		/// Saved when entering full screen so that leaving it can restore the windowed bounds and
		/// maximised state.
		/// </summary>
		private bool WindowedMaximised;

		private Rectangle WindowedRectangle;

		private Renderer.SwapChain SwapChain;

		public readonly ViewportManager ViewportManager;

		private readonly WorldViewport MainViewport;

		private readonly DebugInfoViewport DebugInfoViewport;

		/// <summary>
		/// When set, the next mouse-move event is swallowed once and then the flag clears.
		/// </summary>
		private bool IgnoreNextMouseMove;

		/// <summary>
		/// Holds the checked state each setting item had before its stored value was applied. Reset
		/// entities returns items to these states.
		/// </summary>
		private readonly Dictionary<ToolStripMenuItem, bool> SettingItemDefaultValues = new Dictionary<ToolStripMenuItem, bool>();

		private readonly Dictionary<ToolStripMenuItem, string[]> SettingItemPaths = new Dictionary<ToolStripMenuItem, string[]>();

		/// <summary>
		/// Only the entity items registered with Entity true; enable all, disable all and reset
		/// entities act on this list.
		/// </summary>
		private readonly List<ToolStripMenuItem> ViewEntitySettingItems = new List<ToolStripMenuItem>();

		/// <summary>
		/// While above zero, check changes on setting items are not written back to
		/// Program.Settings.
		/// </summary>
		private int SettingsUpdateLock;

		/// <summary>
		/// Parallel to Program.Renderer.MultiSampleTypes, so an index found in that list selects
		/// the matching menu item here.
		/// </summary>
		private readonly List<ToolStripMenuItem> AntialiasingItems = new List<ToolStripMenuItem>();

		private readonly CheckedItem CheckedAntialiasingItem = new CheckedItem();

		private ToolStripMenuItem NoneAntialiasingItem;

		private IDropTargetHelper DropTargetHelper;

		private long FramesThisSecond;

		private IContainer components;

		private Panel panel1;

		private MenuStrip menuStrip1;

		private ContextMenuStrip contextMenuStrip1;

		private NumericUpDown numericUpDown1;

		public RenderPanel renderPanel1;

		private ExplorerThemedTreeView explorerThemedTreeView1;

		private ToolStripMenuItem viewToolStripMenuItem;

		private ToolStripMenuItem treeToolStripMenuItem;

		private ToolStripMenuItem fencesToolStripMenuItem;

		private ToolStripMenuItem intersectionsToolStripMenuItem;

		private ToolStripMenuItem roadsToolStripMenuItem;

		private ToolStripMenuItem pathsToolStripMenuItem;

		private ToolStripMenuItem locatorsToolStripMenuItem;

		private ToolStripMenuItem sphereTriggersToolStripMenuItem;

		private ToolStripMenuItem rectangularTriggersToolStripMenuItem;

		public ToolStripMenuItem drawToolStripMenuItem;

		public ToolStripMenuItem drawToolStripMenuItem1;

		public ToolStripMenuItem drawToolStripMenuItem2;

		public ToolStripMenuItem drawToolStripMenuItem3;

		public ToolStripMenuItem drawToolStripMenuItem4;

		public ToolStripMenuItem drawToolStripMenuItem5;

		public ToolStripMenuItem drawToolStripMenuItem6;

		public ToolStripMenuItem drawNodesToolStripMenuItem;

		private Label label1;

		private ToolStripSeparator toolStripMenuItem1;

		private ToolStripMenuItem antialiasingToolStripMenuItem;

		private ToolStripMenuItem toolsToolStripMenuItem;

		private Label label2;

		private ToolStripMenuItem fileToolStripMenuItem;

		private ToolStripMenuItem openToolStripMenuItem;

		private ToolStripSeparator toolStripMenuItem2;

		private ToolStripMenuItem reloadToolStripMenuItem;

		private ToolStripMenuItem unloadToolStripMenuItem;

		private ToolStripSeparator toolStripMenuItem3;

		private ToolStripMenuItem exitToolStripMenuItem;

		private ToolStripMenuItem fullScreenToolStripMenuItem;

		private ToolStripMenuItem autohideMenuToolStripMenuItem;

		private ToolStripMenuItem showSidebarToolStripMenuItem;

		private ToolStripSeparator toolStripMenuItem4;

		private ToolStripMenuItem saveImageToolStripMenuItem;

		public ToolStripMenuItem showFileNamesToolStripMenuItem;

		public ToolStripMenuItem showTreeNodeIndicesToolStripMenuItem;

		private ToolStripMenuItem intersectsToolStripMenuItem;

		private ToolStripMenuItem themeToolStripMenuItem;

		private Timer timer1;

		public ToolStripMenuItem drawBoundsToolStripMenuItem1;

		public ToolStripMenuItem drawShapeToolStripMenuItem;

		public ToolStripMenuItem drawToolStripMenuItem7;

		private ToolStripSeparator toolStripMenuItem5;

		private ToolStripMenuItem disableAllToolStripMenuItem;

		private ToolStripSeparator toolStripMenuItem6;

		private ToolStripMenuItem showAllFilesToolStripMenuItem;

		public ToolStripMenuItem showDebugInfoToolStripMenuItem;

		private ToolStripMenuItem enableAllEntitiesToolStripMenuItem;

		private ToolStripMenuItem hideAllFilesToolStripMenuItem;

		public ToolStripMenuItem showNodeIndicesToolStripMenuItem;

		public ToolStripMenuItem drawBoundsToolStripMenuItem;

		public ToolStripMenuItem showChunkIndicesToolStripMenuItem;

		public ToolStripMenuItem showNamesToolStripMenuItem;

		public ToolStripMenuItem showNamesToolStripMenuItem1;

		public ToolStripMenuItem showNamesAndPointIndicesToolStripMenuItem;

		public ToolStripMenuItem showNamesToolStripMenuItem2;

		public ToolStripMenuItem showNamesToolStripMenuItem3;

		public ToolStripMenuItem showNamesToolStripMenuItem4;

		public ToolStripMenuItem showChunkIndicesToolStripMenuItem1;

		public ToolStripMenuItem colourBySurfaceTypeToolStripMenuItem;

		private ToolStripMenuItem resetViewportToolStripMenuItem;

		private ToolStripMenuItem resetEntitiesToolStripMenuItem;

		public long FramesLastSecond
		{
			get;
			private set;
		}

		/// <summary>
		/// Tools and themes are registered first because their menu items must exist before SetTool
		/// and SetTheme check them. ViewportManager is still null at that point, so tool activation
		/// skips its initial mouse move. The main world viewport is added before the debug overlay
		/// viewport.
		/// </summary>
		public MainWindow()
		{
			InitializeComponent();
			renderPanel1.MouseWheel += new MouseEventHandler(MainWindow_MouseWheel);
			AddTool(new PanTool(this));
			AddTool(new PositionMeasureTool(this));
			AddTool(new MeasureRoadsTool(this));
			foreach (Theme Theme in DefaultThemes.CreateThemes())
			{
				AddTheme(Theme);
			}
			themeToolStripMenuItem.Available = Themes.Count > 1;
			if (Tools.Count > 0)
			{
				SetTool(Tools[0]);
			}
			if (Themes.Count > 0)
			{
				SetTheme(Themes[0]);
			}
			ViewportManager = new ViewportManager(this);
			TopCamera topCamera = new TopCamera();
			AddCamera(topCamera);
			MainViewport = new WorldViewport(this);
			ViewportManager.Add(MainViewport, true);
			MainViewport.SetCamera(topCamera);
			DebugInfoViewport = new DebugInfoViewport(this);
			DebugInfoViewport.Providers.Add(RendererUtility.DebugInfoProvider);
			DebugInfoViewport.Providers.Add(new WorldDebugInfoProvider(this));
			DebugInfoViewport.Providers.Add(new FramesLastSecondProvider(this));
			DebugInfoViewport.Providers.Add(ViewportManager);
			ViewportManager.Add(DebugInfoViewport, true);
		}

		/// <summary>
		/// The shortcut label is the tool's 1-based position, matching the D1 to D9 keys in
		/// MainWindow_KeyDown. From the tenth tool on there is no label, because those tools have
		/// no key.
		/// </summary>
		private void AddTool(Tool Tool)
		{
			Tools.Add(Tool);
			Tool.Item = new ToolStripMenuItem(Tool.ToString(), null, delegate
			{
				SetTool(Tool);
			});
			if (Tools.Count < 10)
			{
				Tool.Item.ShortcutKeyDisplayString = Tools.Count.ToString();
			}
			toolsToolStripMenuItem.DropDownItems.Add(Tool.Item);
		}

		/// <summary>
		/// Subscribes to the tool's cursor changes so the render panel follows them. When the
		/// pointer is already over a world viewport, it sends a mouse move so the tool reacts to
		/// the current position at once.
		/// </summary>
		private void OnToolActivate(Tool Tool)
		{
			Tool.OnActivate();
			renderPanel1.Cursor = Tool.Cursor;
			Tool.CursorChanged += Tool_CursorChanged;
			if (CursorWorldViewport != null)
			{
				Tool.OnMouseMove();
			}
		}

		private void Tool_CursorChanged(object sender, Tool.CursorChangedEventArgs e)
		{
			renderPanel1.Cursor = e.Cursor;
		}

		/// <summary>
		/// Cancels any action in progress before deactivating. It then unhooks the cursor event,
		/// clears the cursor and ActiveTool, and repaints so the tool's overlay, drawn in Draw,
		/// disappears.
		/// </summary>
		private void OnToolDeactivate(Tool Tool)
		{
			Tool.OnCancel();
			Tool.OnDeactivate();
			Tool.CursorChanged -= Tool_CursorChanged;
			renderPanel1.Cursor = null;
			ActiveTool = null;
			renderPanel1.Invalidate();
		}

		/// <summary>
		/// Releases mouse capture first so a drag started under the old tool ends before the
		/// switch. Picking the active tool again is a no-op.
		/// </summary>
		private void SetTool(Tool Tool)
		{
			if (ActiveTool == Tool)
			{
				return;
			}
			renderPanel1.Capture = false;
			if (ActiveTool != null)
			{
				OnToolDeactivate(ActiveTool);
			}
			ActiveTool = Tool;
			if (ActiveTool != null)
			{
				OnToolActivate(ActiveTool);
			}
			CheckedToolItem.Set(ActiveTool.Item);
		}

		private void AddTheme(Theme Theme)
		{
			Themes.Add(Theme);
			Theme.Item = new ToolStripMenuItem(Theme.ToString(), null, delegate
			{
				SetTheme(Theme);
			});
			themeToolStripMenuItem.DropDownItems.Add(Theme.Item);
		}

		/// <summary>
		/// Tells the active tool about the new theme and repaints. The checked mark in the Theme
		/// menu follows ActiveTheme.
		/// </summary>
		private void SetTheme(Theme Theme)
		{
			if (ActiveTheme == Theme)
			{
				return;
			}
			ActiveTheme = Theme;
			ActiveTool?.OnThemeChanged();
			renderPanel1.Invalidate();
			CheckedThemeItem.Set(ActiveTheme.Item);
		}

		private void AddCamera(Camera Camera)
		{
			Cameras.Add(Camera);
		}

		/// <summary>
		/// Entering full screen drops maximisation first, so the saved rectangle is the normal
		/// window bounds rather than the maximised ones. The form then goes borderless and covers
		/// the bounds of the screen it is on. Leaving restores the border, then the saved bounds,
		/// then maximisation.
		/// </summary>
		public void SetFullScreen(bool FullScreen)
		{
			if (FullScreen == this.FullScreen)
			{
				return;
			}
			this.FullScreen = FullScreen;
			if (FullScreen)
			{
				WindowedMaximised = base.WindowState == FormWindowState.Maximized;
				if (WindowedMaximised)
				{
					base.WindowState = FormWindowState.Normal;
				}
				WindowedRectangle = new Rectangle(base.Location, base.Size);
				base.FormBorderStyle = FormBorderStyle.None;
				Screen screen = Screen.FromControl(this);
				base.Location = screen.Bounds.Location;
				base.Size = screen.Bounds.Size;
			}
			else
			{
				base.FormBorderStyle = FormBorderStyle.Sizable;
				base.Location = WindowedRectangle.Location;
				base.Size = WindowedRectangle.Size;
				if (WindowedMaximised)
				{
					base.WindowState = FormWindowState.Maximized;
				}
			}
		}

		internal void InitialiseRendering()
		{
			SwapChain = Program.Renderer.CreateSwapChain(renderPanel1);
		}

		internal void UninitialiseRendering()
		{
			SwapChain.Dispose();
		}

		/// <summary>
		/// A World with no loaded entities counts as no world, so menu items and key shortcuts stay
		/// disabled until something has loaded.
		/// </summary>
		public bool HasWorld
		{
			get
			{
				if (World != null)
				{
					return World.LoadedEntities.Count > 0;
				}
				return false;
			}
		}

		/// <summary>
		/// A hidden file hides its entities, except tree entities, which ignore file visibility.
		/// Each entity kind is then gated by its own Draw item. Trigger volumes use the rectangular
		/// or sphere Draw item according to IsRect. Intersects stay visible if either Draw or Draw
		/// bounds is checked; for example, Draw off and Draw bounds on still shows them.
		/// </summary>
		private bool ShouldEntityBeVisible(World.Entity Entity)
		{
			if (!Entity.File.Visible && !(Entity is World.TreeEntity))
			{
				return false;
			}
			if ((Entity is World.FenceEntity) && !drawToolStripMenuItem.Checked)
			{
				return false;
			}
			if ((Entity is World.IntersectionEntity) && !drawToolStripMenuItem1.Checked)
			{
				return false;
			}
			if ((Entity is World.RoadEntity) && !drawToolStripMenuItem2.Checked)
			{
				return false;
			}
			if ((Entity is World.PathEntity) && !drawToolStripMenuItem3.Checked)
			{
				return false;
			}
			if ((Entity is World.LocatorEntity) && !drawToolStripMenuItem4.Checked)
			{
				return false;
			}
			if (Entity is World.LocatorEntity.TriggerVolumeEntity triggerVolumeEntity)
			{
				if (triggerVolumeEntity.IsRect)
				{
					if (!drawToolStripMenuItem6.Checked)
					{
						return false;
					}
				}
				else if (!drawToolStripMenuItem5.Checked)
				{
					return false;
				}
			}
			if ((Entity is World.IntersectEntity) && !(drawToolStripMenuItem7.Checked || drawBoundsToolStripMenuItem1.Checked))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same gating as ShouldEntityBeVisible, but for labels. It uses the show-names and index
		/// items, and it also gates tree entities by Show node indices.
		/// </summary>
		private bool ShouldEntitySpriteBeVisible(World.Entity Entity)
		{
			if (!Entity.File.Visible && !(Entity is World.TreeEntity))
			{
				return false;
			}
			if ((Entity is World.FenceEntity) && !showChunkIndicesToolStripMenuItem.Checked)
			{
				return false;
			}
			if ((Entity is World.IntersectionEntity) && !showNamesToolStripMenuItem.Checked)
			{
				return false;
			}
			if ((Entity is World.RoadEntity) && !showNamesToolStripMenuItem1.Checked)
			{
				return false;
			}
			if ((Entity is World.PathEntity) && !showNamesAndPointIndicesToolStripMenuItem.Checked)
			{
				return false;
			}
			if ((Entity is World.LocatorEntity) && !showNamesToolStripMenuItem2.Checked)
			{
				return false;
			}
			if (Entity is World.LocatorEntity.TriggerVolumeEntity triggerVolumeEntity)
			{
				if (triggerVolumeEntity.IsRect)
				{
					if (!showNamesToolStripMenuItem4.Checked)
					{
						return false;
					}
				}
				else if (!showNamesToolStripMenuItem3.Checked)
				{
					return false;
				}
			}
			if ((Entity is World.IntersectEntity) && !showChunkIndicesToolStripMenuItem1.Checked)
			{
				return false;
			}
			if ((Entity is World.TreeEntity) && !showNodeIndicesToolStripMenuItem.Checked)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Pushes the tree depth, node and bounds options into the tree entity. It then clears both
		/// active lists and rebuilds them from every loaded entity. An entity goes into a list only
		/// if it supports that kind of drawing and passes the matching visibility check. Viewports
		/// are invalidated even with no world, so an unload clears the view.
		/// </summary>
		private void UpdateActiveEntities()
		{
			if (HasWorld)
			{
				if (World.TreeEntity2 != null)
				{
					World.TreeEntity2.VisibleDepth = DalnoZo.Utility.GetNumericUpDownIntegerValue(numericUpDown1);
					World.TreeEntity2.Nodes2 = drawNodesToolStripMenuItem.Checked;
					World.TreeEntity2.Bounds = drawBoundsToolStripMenuItem.Checked;
				}
				World.ActiveEntities.Clear();
				World.SpriteActiveEntities.Clear();
				foreach (World.Entity loadedEntity in World.LoadedEntities)
				{
					if (loadedEntity.SupportsDraw && ShouldEntityBeVisible(loadedEntity))
					{
						World.ActiveEntities.Add(loadedEntity);
					}
					if (loadedEntity.SupportsDrawSprite && ShouldEntitySpriteBeVisible(loadedEntity))
					{
						World.SpriteActiveEntities.Add(loadedEntity);
					}
				}
			}
			InvalidateOnScreen();
		}

		/// <summary>
		/// Setting Checked raises AfterCheck. The lock stops that handler from treating the initial
		/// state as a user toggle and reloading the file.
		/// </summary>
		private void AddFileNode(File File)
		{
			File.Node = explorerThemedTreeView1.Nodes.Add(File.ToString());
			File.Node.Tag = File;
			UpdateLock++;
			try
			{
				File.Node.Checked = File.Visible;
			}
			finally
			{
				UpdateLock--;
			}
		}

		/// <summary>
		/// Enables the file and viewport commands only when a world with entities exists, and
		/// refreshes the tree-depth control to match.
		/// </summary>
		private void UpdateHasWorld()
		{
			unloadToolStripMenuItem.Enabled = HasWorld;
			reloadToolStripMenuItem.Enabled = HasWorld;
			showAllFilesToolStripMenuItem.Enabled = HasWorld;
			hideAllFilesToolStripMenuItem.Enabled = HasWorld;
			resetViewportToolStripMenuItem.Enabled = HasWorld;
			UpdateTreeDepthEnabled();
		}

		/// <summary>
		/// With a terra file, it disposes any old World, starts a new one, clears the tree and
		/// loads the terra first. It then sets the depth maximum, and when Reset is true it also
		/// sets the depth to that maximum and resets the cameras. Without a terra, it starts a
		/// fresh World only when forced or when zones arrive and no world exists; otherwise zones
		/// extend the current World. Every zone gets a tree node, but only visible ones are loaded
		/// into the World.
		/// </summary>
		private void LoadFiles(File TerraFile, IList<File> ZoneFiles, bool Reset, bool ForceUnload)
		{
			explorerThemedTreeView1.BeginUpdate();
			try
			{
				if (TerraFile != null)
				{
					World?.Dispose();
					World = new World(this);
					explorerThemedTreeView1.Nodes.Clear();
					World.LoadFile(TerraFile);
					AddFileNode(TerraFile);
					// The lock keeps the Maximum and Value changes from triggering a rebuild
					// before all files are in.
					if (World.TreeEntity2 != null)
					{
						UpdateLock++;
						try
						{
							numericUpDown1.Maximum = World.TreeEntity2.MaxDepth;
							if (Reset)
							{
								numericUpDown1.Value = World.TreeEntity2.MaxDepth;
							}
						}
						finally
						{
							UpdateLock--;
						}
					}
					if (Reset)
					{
						foreach (Camera Camera in Cameras)
						{
							Camera.Reset(World);
						}
					}
				}
				else if (ForceUnload || (ZoneFiles.Count > 0 && World == null))
				{
					World?.Dispose();
					World = new World(this);
					explorerThemedTreeView1.Nodes.Clear();
				}
				foreach (File ZoneFile in ZoneFiles)
				{
					if (ZoneFile.Visible)
					{
						World.LoadFile(ZoneFile);
					}
					AddFileNode(ZoneFile);
					// With no tree entity, cameras are reset after each zone so the last reset
					// covers every zone loaded so far.
					if (World.TreeEntity2 == null & Reset)
					{
						foreach (Camera Camera2 in Cameras)
						{
							Camera2.Reset(World);
						}
					}
				}
			}
			finally
			{
				explorerThemedTreeView1.EndUpdate();
			}
			UpdateActiveEntities();
			UpdateHasWorld();
		}

		/// <summary>
		/// Scans the terra file's locator chunks for Type5Data and parses their dyna-load data.
		/// Only entries of type '@' or ';' are kept, resolved against the terra file's directory. A
		/// path is skipped if the file does not exist or is already in ZoneFilesByPath, so a zone
		/// named by several locators is added once.
		/// </summary>
		private void AddTerraZones(File TerraFile, List<File> ZoneFiles, Dictionary<string, File> ZoneFilesByPath)
		{
			string directoryName = Path.GetDirectoryName(TerraFile.Path);
			foreach (Pure3D.Chunk Chunk in Pure3D.Utility.FindChunks(TerraFile.File2.RootChunk, Pure3D.Chunk.Types.Locator))
			{
				Pure3D.Chunk.TheSimpsonsHitAndRun.LocatorData locatorData = (Pure3D.Chunk.TheSimpsonsHitAndRun.LocatorData)Chunk.Data2;
				if (locatorData.Data2 is Pure3D.Chunk.TheSimpsonsHitAndRun.LocatorData.Type5Data type5Data)
				{
					foreach (DynaLoadData.ParseResult item in DynaLoadData.Parse(type5Data.DynaLoadData))
					{
						if (item.Type != '@' && item.Type != ';')
						{
							continue;
						}
						string ZonePath = Path.Combine(directoryName, item.FileName);
						if (System.IO.File.Exists(ZonePath) && !ZoneFilesByPath.ContainsKey(ZonePath))
						{
							// Created with false, unlike the true used for user-given paths. If
							// the user also names this path, LoadFiles makes the listed entry
							// visible and loads it.
							File file = new File(ZonePath, false);
							ZoneFiles.Add(file);
							ZoneFilesByPath.Add(file.Path, file);
						}
					}
				}
			}
		}

		/// <summary>
		/// Loads each file to inspect its chunks. The first file with a Tree chunk becomes the
		/// terra, and its referenced zones are gathered at once. A file already gathered is merged
		/// rather than added twice. A file already loaded in the window is re-shown and re-ticked.
		/// Anything else becomes a zone. Example: if [zoneA, terra] are passed, zoneA is gathered
		/// first, so the terra's own reference to zoneA is skipped as a duplicate.
		/// </summary>
		private void LoadFiles(IList<File> Files, bool Reset, bool ForceUnload)
		{
			File terraFile = null;
			List<File> ZoneFiles = new List<File>();
			Dictionary<string, File> FilesByPath = new Dictionary<string, File>(StringComparer.OrdinalIgnoreCase);
			foreach (File File in Files)
			{
				File.Load();
				if (Pure3D.Utility.FindChunk(File.File2.RootChunk, Pure3D.Chunk.Types.Tree) != null)
				{
					// Only one terra file per load; a later one breaks into an attached debugger
					// and is skipped.
					if (terraFile != null)
					{
						System.Diagnostics.Debugger.Break();
						continue;
					}
					terraFile = File;
					FilesByPath.Add(File.Path, File);
					AddTerraZones(terraFile, ZoneFiles, FilesByPath);
					continue;
				}
				if (FilesByPath.TryGetValue(File.Path, out var ListedFile))
				{
					if (File.Visible && !ListedFile.Visible)
					{
						ListedFile.Visible = true;
						ListedFile.Load();
					}
					continue;
				}
				if (LoadedFilesByName.TryGetValue(File.Path, out var LoadedFile))
				{
					SetFileVisible(LoadedFile, Visible: true);
					UpdateLock++;
					try
					{
						// The continue leaves through the finally, so the lock is still released.
						LoadedFile.Node.Checked = true;
						continue;
					}
					finally
					{
						UpdateLock--;
					}
				}
				ZoneFiles.Add(File);
				FilesByPath.Add(File.Path, File);
			}
			LoadFiles(terraFile, ZoneFiles, Reset, ForceUnload);
			// A new terra means a new World, so the previous file lists are dropped before the new
			// terra and its zones are recorded.
			if (terraFile != null)
			{
				LoadedFiles.Clear();
				LoadedFilesByName.Clear();
				LoadedFiles.Add(terraFile);
				LoadedFilesByName.Add(terraFile.Path, terraFile);
			}
			LoadedFiles.AddRange(ZoneFiles);
			foreach (File ZoneFile in ZoneFiles)
			{
				LoadedFilesByName.Add(ZoneFile.Path, ZoneFile);
			}
		}

		/// <summary>
		/// Full paths keep the dictionary keys consistent with the paths AddTerraZones builds from
		/// the terra file's directory.
		/// </summary>
		private void LoadFiles(IList<string> Paths, bool Reset, bool ForceUnload = false)
		{
			List<File> Files = new List<File>();
			foreach (string Path in Paths)
			{
				Files.Add(new File(System.IO.Path.GetFullPath(Path), true));
			}
			LoadFiles(Files, Reset, ForceUnload);
		}

		private void LoadFiles(IList<string> Paths, bool ForceUnload = false)
		{
			LoadFiles(Paths, Reset: true, ForceUnload);
		}

		/// <summary>
		/// Rendering is set up only when a renderer exists. Command-line files load without a
		/// camera or depth reset.
		/// </summary>
		internal void Initialise(IList<string> Arguments)
		{
			if (Program.Renderer != null)
			{
				InitialiseRendering();
			}
			LoadFiles(Arguments, Reset: false);
		}

		/// <summary>
		/// Releases the world, swap chain and themes. It removes this window from the program's
		/// lists and exits the program once no main windows remain.
		/// </summary>
		private void MainWindow_FormClosed(object sender, FormClosedEventArgs e)
		{
			DeleteWorld();
			if (Program.Renderer != null)
			{
				UninitialiseRendering();
			}
			foreach (Theme Theme in Themes)
			{
				Theme.Dispose();
			}
			Program.MainWindows.Remove(this);
			Program.ProcessMainWindows.Remove(this);
			if (Program.MainWindows.Count <= 0)
			{
				Program.Exit();
			}
		}

		private void renderPanel1_Paint(object sender, PaintEventArgs e)
		{
			// Presents only the invalidated clip rectangle, and only when the renderer reports it
			// is ready.
			if (Program.Renderer != null && Program.Renderer.Process())
			{
				Present(new SharpDX.Rectangle(e.ClipRectangle.X, e.ClipRectangle.Y, e.ClipRectangle.Width, e.ClipRectangle.Height));
			}
		}

		private void Clear()
		{
		}

		/// <summary>
		/// Asks every active world viewport to recompute its on-screen data, such as after
		/// visibility or camera changes.
		/// </summary>
		public void InvalidateOnScreen()
		{
			foreach (WorldViewport activeWorldViewport in ActiveWorldViewports)
			{
				activeWorldViewport.InvalidateOnScreen();
			}
		}

		/// <summary>
		/// Statistics are reset before the viewports draw, so the debug counts describe this frame
		/// only. The tool draws last, over the viewports.
		/// </summary>
		private void Draw()
		{
			RendererUtility.ResetStatistics();
			if (HasWorld)
			{
				World.ResetStatistics();
			}
			ViewportManager.Draw();
			ActiveTool?.Draw();
		}

		/// <summary>
		/// Nothing is drawn without a theme. EndScene runs in finally so an exception in Draw does
		/// not leave the scene open.
		/// </summary>
		private void Render()
		{
			if (ActiveTheme != null)
			{
				Clear();
				Program.Renderer.Device.BeginScene();
				try
				{
					Draw();
				}
				finally
				{
					Program.Renderer.Device.EndScene();
				}
			}
		}

		/// <summary>
		/// Returns false without rendering when the swap chain is not ready. A frame is counted
		/// only after a successful present.
		/// </summary>
		public bool Present(SharpDX.Rectangle Rectangle)
		{
			if (!SwapChain.Process())
			{
				return false;
			}
			Program.Renderer.SetSwapChain(SwapChain);
			Render();
			SwapChain.Present(Rectangle);
			FramesThisSecond++;
			return true;
		}

		public bool ShouldProcess => false;

		public void Process()
		{
			if (Program.Renderer != null)
			{
				renderPanel1.Invalidate();
			}
		}

		private void DeleteWorld()
		{
			if (World != null)
			{
				World.Dispose();
				World = null;
			}
		}

		/// <summary>
		/// Clears the world, file lists and tree, and sets the depth maximum to 0. The file
		/// commands then disable through UpdateHasWorld.
		/// </summary>
		private void Unload()
		{
			DeleteWorld();
			LoadedFiles.Clear();
			LoadedFilesByName.Clear();
			explorerThemedTreeView1.Nodes.Clear();
			InvalidateOnScreen();
			numericUpDown1.Maximum = 0m;
			UpdateHasWorld();
		}

		/// <summary>
		/// Copies the list before clearing it because LoadFiles re-adds the files. ForceUnload
		/// gives a fresh World even without a terra, and Reset false keeps the cameras where they
		/// are.
		/// </summary>
		private void Reload()
		{
			List<File> Files = new List<File>(LoadedFiles);
			LoadedFiles.Clear();
			LoadedFilesByName.Clear();
			LoadFiles(Files, Reset: false, ForceUnload: true);
		}

		public void ToggleFullScreen()
		{
			SetFullScreen(!FullScreen);
		}

		/// <summary>
		/// Tool text has priority. Debug text is used only when the overlay is shown, and the
		/// result is null when neither supplies text.
		/// </summary>
		private string GetText()
		{
			string text = ActiveTool?.GetText(CursorWorldOrMainViewport);
			if (text != null)
			{
				return text;
			}
			if (showDebugInfoToolStripMenuItem.Checked)
			{
				text = DebugInfoViewport.GetText();
				if (text != null)
				{
					return text;
				}
			}
			return null;
		}

		/// <summary>
		/// KeyPreview lets the form see keys before its child controls. Digit keys pick tools by
		/// position only when enough tools exist; for example, D3 selects Tools[2] only when there
		/// are at least three tools. Alt toggles the menu only in auto-hide mode. Ctrl+C is left
		/// alone when the depth box or file tree has focus, since the tree copies file paths
		/// itself.
		/// </summary>
		private void MainWindow_KeyDown(object sender, KeyEventArgs e)
		{
			if ((e.KeyCode == Keys.Return && e.Alt) || e.KeyCode == Keys.F11)
			{
				ToggleFullScreen();
				e.SuppressKeyPress = true;
			}
			else if (e.KeyCode == Keys.U && !e.Control && !e.Shift && HasWorld)
			{
				Unload();
				e.SuppressKeyPress = true;
			}
			else if (e.KeyCode == Keys.R && e.Control && !e.Shift && HasWorld)
			{
				Reload();
				e.SuppressKeyPress = true;
			}
			else if (e.KeyCode == Keys.Escape && renderPanel1.Capture)
			{
				renderPanel1.Capture = false;
				e.SuppressKeyPress = true;
			}
			else if (e.KeyCode >= Keys.D1 && e.KeyCode <= Keys.D9 && e.KeyCode - Keys.D1 < Tools.Count)
			{
				SetTool(Tools[e.KeyCode - Keys.D1]);
				e.SuppressKeyPress = true;
			}
			else if (e.KeyCode == Keys.Menu && autohideMenuToolStripMenuItem.Checked)
			{
				menuStrip1.Visible = !menuStrip1.Visible;
				if (menuStrip1.Visible)
				{
					menuStrip1.Focus();
					menuStrip1.Items[0].Select();
				}
				e.SuppressKeyPress = true;
			}
			else
			{
				if (!(e.KeyCode == Keys.C && e.Control) || numericUpDown1.Focused || explorerThemedTreeView1.Focused)
				{
					return;
				}
				string text = GetText();
				if (text != null)
				{
					Clipboard.SetText(text);
					e.SuppressKeyPress = true;
				}
			}
		}

		public new void CenterToScreen()
		{
			base.CenterToScreen();
		}

		private void MainWindow_MouseWheel(object sender, MouseEventArgs e)
		{
			ActiveTool?.OnMouseWheel(e.Delta);
		}

		/// <summary>
		/// Updates which viewport is under the pointer before the tool sees the press. If no tool
		/// claims the press, capture is released.
		/// </summary>
		private void MainWindow_MouseDown(object sender, MouseEventArgs e)
		{
			ViewportManager.OnMouseMove(e.Location);
			if (!(ActiveTool?.OnMouseDown(e.Button) ?? false))
			{
				renderPanel1.Capture = false;
			}
		}

		private Point? CursorPosition
		{
			get
			{
				return ViewportManager.CursorPosition;
			}
		}

		public Point? CursorViewportCursorPosition
		{
			get
			{
				return CursorViewport?.CursorPosition;
			}
		}

		private void MainWindow_MouseMove(object sender, MouseEventArgs e)
		{
			if (IgnoreNextMouseMove)
			{
				IgnoreNextMouseMove = false;
			}
			else
			{
				ViewportManager.OnMouseMove(e.Location);
				ActiveTool?.OnMouseMove();
			}
		}

		/// <summary>
		/// The tool sees the release first, then the viewport manager drops its captured viewport
		/// for that button.
		/// </summary>
		private void MainWindow_MouseUp(object sender, MouseEventArgs e)
		{
			ActiveTool?.OnMouseUp(e.Button);
			ViewportManager.ReleaseMouse(e.Button);
		}

		private void MainWindow_Resize(object sender, EventArgs e)
		{
			ViewportManager?.OnResize(renderPanel1.Size);
		}

		private void MainWindow_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				ActiveTool?.OnMouseDoubleClick();
			}
		}

		/// <summary>
		/// Splits a setting path into its last element, which is the name, and the rest, which is
		/// the subkey. For example, ["View","Entities","Tree","DrawBounds"] gives the name
		/// "DrawBounds" and the subkey ["View","Entities","Tree"]. Path needs at least one element.
		/// </summary>
		private static string GetSettingPathName(string[] Path, out string[] SubKey)
		{
			SubKey = new string[Path.Length - 1];
			Array.Copy(Path, 0, SubKey, 0, Path.Length - 1);
			return Path[Path.Length - 1];
		}

		/// <summary>
		/// Records the designer default before applying any stored value. The stored value is
		/// applied under SettingsUpdateLock so it is not written straight back. Later user changes
		/// are saved, except while MeasureRoadsTool is active.
		/// </summary>
		private void AddSettingItem(ToolStripMenuItem Item, string[] Path)
		{
			string Name = GetSettingPathName(Path, out var SubKey);
			Item.CheckedChanged += delegate
			{
				if (SettingsUpdateLock <= 0 && !(ActiveTool is MeasureRoadsTool))
				{
					Program.Settings.Set(Name, Item.Checked, SubKey);
				}
			};
			SettingItemDefaultValues.Add(Item, Item.Checked);
			SettingItemPaths.Add(Item, Path);
			bool? boolean = Program.Settings.GetBoolean(Name, SubKey);
			if (boolean.HasValue)
			{
				SettingsUpdateLock++;
				try
				{
					Item.Checked = boolean.Value;
				}
				finally
				{
					SettingsUpdateLock--;
				}
			}
		}

		/// <summary>
		/// Prefixes the path with View and Entities. Items passed with Entity false are still saved
		/// but are left out of enable all, disable all and reset.
		/// </summary>
		private void AddViewEntitySettingItem(ToolStripMenuItem Item, string[] Path, bool Entity = true)
		{
			if (Entity)
			{
				ViewEntitySettingItems.Add(Item);
			}
			string[] SettingPath = new string[2 + Path.Length];
			SettingPath[0] = "View";
			SettingPath[1] = "Entities";
			Array.Copy(Path, 0, SettingPath, 2, Path.Length);
			AddSettingItem(Item, SettingPath);
		}

		private void AddSettingItems()
		{
			AddViewEntitySettingItem(drawBoundsToolStripMenuItem, new string[2]
			{
				"Tree",
				"DrawBounds"
			});
			AddViewEntitySettingItem(drawNodesToolStripMenuItem, new string[2]
			{
				"Tree",
				"DrawNodes"
			});
			AddViewEntitySettingItem(showNodeIndicesToolStripMenuItem, new string[2]
			{
				"Tree",
				"ShowNodeIndices"
			});
			AddViewEntitySettingItem(drawToolStripMenuItem, new string[2]
			{
				"Fences",
				"Draw"
			});
			AddViewEntitySettingItem(showChunkIndicesToolStripMenuItem, new string[2]
			{
				"Fences",
				"ShowChunkIndices"
			});
			AddViewEntitySettingItem(drawToolStripMenuItem7, new string[2]
			{
				"Intersects",
				"Draw"
			});
			AddViewEntitySettingItem(drawShapeToolStripMenuItem, new string[2]
			{
				"Intersects",
				"DrawShape"
			}, Entity: false);
			AddViewEntitySettingItem(drawBoundsToolStripMenuItem1, new string[2]
			{
				"Intersects",
				"DrawBounds"
			});
			AddViewEntitySettingItem(showChunkIndicesToolStripMenuItem1, new string[2]
			{
				"Intersects",
				"ShowChunkIndices"
			});
			AddViewEntitySettingItem(colourBySurfaceTypeToolStripMenuItem, new string[2]
			{
				"Intersects",
				"ColourBySurfaceType"
			}, Entity: false);
			AddViewEntitySettingItem(drawToolStripMenuItem1, new string[2]
			{
				"Intersections",
				"Draw"
			});
			AddViewEntitySettingItem(showNamesToolStripMenuItem, new string[2]
			{
				"Intersections",
				"ShowNames"
			});
			AddViewEntitySettingItem(drawToolStripMenuItem2, new string[2]
			{
				"Roads",
				"Draw"
			});
			AddViewEntitySettingItem(showNamesToolStripMenuItem1, new string[2]
			{
				"Roads",
				"ShowNames"
			});
			AddViewEntitySettingItem(drawToolStripMenuItem3, new string[2]
			{
				"Paths",
				"Draw"
			});
			AddViewEntitySettingItem(showNamesAndPointIndicesToolStripMenuItem, new string[2]
			{
				"Paths",
				"ShowNamesAndPointIndices"
			});
			AddViewEntitySettingItem(drawToolStripMenuItem4, new string[2]
			{
				"Locators",
				"Draw"
			});
			AddViewEntitySettingItem(showNamesToolStripMenuItem2, new string[2]
			{
				"Locators",
				"ShowNames"
			});
			AddViewEntitySettingItem(drawToolStripMenuItem5, new string[2]
			{
				"SphereTriggers",
				"Draw"
			});
			AddViewEntitySettingItem(showNamesToolStripMenuItem3, new string[2]
			{
				"SphereTriggers",
				"ShowNames"
			});
			AddViewEntitySettingItem(drawToolStripMenuItem6, new string[2]
			{
				"RectangularTriggers",
				"Draw"
			});
			AddViewEntitySettingItem(showNamesToolStripMenuItem4, new string[2]
			{
				"RectangularTriggers",
				"ShowNames"
			});
			AddSettingItem(showFileNamesToolStripMenuItem, new string[2]
			{
				"View",
				"ShowFileNames"
			});
			AddSettingItem(showTreeNodeIndicesToolStripMenuItem, new string[2]
			{
				"View",
				"ShowTreeNodeIndices"
			});
			// A stored non-None value selects the menu item at the same index in MultiSampleTypes.
			// If the type is no longer offered, the None selection stays. PerformClick runs the
			// item's handler, which changes the swap chain and re-saves the setting.
			int? integer = Program.Settings.GetInteger("Antialiasing", new string[1] { "View" });
			if (integer.HasValue)
			{
				if (integer != (int)SharpDX.Direct3D9.MultisampleType.None)
				{
					int Index = Program.Renderer.MultiSampleTypes.IndexOf((SharpDX.Direct3D9.MultisampleType)integer.Value);
					if (Index != -1)
					{
						AntialiasingItems[Index].PerformClick();
					}
				}
				else
				{
					NoneAntialiasingItem.PerformClick();
				}
			}
			AddSettingItem(autohideMenuToolStripMenuItem, new string[2]
			{
				"View",
				"AutoHideMenu"
			});
			AddSettingItem(showSidebarToolStripMenuItem, new string[2]
			{
				"View",
				"ShowSidebar"
			});
			AddSettingItem(showDebugInfoToolStripMenuItem, new string[2]
			{
				"View",
				"ShowDebugInfo"
			});
		}

		private void SetAntialiasingSetting()
		{
			Program.Settings.Set("Antialiasing", (int)SwapChain.MultiSampleType, new string[1] { "View" });
		}

		/// <summary>
		/// Runs after the constructor, so SwapChain must already exist when the restored
		/// anti-aliasing item is clicked.
		/// </summary>
		private void MainWindow_Load(object sender, EventArgs e)
		{
			Text = Text + " " + DalnoZo.Utility.FormatVersion(System.Reflection.Assembly.GetExecutingAssembly().GetName().Version);
			try
			{
				// The shell drag-image helper may fail to create. It is then null and drops still
				// work, only without the helper.
				DropTargetHelper = (IDropTargetHelper)new DragDropHelper();
			}
			catch (COMException)
			{
				DropTargetHelper = null;
			}
			antialiasingToolStripMenuItem.Enabled = Program.Renderer.MultiSampleTypes.Count > 0;
			NoneAntialiasingItem = new ToolStripMenuItem("None", null, delegate(object sender2, EventArgs e2)
			{
				CheckedAntialiasingItem.Set((ToolStripMenuItem)sender2);
				SwapChain.MultiSampleType = SharpDX.Direct3D9.MultisampleType.None;
				renderPanel1.Invalidate();
				SetAntialiasingSetting();
			});
			antialiasingToolStripMenuItem.DropDownItems.Add(NoneAntialiasingItem);
			foreach (SharpDX.Direct3D9.MultisampleType multiSampleType in Program.Renderer.MultiSampleTypes)
			{
				// Labels use the enum's numeric sample count. Each handler captures its own
				// multiSampleType.
				ToolStripMenuItem item = new ToolStripMenuItem($"{(int)multiSampleType}x MSAA", null, delegate(object sender2, EventArgs e2)
				{
					CheckedAntialiasingItem.Set((ToolStripMenuItem)sender2);
					SwapChain.MultiSampleType = multiSampleType;
					renderPanel1.Invalidate();
					SetAntialiasingSetting();
				});
				antialiasingToolStripMenuItem.DropDownItems.Add(item);
				AntialiasingItems.Add(item);
			}
			CheckedAntialiasingItem.Set(NoneAntialiasingItem);
			// Brings UpdateLock from its starting 1 to 0, so check-change handlers act from here
			// on, including while stored settings are applied below.
			UpdateLock--;
			Utility.CopyMenuItem(unloadToolStripMenuItem, contextMenuStrip1.Items);
			Utility.CopyMenuItem(reloadToolStripMenuItem, contextMenuStrip1.Items);
			Utility.CopyMenuItem(showAllFilesToolStripMenuItem, contextMenuStrip1.Items);
			Utility.CopyMenuItem(hideAllFilesToolStripMenuItem, contextMenuStrip1.Items);
			contextMenuStrip1.Items.Add("-");
			Utility.CopyMenuItems(toolsToolStripMenuItem.DropDownItems, contextMenuStrip1.Items);
			contextMenuStrip1.Items.Add("-");
			Utility.CopyMenuItems(viewToolStripMenuItem.DropDownItems, contextMenuStrip1.Items);
			contextMenuStrip1.Items.Add("-");
			Utility.CopyMenuItem(saveImageToolStripMenuItem, contextMenuStrip1.Items);
			AddSettingItems();
		}

		/// <summary>
		/// Gets the dropped paths, then defers loading with BeginInvoke so it runs after the drop
		/// event has returned.
		/// </summary>
		private void MainWindow_DragDrop(object sender, DragEventArgs e)
		{
			Point point = new Point(e.X, e.Y);
			DropTargetHelper?.Drop((System.Runtime.InteropServices.ComTypes.IDataObject)e.Data, ref point, e.Effect);
			string[] Paths = (string[])e.Data.GetData(DataFormats.FileDrop);
			BeginInvoke(new Action(delegate
			{
				LoadFiles(Paths, Reset: false);
			}));
		}

		/// <summary>
		/// Offers a copy effect only when the data holds at least one file path. The helper is told
		/// the effect either way.
		/// </summary>
		private void MainWindow_DragEnter(object sender, DragEventArgs e)
		{
			string[] Paths = (string[])e.Data.GetData(DataFormats.FileDrop);
			Point point = new Point(e.X, e.Y);
			if (Paths != null && Paths.Length >= 1)
			{
				e.Effect = DragDropEffects.Copy;
				DropTargetHelper?.DragEnter(base.Handle, (System.Runtime.InteropServices.ComTypes.IDataObject)e.Data, ref point, e.Effect);
				return;
			}
			e.Effect = DragDropEffects.None;
			DropTargetHelper?.DragEnter(base.Handle, (System.Runtime.InteropServices.ComTypes.IDataObject)e.Data, ref point, e.Effect);
		}

		private void MainWindow_DragLeave(object sender, EventArgs e)
		{
			DropTargetHelper?.DragLeave();
		}

		private void MainWindow_DragOver(object sender, DragEventArgs e)
		{
			Point point = new Point(e.X, e.Y);
			DropTargetHelper?.DragOver(ref point, e.Effect);
		}

		private void ViewItem_CheckedChanged(object sender, EventArgs e)
		{
			if (UpdateLock <= 0)
			{
				UpdateActiveEntities();
			}
		}

		private void renderPanel1_MouseLeave(object sender, EventArgs e)
		{
			ViewportManager.OnMouseLeave();
			ActiveTool?.OnMouseMove();
		}

		private void numericUpDown1_ValueChanged(object sender, EventArgs e)
		{
			if (UpdateLock <= 0)
			{
				UpdateActiveEntities();
			}
		}

		/// <summary>
		/// The depth box applies only to drawn tree nodes, so it is enabled only with Draw nodes
		/// checked and a world that has a tree entity.
		/// </summary>
		private void UpdateTreeDepthEnabled()
		{
			bool Enabled = drawNodesToolStripMenuItem.Checked && HasWorld && World.TreeEntity2 != null;
			numericUpDown1.Enabled = Enabled;
			label1.Enabled = Enabled;
		}

		private void DrawNodesToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			UpdateTreeDepthEnabled();
			if (UpdateLock <= 0)
			{
				UpdateActiveEntities();
			}
		}

		/// <summary>
		/// A file that was never loaded (File2 null) is loaded and added to the world the first
		/// time it is shown. Hiding it only clears the flag, and the active-list rebuild does the
		/// rest.
		/// </summary>
		private void SetFileVisible(File File, bool Visible)
		{
			File.Visible = Visible;
			if (File.Visible && File.File2 == null)
			{
				File.Load();
				World.LoadFile(File);
			}
		}

		private void explorerThemedTreeView1_AfterCheck(object sender, TreeViewEventArgs e)
		{
			if (UpdateLock <= 0)
			{
				File File = (File)e.Node.Tag;
				SetFileVisible(File, e.Node.Checked);
				UpdateActiveEntities();
			}
		}

		/// <summary>
		/// Toggling Checked here goes through AfterCheck, so a double-click shows or hides the
		/// file.
		/// </summary>
		private void explorerThemedTreeView1_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			e.Node.Checked = !e.Node.Checked;
		}

		/// <summary>
		/// Delete on the terra's node unloads everything. On any other node it removes that file
		/// from the world, the file lists and the tree. Ctrl+C copies the selected file's path.
		/// </summary>
		private void explorerThemedTreeView1_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				TreeNode selectedNode = explorerThemedTreeView1.SelectedNode;
				if (selectedNode != null)
				{
					File file = (File)selectedNode.Tag;
					if (World.TreeEntity2?.File == file)
					{
						Unload();
					}
					else
					{
						World.Unload(file);
						LoadedFiles.Remove(file);
						LoadedFilesByName.Remove(file.Path);
						selectedNode.Remove();
						UpdateActiveEntities();
						e.SuppressKeyPress = true;
					}
				}
			}
			else
			{
				if (!(e.KeyCode == Keys.C) || !e.Control)
				{
					return;
				}
				TreeNode selectedNode = explorerThemedTreeView1.SelectedNode;
				if (selectedNode != null)
				{
					Clipboard.SetText(((File)selectedNode.Tag).Path);
					e.SuppressKeyPress = true;
				}
			}
		}

		private void ExitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Opened files extend the current world without a camera reset. A terra among them still
		/// replaces the world.
		/// </summary>
		private void OpenToolStripMenuItem_Click(object sender, EventArgs e)
		{
			using OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.RestoreDirectory = true;
			openFileDialog.Filter = "Pure3D File (*.p3d)|*.p3d";
			openFileDialog.DefaultExt = "p3d";
			openFileDialog.Multiselect = true;
			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				LoadFiles(openFileDialog.FileNames, Reset: false);
			}
		}

		private void ReloadToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Reload();
		}

		private void UnloadToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Unload();
		}

		private void FullScreenToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ToggleFullScreen();
		}

		/// <summary>
		/// In auto-hide mode the menu hides again once focus leaves it.
		/// </summary>
		private void MenuStrip1_Leave(object sender, EventArgs e)
		{
			if (autohideMenuToolStripMenuItem.Checked)
			{
				menuStrip1.Visible = false;
			}
		}

		private void AutohideMenuToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			menuStrip1.Visible = !autohideMenuToolStripMenuItem.Checked;
		}

		private void ShowSidebarToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			panel1.Visible = showSidebarToolStripMenuItem.Checked;
		}

		/// <summary>
		/// Renders into an off-screen target the size of the panel, using the swap chain's sample
		/// type. The target is lockable only without multisampling, since Direct3D 9 does not allow
		/// lockable multisampled render targets. The viewports are sized to the target for the
		/// render and then set back before the surface is saved as a PNG.
		/// </summary>
		private void SaveImageToolStripMenuItem_Click(object sender, EventArgs e)
		{
			using SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.RestoreDirectory = true;
			saveFileDialog.Filter = "Portable Network Graphics (*.png)|*.png";
			saveFileDialog.DefaultExt = "png";
			if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				Size clientSize = renderPanel1.Size;
				bool Lockable = SwapChain.MultiSampleType == SharpDX.Direct3D9.MultisampleType.None;
				using SharpDX.Direct3D9.Surface surface = SharpDX.Direct3D9.Surface.CreateRenderTarget(Program.Renderer.Device, clientSize.Width, clientSize.Height, SharpDX.Direct3D9.Format.X8R8G8B8, SwapChain.MultiSampleType, 0, Lockable);
				Program.Renderer.Device.SetRenderTarget(0, surface);
				ViewportManager.OnResize(clientSize);
				Render();
				ViewportManager.OnResize(renderPanel1.Size);
				using Bitmap bitmap = Utility.SurfaceToBitmap(surface, Lockable);
				using Stream output = saveFileDialog.OpenFile();
				bitmap.Save(output, System.Drawing.Imaging.ImageFormat.Png);
			}
		}

		private void MainWindow_Deactivate(object sender, EventArgs e)
		{
			if (autohideMenuToolStripMenuItem.Checked)
			{
				menuStrip1.Visible = false;
			}
		}

		/// <summary>
		/// The timer fires every 1000 ms, so FramesLastSecond holds the frames presented in the
		/// previous tick period.
		/// </summary>
		private void Timer1_Tick(object sender, EventArgs e)
		{
			FramesLastSecond = FramesThisSecond;
			FramesThisSecond = 0L;
		}

		/// <summary>
		/// The lock stops one rebuild per item, and the settings writes are batched between
		/// BeginUpdate and EndUpdate. A single rebuild follows. The changes are still saved because
		/// SettingsUpdateLock is not raised.
		/// </summary>
		private void EnableAllEntities(bool Enable)
		{
			UpdateLock++;
			Program.Settings.BeginUpdate();
			try
			{
				foreach (ToolStripMenuItem viewEntitySettingItem in ViewEntitySettingItems)
				{
					viewEntitySettingItem.Checked = Enable;
				}
			}
			finally
			{
				UpdateLock--;
				Program.Settings.EndUpdate();
			}
			UpdateActiveEntities();
		}

		private void DisableAllToolStripMenuItem_Click(object sender, EventArgs e)
		{
			EnableAllEntities(Enable: false);
		}

		/// <summary>
		/// Sets every file's visibility and rebuilds first. It then ticks the nodes under the lock
		/// so AfterCheck does not repeat the work per node.
		/// </summary>
		private void ShowAllFiles(bool Show)
		{
			foreach (File LoadedFile in LoadedFiles)
			{
				SetFileVisible(LoadedFile, Show);
			}
			UpdateActiveEntities();
			UpdateLock++;
			try
			{
				foreach (TreeNode node in explorerThemedTreeView1.Nodes)
				{
					node.Checked = Show;
				}
			}
			finally
			{
				UpdateLock--;
			}
		}

		private void ShowAllFilesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ShowAllFiles(Show: true);
		}

		/// <summary>
		/// Colour by surface type applies only to drawn shapes, so it needs both Draw and Draw
		/// shape checked.
		/// </summary>
		private void UpdateColourBySurfaceTypeEnabled()
		{
			colourBySurfaceTypeToolStripMenuItem.Enabled = drawToolStripMenuItem7.Checked && drawShapeToolStripMenuItem.Checked;
		}

		private void DrawToolStripMenuItem7_CheckedChanged(object sender, EventArgs e)
		{
			drawShapeToolStripMenuItem.Enabled = drawToolStripMenuItem7.Checked;
			UpdateColourBySurfaceTypeEnabled();
			if (UpdateLock <= 0)
			{
				UpdateActiveEntities();
			}
		}

		/// <summary>
		/// Any loss of mouse capture, including Escape or SetTool, cancels the viewport manager's
		/// captured viewport.
		/// </summary>
		private void RenderPanel1_MouseCaptureChanged(object sender, EventArgs e)
		{
			ViewportManager.CancelCaptureViewport();
		}

		private void EnableAllEntitiesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			EnableAllEntities(Enable: true);
		}

		private void HideAllFilesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ShowAllFiles(Show: false);
		}

		private void DrawShapeToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			UpdateColourBySurfaceTypeEnabled();
			if (UpdateLock <= 0)
			{
				UpdateActiveEntities();
			}
		}

		private void ShowDebugInfoToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			renderPanel1.Invalidate();
		}

		/// <summary>
		/// Resets every camera to the current world. The menu item is enabled only while a world
		/// exists.
		/// </summary>
		private void ResetViewportToolStripMenuItem_Click(object sender, EventArgs e)
		{
			foreach (Camera Camera in Cameras)
			{
				Camera.Reset(World);
			}
			InvalidateOnScreen();
		}

		/// <summary>
		/// Repaints only when the overlay is visible, since hidden debug text needs no redraw.
		/// </summary>
		public void InvalidateDebugInfo()
		{
			if (showDebugInfoToolStripMenuItem.Checked)
			{
				renderPanel1.Invalidate();
			}
		}

		private void ContextMenuStrip1_Closed(object sender, ToolStripDropDownClosedEventArgs e)
		{
		}

		/// <summary>
		/// Both locks are raised so the defaults are neither saved nor rebuilt one by one. Each
		/// stored setting is deleted, so the defaults also hold on the next start. Items registered
		/// with Entity false are not touched.
		/// </summary>
		private void ResetEntitiesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			UpdateLock++;
			SettingsUpdateLock++;
			Program.Settings.BeginUpdate();
			try
			{
				foreach (ToolStripMenuItem viewEntitySettingItem in ViewEntitySettingItems)
				{
					viewEntitySettingItem.Checked = SettingItemDefaultValues[viewEntitySettingItem];
					string settingPathName = GetSettingPathName(SettingItemPaths[viewEntitySettingItem], out var SubKey);
					Program.Settings.Delete(settingPathName, SubKey);
				}
			}
			finally
			{
				UpdateLock--;
				SettingsUpdateLock--;
				Program.Settings.EndUpdate();
			}
			UpdateActiveEntities();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: a left sidebar with the depth box and the checkable file tree, the menu
		/// strip, a fill-docked render panel with the context menu, and an enabled one-second
		/// timer. The form allows drops and has KeyPreview on so its KeyDown sees keys first. Event
		/// handlers for the menus, tree, panel and form are wired here.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(MainWindow));
			this.panel1 = new Panel();
			this.label2 = new Label();
			this.label1 = new Label();
			this.explorerThemedTreeView1 = new ExplorerThemedTreeView();
			this.numericUpDown1 = new NumericUpDown();
			this.menuStrip1 = new MenuStrip();
			this.fileToolStripMenuItem = new ToolStripMenuItem();
			this.unloadToolStripMenuItem = new ToolStripMenuItem();
			this.reloadToolStripMenuItem = new ToolStripMenuItem();
			this.showAllFilesToolStripMenuItem = new ToolStripMenuItem();
			this.hideAllFilesToolStripMenuItem = new ToolStripMenuItem();
			this.openToolStripMenuItem = new ToolStripMenuItem();
			this.toolStripMenuItem2 = new ToolStripSeparator();
			this.saveImageToolStripMenuItem = new ToolStripMenuItem();
			this.toolStripMenuItem3 = new ToolStripSeparator();
			this.exitToolStripMenuItem = new ToolStripMenuItem();
			this.viewToolStripMenuItem = new ToolStripMenuItem();
			this.treeToolStripMenuItem = new ToolStripMenuItem();
			this.drawBoundsToolStripMenuItem = new ToolStripMenuItem();
			this.drawNodesToolStripMenuItem = new ToolStripMenuItem();
			this.showNodeIndicesToolStripMenuItem = new ToolStripMenuItem();
			this.fencesToolStripMenuItem = new ToolStripMenuItem();
			this.drawToolStripMenuItem = new ToolStripMenuItem();
			this.showChunkIndicesToolStripMenuItem = new ToolStripMenuItem();
			this.intersectsToolStripMenuItem = new ToolStripMenuItem();
			this.drawToolStripMenuItem7 = new ToolStripMenuItem();
			this.drawShapeToolStripMenuItem = new ToolStripMenuItem();
			this.drawBoundsToolStripMenuItem1 = new ToolStripMenuItem();
			this.showChunkIndicesToolStripMenuItem1 = new ToolStripMenuItem();
			this.colourBySurfaceTypeToolStripMenuItem = new ToolStripMenuItem();
			this.intersectionsToolStripMenuItem = new ToolStripMenuItem();
			this.drawToolStripMenuItem1 = new ToolStripMenuItem();
			this.showNamesToolStripMenuItem = new ToolStripMenuItem();
			this.roadsToolStripMenuItem = new ToolStripMenuItem();
			this.drawToolStripMenuItem2 = new ToolStripMenuItem();
			this.showNamesToolStripMenuItem1 = new ToolStripMenuItem();
			this.pathsToolStripMenuItem = new ToolStripMenuItem();
			this.drawToolStripMenuItem3 = new ToolStripMenuItem();
			this.showNamesAndPointIndicesToolStripMenuItem = new ToolStripMenuItem();
			this.locatorsToolStripMenuItem = new ToolStripMenuItem();
			this.drawToolStripMenuItem4 = new ToolStripMenuItem();
			this.showNamesToolStripMenuItem2 = new ToolStripMenuItem();
			this.sphereTriggersToolStripMenuItem = new ToolStripMenuItem();
			this.drawToolStripMenuItem5 = new ToolStripMenuItem();
			this.showNamesToolStripMenuItem3 = new ToolStripMenuItem();
			this.rectangularTriggersToolStripMenuItem = new ToolStripMenuItem();
			this.drawToolStripMenuItem6 = new ToolStripMenuItem();
			this.showNamesToolStripMenuItem4 = new ToolStripMenuItem();
			this.toolStripMenuItem5 = new ToolStripSeparator();
			this.enableAllEntitiesToolStripMenuItem = new ToolStripMenuItem();
			this.disableAllToolStripMenuItem = new ToolStripMenuItem();
			this.resetEntitiesToolStripMenuItem = new ToolStripMenuItem();
			this.resetViewportToolStripMenuItem = new ToolStripMenuItem();
			this.toolStripMenuItem6 = new ToolStripSeparator();
			this.showFileNamesToolStripMenuItem = new ToolStripMenuItem();
			this.showTreeNodeIndicesToolStripMenuItem = new ToolStripMenuItem();
			this.toolStripMenuItem1 = new ToolStripSeparator();
			this.fullScreenToolStripMenuItem = new ToolStripMenuItem();
			this.antialiasingToolStripMenuItem = new ToolStripMenuItem();
			this.toolStripMenuItem4 = new ToolStripSeparator();
			this.autohideMenuToolStripMenuItem = new ToolStripMenuItem();
			this.showSidebarToolStripMenuItem = new ToolStripMenuItem();
			this.showDebugInfoToolStripMenuItem = new ToolStripMenuItem();
			this.themeToolStripMenuItem = new ToolStripMenuItem();
			this.toolsToolStripMenuItem = new ToolStripMenuItem();
			this.contextMenuStrip1 = new ContextMenuStrip(this.components);
			this.timer1 = new Timer(this.components);
			this.renderPanel1 = new RenderPanel();
			this.panel1.SuspendLayout();
			((ISupportInitialize)this.numericUpDown1).BeginInit();
			this.menuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.AutoScroll = true;
			this.panel1.Controls.Add(this.label2);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.explorerThemedTreeView1);
			this.panel1.Controls.Add(this.numericUpDown1);
			this.panel1.Dock = DockStyle.Left;
			this.panel1.Location = new Point(0, 24);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(147, 426);
			this.panel1.TabIndex = 0;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new Point(12, 39);
			this.label2.Name = "label2";
			this.label2.Size = new Size(67, 13);
			this.label2.TabIndex = 14;
			this.label2.Text = "Loaded files:";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Enabled = false;
			this.label1.Location = new Point(12, 0);
			this.label1.Name = "label1";
			this.label1.Size = new Size(62, 13);
			this.label1.TabIndex = 13;
			this.label1.Text = "Tree depth:";
			// 
			// explorerThemedTreeView1
			// 
			this.explorerThemedTreeView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.explorerThemedTreeView1.CheckBoxes = true;
			this.explorerThemedTreeView1.FullRowSelect = true;
			this.explorerThemedTreeView1.Location = new Point(12, 55);
			this.explorerThemedTreeView1.Name = "explorerThemedTreeView1";
			this.explorerThemedTreeView1.ShowLines = false;
			this.explorerThemedTreeView1.ShowPlusMinus = false;
			this.explorerThemedTreeView1.ShowRootLines = false;
			this.explorerThemedTreeView1.Size = new Size(129, 359);
			this.explorerThemedTreeView1.TabIndex = 12;
			this.explorerThemedTreeView1.AfterCheck += new TreeViewEventHandler(this.explorerThemedTreeView1_AfterCheck);
			this.explorerThemedTreeView1.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(this.explorerThemedTreeView1_NodeMouseDoubleClick);
			this.explorerThemedTreeView1.KeyDown += new KeyEventHandler(this.explorerThemedTreeView1_KeyDown);
			// 
			// numericUpDown1
			// 
			this.numericUpDown1.Enabled = false;
			this.numericUpDown1.Location = new Point(12, 16);
			this.numericUpDown1.Maximum = new decimal(new int[] { 0, 0, 0, 0 });
			this.numericUpDown1.Name = "numericUpDown1";
			this.numericUpDown1.Size = new Size(129, 20);
			this.numericUpDown1.TabIndex = 8;
			this.numericUpDown1.ValueChanged += new EventHandler(this.numericUpDown1_ValueChanged);
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new ToolStripItem[] {
				this.fileToolStripMenuItem,
				this.viewToolStripMenuItem,
				this.toolsToolStripMenuItem});
			this.menuStrip1.Location = new Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new Size(800, 24);
			this.menuStrip1.TabIndex = 2;
			this.menuStrip1.Text = "menuStrip1";
			this.menuStrip1.Leave += new EventHandler(this.MenuStrip1_Leave);
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.unloadToolStripMenuItem,
				this.reloadToolStripMenuItem,
				this.showAllFilesToolStripMenuItem,
				this.hideAllFilesToolStripMenuItem,
				this.openToolStripMenuItem,
				this.toolStripMenuItem2,
				this.saveImageToolStripMenuItem,
				this.toolStripMenuItem3,
				this.exitToolStripMenuItem});
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Size = new Size(37, 20);
			this.fileToolStripMenuItem.Text = "File";
			// 
			// unloadToolStripMenuItem
			// 
			this.unloadToolStripMenuItem.Enabled = false;
			this.unloadToolStripMenuItem.Name = "unloadToolStripMenuItem";
			this.unloadToolStripMenuItem.ShortcutKeyDisplayString = "U";
			this.unloadToolStripMenuItem.Size = new Size(190, 22);
			this.unloadToolStripMenuItem.Text = "Unload all files";
			this.unloadToolStripMenuItem.Click += new EventHandler(this.UnloadToolStripMenuItem_Click);
			// 
			// reloadToolStripMenuItem
			// 
			this.reloadToolStripMenuItem.Enabled = false;
			this.reloadToolStripMenuItem.Name = "reloadToolStripMenuItem";
			this.reloadToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+R";
			this.reloadToolStripMenuItem.Size = new Size(190, 22);
			this.reloadToolStripMenuItem.Text = "Reload all files";
			this.reloadToolStripMenuItem.Click += new EventHandler(this.ReloadToolStripMenuItem_Click);
			// 
			// showAllFilesToolStripMenuItem
			// 
			this.showAllFilesToolStripMenuItem.Enabled = false;
			this.showAllFilesToolStripMenuItem.Name = "showAllFilesToolStripMenuItem";
			this.showAllFilesToolStripMenuItem.Size = new Size(190, 22);
			this.showAllFilesToolStripMenuItem.Text = "Show all files";
			this.showAllFilesToolStripMenuItem.Click += new EventHandler(this.ShowAllFilesToolStripMenuItem_Click);
			// 
			// hideAllFilesToolStripMenuItem
			// 
			this.hideAllFilesToolStripMenuItem.Enabled = false;
			this.hideAllFilesToolStripMenuItem.Name = "hideAllFilesToolStripMenuItem";
			this.hideAllFilesToolStripMenuItem.Size = new Size(190, 22);
			this.hideAllFilesToolStripMenuItem.Text = "Hide all files";
			this.hideAllFilesToolStripMenuItem.Click += new EventHandler(this.HideAllFilesToolStripMenuItem_Click);
			// 
			// openToolStripMenuItem
			// 
			this.openToolStripMenuItem.Name = "openToolStripMenuItem";
			this.openToolStripMenuItem.Size = new Size(190, 22);
			this.openToolStripMenuItem.Text = "Open...";
			this.openToolStripMenuItem.Click += new EventHandler(this.OpenToolStripMenuItem_Click);
			// 
			// toolStripMenuItem2
			// 
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			this.toolStripMenuItem2.Size = new Size(187, 6);
			// 
			// saveImageToolStripMenuItem
			// 
			this.saveImageToolStripMenuItem.Name = "saveImageToolStripMenuItem";
			this.saveImageToolStripMenuItem.Size = new Size(190, 22);
			this.saveImageToolStripMenuItem.Text = "Save image...";
			this.saveImageToolStripMenuItem.Click += new EventHandler(this.SaveImageToolStripMenuItem_Click);
			// 
			// toolStripMenuItem3
			// 
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			this.toolStripMenuItem3.Size = new Size(187, 6);
			// 
			// exitToolStripMenuItem
			// 
			this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
			this.exitToolStripMenuItem.Size = new Size(190, 22);
			this.exitToolStripMenuItem.Text = "Exit";
			this.exitToolStripMenuItem.Click += new EventHandler(this.ExitToolStripMenuItem_Click);
			// 
			// viewToolStripMenuItem
			// 
			this.viewToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.treeToolStripMenuItem,
				this.fencesToolStripMenuItem,
				this.intersectsToolStripMenuItem,
				this.intersectionsToolStripMenuItem,
				this.roadsToolStripMenuItem,
				this.pathsToolStripMenuItem,
				this.locatorsToolStripMenuItem,
				this.sphereTriggersToolStripMenuItem,
				this.rectangularTriggersToolStripMenuItem,
				this.toolStripMenuItem5,
				this.enableAllEntitiesToolStripMenuItem,
				this.disableAllToolStripMenuItem,
				this.resetEntitiesToolStripMenuItem,
				this.resetViewportToolStripMenuItem,
				this.toolStripMenuItem6,
				this.showFileNamesToolStripMenuItem,
				this.showTreeNodeIndicesToolStripMenuItem,
				this.toolStripMenuItem1,
				this.fullScreenToolStripMenuItem,
				this.antialiasingToolStripMenuItem,
				this.toolStripMenuItem4,
				this.autohideMenuToolStripMenuItem,
				this.showSidebarToolStripMenuItem,
				this.showDebugInfoToolStripMenuItem,
				this.themeToolStripMenuItem});
			this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
			this.viewToolStripMenuItem.Size = new Size(44, 20);
			this.viewToolStripMenuItem.Text = "View";
			// 
			// treeToolStripMenuItem
			// 
			this.treeToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.drawBoundsToolStripMenuItem,
				this.drawNodesToolStripMenuItem,
				this.showNodeIndicesToolStripMenuItem});
			this.treeToolStripMenuItem.Name = "treeToolStripMenuItem";
			this.treeToolStripMenuItem.Size = new Size(196, 22);
			this.treeToolStripMenuItem.Text = "Tree";
			// 
			// drawBoundsToolStripMenuItem
			// 
			this.drawBoundsToolStripMenuItem.Checked = true;
			this.drawBoundsToolStripMenuItem.CheckOnClick = true;
			this.drawBoundsToolStripMenuItem.CheckState = CheckState.Checked;
			this.drawBoundsToolStripMenuItem.Name = "drawBoundsToolStripMenuItem";
			this.drawBoundsToolStripMenuItem.Size = new Size(173, 22);
			this.drawBoundsToolStripMenuItem.Text = "Draw bounds";
			this.drawBoundsToolStripMenuItem.CheckedChanged += new EventHandler(this.ViewItem_CheckedChanged);
			// 
			// drawNodesToolStripMenuItem
			// 
			this.drawNodesToolStripMenuItem.CheckOnClick = true;
			this.drawNodesToolStripMenuItem.Name = "drawNodesToolStripMenuItem";
			this.drawNodesToolStripMenuItem.Size = new Size(173, 22);
			this.drawNodesToolStripMenuItem.Text = "Draw nodes";
			this.drawNodesToolStripMenuItem.CheckedChanged += new EventHandler(this.DrawNodesToolStripMenuItem_CheckedChanged);
			// 
			// showNodeIndicesToolStripMenuItem
			// 
			this.showNodeIndicesToolStripMenuItem.CheckOnClick = true;
			this.showNodeIndicesToolStripMenuItem.Name = "showNodeIndicesToolStripMenuItem";
			this.showNodeIndicesToolStripMenuItem.Size = new Size(173, 22);
			this.showNodeIndicesToolStripMenuItem.Text = "Show node indices";
			this.showNodeIndicesToolStripMenuItem.CheckedChanged += new EventHandler(this.ViewItem_CheckedChanged);
			// 
			// fencesToolStripMenuItem
			// 
			this.fencesToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.drawToolStripMenuItem,
				this.showChunkIndicesToolStripMenuItem});
			this.fencesToolStripMenuItem.Name = "fencesToolStripMenuItem";
			this.fencesToolStripMenuItem.Size = new Size(196, 22);
			this.fencesToolStripMenuItem.Text = "Fences";
			// 
			// drawToolStripMenuItem
			// 
			this.drawToolStripMenuItem.Checked = true;
			this.drawToolStripMenuItem.CheckOnClick = true;
			this.drawToolStripMenuItem.CheckState = CheckState.Checked;
			this.drawToolStripMenuItem.Name = "drawToolStripMenuItem";
			this.drawToolStripMenuItem.Size = new Size(179, 22);
			this.drawToolStripMenuItem.Text = "Draw";
			this.drawToolStripMenuItem.CheckedChanged += new EventHandler(this.ViewItem_CheckedChanged);
			// 
			// showChunkIndicesToolStripMenuItem
			// 
			this.showChunkIndicesToolStripMenuItem.Checked = true;
			this.showChunkIndicesToolStripMenuItem.CheckOnClick = true;
			this.showChunkIndicesToolStripMenuItem.CheckState = CheckState.Checked;
			this.showChunkIndicesToolStripMenuItem.Name = "showChunkIndicesToolStripMenuItem";
			this.showChunkIndicesToolStripMenuItem.Size = new Size(179, 22);
			this.showChunkIndicesToolStripMenuItem.Text = "Show chunk indices";
			this.showChunkIndicesToolStripMenuItem.CheckedChanged += new EventHandler(this.ViewItem_CheckedChanged);
			// 
			// intersectsToolStripMenuItem
			// 
			this.intersectsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.drawToolStripMenuItem7,
				this.drawShapeToolStripMenuItem,
				this.drawBoundsToolStripMenuItem1,
				this.showChunkIndicesToolStripMenuItem1,
				this.colourBySurfaceTypeToolStripMenuItem});
			this.intersectsToolStripMenuItem.Name = "intersectsToolStripMenuItem";
			this.intersectsToolStripMenuItem.Size = new Size(196, 22);
			this.intersectsToolStripMenuItem.Text = "Intersects";
			// 
			// drawToolStripMenuItem7
			// 
			this.drawToolStripMenuItem7.CheckOnClick = true;
			this.drawToolStripMenuItem7.Name = "drawToolStripMenuItem7";
			this.drawToolStripMenuItem7.Size = new Size(193, 22);
			this.drawToolStripMenuItem7.Text = "Draw";
			this.drawToolStripMenuItem7.CheckedChanged += new EventHandler(this.DrawToolStripMenuItem7_CheckedChanged);
			// 
			// drawShapeToolStripMenuItem
			// 
			this.drawShapeToolStripMenuItem.Checked = true;
			this.drawShapeToolStripMenuItem.CheckOnClick = true;
			this.drawShapeToolStripMenuItem.CheckState = CheckState.Checked;
			this.drawShapeToolStripMenuItem.Enabled = false;
			this.drawShapeToolStripMenuItem.Name = "drawShapeToolStripMenuItem";
			this.drawShapeToolStripMenuItem.Size = new Size(193, 22);
			this.drawShapeToolStripMenuItem.Text = "Draw shape";
			this.drawShapeToolStripMenuItem.CheckedChanged += new EventHandler(this.DrawShapeToolStripMenuItem_CheckedChanged);
			// 
			// drawBoundsToolStripMenuItem1
			// 
			this.drawBoundsToolStripMenuItem1.CheckOnClick = true;
			this.drawBoundsToolStripMenuItem1.Name = "drawBoundsToolStripMenuItem1";
			this.drawBoundsToolStripMenuItem1.Size = new Size(193, 22);
			this.drawBoundsToolStripMenuItem1.Text = "Draw bounds";
			this.drawBoundsToolStripMenuItem1.CheckedChanged += new EventHandler(this.ViewItem_CheckedChanged);
			// 
			// showChunkIndicesToolStripMenuItem1
			// 
			this.showChunkIndicesToolStripMenuItem1.CheckOnClick = true;
			this.showChunkIndicesToolStripMenuItem1.Name = "showChunkIndicesToolStripMenuItem1";
			this.showChunkIndicesToolStripMenuItem1.Size = new Size(193, 22);
			this.showChunkIndicesToolStripMenuItem1.Text = "Show chunk indices";
			this.showChunkIndicesToolStripMenuItem1.CheckedChanged += new EventHandler(this.ViewItem_CheckedChanged);
			// 
			// colourBySurfaceTypeToolStripMenuItem
			// 
			this.colourBySurfaceTypeToolStripMenuItem.Checked = true;
			this.colourBySurfaceTypeToolStripMenuItem.CheckOnClick = true;
			this.colourBySurfaceTypeToolStripMenuItem.CheckState = CheckState.Checked;
			this.colourBySurfaceTypeToolStripMenuItem.Enabled = false;
			this.colourBySurfaceTypeToolStripMenuItem.Name = "colourBySurfaceTypeToolStripMenuItem";
			this.colourBySurfaceTypeToolStripMenuItem.Size = new Size(193, 22);
			this.colourBySurfaceTypeToolStripMenuItem.Text = "Colour by surface type";
			this.colourBySurfaceTypeToolStripMenuItem.CheckedChanged += new EventHandler(this.ViewItem_CheckedChanged);
			// 
			// intersectionsToolStripMenuItem
			// 
			this.intersectionsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.drawToolStripMenuItem1,
				this.showNamesToolStripMenuItem});
			this.intersectionsToolStripMenuItem.Name = "intersectionsToolStripMenuItem";
			this.intersectionsToolStripMenuItem.Size = new Size(196, 22);
			this.intersectionsToolStripMenuItem.Text = "Intersections";
			// 
			// drawToolStripMenuItem1
			// 
			this.drawToolStripMenuItem1.Checked = true;
			this.drawToolStripMenuItem1.CheckOnClick = true;
			this.drawToolStripMenuItem1.CheckState = CheckState.Checked;
			this.drawToolStripMenuItem1.Name = "drawToolStripMenuItem1";
			this.drawToolStripMenuItem1.Size = new Size(141, 22);
			this.drawToolStripMenuItem1.Text = "Draw";
			this.drawToolStripMenuItem1.CheckedChanged += new EventHandler(this.ViewItem_CheckedChanged);
			// 
			// showNamesToolStripMenuItem
			// 
			this.showNamesToolStripMenuItem.Checked = true;
			this.showNamesToolStripMenuItem.CheckOnClick = true;
			this.showNamesToolStripMenuItem.CheckState = CheckState.Checked;
			this.showNamesToolStripMenuItem.Name = "showNamesToolStripMenuItem";
			this.showNamesToolStripMenuItem.Size = new Size(141, 22);
			this.showNamesToolStripMenuItem.Text = "Show names";
			this.showNamesToolStripMenuItem.CheckedChanged += new EventHandler(this.ViewItem_CheckedChanged);
			// 
			// roadsToolStripMenuItem
			// 
			this.roadsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.drawToolStripMenuItem2,
				this.showNamesToolStripMenuItem1});
			this.roadsToolStripMenuItem.Name = "roadsToolStripMenuItem";
			this.roadsToolStripMenuItem.Size = new Size(196, 22);
			this.roadsToolStripMenuItem.Text = "Roads";
			// 
			// drawToolStripMenuItem2
			// 
			this.drawToolStripMenuItem2.Checked = true;
			this.drawToolStripMenuItem2.CheckOnClick = true;
			this.drawToolStripMenuItem2.CheckState = CheckState.Checked;
			this.drawToolStripMenuItem2.Name = "drawToolStripMenuItem2";
			this.drawToolStripMenuItem2.Size = new Size(141, 22);
			this.drawToolStripMenuItem2.Text = "Draw";
			this.drawToolStripMenuItem2.CheckedChanged += new EventHandler(this.ViewItem_CheckedChanged);
			// 
			// showNamesToolStripMenuItem1
			// 
			this.showNamesToolStripMenuItem1.Checked = true;
			this.showNamesToolStripMenuItem1.CheckOnClick = true;
			this.showNamesToolStripMenuItem1.CheckState = CheckState.Checked;
			this.showNamesToolStripMenuItem1.Name = "showNamesToolStripMenuItem1";
			this.showNamesToolStripMenuItem1.Size = new Size(141, 22);
			this.showNamesToolStripMenuItem1.Text = "Show names";
			this.showNamesToolStripMenuItem1.CheckedChanged += new EventHandler(this.ViewItem_CheckedChanged);
			// 
			// pathsToolStripMenuItem
			// 
			this.pathsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.drawToolStripMenuItem3,
				this.showNamesAndPointIndicesToolStripMenuItem});
			this.pathsToolStripMenuItem.Name = "pathsToolStripMenuItem";
			this.pathsToolStripMenuItem.Size = new Size(196, 22);
			this.pathsToolStripMenuItem.Text = "Paths";
			// 
			// drawToolStripMenuItem3
			// 
			this.drawToolStripMenuItem3.Checked = true;
			this.drawToolStripMenuItem3.CheckOnClick = true;
			this.drawToolStripMenuItem3.CheckState = CheckState.Checked;
			this.drawToolStripMenuItem3.Name = "drawToolStripMenuItem3";
			this.drawToolStripMenuItem3.Size = new Size(235, 22);
			this.drawToolStripMenuItem3.Text = "Draw";
			this.drawToolStripMenuItem3.CheckedChanged += new EventHandler(this.ViewItem_CheckedChanged);
			// 
			// showNamesAndPointIndicesToolStripMenuItem
			// 
			this.showNamesAndPointIndicesToolStripMenuItem.Checked = true;
			this.showNamesAndPointIndicesToolStripMenuItem.CheckOnClick = true;
			this.showNamesAndPointIndicesToolStripMenuItem.CheckState = CheckState.Checked;
			this.showNamesAndPointIndicesToolStripMenuItem.Name = "showNamesAndPointIndicesToolStripMenuItem";
			this.showNamesAndPointIndicesToolStripMenuItem.Size = new Size(235, 22);
			this.showNamesAndPointIndicesToolStripMenuItem.Text = "Show names and point indices";
			this.showNamesAndPointIndicesToolStripMenuItem.CheckedChanged += new EventHandler(this.ViewItem_CheckedChanged);
			// 
			// locatorsToolStripMenuItem
			// 
			this.locatorsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.drawToolStripMenuItem4,
				this.showNamesToolStripMenuItem2});
			this.locatorsToolStripMenuItem.Name = "locatorsToolStripMenuItem";
			this.locatorsToolStripMenuItem.Size = new Size(196, 22);
			this.locatorsToolStripMenuItem.Text = "Locators";
			// 
			// drawToolStripMenuItem4
			// 
			this.drawToolStripMenuItem4.Checked = true;
			this.drawToolStripMenuItem4.CheckOnClick = true;
			this.drawToolStripMenuItem4.CheckState = CheckState.Checked;
			this.drawToolStripMenuItem4.Name = "drawToolStripMenuItem4";
			this.drawToolStripMenuItem4.Size = new Size(141, 22);
			this.drawToolStripMenuItem4.Text = "Draw";
			this.drawToolStripMenuItem4.CheckedChanged += new EventHandler(this.ViewItem_CheckedChanged);
			// 
			// showNamesToolStripMenuItem2
			// 
			this.showNamesToolStripMenuItem2.Checked = true;
			this.showNamesToolStripMenuItem2.CheckOnClick = true;
			this.showNamesToolStripMenuItem2.CheckState = CheckState.Checked;
			this.showNamesToolStripMenuItem2.Name = "showNamesToolStripMenuItem2";
			this.showNamesToolStripMenuItem2.Size = new Size(141, 22);
			this.showNamesToolStripMenuItem2.Text = "Show names";
			this.showNamesToolStripMenuItem2.CheckedChanged += new EventHandler(this.ViewItem_CheckedChanged);
			// 
			// sphereTriggersToolStripMenuItem
			// 
			this.sphereTriggersToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.drawToolStripMenuItem5,
				this.showNamesToolStripMenuItem3});
			this.sphereTriggersToolStripMenuItem.Name = "sphereTriggersToolStripMenuItem";
			this.sphereTriggersToolStripMenuItem.Size = new Size(196, 22);
			this.sphereTriggersToolStripMenuItem.Text = "Sphere triggers";
			// 
			// drawToolStripMenuItem5
			// 
			this.drawToolStripMenuItem5.Checked = true;
			this.drawToolStripMenuItem5.CheckOnClick = true;
			this.drawToolStripMenuItem5.CheckState = CheckState.Checked;
			this.drawToolStripMenuItem5.Name = "drawToolStripMenuItem5";
			this.drawToolStripMenuItem5.Size = new Size(141, 22);
			this.drawToolStripMenuItem5.Text = "Draw";
			this.drawToolStripMenuItem5.CheckedChanged += new EventHandler(this.ViewItem_CheckedChanged);
			// 
			// showNamesToolStripMenuItem3
			// 
			this.showNamesToolStripMenuItem3.CheckOnClick = true;
			this.showNamesToolStripMenuItem3.Name = "showNamesToolStripMenuItem3";
			this.showNamesToolStripMenuItem3.Size = new Size(141, 22);
			this.showNamesToolStripMenuItem3.Text = "Show names";
			this.showNamesToolStripMenuItem3.CheckedChanged += new EventHandler(this.ViewItem_CheckedChanged);
			// 
			// rectangularTriggersToolStripMenuItem
			// 
			this.rectangularTriggersToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.drawToolStripMenuItem6,
				this.showNamesToolStripMenuItem4});
			this.rectangularTriggersToolStripMenuItem.Name = "rectangularTriggersToolStripMenuItem";
			this.rectangularTriggersToolStripMenuItem.Size = new Size(196, 22);
			this.rectangularTriggersToolStripMenuItem.Text = "Rectangular triggers";
			// 
			// drawToolStripMenuItem6
			// 
			this.drawToolStripMenuItem6.CheckOnClick = true;
			this.drawToolStripMenuItem6.Name = "drawToolStripMenuItem6";
			this.drawToolStripMenuItem6.Size = new Size(141, 22);
			this.drawToolStripMenuItem6.Text = "Draw";
			this.drawToolStripMenuItem6.CheckedChanged += new EventHandler(this.ViewItem_CheckedChanged);
			// 
			// showNamesToolStripMenuItem4
			// 
			this.showNamesToolStripMenuItem4.CheckOnClick = true;
			this.showNamesToolStripMenuItem4.Name = "showNamesToolStripMenuItem4";
			this.showNamesToolStripMenuItem4.Size = new Size(141, 22);
			this.showNamesToolStripMenuItem4.Text = "Show names";
			this.showNamesToolStripMenuItem4.CheckedChanged += new EventHandler(this.ViewItem_CheckedChanged);
			// 
			// toolStripMenuItem5
			// 
			this.toolStripMenuItem5.Name = "toolStripMenuItem5";
			this.toolStripMenuItem5.Size = new Size(193, 6);
			// 
			// enableAllEntitiesToolStripMenuItem
			// 
			this.enableAllEntitiesToolStripMenuItem.Name = "enableAllEntitiesToolStripMenuItem";
			this.enableAllEntitiesToolStripMenuItem.Size = new Size(196, 22);
			this.enableAllEntitiesToolStripMenuItem.Text = "Enable all entities";
			this.enableAllEntitiesToolStripMenuItem.Click += new EventHandler(this.EnableAllEntitiesToolStripMenuItem_Click);
			// 
			// disableAllToolStripMenuItem
			// 
			this.disableAllToolStripMenuItem.Name = "disableAllToolStripMenuItem";
			this.disableAllToolStripMenuItem.Size = new Size(196, 22);
			this.disableAllToolStripMenuItem.Text = "Disable all entities";
			this.disableAllToolStripMenuItem.Click += new EventHandler(this.DisableAllToolStripMenuItem_Click);
			// 
			// resetEntitiesToolStripMenuItem
			// 
			this.resetEntitiesToolStripMenuItem.Name = "resetEntitiesToolStripMenuItem";
			this.resetEntitiesToolStripMenuItem.Size = new Size(196, 22);
			this.resetEntitiesToolStripMenuItem.Text = "Reset entities";
			this.resetEntitiesToolStripMenuItem.Click += new EventHandler(this.ResetEntitiesToolStripMenuItem_Click);
			// 
			// resetViewportToolStripMenuItem
			// 
			this.resetViewportToolStripMenuItem.Enabled = false;
			this.resetViewportToolStripMenuItem.Name = "resetViewportToolStripMenuItem";
			this.resetViewportToolStripMenuItem.Size = new Size(196, 22);
			this.resetViewportToolStripMenuItem.Text = "Reset viewport";
			this.resetViewportToolStripMenuItem.Click += new EventHandler(this.ResetViewportToolStripMenuItem_Click);
			// 
			// toolStripMenuItem6
			// 
			this.toolStripMenuItem6.Name = "toolStripMenuItem6";
			this.toolStripMenuItem6.Size = new Size(193, 6);
			// 
			// showFileNamesToolStripMenuItem
			// 
			this.showFileNamesToolStripMenuItem.CheckOnClick = true;
			this.showFileNamesToolStripMenuItem.Name = "showFileNamesToolStripMenuItem";
			this.showFileNamesToolStripMenuItem.Size = new Size(196, 22);
			this.showFileNamesToolStripMenuItem.Text = "Show file names";
			this.showFileNamesToolStripMenuItem.CheckedChanged += new EventHandler(this.ViewItem_CheckedChanged);
			// 
			// showTreeNodeIndicesToolStripMenuItem
			// 
			this.showTreeNodeIndicesToolStripMenuItem.CheckOnClick = true;
			this.showTreeNodeIndicesToolStripMenuItem.Name = "showTreeNodeIndicesToolStripMenuItem";
			this.showTreeNodeIndicesToolStripMenuItem.Size = new Size(196, 22);
			this.showTreeNodeIndicesToolStripMenuItem.Text = "Show tree node indices";
			this.showTreeNodeIndicesToolStripMenuItem.CheckedChanged += new EventHandler(this.ViewItem_CheckedChanged);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new Size(193, 6);
			// 
			// fullScreenToolStripMenuItem
			// 
			this.fullScreenToolStripMenuItem.Name = "fullScreenToolStripMenuItem";
			this.fullScreenToolStripMenuItem.ShortcutKeyDisplayString = "F11";
			this.fullScreenToolStripMenuItem.Size = new Size(196, 22);
			this.fullScreenToolStripMenuItem.Text = "Full screen";
			this.fullScreenToolStripMenuItem.Click += new EventHandler(this.FullScreenToolStripMenuItem_Click);
			// 
			// antialiasingToolStripMenuItem
			// 
			this.antialiasingToolStripMenuItem.Name = "antialiasingToolStripMenuItem";
			this.antialiasingToolStripMenuItem.Size = new Size(196, 22);
			this.antialiasingToolStripMenuItem.Text = "Anti-aliasing";
			// 
			// toolStripMenuItem4
			// 
			this.toolStripMenuItem4.Name = "toolStripMenuItem4";
			this.toolStripMenuItem4.Size = new Size(193, 6);
			// 
			// autohideMenuToolStripMenuItem
			// 
			this.autohideMenuToolStripMenuItem.CheckOnClick = true;
			this.autohideMenuToolStripMenuItem.Name = "autohideMenuToolStripMenuItem";
			this.autohideMenuToolStripMenuItem.Size = new Size(196, 22);
			this.autohideMenuToolStripMenuItem.Text = "Auto-hide menu";
			this.autohideMenuToolStripMenuItem.CheckedChanged += new EventHandler(this.AutohideMenuToolStripMenuItem_CheckedChanged);
			// 
			// showSidebarToolStripMenuItem
			// 
			this.showSidebarToolStripMenuItem.Checked = true;
			this.showSidebarToolStripMenuItem.CheckOnClick = true;
			this.showSidebarToolStripMenuItem.CheckState = CheckState.Checked;
			this.showSidebarToolStripMenuItem.Name = "showSidebarToolStripMenuItem";
			this.showSidebarToolStripMenuItem.Size = new Size(196, 22);
			this.showSidebarToolStripMenuItem.Text = "Show sidebar";
			this.showSidebarToolStripMenuItem.CheckedChanged += new EventHandler(this.ShowSidebarToolStripMenuItem_CheckedChanged);
			// 
			// showDebugInfoToolStripMenuItem
			// 
			this.showDebugInfoToolStripMenuItem.CheckOnClick = true;
			this.showDebugInfoToolStripMenuItem.Name = "showDebugInfoToolStripMenuItem";
			this.showDebugInfoToolStripMenuItem.Size = new Size(196, 22);
			this.showDebugInfoToolStripMenuItem.Text = "Show debug info";
			this.showDebugInfoToolStripMenuItem.CheckedChanged += new EventHandler(this.ShowDebugInfoToolStripMenuItem_CheckedChanged);
			// 
			// themeToolStripMenuItem
			// 
			this.themeToolStripMenuItem.Name = "themeToolStripMenuItem";
			this.themeToolStripMenuItem.Size = new Size(196, 22);
			this.themeToolStripMenuItem.Text = "Theme";
			// 
			// toolsToolStripMenuItem
			// 
			this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
			this.toolsToolStripMenuItem.Size = new Size(48, 20);
			this.toolsToolStripMenuItem.Text = "Tools";
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new Size(61, 4);
			this.contextMenuStrip1.Closed += new ToolStripDropDownClosedEventHandler(this.ContextMenuStrip1_Closed);
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Interval = 1000;
			this.timer1.Tick += new EventHandler(this.Timer1_Tick);
			// 
			// renderPanel1
			// 
			this.renderPanel1.ContextMenuStrip = this.contextMenuStrip1;
			this.renderPanel1.Dock = DockStyle.Fill;
			this.renderPanel1.Location = new Point(147, 24);
			this.renderPanel1.Name = "renderPanel1";
			this.renderPanel1.Size = new Size(653, 426);
			this.renderPanel1.TabIndex = 1;
			this.renderPanel1.Text = "renderPanel1";
			this.renderPanel1.Paint += new PaintEventHandler(this.renderPanel1_Paint);
			this.renderPanel1.MouseDoubleClick += new MouseEventHandler(this.MainWindow_MouseDoubleClick);
			this.renderPanel1.MouseCaptureChanged += new EventHandler(this.RenderPanel1_MouseCaptureChanged);
			this.renderPanel1.MouseDown += new MouseEventHandler(this.MainWindow_MouseDown);
			this.renderPanel1.MouseLeave += new EventHandler(this.renderPanel1_MouseLeave);
			this.renderPanel1.MouseMove += new MouseEventHandler(this.MainWindow_MouseMove);
			this.renderPanel1.MouseUp += new MouseEventHandler(this.MainWindow_MouseUp);
			this.renderPanel1.Resize += new EventHandler(this.MainWindow_Resize);
			// 
			// MainWindow
			// 
			this.AllowDrop = true;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(800, 450);
			this.Controls.Add(this.renderPanel1);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.menuStrip1);
			this.Icon = (Icon)resources.GetObject("$this.Icon");
			this.KeyPreview = true;
			this.Name = "MainWindow";
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "Meldara' Simpsons Hit & Run Map Data Viewer";
			this.Deactivate += new EventHandler(this.MainWindow_Deactivate);
			this.FormClosed += new FormClosedEventHandler(this.MainWindow_FormClosed);
			this.Load += new EventHandler(this.MainWindow_Load);
			this.DragDrop += new DragEventHandler(this.MainWindow_DragDrop);
			this.DragEnter += new DragEventHandler(this.MainWindow_DragEnter);
			this.DragOver += new DragEventHandler(this.MainWindow_DragOver);
			this.DragLeave += new EventHandler(this.MainWindow_DragLeave);
			this.KeyDown += new KeyEventHandler(this.MainWindow_KeyDown);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((ISupportInitialize)this.numericUpDown1).EndInit();
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
