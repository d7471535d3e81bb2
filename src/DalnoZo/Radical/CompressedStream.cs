using System.IO;

namespace DalnoZo.Radical
{
	/// <summary>
	/// A read-only stream over the uncompressed bytes of a compressed (P3DZ) file: blocks of LZR tokens,
	/// each block a compressed size, an uncompressed size and the compressed bytes.
	/// </summary>
	public class CompressedStream : MemoryStream
	{
		public CompressedStream(BinaryReader Reader, int UncompressedLength, bool BigEndian)
			: base(Decompress(Reader, UncompressedLength, BigEndian), false)
		{
		}

		/// <summary>
		/// Reads blocks until UncompressedLength bytes are out. Back-references may reach into
		/// output written by earlier blocks.
		/// </summary>
		static byte[] Decompress(BinaryReader Reader, int UncompressedLength, bool BigEndian)
		{
			byte[] Output = new byte[UncompressedLength];
			int OutputPosition = 0;

			while (OutputPosition < UncompressedLength)
			{
				uint CompressedSize = Utility.ReadUInt32(Reader, BigEndian);
				uint BlockUncompressedSize = Utility.ReadUInt32(Reader, BigEndian);
				byte[] Input = Reader.ReadBytes((int)CompressedSize);
				int InputPosition = 0;

				if (Input.Length != CompressedSize)
					throw new EndOfStreamException();

				while (InputPosition < Input.Length)
				{
					// The low nibble is the count, where 0 means an extended count follows. A zero
					// high nibble means a literal run; anything else means a back-reference.
					byte Code = Input[InputPosition++];
					int Count = ReadCount(Input, ref InputPosition, Code & 15);

					if (Code < 16)
					{
						System.Array.Copy(Input, InputPosition, Output, OutputPosition, Count);
						InputPosition += Count;
						OutputPosition += Count;
					}
					else
					{
						// For example, code 0x35 followed by byte 2 copies 5 bytes from distance 3
						// + 32 = 35.
						int Distance = (Code >> 4) + 16 * Input[InputPosition++];

						// One byte at a time: the copy may overlap what it writes.
						for (int i = 0; i < Count; i++, OutputPosition++)
							Output[OutputPosition] = Output[OutputPosition - Distance];
					}
				}
			}

			return Output;
		}

		/// <summary>A count of 0 means 15, plus 255 for every zero byte that follows, plus the first non-zero byte.</summary>
		static int ReadCount(byte[] Input, ref int InputPosition, int Count)
		{
			if (Count != 0)
				return Count;

			// For example, bytes 00 07 give 15 + 255 + 7 = 277.
			Count = 15;

			while (Input[InputPosition] == 0)
			{
				Count += 255;
				InputPosition++;
			}

			return Count + Input[InputPosition++];
		}
	}
}
