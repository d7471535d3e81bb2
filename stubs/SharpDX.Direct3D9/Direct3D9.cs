// Stand-in for SharpDX.Direct3D9: Direct3D 9 is a renderer and device that this machine does not have, so nothing is drawn.
// It keeps only the state the viewer's code needs to run: surfaces and textures own their pixels (X8R8G8B8, bytes B,G,R,X),
// Clear fills the render target, vertex buffers lock to their own bytes and fonts measure text from its length.
using System;
using System.Runtime.InteropServices;
using SharpDX.Mathematics.Interop;

namespace SharpDX.Direct3D9
{
    public static class ResultCode
    {
        public static readonly ResultDescriptor DeviceLost = new ResultDescriptor(unchecked((int)0x88760868), "SharpDX.Direct3D9", "D3DERR_DEVICELOST", "DeviceLost");
        public static readonly ResultDescriptor DeviceNotReset = new ResultDescriptor(unchecked((int)0x88760869), "SharpDX.Direct3D9", "D3DERR_DEVICENOTRESET", "DeviceNotReset");
    }

    public class Direct3D : IDisposable
    {
        /// <summary>
        /// This stub always answers true. The real call reports whether the adapter supports the
        /// multisample type.
        /// </summary>
        public bool CheckDeviceMultisampleType(int Adapter, DeviceType DeviceType, Format SurfaceFormat, bool Windowed, MultisampleType MultisampleType) => true;
        public void Dispose() { }
    }

    public struct PresentParameters
    {
        public int BackBufferWidth, BackBufferHeight, BackBufferCount, MultiSampleQuality;
        public Format BackBufferFormat;
        public MultisampleType MultiSampleType;
        public SwapEffect SwapEffect;
        public IntPtr DeviceWindowHandle;
        public RawBool Windowed;
        public PresentInterval PresentationInterval;
    }

    public struct SurfaceDescription
    {
        public int Width, Height;
    }

    public struct VertexElement
    {
        public static readonly VertexElement VertexDeclarationEnd = new VertexElement(255, 0, DeclarationType.Unused, DeclarationMethod.Default, DeclarationUsage.Position, 0);
        public short Stream, Offset;
        public DeclarationType Type;
        public DeclarationMethod Method;
        public DeclarationUsage Usage;
        public byte UsageIndex;

        public VertexElement(short Stream, short Offset, DeclarationType Type, DeclarationMethod Method, DeclarationUsage Usage, byte UsageIndex)
        {
            this.Stream = Stream; this.Offset = Offset; this.Type = Type; this.Method = Method; this.Usage = Usage; this.UsageIndex = UsageIndex;
        }
    }

    public struct FontDescription
    {
        public int Height;
        public string FaceName;
        public FontWeight Weight;
        public FontQuality Quality;
    }

    /// <summary>Bytes owned by a resource, zeroed and pinned while it lives.</summary>
    public abstract class Resource : IDisposable
    {
        GCHandle Handle;
        protected IntPtr Bytes;
        protected int ByteCount;

        protected Resource(int ByteCount)
        {
            this.ByteCount = ByteCount;
            Handle = GCHandle.Alloc(new byte[Math.Max(ByteCount, 1)], GCHandleType.Pinned);
            Bytes = Handle.AddrOfPinnedObject();
        }

        public void Dispose()
        {
            if (Handle.IsAllocated)
                Handle.Free();
            Bytes = IntPtr.Zero;
        }
    }

    public class Surface : Resource
    {
        public SurfaceDescription Description { get; }

        internal Surface(int Width, int Height) : base(Width * Height * 4)
        {
            Description = new SurfaceDescription { Width = Width, Height = Height };
        }

        public static Surface CreateRenderTarget(Device Device, int Width, int Height, Format Format, MultisampleType MultisampleType, int MultisampleQuality, bool Lockable) => new Surface(Width, Height);

        public DataRectangle LockRectangle(LockFlags Flags) => new DataRectangle(Bytes, Description.Width * 4);
        public void UnlockRectangle() { }

        internal void Fill(RawRectangle Area, RawColorBGRA Colour)
        {
            var Pixel = Colour.B | Colour.G << 8 | Colour.R << 16 | Colour.A << 24;
            unsafe
            {
                var Pixels = (int*)Bytes;
                for (var y = Math.Max(Area.Top, 0); y < Math.Min(Area.Bottom, Description.Height); y++)
                    for (var x = Math.Max(Area.Left, 0); x < Math.Min(Area.Right, Description.Width); x++)
                        Pixels[y * Description.Width + x] = Pixel;
            }
        }
    }

    public class BaseTexture : Resource
    {
        protected BaseTexture(int ByteCount) : base(ByteCount) { }
    }

    public class Texture : BaseTexture
    {
        readonly int Width;

        public Texture(Device Device, int Width, int Height, int LevelCount, Usage Usage, Format Format, Pool Pool) : base(Width * Height * 4)
        {
            this.Width = Width;
        }

        /// <summary>
        /// Level is ignored and every level locks the same single image, whereas a real mipmapped
        /// texture has a separate surface per level.
        /// </summary>
        public DataRectangle LockRectangle(int Level, LockFlags Flags) => new DataRectangle(Bytes, Width * 4);
        public void UnlockRectangle(int Level) { }
    }

    public class VertexBuffer : Resource
    {
        public VertexBuffer(Device Device, int SizeInBytes, Usage Usage, VertexFormat Format, Pool Pool) : base(SizeInBytes) { }

        public DataStream Lock(int OffsetToLock, int SizeToLock, LockFlags Flags) =>
            new DataStream(Bytes + OffsetToLock, SizeToLock == 0 ? ByteCount - OffsetToLock : SizeToLock, true, true);

        public void Unlock() { }
    }

    public class VertexDeclaration : IDisposable
    {
        public readonly VertexElement[] Elements;

        public VertexDeclaration(Device Device, VertexElement[] Elements)
        {
            this.Elements = Elements;
        }

        public void Dispose() { }
    }

    public class SwapChain : IDisposable
    {
        readonly Surface BackBuffer;

        public SwapChain(Device Device, PresentParameters PresentParameters)
        {
            BackBuffer = new Surface(Math.Max(PresentParameters.BackBufferWidth, 1), Math.Max(PresentParameters.BackBufferHeight, 1));
        }

        /// <summary>
        /// Every index returns the same surface. Present draws nothing here, unlike SharpDX, which
        /// shows the back buffer in the window.
        /// </summary>
        public Surface GetBackBuffer(int Index) => BackBuffer;
        public void Present(Present Flags) { }
        public void Present(Present Flags, RawRectangle SourceRectangle, RawRectangle DestinationRectangle) { }
        public void Dispose() => BackBuffer.Dispose();
    }

    public class Device : IDisposable
    {
        Surface RenderTarget;

        public Device(Direct3D Direct3D, int Adapter, DeviceType DeviceType, IntPtr ControlHandle, CreateFlags CreateFlags, params PresentParameters[] PresentParameters)
        {
            SetRenderTarget(0, new Surface(Math.Max(PresentParameters[0].BackBufferWidth, 1), Math.Max(PresentParameters[0].BackBufferHeight, 1)));
        }

        public RawViewport Viewport { get; set; }
        public VertexDeclaration VertexDeclaration { get; set; }

        /// <summary>
        /// This stub always returns Ok, so DeviceLost and DeviceNotReset never occur. Reset ignores
        /// its parameters and keeps the render target's size, while a real reset resizes the back
        /// buffers.
        /// </summary>
        public Result TestCooperativeLevel() => Result.Ok;
        public void Reset(params PresentParameters[] PresentParameters) { }

        public void SetRenderTarget(int Index, Surface Target)
        {
            RenderTarget = Target;
            Viewport = new RawViewport { Width = Target.Description.Width, Height = Target.Description.Height, MaxDepth = 1 };
        }

        /// <summary>
        /// Only the target is filled. Z and Stencil are ignored, whereas Direct3D also clears the
        /// depth and stencil buffers when those flags are set.
        /// </summary>
        public void Clear(ClearFlags Flags, RawColorBGRA Colour, float Z, int Stencil)
        {
            if ((Flags & ClearFlags.Target) != 0)
                RenderTarget.Fill(new RawRectangle(Viewport.X, Viewport.Y, Viewport.X + Viewport.Width, Viewport.Y + Viewport.Height), Colour);
        }

        /// <summary>
        /// This copies the overlapping top-left pixels without scaling and ignores Filter. The real
        /// call stretches the source to fit the destination.
        /// </summary>
        public void StretchRectangle(Surface Source, Surface Destination, TextureFilter Filter)
        {
            var Read = Source.LockRectangle(LockFlags.ReadOnly);
            var Write = Destination.LockRectangle(LockFlags.None);
            var Width = Math.Min(Source.Description.Width, Destination.Description.Width);
            for (var y = 0; y < Math.Min(Source.Description.Height, Destination.Description.Height); y++)
                for (var x = 0; x < Width; x++)
                    Marshal.WriteInt32(Write.DataPointer, y * Write.Pitch + x * 4, Marshal.ReadInt32(Read.DataPointer, y * Read.Pitch + x * 4));
        }

        public void BeginScene() { }
        public void EndScene() { }
        public void SetTexture(int Sampler, BaseTexture Texture) { }
        public void DrawUserPrimitives<T>(PrimitiveType PrimitiveType, int PrimitiveCount, T[] Data) where T : struct { }
        public void SetStreamSource(int Stream, VertexBuffer Buffer, int Offset, int Stride) { }
        public void DrawPrimitives(PrimitiveType PrimitiveType, int StartVertex, int PrimitiveCount) { }
        public void SetRenderState(RenderState State, bool Value) { }
        public void SetRenderState(RenderState State, int Value) { }
        public void SetTransform(TransformState State, RawMatrix Matrix) { }
        public void Dispose() => RenderTarget?.Dispose();
    }

    public class Sprite : IDisposable
    {
        public Sprite(Device Device) { }

        public RawMatrix Transform { get; set; }

        public void Begin(SpriteFlags Flags) { }
        public void End() { }
        public void Draw(Texture Texture, RawColorBGRA Colour, RawRectangle? SourceRectangle = null, RawVector3? Center = null, RawVector3? Position = null) { }
        public void OnLostDevice() { }
        public void OnResetDevice() { }
        public void Dispose() { }
    }

    public class Font : IDisposable
    {
        readonly int Height;

        public Font(Device Device, FontDescription Description)
        {
            Height = Description.Height;
        }

        /// <summary>Each character is taken as half the font's height wide.</summary>
        public RawRectangle MeasureText(Sprite Sprite, string Text, RawRectangle Rectangle, FontDrawFlags Flags)
        {
            var Lines = Text.Split('\n');
            var Width = 0;
            foreach (var Line in Lines)
                Width = Math.Max(Width, Line.TrimEnd('\r').Length * Height / 2);
            var TextHeight = Lines.Length * Height;

            var X = (Flags & FontDrawFlags.Center) != 0 ? (Rectangle.Left + Rectangle.Right - Width) / 2 : (Flags & FontDrawFlags.Right) != 0 ? Rectangle.Right - Width : Rectangle.Left;
            var Y = (Flags & FontDrawFlags.VerticalCenter) != 0 ? (Rectangle.Top + Rectangle.Bottom - TextHeight) / 2 : Rectangle.Top;

            return new RawRectangle(X, Y, X + Width, Y + TextHeight);
        }

        /// <summary>
        /// Nothing is drawn. Only the height from MeasureText is returned.
        /// </summary>
        public int DrawText(Sprite Sprite, string Text, RawRectangle Rectangle, FontDrawFlags Flags, RawColorBGRA Colour)
        {
            var Measured = MeasureText(Sprite, Text, Rectangle, Flags);
            return Measured.Bottom - Measured.Top;
        }

        public void OnLostDevice() { }
        public void OnResetDevice() { }
        public void Dispose() { }
    }
}
