/*
 * Drives graphs and legends of a REM view from stored measurements. Each ear has an ItemSet,
 * created lazily from the curve colours, that holds its curves' checked, enabled and current
 * state. Most methods loop over the ears and apply a change to every graph of that ear in
 * graphsView. Some then recompute one value range shared by all graphs through UpdateRange.
 * UpdateRecordedCurves remembers its storage in shownStorage so that SetCurvesVisibility can
 * redraw later without being given a storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.UI.Components.Graphs;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using static BriteMex.Plugin.Rem.Types;

namespace BriteMex.Plugin.Rem.UI.Components
{
    /// <summary>
    /// What the REM process (500) drives in the view: the stored curves and their selection, the
    /// overlays it allows per view mode and switches, the graphs' texts, range, zoom and unit.
    /// </summary>
    public abstract partial class RemBase
    {
        /// <summary>
        /// Built on first use through ItemSets and never rebuilt, so curve colours are taken once
        /// from the settings at that time.
        /// </summary>
        private Dictionary<Ear, ItemSet> itemSets;

        /// <summary>
        /// ToDictionary throws if Types.EarValues repeats an ear.
        /// </summary>
        private Dictionary<Ear, ItemSet> ItemSets => itemSets ?? (itemSets = Types.EarValues.ToDictionary(ear => ear, ear => new ItemSet(remViewSettings.CurveColors)));

        // The overlays the process allows in the current view mode.
        public bool CompressionRatioOverlayEnabled { get; set; }
        public bool MeasuredReorReogOverlayEnabled { get; set; }
        public bool MeasuredReurReugOverlayEnabled { get; set; }
        public bool PeakCurveOverlayEnabled { get; set; }
        public bool PercentileOverlayEnabled { get; set; }
        public bool PersonalSpeechBananaOverlayEnabled { get; set; }
        public bool PicturesOverlayEnabled { get; set; }
        public bool ReferenceCurveOverlayEnabled { get; set; }
        public bool ReferencedAudiogramOverlayEnabled { get; set; }
        public bool SeverityOverlayEnabled { get; set; }
        public bool SpeechBananaOverlayEnabled { get; set; }
        public bool SpeechLettersOverlayEnabled { get; set; }
        public bool TargetCurveOverlayEnabled { get; set; }
        public bool TinnitusOverlayEnabled { get; set; }
        public bool UnusableAreaOverlayEnabled { get; set; }
        public bool UsedReugOverlayEnabled { get; set; }

        /// <summary>The curve of the live measurement (-1: none), in both ears' curve sets.</summary>
        public int CurrentCurveId
        {
            // The getter reads the left set only. The setter writes both sets, so they match
            // unless HighlightCurve has since set one ear alone.
            get => ItemSets[Ear.Left].CurrentCurveId;
            set
            {
                foreach (ItemSet itemSet in ItemSets.Values)
                    itemSet.CurrentCurveId = value;
            }
        }

        /// <summary>Shows the stored curves of both ears: visibility = checked, selectability = enabled in the legend.</summary>
        public void UpdateRecordedCurves(Storage storage, bool keepView, bool growOnly, Data.Configuration.Visibility visibility, Data.Configuration.Visibility selectability, ViewMode viewMode)
        {
            // Stored first so that later SetCurvesVisibility calls redraw from this storage.
            shownStorage = storage;
            // The newest timestamp across both ears' entries of this test type goes to both ears'
            // Update. A missing entry set counts as empty, and with no entries at all the result
            // is DateTime.MinValue. For example, left entries at 10:00 and 10:05 and a right entry
            // at 10:03 give 10:05.
            DateTime mostRecent = Types.EarValues.SelectMany(ear => storage[ear].Record[testType]?.Values ?? Enumerable.Empty<Storage.RecordEntry>())
                .Select(entry => entry.Timestamp).DefaultIfEmpty(DateTime.MinValue).Max();
            foreach (Ear ear in Types.EarValues)
            {
                // The item set is refreshed before the graphs, because the graphs draw from it.
                ItemSets[ear].Update(storage[ear].Record, testType, testModality, selectability[ear], visibility[ear], mostRecent);
                foreach (Graph graph in graphsView.GraphsOf(ear))
                    graph.UpdateRecordedCurves(ear, ItemSets[ear], storage[ear].Record, viewMode);
                legends[ear].UpdateCurves(storage[ear].Record);
            }
            // The range is computed once, after every graph holds its new curves.
            UpdateRange(keepView, growOnly);
        }

        /// <summary>The storage whose curves the graphs show (the last one updated from).</summary>
        private Storage shownStorage;

        /// <summary>Shows only the stored curves of each ear that the visibility checks (the others stay listed, unchecked).</summary>
        public void SetCurvesVisibility(Data.Configuration.Visibility visibility)
        {
            // Before the first UpdateRecordedCurves there is nothing to redraw.
            if (shownStorage == null)
                return;
            foreach (Ear ear in Types.EarValues)
            {
                foreach (Item item in ItemSets[ear].Items.Values)
                    item.IsChecked = item.ID < visibility[ear].Length && visibility[ear][item.ID];
                foreach (Graph graph in graphsView.GraphsOf(ear))
                    graph.UpdateRecordedCurves(ear, ItemSets[ear], shownStorage[ear].Record, viewSettings.ViewMode);
            }
        }

        /// <summary>The legends show each ear's probe-tube calibration of the storage.</summary>
        public void UpdateLegendProbeTubeCalibration(Storage storage)
        {
            foreach (Ear ear in Types.EarValues)
                legends[ear].UpdateTubeCalibration(storage[ear].Record);
        }

        /// <summary>Marks a stored curve of an ear as the current one.</summary>
        public void HighlightCurve(Ear ear, int curveId, Storage.Record record)
        {
            // Only this ear's set changes, so the two ears' current ids can differ afterwards.
            ItemSets[ear].CurrentCurveId = curveId;
            foreach (Graph graph in graphsView.GraphsOf(ear))
                graph.UpdateRecordedCurves(ear, ItemSets[ear], record, viewSettings.ViewMode);
        }

        private void UpdateRange(bool keepView, bool growOnly)
        {
            // The list is materialised once so that the range is computed from, and applied to,
            // the same graphs.
            List<Graph> graphs = graphsView.AllGraphs().ToList();
            var range = ViewRanges.GetViewRange(graphs, keepView, growOnly);
            foreach (Graph graph in graphs)
                graph.UpdateRange(range.Min, range.Max);
        }

        /// <summary>
        /// By default the current view is kept and the range may only grow; overlay setters without
        /// these flags use these values.
        /// </summary>
        private void SwitchOverlay(Overlays overlay, bool show, Storage storage, bool keepView = true, bool growOnly = true)
        {
            foreach (Ear ear in Types.EarValues)
                foreach (Graph graph in graphsView.GraphsOf(ear))
                    graph.SwitchOverlay(ear, overlay, show, ItemSets[ear], storage[ear].Record);
            UpdateRange(keepView, growOnly);
        }

        /// <summary>
        /// Only these six setters pass the caller's keepView and growOnly on; the rest take the
        /// defaults.
        /// </summary>
        public void SetOverlaysCompressionRatio(bool show, Storage storage, bool keepView, bool growOnly) => SwitchOverlay(Overlays.CompressionRatio, show, storage, keepView, growOnly);
        public void SetOverlaysPeakCurve(bool show, Storage storage, bool keepView, bool growOnly) => SwitchOverlay(Overlays.PeakCurve, show, storage, keepView, growOnly);
        public void SetOverlaysPercentile(bool show, Storage storage, bool keepView, bool growOnly) => SwitchOverlay(Overlays.Percentile, show, storage, keepView, growOnly);
        public void SetOverlaysReferenceCurve(bool show, Storage storage, bool keepView, bool growOnly) => SwitchOverlay(Overlays.ReferenceCurve, show, storage, keepView, growOnly);
        public void SetOverlaysTargetCurve(bool show, Storage storage, bool keepView, bool growOnly) => SwitchOverlay(Overlays.TargetCurve, show, storage, keepView, growOnly);
        public void SetSymbolsOnTargetCurve(bool show, Storage storage, bool keepView, bool growOnly) => SwitchOverlay(Overlays.TargetCurveSymbol, show, storage, keepView, growOnly);
        public void SetOverlaysReferencedAudiogram(bool show, Storage storage) => SwitchOverlay(Overlays.ReferencedAudiogram, show, storage);
        public void SetOverlaysUsedReug(bool show, Storage storage) => SwitchOverlay(Overlays.UsedReug, show, storage);
        public void SetOverlaysMeasuredReorReog(bool show, Storage storage) => SwitchOverlay(Overlays.MeasuredReorReog, show, storage);
        public void SetOverlaysMeasuredReur(bool show, Storage storage) => SwitchOverlay(Overlays.MeasuredReurReug, show, storage);
        public void SetOverlaysPictures(bool show, Storage storage) => SwitchOverlay(Overlays.Pictures, show, storage);
        public void SetOverlaysSeverity(bool show, Storage storage) => SwitchOverlay(Overlays.Severity, show, storage);
        public void SetOverlaysTinnitus(bool show, Storage storage) => SwitchOverlay(Overlays.Tinnitus, show, storage);
        public void SetOverlaysUnusableArea(bool show, Storage storage) => SwitchOverlay(Overlays.UnusableArea, show, storage);

        /// <summary>
        /// The graphs have no overlay of their own for it: they draw the banana the process hands
        /// to SetOverlaysSpeechBanana, the personal one when it is chosen.
        /// </summary>
        public void SetOverlaysPersonalSpeechBanana(bool show)
        {
        }

        /// <summary>
        /// Each ear gets its own curve. No range update follows, unlike SwitchOverlay.
        /// </summary>
        public void SetOverlaysSpeechBanana(bool show, IToneAudiogramCurve left, IToneAudiogramCurve right)
        {
            foreach (Ear ear in Types.EarValues)
                foreach (Graph graph in graphsView.GraphsOf(ear))
                    graph.SwitchOverlay(Overlays.SpeechBanana, show, ear == Ear.Left ? left : right);
        }

        public void SetOverlaysSpeechLetters(bool show, ISymbolPoints left, ISymbolPoints right)
        {
            foreach (Ear ear in Types.EarValues)
                foreach (Graph graph in graphsView.GraphsOf(ear))
                    graph.SwitchOverlay(Overlays.SpeechLetters, show, ear == Ear.Left ? left : right);
        }

        public void UpdateSeverityOverlay(Storage storage)
        {
            // Only the severity data is refreshed from the record; whether the overlay shows is
            // left as it is.
            foreach (Ear ear in Types.EarValues)
                foreach (Graph graph in graphsView.GraphsOf(ear))
                    graph.UpdateSeverityOverlayData(ItemSets[ear], storage[ear].Record);
        }

        /// <summary>
        /// Only the graphs of the given ear change.
        /// </summary>
        public void ShowNoHtl(bool show, Ear ear) { foreach (Graph graph in graphsView.GraphsOf(ear)) graph.ShowNoHTL = show; }
        public void ShowNoRecd(bool show, Ear ear) { foreach (Graph graph in graphsView.GraphsOf(ear)) graph.ShowNoRecd = show; }
        public void ShowNoReug(bool show, Ear ear) { foreach (Graph graph in graphsView.GraphsOf(ear)) graph.ShowNoReug = show; }

        public void ShowMonoProbeText(bool show, Ear ear)
        {
            foreach (Graph graph in graphsView.GraphsOf(ear))
            {
                // The ear is set before the flag, so the text is in place when it is turned on.
                graph.MonoProbeEar = ear;
                graph.ShowMonoProbeText = show;
            }
        }

        public void UpdateYUnit(FittingMode fittingMode)
        {
            foreach (Graph graph in graphsView.AllGraphs())
            {
                // The fitting mode is set first so that it is in place when UpdateYUnit runs.
                graph.FittingMode = fittingMode;
                graph.UpdateYUnit();
            }
        }

        /// <summary>
        /// Each of these one-liners forwards to every graph in both rows.
        /// </summary>
        public void ApplyFrequencyWeigthing(FrequencyWeighting frequencyWeighting) { foreach (Graph graph in graphsView.AllGraphs()) graph.ApplyFrequencyWeigthing(frequencyWeighting); }
        public void ClearRetainedFeedbackInfo(List<FeedbackInfo> feedbackInfo) { foreach (Graph graph in graphsView.AllGraphs()) graph.ClearRetainedFeedbackInfo(feedbackInfo); }
        public void ClearSignalReferenceSpectrum() { foreach (Graph graph in graphsView.AllGraphs()) graph.ClearSignalReferenceSpectrum(); }
        public void ShowSignalReferenceSpectrum(BriteMex.Modules.FftCurve.Interface.Curve curve_01, BriteMex.Modules.FftCurve.Interface.Curve curve_70, BriteMex.Modules.FftCurve.Interface.Curve curve_LTASS) { foreach (Graph graph in graphsView.AllGraphs()) graph.ShowSignalReferenceSpectrum(curve_01, curve_70, curve_LTASS); }
        public void UpdateFittingTypeLabel() { foreach (Graph graph in graphsView.AllGraphs()) graph.UpdateFittingTypeLabel(testModality); }
        public void ResetZoom() { foreach (Graph graph in graphsView.AllGraphs()) graph.ResetZoom(); }
        /// <summary>Only the free-style panel has a VU meter (MeasureGroupFreeStyle); it is set to zero.</summary>
        /// <summary>Shows each ear's preview targets (keyed by curve id), dashed in the curve colour of their id.</summary>
        public void ShowPredictedTarget(Dictionary<Ear, Dictionary<int, Storage.RecordEntry>> targets)
        {
            // targets needs an entry for every ear, or the indexer throws. Each graph gets its own
            // dictionary and brushes, coloured by test type and the target's curve id.
            foreach (Ear ear in Types.EarValues)
                foreach (Graph graph in graphsView.GraphsOf(ear))
                    graph.ShowPredictedTarget(targets[ear].ToDictionary(target => target.Key,
                        target => Tuple.Create(target.Value, (System.Drawing.Brush)new System.Drawing.SolidBrush(remViewSettings.CurveColors.GetColor(testType, target.Key)))));
        }

        /// <summary>Draws the live data of both ears' records as the current curve.</summary>
        public void UpdateLiveCurves(Storage storage, ViewMode viewMode)
        {
            // Live curves are redrawn without a range update.
            foreach (Ear ear in Types.EarValues)
                foreach (Graph graph in graphsView.GraphsOf(ear))
                    graph.UpdateLiveCurves(ItemSets[ear], storage[ear].Record, viewMode);
        }
        /// <summary>
        /// Every modality except FreeStyle leaves the meter untouched.
        /// </summary>
        public void ClearVUMeter() { if (testModality == TestModality.FreeStyle) ControlPanelEx.MeasureExpando.VUMeterValue = 0; }
        /// <summary>
        /// SuspendRedraw and ResumeRedraw act on every graph and are meant to be paired around a
        /// batch of updates.
        /// </summary>
        public void SuspendRedraw() { foreach (Graph graph in graphsView.AllGraphs()) graph.SuspendRedraw(); }
        public void ResumeRedraw() { foreach (Graph graph in graphsView.AllGraphs()) graph.ResumeRedraw(); }

        /// <summary>Sets the modality's toolbar buttons and view buttons again.</summary>
        public void InitializeVisibleElements()
        {
            // Toolbar visibility is set first, then the view-mode buttons for the current on-top
            // state, then the fitting-mode button.
            ChangeVisibility();
            TestModalityDependentViewModeButtons(IsOnTopMode);
            TestModalityDependentFittingModeButton(remViewSettings.FittingMode);
        }

        /// <summary>Shows the graphs and legends of the viewed ear(s).</summary>
        public void SetViewEarSelection(EarStates viewEars)
        {
            // The graphs view is updated first, because the legends' visibility reads its Viewed
            // state.
            graphsView.SetViewEars(viewEars);
            foreach (Ear ear in Types.EarValues)
                legends[ear].Visible = graphsView.Viewed(ear);
        }

        /// <summary>The measurement-ear button shows the ear(s) measured next.</summary>
        public void SetMeasurementEarSelection(EarStates measurementEars, Storage storage)
        {
            // The button text is the enum value's name.
            toolStripButtonMeasurementEar.Text = measurementEars.ToString();
        }

        public void EnableOpenRemCalibrationMenuItem(bool enable)
        {
            // The toolbar button and the menu item are always switched together.
            toolStripButtonOpenRem.Enabled = enable;
            remMnuToolsCalibrationOpenRem.Enabled = enable;
        }
    }
}
