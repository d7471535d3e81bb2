/*
 * Lazily walks a tree of Chunk objects, yielding chunks with each chunk after what lies beneath it
 * and stopping at a given BeforeChunk. FindStoreChunks2 does the recursive walk. The other methods
 * loop over a root's children up to BeforeChunk and hand chosen children to it.
 */
using System;
using System.Collections.Generic;

namespace DalnoZo.Radical
{
	public static partial class Pure3D
	{
		public static partial class References
		{

			public static IEnumerable<Chunk> FindStoreChunks2(Chunk Chunk, Chunk BeforeChunk)
			{
				// Only the last CompositeDrawable or OldFrameController child is kept. With
				// children A (CompositeDrawable) then B (OldFrameController), only B is descended
				// into, after the loop.
				Chunk lastComposite = null;
				foreach (var check in Chunk.Children)
				{
					if (check == BeforeChunk) 
					{
						// This ends only this level: neither the remembered composite nor Chunk
						// itself is yielded, while an enclosing call keeps iterating its own
						// siblings.
						yield break;
					}
					switch (check.Type)
					{
						case Chunk.Types.CompositeDrawable:
							lastComposite = check;
							break;
						case Chunk.Types.OldBillboardQuadGroup:
							foreach (var c in FindStoreChunks2(check, BeforeChunk))
							{
								yield return c;
							}
							break;
						case Chunk.Types.OldFrameController:
							lastComposite = check;
							break;
					}
				}

				if (lastComposite != null)
				{
					foreach (var c in FindStoreChunks2(lastComposite, BeforeChunk))
					{
						yield return c;
					}
				}

				yield return Chunk;
			}

			public static IEnumerable<Chunk> FindOldBillboardQuadGroupStoreChunks(Chunk Root, Chunk BeforeChunk)
			{
				foreach (Chunk check in Root.Children)
				{
					if (check == BeforeChunk) break;
					// BeforeChunk is passed down so deeper levels stop at it too.
					foreach (var sCheck in FindStoreChunks2(check, BeforeChunk))
					{
						yield return sCheck;
					}
				}
			}

			public static IEnumerable<Chunk> FindMeshStoreChunks(Chunk Chunk, Chunk BeforeChunk)
			{
				foreach (Chunk check in Chunk.Children)
				{
					if (check == BeforeChunk) break;
					// Children of any other type contribute nothing.
					switch (check.Type)
					{
						case Chunk.Types.CompositeDrawable:
							foreach (var sCheck in FindStoreChunks2(check, BeforeChunk))
							{
								yield return sCheck;
							}
							break;
						case Chunk.Types.OldBillboardQuadGroup:
							foreach (var sCheck in FindStoreChunks2(check, BeforeChunk))
							{
								yield return sCheck;
							}
							break;
						case Chunk.Types.Mesh:
							foreach (var sCheck in FindStoreChunks2(check, BeforeChunk))
							{
								yield return sCheck;
							}
							break;
					}
				}
			}

			public static IEnumerable<Chunk> FindParticleSystemFactoryStoreChunks(Chunk Chunk, Chunk BeforeChunk)
			{
				foreach (var check in Chunk.Children)
				{
					if (check == BeforeChunk) break;
					// Every branch, default included, makes the same call, so each child before
					// BeforeChunk is walked.
					switch (check.Type)
					{
						case Chunk.Types.ParticleSystemFactory:
							foreach (var sCheck in FindStoreChunks2(check, BeforeChunk))
							{
								yield return sCheck;
							}
							break;
						case Chunk.Types.OldFrameController:
							foreach (var sCheck in FindStoreChunks2(check, BeforeChunk))
							{
								yield return sCheck;
							}
							break;
						default:
							foreach (var sCheck in FindStoreChunks2(check, BeforeChunk))
							{
								yield return sCheck;
							}
							break;
					}
				}
			}
		}
	}
}
