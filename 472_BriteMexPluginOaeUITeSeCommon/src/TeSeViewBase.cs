/*
 * A WPF measure control that shows TE/SE OAE data for both ears by passing nearly every call on to
 * a per-ear monaural view taken from the indexer, which subclasses supply. It keeps the current
 * curve data per ear and re-raises curve selection and visibility events from the ear views with
 * itself as sender. It also places the two ear views in a two-column grid according to the
 * selected ear, the view mode and the dual-graph order. Initialize must run before the rest: it
 * sets up each ear view, subscribes to its events, then applies the three layout properties and
 * lays out once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;

using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Utility;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Oae.UI.TeSeCommon
{
    public partial class TeSeViewBase<TView, TGraph> : BriteMex.MeasureControl.MeasureControl, BriteMex.Plugin.Oae.UI.UiCommon.IView<TeSeOaeData>
        where TView : TeSeViewMonauralBase<TGraph> {
        
        /// <summary>
        /// Curve data per ear, keyed by curve index. Only the dictionary constructor sets it, by
        /// reference, so the parameterless constructor leaves it null, and SetSelectedCurveAndPoint
        /// and UpdateViewAllCurves index it without a check.
        /// </summary>
        private Dictionary<Ear, Dictionary<int, TeSeOaeData>> currentTeSeOaeDatas;
        private readonly Dictionary<Ear, Dictionary<HistoricalCurveId, TeSeOaeData>> currentHistoricalTeSeOaeDatas =
            new Dictionary<Ear, Dictionary<HistoricalCurveId, TeSeOaeData>>();
        private OaeDataType id;
        private Ear selectedEar;
        private ViewMode viewMode;
        private DualGraphView dualGraphView;
        /// <summary>
        /// True only while Initialize assigns SelectedEar, DualGraphView and ViewMode, so their
        /// setters do not lay out against half-set values; Initialize then lays out once itself.
        /// </summary>
        private bool ignoreLayoutUpdate;

        public TeSeViewBase(Dictionary<Ear, Dictionary<int, TeSeOaeData>> teSeOaeDatas) {
            currentTeSeOaeDatas = teSeOaeDatas;
        }

        public TeSeViewBase() {
        }

        /// <summary>
        /// The monaural view of one ear; the TE and SE views override it (as DpViewBase's). The base has none.
        /// </summary>
        protected virtual TView this[Ear ear] {
            get { return default(TView); }
        }

        /// <summary>
        /// The two-column grid holding the ear views; the TE and SE views override it. The base has none.
        /// </summary>
        protected virtual Grid BinauralGrid {
            get { return null; }
        }

        /// <summary>
        /// Configuration ids Curve1Color to Curve6Color map to curve indices 0 to 5. For example,
        /// Curve3Color recolours curve 2. Ids that are not listed are ignored. Each ear whose view
        /// exists is refreshed once, after every change in the list has been applied.
        /// </summary>
        public virtual void ConfigurationPropertyListChanged(List<ConfigPropertyInfo> configurationChangedList) {
            // Ears without a view are skipped here, unlike most members below, which dereference
            // the indexer result directly.
            foreach (var ear in EarHelper.EarValues) {
                if (this[ear] != null) {
                    foreach (var cpi in configurationChangedList) {
                        switch (cpi.ConfigurationId) {
                            case ConfigurationId.Curve1Color:
                                this[ear].UpdateCurveColor(0, (SerializableColor) cpi.NewValue);
                                break;
                            case ConfigurationId.Curve2Color:
                                this[ear].UpdateCurveColor(1, (SerializableColor) cpi.NewValue);
                                break;
                            case ConfigurationId.Curve3Color:
                                this[ear].UpdateCurveColor(2, (SerializableColor) cpi.NewValue);
                                break;
                            case ConfigurationId.Curve4Color:
                                this[ear].UpdateCurveColor(3, (SerializableColor) cpi.NewValue);
                                break;
                            case ConfigurationId.Curve5Color:
                                this[ear].UpdateCurveColor(4, (SerializableColor) cpi.NewValue);
                                break;
                            case ConfigurationId.Curve6Color:
                                this[ear].UpdateCurveColor(5, (SerializableColor) cpi.NewValue);
                                break;
                        }
                    }

                    // The refresh comes after the inner loop, so a list of several colour changes
                    // costs one redraw per ear. An empty list still refreshes every ear that has a
                    // view.
                    this[ear].Refresh();
                }
            }
        }

        #region Event Handling

        private void TeSeView_DpPointSelected(object sender, EventArgs<PointId> e) {
        }

        /// <summary>
        /// Re-raised with this control as sender and a fresh args object carrying the ear and curve
        /// index, so subscribers never see the monaural view itself.
        /// </summary>
        private void TeSeView_CurveSelected(object sender, EventArgs<Ear, int> e) {
            if (CurveSelected != null) {
                CurveSelected(this, new EventArgs<Ear, int>(e.Value, e.Value1));
            }
        }

        private void TeSeView_CurveFillVisibilityChanged(object sender, EventArgs<Ear, bool> e) {
            if (CurveFillVisibilityChanged != null) {
                CurveFillVisibilityChanged(this, new EventArgs<Ear, bool>(e.Value, e.Value1));
            }
        }

        /// <summary>
        /// Same pattern as the other handlers: all three values (ear, curve index, visibility) are
        /// copied unchanged into the re-raised event.
        /// </summary>
        private void TeSeView_CurveVisibilityChanged(object sender, EventArgs<Ear, int, bool> e) {
            if (CurveVisibilityChanged != null) {
                CurveVisibilityChanged(this, new EventArgs<Ear, int, bool>(e.Value, e.Value1, e.Value2));
            }
        }
        #endregion

        #region Event Handlers
        public event EventHandler<EventArgs<PointId>> PointSelected;        
        public event EventHandler<EventArgs<Ear, int>> CurveSelected;
        public event EventHandler<EventArgs<Ear, int, bool>> CurveVisibilityChanged;
        public event EventHandler<EventArgs<Ear, bool>> CurveFillVisibilityChanged;
        #endregion

        #region Properties

        public OaeDataType Id {
            get {
                return id;
            }
            // Has no change check and no null check: every assignment is pushed to both ear views,
            // so each ear must already have a view.
            set {
                id = value;
                foreach (var ear in EarHelper.EarValues) {
                    var teSeViewMonauralBase = this[ear];
                    teSeViewMonauralBase.Id = id;
                }
            }
        }

        public Ear SelectedEar {
            get {
                return selectedEar;
            }
            set {
                // Layout is redone only when the ear actually changes; assigning the current ear
                // does nothing.
                if (selectedEar != value) {
                    selectedEar = value;
                    UpdateLayout(selectedEar, ViewMode, DualGraphView);
                }
            }
        }

        public ViewMode ViewMode {
            get {
                return viewMode;
            }
            set {
                if (value != viewMode) {
                    // The new mode is pushed to each ear view before the relayout, even while
                    // Initialize has layout suppressed.
                    viewMode = value;
                    foreach (var ear in EarHelper.EarValues) {
                        var teSeViewMonauralBase = this[ear];
                        teSeViewMonauralBase.ViewMode = viewMode;
                    }

                    UpdateLayout(SelectedEar, viewMode, DualGraphView);
                }
            }
        }

        public DualGraphView DualGraphView {
            get {
                return dualGraphView;
            }
            set {
                // A change here only moves the columns and resizes them; the ear views' contents
                // are not refreshed.
                if (dualGraphView != value) {
                    dualGraphView = value;
                    UpdateLayout(SelectedEar, ViewMode, dualGraphView);
                }
            }
        }

        #endregion

        #region Layout

        protected void UpdateLayout(Ear selectedEar, ViewMode viewMode, DualGraphView dualGraphView) {
            // Returns without touching visibility, borders or columns, so the grid keeps its
            // previous arrangement until the final UpdateLayout call in Initialize.
            if (ignoreLayoutUpdate) {
                return;
            }

            this[selectedEar].Visibility = System.Windows.Visibility.Visible;
            // In binaural mode both views stay visible and the selection is shown only by the
            // border colour set below.
            this[EarHelper.GetOppositeEar(selectedEar)].Visibility = viewMode == ViewMode.Monaural
                                                               ? System.Windows.Visibility.Collapsed
                                                               : System.Windows.Visibility.Visible;

            // Update the border stroke to indicate which ear is currently selected.
            this[selectedEar].UpdateBorderStroke(GraphCommon.Instance.FrameBrush[selectedEar]);
            this[EarHelper.GetOppositeEar(selectedEar)].UpdateBorderStroke(Brushes.LightGray);

            // Column placement depends only on DualGraphView, not on which ear is selected.
            // LeftRight puts the left ear in column 0 and the right ear in column 1; any other value
            // swaps them. BinauralGrid must have at least two column definitions.
            var selectedColumnIndex = dualGraphView == DualGraphView.LeftRight ? 0 : 1;
            var oppositeColumnIndex = dualGraphView == DualGraphView.LeftRight ? 1 : 0;
            Grid.SetColumn(this[Ear.Left], selectedColumnIndex);
            Grid.SetColumn(this[Ear.Right], oppositeColumnIndex);

            // The selected index is always the left ear's column, so the Auto width goes to
            // whichever column holds the unselected ear. Example: right ear selected, monaural,
            // LeftRight puts the left ear in column 0 with Auto width; that ear is collapsed, so
            // the column shrinks to nothing and column 1 (1*) takes the full width. In binaural
            // mode both columns are 1* and split the width equally.
            if (selectedEar == Ear.Right) {
                BinauralGrid.ColumnDefinitions[selectedColumnIndex].Width = 
                    new GridLength(1, viewMode == ViewMode.Monaural ? GridUnitType.Auto : GridUnitType.Star);
                BinauralGrid.ColumnDefinitions[oppositeColumnIndex].Width = new GridLength(1, GridUnitType.Star);
            } else {
                BinauralGrid.ColumnDefinitions[selectedColumnIndex].Width = new GridLength(1, GridUnitType.Star);
                BinauralGrid.ColumnDefinitions[oppositeColumnIndex].Width =
                    new GridLength(1, viewMode == ViewMode.Monaural ? GridUnitType.Auto : GridUnitType.Star);
            }
        }
        #endregion

        #region Graph Update

        private void UpdateMeatalResponseGraphs(Ear ear, Dictionary<int, TeSeOaeData> teSeOaeData) {
            this[ear].UpdateMeatalResponseGraphs(teSeOaeData);
        }

        private void UpdateMeatalResponseGraphsHistorical(Ear ear, Dictionary<HistoricalCurveId, TeSeOaeData> teSeOaeData) {
            this[ear].UpdateMeatalResponseGraphsHistorical(teSeOaeData);
        }

        private void UpdateMeatalResponseGraph(int curveId, Ear ear, TeSeOaeData teSeOaeData) {
            this[ear].UpdateMeatalResponseGraph(curveId, teSeOaeData.MeatalResponse, false);
        }

        private int GetFirstValidCurveIndex(Dictionary<int, TeSeOaeData> teSeOaeData)
        {
            foreach (var curve in teSeOaeData)
            {
                if ( curve.Value != null 
                    && curve.Value.SignalSpectrum.Length > 0) 
                    return curve.Key;
            }
            return -1;
        }

        /// <summary>
        /// ClearAll passes null here to empty the legend panel.
        /// </summary>
        private void UpdateAllCurvesLegendPanel(Ear ear, Dictionary<int, TeSeOaeData> teSeOaeData) {
            this[ear].UpdateAllLegendPanel(ear, teSeOaeData);
        }
        
        private void UpdateHistoricalDataPanel(Ear ear, TeSeOaeData teSeOaeData, int pointIndex) {
        }

        private void UpdateHistoricalDataPanelVisibility(Ear ear, bool visible) {
        }

        public void SetLegendEnabledState(Ear ear, bool enabled) {
            this[ear].SetLegendEnabledState(enabled);
        }

        public void UpdateCurveComment(Ear ear, int curveIndex, string comment) {
            this[ear].UpdateCurveComment(curveIndex, comment);
        }

        public void SetSelectedCurveAndPoint(Ear ear, int selectedCurveId, int selectedPointIndex, bool setCurveInForeground = true, bool forceRefresh = false) {
            // The ear view gets the selection first, then the temporal graph is redrawn for it and
            // the selected curve is set, in that order.
            this[ear].SetSelectedCurveAndPoint(selectedCurveId, selectedPointIndex, setCurveInForeground);

            //Fill temporal grid
            if (selectedCurveId != -1)
            {
                // An id that is absent from the current data leaves the temporal graph as it was.
                // The temporal scale is reset before the selected curve's temporal response is
                // drawn.
                if (currentTeSeOaeDatas[ear].Count>0 && currentTeSeOaeDatas[ear].ContainsKey(selectedCurveId)) {
                    this[ear].InitializeTemporalScale();
                    this[ear].DrawTemporalResponseGraph(currentTeSeOaeDatas[ear][selectedCurveId], selectedCurveId);
                }
            }

            this[ear].SetSelectedCurve(selectedCurveId);

            // No refresh by default, so callers can batch several changes; UpdateViewAllCurves
            // relies on this and refreshes once at its end.
            if (forceRefresh) {
                this[ear].Refresh();
            }
        }
        
        public void SetSelectedHistoricalCurveAndPoint(Ear ear, HistoricalCurveId selectedCurveId, int selectedPointIndex, bool setCurveInForeground = true, bool forceRefresh = false) {
        }
        
        public void ClearAll(Ear ear) {
            // A missing ear view makes this a no-op, so UpdateViewAllCurves can call it first
            // without a check.
            if (this[ear] != null) {
                this[ear].ClearGraphs();
                UpdateAllCurvesLegendPanel(ear, null);
                this[ear].Refresh();
            }
        }
        
        public void ClearAllHistorical(Ear ear) {
            if (this[ear] != null) {
                this[ear].ClearGraphsHistorical();
                this[ear].Refresh();
            }
        }

        public void UpdateViewAllCurves(Ear ear, Point[] normdataArea, int pointIndex) {
            // Clearing first means the graphs and legend show only what is in the stored data
            // afterwards. Because ClearAll already refreshes, the view is refreshed twice on this
            // path.
            ClearAll(ear);
            
            // Indexing throws if the ear has no entry in the stored data. A null entry leaves the
            // ear cleared and empty.
            if (currentTeSeOaeDatas[ear] != null) {
                this[ear].UpdateAllLegendPanel(ear, currentTeSeOaeDatas[ear]);
                this[ear].UpdateSpectralResponseGraph(currentTeSeOaeDatas[ear]);
                this[ear].UpdateTemporalResponseGraph(currentTeSeOaeDatas[ear]);
                UpdateMeatalResponseGraphs(ear, currentTeSeOaeDatas[ear]);

                if (currentTeSeOaeDatas[ear].Count > 0)
                {
                    int tmpKey = -1; 
                    // ToList is needed to use List.ForEach. tmpKey makes only the first non-null
                    // curve, in the dictionary's enumeration order, get selected. Example: {3:
                    // null, 5: data, 7: data} selects curve 5 and skips 7.
                    currentTeSeOaeDatas[ear].ToList().ForEach(curve =>
                    {
                        if (curve.Value != null && tmpKey == -1)
                        {
                            tmpKey = curve.Key;
                            SetSelectedCurveAndPoint(ear, curve.Key, -1);
                        }
                    });
                    
                }
            }
            this[ear].Refresh();
        }

        public void UpdateVisibilityForHistoricalDataPanel(Ear ear, bool visible) {
            UpdateHistoricalDataPanelVisibility(ear, visible);
        }
        
        public void UpdateViewAllHistoricalCurves(Ear ear, Dictionary<HistoricalCurveId, TeSeOaeData> teSeOaeData, int pointIndex) {
            // Historical curves are cleared and redrawn from the argument, not from stored state,
            // and only the spectral and meatal graphs are updated.
            ClearAllHistorical(ear);

            if (teSeOaeData != null) {
                this[ear].UpdateSpectralResponseGraphHistorical(teSeOaeData);
                UpdateMeatalResponseGraphsHistorical(ear, teSeOaeData);
            }
            this[ear].Refresh();
        }

        public void UpdateViewOneCurve(Ear ear, TeSeOaeData teSeOaeData, int curveIndex, int pointIndex) {
            // This method, ClearCurve and UpdateLiveTeSeCurves all reach the same ear-view method.
            // They differ only in the data they pass (null clears the curve) and the live flag
            // (true for live data).
            this[ear].UpdateViewOneCurve(ear, teSeOaeData, curveIndex, -1, false);
        }

        public void ClearCurve(Ear ear, int curveIndex, bool liveCurve = false) {
            this[ear].UpdateViewOneCurve(ear, null, curveIndex, -1, liveCurve);
        }

        public void UpdateLiveTeSeCurves(Ear ear, TeSeOaeData teSeOaeData, int curveIndex, int pointIndex) {
            this[ear].UpdateViewOneCurve(ear, teSeOaeData, curveIndex, -1, true);
        }

        public void UpdateMeatalResponse(Ear ear, MeatalResponse meatalResponse, int curveIndex, bool liveCurve) {
            // Index -1 means no curve; the call is dropped and nothing is refreshed.
            if (curveIndex == -1) { return; }
            
            this[ear].UpdateMeatalResponseGraph(curveIndex, meatalResponse, liveCurve);
            // The live flag is passed on to the refresh as well as to the graph update.
            this[ear].Refresh(liveCurve);
        }

        public void UpdateCurveColor(Ear ear, int curveId, SerializableColor color)
        {
            // The recolour is redrawn at once, unlike the batched refresh in
            // ConfigurationPropertyListChanged.
            this[ear].UpdateCurveColor(curveId, color);
            this[ear].Refresh();
        }

        public virtual void UpdateOverlaySelections(bool curveFillOverlayVisible) {
            foreach (var ear in EarHelper.EarValues) {
                // The setting is the same for both ears, and each ear view is refreshed right
                // after it is set.
                this[ear].CurveFillOverlayVisible = curveFillOverlayVisible;
                this[ear].Refresh();
            }
        }

        public void SetCurveVisibility(Ear ear, bool[] curveVisibility) {
            this[ear].SetCurveVisibility(curveVisibility);
        }

        public void SetHistoricalCurveVisibility(Ear ear, Dictionary<HistoricalCurveId, TeSeOaeData> visibleCurves) {
            this[ear].SetHistoricalCurveVisibility(visibleCurves);
        }
        
        public int GetNextSelectedCurve(Ear ear, bool byZOrder = true, bool reverse = false) {
            // The choice of the next curve is made entirely by the ear view; this only selects
            // which ear to ask.
            return this[ear].GetNextSelectedCurve(byZOrder, reverse);
        }

        public void ToggleMeasurementCurveOnLegendLine(Ear ear, int liveCurveId, bool isEnabled) {
            this[ear].ToggleMeasurementCurveOnLegendLine(liveCurveId, isEnabled);
        }

        public void SelectLegendDataTabItem(Ear ear, bool isSelected) {
            this[ear].SelectLegendDataTabItem(isSelected);
        }

        public void ResetZoom(Ear ear) {
            this[ear].ResetZoom();
        }

        public void UpdateNormArea(Ear ear, Point[] normdataArea, bool forceRefresh = false) {
        }
        #endregion

        public void Initialize(Ear selectedEar, ViewMode viewMode, DualGraphView dualGraphView,
                               Dictionary<int, SerializableColor> localColorCollection, Commands commands,
                               double xMin, double xMax, TemporalViewMode temporalViewMode,
                               TemporalResponseGraph.YScale temporalGraphYScale) {
            foreach (var ear in EarHelper.EarValues) {
                // Each ear view is initialized before its events are subscribed. Because the
                // indexer result is used directly, both ears need a view before Initialize runs.
                this[ear].Initialize(ear, localColorCollection, commands, temporalViewMode, temporalGraphYScale);
                this[ear].CurveSelected += TeSeView_CurveSelected;
                this[ear].CurveVisibilityChanged += TeSeView_CurveVisibilityChanged;
                this[ear].CurveFillVisibilityChanged += TeSeView_CurveFillVisibilityChanged;
            }

            // The finally block clears the flag even if a setter throws, so later property changes
            // still lay out.
            try {
                ignoreLayoutUpdate = true;
                SelectedEar = selectedEar;
                DualGraphView = dualGraphView;
                ViewMode = viewMode;
            }
            finally {
                ignoreLayoutUpdate = false;
            }
            // Needed because the setters lay out only on a change. If the values equal the fields'
            // defaults, no setter would lay out, so this call makes sure one layout always
            // happens.
            UpdateLayout(selectedEar, viewMode, dualGraphView);
        }

        public bool ShowContextMenu(Ear ear) {
            return false;
        }
    }
}
