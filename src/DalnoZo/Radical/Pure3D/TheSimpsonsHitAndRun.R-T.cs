/*
 * Defines binary payload classes for a set of chunk types; most read, write and size their fields
 * in one fixed order. Classes deriving from NamedData call the base first in Read, Write and
 * GetLength, so the inherited name comes before their own fields. Classes deriving from Data
 * handle only their own fields. The BigEndian flag is passed to the Utility helpers for multi-byte
 * values, while single bytes are read and written directly. GetLength sums fixed byte counts for
 * each field (4 per uint or float, 12 per Vector3, 64 per Matrix) plus string sizes from helper
 * methods, so a change to the field order or field types in Write needs the same change in Read
 * and GetLength.
 */
using System;
using System.IO;
using SharpDX;
using DalnoZo;
using References = DalnoZo.Radical.Pure3D.References;

namespace DalnoZo.Radical
{
	public static partial class Pure3D
	{
		public partial class Chunk
		{
			public static partial class TheSimpsonsHitAndRun
			{
				/// <summary>
				/// Payload after the name is three uint32 values followed by three Vector3 values.
				/// </summary>
				public class RoadDataSegmentData : NamedData
				{
					public uint	           Unknown;
					public uint	           Lanes;
					[Name("Unknown 2")]
					public uint	           Unknown2;
					[Name("Position 1")]
					public Vector3         Position1;
					[Name("Position 2")]
					public Vector3         Position2;
					[Name("Position 3")]
					public Vector3         Position3;
					/// <summary>
					/// The base reads the name first, then the fields follow in declaration order;
					/// Write and GetLength keep the same order.
					/// </summary>
					public override void Read(BinaryReader Reader, long Length, bool BigEndian)
					{
						base.Read(Reader,Length,BigEndian);
						this.Unknown = Utility.ReadUInt32(Reader, BigEndian);
						this.Lanes   = Utility.ReadUInt32(Reader, BigEndian);
						this.Unknown2 = Utility.ReadUInt32(Reader, BigEndian);
						this.Position1 = Utility.ReadVector3(Reader, BigEndian);
						this.Position2 = Utility.ReadVector3(Reader, BigEndian);
						this.Position3 = Utility.ReadVector3(Reader, BigEndian);
					}
					public override void Write(BinaryWriter Writer, bool BigEndian)
					{
						base.Write(Writer,BigEndian);
						Utility.Write(Writer, this.Unknown, BigEndian);
						Utility.Write(Writer, this.Lanes, BigEndian);
						Utility.Write(Writer, this.Unknown2, BigEndian);
						Utility.Write(Writer, this.Position1, BigEndian);
						Utility.Write(Writer, this.Position2, BigEndian);
						Utility.Write(Writer, this.Position3, BigEndian);
					}
					public override long GetLength()
					{
						long Length = 0;
						Length += base.GetLength();
						Length += 4;
						Length += 4;
						Length += 4;
						// Each Vector3 is three 4-byte floats, so the three positions add 36
						// bytes; with the three uints the total is 48 bytes beyond the base.
						Length += 3*4;
						Length += 3*4;
						Length += 3*4;
						return Length;
					}
				}
				/// <summary>
				/// Payload after the name is a string naming a road data segment, then two 4x4
				/// matrices.
				/// </summary>
				public class RoadSegmentData : NamedData
				{
					[Name("Road data segment")]
					[References.ResourceReference2(References.Resources.RoadDataSegment, false)]
					public string RoadDataSegment;
					public Matrix  Transform;
					public Matrix  Unknown;
					public override void Read(BinaryReader Reader, long Length, bool BigEndian)
					{
						base.Read(Reader,Length,BigEndian);
						// The reference string is read with Pure3D's own string reader, which
						// takes no BigEndian flag, unlike the Utility calls around it.
						this.RoadDataSegment = DalnoZo.Radical.Pure3D.ReadString(Reader);
						this.Transform = Utility.ReadMatrix(Reader, BigEndian);
						this.Unknown = Utility.ReadMatrix(Reader, BigEndian);
					}
					public override void Write(BinaryWriter Writer, bool BigEndian)
					{
						base.Write(Writer,BigEndian);
						DalnoZo.Radical.Pure3D.Write(Writer, this.RoadDataSegment);
						Utility.Write(Writer, this.Transform, BigEndian);
						Utility.Write(Writer, this.Unknown, BigEndian);
					}
					public override long GetLength()
					{
						long Length = 0;
						Length += base.GetLength();
						// The string size comes from the Pure3D.GetLength helper that pairs with
						// the Pure3D.Write call above; each Matrix counts as 16 floats, or 64
						// bytes.
						Length += DalnoZo.Radical.Pure3D.GetLength(this.RoadDataSegment);
						Length += 16*4;
						Length += 16*4;
						return Length;
					}
				}
				/// <summary>
				/// Payload after the name is a uint32, two intersection name strings, a uint32 car
				/// limit and four single bytes.
				/// </summary>
				public class RoadData : NamedData
				{
					public uint Unknown;
					[Name("Start intersection")]
					[References.ResourceReference2(References.Resources.Intersection, false)]
					public string StartIntersection;
					[Name("End intersection")]
					[References.ResourceReference2(References.Resources.Intersection, false)]
					public string EndIntersection;
					[Name("Maximum cars")]
					public uint MaximumCars;
					[Name("Unknown 2")]
					public byte Unknown2;
					[Name("Unknown 3")]
					public byte Unknown3;
					[Name("No reset")]
					[Data.Boolean()]
					public byte NoReset;
					[Name("Unknown 4")]
					public byte Unknown4;
					public override void Read(BinaryReader Reader, long Length, bool BigEndian)
					{
						base.Read(Reader,Length,BigEndian);
						this.Unknown = Utility.ReadUInt32(Reader, BigEndian);
						this.StartIntersection = DalnoZo.Radical.Pure3D.ReadString(Reader);
						this.EndIntersection = DalnoZo.Radical.Pure3D.ReadString(Reader);
						this.MaximumCars = Utility.ReadUInt32(Reader, BigEndian);
						// The four trailing values are raw single bytes, so endianness does not
						// affect them; NoReset is one of them, stored as a byte and marked with
						// the Boolean attribute.
						this.Unknown2 = Reader.ReadByte();
						this.Unknown3 = Reader.ReadByte();
						this.NoReset = Reader.ReadByte();
						this.Unknown4 = Reader.ReadByte();
					}
					public override void Write(BinaryWriter Writer, bool BigEndian)
					{
						base.Write(Writer,BigEndian);
						Utility.Write(Writer, this.Unknown, BigEndian);
						DalnoZo.Radical.Pure3D.Write(Writer, this.StartIntersection);
						DalnoZo.Radical.Pure3D.Write(Writer, this.EndIntersection);
						Utility.Write(Writer, this.MaximumCars, BigEndian);
						Writer.Write(this.Unknown2);
						Writer.Write(this.Unknown3);
						Writer.Write(this.NoReset);
						Writer.Write(this.Unknown4);
					}
					/// <summary>
					/// The total is the base plus 4, plus both string sizes, plus 4, plus four
					/// single bytes, which is the base plus 12 plus the two strings.
					/// </summary>
					public override long GetLength()
					{
						long Length = 0;
						Length += base.GetLength();
						Length += 4;
						Length += DalnoZo.Radical.Pure3D.GetLength(this.StartIntersection);
						Length += DalnoZo.Radical.Pure3D.GetLength(this.EndIntersection);
						Length += 4;
						Length += 1;
						Length += 1;
						Length += 1;
						Length += 1;
						return Length;
					}
				}
				/// <summary>
				/// Surface-type list: a uint32, a uint32 count, then that many single-byte entries,
				/// with no name.
				/// </summary>
				public class SurfaceTypeListData : Data
				{
					public uint   Unknown;
					[Name("Surface types")]
					public byte[] SurfaceTypes;
					/// <summary>
					/// Derived from the array rather than stored, so after Read it equals the count
					/// read from the stream, and Write emits the current array size; SurfaceTypes
					/// must be set before this is read.
					/// </summary>
					[Name("Number of surface types")]
					public uint   NumSurfaceTypes
					{ get{ return (uint)SurfaceTypes.Length; } }
					public override void Read(BinaryReader Reader, long Length, bool BigEndian)
					{
						this.Unknown = Utility.ReadUInt32(Reader, BigEndian);
						// This local count is the stored value from the stream; it shadows the
						// property of the same name.
						uint NumSurfaceTypes = Utility.ReadUInt32(Reader, BigEndian);
						// Rejects a count too large for an int, which ReadBytes needs. On seekable
						// streams it also rejects a count larger than the bytes left, throwing
						// EndOfStreamException before any buffer is allocated; for example, a
						// count of 100 with 40 bytes left throws. Non-seekable streams get only
						// the int check.
						if(NumSurfaceTypes > int.MaxValue || (Reader.BaseStream.CanSeek && NumSurfaceTypes > Reader.BaseStream.Length - Reader.BaseStream.Position))
							throw new EndOfStreamException();
						this.SurfaceTypes = Reader.ReadBytes( (int)NumSurfaceTypes );
					}
					public override void Write(BinaryWriter Writer, bool BigEndian)
					{
						Utility.Write(Writer, this.Unknown, BigEndian);
						Utility.Write(Writer, this.NumSurfaceTypes, BigEndian);
						Writer.Write(this.SurfaceTypes);
					}
					public override long GetLength()
					{
						long Length = 0;
						Length += 4;
						Length += 4;
						// Each entry is one byte, so 5 surface types give 4 + 4 + 5 = 13 bytes.
						Length += this.NumSurfaceTypes;
						return Length;
					}
					/// <summary>
					/// Copies SurfaceTypes after the base clone, so editing the clone's bytes
					/// leaves the original unchanged.
					/// </summary>
					public override object Clone()
					{
						SurfaceTypeListData Clone = (SurfaceTypeListData)base.Clone();
						Clone.SurfaceTypes = (byte[])SurfaceTypes.Clone();
						return Clone;
					}
				}
				/// <summary>
				/// Path payload: a uint32 count followed by that many Vector3 positions, with no
				/// name.
				/// </summary>
				public class PathData : Data
				{
					public Vector3[] Positions;
					[Name("Number of positions")]
					public uint NumPositions
					{ get{ return (uint)Positions.Length; } }
					public override void Read(BinaryReader Reader, long Length, bool BigEndian)
					{
						uint NumPositions = Utility.ReadUInt32(Reader, BigEndian);
						// The count is widened to long before it is multiplied by 12 bytes per
						// Vector3, so a large count cannot wrap in uint arithmetic. For example,
						// 0x20000000 positions need 6 GiB, and that full value is compared with
						// the bytes left.
						if(NumPositions > int.MaxValue || (Reader.BaseStream.CanSeek && (long)NumPositions * (3*4) > Reader.BaseStream.Length - Reader.BaseStream.Position))
							throw new EndOfStreamException();
						this.Positions = new Vector3[ (int)NumPositions ];
						// The loop bound reads the length of the array just allocated, which
						// equals the count read from the stream.
						for(int i = 0; i < this.NumPositions; i++)
						{
							this.Positions[i] = Utility.ReadVector3(Reader, BigEndian);
						}
					}
					public override void Write(BinaryWriter Writer, bool BigEndian)
					{
						Utility.Write(Writer, this.NumPositions, BigEndian);
						for(int i = 0; i < this.NumPositions; i++)
						{
							Utility.Write(Writer, this.Positions[i], BigEndian);
						}
					}
					public override long GetLength()
					{
						long Length = 0;
						Length += 4;
						// A 4-byte count plus 12 bytes per position; 10 positions give 124 bytes.
						Length += this.NumPositions * 3*4;
						return Length;
					}
				}
				/// <summary>
				/// A single 4x4 matrix with no name, 64 bytes in total.
				/// </summary>
				public class LocatorMatrixData : Data
				{
					public Matrix Matrix;
					public override void Read(BinaryReader Reader, long Length, bool BigEndian)
					{
						this.Matrix = Utility.ReadMatrix(Reader, BigEndian);
					}
					public override void Write(BinaryWriter Writer, bool BigEndian)
					{
						Utility.Write(Writer, this.Matrix, BigEndian);
					}
					public override long GetLength()
					{
						long Length = 0;
						Length += 4*16;
						return Length;
					}
				}
				/// <summary>
				/// Payload after the name is one uint32, so the length is the base plus 4.
				/// </summary>
				public class StaticPhysData : NamedData
				{
					public uint Unknown;
					public override void Read(BinaryReader Reader, long Length, bool BigEndian)
					{
						base.Read(Reader,Length,BigEndian);
						this.Unknown = Utility.ReadUInt32(Reader, BigEndian);
					}
					public override void Write(BinaryWriter Writer, bool BigEndian)
					{
						base.Write(Writer,BigEndian);
						Utility.Write(Writer, this.Unknown, BigEndian);
					}
					public override long GetLength()
					{
						long Length = 0;
						Length += base.GetLength();
						Length += 4;
						return Length;
					}
				}
				/// <summary>
				/// Payload after the name is two uint32 values, the second a render order, so the
				/// length is the base plus 8.
				/// </summary>
				public class StaticEntityData : NamedData
				{
					public uint Unknown;
					[Name("Render order")]
					public uint RenderOrder;
					public override void Read(BinaryReader Reader, long Length, bool BigEndian)
					{
						base.Read(Reader,Length,BigEndian);
						this.Unknown = Utility.ReadUInt32(Reader, BigEndian);
						this.RenderOrder = Utility.ReadUInt32(Reader, BigEndian);
					}
					public override void Write(BinaryWriter Writer, bool BigEndian)
					{
						base.Write(Writer,BigEndian);
						Utility.Write(Writer, this.Unknown, BigEndian);
						Utility.Write(Writer, this.RenderOrder, BigEndian);
					}
					public override long GetLength()
					{
						long Length = 0;
						Length += base.GetLength();
						Length += 4;
						Length += 4;
						return Length;
					}
				}
				public partial class LocatorData : NamedData
				{
					/// <summary>
					/// Three strings packed into one block, followed by two uint32 values.
					/// </summary>
					public class Type9Data : Data
					{
						/// <summary>
						/// Always three slots; Read fills every slot and uses "" for any slot the
						/// block does not supply.
						/// </summary>
						public string[] Unknown = new string[3];
						[Name("Unknown 2")]
						public uint     Unknown2;
						[Name("Unknown 3")]
						public uint     Unknown3;
						public override void Read(BinaryReader Reader, long Length, bool BigEndian)
						{
							int CurrentString = 0;
							// The whole string block is read in one call, passing the payload
							// Length minus 2 to the LocatorData string reader; the result is split
							// on NUL characters below.
							string Tmp = DalnoZo.Radical.Pure3D.Chunk.TheSimpsonsHitAndRun.LocatorData.ReadString(Reader, (int)Length - 2, BigEndian, false);
							
							// Trace for "ab\0\0cd": i=0 takes "ab" and moves to 3. The empty run
							// at 3 is skipped and i moves to 4. IndexOf finds no NUL, so "cd" runs
							// to the end. Slot 2 is then padded with "". Consecutive NULs never
							// produce empty entries.
							for(int i = 0; i < Tmp.Length; )
							{
								int Index = Tmp.IndexOf('\0',i);
								if(Index == -1)
									Index = Tmp.Length;
								int SubLength = Index - i;
								if(SubLength == 0)
								{
									i++;
									continue;
								}
								this.Unknown[CurrentString] = Tmp.Substring(i,SubLength);
								CurrentString++;
								// Stops after the third piece so the fixed array is never overrun;
								// any text after it is dropped.
								if(CurrentString >= 3)
									break;
								i += (SubLength + 1);
							}
								
							// Pads the slots the block did not fill with "", so no slot stays
							// null.
							while(CurrentString < 3)
							{
								this.Unknown[CurrentString] = "";
								CurrentString++;
							}
							// The two uint32 values come after the string block in the stream.
							this.Unknown2 = Utility.ReadUInt32(Reader, BigEndian);
							this.Unknown3 = Utility.ReadUInt32(Reader, BigEndian);
						}
						public override void Write(BinaryWriter Writer, bool BigEndian)
						{
							// Each of the three strings is written on its own through the
							// LocatorData writer, not joined back into one block.
							for(int i = 0; i < this.Unknown.Length; i++)
							{
								DalnoZo.Radical.Pure3D.Chunk.TheSimpsonsHitAndRun.LocatorData.Write(Writer, this.Unknown[i], BigEndian);
							}
							Utility.Write(Writer, this.Unknown2, BigEndian);
							Utility.Write(Writer, this.Unknown3, BigEndian);
						}
						public override long GetLength()
						{
							long Length = 0;
							for(int i = 0; i < this.Unknown.Length; i++)
							{
								// Each string size comes from the LocatorData length helper that
								// pairs with the writer used in Write.
								Length += DalnoZo.Radical.Pure3D.Chunk.TheSimpsonsHitAndRun.LocatorData.GetLength(this.Unknown[i]);
							}
							Length += 1;
							Length += 1;
							return Length;
						}
					}
					/// <summary>
					/// Carries no payload: Read and Write do nothing and the length is zero.
					/// </summary>
					public class Type14Data : Data
					{
						public override void Read(BinaryReader Reader, long Length, bool BigEndian)
						{
						}
						public override void Write(BinaryWriter Writer, bool BigEndian)
						{
						}
						public override long GetLength()
						{
							long Length = 0;
							return Length;
						}
					}
				}
				/// <summary>
				/// Payload after the name is a uint32, then two counts, each tagged with a
				/// ChildCount attribute that names a child chunk type.
				/// </summary>
				public class WorldSphereData : NamedData
				{
					public uint Unknown;
					[Name("Number of meshes")]
					[Data.ChildCount(Pure3D.Chunk.Types.Mesh)]
					public uint NumMeshes;
					[Name("Number of old billboard quad groups")]
					[Data.ChildCount(Pure3D.Chunk.Types.OldBillboardQuadGroup)]
					public uint NumOldBillboardQuadGroups;
					public override void Read(BinaryReader Reader, long Length, bool BigEndian)
					{
						base.Read(Reader,Length,BigEndian);
						this.Unknown = Utility.ReadUInt32(Reader, BigEndian);
						this.NumMeshes = Utility.ReadUInt32(Reader, BigEndian);
						this.NumOldBillboardQuadGroups = Utility.ReadUInt32(Reader, BigEndian);
					}
					public override void Write(BinaryWriter Writer, bool BigEndian)
					{
						base.Write(Writer,BigEndian);
						Utility.Write(Writer, this.Unknown, BigEndian);
						Utility.Write(Writer, this.NumMeshes, BigEndian);
						Utility.Write(Writer, this.NumOldBillboardQuadGroups, BigEndian);
					}
					public override long GetLength()
					{
						long Length = 0;
						Length += base.GetLength();
						Length += 4;
						Length += 4;
						Length += 4;
						return Length;
					}
				}
				/// <summary>
				/// Payload after the name is a uint32 and a one-byte texture count, so the stored
				/// count ranges from 0 to 255 and the length is the base plus 5.
				/// </summary>
				public class SetData : NamedData
				{
					public uint  Unknown;
					[Name("Number of textures")]
					[Data.ChildCount(Pure3D.Chunk.Types.Texture)]
					public byte NumTextures;
					public override void Read(BinaryReader Reader, long Length, bool BigEndian)
					{
						base.Read(Reader,Length,BigEndian);
						this.Unknown = Utility.ReadUInt32(Reader, BigEndian);
						this.NumTextures = Reader.ReadByte();
					}
					public override void Write(BinaryWriter Writer, bool BigEndian)
					{
						base.Write(Writer,BigEndian);
						Utility.Write(Writer, this.Unknown, BigEndian);
						Writer.Write(this.NumTextures);
					}
					public override long GetLength()
					{
						long Length = 0;
						Length += base.GetLength();
						Length += 4;
						Length += 1;
						return Length;
					}
				}
				/// <summary>
				/// A child count and a parent offset. The offset is read and written as a signed
				/// int32, so negative values survive a round trip.
				/// </summary>
				public class TreeNodeData : Data
				{
					[Name("Number of children")]
					public uint NumChildren;
					[Name("Parent offset")]
					public int  ParentOffset;
					public override void Read(BinaryReader Reader, long Length, bool BigEndian)
					{
						this.NumChildren  = Utility.ReadUInt32(Reader, BigEndian);
						this.ParentOffset = Utility.ReadInt32 (Reader, BigEndian);
					}
					public override void Write(BinaryWriter Writer, bool BigEndian)
					{
						Utility.Write(Writer, this.NumChildren, BigEndian);
						Utility.Write(Writer, this.ParentOffset, BigEndian);
					}
					public override long GetLength()
					{
						long Length = 0;
						Length += 4;
						Length += 4;
						return Length;
					}
				}
				public class TreeNode2Data : Data
				{
					/// <summary>
					/// Stored as one signed byte: -1 maps to None and 0 to 2 map to X, Y and Z. A
					/// byte outside -1..2 is still cast without error and written back unchanged.
					/// </summary>
					public enum Axes : sbyte
					{
						None = -1,
						X = 0,
						Y = 1,
						Z = 2
					}
					[Name("Split axis")]
					public Axes SplitAxis;
					[Name("Split position")]
					public float SplitPosition;
					[Name("Static entity limit")]
					public uint StaticEntityLimit;
					[Name("Static phys entity limit")]
					public uint StaticPhysEntityLimit;
					[Name("Intersect entity limit")]
					public uint IntersectEntityLimit;
					[Name("Dyna phys entity limit")]
					public uint DynaPhysEntityLimit;
					[Name("Fence entity limit")]
					public uint FenceEntityLimit;
					[Name("Road segment entity limit")]
					public uint RoadSegmentEntityLimit;
					[Name("Path segment entity limit")]
					public uint PathSegmentEntityLimit;
					[Name("Anim entity limit")]
					public uint AnimEntityLimit;
					public override void Read(BinaryReader Reader, long Length, bool BigEndian)
					{
						// ReadSByte takes exactly one byte whatever the BigEndian flag says, so
						// only the later multi-byte values depend on it.
						this.SplitAxis = (Axes)Reader.ReadSByte();
						this.SplitPosition = Utility.ReadSingle(Reader, BigEndian);
						this.StaticEntityLimit = Utility.ReadUInt32(Reader, BigEndian);
						this.StaticPhysEntityLimit = Utility.ReadUInt32(Reader, BigEndian);
						this.IntersectEntityLimit = Utility.ReadUInt32(Reader, BigEndian);
						this.DynaPhysEntityLimit = Utility.ReadUInt32(Reader, BigEndian);
						this.FenceEntityLimit = Utility.ReadUInt32(Reader, BigEndian);
						this.RoadSegmentEntityLimit = Utility.ReadUInt32(Reader, BigEndian);
						this.PathSegmentEntityLimit = Utility.ReadUInt32(Reader, BigEndian);
						this.AnimEntityLimit = Utility.ReadUInt32(Reader, BigEndian);
					}
					public override void Write(BinaryWriter Writer, bool BigEndian)
					{
						Writer.Write((sbyte)this.SplitAxis);
						Utility.Write(Writer, this.SplitPosition, BigEndian);
						Utility.Write(Writer, this.StaticEntityLimit, BigEndian);
						Utility.Write(Writer, this.StaticPhysEntityLimit, BigEndian);
						Utility.Write(Writer, this.IntersectEntityLimit, BigEndian);
						Utility.Write(Writer, this.DynaPhysEntityLimit, BigEndian);
						Utility.Write(Writer, this.FenceEntityLimit, BigEndian);
						Utility.Write(Writer, this.RoadSegmentEntityLimit, BigEndian);
						Utility.Write(Writer, this.PathSegmentEntityLimit, BigEndian);
						Utility.Write(Writer, this.AnimEntityLimit, BigEndian);
					}
					/// <summary>
					/// One byte for the axis, a 4-byte float and eight 4-byte limits give 37 bytes,
					/// so this record is not a multiple of 4 long.
					/// </summary>
					public override long GetLength()
					{
						long Length = 0;
						Length += 1;
						Length += 4;
						Length += 4;
						Length += 4;
						Length += 4;
						Length += 4;
						Length += 4;
						Length += 4;
						Length += 4;
						Length += 4;
						return Length;
					}
				}
				/// <summary>
				/// A uint32 child count followed by the Minimum and Maximum vectors, 4 + 12 + 12 =
				/// 28 bytes.
				/// </summary>
				public class TreeData : Data
				{
					[Name("Number of children")]
					public uint NumChildren;
					public Vector3 Minimum;
					public Vector3 Maximum;
					public override void Read(BinaryReader Reader, long Length, bool BigEndian)
					{
						this.NumChildren = Utility.ReadUInt32(Reader, BigEndian);
						this.Minimum = Utility.ReadVector3(Reader, BigEndian);
						this.Maximum = Utility.ReadVector3(Reader, BigEndian);
					}
					public override void Write(BinaryWriter Writer, bool BigEndian)
					{
						Utility.Write(Writer, this.NumChildren, BigEndian);
						Utility.Write(Writer, this.Minimum, BigEndian);
						Utility.Write(Writer, this.Maximum, BigEndian);
					}
					public override long GetLength()
					{
						long Length = 0;
						Length += 4;
						Length += 3*4;
						Length += 3*4;
						return Length;
					}
				}
				/// <summary>
				/// Payload after the name is IsRect, a full uint32 marked Boolean, then half
				/// extents and a matrix, so the length is the base plus 4 + 12 + 64, or 80 bytes.
				/// </summary>
				public class TriggerVolumeData : NamedData
				{
					[Name("Is rect")]
					[Data.Boolean()]
					public uint IsRect;
					[Name("Half extents")]
					public Vector3 HalfExtents;
					public Matrix Matrix;
					public override void Read(BinaryReader Reader, long Length, bool BigEndian)
					{
						base.Read(Reader,Length,BigEndian);
						this.IsRect = Utility.ReadUInt32(Reader, BigEndian);
						this.HalfExtents = Utility.ReadVector3(Reader, BigEndian);
						this.Matrix = Utility.ReadMatrix(Reader, BigEndian);
					}
					public override void Write(BinaryWriter Writer, bool BigEndian)
					{
						base.Write(Writer,BigEndian);
						Utility.Write(Writer, this.IsRect, BigEndian);
						Utility.Write(Writer, this.HalfExtents, BigEndian);
						Utility.Write(Writer, this.Matrix, BigEndian);
					}
					public override long GetLength()
					{
						long Length = 0;
						Length += base.GetLength();
						Length += 4;
						Length += 3*4;
						Length += 4*16;
						return Length;
					}
				}
			}
		}
	}
}
