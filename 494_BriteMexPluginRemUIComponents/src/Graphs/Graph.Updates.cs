/*
 * Manages the graph control's runtime state: refreshing recorded and live curves, toggling
 * overlays and reference curves, rescaling the Y axis with its tick marks and label positions, and
 * showing feedback warnings. Most public updates follow one pattern: raise the redraw-suspend
 * counter, change the curves or overlays, then lower the counter in a finally block, so nested
 * calls produce a single repaint once the outermost call finishes. Curve updates reach only curves
 * whose IsVisible is set, which is why an overlay curve is refreshed from the record at the moment
 * it is switched on. Feedback detection passes through UpdateFeedback, which raises
 * FeedBackActionRequest, may open a modal dialog, and starts timers that later remove the warning
 * shape unless it has been marked as retained.
 */
using Point = System.Drawing.Point;
using ViewMode = BriteMex.Plugin.Rem.Types.ViewMode;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.BaseGraph;
using BriteMex.Diagnostics;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using static BriteMex.Plugin.Rem.Data.Storage;
using BriteMex.Plugin.Rem.DataTypes;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Data.Rem_200;
using BriteMex.Data.RemHit.Rem200_1;
using BriteMex.GuiTools;
using BriteMex.MeasureControl;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using BriteMex.Plugin.Rem.Utility;

using Types = BriteMex.Plugin.Rem.Types;
using DataTypes = BriteMex.Plugin.Rem.DataTypes;
using Data = BriteMex.Plugin.Rem.Data;
using StateStore = BriteMex.Plugin.Rem.Data.StateStore;



namespace BriteMex.Plugin.Rem.UI.Components.Graphs
{
    public partial class Graph : MeasureFormControl, IPrintable
    {
        /// <summary>
        /// Read by UpdateFeedback, which copies the value once on entry, so a change during a
        /// running update takes effect only on the next call.
        /// </summary>
        public FeedbackDetectionBehavior FeedbackDetectionBehavior
        {
            get { return _feedbackDetectionBehavior; }
            set { _feedbackDetectionBehavior = value; }
        }
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
        }
        /// <summary>
        /// Skips the work while the graph height has not changed since the last resize, unless
        /// forceUpdate is set. Only PolyLineShapes tagged as curves are resized. Every Shape in the
        /// graph is expected to carry a ShapeTag, because the Tag is cast without a type check.
        /// </summary>
        public void UpdateCurveThickness(bool forceUpdate)
        {
            if ((_baseGraph.Height != previousBaseGraphHeight) || forceUpdate)
            {
                foreach (object shape in _baseGraph.Shapes)
                {
                    Shape shapes = shape as Shape;
                    if (shapes != null)
                    {
                        if (((ShapeTag)shapes.Tag).CurveShape != CurveShapeType.NonCurve)
                        {
                            if (shape is PolyLineShape)
                            {
                                PolyLineShape pls = shape as PolyLineShape;
                                ResizeLinePointSymbol(pls);
                            }
                        }
                    }
                }

                // Records the height so the next call without forceUpdate does nothing until the
                // graph is resized again.
                previousBaseGraphHeight = _baseGraph.Height;
            }
        }

        /// <summary>
        /// Scales pen widths with the graph width: a width of 576 px gives sqrt(576) / 12 = 2.
        /// </summary>
        private float PenFactor
        {
            get
            {
                return (float)(Math.Sqrt(_baseGraph.Width) / 12);
            }
        }

        /// <summary>
        /// Resizes the point symbols of every curve polyline unconditionally. It is used after
        /// visibility changes, when the height check in UpdateCurveThickness would otherwise skip
        /// the work.
        /// </summary>
        private void ResizeLinePointSymbols()
        {
            foreach (object shape in _baseGraph.Shapes)
            {
                Shape shapes = shape as Shape;
                if (shapes != null)
                {
                    if (((ShapeTag)shapes.Tag).CurveShape != CurveShapeType.NonCurve)
                    {
                        if (shape is PolyLineShape)
                        {
                            PolyLineShape pls = shape as PolyLineShape;
                            ResizeLinePointSymbol(pls);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Sizes the point symbol as sqrt(2 × height) with a floor of 26. A height of 200 gives
        /// sqrt(400) = 20, which is raised to 26, and a height of 400 gives about 28.3. The floor
        /// applies up to a height of 338, since 26² / 2 = 338. A polyline without a symbol is left
        /// unchanged.
        /// </summary>
        private void ResizeLinePointSymbol(PolyLineShape pls)
        {
            const float defaultSymbolSize = 26.0f;
            if (pls.LinePointSymbol != null)
            {
                float scale = (float)Math.Sqrt((_baseGraph.Height) * 2);

                if (scale < defaultSymbolSize)
                    scale = defaultSymbolSize;

                pls.LinePointSymbol.ImageSize = new SizeF(scale, scale);
            }
        }

        public void Draw(PaintEventArgs pe)
        {
            _baseGraph.Draw(pe);
        }

        public void ResetZoom()
        {
            _baseGraph.Zoomfactor = 1.0f;
        }

        /// <summary>
        /// Pushes the stored _severityBands into the severity overlay when it is registered.
        /// Invalidate plus Refresh repaints at once, outside the redraw-suspend counter.
        /// </summary>
        public void UpdateSeverityOverlayData(ItemSet itemSet, Data.Storage.Record record)  //Method to have separate signature for different overlay  
        {
            if (_overlays.Overlay.ContainsKey(Types.Overlays.Severity))
            {
                SeverityOverlay severity = _overlays.Overlay[Types.Overlays.Severity] as SeverityOverlay;
                severity.UpdateData(_severityBands);
                _baseGraph.Invalidate();
                _baseGraph.Refresh();
            }
        }

        /// <summary>
        /// Unlike UpdateSeverityOverlayData, there is no presence check, so the SpeechBanana
        /// overlay must already be registered.
        /// </summary>
        public void UpdateSpeechBananaOverlayData(IToneAudiogramCurve speechBanana)
        {
            _overlays.Overlay[Types.Overlays.SpeechBanana].UpdateOverlay(speechBanana);
        }

        public void UpdateSpeechLetterOverlayData(ISymbolPoints points)
        {
            _overlays.Overlay[Types.Overlays.SpeechLetter].UpdateOverlay(points);
        }

        /// <summary>
        /// Passes the current graph height to each registered overlay so it can scale its own
        /// drawing; entries with a null value are skipped.
        /// </summary>
        public void ResizeOverlays()
        {
            foreach (KeyValuePair<Types.Overlays, IOverlay> pair in _overlays.Overlay)
            {
                if (_overlays.Overlay[pair.Key] != null)
                {
                    pair.Value.Resize(_baseGraph.Height);
                }
            }
        }

        /// <summary>
        /// Sets the data on both reference curves before showing them, then forces a symbol resize
        /// so the newly visible polylines get sizes for the current height. Suspending redraw
        /// merges all of these steps into one repaint.
        /// </summary>
        public void ShowSignalReferenceSpectrum(BriteMex.Modules.FftCurve.Interface.Curve curve_01, BriteMex.Modules.FftCurve.Interface.Curve curve_70, BriteMex.Modules.FftCurve.Interface.Curve curve_LTASS)
        {
            SuspendRedraw();
            try
            {
                SignalReferenceSpectrumLTASS.SetSpectrum(curve_LTASS);
                SignalReferenceSpectrumLTASS.Show();

                SignalReferenceSpectrumPercentile.SetSpectrum(curve_01, curve_70);
                SignalReferenceSpectrumPercentile.Show();

                UpdateCurveThickness(true);
            }
            finally
            {
                ResumeRedraw();
            }
        }

        /// <summary>
        /// Shows both reference curves again with the spectra they already hold; no new data is
        /// set.
        /// </summary>
        public void RedrawSignalReferenceSpectrum()
        {
            SuspendRedraw();
            try
            {
                SignalReferenceSpectrumLTASS.Show();

                SignalReferenceSpectrumPercentile.Show();
            }
            finally
            {
                ResumeRedraw();
            }
        }

        /// <summary>
        /// Reports only the LTASS curve's visibility. The show, redraw and clear methods here
        /// always change both curves together.
        /// </summary>
        public bool IsSignalReferenceSpectrumShown()
        {
            return SignalReferenceSpectrumLTASS.IsVisible;
        }



        public void ClearSignalReferenceSpectrum()
        {
            SuspendRedraw();
            try
            {
                SignalReferenceSpectrumLTASS.Hide();
                SignalReferenceSpectrumPercentile.Hide();
            }
            finally
            {
                ResumeRedraw();
            }
        }

        #region Predicted Target Methods
        /// <summary>
        /// The dictionary pairs each key with a record entry and the brush used to draw it;
        /// PredictedTargetCurve receives the whole set before it is shown.
        /// </summary>
        public void ShowPredictedTarget(Dictionary<int, Tuple<Data.Storage.RecordEntry, Brush>> curves_targets)
        {
            SuspendRedraw();
            try
            {
                PredictedTargetCurve.SetTarget(curves_targets);
                PredictedTargetCurve.Show();
            }
            finally
            {
                ResumeRedraw();
            }
        }

        public void RedrawPredictedTarget()
        {
            SuspendRedraw();
            try
            {
                PredictedTargetCurve.Show();
            }
            finally
            {
                ResumeRedraw();
            }
        }

        public bool IsPredictedTargetShown()
        {
            return PredictedTargetCurve.IsVisible;
        }



        public void ClearPredictedTarget()
        {
            SuspendRedraw();
            try
            {
                PredictedTargetCurve.Hide();
            }
            finally
            {
                ResumeRedraw();
            }
        }
        #endregion


        #region Target Aided Threshold Methods



        /// <summary>
        /// Hands the record entries and the applied REUG curve to TargetAidedThresholdCurve in one
        /// call, then shows it, all inside a single suspended redraw.
        /// </summary>
        public void ShowTargetAidedThreshold(Dictionary<int, Tuple<Data.Storage.RecordEntry, Brush>> recordEntries, BriteMex.Modules.FftCurve.Interface.Curve usedREUG)
        {
            SuspendRedraw();
            try
            {
                TargetAidedThresholdCurve.SetCurves(recordEntries, usedREUG);
                TargetAidedThresholdCurve.Show();
            }
            finally
            {
                ResumeRedraw();
            }
        }

        public void RedrawTargetAidedThreshold()
        {
            SuspendRedraw();
            try
            {
                TargetAidedThresholdCurve.Show();
            }
            finally
            {
                ResumeRedraw();
            }
        }

        public bool IsTargetAidedThresholdShown()
        {
            return TargetAidedThresholdCurve.IsVisible;
        }

        public void ClearTargetAidedThreshold()
        {
            SuspendRedraw();
            try
            {
                TargetAidedThresholdCurve.Hide();
            }
            finally
            {
                ResumeRedraw();
            }
        }

        /// <summary>
        /// Returns the record's applied REUG curve.
        /// </summary>
        BriteMex.Modules.FftCurve.Interface.Curve GetSelectedREUG(Data.Storage.Record record,TAppliedReur selectedReug)
        {
            return record.AppliedReugCurve;
        }
        #endregion
        /// <summary>
        /// Merges the minimum and maximum of every visible graph curve and every visible overlay
        /// curve into one Extremes. A curve is left out when its Minimum or its Maximum equals
        /// -32767. With no qualifying curve, the Extremes is returned exactly as constructed.
        /// </summary>
        public Extremes GetExtremes()
        {
            Extremes extremes = new Extremes();

            List<Curve> curves = new List<Curve>();
            foreach (KeyValuePair<GraphCurveType, Curve> c in _curves)
            {
                curves.Add(c.Value);
            }
            foreach (KeyValuePair<Types.Overlays, Curve> v in _overlays.Curve)
            {
                curves.Add(v.Value);
            }

            foreach (Curve o in curves)
            {
                if (o.IsVisible)
                {
                    if ((o.Minimum != -32767) && (o.Maximum != -32767))
                    {
                        extremes.UpdateMinimumMaximum(o.Minimum, o.Maximum);
                    }
                }
            }

            return extremes;
        }

        /// <summary>
        /// The weighting is stored before UpdateYUnit runs, because the Y axis label is built from
        /// _frequencyWeighting; after that the base graph applies the same weighting to its own
        /// drawing.
        /// </summary>
        public void ApplyFrequencyWeigthing(FrequencyWeighting frequencyWeighting)
        {
            _frequencyWeighting = frequencyWeighting;
            UpdateYUnit();
            _baseGraph.ApplyFrequencyWeighting(frequencyWeighting);
        }

        /// <summary>
        /// Makes the control visible only when it is hidden, so repeated calls add no extra trace
        /// lines and no extra layout passes.
        /// </summary>
        public void Show()
        {
            SuspendLayout();
            try
            {
                if (!this.Visible)
                {
                    OdsTrace.Instance.WriteVerbose(String.Format("> Ui.Components.Graph.Show(side={0}, scale={1})", _ear.ToString(), viewSettings.ViewMode.ToString()));
                    base.Visible = true;
                    OdsTrace.Instance.WriteVerbose("< Ui.Components.Graph.Show()");
                }
            }
            finally
            {
                ResumeLayout();
            }
        }

        /// <summary>
        /// Layout is suspended while the panel places this graph under its ear, so the control is
        /// laid out once, after it has been added.
        /// </summary>
        public void AddGraph(GraphViewPanel graphViewPanel)
        {
            SuspendLayout();
            graphViewPanel.AddGraph(this, _ear);
            ResumeLayout();
        }

        /// <summary>
        /// Hides the control and also detaches it from its parent. The work runs whenever either
        /// state is still set, so a control that is hidden but still parented is detached too.
        /// </summary>
        private void Hide()
        {
            if ((Visible) || (Parent != null))
            {
                OdsTrace.Instance.WriteVerbose(String.Format("- Ui.Components.Graph.Hide(side={0}, scale={1})", _ear.ToString(), viewSettings.ViewMode.ToString()));
                SuspendLayout();
                try
                {
                    this.Visible = false;
                    this.Parent = null;
                }
                finally
                {
                    ResumeLayout();
                }
                OdsTrace.Instance.WriteVerbose("< Ui.Components.Graph.Hide()");
            }
        }

        /// <summary>
        /// Only curves whose IsVisible is set take the new record; hidden curves keep their old
        /// data until SwitchOverlay shows them and calls UpdateRecord. The PureToneTable overlay
        /// must be registered, because it is read without a presence check.
        /// </summary>
        public void UpdateRecordedCurves(DataTypes.Ear ear, ItemSet itemSet, Data.Storage.Record record, ViewMode viewMode)
        {
            SuspendRedraw();
            try
            {
                foreach (KeyValuePair<GraphCurveType, Curve> c in _curves)
                {
                    if (c.Value.IsVisible)
                    {
                        c.Value.UpdateRecord(itemSet, record, viewMode);
                    }
                }

                foreach (KeyValuePair<Types.Overlays, Curve> v in _overlays.Curve)
                {
                    if (v.Value.IsVisible)
                    {
                        v.Value.UpdateRecord(itemSet, record, viewMode);
                    }
                }

                if (_overlays.Overlay[Types.Overlays.PureToneTable].IsVisible == true)
                {
                    _overlays.Overlay[Types.Overlays.PureToneTable].UpdateOverlay(ear, record, fittingDetails, PenFactor);
                }
                
            }
            finally
            {
                ResumeRedraw();
            }
        }
        /// <summary>
        /// The early return inside try still runs the finally block, so point symbols are resized
        /// and the redraw counter is lowered after every live update.
        /// </summary>
        public void UpdateLiveCurves(ItemSet itemSet, Data.Storage.Record record, ViewMode viewMode)
        {
            SuspendRedraw();
            try
            {
                foreach (KeyValuePair<GraphCurveType, Curve> c in _curves)
                {
                    if (c.Value.IsVisible)  //Master toggle function
                    {
                        c.Value.UpdateCurrent(itemSet, record, viewMode);
                    }
                }

                foreach (KeyValuePair<Types.Overlays, Curve> v in _overlays.Curve)
                {
                    if (v.Value.IsVisible)  //Master toggle function
                    {
                        v.Value.UpdateCurrent(itemSet, record, viewMode);
                    }
                }
                   
                return;
            }
            finally
            {
                ResizeLinePointSymbols();
                ResumeRedraw();
            }
        }
        /// <summary>
        /// Does nothing until GraphCurveType has a value. Otherwise it rebuilds the Y axis label
        /// from the view mode, weighting, scale, fitting mode, modality and curve type, and sets
        /// the axis direction through ScaleIsInverse.
        /// </summary>
        public void UpdateYUnit()
        {
            if (this.GraphCurveType.HasValue)
            {
                _baseGraph.YAxis.Unit = CommonUI.Instance.GetYAxisLabel(viewSettings.ViewMode,_frequencyWeighting,viewSettings.ViewModeScale, _fittingMode,this._testModality, (this.GraphCurveType.Value));
                _baseGraph.YAxis.Inverse = ScaleIsInverse(viewSettings.ViewMode, viewSettings.ViewModeScale);
            }
        }

        /// <summary>
        /// Values are in cB and max must not be below min; an equal min and max gives one tick mark
        /// and no margin. Example with min 0 and max 1000: center 500, (1000 − 0) / 100 + 1 = 11
        /// tick marks, a margin of about 3% (about 30), so the axis runs from about −30 to about
        /// 1030.
        /// </summary>
        public void UpdateRange(Int32 min_cB, Int32 max_cB)
        {
            OdsTrace.Instance.WriteVerbose(String.Format("> Ui.Components.Graph.UpdateRange(min={0:d}, max={1:d}, viewMode={2})", min_cB, max_cB, viewSettings.ViewMode.ToString()));
            if (max_cB < min_cB)
            {
                throw new ArgumentException("'UpdateRange' can not handle that max < min");
            }

            _maxY = max_cB;
            _minY = min_cB;
            center_cB = (min_cB + max_cB) / 2;



            Int32 noOfNeeded = ((max_cB - min_cB) / 100 + 1);     // wanted tickmarks
            Int32 noOfMissing = noOfNeeded - _verticalTickMarkCount; // wanted tickmarks - existing tickmarks

            // The needed count is passed as the third argument, so UpdateTickMarks ends with
            // exactly that many tick marks.
            UpdateTickMarks(min_cB, (viewSettings.ViewMode), noOfNeeded, noOfMissing);            

            Int32 graphLength = max_cB - min_cB;
            Double marginSize = (double)graphLength * (double)0.03F;

            // Must run before UpdateLabels, because FromTop reads YAxis.Inverse, which UpdateYUnit
            // sets.
            UpdateYUnit();
            _baseGraph.YAxis.Minimum = (float)(min_cB - marginSize);
            _baseGraph.YAxis.Maximum = (float)(max_cB + marginSize);

            UpdateLabels(min_cB, max_cB);
            OdsTrace.Instance.WriteVerbose("< Ui.Components.Graph.UpdateRange()");
        }

        /// <summary>
        /// True unless the view mode is PureToneChart or AudiometricData and the scale is also
        /// Audiogram. For example, PureToneChart with Audiogram gives false, while PureToneChart
        /// with any other scale gives true.
        /// </summary>
        private static bool ScaleIsInverse(ViewMode viewMode, GraphType viewModeScale)
        {
            return ((viewMode != ViewMode.PureToneChart) && (viewMode != ViewMode.AudiometricData)) || (viewModeScale != GraphType.Audiogram);
        }

        /// <summary>
        /// Places labels at fixed fractions of the range height h: about 4.5% and 12% for the two
        /// top rows and 20% for the average label. The space left below these is split into quarter
        /// steps for the right-hand labels. With min 0 and max 1000, the offsets are 45 and 200,
        /// verticalSpace = (1000 − 245) / 4 = 188, and NoREUG sits at an offset of 433.
        /// </summary>
        private void UpdateLabels(Int32 min_cB, Int32 max_cB)
        {
            Double h = max_cB - min_cB;

            _topLabel1VerticalOffset_CB = (int)(h * 0.045F);
            _topLabel2VerticalOffset_CB = (int)(h * 0.12F);
            _averageLabelVerticalOffset_CB = (int)(h * 0.2F);

            // The space is computed from max_cB and not from h, so when min_cB is not zero the
            // quarter steps differ from quarters of the range.
            Int32 verticalSpace = max_cB - (_topLabel1VerticalOffset_CB + _averageLabelVerticalOffset_CB);
            verticalSpace /= 4;

            // The top rows use _maxY, which UpdateRange has already set to max_cB.
            _labelShapes.Coordinates.Point = new PointF(Min_Hz, FromTop(min_cB, _maxY, _topLabel1VerticalOffset_CB));
            Int32 f = FromTop(min_cB, _maxY, _topLabel2VerticalOffset_CB);
            _labelShapes.OpenREM.Point = new PointF(Min_Hz, f);
            _labelShapes.StoredEQ.Point = new PointF(Min_Hz, f);


            _labelShapes.NoREUG.Point = new PointF(1118F, FromTop(min_cB, max_cB, _topLabel1VerticalOffset_CB + _averageLabelVerticalOffset_CB + verticalSpace));
            // NoRECD and both mono-probe labels share the same slot, two steps down.
            _labelShapes.NoRECD.Point = new PointF(1118F, FromTop(min_cB, max_cB, _topLabel1VerticalOffset_CB + _averageLabelVerticalOffset_CB + (2 * verticalSpace)));
            _labelShapes.MonoProbeLeft.Point = new PointF(1118F, FromTop(min_cB, max_cB, _topLabel1VerticalOffset_CB + _averageLabelVerticalOffset_CB + (2 * verticalSpace)));
            _labelShapes.MonoProbeRight.Point = new PointF(1118F, FromTop(min_cB, max_cB, _topLabel1VerticalOffset_CB + _averageLabelVerticalOffset_CB + (2 * verticalSpace)));
            _labelShapes.NoAudiogram.Point = new PointF(1118F, FromTop(min_cB, max_cB, _topLabel1VerticalOffset_CB + _averageLabelVerticalOffset_CB + (3 * verticalSpace)));
        }

        /// <summary>
        /// Converts an offset measured from the top of the range into an axis value. With an
        /// inverse axis the value is max − offset; otherwise it is min + offset.
        /// </summary>
        private int FromTop(int min_cB, int max_cB, Int32 offset)
        {
            return (_baseGraph.YAxis.Inverse) ? max_cB - offset : min_cB + offset;
        }

        /// <summary>
        /// Grows or shrinks the list of managed tick marks to the needed count, then rewrites all
        /// of them. The second parameter receives the needed count and the third the difference
        /// from the current count.
        /// </summary>
        private void UpdateTickMarks(Int32 min_cB, ViewMode viewMode, Int32 noOfExistingTickMarks, Int32 noOfMissingTickMarks)
        {
            if (noOfMissingTickMarks < 0)
            {
                // The post-increment runs the loop once for each missing mark. With −3 the test
                // sees −3, −2 and −1, so the body runs three times and each pass removes the
                // element at the needed index, which trims the tail.
                while (0 > noOfMissingTickMarks++)
                {
                    //too many tickmarks
                    _verticalTickMark.RemoveAt(noOfExistingTickMarks);
                }
            }
            else if (noOfMissingTickMarks > 0)
            {
                //not enough tickmarks
                if (_verticalTickMark == null)
                {
                    // On the first growth the new non-volatile tick marks are added to the axis,
                    // and the axis collection itself is kept as _verticalTickMark, so later
                    // inserts and removals act on the axis directly.
                    TickMark[] tmp = new TickMark[noOfMissingTickMarks];
                    while (0 < noOfMissingTickMarks--)
                    {
                        tmp[noOfMissingTickMarks] = new TickMark(0, null);
                        tmp[noOfMissingTickMarks].Volatile = false;
                    }
                    _baseGraph.YAxis.TickMarks.AddRange(tmp);
                    _verticalTickMark = _baseGraph.YAxis.TickMarks;
                }
                else
                {
                    while (0 < noOfMissingTickMarks--)
                    {
                        // Inserting at the old count places new marks right after the managed
                        // ones.
                        _verticalTickMark.Insert(_verticalTickMarkCount, new TickMark(0, null));
                    }
                }

            }

            _verticalTickMarkCount = noOfExistingTickMarks;

            // Counts down from needed − 1 to 0; mark c gets the value min + 100·c. With min −100,
            // mark 0 is at −100 and mark 3 is at 200.
            for (Int32 c = noOfExistingTickMarks; c-- > 0; )
            {
                Int32 freq_cB;
                TickMark tickMark = _verticalTickMark[c];
                tickMark.Value = (float)(freq_cB = (min_cB + (c * 100)));
                tickMark.Text = String.Format("{0:D}", RemMath.cBTodB(freq_cB));
                // The zero line gets zeroPen only in AudiogramForm view; every other mark uses
                // gridPen.
                tickMark.Pen = ((freq_cB == 0) && (viewSettings.ViewMode == ViewMode.AudiogramForm)) ? zeroPen : gridPen;
            }

        }

        /// <summary>
        /// Looks up overlayId among the overlays first and then among the overlay curves; an id
        /// found in neither changes nothing except the symbol resize. When no hasCurves is given,
        /// the record itself supplies the curves.
        /// </summary>
        public void SwitchOverlay(DataTypes.Ear ear, Types.Overlays overlayId, bool newValue, ItemSet itemSet, Data.Storage.Record record, IHasCurves hasCurves = null)
        {
            SuspendRedraw();
            try
            {
                if (_overlays.Overlay != null)
                {
                    if ((_overlays.Overlay.ContainsKey(overlayId)) && (_overlays.Overlay[overlayId] != null))
                    {
                        if (newValue)
                        {
                            _overlays.Overlay[overlayId].Show();
                            var hasCurves1 = hasCurves ?? record;
                            _overlays.Overlay[overlayId].UpdateOverlay(ear, hasCurves1, fittingDetails, PenFactor);
                        }
                        else
                        {
                            _overlays.Overlay[overlayId].Hide();
                        }

                    }
                    else if ((_overlays.Curve.ContainsKey(overlayId)) && (_overlays.Curve[overlayId] != null))
                    {
                        if (newValue)
                        {
                            // OnTopMode is set before Show, and UpdateRecord is called because
                            // hidden curves skip the updates made by UpdateRecordedCurves and
                            // UpdateLiveCurves.
                            _overlays.Curve[overlayId].OnTopMode = _isOnTopMode;
                            _overlays.Curve[overlayId].Show();
                            _overlays.Curve[overlayId].UpdateRecord(itemSet, record, viewSettings.ViewMode);
                            
                        }
                        else
                        {
                            _overlays.Curve[overlayId].Hide();
                        }
                    }
                    ResizeLinePointSymbols();
                }
            }
            finally
            {
                ResumeRedraw();
            }
        }

        public void SetFittingRulePredictedRecd(BriteMex.Modules.FftCurve.Interface.Curve curve, Types.Overlays overlayId)
        {
            _overlays.Overlay[overlayId].UpdateOverlay(curve);
        }

        /// <summary>
        /// Unlike the record-based overload, this one passes the data to the overlay before showing
        /// it, and it looks only among the overlays.
        /// </summary>
        public void SwitchOverlay(Types.Overlays overlayId, bool newValue, IToneAudiogramCurve curve)
        {
            SuspendRedraw();
            try
            {
                if (_overlays.Overlay != null)
                {
                    if ((_overlays.Overlay.ContainsKey(overlayId)) && (_overlays.Overlay[overlayId] != null))
                    {
                        if (newValue)
                        {
                            _overlays.Overlay[overlayId].UpdateOverlay(curve);
                            _overlays.Overlay[overlayId].Show();

                        }
                        else
                        {
                            _overlays.Overlay[overlayId].Hide();
                        }

                    }
                    ResizeLinePointSymbols();
                }
            }
            finally
            {
                ResumeRedraw();
            }
        }
        /// <summary>
        /// Same flow as the audiogram-curve overload, but it passes symbol points.
        /// </summary>
        public void SwitchOverlay(Types.Overlays overlayId, bool newValue, ISymbolPoints points)
        {
            SuspendRedraw();
            try
            {
                if (_overlays.Overlay != null)
                {
                    if ((_overlays.Overlay.ContainsKey(overlayId)) && (_overlays.Overlay[overlayId] != null))
                    {
                        if (newValue)
                        {
                            _overlays.Overlay[overlayId].UpdateOverlay(points);
                            _overlays.Overlay[overlayId].Show();

                        }
                        else
                        {
                            _overlays.Overlay[overlayId].Hide();
                        }

                    }
                    ResizeLinePointSymbols();
                }
            }
            finally
            {
                ResumeRedraw();
            }
        }

        /// <summary>
        /// Walks every value of the Overlays enum and notifies each overlay registered under it,
        /// all inside a single suspended redraw.
        /// </summary>
        private void AudiogramDataChanged(Data.Storage.Record record)
        {
            SuspendRedraw();
            try
            {
                if (_overlays.Overlay != null)  //Since Top Mode has nly overlay N Curve
                {
                    foreach (Types.Overlays pair in Enum.GetValues(typeof(Types.Overlays)))
                    {
                        if (_overlays.Overlay.ContainsKey(pair))
                        {
                            _overlays.Overlay[pair].AudiogramDataChanged(record);
                        }
                    }
                }
            }
            finally
            {
                ResumeRedraw();
            }
        }

        /// <summary>
        /// Calls nest: each call must be paired with one ResumeRedraw, and only the outermost
        /// resume repaints.
        /// </summary>
        public void SuspendRedraw()
        {
            _suspendRedraw++;
        }

        public void ResumeRedraw()
        {
            // Repaints only when the counter returns to zero and the control is visible. A visible
            // control resumed from another thread is painted through BeginInvoke on the control's
            // thread; if its handle is not yet created, no paint happens.
            if ((--_suspendRedraw == 0) && this.Visible)        // Marshalling call when redrawing to make Thread safe !                     
            {
                
                if (this.InvokeRequired)
                {
                    OdsTrace.Instance.WriteVerbose("Invoke was required for redraw");
                    if (this.IsHandleCreated)
                    {
                        // At most one marshalled paint is pending. A finished one is closed with
                        // EndInvoke, and while one is still running, further resumes start no new
                        // paint.
                        if (@async != null)
                        {
                            //End the invoke waited for 
                            if (@async.IsCompleted)
                            {
                                this.EndInvoke(@async);
                                @async = null;
                            }
                        }
                        if (@async == null)
                        {
                            @async = BeginInvoke(new MethodInvoker(delegate()
                                {
                                    _baseGraph.PerformExplicitPaint();
                                }));
                        }
                    }                        
                }
                else
                {
                    _baseGraph.PerformExplicitPaint();
                }
                
            }
        }
        /// <summary>
        /// Raises a request with action None, not Stop, to subscribers of FeedBackActionRequest.
        /// </summary>
        internal void FeedbackInterruptMeasurement()
        {
            if (FeedBackActionRequest != null)
            {
                FeedBackActionRequest(this, new EventArgs<FeedbackActionRequest>(FeedbackActionRequest.None));
            }
        }

        /// <summary>
        /// Does nothing when the list is null or detection is off. Otherwise it resets the zoom,
        /// raises the request that matches the behavior, refreshes or creates the warning shape,
        /// may open a modal dialog, and (re)starts the removal timers.
        /// </summary>
        internal void UpdateFeedback(List<FeedbackInfo> feedbackInfo)
        {
            FeedbackDetectionBehavior behavior = _feedbackDetectionBehavior;

            if (feedbackInfo == null || behavior == FeedbackDetectionBehavior.None)
            {
                return;
            }
            bool showFeedbackForm = false;
            _localFeedbackInfo = feedbackInfo;

            ResetZoom();
            switch (behavior)
            {
                case FeedbackDetectionBehavior.StopMeasurementShowWarning:

                    // After the user has chosen Resume once, _feedbackAsked stays set until
                    // ClearRetainedFeedbackInfo, so later detections neither stop the measurement
                    // nor ask again.
                    if (!_feedbackAsked)
                    {
                        if (FeedBackActionRequest != null)
                        {
                            FeedBackActionRequest(this, new EventArgs<FeedbackActionRequest>(FeedbackActionRequest.Stop));
                        }
                        showFeedbackForm = true;
                    }
                    break;
                case FeedbackDetectionBehavior.StopMeasurementOnly:
                    if (FeedBackActionRequest != null)
                    {
                        FeedBackActionRequest(this, new EventArgs<FeedbackActionRequest>(FeedbackActionRequest.Stop));
                    }
                    break;
                case FeedbackDetectionBehavior.ShowWarningOnly:
                    // Marks the warning as retained, so the two-second timer leaves it on screen.
                    _retainFeedbackInfo = true;
                    if (FeedBackActionRequest != null)
                    {
                        FeedBackActionRequest(this, new EventArgs<FeedbackActionRequest>(FeedbackActionRequest.None));
                    }
                    break;
                
            }

            // A shape that already exists only takes the new data, so repeated detections do not
            // stack warning shapes.
            if (_feedbackShape != null)
            {
                _feedbackShape.UpdateData(_localFeedbackInfo);
            }
            else
            {
                InsertFeedbackShapes(feedbackInfo);
            }

            if (showFeedbackForm)
            {
                FeedbackForm feedbackForm = new FeedbackForm();
                // This needs both Parent and Parent.Parent to be set. The 300×300 dialog is
                // centered horizontally over the parent and placed OuterMargin_px above the bottom
                // edge of the grandparent.
                Point parentFormLocation = this.Parent.Parent.PointToScreen(this.Parent.Location);
                Point tabPanelLocation = this.Parent.PointToScreen(this.Parent.Location);
                Size graphSize = this.Parent.Parent.Size;
                Size tabPanelSize = this.Parent.Size;

                feedbackForm.Size = new Size(300, 300);

                Size feedbackFormSize = feedbackForm.Size;

                feedbackForm.Location = new Point(tabPanelLocation.X + tabPanelSize.Width / 2 - feedbackFormSize.Width / 2, parentFormLocation.Y + graphSize.Height - feedbackFormSize.Height - OuterMargin_px);
                feedbackForm.PerformLayout();

                // ShowDialog blocks until the user picks an action; timers are started only after
                // that.
                feedbackForm.ShowDialog(this);
                switch (feedbackForm.FeedbackAction)
                {
                    case FeedbackAction.Stop:
                        // Stop keeps the warning on screen and sends None, not Stop.
                        _retainFeedbackInfo = true;
                        if (FeedBackActionRequest != null)
                        {
                            FeedBackActionRequest(this, new EventArgs<FeedbackActionRequest>(FeedbackActionRequest.None));
                        }
                        break;
                    case FeedbackAction.Resume:
                        _feedbackAsked = true;

                        if (FeedBackActionRequest != null)
                        {
                            FeedBackActionRequest(this, new EventArgs<FeedbackActionRequest>(FeedbackActionRequest.Resume));
                        }
                        break;
                    case FeedbackAction.Reset:

                        if (FeedBackActionRequest != null)
                        {
                            FeedBackActionRequest(this, new EventArgs<FeedbackActionRequest>(FeedbackActionRequest.Reset));
                        }
                        break;
                }

                feedbackForm.Dispose();
                feedbackForm = null;
            }


            // The first detection creates the timers. A later one sets a new Interval on the
            // running two-second timer, which restarts its countdown, so the warning is removed
            // two seconds after the last detection.
            if (feedback_twoSecondTimer == null)
            {
                feedback_twoSecondTimer = CreateTimer(2000, feedback_twoSecondTimer_Tick);
            }
            else
            {
                feedback_twoSecondTimer.Interval = 100;    // first set it as small  time and reset it 2 sec !
                feedback_twoSecondTimer.Interval = 2000;
            }

            if (feedback_halfSecondTimer == null)
            {
                feedback_halfSecondTimer = CreateTimer(500, feedback_halfSecondTimer_Tick);
            }


        }


        /// <summary>
        /// SynchronizingObject = this makes Elapsed run on the control's thread through its
        /// ISynchronizeInvoke. AutoReset keeps the timer firing until DisposeTimer stops it.
        /// </summary>
        private System.Timers.Timer CreateTimer(int interval, System.Timers.ElapsedEventHandler tickHandler)
        {
            System.Timers.Timer timer = new System.Timers.Timer(interval);
            timer.Elapsed += tickHandler;

            timer.AutoReset = true;
            timer.Start();
            timer.SynchronizingObject = this;
            return timer;
        }

        /// <summary>
        /// Unhooks the handler before stopping and disposing, then clears the caller's field
        /// through ref, so a later UpdateFeedback creates a fresh timer.
        /// </summary>
        private void DisposeTimer(ref System.Timers.Timer timer, System.Timers.ElapsedEventHandler tickHandler)
        {
            if (timer != null)
            {
                timer.Elapsed -= tickHandler;
                timer.Stop();
                timer.Dispose();
                timer = null;
            }
        }

        // Timer event
        private void feedback_twoSecondTimer_Tick(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Both timers are disposed, so the half-second toggle stops at the same time the
            // warning is removed.
            DisposeTimer(ref feedback_halfSecondTimer, feedback_halfSecondTimer_Tick);
            DisposeTimer(ref feedback_twoSecondTimer, feedback_twoSecondTimer_Tick);
            
            RemoveFeedbackShapes(_feedbackInfo);
            _toggled = false;
        }

        // Tick event
        private void feedback_halfSecondTimer_Tick(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Flips _toggled every 500 ms while a warning shape exists.
            if (_feedbackShape != null)
            {
                _toggled = !_toggled;
            }
        }
        /// <summary>
        /// Builds the shape from _localFeedbackInfo, which UpdateFeedback has just set. It is
        /// tagged NonCurve so the symbol resize skips it, framed blue for the left ear and red
        /// otherwise, and sized to the graph's screen bounds.
        /// </summary>
        private void InsertFeedbackShapes(List<FeedbackInfo> feedbackInfoParam)
        {
            if (_localFeedbackInfo == null)
            {
                return;
            }
            _feedbackShape = new FeedbackWarningShape(_localFeedbackInfo, viewSettings.ViewMode, viewSettings.ViewModeScale);
            _feedbackShape.Tag = new ShapeTag(CurveShapeType.NonCurve);
            _feedbackShape.FrameColor = ((_ear == DataTypes.Ear.Left) ? System.Drawing.Color.Blue : System.Drawing.Color.Red);            
            _feedbackShape.FrameRectangle = _baseGraph.ScreenBounds;

            _layers.Insert(Layers.ID.FeedbackLabel, _feedbackShape);
        }

        /// <summary>
        /// Removal is skipped while the warning is retained or while no feedback info has been
        /// received.
        /// </summary>
        private void RemoveFeedbackShapes(List<FeedbackInfo> feedbackInfoParam)
        {
            if (_localFeedbackInfo == null || _retainFeedbackInfo)
            {
                return;
            }
            
            _layers.Remove(Layers.ID.FeedbackLabel);
            if (_feedbackShape != null)
            {
                _feedbackShape.Dispose();
                _feedbackShape = null;
            }
       
        }

        /// <summary>
        /// Both flags are cleared before removing, because RemoveFeedbackShapes leaves the shape in
        /// place while _retainFeedbackInfo is set; this also lets the next detection ask the user
        /// again.
        /// </summary>
        public void ClearRetainedFeedbackInfo(List<FeedbackInfo> feedbackInfoParam)
        {
            _retainFeedbackInfo = false;
            _feedbackAsked = false;
            RemoveFeedbackShapes(feedbackInfoParam);
        }
    }

}
