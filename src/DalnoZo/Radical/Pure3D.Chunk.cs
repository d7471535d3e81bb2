/*
 * Declares chunk-data contracts for getting and setting a string name, and for getting and setting
 * a uint index.
 */
using System;
using SharpDX;
using DalnoZo;

namespace DalnoZo.Radical
{
	public static partial class Pure3D
	{
		public partial class Chunk : ICloneable
		{
			public interface INamedData
			{
				string GetName();
				void SetName(string Name);
			}
			public interface IIndexData
			{
				uint GetIndex();
				void SetIndex(uint Index);
			}
		}
	}
}
