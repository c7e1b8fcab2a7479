using System;
using System.Windows;
using System.Windows.Media;
using BriteMex.Data.Audiogram.Aud200_8;
using BriteMex.Plugin.Aud.UILibrary;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// WPF helpers of the audiometry views: graph symbols of tone and speech points, the ear
    /// colours (left blue, right red, else black), the Bekesy curves as data series, and the two
    /// window helpers of BriteMex.GuiTools.WpfUtil, which this class hides inside this namespace.
    /// </summary>
    public static class WpfUtil
    {
        // The background colour of the symbol files, drawn transparent (as the speech rows and the
        // stimulus markers draw them).
        private static readonly Color SymbolBackground = Colors.White;

        #region symbols

        /// <summary>
        /// The graph symbol of a tone point at its frequency and level (dB, the point holds tenths),
        /// moved aside by the symbol's offset when symbols of the other ears stand at the same place
        /// (the places registered in overlappingContents): by one offset for one such symbol, by
        /// two for more.
        /// </summary>
        public static WpfSymbolPoint GetWpfSymbolPoint(IMeasCond measCond, ITonePoint tonePoint, OverlappingContentsCordinator overlappingContents, ToneShape.PointStatus status)
        {
            var provider = WpfToneSymbolProvider.Instance;
            var symbol = WpfToneSymbolProvider.Convert(measCond, tonePoint);

            var spaceStatus = SpaceStatus.Empty;
            if (overlappingContents != null)
            {
                var side = MeasCondHelper.IsLeft(measCond) ? EarStates.Left : MeasCondHelper.IsRight(measCond) ? EarStates.Right : EarStates.Both;
                int otherCount, sameCount;
                overlappingContents.GetContents(side, tonePoint.Freq1, tonePoint.Intensity1, 0, out otherCount, out sameCount);
                spaceStatus = otherCount == 0 ? SpaceStatus.Empty : otherCount == 1 ? SpaceStatus.Right : SpaceStatus.RightLeft;
            }

            return new WpfSymbolPoint(tonePoint.Freq1, tonePoint.Intensity1 * .1D,
                provider.GetCachedPen(symbol),
                provider.GetCachedUIElement(symbol, SymbolBackground, status),
                provider.GetOffsetFactor(symbol, spaceStatus));
        }

        /// <summary>A tone point's symbol where nothing else stands (a symbol offered to the user).</summary>
        public static WpfSymbolPoint GetWpfSymbolPoint(IMeasCond measCond, ITonePoint tonePoint)
        {
            return GetWpfSymbolPoint(measCond, tonePoint, null, ToneShape.PointStatus.Normal);
        }

        /// <summary>The graph symbol of a speech point: at its level (dB, x) and score (%, y).</summary>
        public static WpfSymbolPoint GetWpfSymbolPoint(IMeasCond measCond, ISpeechPoint speechPoint, ToneShape.PointStatus status)
        {
            var provider = WpfSpeechSymbolProvider.Instance;
            var symbol = WpfSpeechSymbolProvider.Convert(measCond, speechPoint);

            return new WpfSymbolPoint(speechPoint.Intensity1 * .1D, speechPoint.Score,
                provider.GetCachedPen(symbol),
                provider.GetCachedUIElement(symbol, SymbolBackground, status),
                provider.GetOffsetFactor(symbol, SpaceStatus.Empty));
        }

        /// <summary>
        /// The mark shown when the ambient noise was measured and fine for every ear: a dot in the
        /// colour of an OK ambient noise status, at the given place.
        /// </summary>
        public static WpfSymbolPoint GetAmbientNoiseSymbol(double x, double y)
        {
            var color = ToneShape.GetMediaColorFromStatus(ToneShape.PointStatus.OK, false, true);
            var brush = new SolidColorBrush(color);
            var mark = new System.Windows.Shapes.Ellipse { Width = 8, Height = 8, Fill = brush };
            return new WpfSymbolPoint(x, y, new Pen(brush, 1), mark, new Point());
        }

        #endregion

        #region colours

        public static Color ToColor(RoutingSelection routing)
        {
            switch (routing)
            {
                case RoutingSelection.Left:
                    return Colors.Blue;
                case RoutingSelection.Right:
                    return Colors.Red;
                default:
                    return Colors.Black;
            }
        }

        public static Brush ToBrush(RoutingSelection routing)
        {
            return new SolidColorBrush(ToColor(routing));
        }

        public static Brush ToBrush(EarStates ear)
        {
            return ToBrush(EnumUtil.GetRouting(ear));
        }

        public static Color ToColor(this EarStates ear)
        {
            return ToColor(EnumUtil.GetRouting(ear));
        }

        #endregion

        #region Bekesy curves

        /// <summary>
        /// The points of a Bekesy sweep curve (frequency in Hz, level in dB) between the graph's
        /// lowest and highest frequency, in the curve's ear colour.
        /// </summary>
        public static WpfDataSeries GetDataSeries(BekesyCurve curve, double minFrequency, double maxFrequency)
        {
            var dataSeries = new WpfDataSeries { Stroke = GetCurveBrush(curve) };
            foreach (BekesyPoint point in curve.Curve)
            {
                if (point.Freq < minFrequency || point.Freq > maxFrequency)
                {
                    continue;
                }

                dataSeries.Points.Add(new SymbolPoint(point.Freq, point.Intensity1 / 10D));
            }

            return dataSeries;
        }

        /// <summary>An empty series for the points of a fixed-frequency Bekesy curve, in the curve's ear colour.</summary>
        public static WpfXXYDataSeries GetEmptyXXYDataSeries(BekesyCurve curve)
        {
            return new WpfXXYDataSeries { Stroke = GetCurveBrush(curve) };
        }

        private static Brush GetCurveBrush(BekesyCurve curve)
        {
            return ToBrush(EnumUtil.GetRouting(curve.SignalOutput1));
        }

        #endregion

        #region window helpers of BriteMex.GuiTools.WpfUtil

        public static System.Windows.Forms.DialogResult ShowFormsDialog(Visual owner, System.Windows.Forms.CommonDialog dialog)
        {
            return GuiTools.WpfUtil.ShowFormsDialog(owner, dialog);
        }

        /// <summary>The first element of the given type below element (depth first), or null.</summary>
        public static DependencyObject GetDescendantByType(DependencyObject element, Type type)
        {
            if (element == null)
            {
                return null;
            }

            if (type.IsInstanceOfType(element))
            {
                return element;
            }

            var frameworkElement = element as FrameworkElement;
            frameworkElement?.ApplyTemplate();

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var found = GetDescendantByType(VisualTreeHelper.GetChild(element, i), type);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        #endregion
    }
}
