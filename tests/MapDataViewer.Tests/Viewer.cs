/*
 * Drives the map viewer's main window from tests on one background STA thread that runs queued
 * actions one at a time. Tests pass their whole body to Run, which blocks until the body finishes
 * and rethrows any failure wrapped in TargetInvocationException. A Viewer sets the program's
 * static settings and renderer before it builds and shows a window. It then reaches the window's
 * private fields and handlers by reflection, pumping messages after each input so the effects land
 * before the next assertion. Disposing closes the window and deletes a settings key only if the
 * viewer created it.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DalnoZo;
using DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer;
using Microsoft.Win32;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MapDataViewer.Tests
{
    /// <summary>
    /// The program's window, started as Program.Main starts it, on one UI thread shared by all tests.
    /// Each viewer has its own settings key, unless it is handed one (as a restart is).
    /// </summary>
    public sealed class Viewer : IDisposable
    {
        /// <summary>
        /// The UI thread consumes this queue for the life of the process, so actions run strictly
        /// in the order they were added.
        /// </summary>
        static readonly BlockingCollection<Action> Work = new BlockingCollection<Action>();

        static Viewer()
        {
            var Thread = new Thread(() => { foreach (var Action in Work.GetConsumingEnumerable()) Action(); }) { IsBackground = true };
            // The clipboard calls in CopiedText throw on a thread that is not in a single-threaded
            // apartment.
            Thread.SetApartmentState(ApartmentState.STA);
            Thread.Start();
        }

        /// <summary>Runs an action on the UI thread and hands back its failure.</summary>
        public static void Run(Action Action)
        {
            Exception Failure = null;
            using (var Done = new ManualResetEventSlim())
            {
                // Catching here keeps the loop thread alive for later tests, and setting Done in
                // finally means the caller is released even when the action fails.
                Work.Add(() => { try { Action(); } catch (Exception Exception) { Failure = Exception; } finally { Done.Set(); } });
                Done.Wait();
            }
            if (Failure != null)
                throw new TargetInvocationException(Failure.Message, Failure);
        }

        public readonly string SettingsKey;
        readonly bool OwnsSettings;
        public readonly MainWindow Window;

        public Viewer(string[] Paths, string SettingsKey = null)
        {
            // A key passed in belongs to an earlier viewer, as on a restart, so this viewer leaves
            // it in the registry when disposed.
            OwnsSettings = SettingsKey == null;
            this.SettingsKey = SettingsKey ?? NewSettingsKey();
            Program.Settings = new RegistrySettings(this.SettingsKey);
            if (Program.Renderer == null)
                Program.Renderer = new Renderer();

            Window = new MainWindow();
            Program.MainWindows.Add(Window);
            Window.CenterToScreen();
            Window.Initialise(Paths);
            Window.Show();
            Pump();
        }

        public static string NewSettingsKey() => @"Software\DalnoZo\MapDataViewer.Tests\" + Guid.NewGuid().ToString("N");

        public static string MapDirectory() => Path.Combine(Path.GetTempPath(), "MapDataViewer.Tests", Guid.NewGuid().ToString("N"));

        public static void Pump()
        {
            // Five DoEvents passes also run messages posted while earlier ones were handled; this
            // is a fixed count, not a wait for idle.
            for (int i = 0; i < 5; i++)
                Application.DoEvents();
        }

        public T Get<T>(string Name) => (T)typeof(MainWindow).GetField(Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(Window);

        public object Call(string Name, params object[] Arguments)
        {
            // The first method that matches by name and argument count is invoked, so overloads
            // with the same count are not told apart; exceptions from the handler arrive wrapped
            // in TargetInvocationException.
            foreach (var Method in typeof(MainWindow).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (Method.Name == Name && Method.GetParameters().Length == Arguments.Length)
                    return Method.Invoke(Window, Arguments);
            throw new MissingMethodException(Name);
        }

        public ToolStripMenuItem Item(string Name) => Get<ToolStripMenuItem>(Name);

        public void Click(string Name)
        {
            Item(Name).PerformClick();
            Pump();
        }

        public void Key(Keys Key)
        {
            Call("MainWindow_KeyDown", Window, new KeyEventArgs(Key));
            Pump();
        }

        /// <summary>A mouse event on the map, at a point of the render panel, through the handler the panel calls.</summary>
        public void Mouse(string Handler, MouseButtons Button, int X, int Y, int Delta = 0)
        {
            Call(Handler, Window.renderPanel1, new MouseEventArgs(Button, 1, X, Y, Delta));
            Pump();
        }

        public void Drag(MouseButtons Button, System.Drawing.Point From, System.Drawing.Point To)
        {
            // The buttonless move sets the start position, and the midpoint step gives the handler
            // an in-between move; for example, (0,0) to (10,20) passes through (5,10).
            Mouse("MainWindow_MouseMove", MouseButtons.None, From.X, From.Y);
            Mouse("MainWindow_MouseDown", Button, From.X, From.Y);
            Mouse("MainWindow_MouseMove", Button, (From.X + To.X) / 2, (From.Y + To.Y) / 2);
            Mouse("MainWindow_MouseMove", Button, To.X, To.Y);
        }

        /// <summary>What Ctrl+C on the map copies.</summary>
        public string CopiedText()
        {
            // Clearing first makes the method return an empty string when the key press copies
            // nothing.
            Clipboard.Clear();
            Window.renderPanel1.Focus();
            Key(Keys.C | Keys.Control);
            return Clipboard.GetText();
        }

        /// <summary>Where a world point is on the render panel.</summary>
        public System.Drawing.Point ToScreen(float X, float Z)
        {
            var Camera = Window.CursorOrMainCamera;
            var Screen = SharpDX.Vector4.Transform(new SharpDX.Vector4(X, 0, Z, 1), Camera.WorldViewProjection);
            // x/w runs from -1 to 1 and maps to 0 to Width, and y is negated because pixel rows
            // grow downward; for example, x/w of 0.5 on an 800-pixel panel gives 600.
            return new System.Drawing.Point((int)Math.Round((Screen.X / Screen.W / 2 + 0.5f) * Camera.Size.Width), (int)Math.Round((-Screen.Y / Screen.W / 2 + 0.5f) * Camera.Size.Height));
        }

        public TreeNodeCollection Files => Get<TreeView>("explorerThemedTreeView1").Nodes;

        public void DeleteSettings() => Registry.CurrentUser.DeleteSubKeyTree(SettingsKey, false);

        public void Dispose()
        {
            // A window the test already closed is not closed again, and pumping lets the close
            // finish before the key is deleted.
            if (!Window.IsDisposed)
                Window.Close();
            Pump();
            if (OwnsSettings)
                DeleteSettings();
        }
    }
}
