/*
 * Optional capability interfaces that a tool can implement independently of one another. The draw,
 * text and camera callbacks receive the WorldViewport, while the wheel and move callbacks do not.
 */
using SharpDX;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer
{
    public interface IBegunToolFeature
    {
        bool Begun { get; }
    }

    /// <summary>
    /// Inherits Begun, so any beginnable feature also reports its begun state; OnEnd gets a Cancel
    /// flag.
    /// </summary>
    public interface IBeginableToolFeature : IBegunToolFeature
    {
        bool OnBegin();
        void OnEnd(bool Cancel);
    }

    public interface IDrawableToolFeature
    {
        void Draw(WorldViewport Viewport);
        void DrawSprite(WorldViewport Viewport);
    }

    /// <summary>
    /// Also inherits Begun.
    /// </summary>
    public interface ITextToolFeature : IBegunToolFeature
    {
        string GetText(WorldViewport Viewport);
    }

    public interface ICameraChangedToolFeature
    {
        void OnCameraChanged(WorldViewport Viewport);
    }

    public interface IMouseWheelToolFeature
    {
        void OnMouseWheel(int Delta);
    }

    public interface IMouseMoveToolFeature
    {
        void OnMouseMove();
    }
}
