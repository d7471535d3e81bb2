/*
 * Stores a quaternion as four signed 16-bit components scaled by 32767, converting implicitly to a
 * SharpDX Quaternion and explicitly back from one.
 */
using DalnoZo;
using System.Windows.Forms;
using System.Globalization;
using SharpDX;

namespace DalnoZo.Radical
{
	public static partial class Pure3D
	{
		public struct CompressedQuaternion
		{
			public short X, Y, Z, W;
			
			public CompressedQuaternion(short X, short Y, short Z, short W)
			{
				this.X = X;
				this.Y = Y;
				this.Z = Z;
				this.W = W;
			}
			
			public static implicit operator Quaternion(CompressedQuaternion Value)
			{
				return new Quaternion(Value.X / 32767.0f, Value.Y / 32767.0f, Value.Z / 32767.0f, Value.W / 32767.0f);
			}
			public static explicit operator CompressedQuaternion(Quaternion Value)
			{
				// Each component is multiplied by 32767 and truncated toward zero, so 0.5 gives
				// 16383, which reads back as 16383/32767, just under 0.5.
				return new CompressedQuaternion((short)(Value.X * 32767.0f), (short)(Value.Y * 32767.0f), (short)(Value.Z * 32767.0f), (short)(Value.W * 32767.0f));
			}
			
			public override string ToString()
			{
				return string.Format(CultureInfo.CurrentCulture, "X:{0} Y:{1} Z:{2} W:{3}", X, Y, Z, W);
			}
		}
	}
}
