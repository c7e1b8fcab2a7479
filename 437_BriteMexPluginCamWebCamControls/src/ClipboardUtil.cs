/*
 * Renders a captured bitmap with its marker adorners and text labels into a DrawingVisual. The
 * labels are the capture date, the capture time and, in some variants, a localized right or left
 * side label. CopyToClipboardWithMarkers rasterizes that visual and places it on the clipboard.
 * Overloads that take an AdornerLayer collect its visual children with GetAdornersFrom and
 * delegate to the IEnumerable<Adorner> versions. Text positions and font size come from the
 * configured resolution width, not from the bitmap itself.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Cam.Logic.Configuration;

namespace BriteMex.Plugin.Cam.WebCamControls
{

    static class ClipboardUtil
    {
        /// <summary>
        /// Multiplied by the configured resolution width to place the time label: 640 * 0.87 =
        /// 556.8, which RightXcoordinate rounds to 557.
        /// </summary>
        const double RightXcoordinateFactor = 0.87;
        const int    LeftXcoordinate = 20;
        /// <summary>
        /// Configured widths below this switch to the compact text layout, with a smaller font and
        /// text rows moved up.
        /// </summary>
        const int    SmallWidth = 300;
        const int    BigFontSize   = 14;
        const int    SmallFontSize = 10;

        /// <summary>
        /// Top of the date and time row: 2 when the width is below 300, otherwise 20.
        /// </summary>
        static int SmallYcoordinate
        {
            get
            {
                return  Config.Instance.PluginConfiguration.Settings.ResolutionWidth < SmallWidth? 2  : 20;
            }
        }

        /// <summary>
        /// Top of the side label row, one row beneath the date and time: 20 for narrow widths,
        /// otherwise 40.
        /// </summary>
        static int BigYcoordinate
        {
            get
            {
                return Config.Instance.PluginConfiguration.Settings.ResolutionWidth < SmallWidth? 20 : Ycoordinate3;
            }
        }

        static int FontSize
        {
            get
            {
                return Config.Instance.PluginConfiguration.Settings.ResolutionWidth < SmallWidth ? SmallFontSize : BigFontSize;
            }
        }

        const int Ycoordinate1 = 2;
        const int Ycoordinate2 = 20;
        
        const int Ycoordinate3 = 40;
        
        /// <summary>
        /// Every FormattedText built here uses these, so all labels share one typeface and one
        /// color.
        /// </summary>
        internal static readonly FontFamily FontFamily = new FontFamily("Tahoma");
        internal static readonly Brush      Foreground = Brushes.Black;

        internal static int RightXcoordinate
        {
            get
            {
                return (int)Math.Round(Config.Instance.PluginConfiguration.Settings.ResolutionWidth * RightXcoordinateFactor);
            }
        }

        internal static void CopyToClipboardWithMarkers(Image image, IEnumerable<Adorner> adorners, string dateOfCapture, string timeOfCapture, EarStates rightOrLeft)
        {
            // Throws InvalidCastException unless the image's Source is a BitmapImage.
            var bitmapImage = (BitmapImage)image.Source;

            var drawingVisual = DrawEverythingOn(bitmapImage, adorners, dateOfCapture, timeOfCapture, rightOrLeft, LeftXcoordinate, RightXcoordinate);
            // Null means an adorner without DrawOn was found; nothing is copied to the clipboard
            // in that case.
            if (drawingVisual == null)
            {
                return;
            }

            // Rendered at 96 DPI so that one device-independent unit equals one pixel, matching
            // the pixel-sized rectangle the bitmap is drawn into.
            var rtb = new RenderTargetBitmap(bitmapImage.PixelWidth, bitmapImage.PixelHeight, 96, 96, PixelFormats.Default);
            rtb.Render(drawingVisual);

            Clipboard.SetImage(rtb);
        }

        internal static void CopyToClipboardWithMarkers(Image image, AdornerLayer adornerLayer, string dateOfCapture, string timeOfCapture, EarStates rightOrLeft)
        {
            var adorners = GetAdornersFrom(adornerLayer);

            CopyToClipboardWithMarkers(image, adorners, dateOfCapture, timeOfCapture, rightOrLeft);
        }

        internal static void CopyToClipboardWithoutMarkers(Image image, string dateOfCapture, string timeOfCapture, EarStates rightOrLeft)
        {
            // An empty adorner list keeps the date, time and side labels but draws no markers.
            CopyToClipboardWithMarkers(image, new List<Adorner>(), dateOfCapture, timeOfCapture, rightOrLeft);
        }

        internal static DrawingVisual DrawEverythingOn(BitmapImage bitmapImage, IEnumerable<Adorner> adorners, string dateOfCapture, string timeOfCapture, EarStates rightOrLeft, int leftXcoordinate, int rightXCoordinate)
        {
            var drawingVisual  = new DrawingVisual();
            var drawingContext = drawingVisual.RenderOpen();
            // The bitmap is painted first, so the markers and text drawn afterwards appear on top
            // of it.
            drawingContext.DrawImage(bitmapImage, new Rect(0, 0, bitmapImage.PixelWidth, bitmapImage.PixelHeight));

            var adornersCount = adorners.Count();
            for (var i = 0; i < adornersCount; i++)
            {
                // Adorners are drawn in sequence order, so later ones paint over earlier ones.
                var adorner = adorners.ElementAt(i);

                if (!(adorner is IWithDrawOn))
                {
                    // Returning null discards the whole picture, including markers already drawn,
                    // rather than yielding a partial image.
                    OdsTrace.Instance.WriteErrorAndFail("I cannot find the DrawOn method!");
                    return null;
                }

                var withDrawOn = (IWithDrawOn)adorner;
                withDrawOn.DrawOn(drawingContext);
            }


            var formattedDate = new FormattedText(dateOfCapture,
                                   new CultureInfo("en-us"),
                                   FlowDirection.LeftToRight,
                                   new Typeface(FontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
                                   FontSize, Foreground);

            // The date sits at the left coordinate passed in and the time at rightXCoordinate on
            // the same row; both use left-to-right flow, so each point is the label's left edge.
            drawingContext.DrawText(formattedDate, new Point(leftXcoordinate, SmallYcoordinate));

            var formattedTime = new FormattedText(timeOfCapture,
                                   new CultureInfo("en-us"),
                                   FlowDirection.LeftToRight,
                                   new Typeface(FontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
                                   FontSize, Foreground);

            drawingContext.DrawText(formattedTime, new Point(rightXCoordinate, SmallYcoordinate));

            // Only EarStates.Right selects the Right text; every other value is labeled Left.
            var formattedRightOrLeft = new FormattedText(rightOrLeft == EarStates.Right ? StringResources.Right : StringResources.Left,
                       new CultureInfo("en-us"),
                       FlowDirection.LeftToRight,
                       new Typeface(FontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
                       FontSize, Foreground);

            drawingContext.DrawText(formattedRightOrLeft, new Point(leftXcoordinate, BigYcoordinate));

            // Closing the context commits the drawing commands to the visual, so it must happen
            // before the visual is rendered.
            drawingContext.Close();
            return drawingVisual;

        }

        internal static DrawingVisual DrawEverythingOn(BitmapImage bitmapImage, AdornerLayer adornerLayer, string dateOfCapture, string timeOfCapture, EarStates rightOrLeft, int leftXcoordinate, int rightXcoordinate)
        {
            var adorners = GetAdornersFrom(adornerLayer);

            return DrawEverythingOn(bitmapImage, adorners, dateOfCapture, timeOfCapture, rightOrLeft, leftXcoordinate, rightXcoordinate);
        }

        /// <summary>
        /// Uses the same marker pass as DrawEverythingOn but draws no side label. The date is fixed
        /// at x = 0, and the time uses right-to-left flow and right alignment from
        /// RightXcoordinate.
        /// </summary>
        internal static DrawingVisual DrawMarkersAndTimestampOn(BitmapImage bitmapImage, IEnumerable<Adorner> adorners, string dateOfCapture, string timeOfCapture)
        {
            var drawingVisual = new DrawingVisual();
            var drawingContext = drawingVisual.RenderOpen();
            drawingContext.DrawImage(bitmapImage, new Rect(0, 0, bitmapImage.PixelWidth, bitmapImage.PixelHeight));

            var adornersCount = adorners.Count();
            for (var i = 0; i < adornersCount; i++)
            {
                var adorner = adorners.ElementAt(i);

                if (!(adorner is IWithDrawOn))
                {
                    OdsTrace.Instance.WriteErrorAndFail("I cannot find the DrawOn method!");
                    return null;
                }

                var withDrawOn = (IWithDrawOn)adorner;
                withDrawOn.DrawOn(drawingContext);
            }

            var formattedDate = new FormattedText(dateOfCapture,
                                   new CultureInfo("en-us"),
                                   FlowDirection.LeftToRight,
                                   new Typeface(FontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
                                   FontSize, Foreground);

            drawingContext.DrawText(formattedDate, new Point(0, SmallYcoordinate));

            var formattedTime = new FormattedText(timeOfCapture,
                                   new CultureInfo("en-us"),
                                   FlowDirection.RightToLeft,
                                   new Typeface(FontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
                                   FontSize, Foreground);

            formattedTime.TextAlignment = TextAlignment.Right;

            drawingContext.DrawText(formattedTime, new Point(RightXcoordinate, SmallYcoordinate));

            drawingContext.Close();
            return drawingVisual;

        }

        /// <summary>
        /// Draws no adorners: only the bitmap, date, time and side label. Date and time are placed
        /// as in DrawMarkersAndTimestampOn, and the side label goes at x = 0 on the lower row.
        /// </summary>
        internal static DrawingVisual DrawTimestampAndSideOn(BitmapImage bitmapImage, string dateOfCapture, string timeOfCapture, EarStates rightOrLeft)
        {
            var drawingVisual  = new DrawingVisual();
            var drawingContext = drawingVisual.RenderOpen();
            drawingContext.DrawImage(bitmapImage, new Rect(0, 0, bitmapImage.PixelWidth, bitmapImage.PixelHeight));

            var formattedDate = new FormattedText(dateOfCapture,
                                   new CultureInfo("en-us"),
                                   FlowDirection.LeftToRight,
                                   new Typeface(FontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
                                   FontSize, Foreground);

            drawingContext.DrawText(formattedDate, new Point(0, SmallYcoordinate));

            var formattedTime = new FormattedText(timeOfCapture,
                                   new CultureInfo("en-us"),
                                   FlowDirection.RightToLeft,
                                   new Typeface(FontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
                                   FontSize, Foreground);

            formattedTime.TextAlignment = TextAlignment.Right;

            drawingContext.DrawText(formattedTime, new Point(RightXcoordinate, SmallYcoordinate));

            var formattedRightOrLeft = new FormattedText(rightOrLeft == EarStates.Right ? StringResources.Right : StringResources.Left,
                       new CultureInfo("en-us"),
                       FlowDirection.LeftToRight,
                       new Typeface(FontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
                       FontSize, Foreground);

            drawingContext.DrawText(formattedRightOrLeft, new Point(0, BigYcoordinate));
            
            drawingContext.Close();
            return drawingVisual;
        }

        /// <summary>
        /// Draws markers only, with no text, and returns null under the same rule as the other
        /// drawing methods.
        /// </summary>
        internal static DrawingVisual DrawAdornersOn(BitmapImage bitmapImage, IEnumerable<Adorner> adorners)
        {
            var drawingVisual  = new DrawingVisual();
            var drawingContext = drawingVisual.RenderOpen();
            drawingContext.DrawImage(bitmapImage, new Rect(0, 0, bitmapImage.PixelWidth, bitmapImage.PixelHeight));

            var adornersCount = adorners.Count();
            for (var i = 0; i < adornersCount; i++)
            {
                var adorner = adorners.ElementAt(i);

                if (!(adorner is IWithDrawOn))
                {
                    OdsTrace.Instance.WriteErrorAndFail("I cannot find the DrawOn method!");
                    return null;
                }

                var withDrawOn = (IWithDrawOn)adorner;
                withDrawOn.DrawOn(drawingContext);
            }

            drawingContext.Close();
            return drawingVisual;
        }

        internal static DrawingVisual DrawAdornersOn(BitmapImage bitmapImage, AdornerLayer adornerLayer)
        {
            var adorners = GetAdornersFrom(adornerLayer);

            return DrawAdornersOn(bitmapImage, adorners);
        }

        /// <summary>
        /// Collects the layer's visual children in index order; every child is cast to Adorner, so
        /// a child of any other kind throws InvalidCastException.
        /// </summary>
        static List<Adorner> GetAdornersFrom(AdornerLayer adornerLayer)
        {
            var adorners = new List<Adorner>();
            var count    = VisualTreeHelper.GetChildrenCount(adornerLayer);

            for (var i = 0; i < count; i++)
            {
                var adorner = (Adorner)VisualTreeHelper.GetChild(adornerLayer, i);
                adorners.Add(adorner);
            }

            return adorners;
        }
    }
}
