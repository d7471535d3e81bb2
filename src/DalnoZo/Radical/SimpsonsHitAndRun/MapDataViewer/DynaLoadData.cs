/*
 * Splits a string into segments that each end at one of the Types characters. Results are yielded
 * lazily, and each one holds only offsets into the shared string.
 */
using System;
using System.Collections.Generic;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer
{
	public class DynaLoadData
	{
		public static char[] Types = new char[] { '@', ';', '$', ':', '&', '*' };

		public struct ParseResult
		{
			public string Data;
			public int StartIndex, EndIndex;

			public char Type
			{
				get
				{
					return this.Data[this.EndIndex];
				}
			}

			public string FileName
			{
				get
				{
					return this.Data.Substring(this.StartIndex, this.EndIndex - this.StartIndex);
				}
			}

			public override string ToString()
			{
				return this.FileName + this.Type;
			}
		}


		public static IEnumerable<ParseResult> Parse(string Data)
		{
			int StartIndex = 0;

			while (StartIndex < Data.Length)
			{
				int EndIndex = Data.IndexOfAny(Types, StartIndex);

				// Text after the last terminator is dropped. For example, "a;b@c" yields "a"
				// ending in ';' and "b" ending in '@', and "c" is lost.
				if (EndIndex == -1)
				{
					break;
				}
				else
				{


					yield return new ParseResult() { Data = Data, StartIndex = StartIndex, EndIndex = EndIndex };

					// Skipping past the terminator starts the next segment just after it.
					StartIndex = EndIndex + 1;
				}
			}
		}
	}
}
