/*
 * Provides a secondary tool that combines a left-drag distance measurement with a live position
 * readout under the cursor, on top of the base middle-button pan and wheel zoom and rotate. Mouse
 * moves, camera changes and drawing are forwarded to both features. The status text comes from the
 * first feature that returns any.
 */
using System.Windows.Forms;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer
{
	public class PositionMeasureTool:SecondaryTool
	{
		public override string ToString()
		{
			return "Position/Measure";
		}

		private readonly MeasureToolFeature MeasureToolFeature;
		private readonly PositionToolFeature PositionToolFeature;

		public PositionMeasureTool(MainWindow MainWindow):base(MainWindow)
		{
			MeasureToolFeature=new MeasureToolFeature(MainWindow);
			PositionToolFeature=new PositionToolFeature(MainWindow);
		}

		public override void OnActivate()
		{
			base.OnActivate();
		}

		public override bool OnMouseDown(MouseButtons Button)
		{
			if(Button==MouseButtons.Left)
			{
				if(MeasureToolFeature.OnBegin())
				{
					// Capturing fixes the capture viewport in ViewportManager, so later mouse
					// positions stay relative to the viewport where the measurement started until
					// the button is released.
					MainWindow.ViewportManager.CaptureMouse(Button);
					return true;
				}
			}
			return base.OnMouseDown(Button);
		}

		public override void OnMouseMove()
		{
			MeasureToolFeature.OnMouseMove();
			PositionToolFeature.OnMouseMove();
			base.OnMouseMove();
		}

		public override void OnMouseUp(MouseButtons Button)
		{
			if(Button==MouseButtons.Left)
			{
				if(MeasureToolFeature.Begun)
				{
					MeasureToolFeature.OnEnd(false);
				}
			}
			base.OnMouseUp(Button);
		}

		public override void OnCancel()
		{
			base.OnCancel();
			if(!MeasureToolFeature.Begun)
			{
				return;
			}
			MeasureToolFeature.OnEnd(true);
		}

		public override void OnCameraChanged(WorldViewport Viewport)
		{
			base.OnCameraChanged(Viewport);
			MeasureToolFeature.OnCameraChanged(Viewport);
		}

		public override void DrawViewport(WorldViewport Viewport)
		{
			base.DrawViewport(Viewport);
			MeasureToolFeature.Draw(Viewport);
			PositionToolFeature.Draw(Viewport);
		}

		public override void DrawViewportSprite(WorldViewport Viewport)
		{
			base.DrawViewportSprite(Viewport);
			MeasureToolFeature.DrawSprite(Viewport);
			PositionToolFeature.DrawSprite(Viewport);
		}

		public override string GetText(WorldViewport Viewport)
		{
			// Measurement text wins over position text, and the base text is the fallback when
			// both return null.
			string Result=MeasureToolFeature.GetText(Viewport);
			if(Result!=null)
			{
				return Result;
			}

			Result=PositionToolFeature.GetText(Viewport);
			if(Result!=null)
			{
				return Result;
			}
			return base.GetText(Viewport);
		}
	}
}
