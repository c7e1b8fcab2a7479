/*
 * Turns a set of tone audiograms into symbol series on a WpfAudiogramSymbolGraph. Update passes
 * the input through ToneAudiogramSortedList.ToList and registers every point that will be drawn
 * with overlappingContentsCordinator. It then rebuilds one primary and one secondary series per
 * audiogram and refreshes the graph. Registration must come first because
 * WpfUtil.GetWpfSymbolPoint receives the same coordinator for each symbol. The coordinator and
 * AudiogramSymbolCurves are shared state, rebuilt on every Update, and subclasses call this Update
 * before adding their own series.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BriteMex.Plugin.Aud.UILibrary;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin;
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Aud.UI.Graph
{
    /// <summary>
    /// A graph updater using ToneAudiograms
    /// </summary>
    public class UpdaterUsingToneAudiograms : IUpdater
    {
        protected readonly WpfAudiogramSymbolGraph UpdatedGraph;
        /// <summary>
        /// RegisterPoints clears and refills this on every update, so it only holds the points of
        /// the current data.
        /// </summary>
        private readonly OverlappingContentsCordinator overlappingContentsCordinator = new OverlappingContentsCordinator();
        /// <summary>
        /// Holds one entry per drawn audiogram, pairing each symbol with the tone point it was
        /// built from, for primary and secondary points alike; cleared at the start of each redraw.
        /// </summary>
        internal readonly List<AudiogramSymbolCurve> AudiogramSymbolCurves = new List<AudiogramSymbolCurve>();

        internal UpdaterUsingToneAudiograms(WpfAudiogramSymbolGraph graph)
        {
            this.UpdatedGraph = graph;
        }

        public static void SetAsTheUpdaterFor(WpfAudiogramSymbolGraph graph)
        {
            UpdaterUsingToneAudiograms tAud = new UpdaterUsingToneAudiograms(graph);

            graph.MyUpdater = tAud;
        }

        /// <summary>
        /// Update the Graph with new data.
        /// </summary>
        public virtual void Update(object updatingObject)
        {
            // Registration and drawing both take this one returned sequence; an argument that is
            // not such a sequence throws InvalidCastException.
            IEnumerable<IToneAudiogram> toneAudiograms = ToneAudiogramSortedList.ToList((IEnumerable<IToneAudiogram>)updatingObject);

            RegisterPoints(toneAudiograms);
            UpdateShapeSeries(toneAudiograms);
        }

        private void RegisterPoints(IEnumerable<IToneAudiogram> toneAudiograms)
        {
            overlappingContentsCordinator.ClearRegisteredPoints();

            foreach (IToneAudiogram tAud in toneAudiograms)
            {
                // Uses the same filters as drawing, so exactly the points that will be drawn are
                // registered.
                foreach (ITonePoint tp in tAud.Curve.Where(ShowInPrimaryCurve))
                {
                    bool? isOffset = WpfToneSymbolProvider.Instance.IsOffset(tAud.MeasCond, tp);
                    overlappingContentsCordinator.RegisterPoint(tAud.MeasCond, tp.Freq1, tp.Intensity1, 0, isOffset);
                }

                foreach (ITonePoint itp in tAud.Curve.Where(ShowInSecondaryCurve))
                {
                    // Secondary points are registered in their swapped form, so their coordinates
                    // match the symbols drawn later from the same swap.
                    ITonePoint tpp = GetSecondaryPoint(itp);
                    bool? isOffset = WpfToneSymbolProvider.Instance.IsOffset(tAud.MeasCond, tpp);
                    overlappingContentsCordinator.RegisterPoint(tAud.MeasCond, tpp.Freq1, tpp.Intensity1, 0, isOffset);
                }
            }
        }

        private void UpdateShapeSeries(IEnumerable<IToneAudiogram> toneAudiograms)
        {
            UpdatedGraph.ClearPrimaryShapeSeries();
            UpdatedGraph.ClearSecondaryShapeSeries();

            AudiogramSymbolCurves.Clear();

            // For each ear side, the measured flag starts false and turns true once a counted
            // point has an ambient noise status other than Empty. The all-OK flag starts true and
            // turns false once a counted point's status is not Valid. Example: statuses Valid and
            // Empty give measured true and all OK false.
            var ambientNoiseMeasured = new Dictionary<EarStates, bool>();
            var ambientNoiseMeasuredSec = new Dictionary<EarStates, bool>();
            var ambientNoiseAllOK = new Dictionary<EarStates, bool>();
            var ambientNoiseAllOKSec = new Dictionary<EarStates, bool>();

            foreach (IToneAudiogram tAud in toneAudiograms)
            {
                EarStates earState = MeasCondHelper.GetSide(tAud.MeasCond);

                if (!ambientNoiseMeasured.ContainsKey(earState))
                {
                    ambientNoiseMeasured.Add(earState, false);
                }
                if (!ambientNoiseMeasuredSec.ContainsKey(earState))
                {
                    ambientNoiseMeasuredSec.Add(earState, false);
                }
                if (!ambientNoiseAllOK.ContainsKey(earState))
                {
                    ambientNoiseAllOK.Add(earState, true);
                }
                if (!ambientNoiseAllOKSec.ContainsKey(earState))
                {
                    ambientNoiseAllOKSec.Add(earState, true);
                }

                WpfSymbolDataSeries primaryShape = new WpfSymbolDataSeries();
                WpfSymbolDataSeries secondaryShape = new WpfSymbolDataSeries();
                AudiogramSymbolCurve tonePoints = new AudiogramSymbolCurve(tAud.MeasCond, true);

                foreach (ITonePoint tPoint in tAud.Curve)
                {
                    // Only points with a valid intensity on a tone measurement count toward the
                    // ambient noise flags.
                    if (tPoint.Intensity1 != DataConstant.invalidIntensity && tAud.MeasCond.IsTone)
                    {
                        if (tPoint.AmbientNoiseStatus.Status != Status.Empty)
                        {
                            ambientNoiseMeasured[earState] = true;
                        }
                        if (tPoint.AmbientNoiseStatus.Status != Status.Valid)
                        {
                            ambientNoiseAllOK[earState] = false;
                        }
                    }
                }

                foreach (ITonePoint tPoint in tAud.Curve.Where(ShowInPrimaryCurve))
                {
                    const ToneShape.PointStatus additionalStatus = ToneShape.PointStatus.None;

                    WpfSymbolPoint wayPoint = WpfUtil.GetWpfSymbolPoint(tAud.MeasCond, tPoint, overlappingContentsCordinator, additionalStatus);
                    primaryShape.AddToPoints(wayPoint);
                    tonePoints.TonePoints.Add(new Tuple<WpfSymbolPoint, ITonePoint>(wayPoint, tPoint));                   
                }

                // Repeats the flag accumulation for the secondary values, over the swapped copy of
                // every point.
                foreach (ITonePoint itPoint in tAud.Curve)
                {
                    ITonePoint tPoint = GetSecondaryPoint(itPoint);

                    if (tPoint.Intensity1 != DataConstant.invalidIntensity && tAud.MeasCond.IsTone)
                    {
                        if (tPoint.AmbientNoiseStatus.Status != Status.Empty)
                        {
                            ambientNoiseMeasuredSec[earState] = true;
                        }
                        if (tPoint.AmbientNoiseStatus.Status != Status.Valid)
                        {
                            ambientNoiseAllOKSec[earState] = false;
                        }
                    }
                }

                foreach (ITonePoint itPoint in tAud.Curve.Where(ShowInSecondaryCurve))
                {
                    ITonePoint tPoint = GetSecondaryPoint(itPoint);

                    const ToneShape.PointStatus additionalStatus = ToneShape.PointStatus.None;

                    WpfSymbolPoint pPoint = WpfUtil.GetWpfSymbolPoint(tAud.MeasCond, tPoint, overlappingContentsCordinator, additionalStatus);
                    secondaryShape.AddToPoints(pPoint);
                    tonePoints.TonePoints.Add(new Tuple<WpfSymbolPoint, ITonePoint>(pPoint, tPoint));      
                }

                // Each audiogram adds one curve entry plus one primary and one secondary series,
                // even when a series has no points.
                AudiogramSymbolCurves.Add(tonePoints);
                
                UpdatedGraph.AddToPrimaryShapeSeries(primaryShape);
                UpdatedGraph.AddToSecondaryShapeSeries(secondaryShape);
            }

            // The graph is refreshed once, after all audiograms are added.
            UpdatedGraph.Refresh();
        }

        internal void ShowAccumulatedAmbientNoiseStatus(WpfSymbolDataSeries allOkDataSeries, Dictionary<EarStates, bool> ambientNoiseMeasured, Dictionary<EarStates, bool> ambientNoiseAllOK)
        {
            // Each of Left, Right and Sum must be either absent or both measured and all OK.
            // Example: Left present with both flags true, and Right and Sum absent, shows the
            // symbol; Left with all OK false hides it. Empty dictionaries always show it.
            bool showSymbol = ((!ambientNoiseMeasured.ContainsKey(EarStates.Left) || ambientNoiseMeasured[EarStates.Left]) && (!ambientNoiseAllOK.ContainsKey(EarStates.Left) || ambientNoiseAllOK[EarStates.Left])) &&
                              ((!ambientNoiseMeasured.ContainsKey(EarStates.Right) || ambientNoiseMeasured[EarStates.Right]) && (!ambientNoiseAllOK.ContainsKey(EarStates.Right) || ambientNoiseAllOK[EarStates.Right])) &&
                              ((!ambientNoiseMeasured.ContainsKey(EarStates.Sum) || ambientNoiseMeasured[EarStates.Sum]) && (!ambientNoiseAllOK.ContainsKey(EarStates.Sum) || ambientNoiseAllOK[EarStates.Sum]));

            if (showSymbol)
            {
                allOkDataSeries.AddToPoints(WpfUtil.GetAmbientNoiseSymbol(325, 105));
            }
        }

        private static ITonePoint GetSecondaryPoint(ITonePoint tonePoint)
        {
            // The copy swaps primary and secondary values so a secondary reading passes through
            // the same symbol code as a primary one. Intensity1 30 and IntensitySecondary 45
            // become 45 and 30, and Intensity2 and StatusSecondary are set invalid.
            return new TonePoint(tonePoint)
            {
                Intensity1 = tonePoint.IntensitySecondary,
                Intensity2 = DataConstant.invalidIntensity,
                Status = tonePoint.StatusSecondary,
                StatusSecondary = TPointStatus.Invalid,
                IntensitySecondary = tonePoint.Intensity1
            };
        }

        private static bool ShowInPrimaryCurve(ITonePoint tonePoint)
        {
            // Points with an invalid primary intensity are left out of the primary series and of
            // overlap registration.
            return tonePoint.Intensity1 != DataConstant.invalidIntensity;
        }

        private static bool ShowInSecondaryCurve(ITonePoint tonePoint)
        {
            // The same rule applies to the secondary value, checked on the unswapped point.
            return tonePoint.IntensitySecondary != DataConstant.invalidIntensity;
        }
    }
}
