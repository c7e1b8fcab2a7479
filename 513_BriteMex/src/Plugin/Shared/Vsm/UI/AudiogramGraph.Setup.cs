/*
 * Sets up the audiogram graph control: the designer layout, axis scales with inner margins, tick
 * marks, label positions, border and background styling, and tags for shapes. ChangeGraphType
 * drives the main path. It picks the dB range and Y direction. InitializeBaseGraph then sets tick
 * marks, axis scales, inner margins and background before resizing. The label position methods run
 * last because they read the finished Y axis bounds and direction. The margin fields written by
 * CalculateMargins, the dB range fields and the two cross-line tick marks are state shared across
 * these methods, while recorded curves are converted with the HL/SPL converter and drawn as
 * sawtooth or stair curves.
 */
namespace BriteMex.Plugin.Shared.Vsm.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Printing;
    using System.Resources;
    using System.Windows.Forms;
    using BriteMex.BaseGraph;
    using BriteMex.MeasureControl;
    using BriteMex.Modules.FftCurve.Interface;
    using BriteMex.GuiTools;
    using BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary;
    using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
    using Point = System.Drawing.Point;
    using BriteMex.Plugin.Shared.Vsm.Types;
    using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
    using BriteMex.Diagnostics;

    /// <summary>
    /// Measurement user control used to draw an audiogram graph into a window.
    /// </summary>
    public partial class AudiogramGraph : MeasureFormControl, IPrintable
    {
        /// <summary>
        /// Builds the inner BaseGraph, its two-item context menu and the repaint timer, applies
        /// localized resources, and wires the mouse, resize, popup, click and tick handlers. The 1
        /// to 100 axis limits set here are placeholders that SetAxisScales later replaces.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AudiogramGraph));
            this.baseGraph1 = new BriteMex.BaseGraph.BaseGraph();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.mnuDeleteCurve = new System.Windows.Forms.MenuItem();
            this.mnuDeletePoint = new System.Windows.Forms.MenuItem();
            this.repaintTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // baseGraph1
            // 
            this.baseGraph1.BackColor = System.Drawing.SystemColors.Window;
            this.baseGraph1.ContextMenu = this.contextMenu1;
            resources.ApplyResources(this.baseGraph1, "baseGraph1");
            this.baseGraph1.ExplicitPaint = false;
            this.baseGraph1.Margin = new System.Windows.Forms.Padding(graphOuterMarginDefault, graphOuterMarginDefault, graphOuterMarginDefault, graphOuterMarginDefault);
            this.baseGraph1.Name = "baseGraph1";
            this.baseGraph1.Selected = false;
            this.baseGraph1.TabStop = false;
            this.baseGraph1.TickmarkTextMargin = 3;
            this.baseGraph1.Title = "";
            this.baseGraph1.TitleColor = System.Drawing.SystemColors.ControlText;
            this.baseGraph1.TitleFont = new System.Drawing.Font("Arial", 14F);
            this.baseGraph1.TopRightText = null;
            this.baseGraph1.TopRightTextColor = System.Drawing.SystemColors.ControlText;
            this.baseGraph1.TopRightTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.baseGraph1.WaitForVerticalBlank = false;
            this.baseGraph1.XAxis.Color = System.Drawing.SystemColors.ControlText;
            this.baseGraph1.XAxis.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.baseGraph1.XAxis.Inverse = false;
            this.baseGraph1.XAxis.Logarithmic = true;
            this.baseGraph1.XAxis.Maximum = 100F;
            this.baseGraph1.XAxis.Minimum = 1F;
            this.baseGraph1.XAxis.Unit = "Hz";
            this.baseGraph1.YAxis.Color = System.Drawing.SystemColors.ControlText;
            this.baseGraph1.YAxis.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.baseGraph1.YAxis.Inverse = false;
            this.baseGraph1.YAxis.Maximum = 100F;
            this.baseGraph1.YAxis.Minimum = 1F;
            this.baseGraph1.YAxis.Unit = "dB HL";
            this.baseGraph1.MouseLeave += new System.EventHandler(this.baseGraph1_MouseLeave);
            this.baseGraph1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.baseGraph1_MouseDown);
            this.baseGraph1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.baseGraph1_MouseMove);
            this.baseGraph1.Resize += new System.EventHandler(this.baseGraph1_Resize);
            this.baseGraph1.MouseEnter += new System.EventHandler(this.baseGraph1_MouseEnter);
            this.baseGraph1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.baseGraph1_MouseUp);
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.mnuDeleteCurve,
            this.mnuDeletePoint});
            this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
            // 
            // mnuDeleteCurve
            // 
            this.mnuDeleteCurve.Index = 0;
            resources.ApplyResources(this.mnuDeleteCurve, "mnuDeleteCurve");
            this.mnuDeleteCurve.Click += new System.EventHandler(this.mnuDeleteCurve_Click);
            // 
            // mnuDeletePoint
            // 
            this.mnuDeletePoint.Index = 1;
            resources.ApplyResources(this.mnuDeletePoint, "mnuDeletePoint");
            this.mnuDeletePoint.Click += new System.EventHandler(this.mnuDeletePoint_Click);
            // 
            // repaintTimer
            // 
            this.repaintTimer.Tick += new System.EventHandler(this.repaintTimer_Tick);
            // 
            // AudiogramGraph
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.baseGraph1);
            this.Name = "AudiogramGraph";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }


        /// <summary>
        /// Sets up the low and high hysteresis tables for the measurement frequencies.
        /// </summary>
        private void CreateHysteresisTables()
        {
            // Each frequency key gets a low value in xHysteresisLowTable and a high value in
            // xHysteresisHighTable. For every explicit key the low value lies below the key and
            // the high value above it, e.g. 1000 maps to 840 and 1300. Neighbouring ranges can
            // overlap, as 250's high 390 does with 500's low 320.
            this.xHysteresisLowTable.Add(frequencyLow, 100);
            this.xHysteresisLowTable.Add(250, 160);
            this.xHysteresisLowTable.Add(500, 320);
            this.xHysteresisLowTable.Add(750, 590);
            this.xHysteresisLowTable.Add(1000, 840);
            this.xHysteresisLowTable.Add(1500, 1200);
            this.xHysteresisLowTable.Add(2000, 1700);
            this.xHysteresisLowTable.Add(3000, 2300);
            this.xHysteresisLowTable.Add(4000, 3300);
            this.xHysteresisLowTable.Add(6000, 4500);
            this.xHysteresisLowTable.Add(8000, 6600);

            // Keys are the same as in the low table, so both tables can be looked up with one
            // frequency.
            this.xHysteresisHighTable.Add(frequencyLow, 190);
            this.xHysteresisHighTable.Add(250, 390);
            this.xHysteresisHighTable.Add(500, 650);
            this.xHysteresisHighTable.Add(750, 880);
            this.xHysteresisHighTable.Add(1000, 1300);
            this.xHysteresisHighTable.Add(1500, 1800);
            this.xHysteresisHighTable.Add(2000, 2500);
            this.xHysteresisHighTable.Add(3000, 3600);
            this.xHysteresisHighTable.Add(4000, 5000);
            this.xHysteresisHighTable.Add(6000, 7300);
            this.xHysteresisHighTable.Add(8000, 9000);
        }

        /// <summary>
        /// Replaces a nearly transparent color by red.
        /// </summary>
        /// <param name="color">The color to check.</param>
        /// <returns>A red color if color is invalid, else the color passed as an argument.</returns>
        private Color ValidateLicenseColor(Color color)
        {
            // Colors with alpha below 8 (of 255) count as invisible and are swapped for opaque
            // red. For example, alpha 7 gives red and alpha 8 keeps the color.
            if (color.A < 8)
            {
                return Color.Red;
            }
            return color;
        }

        ///<summary>
        ///Tag a BriteMex.BaseGraph.Shape for graph identification
        ///</summary>
        private void AddShapesTag()
        {
            // Each tag is a fixed string, so a shape can be recognized later from its Tag alone.
            // The line part and the symbol part of each curve get distinct tags.
            labelCoordinates.Tag = "labelCoordinates";
            dateLabel.Tag = "dateLabel";
            audiogramCurveHtlLeft.LineCurve.Tag = "audiogramCurveHtlLeft.LineCurve";
            audiogramCurveHtlRight.LineCurve.Tag = "audiogramCurveHtlRight.LineCurve";
            audiogramCurvePredictedUclLeft.LineCurve.Tag = "audiogramCurvePredictedUclLeft.LineCurve";
            audiogramCurvePredictedUclRight.LineCurve.Tag = "audiogramCurvePredictedUclRight.LineCurve";
            audiogramCurveUclLeft.LineCurve.Tag = "audiogramCurveUclLeft.LineCurve";
            audiogramCurveUclRight.LineCurve.Tag = "audiogramCurveUclRight.LineCurve";
            simulatorCurveHtlLeft.LineCurve.Tag = "simulatorCurveHtlLeft.LineCurve";
            simulatorCurveHtlRight.LineCurve.Tag = "simulatorCurveHtlRight.LineCurve";
            simulatorCurvePredictedAidedHtlLeft.LineCurve.Tag = "simulatorCurvePreditctedAidedHtlLeft.LineCurve";
            simulatorCurvePredictedAidedHtlLeft.LineCurve.Tag = "simulatorCurvePreditctedAidedHtlRight.LineCurve";
            simulatorCurvePredictedUclLeft.LineCurve.Tag = "simulatorCurvePredictedUclLeft.LineCurve";
            simulatorCurvePredictedUclRight.LineCurve.Tag = "simulatorCurvePredictedUclRight.LineCurve";
            simulatorCurveUclLeft.LineCurve.Tag = "simulatorCurveUclLeft.LineCurve";
            simulatorCurveUclRight.LineCurve.Tag = "simulatorCurveUclRight.LineCurve";

            audiogramCurveHtlLeft.SymbolCurve.Tag = "audiogramCurveHtlLeft.SymbolCurve";
            audiogramCurveHtlRight.SymbolCurve.Tag = "audiogramCurveHtlRight.SymbolCurve";
            audiogramCurvePredictedUclLeft.SymbolCurve.Tag = "audiogramCurvePredictedUclLeft.SymbolCurve";
            audiogramCurvePredictedUclRight.SymbolCurve.Tag = "audiogramCurvePredictedUclRight.SymbolCurve";
            audiogramCurveUclLeft.SymbolCurve.Tag = "audiogramCurveUclLeft.SymbolCurve";
            audiogramCurveUclRight.SymbolCurve.Tag = "audiogramCurveUclRight.SymbolCurve";
            simulatorCurveHtlLeft.SymbolCurve.Tag = "simulatorCurveHtlLeft.SymbolCurve";
            simulatorCurveHtlRight.SymbolCurve.Tag = "simulatorCurveHtlRight.SymbolCurve";
            simulatorCurvePredictedUclLeft.SymbolCurve.Tag = "simulatorCurvePredictedUclLeft.SymbolCurve";
            simulatorCurvePredictedUclRight.SymbolCurve.Tag = "simulatorCurvePredictedUclRight.SymbolCurve";
            simulatorCurveUclLeft.SymbolCurve.Tag = "simulatorCurveUclLeft.SymbolCurve";
            simulatorCurveUclRight.SymbolCurve.Tag = "simulatorCurveUclRight.SymbolCurve";

            // Demo, average, overlay, live and recorded shapes are tagged only when the flag that
            // enables them is set.
            if (showDemoLabel)
            {
                demoLabel.Tag = "DemoLabel";
            }

            if (showDemoLabel)
            {
                demoPeriodLabel.Tag = "DemoPeriodLabel";
            }

            if (showAverageLabel)
            {
                averageLabel.Tag = "AverageLavel";
            }

            if (overlaysEnabled)
            {
                foreach (TextShape s in speechLetters)
                {
                    s.Tag = "speechLetters";
                }

                foreach (TextShape s in severityOverlayHeadlines)
                {
                    s.Tag = "severityOverlayHeadlines";
                }

                foreach (PolyLineShape s in overlayPictures)
                {
                    s.Tag = "overlayPictures";
                }

                unheardAreaOverlayHtl.Tag = "unheardAreaOverlayHtl";
                unheardAreaOverlayUcl.Tag = "unheardAreaOverlayUcl";
                speechBananaOverlayShape.Tag = "speechBananaOverlayShape";
                speechBananaOverlayFrameShape.Tag = "speechBananaOverlayFrameShape";

                foreach (FillPolygonShape s in severityOverlayShapes)
                {
                    s.Tag = "severityOverlayShape";
                }

                normalAudiogramCurveHtl.Tag = "normalAudiogramCurveHtl";
                zeroAudiogramCurveHtl.SymbolCurve.Tag = "zeroAudiogramCurveHtlSymbolCurve";
                zeroAudiogramCurveUcl.SymbolCurve.Tag = "zeroAudiogramCurveUclSymbolCurve";
                zeroAudiogramCurveHtl.LineCurve.Tag = "zeroAudiogramCurveHtlLineCurve";
                zeroAudiogramCurveUcl.LineCurve.Tag = "zeroAudiogramCurveUclLineCurve";
            }

            if (liveCurvesEnabled)
            {
                barCurveFillShape.Tag = "barCurveFillShape";
                liveFallingPeakStairCurve.Tag = "liveFallingPeakStairCurve";
                livePeakStairCurve.Tag = "livePeakStairCurve";
                liveAverageStairCurve.Tag = "liveAverageStairCurve";
            }

            if (recordedCurvesEnabled)
            {
                // Recorded curves carry their array index, giving tags such as
                // recordedPeakCurve_0, recordedPeakCurve_1 and so on.
                for (int i = 0; i < recordedPeakCurves.Length; i++)
                {
                    recordedPeakCurves[i].Tag = "recordedPeakCurve_" + i.ToString();
                }

                for (int i = 0; i < recordedAverageCurves.Length; i++)
                {
                    recordedAverageCurves[i].Tag = "recordedAverageCurve_" + i.ToString();
                }
            }
        }

        private void UpdateRecordedCurve(IFftCurve curve, PolyLineShape pls, Pen pen)
        {
            // Does nothing unless recorded curves are enabled.
            if (!recordedCurvesEnabled)
            {
                return;
            }

            // The curve is converted for the current graph type first, then drawn into pls as a
            // sawtooth or a stair curve depending on liveCurveType. Only the pen's color is passed
            // on, and Action.Initialize is used in both cases.
            if (liveCurveType == FftPresentationMode.Sawtooth)
            {
                this.LiveSawtoothCurve(this.HlSplConvert(curve, this.hlSplconverter), pen.Color, pls, resolution: liveCurveResolution, action: Types.Action.Initialize);
            }
            else
            {
                this.LiveStairCurve(this.HlSplConvert(curve, this.hlSplconverter), pen.Color, pls, resolution: liveCurveResolution, action: Types.Action.Initialize);
            }
        }

        private IFftCurve HlSplConvert(IFftCurve curve, FftHlSplConversion converter)
        {
            // Passes GraphType.Em and the control's current graphType field to the converter and
            // returns the curve it calculates.
            return converter.CalculateCurve(curve, GraphType.Em, this.graphType);
        }

        private void SymbolPoint(ISymbolPoint symbolPoint, Color color, IList<TextShape> textShapes, StringAlignment alignment)
        {
            // The shape is created on every call but added to textShapes only if the point lies
            // within both current axis ranges, bounds included. Points outside the ranges are
            // dropped without notice.
            TextShape speechLetter = new TextShape();

            if ((symbolPoint.Frequency >= this.baseGraph1.XAxis.Minimum) &&
                (symbolPoint.Frequency <= this.baseGraph1.XAxis.Maximum) &&
                (symbolPoint.Level >= this.baseGraph1.YAxis.Minimum) &&
                (symbolPoint.Level <= this.baseGraph1.YAxis.Maximum))
            {
                speechLetter.Alignment = alignment;
                speechLetter.LineAlignment = StringAlignment.Center;
                speechLetter.Point = new Point(symbolPoint.Frequency, symbolPoint.Level);
                speechLetter.Text = symbolPoint.SymbolDefinition;
                // Font size is the control width times relativeSpeechLetterFontSize, so the
                // letters grow and shrink with the control.
                speechLetter.Font = new Font(this.Font.FontFamily, (float)(this.Width * relativeSpeechLetterFontSize));
                speechLetter.ForeColor = color;
                speechLetter.Tag = "SpeechLetter: " + symbolPoint.SymbolDefinition.ToString();
                textShapes.Add(speechLetter);
            }
        }

        private void ChangeGraphType(GraphType graphType)
        {
            // Ht uses a 1300-unit range starting at -100 with a normal Y axis. Every other type
            // uses 1500 units from -100 with an inverted Y axis.
            if (graphType == GraphType.Ht)
            {
                dBStartLevel = -100;
                dBViewRange = 1300;
                baseGraph1.YAxis.Inverse = false;
            }
            else
            {
                dBStartLevel = -100;
                dBViewRange = 1500;
                baseGraph1.YAxis.Inverse = true;
            }

            // Label positions depend on the Y axis bounds and direction that InitializeBaseGraph
            // sets, so they are placed after it.
            InitializeBaseGraph(baseGraph1, graphType);
            SetDemoLabelPosition();
            SetLabelCoordinatePosition();
            SetDateLabelPosition();
            SetAverageLabelPosition();
        }

        private void SetDemoLabelPosition()
        {
            if (showDemoLabel)
            {
                // Branches on the graphType field. In the non-Ht layout the vertical positions of
                // the two labels are shifted by +95 and -81 respectively.
                if (graphType == GraphType.Ht)
                {
                    demoLabel.Point = new Point(demoLabelHorizontalPosition, demoLabelVerticalPosition);
                    demoPeriodLabel.Point = new Point(demoPeriodLabelHorizontalPosition, demoPeriodLabelVerticalPosition);
                }
                else
                {
                    demoLabel.Point = new Point(demoLabelHorizontalPosition, demoLabelVerticalPosition + 95);
                    demoPeriodLabel.Point = new Point(demoPeriodLabelHorizontalPosition, demoPeriodLabelVerticalPosition - 81);
                }
            }
        }

        private void SetLabelCoordinatePosition()
        {
            int invertFactor;
            // Works in axis units. With an inverted Y axis the offset is subtracted from
            // YAxis.Maximum; otherwise it is added to YAxis.Minimum. Since these bounds include
            // any inner margins already added, the result moves with those margins.
            if (baseGraph1.YAxis.Inverse)
            {
                invertFactor = -1;
            }
            else
            {
                invertFactor = 1;
            }

            float labelCoordinatesPositionTop;
            if (baseGraph1.YAxis.Inverse)
            {
                labelCoordinatesPositionTop = baseGraph1.YAxis.Maximum + invertFactor * labelCoordinatesPositionTopOffset;
            }
            else
            {
                labelCoordinatesPositionTop = baseGraph1.YAxis.Minimum + invertFactor * labelCoordinatesPositionTopOffset;
            }
            labelCoordinatesPosition = new PointF(labelCoordinatesPositionLeft, labelCoordinatesPositionTop);
        }

        private void SetDateLabelPosition()
        {
            // The date label is moved only when it has text, and it takes the Y of the coordinate
            // label; Redraw runs in every case.
            if (dateLabelText != string.Empty)
            {
                SetLabelCoordinatePosition();
                dateLabel.Point = new Point(dateLabelHorizontalPosition, (int)labelCoordinatesPosition.Y);
            }

            Redraw();
        }

        private void SetAverageLabelPosition()
        {
            if (showAverageLabel)
            {
                // Recomputes the coordinate label position first. The average label is then offset
                // from that Y by averageLabelVerticalOffset, with the sign negated on an inverted
                // axis, the same way SetLabelCoordinatePosition applies its own offset.
                SetLabelCoordinatePosition();
                int invertFactor;
                if (baseGraph1.YAxis.Inverse)
                {
                    invertFactor = -1;
                }
                else
                {
                    invertFactor = 1;
                }

                averageLabel.Point = new Point(averageLabelHorizontalPosition, (int)labelCoordinatesPosition.Y + invertFactor * averageLabelVerticalOffset);
            }
        }

        private void InitializeBaseGraph(BaseGraph baseGraph, GraphType graphType)
        {
            // Order matters here: tick marks and base axis scales come first, then inner margins
            // widen the bounds, and the final resize draws with the result.
            baseGraph.ExplicitPaint = true;
            SetTickMarks(baseGraph);
            SetAxisScales(baseGraph);

            // The 50-slot picture box array is allocated once, and only when overlays are enabled.
            if ((overlaysEnabled) && (axisPictureBoxes == null))
            {
                axisPictureBoxes = new PictureBox[50];
            }

            baseGraph.Width = graphWidthDefault;
            // Top and bottom outer margins scale with GraphAspectRatio, e.g. a ratio of 1.5 gives
            // 45 pixels; left and right keep graphOuterMarginDefault.
            baseGraph.Margin = new System.Windows.Forms.Padding(graphOuterMarginDefault, (int)(30 * GraphAspectRatio()), graphOuterMarginDefault, (int)(30 * GraphAspectRatio()));
            // Because SetAxisScales has just reset the bounds, the margins are added to fresh
            // values rather than stacking up across calls.
            AddGraphInnerMargins(baseGraph);
            SetBackgroundColor(baseGraph: baseGraph, color: graphBackgroundColor);
            baseGraph.BackColor = this.BackColor;

            // Draw graph in the new size
            ResizeBaseGraph(baseGraph1.Width);
        }

        /// <summary>
        /// Turns a margin given in pixels into axis units at each plot edge, so the inner margins
        /// keep the same screen size whatever the scale.
        /// </summary>
        private void CalculateMargins(BaseGraph baseGraph, int margin)
        {
            //Set ticks needed in order to calculate margins
            SetTickMarks(baseGraph);

            //Set axis needed in order to calculate margins
            SetAxisScales(baseGraph);

            // For the X maximum, 8000 is mapped to screen, the margin pixels are added, the result
            // is mapped back, and 8000 is subtracted to leave only the extra span. The X minimum
            // does the same leftward from labelCoordinatesPositionLeft. The Y values use 1200 and
            // -100 with the pixel margin scaled by GraphAspectRatio, and each result is the
            // difference from its reference value.
            baseGraphXAxisMaximumMargin = baseGraph.XAxis.ToGraph(baseGraph.XAxis.ToScreen(8000) + margin) - 8000;
            baseGraphXAxisMinimumMargin = baseGraph.XAxis.ToGraph(baseGraph.XAxis.ToScreen(labelCoordinatesPositionLeft) - margin) - labelCoordinatesPositionLeft;
            baseGraphYAxisMaximumMargin = baseGraph.YAxis.ToGraph(baseGraph.YAxis.ToScreen(1200) + (int)(margin * GraphAspectRatio())) - 1200;
            baseGraphYAxisMinimumMargin = baseGraph.YAxis.ToGraph(baseGraph.YAxis.ToScreen(-100) - (int)(margin * GraphAspectRatio())) + 100;
        }
        private void SetTickMarks(BriteMex.BaseGraph.BaseGraph baseGraph)
        {
            // X tick marks are built only while the list is empty, so later calls leave them
            // unchanged.
            if (baseGraph.XAxis.TickMarks.Count == 0)
            {
                // The first tick sits at labelCoordinatesPositionLeft, which SetAxisScales also
                // uses as the X minimum, and is labelled 125. In-between steps such as 750 and
                // 1500 carry no text.
                baseGraph.XAxis.TickMarks.AddRange(new TickMark[]
                    {
                        new TickMark(labelCoordinatesPositionLeft, "125"),
                        new TickMark(250, "250"),
                        new TickMark(500, "500"),
                        new TickMark(750, ""),
                        new TickMark(1000, "1k"),
                        new TickMark(1500, ""),
                        new TickMark(2000, "2k"),
                        new TickMark(3000, ""),
                        new TickMark(4000, "4k"),
                        new TickMark(6000, ""),
                        new TickMark(8000, "8k"),
                        new TickMark(10000, "")
                    });

                // The last tick, at 10000, is kept as verticalCrossLine. Passing 0 as the
                // exception frequency matches no tick here, so every other tick gets styled.
                verticalCrossLine = baseGraph1.XAxis.TickMarks[baseGraph1.XAxis.TickMarks.Count - 1];
                ResetXTickMarks(baseGraph.XAxis.TickMarks, 0);

                // frequencyHigh is computed here once, via Octave2Frequency(6, frequencyLow), and
                // becomes the X axis maximum in SetAxisScales.
                frequencyHigh = Octave2Frequency(6, frequencyLow);
            }


            //Only recalculate when needed
            if (baseGraph.YAxis.TickMarks.Count > 0)
            {
                // Y ticks are rebuilt on every call, because dBStartLevel and dBViewRange change
                // with the graph type.
                baseGraph.YAxis.TickMarks.Clear();
            }

            // For example, a range of 1300 gives 65 steps.
            numberOfYaxisSteps = dBViewRange / 20f;
            System.Collections.ArrayList dBTickMarks = new System.Collections.ArrayList();
            // Ticks run every 50 units from the start to the end of the range inclusive; -100 with
            // range 1300 gives 27 ticks from -100 to 1200. Only multiples of 100 get a label, with
            // db10 as the divisor. IEEERemainder(-50, 100) is -50, so the -50 tick stays blank.
            for (int nextTick = dBStartLevel; nextTick <= dBStartLevel + dBViewRange; nextTick += 50)
            {

                TickMark tickMark;
                if (System.Math.IEEERemainder(nextTick, 100) == 0)
                {
                    tickMark = new TickMark(nextTick, (nextTick / db10).ToString());
                }
                else
                {
                    tickMark = new TickMark(nextTick, "");
                }
                dBTickMarks.Add(tickMark);
            }

            // An extra tick at 1900 is appended after the range and becomes horizontalCrossLine.
            // Passing 2000 to ResetYTickMarks matches none of these ticks, so all the others get
            // styled.
            dBTickMarks.Add(new TickMark(1900, ""));
            baseGraph.YAxis.TickMarks.AddRange((TickMark[])dBTickMarks.ToArray(typeof(TickMark)));
            horizontalCrossLine = baseGraph1.YAxis.TickMarks[baseGraph1.YAxis.TickMarks.Count - 1];
            ResetYTickMarks(baseGraph.YAxis.TickMarks, 2000);
        }

        /// <summary>
        /// Set the border color and line width of the graph.
        /// </summary>
        /// <param name="selected">Select if graph is active or not.</param>
        /// <param name="side">Left or right side.</param>
        private void SetGraphSelected(bool selected, EarStates side)
        {
            // A selected graph takes the border color of its side and the selected width. An
            // unselected graph uses the normal color whatever the side.
            Color borderColor;
            if (side == EarStates.Left)
            {
                borderColor = graphBorderColorLeft;
            }
            else
            {
                borderColor = graphBorderColorRight;
            }

            int lineWidth;
            if (selected)
            {
                lineWidth = borderWidthSelected;
            }
            else
            {
                lineWidth = borderWidthUnSelected;
                borderColor = graphBorderColorNormal;
            }

            // A new Pen is assigned on every call.
            this.baseGraph1.Pen = new Pen(borderColor, lineWidth);
        }

        /// <summary>
        /// Set the area color of the graph.
        /// </summary>
        /// <param name="baseGraph">The graph.</param>
        /// <param name="color">The area color.</param>
        private void SetBackgroundColor(BaseGraph baseGraph, Color color)
        {
            RectangleF gradient = new RectangleF(
                x: baseGraph1.XAxis.ToScreen(baseGraph.XAxis.Minimum),
                y: baseGraph1.YAxis.ToScreen(baseGraph.YAxis.Minimum),
                width: (baseGraph1.XAxis.ToScreen(baseGraph.XAxis.Maximum) - baseGraph.XAxis.ToScreen(baseGraph.XAxis.Minimum)) * 1.5f,
                height: (baseGraph1.YAxis.ToScreen(baseGraph.YAxis.Maximum) - baseGraph.YAxis.ToScreen(baseGraph.YAxis.Minimum)) * 1.5f);
            LinearGradientBrush linearGradient = new LinearGradientBrush(gradient, Color.White, color, LinearGradientMode.ForwardDiagonal);
            SolidBrush brush = new SolidBrush(color);
            // The background is filled with a solid brush of the given color.
            baseGraph.BackgroundBrush = brush;
        }

        /// <summary>
        /// Set the scale of the x and y axis. 
        /// </summary>
        private void SetAxisScales(BaseGraph baseGraph)
        {
            // Resets both axes to their base bounds without margins: X from
            // labelCoordinatesPositionLeft to frequencyHigh, and Y from dBStartLevel across
            // dBViewRange, e.g. -100 to 1200 for Ht.
            baseGraph.XAxis.Minimum = labelCoordinatesPositionLeft;
            baseGraph.XAxis.Maximum = frequencyHigh;

            baseGraph.YAxis.Minimum = dBStartLevel;
            baseGraph.YAxis.Maximum = dBStartLevel + dBViewRange;
        }

        private void AddGraphInnerMargins(BaseGraph baseGraph)
        {
            // Each bound is shifted by its margin field as last stored by CalculateMargins.
            // Calling this twice without SetAxisScales in between shifts the bounds twice.
            baseGraph.XAxis.Maximum = baseGraph.XAxis.Maximum + baseGraphXAxisMaximumMargin;
            baseGraph.XAxis.Minimum = baseGraph.XAxis.Minimum + baseGraphXAxisMinimumMargin;

            if (baseGraph1.YAxis.Inverse)
            {
                baseGraph.YAxis.Maximum = baseGraph.YAxis.Maximum + baseGraphYAxisMaximumMargin;
                baseGraph.YAxis.Minimum = baseGraph.YAxis.Minimum + baseGraphYAxisMinimumMargin;
            }
            else
            {
                baseGraph.YAxis.Maximum = baseGraph.YAxis.Maximum + baseGraphYAxisMaximumMargin;
                baseGraph.YAxis.Minimum = baseGraph.YAxis.Minimum + baseGraphYAxisMinimumMargin;
            }
        }

        /// <summary>
        /// Set all ticks (lines) to visible except on the exceptionFrequency, where the ticks should be invisible unless the
        /// cursor is near.
        /// This is done because the earphone device is not calibrated in any frequency, which
        /// makes it useless to monitor ticks on frequencies other than the measurement tones.
        /// </summary>
        private void ResetXTickMarks(TickMarkCollection tickmarks, int exeptionFrequency)
        {
            // Sets the dotted style on the shared pen before the ticks below are given it.
            penDotLightGray05.DashStyle = DashStyle.Dot;

            // The loop stops before the last tick, so the cross line keeps its own pen and is only
            // marked volatile.
            for (int i = 0; i < tickmarks.Count - 1; i++)
            {
                if (tickmarks[i].Value != exeptionFrequency)
                {
                    tickmarks[i].Volatile = false;
                    // The 1000 tick gets the darker gray pen when highlight1KTickmark is set.
                    // Other ticks use the light gray pen, switched to the dotted pen when
                    // Frequency2Octave of the tick value against frequencyLow is not a whole
                    // number.
                    if (tickmarks[i].Value == 1000 && highlight1KTickmark)
                    {
                        tickmarks[i].Pen = penGray05;
                    }
                    else
                    {
                        tickmarks[i].Pen = penLightGray05;
                        if (Math.IEEERemainder(Frequency2Octave((int)tickmarks[i].Value, frequencyLow), 1) != 0)
                        {
                            tickmarks[i].Pen = penDotLightGray05;
                        }
                    }
                }

                verticalCrossLine.Volatile = true;
            }
        }

        /// <summary>
        /// Set all ticks (lines) to visible except on the exceptionLevel, where the ticks should be invisible unless the
        /// cursor is near.
        /// This is done because the earphone device is not calibrated in any frequency, which
        /// makes it useless to monitor ticks on frequencies other than the measurement tones.
        /// </summary>
        private void ResetYTickMarks(TickMarkCollection tickmarks, int exceptionLevel)
        {
            // As on the X axis, the last tick (the 1900 cross line appended by SetTickMarks) is
            // not restyled.
            for (int i = 0; i < tickmarks.Count - 1; i++)
            {
                TickMarkCollection temporaryTickmarks = tickmarks;

                if (temporaryTickmarks[i].Value != exceptionLevel)
                {
                    temporaryTickmarks[i].Volatile = false;
                    // Multiples of 100 get a visible line, the 0 level with the darker pen, and
                    // the 50 steps between them get the transparent pen. For example, 0 gets
                    // penGray05, 100 gets penLightGray05 and 150 gets penTransparent.
                    if (Math.IEEERemainder(temporaryTickmarks[i].Value, 100) == 0)
                    {
                        if (temporaryTickmarks[i].Value == 0)
                        {
                            temporaryTickmarks[i].Pen = penGray05;
                        }
                        else
                        {
                            temporaryTickmarks[i].Pen = penLightGray05;
                        }
                    }
                    else
                    {
                        temporaryTickmarks[i].Pen = penTransparent;
                    }
                }

                horizontalCrossLine.Volatile = true;
            }
        }

        /// <summary>
        /// Shows or hides tick mark labels to avoid clutter when the graph has been resized. 
        /// </summary>
        private void ChangeDbTickMarkLabels(TickMarkCollection tickmarks, int labelFrequency)
        {
            //Get the distance between the first and the second tick.
            int distance = (int)Math.Abs(tickmarks[1].Value - tickmarks[0].Value);

            // Needs at least two ticks. The label step is distance times labelFrequency: with
            // 50-unit ticks and labelFrequency 4, only multiples of 200 are labelled, so 200 shows
            // 20 and 250 stays blank. The last tick is left unchanged.
            for (int i = 0; i < tickmarks.Count - 1; i++)
            {
                TickMarkCollection temporaryTickmarks = tickmarks;
                if (Math.IEEERemainder(temporaryTickmarks[i].Value, distance * labelFrequency) == 0)
                {
                    temporaryTickmarks[i].Text = (temporaryTickmarks[i].Value / 10f).ToString();
                }
                else
                {
                    temporaryTickmarks[i].Text = "";
                }
            }
        }
    }
}
