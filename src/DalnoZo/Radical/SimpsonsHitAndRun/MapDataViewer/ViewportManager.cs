/*
 * Keeps the set of viewports drawn in the render panel and routes the mouse to them. Added
 * viewports go into an all-viewports list, input viewports into a hit-test list and world
 * viewports into the main window's list, while docked ones are sized to the panel and resized with
 * it. Mouse moves pick the topmost input viewport under the cursor. Once a button is captured, the
 * viewport where capture began keeps receiving positions until every captured button is released.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer
{
	public class ViewportManager:DebugInfoViewport.IProvider
	{
		private readonly MainWindow MainWindow;

		private readonly List<Viewport> ActiveViewports=new List<Viewport>();
		private readonly List<InputViewport> ActiveInputViewports=new List<InputViewport>();
		private readonly List<Viewport> DockedViewports=new List<Viewport>();
		public InputViewport CursorViewport{get;private set;}

		private readonly HashSet<MouseButtons> MouseButtonsCaptured=new HashSet<MouseButtons>();

		public ViewportManager(MainWindow MainWindow)
		{
			this.MainWindow=MainWindow;
		}

		public void Add(Viewport Viewport,bool Docked)
		{
			ActiveViewports.Add(Viewport);
			InputViewport InputViewport=Viewport as InputViewport;
			if(InputViewport!=null)
			{
				ActiveInputViewports.Add(InputViewport);
			}
			WorldViewport WorldViewport=Viewport as WorldViewport;
			if(WorldViewport!=null)
			{
				MainWindow.ActiveWorldViewports.Add(WorldViewport);
			}
			if(Docked)
			{
				DockedViewports.Add(Viewport);
				Viewport.Rectangle=new Rectangle(Point.Empty,MainWindow.renderPanel1.Size);
			}
			Viewport.UpdateSize();
		}

		public void Remove(Viewport Viewport)
		{
			ActiveViewports.Remove(Viewport);
			InputViewport InputViewport=Viewport as InputViewport;
			if(InputViewport!=null)
			{
				ActiveInputViewports.Remove(InputViewport);
			}
			WorldViewport WorldViewport=Viewport as WorldViewport;
			if(WorldViewport!=null)
			{
				MainWindow.ActiveWorldViewports.Remove(WorldViewport);
			}
			DockedViewports.Remove(Viewport);
		}

		public void Clear()
		{
			ActiveViewports.Clear();
			ActiveInputViewports.Clear();
			MainWindow.ActiveWorldViewports.Clear();
			DockedViewports.Clear();
		}

		public void Draw()
		{
			foreach(Viewport CurrentViewport in ActiveViewports)
			{
				CurrentViewport.Draw();
			}
		}

		private InputViewport GetInputViewportAt(Point? Position,out Point ViewportPosition)
		{
			// The search runs from the last added viewport backwards, so the most recently added
			// one that contains the point wins. Draw paints in add order, so that is also the
			// viewport drawn last.
			for(int I=ActiveInputViewports.Count;I>0;)
			{
				I--;
				InputViewport Viewport=ActiveInputViewports[I];
				Point? PointResult=Viewport.PointFromWindow(Position,true);
				if(PointResult.HasValue)
				{
					ViewportPosition=PointResult.Value;
					return Viewport;
				}
			}

			ViewportPosition=Point.Empty;
			return null;
		}

		public InputViewport CaptureViewport{get;private set;}

		private void OnMouseButtonsCapturedChanged()
		{
			MainWindow.InvalidateDebugInfo();
		}

		public void CancelCaptureViewport()
		{
			// Unlike ReleaseMouse, this drops all captured buttons at once and then tells the
			// active tool to cancel its operation.
			CaptureViewport=null;
			MouseButtonsCaptured.Clear();
			OnMouseButtonsCapturedChanged();
			MainWindow.ActiveTool?.OnCancel();
		}

		public void CaptureMouse(MouseButtons Button)
		{
			// Buttons are counted as a set, so only the first captured button turns on panel
			// capture and fixes CaptureViewport. Pressing left then middle captures on left and
			// only records middle.
			if(MouseButtonsCaptured.Contains(Button))
			{
				return;
			}
			MouseButtonsCaptured.Add(Button);
			OnMouseButtonsCapturedChanged();

			if(MouseButtonsCaptured.Count!=1)
			{
				return;
			}
			MainWindow.renderPanel1.Capture=true;
			CaptureViewport=CursorViewport;
		}

		public Point? CursorPosition{get;private set;}

		public void OnMouseMove(Point Position)
		{
			CursorPosition=Position;
			
			Point ViewportPosition=Point.Empty;
			// While captured, the position is taken relative to the capture viewport and
			// CursorViewport is left unchanged, so a drag stays with the viewport it started in.
			if(CaptureViewport!=null)
			{
				ViewportPosition=CaptureViewport.PointFromWindow(CursorPosition,false).Value;
			}
			else
			{
				CursorViewport=GetInputViewportAt(CursorPosition,out ViewportPosition);
			}
			if(CursorViewport!=null)
			{
				CursorViewport.CursorPosition=ViewportPosition;
			}
		}

		public void ReleaseMouse(MouseButtons Button)
		{
			if(!MouseButtonsCaptured.Contains(Button))
			{
				return;
			}
			MouseButtonsCaptured.Remove(Button);
			OnMouseButtonsCapturedChanged();

			// Capture ends only when the last button is released; releasing left while middle is
			// still held keeps it.
			if(MouseButtonsCaptured.Count!=0)
			{
				return;
			}
			MainWindow.renderPanel1.Capture=false;
			CaptureViewport=null;
		}

		public void OnResize(Size Size)
		{
			foreach(Viewport CurrentViewport in DockedViewports)
			{
				CurrentViewport.Rectangle=new Rectangle(Point.Empty,Size);
				CurrentViewport.UpdateSize();
			}
		}

		public void OnMouseLeave()
		{
			CursorPosition=null;
			if(CursorViewport!=null)
			{
				CursorViewport.CursorPosition=null;
				CursorViewport=null;
			}
		}

		public void AppendDebugInfo(StringBuilder StringBuilder)
		{
			StringBuilder.Append("Captured mouse buttons: ");
			bool First=true;
			// Produces, for example, Captured mouse buttons: Left, Middle. When no button is
			// captured, nothing follows the colon.
			foreach(MouseButtons Button in MouseButtonsCaptured)
			{
				if(First)
				{
					First=false;
				}
				else
				{
					StringBuilder.Append(", ");
				}
				StringBuilder.Append(Button.ToString());
			}
			StringBuilder.AppendLine();
		}
	}
}
