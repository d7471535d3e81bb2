using System.Windows.Forms;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer
{
	/// <summary>
	/// A message box.
	/// </summary>
	public static class Message
	{
		public enum Buttons
		{
			OKCancel = MessageBoxButtons.OKCancel
		}

		public enum Icon
		{
			Warning = MessageBoxIcon.Warning
		}

		public static DialogResult Show(string Text, string Caption, Buttons Buttons, Icon Icon, IWin32Window Owner)
		{
			return MessageBox.Show(Owner, Text, Caption, (MessageBoxButtons)Buttons, (MessageBoxIcon)Icon);
		}
	}
}
