/*
 * Models an old frame controller chunk. After a version and the inherited name, it carries a
 * four-character controller type, a frame offset and two names, one for an animation and one for
 * the object the controller drives. Read, Write and GetLength keep the same field order. The
 * nested attribute on HierarchyName lets the reference system choose the kind of resource that
 * name points to from the value of Type.
 */
using System;
using System.IO;
using DalnoZo;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            /// <summary>
            /// Frame controller.
            /// </summary>
            public class OldFrameControllerData : Chunk.NamedData
            {
                /// <summary>
                /// Version.
                /// </summary>
                public uint Version;
                /// <summary>
                /// Type.
                /// </summary>
                [Chunk.Data.FourCC]
                public string Type;
                /// <summary>
                /// Frame offset.
                /// </summary>
                [Chunk.Data.Name("Frame offset")]
                public float FrameOffset;
                /// <summary>
                /// Hierarchy.
                /// </summary>
                [Chunk.Data.Name("Hierarchy name")]
                [OldFrameControllerData.ResourceReference]
                public string HierarchyName;
                /// <summary>
                /// Animation.
                /// </summary>
                [Chunk.Data.Name("Animation name")]
                [References.ResourceReference2(References.Resources.Animation, false)]
                public string AnimationName;


                /// <summary>
                /// The version precedes the inherited name. The two trailing strings are read
                /// without the byte order flag, while the code and the offset use it.
                /// </summary>
                public override void Read(BinaryReader Reader, long Length, bool BigEndian)
                {
                    Version = Utility.ReadUInt32(Reader, BigEndian);
                    base.Read(Reader, Length, BigEndian);
                    Type = Utility.ReadFourCC(Reader, BigEndian);
                    FrameOffset = Utility.ReadSingle(Reader, BigEndian);
                    HierarchyName = Pure3D.ReadString(Reader);
                    AnimationName = Pure3D.ReadString(Reader);
                }

                /// <summary>
                /// Mirrors the Read order. HierarchyName and AnimationName go through the Pure3D
                /// string writer without the byte order flag.
                /// </summary>
                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    Utility.Write(Writer, Version, BigEndian);
                    base.Write(Writer, BigEndian);
                    Utility.WriteFourCC(Writer, Type, BigEndian);
                    Utility.Write(Writer, FrameOffset, BigEndian);
                    Pure3D.Write(Writer, HierarchyName);
                    Pure3D.Write(Writer, AnimationName);
                }

                /// <summary>
                /// Fixed terms cover the version, the code and the offset, plus the size of each
                /// string. Changing AnimationName, for example, changes only its own term.
                /// </summary>
                public override long GetLength()
                {
                    long Length = 0;
                    Length += Pure3D.SizeOf.Version;
                    Length += base.GetLength();
                    Length += Pure3D.SizeOf.FourCC;
                    Length += Pure3D.SizeOf.Single;
                    Length += Pure3D.GetLength(HierarchyName);
                    Length += Pure3D.GetLength(AnimationName);
                    return Length;
                }


                /// <summary>
                /// Resolves the resource kind of HierarchyName per instance, instead of fixing it
                /// as ResourceReference2 does for AnimationName.
                /// </summary>
                public class ResourceReferenceAttribute : References.ResourceReferenceAttribute
                {
                    /// <summary>
                    /// Compares Type against fixed codes with exact, case-sensitive string equality
                    /// and returns the first match. For example, a Type of "PTRN" yields
                    /// CompositeDrawable and "STRN" yields Scenegraph.
                    /// </summary>
                    public override References.Resources? GetResource(Chunk.Data Data)
                    {
                        // The cast throws InvalidCastException if this attribute is placed on a
                        // field of any other chunk class.
                        OldFrameControllerData Node = (OldFrameControllerData)Data;
                        if (Node.Type == "AOBJ")
                        {
                            return References.Resources.AnimatedObject;
                        }
                        else if (Node.Type == "CAM")
                        {
                            return References.Resources.Camera;
                        }
                        else if (Node.Type == "EXP")
                        {
                            return References.Resources.ExpressionMixer;
                        }
                        else if (Node.Type == "LITE")
                        {
                            return References.Resources.Light;
                        }
                        else if (Node.Type == "PVIS" || Node.Type == "PTRN")
                        {
                            return References.Resources.CompositeDrawable;
                        }
                        else if (Node.Type == "SVIS" || Node.Type == "STRN")
                        {
                            return References.Resources.Scenegraph;
                        }
                        else if (Node.Type == "TEX")
                        {
                            // TEX here and SHAD further down both resolve to Shader.
                            return References.Resources.Shader;
                        }
                        else if (Node.Type == "BQG")
                        {
                            return References.Resources.BillboardQuadGroup;
                        }
                        else if (Node.Type == "EFX")
                        {
                            return References.Resources.Effect;
                        }
                        else if (Node.Type == "VRTX")
                        {
                            return References.Resources.Mesh;
                        }
                        else if (Node.Type == "SHAD")
                        {
                            return References.Resources.Shader;
                        }
                        // Any code not listed, including a null Type, returns null and leaves the
                        // name without a resource kind.
                        return null;
                    }

                    /// <summary>
                    /// Returns false, so a HierarchyName whose target cannot be found is not
                    /// ignored.
                    /// </summary>
                    public override bool ShouldIgnoreMissing()
                    {
                        return false;
                    }
                }
            }
        }
    }
}
