/*
 * Collects, lazily and in child order, chunks found under a parent chunk up to a given
 * BeforeChunk. Each walker scans only the direct children of its chunk, descends into chosen child
 * types either by recursion or through FindStoreChunks2, and takes transform chunks out of
 * instance lists through Utility. Meeting BeforeChunk ends that walker at once, without yielding
 * its own parent. Otherwise most walkers yield the parent last, after everything found beneath it.
 * The public methods are thin entry points to the private walkers.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public static partial class References
        {
            public static IEnumerable<Chunk> FindStoreChunks(Chunk Chunk, Chunk BeforeChunk)
            {
                return FindStoreChunks2(Chunk, BeforeChunk);
            }

            public static IEnumerable<Chunk> FindAnimObjWrapperStoreChunks(Chunk Chunk, Chunk BeforeChunk)
            {
                return FindAnimObjWrapperStoreChunks2(Chunk, BeforeChunk);
            }

            /// <summary>
            /// Iterator, so children are scanned only as the caller enumerates. Example: wrapper W
            /// with children [InstanceList L, AnimObjWrapper A, X]. With BeforeChunk = X, it yields
            /// L's transforms, then A's results including A, then stops, and W is not yielded. With
            /// a BeforeChunk found nowhere, it also yields W at the end.
            /// </summary>
            static IEnumerable<Chunk> FindAnimObjWrapperStoreChunks2(Chunk Chunk, Chunk BeforeChunk)
            {
                foreach (var n in Chunk.Children)
                {
                    // The same BeforeChunk is passed down. If it sits inside a nested wrapper,
                    // only that nested walk stops and skips its own parent, while this loop goes
                    // on with the next sibling.
                    if (n == BeforeChunk)
                    {
                        yield break;
                    }

                    switch (n.Type)
                    {
                        case Chunk.Types.InstanceList:
                            // Yields the instance list's old scenegraph transform chunks in place
                            // of the list itself.
                            foreach (var instance in Utility.GetInstanceOldScenegraphTransformChunks(n))
                            {
                                yield return instance;
                            }

                            break;

                        case Chunk.Types.AnimObjWrapper:
                            foreach (var anim in FindAnimObjWrapperStoreChunks2(n, BeforeChunk))
                            {
                                yield return anim;
                            }

                            break;

                        case Chunk.Types.AnimDynaPhysWrapper:
                            foreach (var anim in FindAnimDynaPhysWrapperStoreChunks2(n, BeforeChunk))
                            {
                                yield return anim;
                            }

                            break;
                    }
                }

                // Reached only when no direct child matched BeforeChunk, so the parent follows all
                // results from its descendants.
                yield return Chunk;
            }

            /// <summary>
            /// Same scan and stop rule as the AnimObjWrapper walker. Composite drawable, old frame
            /// controller and billboard quad group children are handed to FindStoreChunks2 with the
            /// same BeforeChunk, and its results come before this chunk.
            /// </summary>
            static IEnumerable<Chunk> FindDrawableStoreChunks2(Chunk Chunk, Chunk BeforeChunk)
            {
                foreach (var n in Chunk.Children)
                {
                    if (n == BeforeChunk)
                    {
                        yield break;
                    }

                    switch (n.Type)
                    {
                        case Chunk.Types.CompositeDrawable:
                            foreach (var x in FindStoreChunks2(n, BeforeChunk))
                            {
                                yield return x;
                            }

                            break;

                        case Chunk.Types.OldFrameController:
                            foreach (var x in FindStoreChunks2(n, BeforeChunk))
                            {
                                yield return x;
                            }

                            break;

                        case Chunk.Types.OldBillboardQuadGroup:
                            foreach (var x in FindStoreChunks2(n, BeforeChunk))
                            {
                                yield return x;
                            }

                            break;
                    }
                }

                yield return Chunk;
            }

            /// <summary>
            /// Collidable variant of the same pattern, descending only into composite drawable and
            /// collision object children.
            /// </summary>
            static IEnumerable<Chunk> FindCollidableStoreChunks2(Chunk Chunk, Chunk BeforeChunk)
            {
                foreach (var n in Chunk.Children)
                {
                    if (n == BeforeChunk)
                    {
                        yield break;
                    }

                    switch (n.Type)
                    {
                        case Chunk.Types.CompositeDrawable:
                            foreach (var x in FindStoreChunks2(n, BeforeChunk))
                            {
                                yield return x;
                            }

                            break;

                        case Chunk.Types.CollisionObject:
                            foreach (var x in FindStoreChunks2(n, BeforeChunk))
                            {
                                yield return x;
                            }

                            break;
                    }
                }

                yield return Chunk;
            }

            public static IEnumerable<Chunk> FindAnimDynaPhysWrapperStoreChunks(Chunk Chunk, Chunk BeforeChunk)
            {
                return FindAnimDynaPhysWrapperStoreChunks2(Chunk, BeforeChunk);
            }

            /// <summary>
            /// Unlike the other walkers, this one never yields Chunk itself. It also looks only at
            /// instance lists and does not descend into nested wrappers.
            /// </summary>
            static IEnumerable<Chunk> FindAnimDynaPhysWrapperStoreChunks2(Chunk Chunk, Chunk BeforeChunk)
            {
                foreach (var n in Chunk.Children)
                {
                    if (n == BeforeChunk)
                    {
                        // Ends this walk only; a caller such as the AnimObjWrapper walker carries
                        // on with its own remaining children.
                        yield break;
                    }

                    switch (n.Type)
                    {
                        case Chunk.Types.InstanceList:
                            foreach (var instance in Utility.GetInstanceOldScenegraphTransformChunks(n))
                            {
                                yield return instance;
                            }

                            break;
                    }
                }
            }
        }
    }
}
