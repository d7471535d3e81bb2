/*
 * Drives the main window end to end on the test map. Each test runs inside Viewer.Run and opens a
 * Viewer on the files TestMap.Write produces, then calls the window's handlers by name through
 * Call, Mouse, Key, Click and Drag rather than through real input. Results are read back from the
 * sidebar's file nodes, the world's loaded, active and sprite entity lists, the camera's
 * ScreenToWorld, menu item states and Program.Settings. OpenMap gives most tests the same start,
 * and AnswerFileDialog lets a command that opens a modal file dialog run unattended. Tests that
 * change stored settings use a fresh registry key and delete it in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer;
using Xunit;
using Point = System.Drawing.Point;

namespace MapDataViewer.Tests
{
    /// <summary>
    /// What the viewer does, run through the window's own handlers on the test map.
    /// </summary>
    public class MainWindowTests
    {
        /// <summary>
        /// Writes the test map afresh and returns the terra file's path; zone1.p3d and zone2.p3d
        /// are opened from the same directory.
        /// </summary>
        static string Terra() => TestMap.Write(Viewer.MapDirectory());

        /// <summary>
        /// One string per sidebar node: its name, then "+" when checked (shown) or "-" when not.
        /// For example, "zone1.p3d-" is a zone that is loaded but hidden.
        /// </summary>
        static string[] FileNames(Viewer Viewer) => Viewer.Files.Cast<TreeNode>().Select(n => n.Text + (n.Checked ? "+" : "-")).ToArray();

        /// <summary>
        /// OfType counts subclasses too, unlike the exact type comparison in the view item test.
        /// </summary>
        static int Count<T>(System.Collections.Generic.IEnumerable<World.Entity> Entities) => Entities.OfType<T>().Count();

        /// <summary>Starts on the terra file with its zone shown and the view fitted to the map.</summary>
        static Viewer OpenMap()
        {
            var Viewer = new Viewer(new[] { Terra() });
            // The terra file's zone is the second node and opens unchecked, so it is ticked before
            // the view is fitted.
            Viewer.Files[1].Checked = true;
            Viewer.Click("resetViewportToolStripMenuItem");
            return Viewer;
        }

        [Fact]
        public void FileOpenOpensSeveralFiles() => Viewer.Run(() =>
        {
            var Directory = Path.GetDirectoryName(Terra());
            using (var Viewer = new Viewer(new string[0]))
            {
                // Both names are quoted and space-separated, as in a multi-select dialog. The
                // answer is queued before the click because the dialog blocks until answered. The
                // files open in the order given, both shown.
                AnswerFileDialog("\"" + Path.Combine(Directory, "zone2.p3d") + "\" \"" + Path.Combine(Directory, "zone1.p3d") + "\"");
                Viewer.Click("openToolStripMenuItem");
                Assert.Equal(new[] { "zone2.p3d+", "zone1.p3d+" }, FileNames(Viewer));
            }
        });

        [Fact]
        public void DroppedFilesOpen() => Viewer.Run(() =>
        {
            var Terra = MainWindowTests.Terra();
            using (var Viewer = new Viewer(new string[0]))
            {
                var Data = new DataObject(DataFormats.FileDrop, new[] { Terra, Path.Combine(Path.GetDirectoryName(Terra), "zone2.p3d") });
                // The drag offers Copy or Link, and DragEnter must choose Copy from them.
                var Enter = new DragEventArgs(Data, 0, 10, 10, DragDropEffects.Copy | DragDropEffects.Link, DragDropEffects.None);
                Viewer.Call("MainWindow_DragEnter", Viewer.Window, Enter);
                Assert.Equal(DragDropEffects.Copy, Enter.Effect);
                Viewer.Call("MainWindow_DragDrop", Viewer.Window, new DragEventArgs(Data, 0, 10, 10, DragDropEffects.Copy, DragDropEffects.Copy));
                Viewer.Pump();

                // Dropping terra brings in its zone1 hidden, while zone2, dropped by name, is
                // shown, and one locator from it is active.
                Assert.Equal(new[] { "terra.p3d+", "zone1.p3d-", "zone2.p3d+" }, FileNames(Viewer));
                Assert.Equal(1, Count<World.LocatorEntity>(Viewer.Window.World.ActiveEntities.Where(e => e.File.ToString() == "zone2.p3d")));
            }
        });

        [Fact]
        public void SidebarShowsHidesRemovesAndCopiesFiles() => Viewer.Run(() =>
        {
            using (var Viewer = OpenMap())
            {
                var World = Viewer.Window.World;
                var Tree = Viewer.Get<TreeView>("explorerThemedTreeView1");
                // All four active roads come from zone1: hiding it leaves none, and a double-click
                // on its node shows it again.
                Assert.Equal(4, Count<World.RoadEntity>(World.ActiveEntities));

                Viewer.Files[1].Checked = false;
                Assert.Equal(0, Count<World.RoadEntity>(World.ActiveEntities));
                Viewer.Call("explorerThemedTreeView1_NodeMouseDoubleClick", Tree, new TreeNodeMouseClickEventArgs(Viewer.Files[1], MouseButtons.Left, 2, 0, 0));
                Assert.Equal(4, Count<World.RoadEntity>(World.ActiveEntities));

                Tree.SelectedNode = Viewer.Files[1];
                Clipboard.Clear();
                // Ctrl+C on the selected node copies that file's full path.
                Viewer.Call("explorerThemedTreeView1_KeyDown", Tree, new KeyEventArgs(Keys.C | Keys.Control));
                Assert.EndsWith("zone1.p3d", Clipboard.GetText());

                // Delete removes the file and its entities: no road stays loaded, and the terra
                // tree remains with no road or path segment entity left on any node.
                Viewer.Call("explorerThemedTreeView1_KeyDown", Tree, new KeyEventArgs(Keys.Delete));
                Assert.Equal(new[] { "terra.p3d+" }, FileNames(Viewer));
                Assert.Equal(0, Count<World.RoadEntity>(World.LoadedEntities));
                Assert.NotNull(World.TreeEntity2);
                Assert.All(World.TreeEntity2.Nodes, n => Assert.Empty(n.RoadSegmentEntities.Concat<World.Entity>(n.PathSegmentEntities)));

                Tree.SelectedNode = Viewer.Files[0];
                // Removing the last file leaves no world.
                Viewer.Call("explorerThemedTreeView1_KeyDown", Tree, new KeyEventArgs(Keys.Delete));
                Assert.Empty(FileNames(Viewer));
                Assert.False(Viewer.Window.HasWorld);
            }
        });

        [Fact]
        public void FileMenuShowsHidesUnloadsAndReloadsAllFiles() => Viewer.Run(() =>
        {
            using (var Viewer = OpenMap())
            {
                // Hide all unticks every file, and only the tree entity stays drawn.
                Viewer.Click("hideAllFilesToolStripMenuItem");
                Assert.Equal(new[] { "terra.p3d-", "zone1.p3d-" }, FileNames(Viewer));
                Assert.Equal(new[] { typeof(World.TreeEntity) }, Viewer.Window.World.ActiveEntities.Select(e => e.GetType()).ToArray());

                Viewer.Click("showAllFilesToolStripMenuItem");
                Assert.Equal(new[] { "terra.p3d+", "zone1.p3d+" }, FileNames(Viewer));
                Assert.Equal(4, Count<World.RoadEntity>(Viewer.Window.World.ActiveEntities));

                var Before = Viewer.Window.World.LoadedEntities.Count;
                // Ctrl+R reloads the same files with the same ticks and the same entity count.
                Viewer.Key(Keys.R | Keys.Control);
                Assert.Equal(new[] { "terra.p3d+", "zone1.p3d+" }, FileNames(Viewer));
                Assert.Equal(Before, Viewer.Window.World.LoadedEntities.Count);

                // U unloads everything and greys out Unload, which has nothing left to act on.
                Viewer.Key(Keys.U);
                Assert.Empty(FileNames(Viewer));
                Assert.False(Viewer.Window.HasWorld);
                Assert.False(Viewer.Item("unloadToolStripMenuItem").Enabled);

                var Terra = MainWindowTests.Terra();
                // Initialise loads files into the running window, here so that the menu's Unload
                // can be tried as well.
                Viewer.Window.Initialise(new[] { Terra });
                Viewer.Click("unloadToolStripMenuItem");
                Assert.False(Viewer.Window.HasWorld);

                // Zone files alone: a reload keeps one entry each, so a removed file stays removed.
                Viewer.Window.Initialise(new[] { "zone1.p3d", "zone2.p3d" }.Select(f => Path.Combine(Path.GetDirectoryName(Terra), f)).ToArray());
                Viewer.Key(Keys.R | Keys.Control);
                var Tree = Viewer.Get<TreeView>("explorerThemedTreeView1");
                Tree.SelectedNode = Viewer.Files[1];
                Viewer.Call("explorerThemedTreeView1_KeyDown", Tree, new KeyEventArgs(Keys.Delete));
                Viewer.Key(Keys.R | Keys.Control);
                // zone2 stays gone after the second reload, and zone1 stays shown.
                Assert.Equal(new[] { "zone1.p3d+" }, FileNames(Viewer));
            }
        });

        [Fact]
        public void ViewItemsChooseWhatIsDrawnAndLabelled() => Viewer.Run(() =>
        {
            using (var Viewer = OpenMap())
            {
                var World = Viewer.Window.World;
                // Everything is ticked first, so Drawn and Labelled count the whole map, and each
                // row below starts with its item checked.
                Viewer.Click("enableAllEntitiesToolStripMenuItem");
                var Drawn = World.ActiveEntities.Count;
                var Labelled = World.SpriteActiveEntities.Count;

                // Each item and the entities it hides (the last flag: labels rather than drawing).
                var Items = new (string, Type, Func<World.Entity, bool>, bool)[]
                {
                    ("drawToolStripMenuItem", typeof(World.FenceEntity), null, false),
                    ("showChunkIndicesToolStripMenuItem", typeof(World.FenceEntity), null, true),
                    ("drawToolStripMenuItem1", typeof(World.IntersectionEntity), null, false),
                    ("showNamesToolStripMenuItem", typeof(World.IntersectionEntity), null, true),
                    ("drawToolStripMenuItem2", typeof(World.RoadEntity), null, false),
                    ("showNamesToolStripMenuItem1", typeof(World.RoadEntity), null, true),
                    ("drawToolStripMenuItem3", typeof(World.PathEntity), null, false),
                    ("showNamesAndPointIndicesToolStripMenuItem", typeof(World.PathEntity), null, true),
                    ("drawToolStripMenuItem4", typeof(World.LocatorEntity), null, false),
                    ("showNamesToolStripMenuItem2", typeof(World.LocatorEntity), null, true),
                    ("drawToolStripMenuItem5", typeof(World.LocatorEntity.TriggerVolumeEntity), e => !((World.LocatorEntity.TriggerVolumeEntity)e).IsRect, false),
                    ("showNamesToolStripMenuItem3", typeof(World.LocatorEntity.TriggerVolumeEntity), e => !((World.LocatorEntity.TriggerVolumeEntity)e).IsRect, true),
                    ("drawToolStripMenuItem6", typeof(World.LocatorEntity.TriggerVolumeEntity), e => ((World.LocatorEntity.TriggerVolumeEntity)e).IsRect, false),
                    ("showNamesToolStripMenuItem4", typeof(World.LocatorEntity.TriggerVolumeEntity), e => ((World.LocatorEntity.TriggerVolumeEntity)e).IsRect, true),
                    ("showChunkIndicesToolStripMenuItem1", typeof(World.IntersectEntity), null, true),
                    ("showNodeIndicesToolStripMenuItem", typeof(World.TreeEntity), null, true),
                };
                // Types are matched exactly and trigger volumes are split by IsRect, so each item
                // is judged only on its own entities. At least one must be hidden, then none may
                // be left, no other entity may be lost, and a second click must restore the full
                // count.
                foreach (var (Name, Type, Which, Label) in Items)
                {
                    var List = Label ? World.SpriteActiveEntities : World.ActiveEntities;
                    int Hidden = List.Count(e => e.GetType() == Type && (Which == null || Which(e)));
                    Assert.True(Hidden > 0, Name);
                    Viewer.Click(Name);
                    Assert.False(Viewer.Item(Name).Checked, Name);
                    Assert.Equal(0, List.Count(e => e.GetType() == Type && (Which == null || Which(e))));
                    Assert.Equal((Label ? Labelled : Drawn) - Hidden, List.Count);
                    Viewer.Click(Name);
                    Assert.Equal(Label ? Labelled : Drawn, List.Count);
                }

                // Intersects are drawn while either Draw or Draw bounds is ticked.
                Viewer.Click("drawToolStripMenuItem7");
                // The map's one intersect is still drawn here because Draw bounds is still ticked.
                Assert.Equal(1, Count<World.IntersectEntity>(World.ActiveEntities));
                Viewer.Click("drawBoundsToolStripMenuItem1");
                Assert.Equal(0, Count<World.IntersectEntity>(World.ActiveEntities));
                // With both unticked, Draw shape is disabled.
                Assert.False(Viewer.Item("drawShapeToolStripMenuItem").Enabled);

                // Both items start ticked, so these clicks turn off the tree's bounds and nodes.
                Viewer.Click("drawBoundsToolStripMenuItem");
                Viewer.Click("drawNodesToolStripMenuItem");
                Assert.False(World.TreeEntity2.Bounds);
                Assert.False(World.TreeEntity2.Nodes2);

                // Disable all leaves the tree entity as the only one drawn, with nothing labelled.
                Viewer.Click("disableAllToolStripMenuItem");
                Assert.Equal(new[] { typeof(World.TreeEntity) }, World.ActiveEntities.Select(e => e.GetType()).ToArray());
                Assert.Empty(World.SpriteActiveEntities);

                // Reset entities goes back to the default ticks, which draw roads again.
                Viewer.Click("resetEntitiesToolStripMenuItem");
                Assert.Equal(4, Count<World.RoadEntity>(World.ActiveEntities));

                Viewer.Click("showFileNamesToolStripMenuItem");
                Viewer.Click("showTreeNodeIndicesToolStripMenuItem");
                Assert.True(Viewer.Item("showFileNamesToolStripMenuItem").Checked && Viewer.Item("showTreeNodeIndicesToolStripMenuItem").Checked);

                // The debug lines appear only in a frame: a mouse move, then Present, then the
                // copied text. The test map loads 18 entities with both files shown.
                Viewer.Click("showDebugInfoToolStripMenuItem");
                Viewer.Mouse("MainWindow_MouseMove", MouseButtons.None, 5, 5);
                Viewer.Window.Present(new SharpDX.Rectangle(0, 0, 10, 10));
                var Text = Viewer.CopiedText();
                Assert.Contains("Loaded entities: 18", Text);
                Assert.Contains("Active entities: " + World.ActiveEntities.Count, Text);
                Assert.Contains("Sprite active entities: " + World.SpriteActiveEntities.Count, Text);
            }
        });

        [Fact]
        public void TreeDepthSpinnerSetsTheDepthDrawn() => Viewer.Run(() =>
        {
            using (var Viewer = OpenMap())
            {
                var Spinner = Viewer.Get<NumericUpDown>("numericUpDown1");
                // The maximum matches the test map's tree depth of 1, and the spinner is enabled
                // exactly when Draw nodes is ticked.
                Assert.Equal(1, Spinner.Maximum);
                Assert.Equal(Viewer.Item("drawNodesToolStripMenuItem").Checked, Spinner.Enabled);
                if (!Spinner.Enabled)
                    Viewer.Click("drawNodesToolStripMenuItem");
                Assert.True(Spinner.Enabled);

                // The spinner's value goes straight to the tree's VisibleDepth.
                Spinner.Value = 1;
                Assert.Equal(1, Viewer.Window.World.TreeEntity2.VisibleDepth);
                Spinner.Value = 0;
                Assert.Equal(0, Viewer.Window.World.TreeEntity2.VisibleDepth);

                Viewer.Click("drawNodesToolStripMenuItem");
                Assert.False(Spinner.Enabled);
                Viewer.Click("drawNodesToolStripMenuItem");
                // Unloading disables it too, even with Draw nodes ticked again.
                Viewer.Key(Keys.U);
                Assert.False(Spinner.Enabled);
            }
        });

        [Fact]
        public void NavigationPansZoomsRotatesAndCancels() => Viewer.Run(() =>
        {
            using (var Viewer = OpenMap())
            {
                var Camera = Viewer.Window.CursorOrMainCamera;
                // Right is 40 pixels right of the viewport centre, and Start is the world point
                // under the centre.
                var Centre = new Point(Camera.Size.Width / 2, Camera.Size.Height / 2);
                var Right = Centre + new System.Drawing.Size(40, 0);
                var Start = Camera.ScreenToWorld(Centre);

                // Pan tool: the map follows a left drag.
                Viewer.Drag(MouseButtons.Left, Centre, Right);
                Viewer.Mouse("MainWindow_MouseUp", MouseButtons.Left, Right.X, Right.Y);
                // The point that was under Centre is now under Right.
                Assert.Equal(Start.X, Camera.ScreenToWorld(Right).X, 3);

                // Escape during a drag puts the map back.
                Viewer.Drag(MouseButtons.Left, Right, Centre);
                Assert.Equal(Start.X, Camera.ScreenToWorld(Centre).X, 3);
                // Escape cancels the drag in progress, so after mouse up the view is as it was
                // before the drag, with Start back under Right.
                Viewer.Key(Keys.Escape);
                Viewer.Mouse("MainWindow_MouseUp", MouseButtons.Left, Centre.X, Centre.Y);
                Assert.Equal(Start.X, Camera.ScreenToWorld(Right).X, 3);

                // Other tools pan with the middle button.
                Viewer.Key(Keys.D2);
                Viewer.Drag(MouseButtons.Middle, Right, Centre);
                Viewer.Mouse("MainWindow_MouseUp", MouseButtons.Middle, Centre.X, Centre.Y);
                Assert.Equal(Start.X, Camera.ScreenToWorld(Centre).X, 3);

                // The wheel zooms about the cursor, and with Shift held it rotates.
                var Scale = Camera.WorldScale;
                var Under = Camera.ScreenToWorld(Right);
                Viewer.Mouse("MainWindow_MouseMove", MouseButtons.None, Right.X, Right.Y);
                // One notch of 120 scales by 1.25 and keeps the point under the cursor fixed; the
                // mouse move just before sets that cursor.
                Viewer.Mouse("MainWindow_MouseWheel", MouseButtons.None, Right.X, Right.Y, 120);
                Assert.Equal(Scale * 1.25f, Camera.WorldScale, 3);
                Assert.Equal(Under.X, Camera.ScreenToWorld(Right).X, 2);

                // (Shift can't be held from here: the rotate feature that Shift+wheel calls, about the cursor.)
                new RotateToolFeature(Viewer.Window).OnMouseWheel(-36 * 120);
                Assert.Equal(Under.X, Camera.ScreenToWorld(Right).X, 2);
                Assert.Equal(Under.X + 40 / Camera.WorldScale, Camera.ScreenToWorld(Centre).X, 2); // turned half round

                // Reset undoes the pan, zoom and turn, putting Start back at the centre and the
                // scale back to its value after OpenMap.
                Viewer.Click("resetViewportToolStripMenuItem");
                Assert.Equal(Start.X, Camera.ScreenToWorld(Centre).X, 3);
                Assert.Equal(Scale, Camera.WorldScale, 3);
            }
        });

        [Fact]
        public void PositionMeasureToolShowsAndCopiesPositionsAndDistances() => Viewer.Run(() =>
        {
            using (var Viewer = OpenMap())
            {
                Viewer.Key(Keys.D2);
                Assert.Equal("Position/Measure", Viewer.Window.ActiveTool.ToString());
                // ToScreen gives the pixel of a world X, Z point; over (0, 0) the first two
                // numbers of the copied position round to 0.
                var I1 = Viewer.ToScreen(0, 0);
                Viewer.Mouse("MainWindow_MouseMove", MouseButtons.None, I1.X, I1.Y);
                var Position = Viewer.CopiedText().Split(',').Select(float.Parse).ToArray();
                Assert.Equal(0, Position[0], 0);
                Assert.Equal(0, Position[1], 0);

                Viewer.Drag(MouseButtons.Left, I1, Viewer.ToScreen(30, 40));
                // A drag from (0, 0) to (30, 40) measures the 3-4-5 distance, 50.
                Assert.Equal(50, float.Parse(Viewer.CopiedText()), 0);
                Viewer.Mouse("MainWindow_MouseUp", MouseButtons.Left, I1.X, I1.Y);
            }
        });

        [Fact]
        public void MeasureRoadsToolMeasuresAlongTheRoads() => Viewer.Run(() =>
        {
            using (var Viewer = OpenMap())
            {
                // Locators are hidden by hand before the tool changes, to show which view choices
                // outlast the tool.
                Viewer.Click("drawToolStripMenuItem4");
                Viewer.Key(Keys.D3);
                // Measure Roads turns road drawing and road names on and paths off while it is
                // active.
                Assert.Equal("Measure Roads", Viewer.Window.ActiveTool.ToString());
                Assert.True(Viewer.Item("drawToolStripMenuItem2").Checked && Viewer.Item("showNamesToolStripMenuItem1").Checked);
                Assert.False(Viewer.Item("drawToolStripMenuItem3").Checked);

                // From i1 to i3: along r1 then r2 (r3 runs from i4 to i3 only).
                Viewer.Drag(MouseButtons.Left, Viewer.ToScreen(0, 0), Viewer.ToScreen(100, 100));
                // The route is 200 along the roads, where a straight line would be about 141.
                Assert.Equal(200, float.Parse(Viewer.CopiedText()), 0);
                Viewer.Mouse("MainWindow_MouseUp", MouseButtons.Left, 0, 0);

                // Back on tool 1, paths return and locators stay hidden. The stored settings hold
                // only the user's choice: Locators is false and Paths was never written.
                Viewer.Key(Keys.D1);
                Assert.False(Viewer.Item("drawToolStripMenuItem4").Checked);
                Assert.True(Viewer.Item("drawToolStripMenuItem3").Checked);
                Assert.Equal(false, Program.Settings.GetBoolean("Draw", new[] { "View", "Entities", "Locators" }));
                Assert.Null(Program.Settings.GetBoolean("Draw", new[] { "View", "Entities", "Paths" }));
            }
        });

        /// <summary>Answers the next file dialog with a file name, as a user types it and presses the dialog's accept button.</summary>
        static void AnswerFileDialog(string FileName)
        {
            // A timer is used because the dialog blocks the click that opens it. Every 100 ms it
            // looks for the newest modal Form in Application.OpenForms, and it stops once it finds
            // one.
            var Timer = new Timer { Interval = 100 };
            Timer.Tick += (sender, e) =>
            {
                var Dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                if (Dialog == null)
                    return;
                Timer.Dispose();
                // Appending each control's children while walking the list flattens the dialog's
                // whole control tree.
                var Controls = Dialog.Controls.Cast<Control>().ToList();
                for (int i = 0; i < Controls.Count; i++)
                    Controls.AddRange(Controls[i].Controls.Cast<Control>());
                // The name goes into the editable drop-down combo box, then Save or Open is
                // pressed; First throws if the dialog has neither.
                Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = FileName;
                Controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
            };
            Timer.Start();
        }

        [Fact]
        public void SaveImageWritesAPictureOfTheMap() => Viewer.Run(() =>
        {
            using (var Viewer = OpenMap())
            {
                // The picture is written beside the map directory, named after it with .png added.
                var FileName = Path.Combine(Viewer.MapDirectory() + ".png");
                AnswerFileDialog(FileName);
                Viewer.Click("saveImageToolStripMenuItem");

                using (var Image = new System.Drawing.Bitmap(FileName))
                {
                    // The picture has the render panel's size, and pixel (1, 1) is the theme's
                    // clear colour, fully opaque.
                    Assert.Equal(Viewer.Window.renderPanel1.Size, Image.Size);
                    var Clear = Viewer.Window.ActiveTheme.MainWindowClearColour;
                    Assert.Equal(System.Drawing.Color.FromArgb(255, Clear.R, Clear.G, Clear.B), Image.GetPixel(1, 1));
                }
            }
        });

        [Fact]
        public void DisplayOptions() => Viewer.Run(() =>
        {
            using (var Viewer = OpenMap())
            {
                var Window = Viewer.Window;
                // F11 enters borderless full screen, Alt+Enter leaves it, and the menu item
                // toggles it.
                Viewer.Key(Keys.F11);
                Assert.True(Window.FullScreen);
                Assert.Equal(FormBorderStyle.None, Window.FormBorderStyle);
                Viewer.Key(Keys.Return | Keys.Alt);
                Assert.False(Window.FullScreen);
                Viewer.Click("fullScreenToolStripMenuItem");
                Assert.True(Window.FullScreen);
                Viewer.Click("fullScreenToolStripMenuItem");

                var Menu = Viewer.Get<MenuStrip>("menuStrip1");
                // With autohide on, the menu bar hides, and pressing Alt alone brings it back.
                Viewer.Click("autohideMenuToolStripMenuItem");
                Assert.False(Menu.Visible);
                Viewer.Key(Keys.Menu);
                Assert.True(Menu.Visible);

                Viewer.Click("showSidebarToolStripMenuItem");
                // Hiding the sidebar hides its panel.
                Assert.False(Viewer.Get<Panel>("panel1").Visible);

                var Antialiasing = Viewer.Item("antialiasingToolStripMenuItem");
                Assert.True(Antialiasing.Enabled);
                var FourTimes = Antialiasing.DropDownItems.Cast<ToolStripMenuItem>().Single(i => i.Text == "4x MSAA");
                // Choosing 4x MSAA ticks it and stores 4 under View, and a frame is then drawn
                // with the new setting.
                FourTimes.PerformClick();
                Assert.True(FourTimes.Checked);
                Assert.Equal(4, Program.Settings.GetInteger("Antialiasing", new[] { "View" }));
                Window.Present(new SharpDX.Rectangle(0, 0, 10, 10));

                var Themes = Viewer.Item("themeToolStripMenuItem");
                Assert.True(Themes.Available);
                ((ToolStripMenuItem)Themes.DropDownItems[1]).PerformClick();
                Assert.Equal("Light", Window.ActiveTheme.ToString());
            }
        });

        [Fact]
        public void ContextMenuHoldsLiveCopies() => Viewer.Run(() =>
        {
            using (var Viewer = OpenMap())
            {
                var Menu = Viewer.Get<ContextMenuStrip>("contextMenuStrip1");
                Assert.Same(Menu, Viewer.Window.renderPanel1.ContextMenuStrip);
                var View = Menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Roads");
                // The Roads submenu's first entry mirrors the main menu's road Draw item in both
                // directions.
                var Draw = (ToolStripMenuItem)View.DropDownItems[0];
                Assert.True(Draw.Checked);
                Viewer.Click("drawToolStripMenuItem2");
                Assert.False(Draw.Checked);
                Draw.PerformClick();
                Assert.True(Viewer.Item("drawToolStripMenuItem2").Checked);

                // The context menu also offers tools and Unload all files.
                Menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Measure Roads").PerformClick();
                Assert.Equal("Measure Roads", Viewer.Window.ActiveTool.ToString());
                Menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Unload all files").PerformClick();
                Assert.False(Viewer.Window.HasWorld);
            }
        });

        [Fact]
        public void SettingsAreKeptAcrossARestart() => Viewer.Run(() =>
        {
            var Key = Viewer.NewSettingsKey();
            try
            {
                using (var Viewer = new Viewer(new[] { Terra() }, Key))
                {
                    // First run: hide roads, show debug info and pick 2x MSAA; disposing the
                    // Viewer ends the run.
                    Viewer.Click("drawToolStripMenuItem2");
                    Viewer.Click("showDebugInfoToolStripMenuItem");
                    Viewer.Item("antialiasingToolStripMenuItem").DropDownItems.Cast<ToolStripMenuItem>().Single(i => i.Text == "2x MSAA").PerformClick();
                }
                using (var Viewer = new Viewer(new[] { Terra() }, Key))
                {
                    // A second Viewer on the same key starts with those choices.
                    Assert.False(Viewer.Item("drawToolStripMenuItem2").Checked);
                    Assert.True(Viewer.Item("showDebugInfoToolStripMenuItem").Checked);
                    Assert.True(Viewer.Item("antialiasingToolStripMenuItem").DropDownItems.Cast<ToolStripMenuItem>().Single(i => i.Text == "2x MSAA").Checked);

                    Viewer.Click("resetEntitiesToolStripMenuItem");
                    Assert.True(Viewer.Item("drawToolStripMenuItem2").Checked);
                    // Reset turns roads back on and removes the stored value rather than writing
                    // true.
                    Assert.Null(Program.Settings.GetBoolean("Draw", new[] { "View", "Entities", "Roads" }));
                }
            }
            finally
            {
                Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(Key, false);
            }
        });

        [Fact]
        public void ExitClosesTheWindow() => Viewer.Run(() =>
        {
            using (var Viewer = new Viewer(new[] { Terra() }))
            {
                // The window is listed in Program.MainWindows until Exit, which also disposes it
                // and drops its world.
                Assert.Contains(Viewer.Window, Program.MainWindows);
                Viewer.Click("exitToolStripMenuItem");
                Assert.True(Viewer.Window.IsDisposed);
                Assert.DoesNotContain(Viewer.Window, Program.MainWindows);
                Assert.Null(Viewer.Window.World);
            }
        });
    }
}
