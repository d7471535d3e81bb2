/*
 * Owns one Direct3D 9 device, created on a hidden control with a 1x1 back buffer, and draws into
 * each window through a SwapChain made by CreateSwapChain. A window's swap chain must return true
 * from Process before SetSwapChain targets its back buffer and Present shows it. Renderer.Process
 * handles a lost device: on reset it releases every registered swap chain, and each one rebuilds
 * itself lazily in its next Process. The SwapChains list is the shared state: entries are added on
 * creation and removed by their own Dispose.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SharpDX;
using SharpDX.Direct3D9;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer {
    /// <summary>
    /// The Direct3D 9 device shared by all windows, with the resources that RendererUtility draws with.
    /// </summary>
    public class Renderer : IDisposable {
        /// <summary>
        /// A vertex: a position, a colour and a texture coordinate.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct Vertex {
            /// <summary>
            /// 16 bytes at offset 0, then Colour's 4 bytes at 16 and Texture's 8 bytes at 20, 28
            /// bytes in all; both declarations below use these offsets.
            /// </summary>
            public Vector4 Position;
            public ColorBGRA Colour;
            public Vector2 Texture;
        }

        readonly Direct3D Direct3D;
        /// <summary>
        /// A hidden control that only gives the device a window handle.
        /// </summary>
        readonly Control DeviceControl = new Control();
        readonly List<SwapChain> SwapChains = new List<SwapChain>();

        public readonly Device Device;
        public readonly Sprite Sprite;
        public readonly SharpDX.Direct3D9.Font Font;
        public readonly Texture WhiteTexture;
        public readonly VertexDeclaration VertexDeclaration;
        public readonly VertexDeclaration VertexDeclarationTransformed;

        /// <summary>
        /// The supported multi-sample types other than none.
        /// </summary>
        public readonly List<MultisampleType> MultiSampleTypes = new List<MultisampleType>();

        public Renderer() {
            Direct3D = new Direct3D();

            var PresentParameters = GetDevicePresentParameters();

            try {
                // Hardware vertex processing is tried first, with software vertex processing as
                // the fallback. FpuPreserve stops Direct3D from lowering the FPU precision that
                // .NET code relies on.
                Device = new Device(Direct3D, 0, DeviceType.Hardware, DeviceControl.Handle, CreateFlags.HardwareVertexProcessing | CreateFlags.FpuPreserve, PresentParameters);
            } catch (SharpDXException) {
                Device = new Device(Direct3D, 0, DeviceType.Hardware, DeviceControl.Handle, CreateFlags.SoftwareVertexProcessing | CreateFlags.FpuPreserve, PresentParameters);
            }

            // Enum values from TwoSamples to SixteenSamples, so None and NonMaskable are never
            // listed; only types the adapter supports in a window with this back-buffer format are
            // kept.
            for (var Type = MultisampleType.TwoSamples; Type <= MultisampleType.SixteenSamples; Type++)
                if (Direct3D.CheckDeviceMultisampleType(0, DeviceType.Hardware, Format.X8R8G8B8, true, Type))
                    MultiSampleTypes.Add(Type);

            Sprite = new Sprite(Device);
            Font = new SharpDX.Direct3D9.Font(Device, new FontDescription() { Height = 14, FaceName = "Tahoma", Weight = FontWeight.Normal, Quality = FontQuality.ClearType });

            // Managed pool, so this texture survives a device reset and is not rebuilt in Process.
            WhiteTexture = new Texture(Device, 1, 1, 1, Usage.None, Format.A8R8G8B8, Pool.Managed);
            var Rectangle = WhiteTexture.LockRectangle(0, LockFlags.None);
            // Writing -1 sets all four bytes to 0xFF: alpha 255 and full red, green and blue, i.e.
            // opaque white.
            Marshal.WriteInt32(Rectangle.DataPointer, -1);
            WhiteTexture.UnlockRectangle(0);

            // Reads only the first 12 bytes of Position as a 3D point, leaving the fourth float
            // unused.
            VertexDeclaration = new VertexDeclaration(Device, new[] {
                new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
                new VertexElement(0, 16, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),
                new VertexElement(0, 20, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 0),
                VertexElement.VertexDeclarationEnd
            });

            // Reads all four floats of Position as an already transformed screen position,
            // bypassing the transforms.
            VertexDeclarationTransformed = new VertexDeclaration(Device, new[] {
                new VertexElement(0, 0, DeclarationType.Float4, DeclarationMethod.Default, DeclarationUsage.PositionTransformed, 0),
                new VertexElement(0, 16, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),
                new VertexElement(0, 20, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 0),
                VertexElement.VertexDeclarationEnd
            });

            SetRenderStates();
        }

        /// <summary>
        /// The device renders to swap chains: its own back buffer is 1x1.
        /// </summary>
        PresentParameters GetDevicePresentParameters() {
            return new PresentParameters() {
                BackBufferWidth = 1,
                BackBufferHeight = 1,
                BackBufferFormat = Format.X8R8G8B8,
                SwapEffect = SwapEffect.Discard,
                DeviceWindowHandle = DeviceControl.Handle,
                Windowed = true,
                PresentationInterval = PresentInterval.Immediate
            };
        }

        /// <summary>
        /// Lighting off so vertex colours are used directly, no culling, no depth test, and
        /// blending of source times alpha plus destination times one minus alpha. A reset restores
        /// default states, so Process calls this again afterwards.
        /// </summary>
        void SetRenderStates() {
            Device.SetRenderState(RenderState.Lighting, false);
            Device.SetRenderState(RenderState.CullMode, (int)Cull.None);
            Device.SetRenderState(RenderState.ZEnable, false);
            Device.SetRenderState(RenderState.AlphaBlendEnable, true);
            Device.SetRenderState(RenderState.SourceBlend, (int)Blend.SourceAlpha);
            Device.SetRenderState(RenderState.DestinationBlend, (int)Blend.InverseSourceAlpha);
        }

        /// <summary>
        /// Creates a swap chain presenting to a control.
        /// </summary>
        public SwapChain CreateSwapChain(Control Control) {
            var SwapChain = new SwapChain(this, Control);
            SwapChains.Add(SwapChain);
            return SwapChain;
        }

        /// <summary>
        /// Renders to a swap chain's back buffer.
        /// </summary>
        public void SetSwapChain(SwapChain SwapChain) {
            // Needs a back buffer, which exists only after the swap chain's Process has returned
            // true.
            Device.SetRenderTarget(0, SwapChain.BackBuffer);
        }

        /// <summary>
        /// Checks the device, resetting it when it can be; returns false while it is lost.
        /// </summary>
        public bool Process() {
            var Result = Device.TestCooperativeLevel();

            // While the device is lost nothing can be drawn; the caller should skip the frame and
            // try again later.
            if (Result == ResultCode.DeviceLost)
                return false;

            if (Result == ResultCode.DeviceNotReset) {
                // Resources in the default pool must be freed before Reset succeeds; each swap
                // chain recreates itself in its next Process because its chain is then null.
                foreach (var SwapChain in SwapChains)
                    SwapChain.Release();
                Sprite.OnLostDevice();
                Font.OnLostDevice();

                // The device's own 1x1 parameters are reused, since all drawing goes to swap
                // chains.
                Device.Reset(GetDevicePresentParameters());

                Sprite.OnResetDevice();
                Font.OnResetDevice();
                SetRenderStates();
            }

            return true;
        }

        /// <summary>
        /// Resources go before the device, and the device before Direct3D and its control; swap
        /// chains are not disposed here.
        /// </summary>
        public void Dispose() {
            VertexDeclarationTransformed.Dispose();
            VertexDeclaration.Dispose();
            WhiteTexture.Dispose();
            Font.Dispose();
            Sprite.Dispose();
            Device.Dispose();
            Direct3D.Dispose();
            DeviceControl.Dispose();
        }

        /// <summary>
        /// A swap chain presenting to a control, kept the size of the control.
        /// </summary>
        public class SwapChain : IDisposable {
            readonly Renderer Renderer;
            readonly Control Control;
            /// <summary>
            /// Size and SwapChainMultiSampleType record what this chain was built with, so Process
            /// can spot changes.
            /// </summary>
            SharpDX.Direct3D9.SwapChain SwapChain2;
            System.Drawing.Size Size;
            MultisampleType SwapChainMultiSampleType;

            internal Surface BackBuffer { get; private set; }

            /// <summary>
            /// The multi-sample type, applied by the next Process.
            /// </summary>
            public MultisampleType MultiSampleType { get; set; } = MultisampleType.None;

            internal SwapChain(Renderer Renderer, Control Control) {
                this.Renderer = Renderer;
                this.Control = Control;
            }

            internal void Release() {
                BackBuffer?.Dispose();
                BackBuffer = null;
                SwapChain2?.Dispose();
                SwapChain2 = null;
            }

            /// <summary>
            /// Makes the swap chain match the control's size and the multi-sample type; returns false when the control has no area.
            /// </summary>
            public bool Process() {
                var ClientSize = Control.ClientSize;

                // For example a minimised window: the existing chain is kept and the caller should
                // skip drawing.
                if (ClientSize.Width < 1 || ClientSize.Height < 1)
                    return false;

                // Rebuilt on first use, after a device reset, after a resize, or after
                // MultiSampleType changes.
                if (SwapChain2 == null || ClientSize != Size || MultiSampleType != SwapChainMultiSampleType) {
                    Release();

                    SwapChain2 = new SharpDX.Direct3D9.SwapChain(Renderer.Device, new PresentParameters() {
                        BackBufferWidth = ClientSize.Width,
                        BackBufferHeight = ClientSize.Height,
                        BackBufferCount = 1,
                        BackBufferFormat = Format.X8R8G8B8,
                        MultiSampleType = MultiSampleType,
                        SwapEffect = MultiSampleType == MultisampleType.None ? SwapEffect.Copy : SwapEffect.Discard,
                        DeviceWindowHandle = Control.Handle,
                        Windowed = true,
                        PresentationInterval = PresentInterval.Immediate
                    });

                    BackBuffer = SwapChain2.GetBackBuffer(0);
                    Size = ClientSize;
                    SwapChainMultiSampleType = MultiSampleType;
                }

                return true;
            }

            /// <summary>
            /// Presents a region of the back buffer (all of it when multi-sampled).
            /// </summary>
            public void Present(Rectangle Rectangle) {
                // Source and destination rectangles are only allowed with the Copy swap effect, so
                // a multi-sampled chain presents the whole buffer. A 10x10 rectangle at (5,5)
                // copies just that region to the same place.
                if (SwapChainMultiSampleType == MultisampleType.None)
                    SwapChain2.Present(SharpDX.Direct3D9.Present.None, Rectangle, Rectangle);
                else
                    SwapChain2.Present(SharpDX.Direct3D9.Present.None);
            }

            public void Dispose() {
                // Leaving the list first keeps a later device reset from touching this chain.
                Renderer.SwapChains.Remove(this);
                Release();
            }
        }
    }
}
