/*
 * Fills an object's fields from a stream by reflection, in field declaration order. The three Read
 * overloads recurse into one another: the per-type overload walks the fields, and the per-field
 * overload handles arrays by taking their count from another field. The per-value overload decodes
 * primitives, strings and Vector3, or builds a nested object through a parameterless constructor
 * and walks that object's fields in turn.
 */
using System;
using System.IO;
using System.Reflection;
using SharpDX;
using DalnoZo;

namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            /// <summary>
            /// Reflection datatype.
            /// </summary>
            public partial class ReflectionData : Chunk.Data
            {
                /// <summary>
                /// Decodes one value of Type. For strings, the FourCC attribute on Field chooses
                /// between a four-character code and the Pure3D string format, so for an array of
                /// strings the array field's attribute decides for every element.
                /// </summary>
                private static object Read(Type Type, FieldInfo Field, object Object, BinaryReader Reader, bool BigEndian)
                {
                    if (Type == typeof(UInt32))
                    {
                        return Utility.ReadUInt32(Reader, BigEndian);
                    }
                    else if (Type == typeof(String))
                    {
                        if (Field.GetCustomAttributes(typeof(Chunk.Data.FourCCAttribute), true).Length > 0)
                        {
                            return Utility.ReadFourCC(Reader, BigEndian);
                        }
                        else
                        {
                            return Pure3D.ReadString(Reader);
                        }
                    }
                    else if (Type == typeof(Single))
                    {
                        return Utility.ReadSingle(Reader, BigEndian);
                    }
                    else if (Type == typeof(Int32))
                    {
                        return Utility.ReadInt32(Reader, BigEndian);
                    }
                    else if (Type == typeof(UInt16))
                    {
                        return Utility.ReadUInt16(Reader, BigEndian);
                    }
                    else if (Type == typeof(Vector3))
                    {
                        return Utility.ReadVector3(Reader, BigEndian);
                    }
                    else
                    {
                        // The fallback for other types needs a public parameterless constructor.
                        // Value types without a declared one return null here and fall through to
                        // the exception.
                        ConstructorInfo Constructor = Type.GetConstructor(new Type[] { });
                        if (Constructor != null)
                        {
                            Object NewObject = Constructor.Invoke(new Object[] { });
                            Read(Type, NewObject, Reader, BigEndian);
                            return NewObject;
                        }
                    }
                    // Reached for any type with neither a decoder above nor a usable constructor,
                    // for example a bool or double field.
                    throw new NotSupportedException();
                }

                /// <summary>
                /// Handles one field of Object. An array field needs a LengthField attribute naming
                /// another field of the same declaring type, whose current value gives the element
                /// count.
                /// </summary>
                private static object Read(FieldInfo Field, object Object, BinaryReader Reader, bool BigEndian)
                {
                    Type Type = Field.FieldType;
                    // Array or single item.
                    if (Type.IsArray)
                    {
                        // Indexing [0] throws if the array field lacks the attribute.
                        LengthFieldAttribute LengthAttribute = (LengthFieldAttribute)Field.GetCustomAttributes(typeof(LengthFieldAttribute), true)[0];
                        FieldInfo LengthField = Field.DeclaringType.GetField(LengthAttribute.Name);
                        // Takes the count from Object as filled so far, so the length field must
                        // be declared before the array. For example, uint Count = 3 followed by
                        // Vector3[] Points yields three Vector3 reads.
                        Object Length = LengthField.GetValue(Object);
                        // Unboxing requires the length field to be exactly uint; any other type
                        // throws InvalidCastException.
                        uint NumItems = (uint)Length;

                        Type ArrayType = Type.GetElementType();
                        Array Value = Array.CreateInstance(ArrayType, NumItems);

                        for (int i = 0; i < NumItems; i++)
                        {
                            // Each element is decoded with the array field's attributes and the
                            // same parent Object; a nested element type gets its own fresh
                            // instance.
                            Value.SetValue(Read(Type.GetElementType(), Field, Object, Reader, BigEndian), i);
                        }

                        return Value;
                    }
                    else
                    {
                        return Read(Type, Field, Object, Reader, BigEndian);
                    }
                }

                /// <summary>
                /// Walks Type's fields in declaration order and assigns each decoded value to
                /// Object, so the stream layout is the field order of the class.
                /// </summary>
                private static void Read(Type Type, Object Object, BinaryReader Reader, bool BigEndian)
                {
                    foreach (FieldInfo Field in Utility.GetFieldsInDeclarationOrder(Type))
                    {
                        Field.SetValue(Object, Read(Field, Object, Reader, BigEndian));
                    }
                }
            }
        }
    }
}
