/*
 * Builds the Dark and Light themes, which set the same colour properties to different values. Both
 * then get the same pan cursors and the same table of intersect colours by surface type. The
 * returned order matters: the first theme is the one used at start.
 */
using System.Windows.Forms;

using SharpDX;

namespace DalnoZo.Radical.SimpsonsHitAndRun.MapDataViewer {
    /// <summary>
    /// The themes the MapDataViewer comes with.
    /// </summary>
    public static class DefaultThemes {
        /// <summary>
        /// Colours of the intersect triangles by surface type.
        /// </summary>
        static readonly Color[] SurfaceTypeColours = {
            new Color(128, 128, 128, 128), new Color(64, 160, 64, 128), new Color(200, 180, 100, 128), new Color(150, 140, 120, 128),
            new Color(64, 96, 200, 128), new Color(140, 90, 40, 128), new Color(170, 180, 190, 128), new Color(110, 80, 50, 128)
        };

        /// <summary>
        /// Creates the themes; the first is the one used at start.
        /// </summary>
        public static Theme[] CreateThemes() {
            // Light features on a near-black clear colour; the text background is black at alpha
            // 160, so the scene shows through behind labels.
            var Dark = new Theme("Dark") {
                MainWindowClearColour = new Color(32, 32, 32),
                MeasureToolFeatureColour = Color.Yellow,
                WorldFenceEntityColour = new Color(255, 128, 0),
                WorldFenceEntityColourNormal = new Color(255, 200, 128),
                WorldIntersectionEntityColour = Color.Cyan,
                WorldLocatorEntityColour = Color.Magenta,
                WorldLocatorEntityTriggerVolumeEntityColour = new Color(255, 0, 255, 96),
                WorldPathEntitySegmentEntityColourStart = Color.LimeGreen,
                WorldPathEntitySegmentEntityColourEnd = Color.DarkGreen,
                WorldRoadEntityColour = Color.White,
                WorldTreeEntityColour = new Color(96, 96, 160),
                WorldTreeEntityNodeColour = new Color(160, 160, 255),
                WorldIntersectEntityColour = new Color(128, 128, 128, 96),
                WorldIntersectEntityBoundsColour = new Color(160, 160, 160),
                RendererUtilityTextForegroundColour = Color.White,
                RendererUtilityTextBackgroundColour = new Color(0, 0, 0, 160),
                RendererUtilityTextDropShadowColour = Color.Black
            };

            // The Light theme mirrors Dark: darker features on a near-white clear colour, and
            // black text on a translucent white background.
            var Light = new Theme("Light") {
                MainWindowClearColour = new Color(240, 240, 240),
                MeasureToolFeatureColour = Color.Red,
                WorldFenceEntityColour = new Color(200, 90, 0),
                WorldFenceEntityColourNormal = new Color(230, 150, 60),
                WorldIntersectionEntityColour = Color.Blue,
                WorldLocatorEntityColour = Color.Purple,
                WorldLocatorEntityTriggerVolumeEntityColour = new Color(128, 0, 128, 96),
                WorldPathEntitySegmentEntityColourStart = Color.Green,
                WorldPathEntitySegmentEntityColourEnd = Color.DarkGreen,
                WorldRoadEntityColour = Color.Black,
                WorldTreeEntityColour = new Color(160, 160, 200),
                WorldTreeEntityNodeColour = new Color(64, 64, 160),
                WorldIntersectEntityColour = new Color(96, 96, 96, 96),
                WorldIntersectEntityBoundsColour = new Color(96, 96, 96),
                RendererUtilityTextForegroundColour = Color.Black,
                RendererUtilityTextBackgroundColour = new Color(255, 255, 255, 160),
                RendererUtilityTextDropShadowColour = Color.White
            };

            // Settings shared by both themes are applied once here rather than repeated in each
            // initialiser.
            foreach (var Theme in new[] { Dark, Light }) {
                Theme.PanToolCursorOpen = Cursors.Hand;
                Theme.PanToolCursorClose = Cursors.SizeAll;

                // Surface type n maps to entry n of the table, so keys run from 0 to 7, each
                // colour at alpha 128. The counter is a byte, so the table must stay below 256
                // entries or the loop condition would never fail.
                for (byte SurfaceType = 0; SurfaceType < SurfaceTypeColours.Length; SurfaceType++)
                    Theme.WorldIntersectEntityColours.Add(SurfaceType, SurfaceTypeColours[SurfaceType]);
            }

            // Dark comes first, so it is the theme used at start.
            return new[] { Dark, Light };
        }
    }
}
