using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DalnoZo
{
    /// <summary>
    /// A tree view drawn with the Explorer theme where the system has one (uxtheme, on Windows).
    /// </summary>
    public class ExplorerThemedTreeView : TreeView
    {
        [DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
        static extern int SetWindowTheme(IntPtr hWnd, string pszSubAppName, string pszSubIdList);

        /// <summary>
        /// Runs on every handle creation, so the theme is applied again whenever the window is
        /// recreated.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // Only calls into uxtheme on the NT platform.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                SetWindowTheme(Handle, "explorer", null);
        }
    }
}
