using System;
using System.Collections.Concurrent;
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
			/// The data class of each chunk type met so far (null where there is none): looked up once, not for every chunk read.
			/// </summary>
			static readonly ConcurrentDictionary<Types, System.Type> DataTypes = new ConcurrentDictionary<Types, System.Type>();

			/// <summary>
			/// Makes the data of a chunk type: the nested XData class of Chunk, Chunk.TheSimpsonsHitAndRun or Chunk.TheSimpsonsRoadRage
			/// for the type X, or UnknownData, which keeps the bytes, for any other type.
			/// </summary>
			public static Data CreateData(Types Type)
			{
				// Null results are cached too, so an unknown type is searched only once.
				// Concurrent callers may each run FindDataType, but they all get the same answer.
				System.Type DataType = DataTypes.GetOrAdd(Type, FindDataType);

				// The found class needs a public parameterless constructor.
				return DataType == null ? new UnknownData() : (Data)Activator.CreateInstance(DataType);
			}

			static System.Type FindDataType(Types Type)
			{
				// GetTypeName gives null for an unknown value, so the name becomes just "Data".
				// That matches the abstract Data class, which the IsAbstract test then rejects.
				string Name = GetTypeName(Type) + "Data";

				// Chunk is searched first, so a class of the same name there takes precedence over
				// the game-specific ones.
				foreach (System.Type Owner in new[] { typeof(Chunk), typeof(TheSimpsonsHitAndRun), typeof(TheSimpsonsRoadRage) })
				{
					// Only public nested classes are found.
					System.Type DataType = Owner.GetNestedType(Name);

					if (DataType != null && !DataType.IsAbstract && typeof(Data).IsAssignableFrom(DataType))
						return DataType;
				}

				return null;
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

				/// <summary>
				/// The copy is shallow: list fields such as ChannelData.Frames stay shared between
				/// the clone and the original.
				/// </summary>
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
					/// <summary>
					/// Null means children of every type are counted.
					/// </summary>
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
					// Frames are appended to the list, so Read expects a fresh instance. The local
					// NumFrames hides the property.
					for (int i = 0; i < NumFrames; i++)
						Frames.Add(Utility.ReadUInt16(Reader, BigEndian));
				}

				public override void Write(BinaryWriter Writer, bool BigEndian)
				{
					Utility.Write(Writer, Version, BigEndian);
					Utility.WriteFourCC(Writer, Param, BigEndian);
					// The count is taken from Frames, so it always matches the frames written.
					Utility.Write(Writer, NumFrames, BigEndian);
					for (int i = 0; i < NumFrames; i++)
						Utility.Write(Writer, Frames[i], BigEndian);
				}

				public override long GetLength()
				{
					// The frame count word plus two bytes per frame: 10 frames add 20 bytes.
					return SizeOf.Version + SizeOf.FourCC + SizeOf.UInt32 + NumFrames * sizeof(ushort);
				}
			}

			// These are read and written field by field, in declaration order, by ReflectionData.

			public class BBoxData : ReflectionData
			{
				public Vector3 Low;
				public Vector3 High;
			}

			public class CollisionObjectData : ReflectionData, INamedData
			{
				public string Name;
				public uint Version;
				[Name("Material name")]
				public string MaterialName;
				[Name("Number of sub-objects")]
				public uint NumSubObjects;
				[Name("Number of owners")]
				public uint NumOwners;
			}

			public class CollisionVolumeData : ReflectionData
			{
				[Name("Object reference index")]
				public uint ObjectReferenceIndex;
				[Name("Owner index")]
				public int OwnerIndex;
				[Name("Number of sub-volumes")]
				public uint NumSubVolumes;
			}

			public class CollisionSphereData : ReflectionData
			{
				public float Radius;
			}

			public class CollisionCylinderData : ReflectionData
			{
				public float Radius;
				[Name("Half length")]
				public float HalfLength;
				/// <summary>
				/// Stored as a ushort but shown as a boolean.
				/// </summary>
				[Name("Flat end"), Data.Boolean]
				public ushort FlatEnd;
			}

			public class CollisionOBBData : ReflectionData
			{
				[Name("Half extents")]
				public Vector3 HalfExtents;
			}

			public class CollisionAABBData : ReflectionData
			{
				public uint Unused;
			}

			/// <summary>A vector of a collision volume: the same layout as a physics vector.</summary>
			public class CollisionVectorData : PhysicsVectorData
			{
			}
		}
	}
}
