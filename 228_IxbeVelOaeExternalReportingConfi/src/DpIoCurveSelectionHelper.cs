/*
 * Answers, per ear, whether a curve is highlighted or selected. A curve is identified by its index
 * together with its data set's timestamp, and both must match.
 */
namespace IxbeVel.Oae.ExternalReportingConfigurationProvider
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using IxbeVel.Oae.DpIoConfigurationModel.Interface;
    using IxbeVel.Oae.Interface;
    using BriteMex.Plugin.Oae.Common.OaeConfiguration;

    internal class DpIoCurveSelectionHelper : IDpIoCurveSelection
    {
        private Dictionary<Ear, HistoricalSelectionOneEar> _selectedHistoricalCurves = new Dictionary<Ear, HistoricalSelectionOneEar>();

        public DpIoCurveSelectionHelper(List<HistoricalSelectionOneEar> selectedHistoricalCurves)
        {
            // Both Left and Right are always stored, as null when the list has no entry for that
            // ear; only the first matching entry counts, and a null list throws.
            _selectedHistoricalCurves[Ear.Left] = selectedHistoricalCurves.FirstOrDefault(x => x.Ear == BriteMex.Plugin.Oae.Common.Types.Ear.Left);
            _selectedHistoricalCurves[Ear.Right] = selectedHistoricalCurves.FirstOrDefault(x => x.Ear == BriteMex.Plugin.Oae.Common.Types.Ear.Right);
        }

        bool IDpIoCurveSelection.IsHighlightedCurve(Ear ear, int curveIx, DateTime dataSetTimeStamp)
        {
            // Any ear other than Left or Right throws KeyNotFoundException here, because only
            // those two keys exist.
            if (_selectedHistoricalCurves[ear] == null)
            {
                return false;
            }

            var highlightedCurve = _selectedHistoricalCurves[ear].HighlightedCurve;
            return highlightedCurve.TimeStamp == dataSetTimeStamp && highlightedCurve.CurveIx == curveIx;
        }

        bool IDpIoCurveSelection.ShowCurve(Ear ear, int curveIx, DateTime dataSetTimeStamp)
        {
            if (_selectedHistoricalCurves[ear] == null)
            {
                return false;
            }

            // True as soon as one selected entry matches both timestamp and index, so duplicate
            // entries make no difference.
            return _selectedHistoricalCurves[ear].SelectedCurves.FirstOrDefault(x => x.TimeStamp == dataSetTimeStamp && x.CurveIx == curveIx) != null;
        }
    }
}
