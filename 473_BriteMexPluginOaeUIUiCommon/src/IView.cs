/*
 * Defines the contract between a caller and a graph view that shows curves separately for each
 * ear. Every method takes an Ear first, so one view instance serves both ears. The caller pushes
 * data and selection state in through methods and write-only properties. The view reports user
 * actions back through three events.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    #region Common Methods

    /// <summary>
    /// TCurve must implement ICurve, so both UpdateViewOneCurve and the historical dictionary
    /// accept only ICurve-based curve objects.
    /// </summary>
    public interface IView<TCurve>
        where TCurve : BriteMex.Plugin.Oae.Common.Types.ICurve
    {
        /// <summary>
        /// The payload pairs an ear and a curve index with a boolean, matching one slot of the
        /// array passed to SetCurveVisibility.
        /// </summary>
        event EventHandler<EventArgs<BriteMex.Plugin.Oae.Common.Types.Ear, int, bool>> CurveVisibilityChanged;
        event EventHandler<EventArgs<BriteMex.Plugin.Oae.Common.Types.PointId>> PointSelected;
        event EventHandler<EventArgs<BriteMex.Plugin.Oae.Common.Types.Ear, int>> CurveSelected;
        /// <summary>
        /// These properties are setter-only, so callers cannot read the current ear, mode or layout
        /// back from the view and must track it themselves.
        /// </summary>
        BriteMex.Plugin.Oae.Common.Types.Ear SelectedEar { set; }
        BriteMex.Plugin.Oae.Common.Types.ViewMode ViewMode { set; }
        BriteMex.Plugin.Oae.Common.Types.DualGraphView DualGraphView { set; }
        void SetCurveVisibility(BriteMex.Plugin.Oae.Common.Types.Ear ear, bool[] curveVisibility);
        void ClearCurve(BriteMex.Plugin.Oae.Common.Types.Ear ear, int curveIndex, bool liveCurve = false);
        void ClearAll(BriteMex.Plugin.Oae.Common.Types.Ear ear);
        void ResetZoom(BriteMex.Plugin.Oae.Common.Types.Ear ear);
        void SetLegendEnabledState(BriteMex.Plugin.Oae.Common.Types.Ear ear, bool enabled);
        void UpdateMeatalResponse(BriteMex.Plugin.Oae.Common.Types.Ear ear, BriteMex.Plugin.Oae.Common.Types.MeatalResponse meatalResponse, int curveIndex, bool liveCurve);
        void UpdateVisibilityForHistoricalDataPanel(BriteMex.Plugin.Oae.Common.Types.Ear ear, bool visible);
        /// <summary>
        /// Selection here uses an int curve id; historical curves use
        /// SetSelectedHistoricalCurveAndPoint with a HistoricalCurveId instead.
        /// </summary>
        void SetSelectedCurveAndPoint(BriteMex.Plugin.Oae.Common.Types.Ear ear, int selectedCurveId, int selectedPointIndex, bool setCurveInForeground=true, bool forceRefresh=false);
        void SelectLegendDataTabItem(BriteMex.Plugin.Oae.Common.Types.Ear ear, bool IsSelected);
        void ToggleMeasurementCurveOnLegendLine(BriteMex.Plugin.Oae.Common.Types.Ear ear, int liveCurveId, bool isEnabled);
        /// <summary>
        /// With the defaults, the next curve is chosen by z-order, walking forward.
        /// </summary>
        int GetNextSelectedCurve(BriteMex.Plugin.Oae.Common.Types.Ear ear, bool byZOrder = true, bool reverse = false);
       
        #region Methods specific to HistoricalProbeFit Multiple curve working
         
        /// <summary>
        /// Curves are keyed by HistoricalCurveId rather than by position.
        /// </summary>
        void UpdateViewAllHistoricalCurves(BriteMex.Plugin.Oae.Common.Types.Ear ear, Dictionary<BriteMex.Plugin.Oae.Common.Types.HistoricalCurveId, TCurve> curves, int pointIndex);
        void SetSelectedHistoricalCurveAndPoint(BriteMex.Plugin.Oae.Common.Types.Ear ear, BriteMex.Plugin.Oae.Common.Types.HistoricalCurveId selectedCurveId, int selectedPointIndex, bool setCurveInForeground = true, bool forceRefresh = false);

        #endregion

        /// <summary>
        /// Only norm-area points and a point index are passed here; curve data arrives separately
        /// through UpdateViewOneCurve.
        /// </summary>
        void UpdateViewAllCurves(BriteMex.Plugin.Oae.Common.Types.Ear ear, Point[] normdataArea, int pointIndex);
        void UpdateNormArea(BriteMex.Plugin.Oae.Common.Types.Ear ear, Point[] normdataArea, bool forceRefresh=false);

        void UpdateViewOneCurve(BriteMex.Plugin.Oae.Common.Types.Ear ear, TCurve curve, int curveIndex, int pointIndex);
        void UpdateCurveComment(BriteMex.Plugin.Oae.Common.Types.Ear ear, int curveIndex, string comment);
        bool ShowContextMenu(BriteMex.Plugin.Oae.Common.Types.Ear ear);
    }
    #endregion
}
