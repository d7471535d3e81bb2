using System;
using System.Windows.Forms;
using SharpDX;

namespace DalnoZo
{
	public static partial class Utility
	{
		/// <summary>The spinner's value rounded to an integer.</summary>
		public static int GetNumericUpDownIntegerValue(NumericUpDown NumericUpDown) => decimal.ToInt32(Math.Round(NumericUpDown.Value));

		/// <summary>"Major.Minor", with the build and revision where they are not zero.</summary>
		public static string FormatVersion(Version Version) =>
			Version.Revision > 0 ? Version.ToString(4) : Version.Build > 0 ? Version.ToString(3) : Version.ToString(2);

		/// <summary>Whether a modifier key (Shift, Control or Alt) is held down.</summary>
		public static bool IsKeyDown(Keys Key)
		{
			switch (Key)
			{
				case Keys.ShiftKey: return (Control.ModifierKeys & Keys.Shift) != 0;
				case Keys.ControlKey: return (Control.ModifierKeys & Keys.Control) != 0;
				case Keys.Menu: return (Control.ModifierKeys & Keys.Alt) != 0;
				default: throw new NotSupportedException();
			}
		}

		public static Vector3 GetTriangleNormal(Vector3 Position1, Vector3 Position2, Vector3 Position3) =>
			Vector3.Normalize(Vector3.Cross(Position2 - Position1, Position3 - Position1));

		public static int SignedLOWORD(IntPtr Value) => (short)(Value.ToInt64() & 0xFFFF);
		public static int SignedHIWORD(IntPtr Value) => (short)((Value.ToInt64() >> 16) & 0xFFFF);
		public static int HIWORD(IntPtr Value) => (int)((Value.ToInt64() >> 16) & 0xFFFF);
		public static IntPtr MAKELPARAM(int Low, int High) => new IntPtr((High << 16) | (Low & 0xFFFF));
	}
}
