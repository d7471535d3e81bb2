/*
 * Loads and saves a chunked file made of a four-byte signature, the root chunk's data length and
 * total length, and then the root's children. Loading picks the byte order and compression from
 * the signature. For a compressed signature it reads a length, wraps the input in a
 * CompressedStream and reads the inner signature from the decompressed data. Saving writes the
 * uncompressed signature and lengths computed by RootChunk.
 */
using System.IO;
using DalnoZo;
using System.Diagnostics;
using System.Windows.Forms;
using SharpDX;

namespace DalnoZo.Radical
{
	public static partial class Pure3D
	{
		public class File
		{
			/// <summary>
			/// Each big-endian signature is the byte-reversed little-endian one, so a single
			/// little-endian ReadUInt32 tells all four apart.
			/// </summary>
			internal const uint Signature = 0xff443350;
			const uint SignatureCompressed = 0x5a443350;
			const uint SignatureBigEndian = 0x503344ff;
			const uint SignatureCompressedBigEndian = 0x5033445a;
			
			bool BigEndian;
			public bool Compressed;
			bool CompressedBigEndian;
			
			public Chunk RootChunk;
			
			public File() : this(false)
			{
			}
			
			private File(bool BigEndian)
			{
				this.BigEndian = BigEndian;
				
				RootChunk = new Chunk(this, Chunk.Types.Root, null, null);
			}
			
			public File(Stream Stream) : this(Stream, false)
			{
			}
			
			private File(Stream Stream, bool AllowBigEndian)
			{
				var R = new BinaryReader(Stream);
				var StartPosition = R.BaseStream.Position;
				
				var FourCC = R.ReadUInt32();
				
				if (FourCC == Signature)
				{
					Compressed = false;
					BigEndian = false;
				}
				else if (FourCC == SignatureBigEndian)
				{
					Compressed = false;
					BigEndian = true;
				}
				else if (FourCC == SignatureCompressed)
				{
					Compressed = true;
					CompressedBigEndian = false;
					
					// The length is read in the container's byte order, which is kept apart from
					// the content's BigEndian decided below.
					var length = DalnoZo.Utility.ReadUInt32(R, CompressedBigEndian);
					
					Stream = new CompressedStream(R, (int)length, CompressedBigEndian);
					
					R = new BinaryReader(Stream);
					// Offsets now refer to the decompressed stream, where the root starts at 0.
					StartPosition = 0;
					
					FourCC = R.ReadUInt32();
					
					if (FourCC == Signature)
					{
						BigEndian = false;
					}
					else if (FourCC == SignatureBigEndian)
					{
						BigEndian = true;
					}
					else
					{
						throw new FileLoadException();
					}
				}
				else if (FourCC == SignatureCompressedBigEndian)
				{
					Compressed = true;
					CompressedBigEndian = true;
					
					var length = DalnoZo.Utility.ReadUInt32(R, CompressedBigEndian);
					
					Stream = new CompressedStream(R, (int)length, CompressedBigEndian);
					
					R = new BinaryReader(Stream);
					StartPosition = 0;
					
					FourCC = R.ReadUInt32();
					
					if (FourCC == Signature)
					{
						BigEndian = false;
					}
					else if (FourCC == SignatureBigEndian)
					{
						BigEndian = true;
					}
					else
					{
						throw new FileLoadException();
					}
				}
				else
				{
					throw new FileLoadException();
				}
				
				// The public constructor passes false, so big-endian content is rejected even
				// after decompression.
				if (!AllowBigEndian && BigEndian)
				{
					throw new FileLoadException();
				}
				
				var RootLengthData = DalnoZo.Utility.ReadUInt32(R, BigEndian);
				Trace.Assert(RootLengthData >= 12);
				
				var RootLengthChildren = DalnoZo.Utility.ReadUInt32(R, BigEndian);
				// The second field is the root's total length, because Save writes data plus
				// children there; with data 12 and total 100 read from position 0, RootEnd is 100.
				Trace.Assert(RootLengthData <= RootLengthChildren);
				
				var RootEnd = StartPosition + (long)RootLengthChildren;
				Trace.Assert(RootEnd <= R.BaseStream.Length);
				
				RootChunk = new Chunk(this, Chunk.Types.Root, null, null)
				{
					StartPosition = StartPosition,
				};
				
				// A data length above the 12 header bytes already read trips the assertion, and
				// the extra bytes are skipped so the children are read from the right place.
				if (R.BaseStream.Position != StartPosition + RootLengthData)
				{
					Trace.Assert(false);
					
					R.BaseStream.Seek(StartPosition + RootLengthData, SeekOrigin.Begin);
				}
				
				RootChunk.ReadChildren(R, RootLengthChildren, RootEnd, BigEndian);
				
				if (R.BaseStream.Position != RootEnd)
				{
					Trace.Assert(false);
					
					R.BaseStream.Seek(RootEnd, SeekOrigin.Begin);
				}
			}
			
			public void Save(Stream Stream)
			{
				var w = new BinaryWriter(Stream);
				
				DalnoZo.Utility.Write(w, Signature, BigEndian);
				
				// Both lengths are computed before writing, so the header goes out in one pass
				// with no seeking back.
				var dataLength = RootChunk.GetDataLength();
				
				DalnoZo.Utility.Write(w, (uint)dataLength, BigEndian);
				
				var childrenLength = RootChunk.GetChildrenLength();
				
				var totalLength = dataLength + childrenLength;
				
				DalnoZo.Utility.Write(w, (uint)totalLength, BigEndian);
				
				RootChunk.WriteChildren(w, BigEndian);
			}
			
			public long GetLength()
			{
				return RootChunk.GetLength();
			}
		}
	}
}
