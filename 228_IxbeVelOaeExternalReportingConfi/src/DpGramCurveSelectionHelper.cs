using System.Collections.Generic;
using System.Linq;
using IxbeVel.Oae.DpGramConfigurationModel.Interface;
using IxbeVel.Oae.Interface;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using Ear = BriteMex.Plugin.Oae.Common.Types.Ear;
using CurveId = BriteMex.Plugin.Oae.Common.Types.CurveId;

namespace IxbeVel.Oae.ExternalReportingConfigurationProvider
{
    /// <summary>
    /// Built from a snapshot of the selection list; later changes to options are seen only through
    /// a new instance sent by a new command.
    /// </summary>
    class DpGramCurveSelectionHelper : IDpGramCurveSelection
    {
        Dictionary<Interface.Ear, HistoricalSelectionOneEar> _selectedHistoricalCurves = new Dictionary<Interface.Ear, HistoricalSelectionOneEar>();
        
        public DpGramCurveSelectionHelper(List<HistoricalSelectionOneEar> selectedHistoricalCurves)
        {
            // Only the first entry per ear is used. An ear with no entry is stored as null, and
            // both queries then return false for that ear.
            // The plug-in's Ear (461) names its ears Left and Right (its members are
            // iterated as the list of ears, so no other names are added to it).
            _selectedHistoricalCurves[Interface.Ear.LeftEar] = selectedHistoricalCurves.FirstOrDefault(x => x.Ear == Ear.Left);
            _selectedHistoricalCurves[Interface.Ear.RightEar] = selectedHistoricalCurves.FirstOrDefault(x => x.Ear == Ear.Right);
        }

        /// <summary>
        /// A curve matches only when both the data-set timestamp and the curve index are equal.
        /// </summary>
        bool IDpGramCurveSelection.IsHighlightedCurve(Interface.Ear ear, int curveIx, System.DateTime dataSetTimeStamp)
        {
            if (_selectedHistoricalCurves[ear] == null)
                return false;

            var highlightedCurve = _selectedHistoricalCurves[ear].HighlightedCurve;

            return highlightedCurve.TimeStamp == dataSetTimeStamp && highlightedCurve.CurveIx == curveIx;
        }

        bool IDpGramCurveSelection.ShowCurve(Interface.Ear ear, int curveIx, System.DateTime dataSetTimeStamp)
        {
            if (_selectedHistoricalCurves[ear] == null)
                return false;
            
            return _selectedHistoricalCurves[ear].SelectedCurves.FirstOrDefault(x => x.TimeStamp == dataSetTimeStamp && x.CurveIx == curveIx) != null;
        }
    }
}
