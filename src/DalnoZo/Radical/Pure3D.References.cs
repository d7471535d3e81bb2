/*
 * Walks the resource references of a chunk tree through reflection, and offers helpers that find
 * direct children by type, name, index or shader parameter. A ResourceReferenceAttribute on a data
 * type marks the data object's own name as a reference. On string, string-array or List<string>
 * fields the attribute marks each stored name. Each name is resolved by the caller's callback, and
 * the resolved chunk is yielded after everything it references. A shared HashSet of chunks stops
 * any chunk already recorded from being resolved again, which also ends cycles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DalnoZo;
using System.Drawing;
using System.Windows.Forms;
using SharpDX;

namespace DalnoZo.Radical
{
	public static partial class Pure3D
	{
		public static partial class References
		{
			public enum Resources
			{
				Drawable,
				Texture,
				Shader,
				Skeleton,
				Skin,
				Animation,
				OldFrameController,
				Intersection,
				RoadDataSegment,
				Locator2,
				AnimatedObject,
				Camera,
				ExpressionMixer,
				Light,
				CompositeDrawable,
				Scenegraph,
				BillboardQuadGroup,
				Effect,
				Mesh,
				ParticleSystemFactory,
				AnimatedObjectFactory
			}
			
			/// <summary>
			/// The starting chunk goes into Found first, so a reference back to it is skipped;
			/// Found is created on the first call and passed down through every recursive call.
			/// </summary>
			public static IEnumerable<Chunk> FindReferencedChunks(
				Chunk chunk,
				Func<Resources, string, Chunk, string, bool, Chunk> FindChunkCallback,
				HashSet<Chunk> Found = null)
			{
				if (Found == null)
					Found = new HashSet<Chunk>();
				Found.Add(chunk);
				
				// Data2 must be non-null here, since GetType is called on it.
				var type = chunk.Data2.GetType();
				
				if (chunk.Data2 is Chunk.INamedData)
				{
					// Only the first attribute is used; it maps the data object to a resource
					// kind, and a null result means this data refers to nothing.
					var attributes2 = (ResourceReferenceAttribute[])type.GetCustomAttributes(typeof(ResourceReferenceAttribute), false);
					
					if (attributes2.Length > 0)
					{
						var Name = ((Chunk.INamedData)chunk.Data2).GetName();
						var attribute = attributes2[0];
						var resource = attribute.GetResource(chunk.Data2);
						
						if (resource != null)
						{
							foreach (var chunk2 in FindReferencedChunks(resource.Value, Name, chunk, "Name", attribute.ShouldIgnoreMissing(), FindChunkCallback, Found))
								yield return chunk2;
						}
					}
				}
				
				foreach (var field in type.GetFields())
				{
					var value = field.GetValue(chunk.Data2);
					// Every public field value must be non-null because GetType is called on it;
					// fields without the attribute, and arrays or lists of anything but string,
					// are ignored.
					var field_type = value.GetType();
					
					var attributes = (ResourceReferenceAttribute[])field.GetCustomAttributes(typeof(ResourceReferenceAttribute), false);
					var arrayoflen = (Chunk.Data.ChildCountAttribute[])field.GetCustomAttributes(typeof(Chunk.Data.ChildCountAttribute), false);
					
					if (field_type.IsArray)
					{
						var element_type = field_type.GetElementType();
						
						if (element_type == typeof(string))
						{
							if (attributes.Length > 0)
							{
								var attribute = attributes[0];
								var resource = attribute.GetResource(chunk.Data2);
								
								if (resource != null)
								{
									foreach (var Name in (string[])value)
									{
										foreach (var chunk2 in FindReferencedChunks(resource.Value, Name, chunk, field.Name, attribute.ShouldIgnoreMissing(), FindChunkCallback, Found))
											yield return chunk2;
									}
								}
							}
						}
					}
					else if (field_type.IsGenericType)
					{
						var genericType_ = field_type.GetGenericTypeDefinition();
						
						if (genericType_ == typeof(List<>))
						{
							var arg_type = field_type.GetGenericArguments()[0];
							// for checking, we don't care how many items are in the list.
							
							if (arg_type == typeof(string))
							{
								if (attributes.Length > 0)
								{
									var attribute = attributes[0];
									var resource = attribute.GetResource(chunk.Data2);
									
									if (resource != null)
									{
										foreach (var Name in ((List<string>)value))
										{
											foreach (var chunk2 in FindReferencedChunks(resource.Value, Name, chunk, field.Name, attribute.ShouldIgnoreMissing(), FindChunkCallback, Found))
												yield return chunk2;
										}
									}
								}
							}
						}
					}
					else
					{
						if (value.GetType() == typeof(String))
						{
							if (attributes.Length > 0)
							{
								var attribute = attributes[0];
								var resource = attribute.GetResource(chunk.Data2);
								
								if (resource != null)
								{
									var name = (string)value;
									foreach (var chunk2 in FindReferencedChunks(resource.Value, name, chunk, field.Name, attribute.ShouldIgnoreMissing(), FindChunkCallback, Found))
										yield return chunk2;
								}
							}
						}
					}
				}
				
				// Each child is added to Found before its own references are walked; children are
				// searched but never yielded themselves.
				foreach (var child in chunk.Children)
				{
					Found.Add(child);
					
					foreach (var chunk2 in FindReferencedChunks(child, FindChunkCallback, Found))
						yield return chunk2;
				}
			}
			
			public static IEnumerable<Chunk> FindReferencedChunks(Resources Resource, string Name, Chunk Chunk, string FieldName, bool IgnoreMissing, Func<Resources, string, Chunk, string, bool, Chunk> FindChunkCallback, HashSet<Chunk> Found = null)
			{
				if (Found == null)
					Found = new HashSet<Chunk>();
				
				// An empty name means no reference, so nothing is yielded and the callback is not
				// called.
				if (String.Equals(Name, "", StringComparison.Ordinal))
					yield break;
				
				// The callback gets the referring chunk, the field name ("Name" when the data
				// object's own name is the reference) and the ignore-missing flag; a null result
				// ends this branch.
				var chunk = FindChunkCallback(Resource, Name, Chunk, FieldName, IgnoreMissing);
				if (chunk == null)
					yield break;
				
				else if (Found.Contains(chunk))
					yield break;
				
				// The resolved chunk's own references are yielded before it, so consumers receive
				// dependencies first.
				foreach (var chunk2 in FindReferencedChunks(chunk, FindChunkCallback, Found))
					yield return chunk2;
				
				Found.Add(chunk);
				yield return chunk;
			}
		}
		
		public static partial class Utility
		{
			/// <summary>
			/// Returns the first direct child of the given type whose data has this exact name,
			/// compared ordinally and case-sensitively.
			/// </summary>
			public static Chunk FindChunk(Chunk Parent, Chunk.Types Type, string Name)
			{
				return Parent.Children.Find((Chunk Chunk) =>
				{
					return (Chunk.Type == Type &&
						(Chunk.Data2 is Chunk.INamedData &&
						String.Equals(((Chunk.INamedData)Chunk.Data2).GetName(), Name, StringComparison.Ordinal)));
				});
			}
			public static Chunk FindChunk(Chunk Parent, Chunk.Types Type, uint Index)
			{
				return Parent.Children.Find((Chunk Chunk) =>
				{
					return (Chunk.Type == Type &&
						(Chunk.Data2 is Chunk.IIndexData &&
						((Chunk.IIndexData)Chunk.Data2).GetIndex() == Index));
				});
			}
			public static Chunk FindChunk(Chunk Parent, Chunk.Types Type)
			{
				return Parent.Children.Find((Chunk Chunk) =>
				{
					return (Chunk.Type == Type);
				});
			}
			
			/// <summary>
			/// Lazily yields each direct child of the given type, in child order.
			/// </summary>
			public static IEnumerable<Chunk> FindChunks(Chunk Parent, Chunk.Types Type)
			{
				foreach (var child in Parent.Children)
				{
					if (child.Type == Type) yield return child;
				}
			}
			
			/// <summary>
			/// Matches on the ShaderParamData Param string, compared ordinally.
			/// </summary>
			public static Chunk FindShaderParameterChunk(Chunk Chunk, Chunk.Types Type, string Parameter)
			{
				return Chunk.Children.Find((Chunk Chunk2) =>
				{
					return (Chunk2.Type == Type &&
						(Chunk2.Data2 is Chunk.ShaderParamData &&
						String.Equals(((Chunk.ShaderParamData)Chunk2.Data2).Param, Parameter, StringComparison.Ordinal)));
				});
			}
			
			/// <summary>
			/// Follows the fixed path Scenegraph, OldScenegraphRoot, OldScenegraphBranch,
			/// OldScenegraphTransform below the instance list. It then yields only those children
			/// of the last chunk that are themselves OldScenegraphTransform chunks. Each step needs
			/// the previous chunk to have been found.
			/// </summary>
			public static IEnumerable<Chunk> GetInstanceOldScenegraphTransformChunks(Chunk InstanceListChunk)
			{
				var scenegraphChunk = Pure3D.Utility.FindChunk(InstanceListChunk, Pure3D.Chunk.Types.Scenegraph);
				var oldScenegraphRootChunk = Pure3D.Utility.FindChunk(scenegraphChunk, Pure3D.Chunk.Types.OldScenegraphRoot);
				var oldScenegraphBranchChunk = Pure3D.Utility.FindChunk(oldScenegraphRootChunk, Pure3D.Chunk.Types.OldScenegraphBranch);
				var transformChunk = Pure3D.Utility.FindChunk(oldScenegraphBranchChunk, Pure3D.Chunk.Types.OldScenegraphTransform);
				
				foreach (var xformchunk in transformChunk.Children)
				{
					if (xformchunk.Type == Pure3D.Chunk.Types.OldScenegraphTransform)
						yield return xformchunk;
				}
			}
			
			/// <summary>
			/// Takes the raw bytes from the ImageData child of the texture's Image child and lets
			/// GDI+ detect the image format from them.
			/// </summary>
			static public Image CreateTextureChunkImage(Chunk TextureChunk)
			{
				var imagechunk = FindChunk(TextureChunk, Chunk.Types.Image);
				var imagedata = (Chunk.ImageData)imagechunk.Data2;
				var imagedatachunk = FindChunk(imagechunk, Chunk.Types.ImageData);
				var imagedatadata = (Chunk.ImageDataData)imagedatachunk.Data2;
				return Image.FromStream(new MemoryStream(imagedatadata.ImageData)); // GDI+ keeps reading the stream while the image lives
			}
		}
	}
}
