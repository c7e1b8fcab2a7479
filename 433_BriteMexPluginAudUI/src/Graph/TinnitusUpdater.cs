/*
 * Draws tinnitus evaluations over the active retest audiograms. Each update first lets the base
 * redraw those audiograms and sets the date label. It then gathers pitch/loudness match marks and
 * hearing-threshold dots into one series added to the primary shapes. The redraw must come first
 * because the base clears the primary and secondary series, which would erase marks added earlier.
 * Symbols are labels colored by ear. The evaluation equal to the handler's active one is drawn
 * bold and is the only one whose threshold dots appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BriteMex.Plugin.Aud.UILibrary;
using System.Windows;
using BriteMex.Plugin.Aud.Logic;
using System.Windows.Media;
using System.Windows.Controls;

namespace BriteMex.Plugin.Aud.UI.Graph
{
    public sealed class TinnitusUpdater : UpdaterUsingToneAudiograms
    {
        internal TinnitusUpdater(WpfAudiogramSymbolGraph graph) : base(graph)
        {                
        }

        /// <summary>
        /// Hides the base static of the same name, so the graph is given a TinnitusUpdater rather
        /// than a plain tone-audiogram updater.
        /// </summary>
        public static new void SetAsTheUpdaterFor(WpfAudiogramSymbolGraph graph)
        {
            TinnitusUpdater tAud = new TinnitusUpdater(graph);

            graph.MyUpdater = tAud;
        }

        public override void Update(object updatingObject)
        {
            UpdateGraphLabel();

            WpfSymbolDataSeries pitchLoudnessMatchingWpfSeries = new WpfSymbolDataSeries();
            // Expects a sequence of TinnitusEvalData; any other type throws InvalidCastException.
            IEnumerable<TinnitusEvalData> tinnitusEvalDataColl = (IEnumerable<TinnitusEvalData>)updatingObject;
            TinnitusEvalData activeEvaluation = TinnitusDataHandler.Instance.ActiveEvaluation;

            foreach (TinnitusEvalData tinnitusEvalData in tinnitusEvalDataColl)
            {
                bool isActive = activeEvaluation.Equals(tinnitusEvalData);

                foreach (TinnitusEar tinnitusEar in TinnitusDataHelper.TinnitusEars)
                {
                    TinnitusEvalSingle tinnitusEvalSingle = tinnitusEvalData[tinnitusEar];
                    // A T mark needs both a pitch and a loudness match and is skipped when the
                    // pitch match used the masking signal. It sits at the pitch frequency and the
                    // loudness level.
                    if (tinnitusEvalSingle.PitchMatching != null && tinnitusEvalSingle.LoudnessMatching != null && tinnitusEvalSingle.PitchMatching.Signal != Signal.Masking)
                    {
                        WpfSymbolPoint symbol = CreateTinnitusMatchingWpfSymbol(tinnitusEvalSingle.PitchMatching.Frequency, tinnitusEvalSingle.LoudnessMatching.Level_dB, tinnitusEar, isActive);
                        pitchLoudnessMatchingWpfSeries.AddToPoints(symbol);
                    }

                    // Threshold dots are drawn only for the active evaluation, so other
                    // evaluations show just their T marks.
                    if (tinnitusEvalSingle.HearingThreshold != null && isActive)
                    {
                        WpfSymbolPoint symbol = CreateTinnitusHLThresholdWpfSymbol(tinnitusEvalSingle.HearingThreshold.Frequency, tinnitusEvalSingle.HearingThreshold.Level_dB, tinnitusEar);
                        pitchLoudnessMatchingWpfSeries.AddToPoints(symbol);
                    }
                }
            }

            UpdatedGraph.AddToPrimaryShapeSeries(pitchLoudnessMatchingWpfSeries);
            UpdatedGraph.Refresh();
        }

        private void UpdateGraphLabel()
        {
            Tuple<IEnumerable<IToneAudiogram>, DateTime> reTestedToneAudiograms = TinnitusDataHandler.Instance.GetActiveToneAudiograms();
            Label label = (Label)UpdatedGraph.GetForeignElementWhere(element => element is Label);

            // With no active audiograms the base still runs with an empty list, which clears the
            // graph's series, and the label says none was found.
            if (reTestedToneAudiograms == null || !reTestedToneAudiograms.Item1.Any())
            {
                base.Update(new List<IToneAudiogram>());
                label.Content = AudStringResources.NoAudiogramFound;
                return;
            }

            base.Update(reTestedToneAudiograms.Item1);
            // Shows the date returned with the audiograms in the current culture's short date
            // format.
            label.Content = reTestedToneAudiograms.Item2.ToShortDateString();
        }

        private static WpfSymbolPoint CreateTinnitusMatchingWpfSymbol(double freq, double level, TinnitusEar ear, bool bold)
        {
            Label tMark = new Label() { FontSize = 12, FontFamily = bold ? new System.Windows.Media.FontFamily("Tahoma") : new System.Windows.Media.FontFamily("Aliquam"), FontWeight = bold ? FontWeights.Bold : FontWeights.Regular, Foreground = GetBrush(ear), Background = Brushes.Transparent, BorderThickness = new Thickness(0d), Margin = new Thickness(0d), Padding = new Thickness(0d), Content = "T" };
            return new WpfSymbolPoint(freq, level, new Pen(), tMark, new Point(0.0, 0.0));
        }

        private static WpfSymbolPoint CreateTinnitusHLThresholdWpfSymbol(double freq, double level, TinnitusEar ear)
        {
            Label lTag = new Label() { FontSize = 12, FontWeight = FontWeights.Bold, Foreground = GetBrush(ear), Background = Brushes.Transparent, BorderThickness = new Thickness(0d), Margin = new Thickness(0d), Padding = new Thickness(0d), Content = "●" };
            // The offset moves the dot a tenth of a symbol size vertically off the exact threshold
            // point.
            return new WpfSymbolPoint(freq, level, new Pen(), lTag, new Point(0.0, -0.1));
        }

        private static Brush GetBrush(TinnitusEar ear)
        {
            // Only Left, Right and Both have colors (blue, red, black); any other value throws.
            switch (ear)
            {
                case TinnitusEar.Left:
                    return Brushes.Blue;
                case TinnitusEar.Right:
                    return Brushes.Red;
                case TinnitusEar.Both:
                    return Brushes.Black;
                default:
                    throw new ArgumentException("Unknown TinnitusEar: " + ear);
            }
        }
    }
}
