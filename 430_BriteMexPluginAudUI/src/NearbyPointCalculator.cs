/*
 * Finds the tone points of the shown audiograms that lie inside a symbol-sized box around a
 * clicked graph position, and chooses which entry a context menu should preselect. The constructor
 * builds a one-point reference from the current measurement settings and caches its legend text
 * info. Calculate runs the search. It puts the settings point in front when no found point has the
 * same legend text info. It then stores the list and the chosen index in TonePointsForGui and
 * IndexToSelect. Only the first call to Calculate does any work; later calls keep that first
 * result.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BriteMex.BaseGraph;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using IToneAudiogram=BriteMex.Plugin.Aud.IToneAudiogram;

namespace BriteMex.Plugin.Aud.UI
{
    internal class NearbyPointCalculator
    {
        private readonly IList<IToneAudiogram> _toneAudiograms;
        private readonly IGraphGetter _graphGetter;
        /// <summary>
        /// Picks the combined or the split symbol size, which sets the width of the search box.
        /// </summary>
        private readonly bool _combined;
        /// <summary>
        /// When true, the point built from the settings has its channels swapped even if channel 1
        /// carries the stimulus.
        /// </summary>
        private readonly bool _storeChannel2Override;
        private readonly IMeasurementSettings _currentMs;
        /// <summary>
        /// Each call to ShouldWeAddPointFromMeasurementSettings compares the found points against
        /// this cached value.
        /// </summary>
        private readonly LegendTextInfo _legendTextInfoFromCurrentMs;
        /// <summary>
        /// Set at the end of Calculate, so any further Calculate call returns at once.
        /// </summary>
        private bool _calculationDone;

        /// <summary>
        /// Stays null until Calculate has run. After Calculate it is never empty, because an empty
        /// search always gets the settings point added.
        /// </summary>
        internal List<TonePointRef> TonePointsForGui { get; private set; }
        internal int IndexToSelect { get; private set; }

        internal NearbyPointCalculator(IList<IToneAudiogram> toneAudiograms, IGraphGetter graphGetter, bool combined, bool storeChannel2Override, IMeasurementSettings currentMs)
        {
            _toneAudiograms = toneAudiograms;
            _graphGetter = graphGetter;
            _combined = combined;
            _storeChannel2Override = storeChannel2Override;
            _currentMs = currentMs;

            // This instance is built only to read its legend info; AddPointFromMeasurementSettings
            // builds a new one to insert.
            var pointFromCurrentMs = GetPointFrom(_currentMs, _storeChannel2Override);
            _legendTextInfoFromCurrentMs = pointFromCurrentMs.GetLegendTextInfo();
        }

        internal void Calculate(PointF inPoint, EarStates[] earMatchSet, bool maskingOn, GraphContextMenuMode menuMode)
        {
            if (_calculationDone) return;

            var nearbyPoints = FindCurvePoints(inPoint, earMatchSet, maskingOn, menuMode);
            // Read before the settings point can be added, so GetIndexToSelect knows whether the
            // search itself found anything.
            bool foundNearbyPoints = nearbyPoints.Any();

            if (ShouldWeAddPointFromMeasurementSettings(nearbyPoints))
                AddPointFromMeasurementSettings(nearbyPoints);

            TonePointsForGui = nearbyPoints;
            IndexToSelect = GetIndexToSelect(nearbyPoints, foundNearbyPoints);

            _calculationDone = true;
        }

        private List<TonePointRef> FindCurvePoints(PointF inPoint, EarStates[] earMatchSet, bool maskingOn, GraphContextMenuMode menuMode)
        {
            // In any mode other than CM_SELECT the search finds nothing, so the list ends up
            // holding only the settings point.
            if (menuMode != GraphContextMenuMode.CM_SELECT)
                return new List<TonePointRef>();

            // Range wie in MouseDown fuer andere Menues festgelegt.
            PointF topLeft = GetSearchRange(inPoint, true);
            PointF bottomRight = GetSearchRange(inPoint, false);

            var nearbyPoints = new List<TonePointRef>();
            // A null audiogram list gives an empty result, the same as no hits.
            if (_toneAudiograms == null) return nearbyPoints;

            foreach (var toneAudiogram in _toneAudiograms)
            {
                // A curve is skipped if it has no points or if the ear of its stimulus output is
                // not in earMatchSet.
                var audiogramEar = MeasCondHelper.SignalOutputToEar(MeasCondHelper.GetStimulusOutput(toneAudiogram.MeasCond));
                if (toneAudiogram.Curve.Count == 0 || !earMatchSet.Any(e => e == audiogramEar))
                    continue;

                // where some points of the audioscurve in range?
                for (int i = 0; i < toneAudiogram.Curve.Count; i++)
                {
                    var tonePoint = toneAudiogram.Curve[i];

                    // test for Intensity1
                    var curvePoint = new PointF(tonePoint.Freq1, tonePoint.Intensity1);
                    // The comparisons are strict, so a point lying exactly on the box edge is not
                    // matched. A match also needs the topLeft coordinates to be smaller than the
                    // bottomRight ones on both axes.
                    bool curvePointIsSelected =
                        (curvePoint.X > topLeft.X) && (curvePoint.X < bottomRight.X) &&
                        (curvePoint.Y > topLeft.Y) && (curvePoint.Y < bottomRight.Y);

                    // test for IntensitySecondary 
                    curvePoint = new PointF(tonePoint.Freq1, tonePoint.IntensitySecondary);
                    // The secondary intensity is tested at the same Freq1 as the primary one.
                    bool curvePointSecondaryIsSelected =
                        (curvePoint.X > topLeft.X) && (curvePoint.X < bottomRight.X) &&
                        (curvePoint.Y > topLeft.Y) && (curvePoint.Y < bottomRight.Y);

                    // if masking is on, we must show the points in logical order
                    if (maskingOn)
                    {
                        // With masking on, the primary entry comes before the secondary entry for
                        // the same point; the third TonePointRef argument marks the secondary
                        // entry.
                        if (curvePointIsSelected)
                            nearbyPoints.Add(new TonePointRef(toneAudiogram, i, false, true));
                        if (curvePointSecondaryIsSelected)
                            nearbyPoints.Add(new TonePointRef(toneAudiogram, i, true, true));
                    }
                    else
                    {
                        // With masking off the order is reversed: the secondary entry comes first.
                        if (curvePointSecondaryIsSelected)
                            nearbyPoints.Add(new TonePointRef(toneAudiogram, i, true, true));
                        if (curvePointIsSelected)
                            nearbyPoints.Add(new TonePointRef(toneAudiogram, i, false, true));
                    }
                }
            }
            return nearbyPoints;
        }

        private int GetIndexToSelect(List<TonePointRef> tonePoints, bool foundNearbyPoints)
        {
            // With no hits, the list holds only the inserted settings point, so index 0 selects
            // it.
            if (!foundNearbyPoints)
                return 0;

            // Hash codes are compared, and the last match wins. For example, if entries 1 and 3
            // match, the result is 3. Index 0 is kept when nothing matches, and this index also
            // counts any inserted settings point.
            int desiredHashCode = (new MeasCond(_currentMs.MeasCond)).GetHashCode();
            int indexOfSelectedItem = 0;

            for (int cnt = 0; cnt < tonePoints.Count; cnt++)
            {
                if (tonePoints[cnt].toneAudiogram.MeasCond.GetHashCode() == desiredHashCode)
                    indexOfSelectedItem = cnt;
            }
            return indexOfSelectedItem;
        }

        private bool ShouldWeAddPointFromMeasurementSettings(List<TonePointRef> nearbyPoints)
        {
            // An empty list always receives the settings point.
            if (!nearbyPoints.Any())
                return true;

            var legendTextInfosOfNearbyPoints = nearbyPoints.Select(tpr => tpr.GetLegendTextInfo()).ToList();
            bool foundPointCorrespondingToMeasurementSettings = legendTextInfosOfNearbyPoints.Any(legendTextInfo => _legendTextInfoFromCurrentMs.Equals(legendTextInfo));

            return !foundPointCorrespondingToMeasurementSettings;
        }

        private void AddPointFromMeasurementSettings(List<TonePointRef> tonePoints)
        {
            var pointFromCurrentMs = GetPointFrom(_currentMs, _storeChannel2Override);
            // Inserted at index 0, so the settings point is the first menu entry.
            tonePoints.Insert(0, pointFromCurrentMs);
        }

        private static TonePointRef GetPointFrom(IMeasurementSettings currentMs, bool storeChannel2Override)
        {
            var measCond = new MeasCond(currentMs.MeasCond);
            var tonePoint = new TonePoint(currentMs.TonePoint);

            // Both the MeasCond copy and the TonePoint copy are swapped together, so they stay
            // consistent.
            if (!currentMs.IsCh1Stimulus() || storeChannel2Override)
            {
                measCond.Swap();
                tonePoint.Swap();
            }

            // Runs after any swap, so it writes the Intensity2 of the swapped copy.
            if (!MeasCondHelper.IsMaskingOn(currentMs))
                tonePoint.Intensity2 = -32767;

            var tonePoints = new TonePointSortedList();
            // The key comes from currentMs.TonePoint.Freq1, not from the possibly swapped copy.
            tonePoints.Add(currentMs.TonePoint.Freq1, tonePoint);

            // Index 0 is the only point in this one-entry list. The last flag is false here and
            // true for every point found on a curve.
            return new TonePointRef(new ToneAudiogramData(measCond, tonePoints), 0, false, false);
        }

        private PointF GetSearchRange(PointF inPoint, bool isUpperLeft)
        {
            // The left-ear graph is used for the coordinate conversion whatever ear the curves
            // belong to.
            var iGraphUpperLeft = _graphGetter.GetGraph(EarStates.Left);

            float symbolSize = ToneShape.CalcAbsSymbolHeight(_combined ? ToneShape.SymbolSizeCombined : ToneShape.SymbolSizeSplit, iGraphUpperLeft);
            var topLeftScreenCoord = iGraphUpperLeft.ToScreen(inPoint);
            // The box is the symbol height wide on each side of the click. For example, a symbol
            // size of 13 gives offsets of -6 and +6, a 12-pixel box.
            if (isUpperLeft)
                topLeftScreenCoord.Offset((-(int)symbolSize / 2), -(int)(symbolSize / 2));
            else
                topLeftScreenCoord.Offset((int)symbolSize / 2, (int)(symbolSize / 2));

            // The shifted screen corner is converted back into graph coordinates (frequency,
            // intensity) for the comparison in FindCurvePoints.
            var graphPointFFromScreenCoord = iGraphUpperLeft.ToGraph(topLeftScreenCoord);
            return new PointF(graphPointFFromScreenCoord.X, graphPointFFromScreenCoord.Y);
        }
    }
}
