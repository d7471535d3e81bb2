using System;
using System.Collections.Generic;
using System.Windows.Forms;

using SharpDX;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer {
    /// <summary>
    /// A theme for the MapDataViewer.
    /// </summary>
    public class Theme : IDisposable {
        /// <summary>
        /// The name of this theme.
        /// </summary>
        public readonly string Name;

        /// <summary>
        /// The <see cref="System.Windows.Forms.ToolStripMenuItem"/> used for browsing to this theme.
        /// </summary>
        public ToolStripMenuItem Item;

        /// <summary>
        /// The colour of the Measure Tool measurement feature.
        /// </summary>
        public Color MeasureToolFeatureColour;

        /// <summary>
        /// The open cursor shown by the Pan Tool.
        /// </summary>
        public Cursor PanToolCursorOpen;

        /// <summary>
        /// Determines whether the <see cref="DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer.Theme.PanToolCursorOpen"/> resource should be disposed when this theme is disposed.
        /// </summary>
        public bool DisposePanToolCursorOpen;

        /// <summary>
        /// The closed cursor shown by the Pan Tool.
        /// </summary>
        public Cursor PanToolCursorClose;

        /// <summary>
        /// Determines whether the <see cref="DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer.Theme.PanToolCursorClose"/> resource should be disposed when this theme is disposed.
        /// </summary>
        public bool DisposePanToolCursorClose;

        /// <summary>
        /// The main colour for <see cref="DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer.World.FenceEntity"/> entities.
        /// </summary>
        public Color WorldFenceEntityColour;

        /// <summary>
        /// The normal colour for <see cref="DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer.World.FenceEntity"/> entities.
        /// </summary>
        public Color WorldFenceEntityColourNormal;

        /// <summary>
        /// The colour for <see cref="DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer.World.IntersectionEntity"/> entities.
        /// </summary>
        public Color WorldIntersectionEntityColour;

        /// <summary>
        /// The colour for <see cref="DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer.World.LocatorEntity"/> entities that have a trigger volume.
        /// </summary>
        public Color WorldLocatorEntityTriggerVolumeEntityColour;

        /// <summary>
        /// The default colour for <see cref="DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer.World.LocatorEntity"/> entities.
        /// </summary>
        public Color WorldLocatorEntityColour;

        /// <summary>
        /// The colour of the start of a <see cref="DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer.World.PathEntity.SegmentEntity"/>.
        /// </summary>
        public Color WorldPathEntitySegmentEntityColourStart;

        /// <summary>
        /// The colour of the end of a <see cref="DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer.World.PathEntity.SegmentEntity"/>.
        /// </summary>
        public Color WorldPathEntitySegmentEntityColourEnd;

        /// <summary>
        /// The default colour for <see cref="DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer.World.RoadEntity"/> entities.
        /// </summary>
        public Color WorldRoadEntityColour;

        /// <summary>
        /// The default colour for <see cref="DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer.World.TreeEntity.Node2"/> nodes.
        /// </summary>
        public Color WorldTreeEntityNodeColour;

        /// <summary>
        /// The default colour for <see cref="DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer.World.TreeEntity"/> objects.
        /// </summary>
        public Color WorldTreeEntityColour;

        /// <summary>
        /// The colour used to clear the main window.
        /// </summary>
        public Color MainWindowClearColour;

        /// <summary>
        /// The colour of the background used by the <see cref="DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer.RendererUtility.DrawTextSprite(System.Drawing.Point, string, SharpDX.Direct3D9.FontDrawFlags)"/> function.
        /// </summary>
        public Color RendererUtilityTextBackgroundColour;

        /// <summary>
        /// The colour of the text drawn by the <see cref="DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer.RendererUtility.DrawTextSprite(System.Drawing.Point, string, SharpDX.Direct3D9.FontDrawFlags)"/> function.
        /// </summary>
        public Color RendererUtilityTextForegroundColour;

        /// <summary>
        /// The colour of the drop-shadow of the text drawn by the <see cref="DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer.RendererUtility.DrawTextSprite(System.Drawing.Point, string, SharpDX.Direct3D9.FontDrawFlags)"/> function.
        /// </summary>
        public Color RendererUtilityTextDropShadowColour;

        /// <summary>
        /// The colours that a <see cref="DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer.World.IntersectEntity"/> could be.
        /// </summary>
        public readonly Dictionary<byte, Color> WorldIntersectEntityColours = new Dictionary<byte, Color>();

        /// <summary>
        /// The colour of a <see cref="DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer.World.IntersectEntity"/>.
        /// </summary>
        public Color WorldIntersectEntityColour;

        /// <summary>
        /// The colour of a <see cref="DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer.World.IntersectEntity"/>'s bounds.
        /// </summary>
        public Color WorldIntersectEntityBoundsColour;

        /// <summary>
        /// Initialises the theme.
        /// </summary>
        /// <param name="Name">The name of this theme.</param>
        public Theme(string Name) {
            // Name is readonly and may be null, in which case ToString also returns null.
            this.Name = Name;
        }

        /// <summary>
        /// Returns the name of this theme.
        /// </summary>
        public override string ToString() {
            return Name;
        }

        #region IDisposable Support
        /// <summary>
        /// Guards Dispose so that calling it again does nothing, so each owned cursor is disposed
        /// at most once.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// Releases all resources used by this <see cref="DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer.Theme"/>.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (!disposedValue) {
                if (disposing) {
                    // Only cursors whose Dispose flag is set are disposed. A cursor the theme does
                    // not own must leave its flag false, or disposing the theme would dispose it
                    // for every other user.
                    if (PanToolCursorOpen != null && DisposePanToolCursorOpen) {
                        PanToolCursorOpen.Dispose();
                        // Cleared after disposal so later reads of the field see null rather than
                        // a disposed cursor.
                        PanToolCursorOpen = null;
                    }

                    if (PanToolCursorClose != null && DisposePanToolCursorClose) {
                        PanToolCursorClose.Dispose();
                        PanToolCursorClose = null;
                    }
                }

                // Set even when disposing is false, though only the public Dispose, which passes
                // true, is shown calling this.
                disposedValue = true;
            }
        }

        /// <summary>
        /// Releases the resources used by this <see cref="DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer.Theme"/>.
        /// </summary>
        public void Dispose() {
            Dispose(true);
        }
        #endregion
    }
}
