// Stand-in for SharpDX.Direct3D9 (Direct3D 9 is not on this machine): the enum values the viewer uses, with Direct3D 9's numbers.
using System;

namespace SharpDX.Direct3D9
{
    /// <summary>
    /// SharpDX also has NonMaskable = 1 in this enum, which the stub leaves out; the named sample
    /// counts still carry Direct3D 9's numbers, with TwoSamples at 2.
    /// </summary>
    public enum PrimitiveType { PointList = 1, LineList = 2, TriangleList = 4 }
    [Flags] public enum FontDrawFlags { Left = 0, Center = 1, Right = 2, VerticalCenter = 4, NoClip = 256 }
    [Flags] public enum SpriteFlags { None = 0, AlphaBlend = 16 }
    [Flags] public enum ClearFlags { Target = 1 }
    public enum MultisampleType { None = 0, TwoSamples = 2, ThreeSamples, FourSamples, FiveSamples, SixSamples, SevenSamples, EightSamples, NineSamples, TenSamples, ElevenSamples, TwelveSamples, ThirteenSamples, FourteenSamples, FifteenSamples, SixteenSamples }
    public enum Format { A8R8G8B8 = 21, X8R8G8B8 = 22 }
    [Flags] public enum Usage { None = 0 }
    [Flags] public enum VertexFormat { Texture0 = 0 }
    public enum Pool { Managed = 1 }
    [Flags] public enum LockFlags { None = 0, Discard = 8192, ReadOnly = 16 }
    public enum TextureFilter { None = 0 }
    public enum DeviceType { Hardware = 1 }
    [Flags] public enum CreateFlags { SoftwareVertexProcessing = 32, HardwareVertexProcessing = 64, FpuPreserve = 2 }
    public enum SwapEffect { Discard = 1, Copy = 3 }
    [Flags] public enum PresentInterval { Immediate = unchecked((int)0x80000000) }
    [Flags] public enum Present { None = 0 }
    public enum RenderState { ZEnable = 7, CullMode = 22, Lighting = 137, AlphaBlendEnable = 27, SourceBlend = 19, DestinationBlend = 20 }
    public enum TransformState { View = 2, Projection = 3, World = 256 }
    public enum Cull { None = 1 }
    public enum Blend { SourceAlpha = 5, InverseSourceAlpha = 6 }
    public enum DeclarationType : byte { Float2 = 1, Float3 = 2, Float4 = 3, Color = 4, Unused = 17 }
    public enum DeclarationMethod : byte { Default = 0 }
    public enum DeclarationUsage : byte { Position = 0, TextureCoordinate = 5, PositionTransformed = 9, Color = 10 }
    public enum FontWeight { Normal = 400 }
    public enum FontQuality : byte { ClearType = 5 }
}
