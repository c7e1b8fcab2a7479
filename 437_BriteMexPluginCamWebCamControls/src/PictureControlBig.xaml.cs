/*
 * Shows one captured picture in a viewbox and lets the user remove its markers, delete it, or copy
 * or export it with or without markers. The PictureState kept in the viewbox's Tag drives all of
 * these actions. Setting it stores the capture date and time strings and subscribes to its marker
 * right-click event, which opens the context menu with the single-marker item shown. Exports
 * render a drawing built by ClipboardUtil into a RenderTargetBitmap at the bitmap's pixel size and
 * pass it to JpgExif. LetterAdorner draws one white letter over an element and can draw the same
 * letter onto a DrawingContext for those renderings.
 */
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BriteMex.Plugin.Cam.Common;
using BriteMex.Plugin.Cam.Logic;
using BriteMex.Utility;
using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Cam.WebCamControls
{
    // WPF's Visibility, not BriteMex.Plugin.Visibility of the enclosing namespace
    using Visibility = System.Windows.Visibility;

    /// <summary>
    ///   It would be nice to have SRP but Xaml and dependancy properties make SRP difficult.
    /// </summary>
    public sealed partial class PictureControlBig
    {
        /// <summary>
        /// Id of the marker whose right-click opened the menu, or null when the menu opened from an
        /// ordinary right-click, in which case RemoveMarkerClick does nothing.
        /// </summary>
        private int? CurrentMarkerId;

        public PictureControlBig()
        {
            InitializeComponent();
        }


        public Image Picture
        {
            get
            {
                return viewbox.Child as Image;
            }
            set
            {
                viewbox.Child = value;
            }
        }

        public Border Border
        {
            get { return border; }
        }

        public PictureState PictureState
        {
            get { return (PictureState) viewbox.Tag; }
            // Unhooks the previous state first so its marker right-clicks stop opening this
            // control's menu. Setting null clears the Tag but keeps the old date and time strings.
            set
            {
                if (PictureState != null)
                {
                    PictureState.MarkerRightClicked -= ShowContextMenuForMarker;
                }

                viewbox.Tag = value;

                if (value == null)
                {
                    return;
                }

                // Id is read as a DateTime and formatted with the current culture's short
                // patterns; the clipboard and export methods reuse these strings.
                DateOfCapture = value.Id.ToShortDateString();
                TimeOfCapture = value.Id.ToShortTimeString();

                ((PictureState)viewbox.Tag).MarkerRightClicked += ShowContextMenuForMarker;

            }
        }

        private string DateOfCapture { get; set; }
        private string TimeOfCapture { get; set; }

        /// <summary>
        /// With no picture the menu is hidden, not cancelled. Clearing CurrentMarkerId keeps a
        /// marker id left over from an earlier marker right-click from being deleted through this
        /// menu.
        /// </summary>
        private void ContextMenuOpeningHandler(object sender, ContextMenuEventArgs e)
        {
            if (PictureState == null)
            {
                theContextMenu.Visibility = Visibility.Hidden;
                return;
            }

            CurrentMarkerId = null;
            theContextMenu.Visibility = Visibility.Visible;

            removeAllMarkersMenuItem.IsEnabled = PictureState.HasMarker;
            removeMarkerMenuItem.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Called by PictureState with the clicked marker's id; the menu is opened in code and
        /// placed on this control.
        /// </summary>
        private void ShowContextMenuForMarker(int obj)
        {
            CurrentMarkerId = obj;
            removeAllMarkersMenuItem.IsEnabled = PictureState.HasMarker;
            removeMarkerMenuItem.Visibility = Visibility.Visible;
 
            ContextMenu.PlacementTarget = this;
            ContextMenu.IsOpen = true;
        }

        private void RemoveMarkerClick(object sender, RoutedEventArgs e)
        {
            if (CurrentMarkerId.HasValue)
            {
                PictureState.DeleteMarker(CurrentMarkerId.Value);
            }
        }

        private void RemoveAllMarkersClick(object sender, RoutedEventArgs e)
        {
            PictureState.PossiblyDeleteAllMarkers();
        }

        /// <summary>
        /// Clearing PictureState afterwards also unhooks the marker handler, but the picture stays
        /// in the viewbox.
        /// </summary>
        private void DeleteClick(object sender, RoutedEventArgs e)
        {
            DataHandler.Instance.DeleteImage(PictureState.ToVideoOtoscopyDataImage());
            PictureState = null;
        }

        private void CopyToClipboardWithoutMarkers(object sender, RoutedEventArgs e)
        {   
            ClipboardUtil.CopyToClipboardWithoutMarkers(Picture, DateOfCapture, TimeOfCapture, PictureState.RightOrLeft);
        }

        private void CopyToClipboardWithMarkers(object sender, RoutedEventArgs e)
        {
            // The adorner layer above the picture holds the adorners drawn over it, so
            // ClipboardUtil receives them along with the image.
            var layer = AdornerLayer.GetAdornerLayer(Picture);
            ClipboardUtil.CopyToClipboardWithMarkers(Picture, layer, DateOfCapture, TimeOfCapture, PictureState.RightOrLeft);
        }

        private void ExportToFileWithoutMarkers(object sender, RoutedEventArgs e)
        {
            ExportToFileWithoutMarkers(Picture);
        }

        private void ExportToFileWithoutMarkers(Image image)
        {
            // render into bitmap
            var bitmapImage = (BitmapImage)image.Source;

            // The cast above requires the image source to be a BitmapImage; any other source type
            // throws InvalidCastException.
            DrawingVisual drawingVisual = ClipboardUtil.DrawTimestampAndSideOn(bitmapImage, DateOfCapture, TimeOfCapture, PictureState.RightOrLeft);

            // Same pixel size as the source at 96 DPI, so one unit maps to one pixel: a 1280x720
            // bitmap gives a 1280x720 result.
            var renderTargetBitmap = new RenderTargetBitmap(
                bitmapImage.PixelWidth,
                bitmapImage.PixelHeight,
                96,
                96,
                PixelFormats.Default);
            renderTargetBitmap.Render(drawingVisual);

            // Passes the state's Id, while the with-markers export passes ModifyTime instead.
            JpgExif.ExportToFile(new Image() { Source = renderTargetBitmap }, PictureState, PictureState.Id);
        }

        private void ExportToFileWithMarkers(object sender, RoutedEventArgs e)
        {
            ExportToFileWithMarkers(Picture);
        }

        private void ExportToFileWithMarkers(Image image)
        {
            // render into bitmap
            var bitmapImage = (BitmapImage)image.Source;

            var layer = AdornerLayer.GetAdornerLayer(Picture);

            DrawingVisual drawingVisual = ClipboardUtil.DrawEverythingOn(bitmapImage, layer, DateOfCapture, TimeOfCapture, PictureState.RightOrLeft, 0, ClipboardUtil.RightXcoordinate);
            // When ClipboardUtil returns no drawing, nothing is exported and no message is shown.
            if (drawingVisual == null)
            {
                return;
            }

            var renderTargetBitmap = new RenderTargetBitmap(
                bitmapImage.PixelWidth,
                bitmapImage.PixelHeight,
                96,
                96,
                PixelFormats.Default);
            renderTargetBitmap.Render(drawingVisual);

            JpgExif.ExportToFile(new Image() { Source = renderTargetBitmap }, PictureState, PictureState.ModifyTime);
        }
    }

    /// <summary>
    /// Shows a single character as a white 20x20 TextBlock at a given point over the adorned
    /// element, with an id so it can be found and removed.
    /// </summary>
    internal sealed class LetterAdorner : Adorner, IWithId, IWithDrawOn
    {
        internal LetterAdorner(UIElement adornedElement, Point letterPoint, int uniqueId, char letter)
            : base(adornedElement)
        {
            visualChildren = new VisualCollection(this);
            Id = uniqueId;
            Letter = letter;
            this.letterPoint = letterPoint;
               
            // The margin moves the text block to letterPoint, because ArrangeOverride gives it the
            // adorner's whole area starting at its top-left corner.
            textBlock = new TextBlock
            {
                Text = letter.ToString(),
                Foreground = Brushes.White,
                Width = 20,
                Height = 20,
                Margin = new Thickness(letterPoint.X, letterPoint.Y, 0, 0),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top
            };
            
            visualChildren.Add(textBlock);
        }
        
        /// <summary>
        /// Gives the only child the full final size and claims all of it.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            textBlock.Arrange(new Rect(finalSize));
            return finalSize;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            textBlock.Measure(constraint);
            return constraint;
        }

        /// <summary>
        /// Returns the text block for any index, since VisualChildrenCount is always 1.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            return textBlock;
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        public int Id { get; private set; }

        internal char Letter { get; private set; }
        
        /// <summary>
        /// Draws at letterPoint with the text block's font settings, so the letter lands where the
        /// margin puts it on screen, without the 20x20 bounds.
        /// </summary>
        public void DrawOn(DrawingContext drawingContext)
        {
            FormattedText formattedText = GetFormattedTextFrom(textBlock);
            drawingContext.DrawText(formattedText, letterPoint);
        }

        private static FormattedText GetFormattedTextFrom(TextBlock textBlock)
        {
            // Uses a fixed en-us culture, not the current one.
            return new FormattedText(
                textBlock.Text,
                new System.Globalization.CultureInfo("en-us"),
                FlowDirection.LeftToRight,
                new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch),
                textBlock.FontSize,
                textBlock.Foreground);
        }

        private readonly VisualCollection visualChildren;
        private readonly TextBlock textBlock;
        private readonly Point letterPoint;

    }

}
