/*
 * Extension helpers link picture controls, their Image children and the PictureState held in a
 * Viewbox's Tag, and build thumbnail controls from stored records. The PictureControlSmall
 * overloads read the control's own properties. The Image overloads walk up the visual tree to the
 * nearest Viewbox and read its Tag. The two Create methods query the DataHandler singleton for one
 * ear side and turn each matching record into a PictureControlSmall through PictureFactory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Cam.Common;
using BriteMex.Plugin.Cam.Logic;

namespace BriteMex.Plugin.Cam.WebCamControls
{
    public static class GetXFromY
    {

        /// <summary>
        /// Gets the image from the pictureControl got by one of its views.
        /// </summary>
        /// <param name="pictureControl">The picture control.</param>
        /// <returns>the image got by the pictureControls picture</returns>
        public static Image GetImageFromPictureControl(this PictureControlSmall pictureControl)
        {
            if (pictureControl == null)
                return null;
            return pictureControl.Picture;
        }

        /// <summary>
        /// Gets the image from the pictureControl got by one of its views.
        /// </summary>
        /// <param name="pictureControl">The picture control.</param>
        /// <returns>the image got by the pictureControls picture</returns>
        public static Image GetImageFromPictureControl(this PictureControlBig pictureControl)
        {
            if (pictureControl == null)
                return null;
            return pictureControl.Picture;
        }


        /// <summary>
        /// Filters the stored images to the left side, copies them into an array, and builds one
        /// control per record in query order; an empty query gives an empty array.
        /// </summary>
        public static PictureControlSmall[] CreateLeftPictureControlsFromDataHandler()
        {
            VideoOtoscopyDataImage[] voDataImages = DataHandler.Instance.QueryImages(
                                                                                image => image.Side == EarStates.Left).ToArray();
            return voDataImages.Select(voDataImage => PictureFactory.CreatePictureControlFrom(voDataImage)).ToArray();
        }

        /// <summary>
        /// Same as the left-side variant, but keeps only records whose Side is Right.
        /// </summary>
        public static PictureControlSmall[] CreateRightPictureControlsFromDataHandler()
        {
            VideoOtoscopyDataImage[] voDataImages = DataHandler.Instance.QueryImages(
                                                                                image => image.Side == EarStates.Right).ToArray();
            return voDataImages.Select(voDataImage => PictureFactory.CreatePictureControlFrom(voDataImage)).ToArray();
        }
        
        public static PictureState GetPictureStateFrom(this PictureControlSmall pictureControl)
        {
            // A null control gives null instead of throwing, so callers must handle a null state.
            return pictureControl != null ? pictureControl.PictureState : null;
        }

        /// <summary>
        /// A null image is reported through WriteErrorAndFail; if execution goes on past that call,
        /// the ancestor search throws at level 0 because it starts from null.
        /// </summary>
        internal static PictureState GetPictureStateFrom(this Image image)
        {
            if (image == null)
                OdsTrace.Instance.WriteErrorAndFail("GetPictureStateFrom(Image) says: The image is null!");
            return GetPictureStateFrom(GetViewboxAncestorOf(image));
        }

        static PictureState GetPictureStateFrom(Viewbox viewbox)
        {
            // A null viewbox gives null, and a null Tag also casts to null; any Tag that is not a
            // PictureState throws InvalidCastException.
            return viewbox == null ? null : ((PictureState) (viewbox.Tag));
        }

        static DateTime GetIdFrom(Viewbox viewbox)
        {
            // Requires a viewbox whose Tag holds a PictureState, since the Id is read without a
            // null check.
            return GetPictureStateFrom(viewbox).Id;
        }

        public static DateTime GetIdFrom(this PictureControlSmall pictureControl)
        {
            // A null control gives default(DateTime), which is DateTime.MinValue; otherwise the
            // control must already have a PictureState.
            return pictureControl != null ? GetPictureStateFrom(pictureControl).Id : default(DateTime);
        }

        public static DateTime GetIdFrom(this Image image)
        {
            return image != null ? GetIdFrom(GetViewboxAncestorOf(image)) : default(DateTime);
        }

        /// <summary>
        /// Checks the element itself at level 0 and then its visual parents, examining at most ten
        /// nodes. For example, an Image placed directly in a Viewbox is found at level 1. Reaching
        /// a null parent, or finding no Viewbox within ten nodes, is traced with the full stack and
        /// throws InvalidDataException.
        /// </summary>
        static Viewbox GetViewboxAncestorOf(UIElement uiElement)
        {
            DependencyObject parent = uiElement;

            for (int i = 0; i < 10; i++)
            {
                if (parent == null)
                {
                    OdsTrace.Instance.WriteWithCompleteStack(TraceLevel.Error, "This uiElement has no viewbox ancestor! Null encountered at level: " + i);
                    throw new InvalidDataException("This uiElement has no viewbox ancestor! Null encountered at level: " + i);
                }

                if (parent is Viewbox)
                {
                    return (Viewbox) parent;
                }
                // Each level that is not a Viewbox is written to the verbose trace with its type,
                // which shows which elements sit between the image and its Viewbox.
                OdsTrace.Instance.WriteVerbose(String.Format("{0} says: Level = {1}, parent.GetType() = {2}",
                                                             "GetViewboxAncesterOf", i, parent.GetType()));
                parent = VisualTreeHelper.GetParent(parent);
            }
            OdsTrace.Instance.WriteWithCompleteStack(TraceLevel.Error,
                                                     "This uiElement has no viewbox ancestor! 10 ancestors encountered.");
            throw new InvalidDataException("This uiElement has no viewbox ancestor! 10 ancestors encountered.");
        }
    }
}
