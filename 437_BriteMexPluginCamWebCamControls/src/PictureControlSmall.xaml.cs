/*
 * Shows one captured picture as a thumbnail inside a Viewbox whose Tag carries the picture's
 * PictureState. Assigning PictureState fills the date and time labels and subscribes to the
 * state's HasDataChanged, which keeps the info symbol in step with HasData. Context-menu and mouse
 * handlers delete the picture, swap its ear side, raise an edit event, copy it to the clipboard or
 * export it. Storage goes through DataHandler, and drawing goes through ClipboardUtil and JpgExif.
 * The render methods draw onto a RenderTargetBitmap the size of the source image in pixels, at 96
 * DPI.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BriteMex.Diagnostics;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Cam.Common;
using BriteMex.Plugin.Cam.Logic;

namespace BriteMex.Plugin.Cam.WebCamControls
{
    public sealed partial class PictureControlSmall : MeasureControl.MeasureControl
    {
        /// <summary>
        /// These properties are registered with UserControl as the owner type. WPF rejects a second
        /// registration of the same name for the same owner, so these names must stay unique among
        /// registrations on UserControl.
        /// </summary>
        static readonly DependencyProperty DateOfCaptureProperty = DependencyProperty.Register("DateOfCapture", typeof(string), typeof(UserControl));
        static readonly DependencyProperty TimeOfCaptureProperty = DependencyProperty.Register("TimeOfCapture", typeof(string), typeof(UserControl));
        /// <summary>
        /// Defaults to false. The opening and closing handlers set and clear it.
        /// </summary>
        static readonly DependencyProperty ContextMenuIsOpenProperty = DependencyProperty.Register("ContextMenuIsOpen", typeof(bool), typeof(UserControl), new PropertyMetadata(false));
        /// <summary>
        /// Holds the current PictureState.HasData, written by UpdateInfoSymbol.
        /// </summary>
        static readonly DependencyProperty ShowInfoSymbolProperty = DependencyProperty.Register("ShowInfoSymbol", typeof(bool), typeof(UserControl), new PropertyMetadata(false));

        internal PictureControlSmall()
        {
            InitializeComponent();
            // Both labels use ClipboardUtil's font family and foreground at size 8.
            InitDateTimeLabels();
            TextOptions.SetTextFormattingMode(this, TextFormattingMode.Ideal);
            // The open-menu flag is wired before the mouse handler that reads it. While the menu
            // is open, the tunneling PreviewMouseDown is marked handled, so the later MouseDown
            // handlers, such as DeletePictureMouseDown, do not run.
            InitializeContextMenuIsOpenProperty();
            PreviewMouseDown += (sender, e) =>
                                    {
                                        if ((bool) GetValue(ContextMenuIsOpenProperty))
                                            e.Handled = true;
                                    };
        }

        public event EventHandler ContextMenuEditClicked;
        
        void InitDateTimeLabels()
        {
            dateLabel.FontFamily = timeLabel.FontFamily = ClipboardUtil.FontFamily;
            dateLabel.FontSize = timeLabel.FontSize = 8;
            dateLabel.Foreground = timeLabel.Foreground = ClipboardUtil.Foreground;
        }

        string DateOfCapture
        {
            get { return (string)GetValue(DateOfCaptureProperty); }
            set { SetValue(DateOfCaptureProperty, value); }
        }

        string TimeOfCapture
        {
            get { return (string)GetValue(TimeOfCaptureProperty); }
            set { SetValue(TimeOfCaptureProperty, value); }
        }
        
        public Image Picture
        {
            // Returns null when the Viewbox child is missing or is not an Image.
            get { return viewbox.Child as Image; }
            set { viewbox.Child = value; }
        }

        public Border Border { get { return border; } }
        
        public PictureState PictureState
        {
            get { return (PictureState)viewbox.Tag; }
            set
            {
                // At this point the getter still returns the old Tag. Unsubscribing from the old
                // state first stops it from updating this control after it is replaced.
                if (PictureState != null)
                    PictureState.HasDataChanged -= UpdateInfoSymbol;

                viewbox.Tag = value;

                // Assigning null clears the Tag but leaves the date and time labels showing their
                // last values.
                if (value == null) return;

                // An Id equal to default(DateTime) shows the NoDate and NoTime resource strings
                // instead of a formatted date.
                DateOfCapture = value.Id != default(DateTime) ? value.Id.ToShortDateString() : StringResources.NoDate;
                TimeOfCapture = value.Id != default(DateTime) ? value.Id.ToShortTimeString() : StringResources.NoTime;
                ((PictureState) viewbox.Tag).HasDataChanged += UpdateInfoSymbol;
                // Refreshes the symbol at once, since HasDataChanged only reports later changes.
                UpdateInfoSymbol();
            }
        }

        public DateTime Id
        {
            get
            {
                // A missing state is reported, and if execution continues the Id read then throws
                // NullReferenceException.
                if (PictureState == null)
                    OdsTrace.Instance.WriteErrorAndFail("PictureControlSmall.Id getter says: PictureState is null!");
                return PictureState.Id;
            }
        }

        void InitializeContextMenuIsOpenProperty()
        {
            ContextMenuOpening += (d, e) => SetValue(ContextMenuIsOpenProperty, true);
            ContextMenuClosing += (d, e) => SetValue(ContextMenuIsOpenProperty, false);
        }

        void ContextMenuOpeningHandler(object sender, ContextMenuEventArgs e)
        {
            // The Edit item is disabled only when the direct Parent is a StackPanel named "Edit".
            // Any other parent, including one that is not a StackPanel, leaves it enabled.
            bool isInEditMode = true;
            StackPanel stackPanelAncestor = Parent as StackPanel;
            if (stackPanelAncestor != null)
            {
                if (stackPanelAncestor.Name.Equals("Edit"))
                {
                    isInEditMode = false;
                }
            }

            editMenuItem.IsEnabled = isInEditMode;
        }

        
        void DeleteClick(object sender, RoutedEventArgs e)
        {
            // If DataHandler reports an attempt to edit old data for this side, nothing is
            // deleted.
            if (DataHandler.CheckIfUserIsTryingToEditOldData(PictureState.RightOrLeft))
                return;

            DataHandler.Instance.DeleteImage(PictureState.ToVideoOtoscopyDataImage());
            // Clearing the state after deletion also unsubscribes the info-symbol handler and
            // empties the Tag.
            PictureState = null;
        }

        void EditClick(object sender, RoutedEventArgs e)
        {
            if (ContextMenuEditClicked != null)
            {
                ContextMenuEditClicked(this, new EventArgs());
            }
        }

        void SwapEarClick(object sender, RoutedEventArgs e)
        {
            // Only DataHandler is asked to change the side; this control's state is not touched
            // here.
            VideoOtoscopyDataImage voDataImage = PictureState.ToVideoOtoscopyDataImage();

            DataHandler.Instance.ChangeSide(voDataImage);
        }

        void DeletePictureMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a left-button press on a control that still has a state goes on to delete.
            if (e.LeftButton != MouseButtonState.Pressed || PictureState == null)
            {
                return;
            }

            if (DataHandler.CheckIfUserIsTryingToEditOldData(PictureState.RightOrLeft))
            {
                return;
            }

            DataHandler.Instance.DeleteImage(PictureState.ToVideoOtoscopyDataImage());
            PictureState = null;
            // Marking the event handled keeps the same press from being processed further by other
            // handlers.
            e.Handled = true;
        }

        void CopyToClipboardWithMarkers(object sender, RoutedEventArgs e)
        {
            IEnumerable<Adorner> adorners = PictureState.GetAdorners();
            ClipboardUtil.CopyToClipboardWithMarkers(Picture, adorners, DateOfCapture, TimeOfCapture, PictureState.RightOrLeft);
        }

        void CopyToClipboardWithoutMarkers(object sender, RoutedEventArgs e)
        {
            ClipboardUtil.CopyToClipboardWithoutMarkers(Picture, DateOfCapture, TimeOfCapture, PictureState.RightOrLeft);
        }

        void ExportToFileWithMarkers(object sender, RoutedEventArgs e)
        {
            ExportToFileWithMarkers();
        }

        /// <summary>
        /// Draws the picture, its adorners, the date, the time and the side label, passing 0 and
        /// ClipboardUtil.RightXcoordinate as x coordinates. The export is stamped with ModifyTime,
        /// while the marker-free export below passes the capture Id.
        /// </summary>
        void ExportToFileWithMarkers()
        {
            // The cast requires Picture.Source to be a BitmapImage, such as one built by
            // PictureFactory.GetImageFromBytes; any other source throws InvalidCastException.
            var backgroundImage = (BitmapImage) Picture.Source;
            IEnumerable<Adorner> adorners = PictureState.GetAdorners();

            DrawingVisual drawingVisual = ClipboardUtil.DrawEverythingOn(backgroundImage, adorners,
                                                                           DateOfCapture, TimeOfCapture, PictureState.RightOrLeft,
                                                                           0, ClipboardUtil.RightXcoordinate);

            // At 96 DPI one device-independent unit equals one pixel, so the output keeps the
            // source's pixel size.
            var renderTargetBitmap = new RenderTargetBitmap(
                                    backgroundImage.PixelWidth, backgroundImage.PixelHeight, 96d, 96d, PixelFormats.Default);
            renderTargetBitmap.Render(drawingVisual);
            JpgExif.ExportToFile(new Image { Source = renderTargetBitmap }, PictureState, PictureState.ModifyTime);
        }

        void ExportToFileWithoutMarkers(object sender, RoutedEventArgs e)
        {
            var backgroundImage = (BitmapImage) Picture.Source;
            // Draws only the timestamp and side label, with no adorners.
            DrawingVisual drawingVisual = ClipboardUtil.DrawTimestampAndSideOn(backgroundImage, DateOfCapture, TimeOfCapture, PictureState.RightOrLeft);

            var renderTargetBitmap = new RenderTargetBitmap(
                                    backgroundImage.PixelWidth, backgroundImage.PixelHeight, 96d, 96d, PixelFormats.Default);
            renderTargetBitmap.Render(drawingVisual);
            JpgExif.ExportToFile(new Image { Source = renderTargetBitmap }, PictureState, PictureState.Id);
        }

        /// <summary>
        /// Draws only the adorners, without date, time or side.
        /// PictureFactory.GetBytesWithMarkersFrom uses this method.
        /// </summary>
        internal Image GetImageWithMarkers()
        {
            var backgroundImage = (BitmapImage) Picture.Source;
            IEnumerable<Adorner> adorners = PictureState.GetAdorners();

            DrawingVisual drawingVisual = ClipboardUtil.DrawAdornersOn(backgroundImage, adorners);

            var renderTargetBitmap = new RenderTargetBitmap(
                                    backgroundImage.PixelWidth, backgroundImage.PixelHeight, 96d, 96d, PixelFormats.Default);
            renderTargetBitmap.Render(drawingVisual);

            return new Image{Source = renderTargetBitmap};
        }

        internal Image GetImageWithMarkersAndTimestamp()
        {
            var backgroundImage = (BitmapImage) Picture.Source;
            IEnumerable<Adorner> adorners = PictureState.GetAdorners();

            // Draws the markers plus the date and time, but not the side label.
            DrawingVisual drawingVisual = ClipboardUtil.DrawMarkersAndTimestampOn(backgroundImage, adorners, DateOfCapture, TimeOfCapture);

            var renderTargetBitmap = new RenderTargetBitmap(
                                    backgroundImage.PixelWidth, backgroundImage.PixelHeight, 96d, 96d, PixelFormats.Default);
            renderTargetBitmap.Render(drawingVisual);

            return new Image{Source = renderTargetBitmap};
        }

        void UpdateInfoSymbol()
        {
            // Needs a non-null PictureState. It runs from the PictureState setter and on each
            // HasDataChanged.
            SetValue(ShowInfoSymbolProperty, PictureState.HasData);
        }
    }
}
