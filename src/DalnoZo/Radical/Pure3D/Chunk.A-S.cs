/*
 * Defines payload classes for Pure3D chunks; each can read, write and measure its fields in either
 * byte order. ReflectionData subclasses only declare public fields. Its static Write and GetLength
 * overloads walk those fields by reflection, choose a branch by each value's runtime type, and
 * recurse into nested objects. Both overloads must keep the same branches, or the computed length
 * will not equal the bytes written. The other classes hand-code Read, Write and GetLength, calling
 * the base class first so its fields come before their own. TRACE is defined so the Trace.Assert
 * count checks in this file compile.
 */
#define TRACE

using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using SharpDX;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk : ICloneable
        {

            #region Data classes
            public partial class ReflectionData : Data
            {
                /// <summary>
                /// Marks an array field with the name of the sibling UInt32 field that holds its
                /// element count. Write and GetLength look that field up on the array field's
                /// declaring type and assert that the two agree.
                /// </summary>
                public class LengthFieldAttribute : Attribute
                {
                    /// <summary>
                    /// Passed unchanged to Type.GetField, so it must match a public field name
                    /// exactly, including case.
                    /// </summary>
                    public string Name;

                    public LengthFieldAttribute(string Name)
                    {
                        this.Name = Name;
                    }
                }

                /// <summary>
                /// Writes one value according to its runtime Type: UInt32, float and int as 4 bytes
                /// each, UInt16 as 2, and a Vector3 through its own overload. A string is written
                /// as a FourCC when Field carries FourCCAttribute, otherwise through Pure3D.Write.
                /// Any other type is written by recursing into its own fields. For array elements,
                /// Field is the array field, so a FourCCAttribute on it applies to each string
                /// element. Object is passed in but not read here.
                /// </summary>
                private static void Write(object Value, Type Type, FieldInfo Field, object Object, BinaryWriter Writer, bool BigEndian)
                {
                    // Each branch tests exact type equality, not assignability, so a type derived
                    // from a listed one falls through to the field-walking fallback.
                    if (Type == typeof(UInt32))
                    {
                        Writer.Write((UInt32)Value, BigEndian);
                        return;
                    }
                    if (Type == typeof(String))
                    {
                        // The attribute lookup passes inherit as true. GetLength counts a FourCC
                        // as 4 bytes, so WriteFourCC must emit exactly that many.
                        if (Field.GetCustomAttributes(typeof(FourCCAttribute), true).Length > 0)
                        {
                            Writer.WriteFourCC((string)Value, BigEndian);
                            return;
                        }
                        // A string without the FourCC attribute goes through Pure3D.Write;
                        // GetLength takes its size from Pure3D.GetLength, so the two must agree.
                        Pure3D.Write(Writer, (string)Value);
                        return;
                    }
                    if (Type == typeof(float))
                    {
                        Writer.Write((float)Value, BigEndian);
                        return;
                    }
                    // Int32 fields such as EventEnum take this branch.
                    if (Type == typeof(int))
                    {
                        Writer.Write((int)Value, BigEndian);
                        return;
                    }
                    if (Type == typeof(UInt16))
                    {
                        Writer.Write((UInt16)Value, BigEndian);
                        return;
                    }
                    if (Type == typeof(SharpDX.Vector3))
                    {
                        Writer.Write((SharpDX.Vector3)Value, BigEndian);
                        return;
                    }
                    // Fallback for any type not matched above: its fields are written one after
                    // another with no header, so a nested object is laid out inline in the
                    // parent's bytes.
                    Write(Type, Value, Writer, BigEndian);
                }
                /// <summary>
                /// Entry point for array elements: each element's own runtime type picks the branch
                /// in the overload above.
                /// </summary>
                private static void Write(object Value, FieldInfo Field, object Object, BinaryWriter Writer, bool BigEndian)
                {
                    Write(Value, Value.GetType(), Field, Object, Writer, BigEndian);
                }
                /// <summary>
                /// Writes one field of Object. A null value makes Value.GetType() throw, so
                /// reference-typed fields such as strings and arrays must be set before writing.
                /// </summary>
                private static void Write(FieldInfo Field, object Object, BinaryWriter Writer, bool BigEndian)
                {
                    object Value = Field.GetValue(Object);
                    Type ValueType = Value.GetType();
                    // An array is written as its bare elements with no count prefix. The count is
                    // expected to be the field named by LengthFieldAttribute, which is written
                    // wherever that field falls in the field order.
                    if (ValueType.IsArray)
                    {
                        // Indexing [0] throws if the array field lacks LengthFieldAttribute. If no
                        // public field has the named name, GetField returns null and the next line
                        // throws.
                        LengthFieldAttribute Attribute = (LengthFieldAttribute)(Field.GetCustomAttributes(typeof(LengthFieldAttribute), true)[0]);
                        FieldInfo LengthField = Field.DeclaringType.GetField(Attribute.Name);
                        object Length = LengthField.GetValue(Object);
                        // Unboxing to UInt32 needs the count field to be declared as UInt32; any
                        // other type throws InvalidCastException.
                        UInt32 LengthValue = (UInt32)Length;
                        Array ValueArray = (Array)Value;
                        long ElementCount = ValueArray.GetLongLength(0);
                        // Fires when the count field disagrees with the array's length; what
                        // happens after a failed assertion depends on the configured trace
                        // listeners. Example: a count of 3 with a 2-element array fails this
                        // check.
                        Trace.Assert(LengthValue == ElementCount);
                        for (int Index = 0; Index < ElementCount; ++Index)
                        {
                            object Element = ValueArray.GetValue(Index);
                            Write(Element, Field, Object, Writer, BigEndian);
                        }
                        return;
                    }
                    Write(Value, ValueType, Field, Object, Writer, BigEndian);
                }
                /// <summary>
                /// Writes the fields of Object as seen through Type, in the order
                /// GetFieldsInDeclarationOrder returns. That order is the byte layout, so adding,
                /// removing or reordering a public field in a subclass changes the format.
                /// </summary>
                private static void Write(Type Type, object Object, BinaryWriter Writer, bool BigEndian)
                {
                    foreach (FieldInfo Field in Type.GetFieldsInDeclarationOrder())
                    {
                        Write(Field, Object, Writer, BigEndian);
                    }
                }

                /// <summary>
                /// Byte size of one value, following Write branch by branch: 4 for UInt32, float,
                /// int and FourCC strings, 2 for UInt16, 12 for Vector3 (three 4-byte floats),
                /// Pure3D.GetLength for other strings, and the summed field sizes for any other
                /// type. A type given a new branch in Write needs a matching branch here, or the
                /// reported length goes wrong.
                /// </summary>
                private static long GetLength(object Value, Type Type, FieldInfo Field, object Object)
                {
                    if (Type == typeof(UInt32))
                    {
                        return 4;
                    }
                    if (Type == typeof(String))
                    {
                        if (Field.GetCustomAttributes(typeof(FourCCAttribute), true).Length > 0)
                        {
                            return 4;
                        }
                        return Pure3D.GetLength((string)Value);
                    }
                    if (Type == typeof(float))
                    {
                        return 4;
                    }
                    if (Type == typeof(int))
                    {
                        return 4;
                    }
                    if (Type == typeof(UInt16))
                    {
                        return 2;
                    }
                    if (Type == typeof(SharpDX.Vector3))
                    {
                        return 12;
                    }
                    // Nested object: its size is the sum of its field sizes, matching the inline
                    // layout Write produces.
                    Int64 Length = GetLength(Type, Value);
                    return Length;
                }
                private static long GetLength(object Value, FieldInfo Field, object Object)
                {
                    return GetLength(Value, Value.GetType(), Field, Object);
                }
                /// <summary>
                /// Size of one field of Object. Like Write, it throws on a null value, or on a
                /// count field that is missing or not UInt32.
                /// </summary>
                private static long GetLength(FieldInfo Field, object Object)
                {
                    object Value = Field.GetValue(Object);
                    Type ValueType = Value.GetType();
                    // An array's size is the sum of its element sizes, with nothing added for a
                    // count, because Write emits no count prefix. Example: an array of three
                    // FourCC strings gives 3 × 4 = 12.
                    if (ValueType.IsArray)
                    {
                        LengthFieldAttribute Attribute = (LengthFieldAttribute)(Field.GetCustomAttributes(typeof(LengthFieldAttribute), true)[0]);
                        FieldInfo LengthField = Field.DeclaringType.GetField(Attribute.Name);
                        object Length = LengthField.GetValue(Object);
                        UInt32 LengthValue = (UInt32)Length;
                        Array ValueArray = (Array)Value;
                        long ElementCount = ValueArray.GetLongLength(0);
                        // The same check as in Write, so a mismatch is reported when measuring as
                        // well as when writing.
                        Trace.Assert(LengthValue == ElementCount);
                        long ArrayLength = 0;
                        for (int Index = 0; Index < ElementCount; ++Index)
                        {
                            object Element = ValueArray.GetValue(Index);
                            ArrayLength += GetLength(Element, Field, Object);
                        }
                        return ArrayLength;
                    }
                    return GetLength(Value, ValueType, Field, Object);
                }
                /// <summary>
                /// Sums field sizes over the same fields, in the same order, that Write(Type, ...)
                /// visits. Example: for the ten 4-byte fields OldBaseEmitterData declares plus its
                /// Name string, the sum is 40 + Pure3D.GetLength(Name).
                /// </summary>
                private static long GetLength(Type Type, object Object)
                {
                    Int64 Length = 0;
                    foreach (FieldInfo Field in Type.GetFieldsInDeclarationOrder())
                    {
                        Length += GetLength(Field, Object);
                    }
                    return Length;
                }

                /// <summary>
                /// Reads the public field literally named Name on the runtime type and throws
                /// NotSupportedException when there is none. Returns null if Name was never
                /// assigned.
                /// </summary>
                public string GetName()
                {
                    Type type = this.GetType();
                    FieldInfo field = type.GetField("Name");
                    if (field == null)
                    {
                        throw new NotSupportedException();
                    }
                    return (string)field.GetValue(this);
                }

                /// <summary>
                /// Counterpart of GetName: sets the public Name field by reflection.
                /// FieldInfo.SetValue throws ArgumentException if that field cannot hold a string.
                /// </summary>
                public void SetName(string Name)
                {
                    Type type = this.GetType();
                    FieldInfo field = type.GetField("Name");
                    if (field == null)
                    {
                        throw new NotSupportedException();
                    }
                    field.SetValue(this, Name);
                }

                /// <summary>
                /// Validation hook, run after Read fills the fields. It is empty here, and each
                /// subclass override in this file only calls the base.
                /// </summary>
                protected virtual void Check()
                {
                }

                /// <summary>
                /// Fills the fields through the static Read(Type, object, BinaryReader, bool)
                /// overload, then runs Check. Length is not passed on, so the field contents alone
                /// decide how many bytes are consumed.
                /// </summary>
                public override void Read(BinaryReader Reader, Int64 Length, bool BigEndian)
                {
                    Type Type = this.GetType();
                    Read(Type, this, Reader, BigEndian);
                    Check();
                }

                /// <summary>
                /// Writes the runtime type's fields, so a subclass is serialized just by declaring
                /// them.
                /// </summary>
                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    Type Type = this.GetType();
                    Write(Type, this, Writer, BigEndian);
                }

                /// <summary>
                /// Must equal the number of bytes Write emits for the same state. It walks the same
                /// fields, so it changes whenever those fields or their string values change.
                /// </summary>
                public override long GetLength()
                {
                    Type Type = this.GetType();
                    return GetLength(Type, this);
                }
            }

            /// <summary>
            /// Layout in field order: Version (4), Name, CompositeDrawableName, NumAnimations (4),
            /// giving 8 + Pure3D.GetLength(Name) + Pure3D.GetLength(CompositeDrawableName) bytes.
            /// </summary>
            public class AnimatedObjectFactoryData : ReflectionData, INamedData
            {
                public UInt32 Version;
                public string Name;
                [NameAttribute("Composite drawable name"), References.ResourceReference2Attribute(References.Resources.CompositeDrawable, false)]
                public string CompositeDrawableName;
                /// <summary>
                /// Stored as a plain UInt32. Nothing in this class ties it to the actual number of
                /// child chunks, so code that adds or removes children must update it.
                /// </summary>
                [NameAttribute("Number of animations"), ChildCountAttribute(Types.AnimatedObjectAnimation)]
                public UInt32 NumAnimations;

                protected override void Check()
                {
                    base.Check();
                }
            }

            /// <summary>
            /// Payload: 4 + Pure3D.GetLength(Name) + Pure3D.GetLength(FactoryName) + 4 bytes;
            /// StartingAnimation is a plain UInt32 written after the factory name.
            /// </summary>
            public class AnimatedObjectData : ReflectionData, INamedData
            {
                public UInt32 Version;
                public string Name;
                [NameAttribute("Factory name"), References.ResourceReference2Attribute(References.Resources.AnimatedObjectFactory, true)]
                public string FactoryName;
                [NameAttribute("Starting animation")]
                public UInt32 StartingAnimation;

                protected override void Check()
                {
                    base.Check();
                }
            }

            /// <summary>
            /// Version, Name, a 4-byte FrameRate float and a UInt32 count, for 12 +
            /// Pure3D.GetLength(Name) bytes.
            /// </summary>
            public class AnimatedObjectAnimationData : ReflectionData, INamedData
            {
                public UInt32 Version;
                public string Name;
                [NameAttribute("Frame rate")]
                public float FrameRate;
                [NameAttribute("Number of old frame controllers"), ChildCountAttribute(Types.OldFrameController)]
                public UInt32 NumOldFrameControllers;

                protected override void Check()
                {
                    base.Check();
                }
            }

            /// <summary>
            /// Same shape as AnimatedObjectFactoryData: Version, Name, a factory-name string and a
            /// UInt32 state count.
            /// </summary>
            public class StatePropDataV1Data : ReflectionData, INamedData
            {
                public UInt32 Version;
                public string Name;
                [NameAttribute("Object factory name"), References.ResourceReference2Attribute(References.Resources.AnimatedObjectFactory, false)]
                public string ObjectFactoryName;
                [NameAttribute("Number of states"), ChildCountAttribute(Types.StatePropStateDataV1)]
                public UInt32 NumStates;

                protected override void Check()
                {
                    base.Check();
                }
            }

            /// <summary>
            /// Has no Version field, so Name is the first thing written. Size: Name plus six UInt32
            /// fields and one float, which is Pure3D.GetLength(Name) + 28.
            /// </summary>
            public class StatePropStateDataV1Data : ReflectionData, INamedData
            {
                public string Name;
                /// <summary>
                /// BooleanAttribute marks the field, but in the bytes it stays a 4-byte UInt32
                /// through the UInt32 branch.
                /// </summary>
                [NameAttribute("Auto transition"), BooleanAttribute]
                public UInt32 AutoTransition;
                [NameAttribute("Out state")]
                public UInt32 OutState;
                [NameAttribute("Number of drawables"), ChildCountAttribute(Types.StatePropVisibilitiesData)]
                public UInt32 NumDrawables;
                [NameAttribute("Number of frame controllers"), ChildCountAttribute(Types.StatePropFrameControllerData)]
                public UInt32 NumFrameControllers;
                [NameAttribute("Number of events"), ChildCountAttribute(Types.StatePropEventData)]
                public UInt32 NumEvents;
                [NameAttribute("Number of callbacks"), ChildCountAttribute(Types.StatePropCallbackData)]
                public UInt32 NumCallbacks;
                [NameAttribute("Out frame")]
                public float OutFrame;

                protected override void Check()
                {
                    base.Check();
                }
            }

            /// <summary>
            /// Name then a 4-byte Visible, for Pure3D.GetLength(Name) + 4 bytes.
            /// </summary>
            public class StatePropVisibilitiesDataData : ReflectionData, INamedData
            {
                public string Name;
                public UInt32 Visible;

                protected override void Check()
                {
                    base.Check();
                }
            }

            /// <summary>
            /// Three UInt32 fields and three floats after Name, for Pure3D.GetLength(Name) + 24
            /// bytes.
            /// </summary>
            public class StatePropFrameControllerDataData : ReflectionData, INamedData
            {
                public string Name;
                [BooleanAttribute]
                public UInt32 Cyclic;
                [NameAttribute("Number of cycles")]
                public UInt32 NumberOfCycles;
                [NameAttribute("Hold frame"), BooleanAttribute]
                public UInt32 HoldFrame;
                [NameAttribute("Minimum frame")]
                public float MinFrame;
                [NameAttribute("Maximum frame")]
                public float MaxFrame;
                [NameAttribute("Relative speed")]
                public float RelativeSpeed;

                protected override void Check()
                {
                    base.Check();
                }
            }

            /// <summary>
            /// State is unsigned and EventEnum signed; both take 4 bytes, so the payload is
            /// Pure3D.GetLength(Name) + 8.
            /// </summary>
            public class StatePropEventDataData : ReflectionData, INamedData
            {
                public string Name;
                public UInt32 State;
                [NameAttribute("Event enum")]
                public Int32 EventEnum;

                protected override void Check()
                {
                    base.Check();
                }
            }

            /// <summary>
            /// EventEnum takes the int branch and OnFrame the float branch, for
            /// Pure3D.GetLength(Name) + 8 bytes.
            /// </summary>
            public class StatePropCallbackDataData : ReflectionData, INamedData
            {
                public string Name;
                [NameAttribute("Event enum")]
                public Int32 EventEnum;
                [NameAttribute("On frame")]
                public float OnFrame;

                protected override void Check()
                {
                    base.Check();
                }
            }

            /// <summary>
            /// Mixes widths: CycleAnim and EnableSorting are UInt16 and take 2 bytes each. Total:
            /// Pure3D.GetLength(Name) + 4 + 4 + 4 + 4 + 2 + 2 + 4, which is Name + 24.
            /// </summary>
            public class ParticleSystemFactoryData : ReflectionData, INamedData
            {
                public UInt32 Version;
                public string Name;
                [NameAttribute("Frame rate")]
                public float FrameRate;
                [NameAttribute("Number of anim frames")]
                public UInt32 NumAnimFrames;
                [NameAttribute("Number of OL frames")]
                public UInt32 NumOLFrames;
                [NameAttribute("Cycle anim"), BooleanAttribute]
                public UInt16 CycleAnim;
                [NameAttribute("Enable sorting"), BooleanAttribute]
                public UInt16 EnableSorting;
                [NameAttribute("Number of emitters"), ChildCountAttribute(Types.OldSpriteEmitter)]
                public UInt32 NumEmitters;

                protected override void Check()
                {
                    base.Check();
                }
            }

            /// <summary>
            /// Version, Name and FactoryName; beyond the 4-byte Version, only the two strings set
            /// the size.
            /// </summary>
            public class ParticleSystem2Data : ReflectionData, INamedData
            {
                public UInt32 Version;
                public string Name;
                [References.ResourceReference2Attribute(References.Resources.ParticleSystemFactory, false)]
                public string FactoryName;

                protected override void Check()
                {
                    base.Check();
                }
            }

            /// <summary>
            /// ParticleType and GeneratorType carry FourCCAttribute, so they are written with
            /// WriteFourCC as 4 bytes each rather than as Pure3D strings.
            /// </summary>
            public class OldBaseEmitterData : ReflectionData, INamedData
            {
                public UInt32 Version;
                public string Name;
                [NameAttribute("Particle type"), FourCCAttribute]
                public string ParticleType;
                [NameAttribute("Generator type"), FourCCAttribute]
                public string GeneratorType;
                [NameAttribute("Z test"), BooleanAttribute]
                public UInt32 ZTest;
                [NameAttribute("Z write"), BooleanAttribute]
                public UInt32 ZWrite;
                [BooleanAttribute]
                public UInt32 Fog;
                [NameAttribute("Maximum particles")]
                public UInt32 MaxParticles;
                [NameAttribute("Infinite life"), BooleanAttribute]
                public UInt32 InfiniteLife;
                [NameAttribute("Rotational cohesion")]
                public float RotationalCohesion;
                [NameAttribute("Translational cohesion")]
                public float TranslationalCohesion;

                protected override void Check()
                {
                    base.Check();
                }
            }

            /// <summary>
            /// AngleMode and TextureAnimMode are FourCCs while ShaderName is a Pure3D string. The
            /// size is therefore Pure3D.GetLength(Name) + Pure3D.GetLength(ShaderName) + 24.
            /// </summary>
            public class OldSpriteEmitterData : ReflectionData, INamedData
            {
                public UInt32 Version;
                public string Name;
                [NameAttribute("Shader name"), References.ResourceReference2Attribute(References.Resources.Shader, false)]
                public string ShaderName;
                [NameAttribute("Angle mode"), FourCCAttribute]
                public string AngleMode;
                public float Angle;
                [NameAttribute("Texture anim mode"), FourCCAttribute]
                public string TextureAnimMode;
                [NameAttribute("Number of texture frames")]
                public UInt32 NumTextureFrames;
                [NameAttribute("Texture frame rate")]
                public UInt32 TextureFrameRate;

                protected override void Check()
                {
                    base.Check();
                }
            }

            /// <summary>
            /// Carries only a Version, so its payload is 4 bytes.
            /// </summary>
            public class OldParticleAnimationData : ReflectionData
            {
                public UInt32 Version;

                protected override void Check()
                {
                    base.Check();
                }
            }

            /// <summary>
            /// Like OldParticleAnimationData: only a 4-byte Version.
            /// </summary>
            public class OldEmitterAnimationData : ReflectionData
            {
                public UInt32 Version;

                protected override void Check()
                {
                    base.Check();
                }
            }

            public class OldGeneratorAnimationData : ReflectionData
            {
                public UInt32 Version;

                protected override void Check()
                {
                    base.Check();
                }
            }

            /// <summary>
            /// 8 bytes: Version, then MaxInstances.
            /// </summary>
            public class OldParticleInstancingInfoData : ReflectionData
            {
                public UInt32 Version;
                [NameAttribute("Maximum instances")]
                public UInt32 MaxInstances;

                protected override void Check()
                {
                    base.Check();
                }
            }

            /// <summary>
            /// Five UInt32 fields, 20 bytes, written in the order Version, PC, PS2, XBOX, GC.
            /// </summary>
            public class AnimationSizeData : ReflectionData
            {
                public UInt32 Version;
                public UInt32 PC;
                [NameAttribute("PlayStation 2")]
                public UInt32 PS2;
                [NameAttribute("Xbox")]
                public UInt32 XBOX;
                [NameAttribute("GameCube")]
                public UInt32 GC;

                protected override void Check()
                {
                    base.Check();
                }
            }

            /// <summary>
            /// Hand-coded rather than reflective: a single UInt32, so Read, Write and GetLength
            /// each deal with exactly 4 bytes. Read ignores Length.
            /// </summary>
            public class RenderStatusData : Data
            {
                [NameAttribute("Cast shadow"), BooleanAttribute]
                public UInt32 CastShadow;


                public override void Read(BinaryReader Reader, Int64 Length, bool BigEndian)
                {
                    CastShadow = Reader.ReadUInt32(BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    Writer.Write(CastShadow, BigEndian);
                }

                public override long GetLength()
                {
                    Int64 Len = 0;
                    Len += 4;
                    return Len;
                }
            }

            /// <summary>
            /// The NamedData base fields come first in Read, Write and GetLength, then the 4-byte
            /// Unknown. All three methods must keep that order for the length to match the bytes.
            /// </summary>
            public class ScenegraphData : NamedData
            {
                public UInt32 Unknown;


                public override void Read(BinaryReader Reader, Int64 Length, bool BigEndian)
                {
                    base.Read(Reader, Length, BigEndian);
                    Unknown = Reader.ReadUInt32(BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    base.Write(Writer, BigEndian);
                    Writer.Write(Unknown, BigEndian);
                }

                public override long GetLength()
                {
                    Int64 Len = 0;
                    Len += base.GetLength();
                    Len += 4;
                    return Len;
                }
            }

            /// <summary>
            /// Shader parameter holding a colour, written after the inherited 4-byte Param FourCC.
            /// </summary>
            public class ShaderColourParamData : ShaderParamData
            {
                public SharpDX.Color Value;


                public override void Read(BinaryReader Reader, Int64 Length, bool BigEndian)
                {
                    base.Read(Reader, Length, BigEndian);
                    Value = Pure3D.ReadColour(Reader, BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    base.Write(Writer, BigEndian);
                    Pure3D.Write(Writer, Value, BigEndian);
                }

                public override long GetLength()
                {
                    Int64 Len = 0;
                    Len += base.GetLength();
                    // The colour is counted as 4 bytes, so ReadColour and the Pure3D.Write colour
                    // overload must consume and emit exactly 4; the whole payload is 8 bytes.
                    Len += 4;
                    return Len;
                }
            }

            /// <summary>
            /// Hand-coded shader header: the NamedData fields, then Version, the PddiShaderName
            /// string and four UInt32 values. Size: base + Pure3D.GetLength(PddiShaderName) + 20.
            /// </summary>
            public class ShaderData : NamedData
            {
                public UInt32 Version;
                [NameAttribute("Pure3D Device Driver Interface shader name")]
                public string PddiShaderName;
                [NameAttribute("Has translucency"), BooleanAttribute]
                public UInt32 HasTranslucency;
                [NameAttribute("Vertex needs")]
                public UInt32 VertexNeeds;
                [NameAttribute("Vertex mask")]
                public UInt32 VertexMask;
                /// <summary>
                /// NumParams is read and written as it stands; nothing here recomputes it from
                /// child parameter chunks.
                /// </summary>
                [NameAttribute("Number of parameters"), ChildCountAttribute]
                public UInt32 NumParams;


                public override void Read(BinaryReader Reader, Int64 Length, bool BigEndian)
                {
                    base.Read(Reader, Length, BigEndian);
                    // Read order here must match the write order in Write below, field for field.
                    Version = Reader.ReadUInt32(BigEndian);
                    PddiShaderName = Pure3D.ReadString(Reader);
                    HasTranslucency = Reader.ReadUInt32(BigEndian);
                    VertexNeeds = Reader.ReadUInt32(BigEndian);
                    VertexMask = Reader.ReadUInt32(BigEndian);
                    NumParams = Reader.ReadUInt32(BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    base.Write(Writer, BigEndian);
                    Writer.Write(Version, BigEndian);
                    Pure3D.Write(Writer, PddiShaderName);
                    Writer.Write(HasTranslucency, BigEndian);
                    Writer.Write(VertexNeeds, BigEndian);
                    Writer.Write(VertexMask, BigEndian);
                    Writer.Write(NumParams, BigEndian);
                }

                /// <summary>
                /// The terms follow Write's order: base, Version, PddiShaderName, then
                /// HasTranslucency, VertexNeeds, VertexMask and NumParams at 4 bytes each.
                /// </summary>
                public override long GetLength()
                {
                    Int64 Len = 0;
                    Len += base.GetLength();
                    Len += 4;
                    Len += Pure3D.GetLength(PddiShaderName);
                    Len += 4;
                    Len += 4;
                    Len += 4;
                    Len += 4;
                    return Len;
                }
            }

            /// <summary>
            /// A 4-byte float after Param, 8 bytes in all.
            /// </summary>
            public class ShaderFloatParamData : ShaderParamData
            {
                public float Value;


                public override void Read(BinaryReader Reader, Int64 Length, bool BigEndian)
                {
                    base.Read(Reader, Length, BigEndian);
                    Value = Reader.ReadSingle(BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    base.Write(Writer, BigEndian);
                    Writer.Write(Value, BigEndian);
                }

                public override long GetLength()
                {
                    Int64 Len = 0;
                    Len += base.GetLength();
                    Len += 4;
                    return Len;
                }
            }

            /// <summary>
            /// Stored as a UInt32, 8 bytes together with Param.
            /// </summary>
            public class ShaderIntParamData : ShaderParamData
            {
                public UInt32 Value;


                public override void Read(BinaryReader Reader, Int64 Length, bool BigEndian)
                {
                    base.Read(Reader, Length, BigEndian);
                    Value = Reader.ReadUInt32(BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    base.Write(Writer, BigEndian);
                    Writer.Write(Value, BigEndian);
                }

                public override long GetLength()
                {
                    Int64 Len = 0;
                    Len += base.GetLength();
                    Len += 4;
                    return Len;
                }
            }

            /// <summary>
            /// Common base for shader parameters: reads and writes only the 4-byte Param FourCC.
            /// Subclasses emit it first by calling base before handling their Value.
            /// </summary>
            public class ShaderParamData : Data
            {
                [NameAttribute("Parameter"), FourCCAttribute]
                public string Param;


                public override void Read(BinaryReader Reader, Int64 Length, bool BigEndian)
                {
                    Param = Reader.ReadFourCC(BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    Writer.WriteFourCC(Param, BigEndian);
                }

                public override long GetLength()
                {
                    Int64 Len = 0;
                    Len += 4;
                    return Len;
                }
            }

            /// <summary>
            /// Value is written as a Pure3D string, so its size varies: 4 +
            /// Pure3D.GetLength(Value).
            /// </summary>
            public class ShaderTextureParamData : ShaderParamData
            {
                [References.ResourceReference2Attribute(References.Resources.Texture, false)]
                public string Value;


                public override void Read(BinaryReader Reader, Int64 Length, bool BigEndian)
                {
                    base.Read(Reader, Length, BigEndian);
                    Value = Pure3D.ReadString(Reader);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    base.Write(Writer, BigEndian);
                    Pure3D.Write(Writer, Value);
                }

                public override long GetLength()
                {
                    Int64 Len = 0;
                    Len += base.GetLength();
                    Len += Pure3D.GetLength(Value);
                    return Len;
                }
            }

            /// <summary>
            /// The NamedData fields, then Version and NumJoints, 8 bytes past the base. NumJoints
            /// is stored, not derived from the joint chunks.
            /// </summary>
            public class SkeletonData : NamedData
            {
                public UInt32 Version;
                [NameAttribute("Number of joints"), ChildCountAttribute(Types.SkeletonJoint)]
                public UInt32 NumJoints;


                public override void Read(BinaryReader Reader, Int64 Length, bool BigEndian)
                {
                    base.Read(Reader, Length, BigEndian);
                    Version = Reader.ReadUInt32(BigEndian);
                    NumJoints = Reader.ReadUInt32(BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    base.Write(Writer, BigEndian);
                    Writer.Write(Version, BigEndian);
                    Writer.Write(NumJoints, BigEndian);
                }

                public override long GetLength()
                {
                    Int64 Len = 0;
                    Len += base.GetLength();
                    Len += 4;
                    Len += 4;
                    return Len;
                }
            }

            /// <summary>
            /// A single UInt32, 4 bytes, with no name or version.
            /// </summary>
            public class SkeletonJointBonePreserveData : Data
            {
                [NameAttribute("Preserve bone lengths")]
                public UInt32 PreserveBoneLengths;


                public override void Read(BinaryReader Reader, Int64 Length, bool BigEndian)
                {
                    PreserveBoneLengths = Reader.ReadUInt32(BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    Writer.Write(PreserveBoneLengths, BigEndian);
                }

                public override long GetLength()
                {
                    Int64 Len = 0;
                    Len += 4;
                    return Len;
                }
            }

            /// <summary>
            /// The NamedData fields, then Parent, DOF and the four axis values as 4-byte integers,
            /// then a 4x4 rest-pose matrix.
            /// </summary>
            public class SkeletonJointData : NamedData
            {
                public UInt32 Parent;
                public Int32 DOF;
                [NameAttribute("Free axis")]
                public Int32 FreeAxis;
                [NameAttribute("Primary axis")]
                public Int32 PrimaryAxis;
                [NameAttribute("Secondary axis")]
                public Int32 SecondaryAxis;
                [NameAttribute("Twist axis")]
                public Int32 TwistAxis;
                [NameAttribute("Rest pose")]
                public SharpDX.Matrix RestPose;


                public override void Read(BinaryReader Reader, Int64 Length, bool BigEndian)
                {
                    base.Read(Reader, Length, BigEndian);
                    Parent = Reader.ReadUInt32(BigEndian);
                    DOF = Reader.ReadInt32(BigEndian);
                    FreeAxis = Reader.ReadInt32(BigEndian);
                    PrimaryAxis = Reader.ReadInt32(BigEndian);
                    SecondaryAxis = Reader.ReadInt32(BigEndian);
                    TwistAxis = Reader.ReadInt32(BigEndian);
                    // ReadMatrix and the Matrix Write overload must match the 64 bytes GetLength
                    // counts for sixteen 4-byte floats.
                    RestPose = Reader.ReadMatrix(BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    base.Write(Writer, BigEndian);
                    Writer.Write(Parent, BigEndian);
                    Writer.Write(DOF, BigEndian);
                    Writer.Write(FreeAxis, BigEndian);
                    Writer.Write(PrimaryAxis, BigEndian);
                    Writer.Write(SecondaryAxis, BigEndian);
                    Writer.Write(TwistAxis, BigEndian);
                    Writer.Write(RestPose, BigEndian);
                }

                public override long GetLength()
                {
                    Int64 Len = 0;
                    Len += base.GetLength();
                    Len += 4;
                    Len += 4;
                    Len += 4;
                    Len += 4;
                    Len += 4;
                    Len += 4;
                    // 64 bytes for the matrix, so the total past the base is 6 × 4 + 64 = 88.
                    Len += 64;
                    return Len;
                }
            }

            /// <summary>
            /// An unsigned index and three float factors: 16 bytes, with no name.
            /// </summary>
            public class SkeletonJointMirrorMapData : Data
            {
                [NameAttribute("Mapped joint index")]
                public UInt32 MappedJointIndex;
                [NameAttribute("X axis map")]
                public float XAxisMap;
                [NameAttribute("Y axis map")]
                public float YAxisMap;
                [NameAttribute("Z axis map")]
                public float ZAxisMap;


                public override void Read(BinaryReader Reader, Int64 Length, bool BigEndian)
                {
                    MappedJointIndex = Reader.ReadUInt32(BigEndian);
                    XAxisMap = Reader.ReadSingle(BigEndian);
                    YAxisMap = Reader.ReadSingle(BigEndian);
                    ZAxisMap = Reader.ReadSingle(BigEndian);
                }

                public override void Write(BinaryWriter Writer, bool BigEndian)
                {
                    Writer.Write(MappedJointIndex, BigEndian);
                    Writer.Write(XAxisMap, BigEndian);
                    Writer.Write(YAxisMap, BigEndian);
                    Writer.Write(ZAxisMap, BigEndian);
                }

                public override long GetLength()
                {
                    Int64 Len = 0;
                    Len += 4;
                    Len += 4;
                    Len += 4;
                    Len += 4;
                    return Len;
                }
            }

            public partial class SkinData : MeshData
            {
                /// <summary>
                /// Names the Skeleton resource this skin refers to, held as a string.
                /// </summary>
                [NameAttribute("Skeleton name"), References.ResourceReference2Attribute(References.Resources.Skeleton, false)]
                public string SkeletonName;
            }
            #endregion
        }
    }
}
