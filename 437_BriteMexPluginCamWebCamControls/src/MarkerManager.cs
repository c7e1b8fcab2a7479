using System;

namespace BriteMex.Plugin.Cam.WebCamControls
{
    /// <summary>
    /// Rules the circle markers share: their line width and when a click removes one.
    /// </summary>
    internal static class MarkerManager
    {
        /// <summary>
        /// Line width for a picture of the given width: 2 at 640 pixels, scaled with the width,
        /// at least 1.
        /// </summary>
        internal static double GetStrokeThickness(double imageWidth)
        {
            return Math.Max(1.0, 2.0 * imageWidth / 640);
        }

        /// <summary>
        /// A click on a marker removes it only on the picture being edited.
        /// </summary>
        internal static void PossiblyDeleteAdorner(PictureState pictureState, CircleAdorner adorner)
        {
            if (pictureState == null || !pictureState.IsMarkedForEdit)
                return;
            pictureState.DeleteMarker(adorner.Id);
        }
    }
}
