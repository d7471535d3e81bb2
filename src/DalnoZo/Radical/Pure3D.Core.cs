/*
 * Declares parts of the static class Pure3D: the byte sizes of chunk values, a typed view over an
 * untyped Chunk, attributes that mark fields as naming other chunks, and a Utility class that
 * forwards to DalnoZo.Utility. Chunk<T> wraps one Chunk reference and adds no other state.
 * Conversion to and from Chunk passes null through. The cast to T happens only when Data is read,
 * so a view with the wrong T can be made and fails only at that point. Of the reference
 * attributes, the base one reports no resource and no leave to skip missing targets, and the
 * derived one gives back the values it was built with.
 */
using System;
using System.IO;
using System.Reflection;
using SharpDX;

namespace DalnoZo.Radical
{
	public static partial class Pure3D
	{
		/// <summary>
		/// Sizes in bytes of the values stored in chunks.
		/// </summary>
		public static class SizeOf
		{
			public const int Version = 4;
			public const int UInt32 = 4;
			public const int Single = 4;
			public const int FourCC = 4;
			public const int Color = 4;
			/// <summary>
			/// Vectors are stored as singles of SizeOf.Single bytes each, so Vector2 takes 2 × 4 =
			/// 8 bytes and Vector3 takes 3 × 4 = 12, matching the number of floats that ReadVector2
			/// and ReadVector3 consume.
			/// </summary>
			public const int Vector2 = 8;
			public const int Vector3 = 12;
		}

		/// <summary>
		/// A chunk seen with its data of type T.
		/// </summary>
		public class Chunk<T> where T : Chunk.Data
		{
			/// <summary>
			/// This wrapped chunk is the view's only state. Two views of one chunk are distinct
			/// objects, because no equality is defined here.
			/// </summary>
			public readonly Chunk Chunk2;

			/// <summary>
			/// With no access modifier this constructor is private, so the explicit conversion
			/// below is the only way to get a view.
			/// </summary>
			Chunk(Chunk Chunk)
			{
				Chunk2 = Chunk;
			}

			/// <summary>
			/// The cast runs on every access. If Data2 is not a T, it throws InvalidCastException
			/// here rather than when the view was made.
			/// </summary>
			public T Data => (T)Chunk2.Data2;

			/// <summary>The position among its parent's children.</summary>
			public int Index => Chunk2.Parent == null ? 0 : Chunk2.Parent.Children.IndexOf(Chunk2);

			/// <summary>
			/// Any T is accepted without checking what data the chunk holds. A null chunk gives a
			/// null view.
			/// </summary>
			public static explicit operator Chunk<T>(Chunk Chunk) => Chunk == null ? null : new Chunk<T>(Chunk);

			/// <summary>
			/// This is implicit because unwrapping cannot fail. A null view gives a null chunk.
			/// </summary>
			public static implicit operator Chunk(Chunk<T> Chunk) => Chunk?.Chunk2;
		}

		public static partial class References
		{
			/// <summary>
			/// Marks a field (or a data class, for its name) as naming another chunk.
			/// </summary>
			public class ResourceReferenceAttribute : Attribute
			{
				/// <summary>
				/// The base attribute knows no resource and returns null. Subclasses may pick one
				/// from the chunk's data.
				/// </summary>
				public virtual Resources? GetResource(Chunk.Data Data)
				{
					return null;
				}

				/// <summary>
				/// Missing targets are not ignored by default.
				/// </summary>
				public virtual bool ShouldIgnoreMissing()
				{
					return false;
				}
			}

			/// <summary>
			/// This attribute holds a fixed resource and flag, set when the attribute is applied,
			/// and disregards the data passed to GetResource.
			/// </summary>
			public class ResourceReference2Attribute : ResourceReferenceAttribute
			{
				readonly Resources Resource;
				readonly bool IgnoreMissing;

				public ResourceReference2Attribute(Resources Resource, bool IgnoreMissing)
				{
					this.Resource = Resource;
					this.IgnoreMissing = IgnoreMissing;
				}

				/// <summary>
				/// The same resource is returned for any Data, null included.
				/// </summary>
				public override Resources? GetResource(Chunk.Data Data)
				{
					return Resource;
				}

				public override bool ShouldIgnoreMissing()
				{
					return IgnoreMissing;
				}
			}
		}

		/// <summary>
		/// Inside Pure3D, Utility names this class: these forward to DalnoZo.Utility.
		/// </summary>
		public static partial class Utility
		{
			/// <summary>
			/// Each call passes the reader and byte-order flag through unchanged.
			/// </summary>
			public static uint ReadUInt32(BinaryReader Reader, bool BigEndian) => DalnoZo.Utility.ReadUInt32(Reader, BigEndian);
			public static int ReadInt32(BinaryReader Reader, bool BigEndian) => DalnoZo.Utility.ReadInt32(Reader, BigEndian);
			public static ushort ReadUInt16(BinaryReader Reader, bool BigEndian) => DalnoZo.Utility.ReadUInt16(Reader, BigEndian);
			public static short ReadInt16(BinaryReader Reader, bool BigEndian) => DalnoZo.Utility.ReadInt16(Reader, BigEndian);
			public static float ReadSingle(BinaryReader Reader, bool BigEndian) => DalnoZo.Utility.ReadSingle(Reader, BigEndian);
			public static Vector2 ReadVector2(BinaryReader Reader, bool BigEndian) => DalnoZo.Utility.ReadVector2(Reader, BigEndian);
			public static Vector3 ReadVector3(BinaryReader Reader, bool BigEndian) => DalnoZo.Utility.ReadVector3(Reader, BigEndian);
			public static Quaternion ReadQuaternion(BinaryReader Reader, bool BigEndian) => DalnoZo.Utility.ReadQuaternion(Reader, BigEndian);
			public static Matrix ReadMatrix(BinaryReader Reader, bool BigEndian) => DalnoZo.Utility.ReadMatrix(Reader, BigEndian);
			public static Matrix3x3 ReadMatrix3x3(BinaryReader Reader, bool BigEndian) => DalnoZo.Utility.ReadMatrix3x3(Reader, BigEndian);
			public static SymmetricMatrix3x3 ReadSymmetricMatrix3x3(BinaryReader Reader, bool BigEndian) => DalnoZo.Utility.ReadSymmetricMatrix3x3(Reader, BigEndian);
			public static string ReadFourCC(BinaryReader Reader, bool BigEndian) => DalnoZo.Utility.ReadFourCC(Reader, BigEndian);
			/// <summary>
			/// No byte-order flag is taken, since the text is read as single bytes.
			/// </summary>
			public static string ReadZeroTerminatedASCIIString(BinaryReader Reader, int Length) => DalnoZo.Utility.ReadZeroTerminatedASCIIString(Reader, Length);
			public static void Write(BinaryWriter Writer, uint Value, bool BigEndian) => DalnoZo.Utility.Write(Writer, Value, BigEndian);
			public static void Write(BinaryWriter Writer, int Value, bool BigEndian) => DalnoZo.Utility.Write(Writer, Value, BigEndian);
			public static void Write(BinaryWriter Writer, ushort Value, bool BigEndian) => DalnoZo.Utility.Write(Writer, Value, BigEndian);
			public static void Write(BinaryWriter Writer, short Value, bool BigEndian) => DalnoZo.Utility.Write(Writer, Value, BigEndian);
			public static void Write(BinaryWriter Writer, float Value, bool BigEndian) => DalnoZo.Utility.Write(Writer, Value, BigEndian);
			public static void Write(BinaryWriter Writer, Vector2 Value, bool BigEndian) => DalnoZo.Utility.Write(Writer, Value, BigEndian);
			public static void Write(BinaryWriter Writer, Vector3 Value, bool BigEndian) => DalnoZo.Utility.Write(Writer, Value, BigEndian);
			public static void Write(BinaryWriter Writer, Quaternion Value, bool BigEndian) => DalnoZo.Utility.Write(Writer, Value, BigEndian);
			public static void Write(BinaryWriter Writer, Matrix Value, bool BigEndian) => DalnoZo.Utility.Write(Writer, Value, BigEndian);
			public static void Write(BinaryWriter Writer, Matrix3x3 Value, bool BigEndian) => DalnoZo.Utility.Write(Writer, Value, BigEndian);
			public static void Write(BinaryWriter Writer, SymmetricMatrix3x3 Value, bool BigEndian) => DalnoZo.Utility.Write(Writer, Value, BigEndian);
			public static void WriteFourCC(BinaryWriter Writer, string Value, bool BigEndian) => DalnoZo.Utility.WriteFourCC(Writer, Value, BigEndian);
			/// <summary>
			/// For example, Value 10 and Alignment 4 give (4 − 10 % 4) % 4 = 2. An aligned Value 8
			/// gives (4 − 0) % 4 = 0, not 4.
			/// </summary>
			public static long GetAlignSize(long Value, long Alignment) => DalnoZo.Utility.GetAlignSize(Value, Alignment);
			/// <summary>
			/// Base-class fields come first, then fields ordered by MetadataToken within each type.
			/// </summary>
			public static FieldInfo[] GetFieldsInDeclarationOrder(Type Type) => DalnoZo.Utility.GetFieldsInDeclarationOrder(Type);
		}
	}
}
