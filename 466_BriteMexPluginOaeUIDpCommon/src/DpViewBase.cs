/*
 * Acts as one front for two per-ear Dp graph views. Nearly every public call goes through the
 * indexer to the view for one ear, and most then refresh that view. Initialize hooks each ear
 * view's selection and overlay-visibility events to relays that re-raise them from this control.
 * It then applies the ear, the arrangement and the view mode with layout work held back, so the
 * grid is arranged only once. Current curves live in two per-ear dictionaries: one comes from the
 * constructor and one is filled by UpdateViewAllHistoricalCurves, and the selection methods read
 * spectra from them. UpdateLayout sets visibility, border brush and grid columns for the two
 * views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;

namespace BriteMex.Plugin.Oae.UI.DpCommon
{
    using BriteMex.MeasureControl;
    using BriteMex.Plugin.Oae.Common.OaeConfiguration;
    using BriteMex.Plugin.Oae.Common.Types;
    using BriteMex.Plugin.Oae.UI.UiCommon;
    using BriteMex.Utility;

    /// <summary>
    /// Generic base whose indexer and BinauralGrid return default values here. A subclass must
    /// override both before Initialize or UpdateLayout can work, because most members dereference
    /// this[ear] without a null check.
    /// </summary>
    public class DpViewBase<TView, TGraph> : MeasureControl, IView<DpCurve> where TView : DpViewMonauralBase<TGraph> where TGraph : DpGraphBase
    {
        /// <summary>
        /// Each event below is raised only by the private relay handlers further down, with this
        /// control as sender, when the matching event of an ear view fires.
        /// </summary>
        public event EventHandler<EventArgs<PointId>> PointSelected;

        public event EventHandler<EventArgs<Ear, int>> CurveSelected;

        public event EventHandler<EventArgs<Ear, int, bool>> CurveVisibilityChanged;

        public event EventHandler<EventArgs<Ear, bool>> NormativeDataVisibilityChanged;

        public event EventHandler<EventArgs<Ear, bool>> InternalNoiseLevelVisibilityChanged;

        public event EventHandler<EventArgs<Ear, bool>> NoiseFloorVisibilityChanged;

        public event EventHandler<EventArgs<Ear, bool>> OneStandardDeviationVisibilityChanged;

        public event EventHandler<EventArgs<Ear, bool>> TwoStandardDeviationVisibilityChanged;

        /// <summary>
        /// Stored by Initialize, which also hands it to each ear view's own Initialize.
        /// </summary>
        private Commands commands;
        /// <summary>
        /// Per-ear live curves keyed by curve index. The constructor stores the caller's dictionary
        /// itself, so later changes the caller makes to it are seen here. It stays null with the
        /// parameterless constructor, and UpdatePresentedDp, UpdateDpPlotPosition and
        /// UpdateViewAllCurves need it set with an entry per ear.
        /// </summary>
        private Dictionary<Ear, Dictionary<int, DpCurve>> currentDpCurves;
        /// <summary>
        /// Starts empty and gets one map per ear from UpdateViewAllHistoricalCurves.
        /// SetSelectedHistoricalCurveAndPoint indexes it by ear directly, so without that earlier
        /// call a KeyNotFoundException follows.
        /// </summary>
        private Dictionary<Ear, Dictionary<HistoricalCurveId, DpCurve>> currentHistoricalDpCurves = new Dictionary<Ear, Dictionary<HistoricalCurveId, DpCurve>>();
        private OaeDataType id;
        private Ear selectedEar;
        private ViewMode viewMode;
        private DualGraphView dualGraphView;
        /// <summary>
        /// Raised only inside Initialize, so that the property setters skip UpdateLayout and the
        /// layout is computed once afterwards.
        /// </summary>
        private bool ignoreLayoutUpdate;

        public DpViewBase(Dictionary<Ear, Dictionary<int, DpCurve>> dpCurves)
        {
            this.currentDpCurves = dpCurves;
        }

        public DpViewBase()
        {
        }

        public virtual void Initialize(Ear selectedEar, ViewMode viewMode, DualGraphView dualGraphView, Dictionary<int, SerializableColor> localColorCollection, Commands commands, double xMin, double xMax, double yMin, double yMax)
        {
            this.commands = commands;

            // Each ear view is initialized before its events are attached, and handlers are added
            // with += on every call of this method.
            foreach (Ear ear in EarHelper.EarValues)
            {
                this[ear].Initialize(ear, localColorCollection, commands);
                this[ear].DpPointSelected += this.DpView_DpPointSelected;
                this[ear].DpCurveSelected += this.DpView_DpCurveSelected;
                this[ear].CurveVisibilityChanged += this.DpView_CurveVisibilityChanged;
                this[ear].InternalNoiseLevelVisibilityChanged += this.DpView_InternalNoiseLevelVisibilityChanged;
                this[ear].NoiseFloorVisibilityChanged += this.DpView_NoiseFloorVisibilityChanged;
                this[ear].OneStandardDeviationVisibilityChanged += this.DpView_OneStandardDeviationVisibilityChanged;
                this[ear].TwoStandardDeviationVisibilityChanged += this.DpView_TwoStandardDeviationVisibilityChanged;
                this[ear].NormativeDataVisibilityChanged += this.DpView_NormativeDataVisibilityChanged;
            }

            // The three setters each call UpdateLayout, and ViewMode also pushes the mode to each
            // ear view. With the flag raised only the layout calls are skipped, and finally lowers
            // it even if a setter throws.
            try
            {
                this.ignoreLayoutUpdate = true;
                this.SelectedEar = selectedEar;
                this.DualGraphView = dualGraphView;
                this.ViewMode = viewMode;
            }
            finally
            {
                this.ignoreLayoutUpdate = false;
            }
            // Runs unconditionally because a setter whose value equals the current field does
            // nothing; without this call, values matching the field defaults would never be laid
            // out.
            this.UpdateLayout(selectedEar, viewMode, dualGraphView);
        }

        /// <summary>
        /// Returns default here, which is null for a class type; overrides supply the actual view
        /// for each ear.
        /// </summary>
        protected virtual TView this[Ear ear]
        {
            get
            {
                return default(TView);
            }
        }

        /// <summary>
        /// Maps Curve1Color through Curve6Color to curve indices 0 through 5. Other configuration
        /// ids are ignored. Each ear's view is refreshed once, after all changes in the list have
        /// been applied, and ears without a view are skipped.
        /// </summary>
        public virtual void ConfigurationPropertyListChanged(List<ConfigPropertyInfo> configurationChangedList)
        {
            foreach (Ear ear in EarHelper.EarValues)
            {
                if (this[ear] != null)
                {
                    foreach (ConfigPropertyInfo configPropertyInfo in configurationChangedList)
                    {
                        switch (configPropertyInfo.ConfigurationId)
                        {
                            // NewValue is cast directly, so a change with one of these six ids
                            // must carry a SerializableColor or the cast throws.
                            case ConfigurationId.Curve1Color: this[ear].UpdateCurveColor(0, (SerializableColor)configPropertyInfo.NewValue); break;
                            case ConfigurationId.Curve2Color: this[ear].UpdateCurveColor(1, (SerializableColor)configPropertyInfo.NewValue); break;
                            case ConfigurationId.Curve3Color: this[ear].UpdateCurveColor(2, (SerializableColor)configPropertyInfo.NewValue); break;
                            case ConfigurationId.Curve4Color: this[ear].UpdateCurveColor(3, (SerializableColor)configPropertyInfo.NewValue); break;
                            case ConfigurationId.Curve5Color: this[ear].UpdateCurveColor(4, (SerializableColor)configPropertyInfo.NewValue); break;
                            case ConfigurationId.Curve6Color: this[ear].UpdateCurveColor(5, (SerializableColor)configPropertyInfo.NewValue); break;
                        }
                    }
                    this[ear].Refresh(false);
                }
            }
        }

        /// <summary>
        /// Passes the ear view's argument object on unchanged, whereas the other relays copy its
        /// values into a new object. With no subscribers nothing happens.
        /// </summary>
        private void DpView_DpPointSelected(object sender, EventArgs<PointId> e)
        {
            if (this.PointSelected != null)
                this.PointSelected(this, e);
        }

        private void DpView_DpCurveSelected(object sender, EventArgs<Ear, int> e)
        {
            if (this.CurveSelected != null)
                this.CurveSelected(this, new EventArgs<Ear, int>(e.Value, e.Value1));
        }

        private void DpView_InternalNoiseLevelVisibilityChanged(object sender, EventArgs<Ear, bool> e)
        {
            if (this.InternalNoiseLevelVisibilityChanged != null)
                this.InternalNoiseLevelVisibilityChanged(this, new EventArgs<Ear, bool>(e.Value, e.Value1));
        }

        private void DpView_NormativeDataVisibilityChanged(object sender, EventArgs<Ear, bool> e)
        {
            if (this.NormativeDataVisibilityChanged != null)
                this.NormativeDataVisibilityChanged(this, new EventArgs<Ear, bool>(e.Value, e.Value1));
        }

        private void DpView_OneStandardDeviationVisibilityChanged(object sender, EventArgs<Ear, bool> e)
        {
            if (this.OneStandardDeviationVisibilityChanged != null)
                this.OneStandardDeviationVisibilityChanged(this, new EventArgs<Ear, bool>(e.Value, e.Value1));
        }

        private void DpView_TwoStandardDeviationVisibilityChanged(object sender, EventArgs<Ear, bool> e)
        {
            if (this.TwoStandardDeviationVisibilityChanged != null)
                this.TwoStandardDeviationVisibilityChanged(this, new EventArgs<Ear, bool>(e.Value, e.Value1));
        }

        private void DpView_NoiseFloorVisibilityChanged(object sender, EventArgs<Ear, bool> e)
        {
            if (this.NoiseFloorVisibilityChanged != null)
                this.NoiseFloorVisibilityChanged(this, new EventArgs<Ear, bool>(e.Value, e.Value1));
        }

        /// <summary>
        /// Value2 carries the visibility flag along with the ear and the curve index.
        /// </summary>
        private void DpView_CurveVisibilityChanged(object sender, EventArgs<Ear, int, bool> e)
        {
            if (this.CurveVisibilityChanged != null)
                this.CurveVisibilityChanged(this, new EventArgs<Ear, int, bool>(e.Value, e.Value1, e.Value2));
        }

        private void UpdateMeatalResponseGraphs(Ear ear, Dictionary<int, DpCurve> dpCurves)
        {
            this[ear].UpdateMeatalResponseGraphs(dpCurves);
        }

        private void UpdateMeatalResponseGraphsHistorical(Ear ear, Dictionary<HistoricalCurveId, DpCurve> dpCurves)
        {
            this[ear].UpdateMeatalResponseGraphsHistorical(dpCurves);
        }

        /// <summary>
        /// The overloads differ by argument order: ear-first forms take a whole dictionary, and
        /// curveId-first forms take one curve or one meatal response.
        /// </summary>
        private void UpdateMeatalResponseGraphs(int curveId, Ear ear, DpCurve dpCurve)
        {
            this[ear].UpdateMeatalResponseGraphs(ear, curveId, dpCurve);
        }

        private void UpdateMeatalResponseGraphs(int curveId, Ear ear, MeatalResponse meatalResponse)
        {
            this[ear].UpdateMeatalResponseGraphs(curveId, meatalResponse);
        }

        /// <summary>
        /// Scans in the dictionary's enumeration order, which is not a sorted key order. Returns
        /// the first key whose curve is non-null with at least one point, and -1 when none
        /// qualifies, as with an empty dictionary.
        /// </summary>
        private int GetFirstValidCurveIndex(Dictionary<int, DpCurve> dpCurves)
        {
            foreach (KeyValuePair<int, DpCurve> kv in dpCurves)
            {
                if (kv.Value != null && kv.Value.DpPoints.Count > 0)
                {
                    return kv.Key;
                }
            }

            return -1;
        }

        private void UpdateAllDpCurvesLegendPanel(Ear ear, Dictionary<int, DpCurve> dpCurves)
        {
            this[ear].UpdateAllDpLegendPanel(ear, dpCurves);
        }

        private void UpdateHistoricalDataPanel(Ear ear, DpCurve dpCurve, int pointIndex)
        {
            this[ear].UpdateHistoricalDataPanel(ear, dpCurve, pointIndex);
        }

        private void UpdateHistoricalDataPanelVisibility(Ear ear, bool visible)
        {
            this[ear].HistoricalDataPanelVisible = visible;
        }

        /// <summary>
        /// Updates the legend line first, then the comments tooltip for the same curve, fed by the
        /// view's CheckTimeStamp result. Only UpdateLiveDpCurve passes forceChecked as true.
        /// </summary>
        private void UpdateDpLegendPanel(Ear ear, int curveIndex, int pointIndex, DpCurve dpCurve, bool forceChecked = false)
        {
            this[ear].UpdateLegendLine(ear, curveIndex, pointIndex, dpCurve, forceChecked);
            this[ear].UpdateCommentsToolTip(curveIndex, this[ear].CheckTimeStamp(dpCurve));
        }

        public void UpdateCurveComment(Ear ear, int curveIndex, string comment)
        {
            this[ear].UpdateCurveComment(curveIndex, comment);
        }

        /// <summary>
        /// Reads the five flags once and applies them identically to each ear, so overlays set
        /// through this path cannot differ between ears. Each ear is refreshed after its flags are
        /// set.
        /// </summary>
        public virtual void UpdateOverlaySelections(IOaeOverlaySelection dpOverlaySelection)
        {
            bool normativeData = dpOverlaySelection.NormativeData;
            bool interalNoiseLevel = dpOverlaySelection.InternalNoiseLevel;
            bool noiseFloor = dpOverlaySelection.NoiseFloor;
            bool oneStandardDeviation = dpOverlaySelection.OneStandardDeviation;
            bool twoStandardDeviation = dpOverlaySelection.TwoStandardDeviation;

            foreach (Ear ear in EarHelper.EarValues)
            {
                this[ear].NormativeDataOverlayVisible = normativeData;
                this[ear].InternalNoiseOverlayVisible = interalNoiseLevel;
                this[ear].NoiseFloorOverlayVisible = noiseFloor;
                this[ear].OneStandardDeviationOverlayVisible = oneStandardDeviation;
                this[ear].TwoStandardDeviationOverlayVisible = twoStandardDeviation;
                this[ear].Refresh(false);
            }
        }

        /// <summary>
        /// Stores the type on each ear view before asking it to redraw with that ear's current
        /// curves; currentDpCurves must hold an entry for every ear.
        /// </summary>
        public void UpdatePresentedDp(DpType dpType)
        {
            foreach (Ear ear in EarHelper.EarValues)
            {
                this[ear].PresentedDp = dpType;
                this[ear].UpdatePresentedDp(dpType, this.currentDpCurves[ear]);
                this[ear].Refresh(false);
            }
        }

        /// <summary>
        /// Same order as UpdatePresentedDp: store the position, redraw from the ear's current
        /// curves, refresh.
        /// </summary>
        public void UpdateDpPlotPosition(DpPlotPosition dpPlotPosition)
        {
            foreach (Ear ear in EarHelper.EarValues)
            {
                this[ear].DpPlotPosition = dpPlotPosition;
                this[ear].UpdateDpPlotPosition(dpPlotPosition, this.currentDpCurves[ear]);
                this[ear].Refresh(false);
            }
        }

        public void UpdateSymbolPresentation(DpSymbolPresentation symbolPresentation)
        {
            foreach (Ear ear in EarHelper.EarValues)
            {
                this[ear].SymbolPresentation = symbolPresentation;
                this[ear].Refresh(false);
            }
        }

        public void SetLegendEnabledState(Ear ear, bool enabled)
        {
            this[ear].SetLegendEnabledState(enabled);
        }

        /// <summary>
        /// Sets the selection on the view first, then draws or hides the spectrum, then highlights
        /// the curve's legend line and sets its point data, and ends with a refresh.
        /// </summary>
        public void SetSelectedCurveAndPoint(Ear ear, int selectedCurveId, int selectedPointIndex, bool setCurveInForeground = true, bool forceRefresh = false)
        {
            this[ear].SetSelectedDpCurveAndPoint(selectedCurveId, selectedPointIndex, setCurveInForeground);

            // A point index of -1 means no point, and the spectrum is hidden.
            if (selectedPointIndex != -1)
            {
                this[ear].SetPointIndexLegendData(selectedCurveId, selectedPointIndex);
                // The spectrum is read from currentDpCurves, not from a curve the caller just
                // drew, so that dictionary must already hold the curve. The checks stop at a null
                // map, a null curve, curve id -1 or an empty point list. A curve id missing from
                // the ear's map, or a point index at or past Count, still throws.
                if (this.currentDpCurves != null && this.currentDpCurves[ear] != null && selectedCurveId != -1 && this.currentDpCurves[ear][selectedCurveId] != null && this.currentDpCurves[ear][selectedCurveId].DpPoints != null && this.currentDpCurves[ear][selectedCurveId].DpPoints.Count > 0)
                {
                    this[ear].DrawDpSpectrum(this.currentDpCurves[ear][selectedCurveId].DpPoints[selectedPointIndex].FrequencySpectrum, this.currentDpCurves[ear][selectedCurveId].DpPoints[selectedPointIndex], selectedCurveId);
                }
                else
                {
                    this[ear].HideSpectrumGraphContents();
                }
            }
            else
            {
                this[ear].HideSpectrumGraphContents();
            }
            this[ear].SetHighlightedLegendLine(selectedCurveId, true);
            // Sets the legend point data again here, which also covers the -1 point case that the
            // branch above skipped.
            this.SetPointIndexLegendData(ear, selectedCurveId, selectedPointIndex);
            this[ear].Refresh(false);
        }

        /// <summary>
        /// Follows the same sequence for historical curves. Missing curve ids are tolerated through
        /// ContainsKey, the data panel updates only for a curve present in the ear's map, and the
        /// view refreshes only when forceRefresh is true.
        /// </summary>
        public void SetSelectedHistoricalCurveAndPoint(Ear ear, HistoricalCurveId selectedCurveId, int selectedPointIndex, bool setCurveInForeground = true, bool forceRefresh = false)
        {
            this[ear].SetSelectedHistoricalDpCurveAndPoint(selectedCurveId, selectedPointIndex, setCurveInForeground);

            if (selectedPointIndex != -1)
            {
                if (this.currentHistoricalDpCurves != null && this.currentHistoricalDpCurves[ear] != null && this.currentHistoricalDpCurves[ear].Count > 0 && this.currentHistoricalDpCurves[ear].ContainsKey(selectedCurveId) && this.currentHistoricalDpCurves[ear][selectedCurveId].DpPoints != null && this.currentHistoricalDpCurves[ear][selectedCurveId].DpPoints.Count > 0)
                {
                    this[ear].DrawHistoricalDpSpectrum(this.currentHistoricalDpCurves[ear][selectedCurveId].DpPoints[selectedPointIndex].FrequencySpectrum, this.currentHistoricalDpCurves[ear][selectedCurveId].DpPoints[selectedPointIndex], selectedCurveId);
                }
                else
                {
                    this[ear].HideHistoricalSpectrumGraphContents();
                }
            }
            else
            {
                this[ear].HideHistoricalSpectrumGraphContents();
            }

            // Indexes by ear without a check, so UpdateViewAllHistoricalCurves must first have
            // stored a map for this ear.
            if (this.currentHistoricalDpCurves[ear].ContainsKey(selectedCurveId))
            {
                this.UpdateHistoricalDataPanel(ear, this.currentHistoricalDpCurves[ear][selectedCurveId], selectedPointIndex);
            }

            if (forceRefresh)
            {
                this[ear].Refresh(false);
            }
        }

        public void ClearAll(Ear ear)
        {
            // Unlike most members, a missing ear view is tolerated here and nothing happens.
            if (this[ear] != null)
            {
                this[ear].ClearGraphs();
                this[ear].Refresh(false);
            }
        }

        public void ClearAllHistorical(Ear ear)
        {
            if (this[ear] != null)
            {
                this[ear].ClearGraphsHistorical();
                this[ear].Refresh(false);
            }
        }

        public void UpdateViewAllCurves(Ear ear, System.Windows.Point[] normdataArea, int pointIndex)
        {
            // Graphs are cleared before redrawing, and the legend is rebuilt even when the ear's
            // curve map is null.
            this.ClearAll(ear);
            this.UpdateAllDpCurvesLegendPanel(ear, this.currentDpCurves[ear]);

            if (this.currentDpCurves[ear] != null)
            {
                this[ear].UpdateDpGraph(this.currentDpCurves[ear]);
                this.UpdateMeatalResponseGraphs(ear, this.currentDpCurves[ear]);

                // Auto-selects a start: the first entry in the snapshot with a non-null curve,
                // then its first point whose F1 and F2 are both non-zero. Example: entries 0 →
                // null and 2 → a curve whose points have F1 values 0 and 1000 and F2 values 0 and
                // 1200 give curve 2, point 1. If no point qualifies, index -1 is passed and the
                // spectrum is hidden.
                if (this.currentDpCurves[ear].Count > 0)
                {
                    // Once an entry is chosen, tmpKey stops later entries from being selected,
                    // though ForEach still visits them.
                    int tmpKey = -1;
                    this.currentDpCurves[ear].ToList().ForEach(a =>
                    {
                        if (a.Value != null && tmpKey == -1)
                        {
                            tmpKey = a.Key;
                            int tmpIndex = -1;
                            for (int i = 0; i < a.Value.DpPoints.ToList().Count; i++)
                            {
                                if (a.Value.DpPoints[i].F1 != 0 && a.Value.DpPoints[i].F2 != 0)
                                {
                                    tmpIndex = i;
                                    break;
                                }
                            }

                            this.SetSelectedCurveAndPoint(ear, a.Key, tmpIndex, true);
                        }
                    });
                }
            }

            // Refreshes even when the map was null, so the cleared graphs appear.
            this[ear].Refresh(false);
        }

        public void UpdateVisibilityForHistoricalDataPanel(Ear ear, bool visible)
        {
            this.UpdateHistoricalDataPanelVisibility(ear, visible);
        }

        public void UpdateViewAllHistoricalCurves(Ear ear, Dictionary<HistoricalCurveId, DpCurve> dpCurves, int pointIndex)
        {
            this.ClearAllHistorical(ear);

            // Stores the ear's map before drawing so later historical selections can find its
            // curves. With null, the graphs are cleared but the previously stored map for that ear
            // stays in place.
            if (dpCurves != null)
            {
                this.currentHistoricalDpCurves[ear] = dpCurves;
                this[ear].UpdateDpGraphHistorical(dpCurves);
                this.UpdateMeatalResponseGraphsHistorical(ear, dpCurves);
            }

            this[ear].Refresh(false);
        }

        public void UpdateViewOneCurve(Ear ear, DpCurve dpCurve, int curveIndex, int pointIndex)
        {
            // Draws one curve, its meatal response and its legend line, then selects the curve and
            // point; the spectrum for that point comes from currentDpCurves, not from dpCurve.
            this[ear].UpdateDpGraph(ear, dpCurve, curveIndex);
            this.UpdateMeatalResponseGraphs(curveIndex, ear, dpCurve);
            this.UpdateDpLegendPanel(ear, curveIndex, pointIndex, dpCurve);
            this.SetSelectedCurveAndPoint(ear, curveIndex, pointIndex);
            this[ear].Refresh(false);
        }

        public void UpdateNormArea(Ear ear, System.Windows.Point[] normdataArea, bool forceRefresh = false)
        {
            this[ear].UpdateNormArea(normdataArea);

            if (forceRefresh)
            {
                this[ear].Refresh(false);
            }
        }

        public void ClearCurve(Ear ear, int curveIndex, bool liveCurve = false)
        {
            // Empties one slot by passing null for the curve, its spectrum and its meatal
            // response, and -1 as the legend point index.
            this[ear].UpdateDpGraph(ear, null, curveIndex);
            this.UpdateDpLegendPanel(ear, curveIndex, -1, null);
            this[ear].DrawDpSpectrum(null, null, curveIndex);
            this[ear].UpdateMeatalResponseGraphs(curveIndex, null);
            this[ear].Refresh(false);
        }

        public void UpdateLiveDpCurve(Ear ear, DpCurve dpCurve, int curveIndex, int pointIndex)
        {
            // Forces the legend line checked and refreshes with true, unlike the other update
            // paths, which pass false. Meatal responses are not touched here; they arrive
            // separately through UpdateMeatalResponse.
            this[ear].UpdateDpGraph(ear, dpCurve, curveIndex);
            this.UpdateDpLegendPanel(ear, curveIndex, pointIndex, dpCurve, true);
            this.SetSelectedCurveAndPoint(ear, curveIndex, pointIndex);
            this[ear].Refresh(true);
        }

        public void UpdateMeatalResponse(Ear ear, MeatalResponse meatalResponse, int curveIndex, bool liveCurve)
        {
            // A curve index of -1 returns before any update or refresh. Otherwise the liveCurve
            // flag is handed on to Refresh.
            if (curveIndex == -1)
            {
                return;
            }

            this.UpdateMeatalResponseGraphs(curveIndex, ear, meatalResponse);
            this[ear].Refresh(liveCurve);
        }

        public void UpdateCurveColor(Ear ear, int curveId, SerializableColor color)
        {
            this[ear].UpdateCurveColor(curveId, color);
            this[ear].Refresh(false);
        }

        public void SetCurveVisibility(Ear ear, bool[] curveVisibility)
        {
            this[ear].SetCurveVisibility(curveVisibility);
        }

        public void SetHistoricalCurveVisibility(Ear ear, Dictionary<HistoricalCurveId, DpCurve> visibleCurves)
        {
            this[ear].SetHistoricalCurveVisibility(visibleCurves);
        }

        public int GetNextSelectedCurve(Ear ear, bool byZOrder = true, bool reverse = false)
        {
            return this[ear].GetNextSelectedCurve(byZOrder, reverse);
        }

        public void ToggleMeasurementCurveOnLegendLine(Ear ear, int liveCurveId, bool isEnabled)
        {
            this[ear].ToggleMeasurementCurveOnLegendLine(liveCurveId, isEnabled);
        }

        public void SelectLegendDataTabItem(Ear ear, bool IsSelected)
        {
            this[ear].SelectLegendDataTabItem(IsSelected);
        }

        public void SetPointIndexLegendData(Ear ear, int curveId, int indexPoint)
        {
            this[ear].SetPointIndexLegendData(curveId, indexPoint);
        }

        public void ResetZoom(Ear ear)
        {
            this[ear].ResetZoom();
        }

        public bool ShowContextMenu(Ear ear)
        {
            return this[ear].ShowContextMenu();
        }

        public void SetSpectrumGraphZoomable(Ear ear, bool zoomable)
        {
            this[ear].SpectrumGraphZoomable = zoomable;
        }

        public OaeDataType Id
        {
            get { return this.id; }
            set
            {
                this.id = value;
                // Pushes the value to each ear view on every set, even when it is unchanged.
                foreach (Ear ear in EarHelper.EarValues)
                {
                    this[ear].Id = this.id;
                }
            }
        }

        public Ear SelectedEar
        {
            get { return this.selectedEar; }
            set
            {
                // Acts only on a change, then lays out around the new ear; during Initialize the
                // layout step is skipped.
                if (this.selectedEar != value)
                {
                    this.selectedEar = value;
                    UpdateLayout(this.selectedEar, this.ViewMode, this.DualGraphView);
                }
            }
        }

        public ViewMode ViewMode
        {
            get { return this.viewMode; }
            set
            {
                // Only on a change: each ear view gets the mode before the layout is rebuilt.
                // During Initialize the mode is still pushed while the layout step is skipped.
                if (value != this.viewMode)
                {
                    this.viewMode = value;
                    foreach (Ear ear in EarHelper.EarValues)
                    {
                        this[ear].ViewMode = this.viewMode;
                    }

                    UpdateLayout(this.SelectedEar, this.viewMode, this.DualGraphView);
                }
            }
        }

        public DualGraphView DualGraphView
        {
            get { return this.dualGraphView; }
            set
            {
                if (this.dualGraphView != value)
                {
                    this.dualGraphView = value;
                    this.UpdateLayout(this.SelectedEar, this.ViewMode, this.dualGraphView);
                }
            }
        }

        /// <summary>
        /// Null here; UpdateLayout writes column widths through it, so an override must return a
        /// grid with at least two column definitions.
        /// </summary>
        protected virtual Grid BinauralGrid
        {
            get
            {
                return null;
            }
        }

        protected void UpdateLayout(Ear selectedEar, ViewMode viewMode, DualGraphView dualGraphView)
        {
            if (this.ignoreLayoutUpdate)
            {
                return;
            }

            // The selected ear's view is always shown; the other is collapsed in monaural mode and
            // shown otherwise.
            this[selectedEar].Visibility = System.Windows.Visibility.Visible;
            this[EarHelper.GetOppositeEar(selectedEar)].Visibility = viewMode == ViewMode.Monaural ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;

            // Only the selected view gets the ear's frame brush; the other is outlined in light
            // grey.
            this[selectedEar].UpdateBorderStroke(GraphCommon.Instance.FrameBrush[selectedEar]);
            this[EarHelper.GetOppositeEar(selectedEar)].UpdateBorderStroke(Brushes.LightGray);
            // LeftRight puts the left view in column 0 and the right view in column 1; any other
            // arrangement swaps them.
            var leftColumn = (dualGraphView == DualGraphView.LeftRight) ? 0 : 1;
            var rightColumn = (dualGraphView == DualGraphView.LeftRight) ? 1 : 0;
            Grid.SetColumn(this[Ear.Left], leftColumn);
            Grid.SetColumn(this[Ear.Right], rightColumn);
            // The selected ear's column always gets one star. The other column is Auto in monaural
            // mode, where its collapsed view takes no width, and one star otherwise. Example:
            // right ear selected, monaural, LeftRight gives leftColumn 0 as Auto and rightColumn 1
            // as Star, so the right graph fills the grid.
            if (selectedEar == Ear.Right)
            {
                BinauralGrid.ColumnDefinitions[leftColumn].Width = new System.Windows.GridLength(1, viewMode == ViewMode.Monaural ? System.Windows.GridUnitType.Auto : System.Windows.GridUnitType.Star);
                BinauralGrid.ColumnDefinitions[rightColumn].Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);
            }
            else
            {
                BinauralGrid.ColumnDefinitions[leftColumn].Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);
                BinauralGrid.ColumnDefinitions[rightColumn].Width = new System.Windows.GridLength(1, viewMode == ViewMode.Monaural ? System.Windows.GridUnitType.Auto : System.Windows.GridUnitType.Star);
            }
        }
    }
}
