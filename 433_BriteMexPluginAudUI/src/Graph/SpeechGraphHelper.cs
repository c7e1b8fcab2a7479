using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UILibrary.Graph;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Aud.UI.Graph
{
    /// <summary>
    /// The speech graph's symbol size and its norm curve with the level ruler (the speech view and the
    /// speech print). The norm points are read in the units of the speech points (SpeechPoint): level in
    /// tenths of a dB, score in hundredths of a percent (5000 = 50 %); the callers divide findX50Pcnt by
    /// 10 to get dB. The norm files themselves show their units nowhere.
    /// </summary>
    public static class SpeechGraphHelper
    {
        private const double HalfScore = 5000;

        /// <summary>
        /// The absolute symbol size from the configured relative size, as the other graphs of the
        /// plugin compute it (WPFPediatricView, WPFLoudnessScalingView, WpfTinnitusView).
        /// </summary>
        public static double CalcAbsoluteSymbolSize(double relativeSymbolSize)
        {
            double pixelsPerCm = 0.015;
            return pixelsPerCm * ShapeSettings.Default.SymbolSizeCombined * relativeSymbolSize;
        }

        /// <summary>
        /// Adds the norm curve as a line (dB, %) without symbols. False when there is no norm data
        /// (SpeechNormData.Load gives null for a missing or unreadable file) or it has no points.
        /// </summary>
        public static bool AddNormCurve(SpeechNormData normData, List<WpfDataSeries> series)
        {
            if (normData == null || normData.Count == 0)
            {
                return false;
            }

            var dataSeries = new WpfDataSeries { ShowSymbolPoints = false };
            foreach (SpeechNormPoint point in normData.OrderBy(p => p.intensity))
            {
                dataSeries.Points.Add(new SymbolPoint(point.intensity / 10D, point.score / 100D));
            }

            series.Add(dataSeries);
            return true;
        }

        /// <summary>
        /// Adds the level ruler starting at the norm curve's 50 % point, so its ticks (set on the ruler
        /// shape) count the dB above the norm's threshold. Where on the score axis it is drawn is not
        /// shown; it is drawn on the 50 % line it starts from.
        /// </summary>
        public static void AddRuler(SpeechNormData normData, List<HorizontalRuler> series, double fontSize, FontFamily fontFamily)
        {
            series.Add(new HorizontalRuler
            {
                StartPoint = new Point(findX50Pcnt(normData) / 10D, HalfScore / 100D),
                Stroke = Brushes.Black,
                StrokeThickness = 1,
                FontSize = fontSize,
                FontFamily = fontFamily,
                FontWeight = FontWeights.Normal,
                FontStretch = FontStretches.Normal,
                FontStyle = FontStyles.Normal
            });
        }

        /// <summary>
        /// The level (tenths of a dB) where the norm curve reaches 50 %: straight-line interpolation
        /// between the two neighbouring points (in level order) around 50 %, as SrtCalculation does for
        /// a measured curve. A curve that never crosses 50 % gives the level of its point nearest to it.
        /// </summary>
        public static double findX50Pcnt(SpeechNormData normData)
        {
            List<SpeechNormPoint> points = normData.OrderBy(p => p.intensity).ToList();
            for (int i = 0; i < points.Count; i++)
            {
                if (points[i].score == HalfScore)
                {
                    return points[i].intensity;
                }

                if (i > 0 && (points[i - 1].score - HalfScore) * (points[i].score - HalfScore) < 0)
                {
                    SpeechNormPoint below = points[i - 1];
                    SpeechNormPoint above = points[i];
                    return below.intensity + (HalfScore - below.score) * (above.intensity - below.intensity) / (double)(above.score - below.score);
                }
            }

            return points.OrderBy(p => Math.Abs(p.score - HalfScore)).First().intensity;
        }
    }
}
