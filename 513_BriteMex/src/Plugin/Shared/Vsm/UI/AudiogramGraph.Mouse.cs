/*
 * Drives the audiogram's pointer interaction, sizing, startup and recorded speech-mapping curves.
 * Mouse moves turn pixel positions into axis values. In snap mode they pick the nearest frequency
 * and level tick, with a hysteresis window so the choice stays put near tick boundaries, and move
 * a dotted crosshair coloured by ear. Presses and left-button drags call OnClick, but only after a
 * move has set mouseMoved and while no context menu is flagged as open. Resizing changes label
 * density, fonts and symbol sizes, and recorded curves are cleared, refilled from FFT data and
 * re-inserted into the shape list ahead of the first overlay picture.
 */
namespace BriteMex.Plugin.Shared.Vsm.UI {
    using BriteMex.BaseGraph;
    using BriteMex.MeasureControl;
    using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
    using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
    using BriteMex.Plugin.Shared.Vsm.Types;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using BriteMex.Diagnostics;
    using PointF = System.Drawing.PointF;
    using Rectangle = System.Drawing.Rectangle;
    using SizeF = System.Drawing.SizeF;
    public partial class AudiogramGraph : MeasureFormControl, IPrintable {
        /// <summary>
        /// Runs the peak step and then the average step; each one decides by itself, from
        /// measurementType, whether its curves are shown or removed.
        /// </summary>
        private void AddRemoveRecordedCurves() {
            AddRemoveRecordedPeakCurves();
            AddRemoveRecordedAverageCurves();
        }

        /// <summary>
        /// Peak curves appear only for SpeechMapping and only while hideRecordedCurves is false; in
        /// every other case all of them are removed. The loop runs from the last curve to the first
        /// and skips null or empty curves.
        /// </summary>
        private void AddRemoveRecordedPeakCurves() {
            if (measurementType == MeasurementSubType.SpeechMapping && !hideRecordedCurves) {
                for (int i = recordedPeakCurves.Length - 1; i >= 0; i--) {
                    if (recordedPeakCurves[i] != null && recordedPeakCurves[i].Points.Count > 0) {
                        // Taking the curve out first means re-adding it never leaves a duplicate
                        // in the shape list, and it lets the curve be moved to a new position.
                        if (baseGraph1.Shapes.Contains(recordedPeakCurves[i])) {
                            baseGraph1.Shapes.Remove(recordedPeakCurves[i]);
                        }
                        if (showRecordedPeakCurves) {
                            // The insert index is looked up again on each pass because the picture
                            // moves down as curves go in front of it. For curves c0..c2 the result
                            // is c2, c1, c0, picture. Append mode gives the same reversed order at
                            // the end of the list.
                            if (overlayPictures != null && overlayPictures.Count > 0 && baseGraph1.Shapes.Contains(overlayPictures[0])) {
                                baseGraph1.Shapes.Insert(baseGraph1.Shapes.IndexOf(overlayPictures[0]), recordedPeakCurves[i]);
                            } else {
                                baseGraph1.Shapes.Add(recordedPeakCurves[i]);
                            }
                        }
                    }
                }
            } else {
                RemoveRecordedPeakCurves(recordedPeakCurves);
            }
        }

        /// <summary>
        /// Removes each array element that is in the shape list and skips the rest. It is also used
        /// for the average-curve array.
        /// </summary>
        private void RemoveRecordedPeakCurves(PolyLineShape[] plsArray) {
            for (int i = 0; i < plsArray.Length; i++) {
                if (baseGraph1.Shapes.Contains(plsArray[i])) {
                    baseGraph1.Shapes.Remove(plsArray[i]);
                }
            }
        }

        /// <summary>
        /// Same steps as the peak version, but the curves are shown only for SpeechMappingTask and
        /// are gated by showRecordedAverageCurves.
        /// </summary>
        private void AddRemoveRecordedAverageCurves() {
            if (measurementType == MeasurementSubType.SpeechMappingTask && !hideRecordedCurves) {
                for (int i = recordedAverageCurves.Length - 1; i >= 0; i--) {
                    if (recordedAverageCurves[i] != null && recordedAverageCurves[i].Points.Count > 0) {
                        if (baseGraph1.Shapes.Contains(recordedAverageCurves[i])) {
                            baseGraph1.Shapes.Remove(recordedAverageCurves[i]);
                        }
                        if (showRecordedAverageCurves) {
                            if (
                                overlayPictures != null &&
                                overlayPictures.Count > 0 &&
                                baseGraph1.Shapes.Contains(overlayPictures[0])
                            ) {
                                baseGraph1.Shapes.Insert(
                                    baseGraph1.Shapes.IndexOf(overlayPictures[0]),
                                    recordedAverageCurves[i]
                                );
                            } else {
                                baseGraph1.Shapes.Add(recordedAverageCurves[i]);
                            }
                        }
                    }
                }
            } else {
                // Shares the peak removal helper, which works on any PolyLineShape array.
                RemoveRecordedPeakCurves(recordedAverageCurves);
            }
        }

        /// <summary>
        /// Adds the line part before the symbol part, so the symbol curve ends up later in the
        /// shape list.
        /// </summary>
        private void AddDualPolyLineShape(DualPolyLineShape dualPls) {
            baseGraph1.Shapes.Add(dualPls.LineCurve);
            baseGraph1.Shapes.Add(dualPls.SymbolCurve);
        }

        /// <summary>
        /// Makes every invalidation of this control also trigger an explicit paint of the inner
        /// graph.
        /// </summary>
        private void AudiogramGraph_Invalidated(object sender, InvalidateEventArgs e) {
            baseGraph1.PerformExplicitPaint();
        }

        /// <summary>
        /// A left press counts only if there has been a move since the pointer entered (mouseMoved)
        /// and the context-menu flag is clear. Pixel coordinates become graph values truncated to
        /// int. isMouseDown is set even when the press lands outside the axis ranges, but OnClick
        /// runs only inside them.
        /// </summary>
        private void baseGraph1_MouseDown(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Left && !contextMenu1Popup && mouseMoved) {
                int currentFrequency = (int)baseGraph1.XAxis.ToGraph(e.X);
                int currentLevel = (int)baseGraph1.YAxis.ToGraph(e.Y);
                isMouseDown = true;
                if (
                    currentFrequency >= baseGraph1.XAxis.Minimum &&
                    currentFrequency <= baseGraph1.XAxis.Maximum &&
                    currentLevel >= baseGraph1.YAxis.Minimum &&
                    currentLevel <= baseGraph1.YAxis.Maximum
                ) {
                    OnClick(AudiogramCurveOperation.None);
                }
            }
            // The flag is cleared on every press, so a press that comes while a menu is flagged is
            // ignored and the next one is handled.
            contextMenu1Popup = false;
        }

        /// <summary>
        /// Clearing this ends the drag-to-click behaviour in MouseMove.
        /// </summary>
        private void baseGraph1_MouseUp(object sender, MouseEventArgs e) {
            isMouseDown = false;
        }

        /// <summary>
        /// Moves are ignored while the context-menu flag is set. A right-button move returns early
        /// and so also skips setting mouseMoved at the end.
        /// </summary>
        private void baseGraph1_MouseMove(object sender, MouseEventArgs e) {
            if (!contextMenu1Popup) {
                if (e.Button == MouseButtons.Right) {
                    return;
                }
                // Both values are truncated to int before the range checks and tick lookups.
                int currentFrequency = (int)baseGraph1.XAxis.ToGraph(e.X);
                int currentLevel = (int)baseGraph1.YAxis.ToGraph(e.Y);
                // Outside the axis ranges the crosshair is reset (see the else branch), which also
                // makes the next entry recompute the ticks from scratch.
                if (
                    currentFrequency >= baseGraph1.XAxis.Minimum &&
                    currentFrequency <= baseGraph1.XAxis.Maximum &&
                    currentLevel >= baseGraph1.YAxis.Minimum &&
                    currentLevel <= baseGraph1.YAxis.Maximum
                ) {
                    // The selection before this move is kept so the drag check at the end can tell
                    // whether the selection changed.
                    int previousFrequencyTick = selectedFrequencyTick;
                    int previousLevelTick = selectedLevelTick;
                    // The selection and crosshair are tracked only when the audiogram is editable;
                    // otherwise the selected ticks stay as they were.
                    if (audiogramEditable) {
                        baseGraph1.Cursor = Cursors.Cross;
                        if (snapCursorToGrid) {
                            // *** calculate the X tickmark ***
                            if (!verticalCrossLineSet) {
                                // first call after mouse entered the graph
                                selectedFrequencyTick = CalculateNearestFrequencyTick(currentFrequency);
                            }
                            // The window around the current tick runs from its low-table bound to
                            // its high-table bound. For example, a tick of 1000 with bounds 850
                            // and 1200 gives widths 150 and 200.
                            int lowHysteresis = XHysteresisLow(selectedFrequencyTick);
                            int highHysteresis = XHysteresisHigh(selectedFrequencyTick);
                            // The tick is searched again only when the cursor leaves that window,
                            // leaves frequencyLow..frequencyHigh, or no crosshair is set yet.
                            // Small moves near a boundary therefore do not flip the selection.
                            if (
                                currentFrequency < selectedFrequencyTick - lowHysteresis ||
                                currentFrequency > selectedFrequencyTick + highHysteresis ||
                                currentFrequency < frequencyLow ||
                                currentFrequency > frequencyHigh ||
                                verticalCrossLineSet == false
                            ) {
                                // Every candidate is tested with the widths of the previously
                                // selected tick. The last tick mark is never tested, and when
                                // windows overlap the last matching tick wins.
                                TickMarkCollection tickMarks = baseGraph1.XAxis.TickMarks;
                                for (int i = 0; i < baseGraph1.XAxis.TickMarks.Count - 1; i++) {
                                    if (
                                        currentFrequency >= tickMarks[i].Value - lowHysteresis &&
                                        currentFrequency <= tickMarks[i].Value + highHysteresis
                                    ) {
                                        selectedFrequencyTick = (int)tickMarks[i].Value;
                                        // The event is raised once for each matching tick. It
                                        // carries the new frequency but the level from before the
                                        // Y step below.
                                        if (AudiogramPointSelected != null) {
                                            AudiogramPointSelected(this, new AudiogramClickEventArgs(selectedEar, selectedCurveType,
                                                selectedFrequencyTick, selectedLevelTick, AudiogramCurveOperation.None));
                                        }
                                        // Setting DashStyle changes the shared penBlue1/penRed1
                                        // object itself, since the line only holds a reference to
                                        // that pen.
                                        if (ShowCross) {
                                            verticalCrossLine.Value = selectedFrequencyTick;
                                            verticalCrossLineSet = true;
                                            if (selectedEar == EarStates.Right) {
                                                verticalCrossLine.Pen = penBlue1;
                                            } else {
                                                verticalCrossLine.Pen = penRed1;
                                            }
                                            verticalCrossLine.Pen.DashStyle = DashStyle.Dot;
                                        }
                                    }
                                }
                            }
                            // *** calculate the Y tickmark ***
                            if (!horizontalCrossLineSet) {
                                // first call after mouse entered the graph
                                selectedLevelTick = CalculateNearestLevelTick(currentLevel);
                            }
                            // Both level widths are the fixed graphOuterMarginDefault, whatever
                            // the current tick is.
                            lowHysteresis = YHysteresisLow(selectedLevelTick);
                            highHysteresis = YHysteresisHigh(selectedLevelTick);
                            // Besides the window test, the level is searched again when it leaves
                            // dBStartLevel..dBStartLevel+dBViewRange or no horizontal line is set
                            // yet.
                            if (
                                currentLevel < selectedLevelTick - lowHysteresis ||
                                currentLevel > selectedLevelTick + highHysteresis ||
                                currentLevel < dBStartLevel ||
                                currentLevel > dBStartLevel + dBViewRange ||
                                horizontalCrossLineSet == false
                            ) {
                                TickMarkCollection tickMarks = baseGraph1.YAxis.TickMarks;
                                for (int i = 0; i < baseGraph1.YAxis.TickMarks.Count - 1; i++) {
                                    if (
                                        currentLevel >= tickMarks[i].Value - lowHysteresis &&
                                        currentLevel <= tickMarks[i].Value + highHysteresis
                                    ) {
                                        // A level change raises no AudiogramPointSelected event
                                        // here. The line value is updated even when ShowCross is
                                        // false, but only the ShowCross branch marks the line as
                                        // set.
                                        selectedLevelTick = (int)tickMarks[i].Value;
                                        horizontalCrossLine.Value = selectedLevelTick;
                                        if (ShowCross) {
                                            horizontalCrossLineSet = true;
                                            if (selectedEar == EarStates.Right) {
                                                horizontalCrossLine.Pen = penBlue1;
                                            } else {
                                                horizontalCrossLine.Pen = penRed1;
                                            }
                                            horizontalCrossLine.Pen.DashStyle = DashStyle.Dot;
                                        }
                                    }
                                }
                            }
                        } else {
                            // *** use mouse coordinates ***
                            selectedFrequencyTick = currentFrequency;
                            // In free mode the event carries the new frequency together with the
                            // level from the previous move, because selectedLevelTick is only
                            // updated further down.
                            if (AudiogramPointSelected != null) {
                                AudiogramPointSelected(this, new AudiogramClickEventArgs(selectedEar, selectedCurveType,
                                    selectedFrequencyTick, selectedLevelTick, AudiogramCurveOperation.None));
                            }
                            if (showCross) {
                                verticalCrossLine.Value = selectedFrequencyTick;
                                verticalCrossLineSet = true;
                                if (selectedEar == EarStates.Right) {
                                    verticalCrossLine.Pen = penBlue1;
                                } else {
                                    verticalCrossLine.Pen = penRed1;
                                }
                                verticalCrossLine.Pen.DashStyle = DashStyle.Dot;
                            }
                            selectedLevelTick = currentLevel;
                            if (showCross) {
                                horizontalCrossLine.Value = selectedLevelTick;
                                horizontalCrossLineSet = true;
                                if (selectedEar == EarStates.Right) {
                                    horizontalCrossLine.Pen = penBlue1;
                                } else {
                                    horizontalCrossLine.Pen = penRed1;
                                }
                                horizontalCrossLine.Pen.DashStyle = DashStyle.Dot;
                            }
                        }
                    }
                    if (showCross) {
                        // Integer division by db10 drops the remainder, so the label shows whole
                        // dB.
                        int level_dB = selectedLevelTick / db10;
                        if (audiogramEditable) {
                            string current;
                            if (snapCursorToGrid) {
                                // The arguments are already strings, so the "#" format is not
                                // applied and a zero value shows as "0" rather than empty.
                                current = string.
                                    Format("{0:#} Hz, {1:#} dB",
                                        selectedFrequencyTick.ToString(), level_dB.ToString());
                                Redraw();
                            } else {
                                // Free mode takes the frequency from the raw pointer and the level
                                // from currentLevel, not from the selected ticks.
                                current = string.
                                    Format("{0:#} Hz, {1:#} dB",
                                        ((int)baseGraph1.XAxis.ToGraph(e.X)).ToString(),
                                        (currentLevel / db10).ToString());
                                Redraw();
                            }
                            // The text and position are assigned only when they differ, so
                            // repeated moves over the same tick leave the label alone.
                            if (current != labelCoordinates.Text) {
                                labelCoordinates.Text = current;
                            }
                            if (labelCoordinates.Point != labelCoordinatesPosition) {
                                labelCoordinates.Point = labelCoordinatesPosition;
                            }
                        }
                    }
                    // While the left button is held, each move to a new tick calls OnClick again,
                    // so dragging edits point after point. In free mode any change of a whole
                    // value counts.
                    if (
                        e.Button == MouseButtons.Left &&
                        isMouseDown &&
                        (previousFrequencyTick != selectedFrequencyTick || previousLevelTick != selectedLevelTick)
                    ) {
                        OnClick(AudiogramCurveOperation.None);
                    }
                } else {
                    // Leaving the axis ranges hides the crosshair and clears the label as well.
                    ResetTickmarkCross();
                }
            }
            // Marks that a move has happened, which MouseDown requires before it accepts a click.
            mouseMoved = true;
        }

        /// <summary>
        /// Returns the last table key whose range (low bound, high bound] contains the frequency,
        /// or 1000 when none does. For example, a key of 500 with bounds 400 and 600 matches 450
        /// and 600 but not 400.
        /// </summary>
        private int CalculateNearestFrequencyTick(int currentFrequency) {
            int bestTick = 1000;
            int upLimit = 0;
            int lowLimit = 0;

            foreach (int currentTick in xHysteresisLowTable.Keys) {
                lowLimit = (int)xHysteresisLowTable[currentTick];
                upLimit = (int)xHysteresisHighTable[currentTick];
                if (lowLimit < currentFrequency && currentFrequency <= upLimit) {
                    bestTick = currentTick;
                }
            }
            return bestTick;
        }

        /// <summary>
        /// Each tick gets the window (tick - graphOuterMarginDefault, tick +
        /// graphOuterMarginDefault]. The last tick mark is skipped, a later match replaces an
        /// earlier one, and 0 is returned when nothing matches.
        /// </summary>
        private int CalculateNearestLevelTick(int currentLevel) {
            int bestTick = 0;
            int upLimit = 0;
            int lowLimit = 0;

            for (int i = 0; i < baseGraph1.YAxis.TickMarks.Count - 1; i++) {
                int currentTick = (int)baseGraph1.YAxis.TickMarks[i].Value;
                lowLimit = currentTick - graphOuterMarginDefault;
                upLimit = currentTick + graphOuterMarginDefault;
                if (lowLimit < currentLevel && currentLevel <= upLimit) {
                    bestTick = currentTick;
                }
            }
            return bestTick;
        }

        /// <summary>
        /// Expects the argument to be one of the table's keys. It returns the distance from the
        /// tick down to its stored low bound.
        /// </summary>
        private int XHysteresisLow(int selectedFrequencyTick) {
            return selectedFrequencyTick - (int)xHysteresisLowTable[selectedFrequencyTick];
        }

        /// <summary>
        /// Distance from the tick up to its stored high bound; like the low version it expects a
        /// key of the table.
        /// </summary>
        private int XHysteresisHigh(int selectedFrequencyTick) {
            return (int)xHysteresisHighTable[selectedFrequencyTick] - selectedFrequencyTick;
        }

        /// <summary>
        /// Ignores its argument; every level tick gets the same lower width,
        /// graphOuterMarginDefault.
        /// </summary>
        private int YHysteresisLow(int selectedLevelTick) {
            int lowLimit = 0;
            lowLimit = graphOuterMarginDefault;
            return lowLimit;
        }

        /// <summary>
        /// Ignores its argument as well and returns the same fixed width for the upper side.
        /// </summary>
        private int YHysteresisHigh(int selectedLevelTick) {
            int upLimit = 0;
            upLimit = graphOuterMarginDefault;
            return upLimit;
        }

        /// <summary>
        /// The crosshair is hidden by switching to transparent pens, not by removing shapes.
        /// Clearing both set flags makes the next move inside the graph start again from the
        /// nearest ticks.
        /// </summary>
        private void ResetTickmarkCross() {
            baseGraph1.Cursor = Cursors.Default;
            verticalCrossLine.Pen = penTransparent;
            horizontalCrossLine.Pen = penTransparent;
            labelCoordinates.Text = "";
            verticalCrossLineSet = false;
            horizontalCrossLineSet = false;
            Redraw();
        }

        /// <summary>
        /// Entering the graph clears a context-menu flag that no press cleared, so moves are
        /// tracked again.
        /// </summary>
        private void baseGraph1_MouseEnter(object sender, EventArgs e) {
            contextMenu1Popup = false;
        }

        /// <summary>
        /// Returns the tick just below the given value, or the first tick when the value is the
        /// first tick or is not found. With ticks a, b, c, d: c gives b, a gives a, and d gives a,
        /// because the loop never reaches the last tick.
        /// </summary>
        private int GetLowerTickMarkValue(TickMarkCollection tickMarks, int tickMarkValue) {
            int returnValue = (int)tickMarks[0].Value;
            for (int i = 0; i < tickMarks.Count - 1; i++) {
                if (i > 0 && (int)tickMarks[i].Value == tickMarkValue) {
                    returnValue = (int)tickMarks[i - 1].Value;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Returns the tick just above the given value, with the second-to-last tick as the
        /// default. With ticks a, b, c, d: a gives b, b gives c, and c or d gives c.
        /// </summary>
        private int GetHigherTickMarkValue(TickMarkCollection tickMarks, int tickMarkValue) {
            int returnValue = (int)tickMarks[tickMarks.Count - 2].Value;
            for (int i = 0; i < tickMarks.Count - 2; i++) {
                if (i < tickMarks.Count - 1 && (int)tickMarks[i].Value == tickMarkValue) {
                    returnValue = (int)tickMarks[i + 1].Value;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Clearing mouseMoved means that after re-entry the pointer must move before a click is
        /// accepted.
        /// </summary>
        private void baseGraph1_MouseLeave(object sender, EventArgs e) {
            mouseMoved = false;
            ResetTickmarkCross();
        }

        private void baseGraph1_Resize(object sender, EventArgs e) {
            ResizeBaseGraph(baseGraph1.Width);
        }

        /// <summary>
        /// Does nothing until initialization has finished, while resizing is suppressed, or while
        /// the graph area is hidden. The current label settings are cached so
        /// ChangeDbTickMarkLabels and ChangeHzTickMarkLabels run only when a threshold is crossed.
        /// </summary>
        private void ResizeBaseGraph(int width) {
            if (!initialized || suppressResizing || !graphAreaVisible) {
                return;
            }
            baseGraph1.Top = 0;
            // At or above lowGraphHeight the dB label setting is 2, between minimumGraphHeight and
            // lowGraphHeight it is 4, and below minimumGraphHeight it is 6.
            if (baseGraph1.Height >= lowGraphHeight && currentYaxisLabelFrequency != 2) {
                ChangeDbTickMarkLabels(baseGraph1.YAxis.TickMarks, 2);
                currentYaxisLabelFrequency = 2;
            }
            if (baseGraph1.Height < lowGraphHeight && baseGraph1.Height >= minimumGraphHeight && currentYaxisLabelFrequency != 4) {
                ChangeDbTickMarkLabels(baseGraph1.YAxis.TickMarks, 4);
                currentYaxisLabelFrequency = 4;
            }
            if (baseGraph1.Height < minimumGraphHeight && currentYaxisLabelFrequency != 6) {
                ChangeDbTickMarkLabels(baseGraph1.YAxis.TickMarks, 6);
                currentYaxisLabelFrequency = 6;
            }
            // The Hz label setting moves between 1 (wide) and 2 (narrow), and only from the other
            // of those two values.
            if (baseGraph1.Width > lowGraphWidth) {
                if (currentXaxisLabelFrequency == 2) {
                    ChangeHzTickMarkLabels(baseGraph1.XAxis.TickMarks, 1);
                    currentXaxisLabelFrequency = 1;
                }
            } else {
                if (currentXaxisLabelFrequency == 1) {
                    ChangeHzTickMarkLabels(baseGraph1.XAxis.TickMarks, 2);
                    currentXaxisLabelFrequency = 2;
                }
            }
            // The headline size grows in proportion to width with a floor of 8. For example, width
            // 500 × 0.02 × 1.0 gives 10, and anything under 8 becomes 8.
            float newHeadlineFontSize = width * relativeHeadlineFontSize * RelativeScreenSize();
            if (newHeadlineFontSize < 8) {
                newHeadlineFontSize = 8;
            }
            // A new Font is built on every resize that gets this far.
            baseGraph1.TitleFont = new Font(baseGraph1.TitleFont.FontFamily, newHeadlineFontSize);
            ResizeAudiogramSymbols(width);
            ResizeAxisPictures(overlayPictures, width);
            ResizeSpeechLetterFont(speechLetters, width);
            if (showDemoLabel) {
                ResizeTextShapeFont(demoLabel, relativeDemoLabelFontSize, width);
            }
            if (showDemoLabel) {
                ResizeTextShapeFont(demoPeriodLabel, relativeDemoPeriodLabelFontSize, width);
            }
            if (showAverageLabel) {
                ResizeTextShapeFont(averageLabel, relativeAverageLabelFontSize, width);
            }
            ResizeSpeechLetterFont(severityOverlayHeadlines, width);
            SetBackgroundColor(baseGraph1, graphBackgroundColor);
        }

        /// <summary>
        /// Only the Thresholds and Uncomfortable curve types are checked; any other type returns
        /// false. A Right selection checks the curves named Left, and a Left selection checks those
        /// named Right.
        /// </summary>
        private bool SelectedPointIsVisible() {
            bool selectedPointIsVisible = false;
            if (selectedEar == EarStates.Right) {
                if (selectedCurveType == AudiogramCurveType.Thresholds) {
                    selectedPointIsVisible = IsPointVisible(audiogramCurveHtlLeft.SymbolCurve.Points, SelectedFrequency);
                }
                if (selectedCurveType == AudiogramCurveType.Uncomfortable) {
                    selectedPointIsVisible = IsPointVisible(audiogramCurveUclLeft.SymbolCurve.Points, SelectedFrequency);
                }
            }
            if (selectedEar == EarStates.Left) {
                if (selectedCurveType == AudiogramCurveType.Thresholds) {
                    selectedPointIsVisible = IsPointVisible(audiogramCurveHtlRight.SymbolCurve.Points, SelectedFrequency);
                }
                if (selectedCurveType == AudiogramCurveType.Uncomfortable) {
                    selectedPointIsVisible = IsPointVisible(audiogramCurveUclRight.SymbolCurve.Points, SelectedFrequency);
                }
            }
            return selectedPointIsVisible;
        }

        /// <summary>
        /// Compares each point's X to the frequency by exact equality and stops at the first match;
        /// an empty collection gives false.
        /// </summary>
        private bool IsPointVisible(PointFCollection points, int frequency) {
            foreach (PointF point in points) {
                if (point.X == frequency) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Every symbol gets the same square size worked out from the width. Symbols whose image
        /// width is zero or less keep their size.
        /// </summary>
        private void ResizeAudiogramSymbols(int width) {
            float newSymbolSize = GetAudiogramSymbolSize(width);
            if (audiogramCurveHtlLeft.SymbolCurve.LinePointSymbol != null) {
                if (audiogramCurveHtlLeft.SymbolCurve.LinePointSymbol.ImageSize.Width > 0) {
                    audiogramCurveHtlLeft.SymbolCurve.LinePointSymbol.ImageSize = new SizeF(newSymbolSize, newSymbolSize);
                }
            }
            if (audiogramCurveUclLeft.SymbolCurve.LinePointSymbol != null) {
                if (audiogramCurveUclLeft.SymbolCurve.LinePointSymbol.ImageSize.Width > 0) {
                    audiogramCurveUclLeft.SymbolCurve.LinePointSymbol.ImageSize = new SizeF(newSymbolSize, newSymbolSize);
                }
            }
            if (audiogramCurvePredictedUclLeft.SymbolCurve.LinePointSymbol != null) {
                if (audiogramCurvePredictedUclLeft.SymbolCurve.LinePointSymbol.ImageSize.Width > 0) {
                    audiogramCurvePredictedUclLeft.SymbolCurve.LinePointSymbol.ImageSize = new SizeF(newSymbolSize, newSymbolSize);
                }
            }
            if (audiogramCurveHtlRight.SymbolCurve.LinePointSymbol != null) {
                if (audiogramCurveHtlRight.SymbolCurve.LinePointSymbol.ImageSize.Width > 0) {
                    audiogramCurveHtlRight.SymbolCurve.LinePointSymbol.ImageSize = new SizeF(newSymbolSize, newSymbolSize);
                }
            }
            if (audiogramCurveUclRight.SymbolCurve.LinePointSymbol != null) {
                if (audiogramCurveUclRight.SymbolCurve.LinePointSymbol.ImageSize.Width > 0) {
                    audiogramCurveUclRight.SymbolCurve.LinePointSymbol.ImageSize = new SizeF(newSymbolSize, newSymbolSize);
                }
            }
            if (audiogramCurvePredictedUclRight.SymbolCurve.LinePointSymbol != null) {
                if (audiogramCurvePredictedUclRight.SymbolCurve.LinePointSymbol.ImageSize.Width > 0) {
                    audiogramCurvePredictedUclRight.SymbolCurve.LinePointSymbol.ImageSize = new SizeF(newSymbolSize, newSymbolSize);
                }
            }
            if (simulatorCurveHtlLeft.SymbolCurve.LinePointSymbol != null) {
                if (simulatorCurveHtlLeft.SymbolCurve.LinePointSymbol.ImageSize.Width > 0) {
                    simulatorCurveHtlLeft.SymbolCurve.LinePointSymbol.ImageSize = new SizeF(newSymbolSize, newSymbolSize);
                }
            }
            if (simulatorCurvePredictedAidedHtlLeft.SymbolCurve.LinePointSymbol != null) {
                if (simulatorCurvePredictedAidedHtlLeft.SymbolCurve.LinePointSymbol.ImageSize.Width > 0) {
                    simulatorCurvePredictedAidedHtlLeft.SymbolCurve.LinePointSymbol.ImageSize = new SizeF(newSymbolSize, newSymbolSize);
                }
            }
            if (simulatorCurveUclLeft.SymbolCurve.LinePointSymbol != null) {
                if (simulatorCurveUclLeft.SymbolCurve.LinePointSymbol.ImageSize.Width > 0) {
                    simulatorCurveUclLeft.SymbolCurve.LinePointSymbol.ImageSize = new SizeF(newSymbolSize, newSymbolSize);
                }
            }
            if (simulatorCurvePredictedUclLeft.SymbolCurve.LinePointSymbol != null) {
                if (simulatorCurvePredictedUclLeft.SymbolCurve.LinePointSymbol.ImageSize.Width > 0) {
                    simulatorCurvePredictedUclLeft.SymbolCurve.LinePointSymbol.ImageSize = new SizeF(newSymbolSize, newSymbolSize);
                }
            }
            if (simulatorCurveHtlRight.SymbolCurve.LinePointSymbol != null) {
                if (simulatorCurveHtlRight.SymbolCurve.LinePointSymbol.ImageSize.Width > 0) {
                    simulatorCurveHtlRight.SymbolCurve.LinePointSymbol.ImageSize = new SizeF(newSymbolSize, newSymbolSize);
                }
            }
            if (simulatorCurvePredictedAidedHtlRight.SymbolCurve.LinePointSymbol != null) {
                if (simulatorCurvePredictedAidedHtlRight.SymbolCurve.LinePointSymbol.ImageSize.Width > 0) {
                    simulatorCurvePredictedAidedHtlRight.SymbolCurve.LinePointSymbol.ImageSize = new SizeF(newSymbolSize, newSymbolSize);
                }
            }
            if (simulatorCurveUclRight.SymbolCurve.LinePointSymbol != null) {
                if (simulatorCurveUclRight.SymbolCurve.LinePointSymbol.ImageSize.Width > 0) {
                    simulatorCurveUclRight.SymbolCurve.LinePointSymbol.ImageSize = new SizeF(newSymbolSize, newSymbolSize);
                }
            }
            if (simulatorCurvePredictedUclRight.SymbolCurve.LinePointSymbol != null) {
                if (simulatorCurvePredictedUclRight.SymbolCurve.LinePointSymbol.ImageSize.Width > 0) {
                    simulatorCurvePredictedUclRight.SymbolCurve.LinePointSymbol.ImageSize = new SizeF(newSymbolSize, newSymbolSize);
                }
            }
            if (zeroAudiogramCurveHtl.SymbolCurve.LinePointSymbol != null) {
                if (zeroAudiogramCurveHtl.SymbolCurve.LinePointSymbol.ImageSize.Width > 0) {
                    zeroAudiogramCurveHtl.SymbolCurve.LinePointSymbol.ImageSize = new SizeF(newSymbolSize, newSymbolSize);
                }
            }
            if (zeroAudiogramCurveUcl.SymbolCurve.LinePointSymbol != null) {
                if (zeroAudiogramCurveUcl.SymbolCurve.LinePointSymbol.ImageSize.Width > 0) {
                    zeroAudiogramCurveUcl.SymbolCurve.LinePointSymbol.ImageSize = new SizeF(newSymbolSize, newSymbolSize);
                }
            }
        }

        /// <summary>
        /// Asks OnClick to delete the whole curve, then clears the menu flag so mouse tracking
        /// starts again.
        /// </summary>
        private void mnuDeleteCurve_Click(object sender, EventArgs e) {
            OnClick(AudiogramCurveOperation.DeleteCurve);
            contextMenu1Popup = false;
        }

        /// <summary>
        /// Asks OnClick to delete a single point, then clears the menu flag.
        /// </summary>
        private void mnuDeletePoint_Click(object sender, EventArgs e) {
            OnClick(AudiogramCurveOperation.DeletePoint);
            contextMenu1Popup = false;
        }

        /// <summary>
        /// Setting this flag stops MouseMove and MouseDown until a menu item, mouse entry or press
        /// clears it. Items 0 and 1 must exist. Only item 0 is ever shown, with localized reload
        /// text, and only when the graph is editable and showPopup is set.
        /// </summary>
        private void contextMenu1_Popup(object sender, EventArgs e) {
            contextMenu1Popup = true;
            if (audiogramEditable && showPopup) {
                if (showPopup) {
                    string reloadAudiogramMenuText = OdsResourceManager.Instance.GetString("strReloadAudiogram");
                    contextMenu1.MenuItems[0].Visible = true;
                    contextMenu1.MenuItems[0].Enabled = true;
                    contextMenu1.MenuItems[0].Text = reloadAudiogramMenuText;
                    contextMenu1.MenuItems[1].Visible = false;
                }
            } else {
                contextMenu1.MenuItems[0].Visible = false;
                contextMenu1.MenuItems[1].Visible = false;
            }
        }

        /// <summary>
        /// Resizing is suppressed while setup runs, and the hysteresis tables are built before any
        /// tick lookup can use them. Because ResizeBaseGraph returns early until initialized is
        /// true and suppressResizing is false, the call at the end is the one that applies the
        /// sizing.
        /// </summary>
        public void InitializeAudiogramGraph() {
            if (debugOn) {
                OdsTrace.Instance.WriteInfo("[AudiogramGraph] InitializeAudiogramGraph()");
            }
            suppressResizing = true;
            CreateHysteresisTables();
            CalculateMargins(baseGraph1, 7);
            InitializeBaseGraph(baseGraph1, graphType);
            SetGraphSelected(selected, enabledEar);
            InitializeHeadlineTextShape();
            InializeSideLabel(enabledEar);
            CreateAudiogramSymbols();
            InitializeEmptyCurves(selectedEar);
            AddShapesTag();
            ChangeGraphType(graphType);
            initialized = true;
            suppressResizing = false;
            dateLabelHorizontalPosition = frequencyHigh;
            ResizeBaseGraph(baseGraph1.Width);
        }

        /// <summary>
        /// Chooses the peak or average array from measurementType; the two conditions exclude each
        /// other, so at most one array is touched.
        /// </summary>
        private void SelectRecordedCurve(int curveNumber) {
            if (recordedCurvesEnabled && measurementType == MeasurementSubType.SpeechMapping) {
                SelectRecordedCurve(recordedPeakCurves, curveNumber);
            }
            if (recordedCurvesEnabled && measurementType == MeasurementSubType.SpeechMappingTask) {
                SelectRecordedCurve(recordedAverageCurves, curveNumber);
            }
        }

        /// <summary>
        /// Every curve in the array goes back to a 1-pixel pen and the chosen one gets a 2-pixel
        /// pen. A curveNumber outside the array leaves them all thin and moves none.
        /// </summary>
        private void SelectRecordedCurve(PolyLineShape[] plsArray, int curveNumber) {
            for (int i = 0; i < plsArray.Length; i++) {
                plsArray[i].Pen = new Pen(plsArray[i].Pen.Color, 1);
                if (i == curveNumber) {
                    plsArray[i].Pen = new Pen(plsArray[i].Pen.Color, 2);
                    // remove and re-add the picture
                    // this moves it to the top of the zOrder
                    int tmpZeiger = 0;
                    // The highest shape-list index among the array's non-empty curves is found
                    // before the chosen curve is removed. The chosen curve is then inserted one
                    // past that index, or appended when that index is past the end of the list.
                    int greatesZeiger = 0;
                    for (int j = 0; j < plsArray.Length; j++) {
                        if (plsArray[j].Points.Count > 0 && baseGraph1.Shapes.Contains(plsArray[j])) {
                            tmpZeiger = baseGraph1.Shapes.IndexOf(plsArray[j]);
                            if (tmpZeiger > greatesZeiger) {
                                greatesZeiger = tmpZeiger;
                            }
                        }
                    }
                    if (baseGraph1.Shapes.Contains(plsArray[i])) {
                        baseGraph1.Shapes.Remove(plsArray[i]);
                        if (greatesZeiger + 1 < baseGraph1.Shapes.Count) {
                            baseGraph1.Shapes.Insert(greatesZeiger + 1, plsArray[i]);
                        } else {
                            baseGraph1.Shapes.Add(plsArray[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shapes are made lazily and cached by position. A new shape is appended at index Count,
        /// which equals band only when band equals Count, so bands must be asked for in order from
        /// 0. The brush colour is taken only when the shape is created.
        /// </summary>
        private FillPolygonShape GetSeverityOverlayShape(ISeverityBands curve, int band) {
            FillPolygonShape returnValue;
            if (severityOverlayShapes.Count <= band) {
                returnValue = new FillPolygonShape();
                returnValue.Tag = "severityOverlayShape";
                returnValue.Brush = new SolidBrush(curve[band].Color);
                severityOverlayShapes.Add(returnValue);
                baseGraph1.Shapes.Add(returnValue);
            } else {
                returnValue = severityOverlayShapes[band];
            }
            return returnValue;
        }

        /// <summary>
        /// Does nothing unless recorded curves are enabled. Both arrays must have at least as many
        /// elements as speechMappingData has entries, because entry i fills curve i.
        /// </summary>
        public void UpdateRecordedCurves(IRecordedFftData speechMappingData) {
            if (!recordedCurvesEnabled) {
                return;
            }

            if (debugOn) {
                OdsTrace.Instance.WriteInfo("[AudiogramGraph] UpdateRecordedCurves:");
            }

            // peak curves
            for (int i = 0; i < recordedPeakCurves.Length; i++) {
                // All curves are taken off the graph and emptied first, so an entry that is
                // missing or invalid leaves an empty curve that the add step skips.
                if (baseGraph1.Shapes.Contains(recordedPeakCurves[i])) {
                    baseGraph1.Shapes.Remove(recordedPeakCurves[i]);
                }
                recordedPeakCurves[i].Points.Clear();
            }
            for (int i = 0; i < speechMappingData.Count; i++) {
                // Each curve is drawn with a 1-pixel pen in its entry's legend colour; the pen is
                // made even for entries that are then skipped.
                Pen curvePen = new Pen(speechMappingData[i].Legend.Color, 1);
                if (speechMappingData[i][enabledEar] != null && speechMappingData[i][enabledEar].Valid) { // only add curves if the data are filled
                    UpdateRecordedCurve(speechMappingData[i][enabledEar].PeakCurve, recordedPeakCurves[i], curvePen);
                }
            }

            // average curves
            for (int i = 0; i < recordedAverageCurves.Length; i++) {
                if (baseGraph1.Shapes.Contains(recordedAverageCurves[i])) {
                    baseGraph1.Shapes.Remove(recordedAverageCurves[i]);
                }
                recordedAverageCurves[i].Points.Clear();
            }
            for (int i = 0; i < speechMappingData.Count; i++) {
                Pen curvePen = new Pen(speechMappingData[i].Legend.Color, 1);
                if (speechMappingData[i][enabledEar] != null && speechMappingData[i][enabledEar].Valid) { // only add curves if the data are filled
                    UpdateRecordedCurve(speechMappingData[i][enabledEar].AverageCurve, recordedAverageCurves[i], curvePen);
                }
            }
            // Puts the refilled curves back on the graph according to the current measurement type
            // and the show and hide flags.
            AddRemoveRecordedCurves();
        }
    }
}
