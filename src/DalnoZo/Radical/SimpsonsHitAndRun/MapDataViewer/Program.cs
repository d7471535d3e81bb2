using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer
{
	public static class Program
	{
		/// <summary>The renderer shared by all windows.</summary>
		public static Renderer Renderer;

		/// <summary>The settings kept between runs.</summary>
		public static ISettings Settings;

		/// <summary>The open windows.</summary>
		public static readonly List<MainWindow> MainWindows = new List<MainWindow>();

		/// <summary>The windows processed whenever the application is idle.</summary>
		public static readonly List<MainWindow> ProcessMainWindows = new List<MainWindow>();

		/// <summary>Opens a window with the .p3d files given as arguments.</summary>
		[STAThread]
		public static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			// Must run before any window is created.
			Application.SetCompatibleTextRenderingDefault(false);

			Settings = new RegistrySettings(@"Software\DalnoZo\Simpsons Hit & Run Map Data Viewer");

			// The renderer is disposed only after the message loop returns.
			using (Renderer = new Renderer())
			{
				MainWindow MainWindow = new MainWindow();
				MainWindows.Add(MainWindow);
				if (MainWindow.ShouldProcess)
					ProcessMainWindows.Add(MainWindow);

				MainWindow.CenterToScreen();
				MainWindow.Initialise(args);
				MainWindow.Show();

				Application.Idle += Application_Idle;
				// Runs with no main form, so closing a window never ends the loop; only Exit stops
				// it.
				Application.Run();
			}
		}

		static void Application_Idle(object sender, EventArgs e)
		{
			// Iterate over a copy so a window's Process can add or remove entries in
			// ProcessMainWindows without breaking the loop.
			foreach (MainWindow MainWindow in ProcessMainWindows.ToArray())
				MainWindow.Process();
		}

		/// <summary>Ends the program once the last window has closed.</summary>
		public static void Exit()
		{
			Application.ExitThread();
		}
	}
}
