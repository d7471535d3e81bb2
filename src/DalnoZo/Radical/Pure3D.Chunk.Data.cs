using System;
using System.Collections.Generic;
using System.IO;
using SharpDX;

namespace DalnoZo.Radical
{
	public static partial class Pure3D
	{
		public partial class Chunk
		{
			/// <summary>
			/// Makes the data of a chunk type: the nested XData class of Chunk, Chunk.TheSimpsonsHitAndRun or Chunk.TheSimpsonsRoadRage
			/// for the type X, or UnknownData, which keeps the bytes, for any other type.
			/// </summary>
			public static Data CreateData(Types Type)
			{
				string Name = GetTypeName(Type) + "Data";

				foreach (System.Type Owner in new[] { typeof(Chunk), typeof(TheSimpsonsHitAndRun), typeof(TheSimpsonsRoadRage) })
				{
					System.Type DataType = Owner.GetNestedType(Name);

					if (DataType != null && !DataType.IsAbstract && typeof(Data).IsAssignableFrom(DataType))
						return (Data)Activator.CreateInstance(DataType);
				}

				return new UnknownData();
			}

			/// <summary>
			/// The name of a chunk type, or null when the type is not known.
			/// </summary>
			public static string GetTypeName(Types Type)
			{
				return Enum.GetName(typeof(Types), Type);
			}

			/// <summary>
			/// The data of a chunk, read after its header.
			/// </summary>
			public abstract class Data : ICloneable
			{
				public abstract void Read(BinaryReader Reader, long Length, bool BigEndian);

				public abstract void Write(BinaryWriter Writer, bool BigEndian);

				public abstract long GetLength();

				public virtual object Clone()
				{
					return MemberwiseClone();
				}

				/// <summary>The name shown for a field, property or enum member.</summary>
				public class NameAttribute : Attribute
				{
					public readonly string Name;

					public NameAttribute(string Name)
					{
						this.Name = Name;
					}
				}

				/// <summary>An integer shown as a boolean.</summary>
				public class BooleanAttribute : Attribute
				{
				}

				/// <summary>A field holding the number of child chunks (of one type, where given).</summary>
				public class ChildCountAttribute : Attribute
				{
					public readonly Types? Type;

					public ChildCountAttribute()
					{
					}

					public ChildCountAttribute(Types Type)
					{
						this.Type = Type;
					}
				}

				/// <summary>A string stored as four characters.</summary>
				public class FourCCAttribute : Attribute
				{
				}

				/// <summary>Not shown.</summary>
				public class HiddenAttribute : Attribute
				{
				}

				/// <summary>Shown in hexadecimal.</summary>
				public class HexAttribute : Attribute
				{
				}

				/// <summary>The value may be null.</summary>
				public class NullableAttribute : Attribute
				{
				}

				/// <summary>Raw bytes.</summary>
				public class DataAttribute : Attribute
				{
				}
			}

			public partial class DataData
			{
				[Data.Data]
				public byte[] Data;

				public override void Read(BinaryReader Reader, long Length, bool BigEndian)
				{
					Data = Reader.ReadBytes((int)Length);
				}

				public override void Write(BinaryWriter Writer, bool BigEndian)
				{
					Writer.Write(Data);
				}

				public override long GetLength()
				{
					return Data.Length;
				}
			}

			public class ChannelData : Data
			{
				public uint Version;
				[Name("Parameter"), FourCC]
				public string Param;
				public List<ushort> Frames = new List<ushort>();

				[Name("Number of frames")]
				public uint NumFrames { get { return (uint)Frames.Count; } }

				public override void Read(BinaryReader Reader, long Length, bool BigEndian)
				{
					Version = Utility.ReadUInt32(Reader, BigEndian);
					Param = Utility.ReadFourCC(Reader, BigEndian);
					uint NumFrames = Utility.ReadUInt32(Reader, BigEndian);
					for (int i = 0; i < NumFrames; i++)
						Frames.Add(Utility.ReadUInt16(Reader, BigEndian));
				}

				public override void Write(BinaryWriter Writer, bool BigEndian)
				{
					Utility.Write(Writer, Version, BigEndian);
					Utility.WriteFourCC(Writer, Param, BigEndian);
					Utility.Write(Writer, NumFrames, BigEndian);
					for (int i = 0; i < NumFrames; i++)
						Utility.Write(Writer, Frames[i], BigEndian);
				}

				public override long GetLength()
				{
					return SizeOf.Version + SizeOf.FourCC + SizeOf.UInt32 + NumFrames * sizeof(ushort);
				}
			}

			public class BBoxData : Data
			{
				public Vector3 Low;
				public Vector3 High;

				public override void Read(BinaryReader Reader, long Length, bool BigEndian)
				{
					Low = Utility.ReadVector3(Reader, BigEndian);
					High = Utility.ReadVector3(Reader, BigEndian);
				}

				public override void Write(BinaryWriter Writer, bool BigEndian)
				{
					Utility.Write(Writer, Low, BigEndian);
					Utility.Write(Writer, High, BigEndian);
				}

				public override long GetLength()
				{
					return SizeOf.Vector3 * 2;
				}
			}

			public class CollisionObjectData : NamedData
			{
				public uint Version;
				[Name("Material name")]
				public string MaterialName;
				[Name("Number of sub-objects")]
				public uint NumSubObjects;
				[Name("Number of owners")]
				public uint NumOwners;

				public override void Read(BinaryReader Reader, long Length, bool BigEndian)
				{
					base.Read(Reader, Length, BigEndian);
					Version = Utility.ReadUInt32(Reader, BigEndian);
					MaterialName = ReadString(Reader);
					NumSubObjects = Utility.ReadUInt32(Reader, BigEndian);
					NumOwners = Utility.ReadUInt32(Reader, BigEndian);
				}

				public override void Write(BinaryWriter Writer, bool BigEndian)
				{
					base.Write(Writer, BigEndian);
					Utility.Write(Writer, Version, BigEndian);
					Pure3D.Write(Writer, MaterialName);
					Utility.Write(Writer, NumSubObjects, BigEndian);
					Utility.Write(Writer, NumOwners, BigEndian);
				}

				public override long GetLength()
				{
					return base.GetLength() + SizeOf.Version + Pure3D.GetLength(MaterialName) + SizeOf.UInt32 * 2;
				}
			}

			public class CollisionVolumeData : Data
			{
				[Name("Object reference index")]
				public uint ObjectReferenceIndex;
				[Name("Owner index")]
				public int OwnerIndex;
				[Name("Number of sub-volumes")]
				public uint NumSubVolumes;

				public override void Read(BinaryReader Reader, long Length, bool BigEndian)
				{
					ObjectReferenceIndex = Utility.ReadUInt32(Reader, BigEndian);
					OwnerIndex = Utility.ReadInt32(Reader, BigEndian);
					NumSubVolumes = Utility.ReadUInt32(Reader, BigEndian);
				}

				public override void Write(BinaryWriter Writer, bool BigEndian)
				{
					Utility.Write(Writer, ObjectReferenceIndex, BigEndian);
					Utility.Write(Writer, OwnerIndex, BigEndian);
					Utility.Write(Writer, NumSubVolumes, BigEndian);
				}

				public override long GetLength()
				{
					return SizeOf.UInt32 * 3;
				}
			}

			public class CollisionSphereData : Data
			{
				public float Radius;

				public override void Read(BinaryReader Reader, long Length, bool BigEndian)
				{
					Radius = Utility.ReadSingle(Reader, BigEndian);
				}

				public override void Write(BinaryWriter Writer, bool BigEndian)
				{
					Utility.Write(Writer, Radius, BigEndian);
				}

				public override long GetLength()
				{
					return SizeOf.Single;
				}
			}

			public class CollisionCylinderData : Data
			{
				public float Radius;
				[Name("Half length")]
				public float HalfLength;
				[Name("Flat end"), Data.Boolean]
				public ushort FlatEnd;

				public override void Read(BinaryReader Reader, long Length, bool BigEndian)
				{
					Radius = Utility.ReadSingle(Reader, BigEndian);
					HalfLength = Utility.ReadSingle(Reader, BigEndian);
					FlatEnd = Utility.ReadUInt16(Reader, BigEndian);
				}

				public override void Write(BinaryWriter Writer, bool BigEndian)
				{
					Utility.Write(Writer, Radius, BigEndian);
					Utility.Write(Writer, HalfLength, BigEndian);
					Utility.Write(Writer, FlatEnd, BigEndian);
				}

				public override long GetLength()
				{
					return SizeOf.Single * 2 + sizeof(ushort);
				}
			}

			public class CollisionOBBData : Data
			{
				[Name("Half extents")]
				public Vector3 HalfExtents;

				public override void Read(BinaryReader Reader, long Length, bool BigEndian)
				{
					HalfExtents = Utility.ReadVector3(Reader, BigEndian);
				}

				public override void Write(BinaryWriter Writer, bool BigEndian)
				{
					Utility.Write(Writer, HalfExtents, BigEndian);
				}

				public override long GetLength()
				{
					return SizeOf.Vector3;
				}
			}

			public class CollisionAABBData : Data
			{
				public uint Unused;

				public override void Read(BinaryReader Reader, long Length, bool BigEndian)
				{
					Unused = Utility.ReadUInt32(Reader, BigEndian);
				}

				public override void Write(BinaryWriter Writer, bool BigEndian)
				{
					Utility.Write(Writer, Unused, BigEndian);
				}

				public override long GetLength()
				{
					return SizeOf.UInt32;
				}
			}

			/// <summary>A vector of a collision volume: the same layout as a physics vector.</summary>
			public class CollisionVectorData : PhysicsVectorData
			{
			}
		}
	}
}
