/*
 * Round-trips a hand-built Pure3D file through save and load, checking that both the bytes and the
 * decoded fields survive. It then probes single parts of the format: unknown chunk types, the
 * length words in chunk headers, a camera locator read to a fixed length, big-endian data, typed
 * chunk lookup, shader-to-texture references and building an image from a texture chunk. MakeFile
 * is the shared fixture, and several tests depend on the order of its root children, with the
 * Intersection fifth at index 4 and holding one BBox child.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using DalnoZo.Radical;
using SharpDX;
using Xunit;
using static DalnoZo.Radical.Pure3D;
using static DalnoZo.Radical.Pure3D.Chunk;
using static DalnoZo.Radical.Pure3D.Chunk.TheSimpsonsHitAndRun;

namespace MapDataViewer.Tests
{
    public class Pure3DTests
    {
        /// <summary>
        /// The root gets five children in this order: Locator, Locator, AnimationSize, IntChannel,
        /// Intersection. Other tests index into that order, so adding or reordering chunks here
        /// breaks their offsets and indices.
        /// </summary>
        internal static Pure3D.File MakeFile()
        {
            var File = new Pure3D.File();
            var Root = File.RootChunk;

            // A type 5 locator carries its DynaLoadData string in Type5Data, and the round-trip
            // test compares that string byte for byte.
            var Locator = new LocatorData { Name = "zones", Type = 5, Data2 = new LocatorData.Type5Data { DynaLoadData = "l1z1.p3d;l1r1.p3d@" }, Position = new Vector3(1, 2, 3) };
            P3D.Add(Root, Types.Locator, Locator);
            P3D.Add(Root, Types.Locator, new LocatorData { Name = "car", Type = 3, Data2 = new LocatorData.Type3Data { Rotation = 1.5f }, Position = new Vector3(4, 5, 6) });
            P3D.Add(Root, Types.AnimationSize, new AnimationSizeData { Version = 1, PC = 2, PS2 = 3, XBOX = 4, GC = 5 });
            var Channel = new IntChannelData { Version = 0, Param = "FRAM" };
            Channel.Frames.AddRange(new ushort[] { 0, 10 });
            Channel.Values.AddRange(new uint[] { 7, 8 });
            P3D.Add(Root, Types.IntChannel, Channel);
            // The Intersection keeps its returned chunk so that a BBox can be nested under it.
            // This gives the file its only chunk with a child.
            var Intersection = P3D.Add(Root, Types.Intersection, new IntersectionData { Name = "i1", Position = new Vector3(1, 0, 1), Radius = 5, TrafficBehaviour = 1 });
            P3D.Add(Intersection, Types.BBox, new BBoxData { Low = new Vector3(-1), High = new Vector3(1) });
            return File;
        }

        [Fact]
        public void FileSavedAndReadBackSavesToTheSameBytes()
        {
            // Saving, loading and saving again must give identical bytes. Any field that is read
            // but not written back, or written differently, shows up as a mismatch here.
            var Bytes = P3D.Save(MakeFile());
            var Read = P3D.Load(Bytes);

            Assert.Equal(Bytes, P3D.Save(Read));
            // GetLength on the loaded file must equal the real byte count.
            Assert.Equal(Bytes.Length, Read.GetLength());

            var Children = Read.RootChunk.Children;
            Assert.Equal(new[] { Types.Locator, Types.Locator, Types.AnimationSize, Types.IntChannel, Types.Intersection }, Children.Select(c => c.Type).ToArray());
            var Locator = (LocatorData)Children[0].Data2;
            Assert.Equal("l1z1.p3d;l1r1.p3d@", ((LocatorData.Type5Data)Locator.Data2).DynaLoadData);
            Assert.Equal(new Vector3(1, 2, 3), Locator.Position);
            Assert.Equal(1.5f, ((LocatorData.Type3Data)((LocatorData)Children[1].Data2).Data2).Rotation);
            Assert.Equal(4u, ((AnimationSizeData)Children[2].Data2).XBOX);
            var Channel = (IntChannelData)Children[3].Data2;
            Assert.Equal("FRAM", Channel.Param);
            Assert.Equal(new uint[] { 7, 8 }, Channel.Values);
            Assert.Equal(new Vector3(1), ((BBoxData)Children[4].Children[0].Data2).High);
            // ToString gives the chunk's name in quotes followed by its type name in brackets.
            Assert.Equal("\"i1\" (Intersection)", Children[4].ToString());
        }

        [Fact]
        public void UnknownChunkKeepsItsBytesAndUndefinedTypeHasNoName()
        {
            var File = new Pure3D.File();
            // 0x12345678 is not a member of Types, so the chunk is built with UnknownData holding
            // eight raw bytes.
            P3D.Add(File.RootChunk, (Types)0x12345678, new UnknownData { Data = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 } });
            var Bytes = P3D.Save(File);

            var Chunk = P3D.Load(Bytes).RootChunk.Children.Single();
            Assert.IsType<UnknownData>(Chunk.Data2);
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, ((UnknownData)Chunk.Data2).Data);
            Assert.Null(GetTypeName((Types)0x12345678));
            // With no type name available, ToString falls back to "Unknown" followed by the type
            // value in hex, 0x12345678 printing as 12345678.
            Assert.Equal("Unknown 12345678", Chunk.ToString());
            Assert.Equal("Locator", GetTypeName(Types.Locator));
            Assert.IsType<TreeNode2Data>(CreateData(Types.TreeNode2));
            Assert.IsType<CollisionVolumeData>(CreateData(Types.CollisionVolume));
        }

        [Fact]
        public void EveryTypeMakesDataThatWritesWhatItsLengthSays()
        {
            // CreateData must return a data object for every declared chunk type except Root.
            foreach (Types Type in Enum.GetValues(typeof(Types)))
                if (Type != Types.Root)
                    Assert.NotNull(CreateData(Type));

            // Chunk lengths: header 12 bytes + data; the full length adds the children.
            var File = MakeFile();
            var Bytes = P3D.Save(File);
            var Reader = new BinaryReader(new MemoryStream(Bytes));
            // Skips the 12-byte header at the start of the stream, then the first four root
            // children. Their GetLength values cover each whole chunk, which puts the reader at
            // the Intersection's header.
            Reader.BaseStream.Position = 12 + File.RootChunk.Children.Take(4).Sum(c => c.GetLength());
            Assert.Equal((uint)Types.Intersection, Reader.ReadUInt32());
            var Length = Reader.ReadUInt32();
            // The third header word is the full length: the Intersection's own length plus its
            // BBox child, which takes 12 header bytes and 24 bytes for two Vector3s.
            Assert.Equal(Length + 12 + 24, Reader.ReadUInt32());
        }

        [Fact]
        public void CameraLocatorOfNineWordsReadsNoFurther()
        {
            var Stream = new MemoryStream();
            var Writer = new BinaryWriter(Stream);
            // Ten 32-bit words holding 1 to 10, 40 bytes in all.
            for (int i = 0; i < 10; i++)
                Writer.Write(i + 1);

            var Camera = new LocatorData.Type12Data();
            Stream.Position = 0;
            Camera.Read(new BinaryReader(Stream), 9, false);
            // Given a length of 9, the read stops at byte 36, after nine 4-byte words. The ninth
            // word, 9, lands in JumpCut, and Flags2 is left at zero instead of taking anything
            // from the tenth word.
            Assert.Equal(36, Stream.Position);
            Assert.Equal(9u, Camera.JumpCut);
            Assert.Equal((LocatorData.Type12Data.Flags4)0, Camera.Flags2);
        }

        [Fact]
        public void BigEndianDataReads()
        {
            var Stream = new MemoryStream();
            var Writer = new BinaryWriter(Stream);
            new TreeData { NumChildren = 2, Minimum = new Vector3(-1, -2, -3), Maximum = new Vector3(4, 5, 6) }.Write(Writer, true);
            // With the big-endian flag set, NumChildren 2 is written as 0, 0, 0, 2, most
            // significant byte first.
            Assert.Equal(new byte[] { 0, 0, 0, 2 }, Stream.ToArray().Take(4));

            var Tree = new TreeData();
            Stream.Position = 0;
            // Reading with the same flag reverses the byte order again, so the values come back
            // unchanged.
            Tree.Read(new BinaryReader(Stream), Stream.Length, true);
            Assert.Equal(2u, Tree.NumChildren);
            Assert.Equal(new Vector3(4, 5, 6), Tree.Maximum);
        }

        [Fact]
        public void TypedChunkOfAMissingChunkIsNull()
        {
            var Root = P3D.Load(P3D.Save(MakeFile())).RootChunk;
            var Intersection = (Chunk<IntersectionData>)Pure3D.Utility.FindChunk(Root, Types.Intersection);
            // The lookup returns a plain Chunk that converts to the typed view. Index is the
            // chunk's position among the root's children, and both views are the same object.
            Assert.Equal(4, Intersection.Index);
            Assert.Equal(5, Intersection.Data.Radius);
            Assert.Same(Root.Children[4], (Chunk)Intersection);
            // No Tree exists, so the lookup gives null, and converting that null to the typed view
            // stays null.
            Assert.Null((Chunk<TreeData>)Pure3D.Utility.FindChunk(Root, Types.Tree));
        }

        [Fact]
        public void ShaderFindsItsTexture()
        {
            var File = new Pure3D.File();
            var Texture = P3D.Add(File.RootChunk, Types.Texture, new TextureData { Name = "brick" });
            var Shader = P3D.Add(File.RootChunk, Types.Shader, new ShaderData { Name = "wall", PddiShaderName = "simple" });
            P3D.Add(Shader, Types.ShaderTextureParam, new ShaderTextureParamData { Param = "TEX", Value = "brick" });

            // The resolver callback answers only Texture lookups, by name under the root, and
            // returns null for every other resource. So only the shader's texture parameter
            // "brick" can produce a result.
            var Found = References.FindReferencedChunks(Shader, (Resource, Name, From, Field, IgnoreMissing) =>
                Resource == References.Resources.Texture ? Pure3D.Utility.FindChunk(File.RootChunk, Types.Texture, Name) : null).ToList();

            Assert.Equal(new[] { Texture }, Found);
        }

        [Fact]
        public void TextureChunkMakesItsImage()
        {
            // A 3 by 2 PNG gives the image a known size to compare against.
            var Png = new MemoryStream();
            using (var Bitmap = new Bitmap(3, 2))
                Bitmap.Save(Png, ImageFormat.Png);

            // This texture chunk is built without a file. The image and its data are nested under
            // it as Texture, then Image, then ImageData.
            var Texture = new Chunk(Types.Texture, new TextureData { Name = "t" });
            var Image = P3D.Add(Texture, Types.Image, new ImageData { Name = "t", Format = ImageData.Formats.PNG });
            P3D.Add(Image, Types.ImageData, new ImageDataData { ImageData = Png.ToArray() });

            using (var Made = Pure3D.Utility.CreateTextureChunkImage(Texture))
            {
                Assert.Equal(new Size(3, 2), Made.Size);
                // Copying into a new Bitmap checks that the returned image can be used as a source
                // of pixels, not only report a size.
                using (var Copy = new Bitmap(Made))
                    Assert.Equal(3, Copy.Width);
            }
        }
    }
}
