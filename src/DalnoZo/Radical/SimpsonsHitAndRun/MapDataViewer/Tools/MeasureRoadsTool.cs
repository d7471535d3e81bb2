/*
 * Provides a secondary tool for measuring road length along a found path. A left-button drag
 * drives a path-finding feature, and a road-length feature built on that same path-finding
 * instance draws the result and supplies the status text. The base class supplies middle-button
 * panning, wheel zoom and rotate, and pan cancelling, and each override here calls into it so both
 * behaviours run together. On activation the tool records the checked state of the view menu
 * toggles and forces a road-focused set of layers on or off. Deactivation writes the recorded
 * states back and drops the path, so the two calls must pair up.
 */
using System.Windows.Forms;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer
{
	public class MeasureRoadsTool:SecondaryTool
	{
		public override string ToString()
		{
			return "Measure Roads";
		}

		/// <summary>
		/// Snapshot of menu check states taken in OnActivate. Each index stands for one specific
		/// menu item, and OnDeactivate reads back by the same index, so both lists must keep the
		/// same order when items are added or moved.
		/// </summary>
		private readonly bool[] OldItemsChecked=new bool[20];

		private readonly PathFindingToolFeature PathFindingToolFeature;
		private readonly RoadsLengthToolFeature RoadsLengthToolFeature;

		public MeasureRoadsTool(MainWindow MainWindow):base(MainWindow)
		{
			PathFindingToolFeature=new PathFindingToolFeature(MainWindow,false,true,true,true);
			// The road-length feature is given this same path-finding instance, so it measures
			// whatever path the left-button drag produces.
			RoadsLengthToolFeature=new RoadsLengthToolFeature(MainWindow,PathFindingToolFeature);
		}

		public override void OnActivate()
		{
			base.OnActivate();
			// The snapshot must be taken before the forced values below are written. Otherwise it
			// would hold those forced values, and deactivation could not restore the user's
			// choices.
			OldItemsChecked[0]=MainWindow.drawBoundsToolStripMenuItem.Checked;
			OldItemsChecked[1]=MainWindow.drawNodesToolStripMenuItem.Checked;
			OldItemsChecked[2]=MainWindow.showNodeIndicesToolStripMenuItem.Checked;
			OldItemsChecked[3]=MainWindow.drawToolStripMenuItem.Checked;
			OldItemsChecked[4]=MainWindow.showChunkIndicesToolStripMenuItem.Checked;
			OldItemsChecked[5]=MainWindow.drawToolStripMenuItem7.Checked;
			OldItemsChecked[6]=MainWindow.drawBoundsToolStripMenuItem1.Checked;
			OldItemsChecked[7]=MainWindow.showChunkIndicesToolStripMenuItem1.Checked;
			OldItemsChecked[8]=MainWindow.drawToolStripMenuItem1.Checked;
			OldItemsChecked[9]=MainWindow.showNamesToolStripMenuItem.Checked;
			OldItemsChecked[10]=MainWindow.drawToolStripMenuItem2.Checked;
			OldItemsChecked[11]=MainWindow.showNamesToolStripMenuItem1.Checked;
			OldItemsChecked[12]=MainWindow.drawToolStripMenuItem3.Checked;
			OldItemsChecked[13]=MainWindow.showNamesAndPointIndicesToolStripMenuItem.Checked;
			OldItemsChecked[14]=MainWindow.drawToolStripMenuItem4.Checked;
			OldItemsChecked[15]=MainWindow.showNamesToolStripMenuItem2.Checked;
			OldItemsChecked[16]=MainWindow.drawToolStripMenuItem5.Checked;
			OldItemsChecked[17]=MainWindow.showNamesToolStripMenuItem3.Checked;
			OldItemsChecked[18]=MainWindow.drawToolStripMenuItem6.Checked;
			OldItemsChecked[19]=MainWindow.showNamesToolStripMenuItem4.Checked;

			// Forces the layer set used while measuring: the toggles saved at indices 8 to 11 are
			// turned on and the other items listed here are turned off.
			MainWindow.drawNodesToolStripMenuItem.Checked=false;
			MainWindow.showNodeIndicesToolStripMenuItem.Checked=false;
			MainWindow.drawToolStripMenuItem.Checked=false;
			MainWindow.showChunkIndicesToolStripMenuItem.Checked=false;
			MainWindow.drawToolStripMenuItem7.Checked=false;
			MainWindow.drawBoundsToolStripMenuItem1.Checked=false;
			MainWindow.showChunkIndicesToolStripMenuItem1.Checked=false;
			MainWindow.drawToolStripMenuItem1.Checked=true;
			MainWindow.showNamesToolStripMenuItem.Checked=true;
			MainWindow.drawToolStripMenuItem2.Checked=true;
			MainWindow.showNamesToolStripMenuItem1.Checked=true;
			MainWindow.drawToolStripMenuItem3.Checked=false;
			MainWindow.showNamesAndPointIndicesToolStripMenuItem.Checked=false;
			MainWindow.drawToolStripMenuItem4.Checked=false;
			MainWindow.showNamesToolStripMenuItem2.Checked=false;
			MainWindow.drawToolStripMenuItem5.Checked=false;
			MainWindow.showNamesToolStripMenuItem3.Checked=false;
			MainWindow.drawToolStripMenuItem6.Checked=false;
			MainWindow.showNamesToolStripMenuItem4.Checked=false;
		}

		public override void OnDeactivate()
		{
			base.OnDeactivate();
			MainWindow.drawNodesToolStripMenuItem.Checked=OldItemsChecked[1];
			MainWindow.showNodeIndicesToolStripMenuItem.Checked=OldItemsChecked[2];
			MainWindow.drawToolStripMenuItem.Checked=OldItemsChecked[3];
			MainWindow.showChunkIndicesToolStripMenuItem.Checked=OldItemsChecked[4];
			MainWindow.drawToolStripMenuItem7.Checked=OldItemsChecked[5];
			MainWindow.drawBoundsToolStripMenuItem1.Checked=OldItemsChecked[6];
			MainWindow.showChunkIndicesToolStripMenuItem1.Checked=OldItemsChecked[7];
			MainWindow.drawToolStripMenuItem1.Checked=OldItemsChecked[8];
			MainWindow.showNamesToolStripMenuItem.Checked=OldItemsChecked[9];
			MainWindow.drawToolStripMenuItem2.Checked=OldItemsChecked[10];
			MainWindow.showNamesToolStripMenuItem1.Checked=OldItemsChecked[11];
			MainWindow.drawToolStripMenuItem3.Checked=OldItemsChecked[12];
			MainWindow.showNamesAndPointIndicesToolStripMenuItem.Checked=OldItemsChecked[13];
			MainWindow.drawToolStripMenuItem4.Checked=OldItemsChecked[14];
			MainWindow.showNamesToolStripMenuItem2.Checked=OldItemsChecked[15];
			MainWindow.drawToolStripMenuItem5.Checked=OldItemsChecked[16];
			MainWindow.showNamesToolStripMenuItem3.Checked=OldItemsChecked[17];
			MainWindow.drawToolStripMenuItem6.Checked=OldItemsChecked[18];
			MainWindow.showNamesToolStripMenuItem4.Checked=OldItemsChecked[19];
            // Clearing the path after the menus are restored leaves no measurement behind for the
            // next activation.
            PathFindingToolFeature.ClearPath();
		}

		public override bool OnMouseDown(MouseButtons Button)
		{
			if(Button==MouseButtons.Left)
			{
				// The tool captures the mouse and reports the press as handled only when the
				// path-finding feature accepts the start. Otherwise the press falls through to the
				// base, which acts only on the middle button.
				if(PathFindingToolFeature.OnBegin())
				{
					MainWindow.ViewportManager.CaptureMouse(Button);
					return true;
				}
			}
			return base.OnMouseDown(Button);
		}

		public override void OnMouseMove()
		{
			PathFindingToolFeature.OnMouseMove();
			base.OnMouseMove();
		}

		public override void OnMouseUp(MouseButtons Button)
		{
			if(Button==MouseButtons.Left)
			{
				// The Begun check stops a left release whose press was refused from ending a path
				// that is not in progress.
				if(PathFindingToolFeature.Begun)
				{
					PathFindingToolFeature.OnEnd(false);
				}
			}
			base.OnMouseUp(Button);
		}

		public override void OnCancel()
		{
			// The base cancels any pan first. The path is then ended with the cancel flag set,
			// unlike the normal finish in OnMouseUp.
			base.OnCancel();
			if(PathFindingToolFeature.Begun)
			{
				PathFindingToolFeature.OnEnd(true);
			}
		}

		public override void OnCameraChanged(WorldViewport Viewport)
		{
			base.OnCameraChanged(Viewport);
			PathFindingToolFeature.OnCameraChanged(Viewport);
		}

		public override void DrawViewport(WorldViewport Viewport)
		{
			base.DrawViewport(Viewport);
			PathFindingToolFeature.Draw(Viewport);
			RoadsLengthToolFeature.Draw(Viewport);
		}

		public override void DrawViewportSprite(WorldViewport Viewport)
		{
			base.DrawViewportSprite(Viewport);
			PathFindingToolFeature.DrawSprite(Viewport);
			RoadsLengthToolFeature.DrawSprite(Viewport);
		}

		public override string GetText(WorldViewport Viewport)
		{
			// Road-length text takes priority, and the base text is used only when the feature
			// returns null.
			string Result=RoadsLengthToolFeature.GetText(Viewport);
			if(Result!=null)
			{
				return Result;
			}
			return base.GetText(Viewport);
		}
	}
}
