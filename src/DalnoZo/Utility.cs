/*
 * Reads and writes integers, singles, SharpDX vectors and matrices, and fixed-length ASCII text
 * through BinaryReader and BinaryWriter in a chosen byte order. Each numeric read goes through
 * ReadBytes, which rejects short reads and reverses the bytes when the requested order differs
 * from the machine's, before BitConverter decodes them. Writes mirror this with
 * BitConverter.GetBytes and WriteBytes. Composite values are runs of singles, each converted on
 * its own, and the writers emit them in the same order the readers consume them, so written data
 * reads back unchanged. Alignment padding and a reflection helper for ordering fields round out
 * the class.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using SharpDX;

namespace DalnoZo
{
	/// <summary>
	/// Endian-aware binary reading and writing. BigEndian true means the bytes are big-endian.
	/// </summary>
	public static partial class Utility
	{
		/// <summary>
		/// If BigEndian equals BitConverter.IsLittleEndian, the file order differs from the
		/// machine's. For example, on a little-endian machine with BigEndian true, the bytes 00 00
		/// 00 01 are reversed to 01 00 00 00, and ToUInt32 then gives 1.
		/// </summary>
		static byte[] ReadBytes(BinaryReader Reader, int Count, bool BigEndian)
		{
			byte[] Bytes = Reader.ReadBytes(Count);
			// BinaryReader.ReadBytes returns fewer bytes at the end of the stream instead of
			// throwing, so a truncated value would otherwise decode from a short array.
			if (Bytes.Length != Count)
				throw new EndOfStreamException();
			if (BigEndian == BitConverter.IsLittleEndian)
				Array.Reverse(Bytes);
			return Bytes;
		}

		/// <summary>
		/// The array is reversed in place. Callers pass fresh arrays from BitConverter.GetBytes, so
		/// nothing else sees the change.
		/// </summary>
		static void WriteBytes(BinaryWriter Writer, byte[] Bytes, bool BigEndian)
		{
			if (BigEndian == BitConverter.IsLittleEndian)
				Array.Reverse(Bytes);
			Writer.Write(Bytes);
		}

		public static uint ReadUInt32(this BinaryReader Reader, bool BigEndian) => BitConverter.ToUInt32(ReadBytes(Reader, 4, BigEndian), 0);
		public static int ReadInt32(this BinaryReader Reader, bool BigEndian) => BitConverter.ToInt32(ReadBytes(Reader, 4, BigEndian), 0);
		public static ushort ReadUInt16(this BinaryReader Reader, bool BigEndian) => BitConverter.ToUInt16(ReadBytes(Reader, 2, BigEndian), 0);
		public static short ReadInt16(this BinaryReader Reader, bool BigEndian) => BitConverter.ToInt16(ReadBytes(Reader, 2, BigEndian), 0);
		public static float ReadSingle(this BinaryReader Reader, bool BigEndian) => BitConverter.ToSingle(ReadBytes(Reader, 4, BigEndian), 0);

		/// <summary>
		/// Each float is swapped separately, four bytes at a time, never the whole run as one
		/// block.
		/// </summary>
		static float[] ReadSingles(BinaryReader Reader, int Count, bool BigEndian)
		{
			float[] Values = new float[Count];
			for (int i = 0; i < Count; i++)
				Values[i] = ReadSingle(Reader, BigEndian);
			return Values;
		}

		public static Vector2 ReadVector2(this BinaryReader Reader, bool BigEndian) => new Vector2(ReadSingles(Reader, 2, BigEndian));
		public static Vector3 ReadVector3(this BinaryReader Reader, bool BigEndian) => new Vector3(ReadSingles(Reader, 3, BigEndian));

		public static Quaternion ReadQuaternion(this BinaryReader Reader, bool BigEndian)
		{
			float[] v = ReadSingles(Reader, 4, BigEndian);
			// The file holds W first, then X, Y, Z. The SharpDX constructor takes X, Y, Z, W,
			// hence the shift. The Quaternion writer puts W first again.
			return new Quaternion(v[1], v[2], v[3], v[0]);
		}

		/// <summary>
		/// The sixteen singles go to the array constructor in file order. The Matrix writer emits
		/// ToArray in that same order.
		/// </summary>
		public static Matrix ReadMatrix(this BinaryReader Reader, bool BigEndian) => new Matrix(ReadSingles(Reader, 16, BigEndian));
		public static Matrix3x3 ReadMatrix3x3(this BinaryReader Reader, bool BigEndian) => new Matrix3x3(ReadSingles(Reader, 9, BigEndian));

		public static SymmetricMatrix3x3 ReadSymmetricMatrix3x3(this BinaryReader Reader, bool BigEndian)
		{
			float[] v = ReadSingles(Reader, 6, BigEndian);
			// The six values form the upper triangle row by row. The SymmetricMatrix3x3 writer
			// uses the same order.
			return new SymmetricMatrix3x3 { XX = v[0], XY = v[1], XZ = v[2], YY = v[3], YZ = v[4], ZZ = v[5] };
		}

		/// <summary>Four characters in file order; trailing NULs are trimmed.</summary>
		public static string ReadFourCC(this BinaryReader Reader, bool BigEndian) => Encoding.ASCII.GetString(ReadBytes(Reader, 4, false)).TrimEnd('\0');

		/// <summary>Reads exactly Length bytes and returns the text before the first NUL.</summary>
		public static string ReadZeroTerminatedASCIIString(this BinaryReader Reader, int Length)
		{
			// All Length bytes are consumed even when a NUL comes early, so the stream ends up
			// after the whole field. For example, Length 8 holding "ab" and six NULs returns "ab".
			string String = Encoding.ASCII.GetString(ReadBytes(Reader, Length, false));
			int End = String.IndexOf('\0');
			return End < 0 ? String : String.Substring(0, End);
		}

		/// <summary>
		/// These overloads share the Write name with BinaryWriter's own but take the extra
		/// byte-order flag.
		/// </summary>
		public static void Write(this BinaryWriter Writer, uint Value, bool BigEndian) => WriteBytes(Writer, BitConverter.GetBytes(Value), BigEndian);
		public static void Write(this BinaryWriter Writer, int Value, bool BigEndian) => WriteBytes(Writer, BitConverter.GetBytes(Value), BigEndian);
		public static void Write(this BinaryWriter Writer, ushort Value, bool BigEndian) => WriteBytes(Writer, BitConverter.GetBytes(Value), BigEndian);
		public static void Write(this BinaryWriter Writer, short Value, bool BigEndian) => WriteBytes(Writer, BitConverter.GetBytes(Value), BigEndian);
		public static void Write(this BinaryWriter Writer, float Value, bool BigEndian) => WriteBytes(Writer, BitConverter.GetBytes(Value), BigEndian);

		/// <summary>
		/// This private helper writes every float with the chosen byte order. The composite writers
		/// below feed it.
		/// </summary>
		static void Write(BinaryWriter Writer, float[] Values, bool BigEndian)
		{
			foreach (float Value in Values)
				Write(Writer, Value, BigEndian);
		}

		public static void Write(this BinaryWriter Writer, Vector2 Value, bool BigEndian) => Write(Writer, Value.ToArray(), BigEndian);
		public static void Write(this BinaryWriter Writer, Vector3 Value, bool BigEndian) => Write(Writer, Value.ToArray(), BigEndian);
		public static void Write(this BinaryWriter Writer, Quaternion Value, bool BigEndian) => Write(Writer, new[] { Value.W, Value.X, Value.Y, Value.Z }, BigEndian);
		public static void Write(this BinaryWriter Writer, Matrix Value, bool BigEndian) => Write(Writer, Value.ToArray(), BigEndian);
		public static void Write(this BinaryWriter Writer, Matrix3x3 Value, bool BigEndian) => Write(Writer, Value.ToArray(), BigEndian);
		public static void Write(this BinaryWriter Writer, SymmetricMatrix3x3 Value, bool BigEndian) => Write(Writer, new[] { Value.XX, Value.XY, Value.XZ, Value.YY, Value.YZ, Value.ZZ }, BigEndian);

		/// <summary>Writes the text's first four characters, padded with NULs.</summary>
		public static void WriteFourCC(this BinaryWriter Writer, string Value, bool BigEndian)
		{
			// The array starts zeroed, so text shorter than four characters is padded with NULs
			// and longer text is cut to four. ReadFourCC trims those NULs again.
			byte[] Bytes = new byte[4];
			Encoding.ASCII.GetBytes(Value, 0, Math.Min(Value.Length, 4), Bytes, 0);
			Writer.Write(Bytes);
		}

		/// <summary>The padding that takes Value to the next multiple of Alignment.</summary>
		public static long GetAlignSize(long Value, long Alignment) => (Alignment - Value % Alignment) % Alignment;

		/// <summary>The public instance fields, in the order they are declared (base classes first).</summary>
		public static FieldInfo[] GetFieldsInDeclarationOrder(this Type Type) =>
			Type.GetFields(BindingFlags.Public | BindingFlags.Instance).OrderBy(Field => Depth(Field.DeclaringType)).ThenBy(Field => Field.MetadataToken).ToArray();

		/// <summary>
		/// Counts base types up to System.Object, which has depth 0. For B : A : object, A has
		/// depth 1 and B depth 2, so A's fields sort ahead of B's.
		/// </summary>
		static int Depth(Type Type) => Type.BaseType == null ? 0 : Depth(Type.BaseType) + 1;
	}

	/// <summary>A symmetric 3x3 matrix, stored as its six distinct values.</summary>
	public struct SymmetricMatrix3x3
	{
		/// <summary>
		/// Only the six distinct entries are held. YX, ZX and ZY equal XY, XZ and YZ.
		/// </summary>
		public float XX, XY, XZ, YY, YZ, ZZ;
	}
}
