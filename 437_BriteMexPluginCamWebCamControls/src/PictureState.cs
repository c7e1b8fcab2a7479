using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using BriteMex.Plugin.Cam.Common;
using BriteMex.Plugin.Cam.Logic;

namespace BriteMex.Plugin.Cam.WebCamControls
{
    /// <summary>
    /// What is known of one picture on screen: its id (capture date), ear, comment and markers, and
    /// whether it is the picture being edited. It lives in the Tag of the Viewbox that shows the
    /// picture (small and big control), draws the markers on a picture as adorners and stores its
    /// changes through the DataHandler.
    /// </summary>
    public sealed class PictureState
    {
        private const MarkerSize NewMarkerSize = MarkerSize.Medium;

        private readonly PictureControlSmall owner;
        private readonly List<Marker> markers;
        private string comments;

        /// <summary>
        /// Pictures the markers are drawn on (the big picture), with the adorners drawn there.
        /// </summary>
        private readonly Dictionary<Image, List<Adorner>> drawnAdorners = new Dictionary<Image, List<Adorner>>();

        internal PictureState(PictureControlSmall owner, EarStates rightOrLeft, DateTime id, List<Marker> markers,
                              string videoDevice, DateTime modifyTime)
        {
            this.owner = owner;
            RightOrLeft = rightOrLeft;
            Id = id;
            this.markers = markers ?? new List<Marker>();
            VideoDevice = videoDevice;
            ModifyTime = modifyTime;
        }

        /// <summary>Raised when the comment or the markers change, so the "i" symbol can follow.</summary>
        public event System.Action HasDataChanged;

        /// <summary>Raised with the marker's id when a marker is right-clicked.</summary>
        public event Action<int> MarkerRightClicked;

        public DateTime Id { get; private set; }

        public EarStates RightOrLeft { get; private set; }

        public string VideoDevice { get; private set; }

        public DateTime ModifyTime { get; private set; }

        public bool IsMarkedForEdit { get; set; }

        public string Comments
        {
            get { return comments; }
            set
            {
                comments = value;
                OnHasDataChanged();
            }
        }

        public bool HasMarker
        {
            get { return markers.Count > 0; }
        }

        public bool HasData
        {
            get { return HasMarker || !string.IsNullOrEmpty(comments); }
        }

        /// <summary>
        /// The picture as stored: the owner's picture, the comment and the markers in text form.
        /// </summary>
        public VideoOtoscopyDataImage ToVideoOtoscopyDataImage()
        {
            return new VideoOtoscopyDataImage(VideoDevice)
                {
                    Date = Id,
                    Side = RightOrLeft,
                    Image = PictureFactory.GetBytesFromImage(owner.Picture),
                    Comment = comments,
                    Drawings = Marker.GetDrawingsFrom(markers),
                    ModifyTime = ModifyTime
                };
        }

        /// <summary>
        /// Draws the markers on image (the big picture) as adorners; a picture not yet in a window
        /// has no adorner layer and gets none.
        /// </summary>
        public void DrawMarkers(Image image)
        {
            RemoveAdornersFrom(image);
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(image);
            if (layer == null)
                return;
            List<Adorner> adorners = CreateAdorners(image);
            foreach (Adorner adorner in adorners)
            {
                adorner.MouseRightButtonDown += Adorner_MouseRightButtonDown;
                layer.Add(adorner);
            }
            drawnAdorners[image] = adorners;
        }

        /// <summary>
        /// The markers as adorners of the owner's picture, for copies and exports (DrawOn).
        /// </summary>
        public IEnumerable<Adorner> GetAdorners()
        {
            return CreateAdorners(owner.Picture);
        }

        /// <summary>
        /// A left click on the big picture of the picture being edited adds a marker where it was
        /// clicked, labelled with the next letter.
        /// </summary>
        public static void PossiblyAddMarker(object sender, MouseButtonEventArgs e)
        {
            var image = sender as Image;
            if (image == null)
                return;
            PictureState pictureState = image.GetPictureStateFrom();
            if (pictureState == null || !pictureState.IsMarkedForEdit)
                return;
            if (DataHandler.CheckIfUserIsTryingToEditOldData(pictureState.RightOrLeft))
                return;

            Point center = e.GetPosition(image);
            int id = pictureState.markers.Count == 0 ? 1 : pictureState.markers.Max(marker => marker.Id) + 1;
            char letter = (char) ('A' + pictureState.markers.Count % 26);
            pictureState.markers.Add(new Marker(id, center, NewMarkerSize, letter));
            pictureState.MarkersChanged(StringResources.AddMarker);
            e.Handled = true;
        }

        public void DeleteMarker(int id)
        {
            if (markers.RemoveAll(marker => marker.Id == id) == 0)
                return;
            MarkersChanged(StringResources.RemoveMarker);
        }

        /// <summary>
        /// Removes all markers, unless there are none or the data is old.
        /// </summary>
        public void PossiblyDeleteAllMarkers()
        {
            if (!HasMarker || DataHandler.CheckIfUserIsTryingToEditOldData(RightOrLeft))
                return;
            markers.Clear();
            MarkersChanged(StringResources.RemoveAllMarkers);
        }

        private void MarkersChanged(string actionDescription)
        {
            ModifyTime = DateTime.Now;
            foreach (Image image in drawnAdorners.Keys.ToList())
                DrawMarkers(image);
            OnHasDataChanged();
            DataHandler.Instance.StoreImageOrChange(ToVideoOtoscopyDataImage(), actionDescription);
        }

        private List<Adorner> CreateAdorners(Image image)
        {
            var adorners = new List<Adorner>();
            if (image == null || image.Source == null)
                return adorners;
            foreach (Marker marker in markers)
            {
                var circle = new CircleAdorner(image, marker.Center, marker.Size, marker.Id);
                Point offset = CircleGeometry.GetLetterOffset(circle.Diameter);
                var letterPoint = new Point(marker.Center.X + offset.X, marker.Center.Y + offset.Y);
                adorners.Add(circle);
                adorners.Add(new LetterAdorner(image, letterPoint, marker.Id, marker.Letter));
            }
            return adorners;
        }

        private void RemoveAdornersFrom(Image image)
        {
            List<Adorner> adorners;
            if (!drawnAdorners.TryGetValue(image, out adorners))
                return;
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(image);
            if (layer != null)
                foreach (Adorner adorner in adorners)
                    layer.Remove(adorner);
            drawnAdorners.Remove(image);
        }

        private void Adorner_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            var withId = sender as IWithId;
            if (withId == null || MarkerRightClicked == null)
                return;
            MarkerRightClicked(withId.Id);
            e.Handled = true;
        }

        private void OnHasDataChanged()
        {
            if (HasDataChanged != null)
                HasDataChanged();
        }
    }
}
