/*
 * Builds and stacks everything drawn on the audiogram chart. Symbol metafiles are loaded from the
 * installed Images folder and recoloured for the left ear, the right ear or an inactive state.
 * Curves, overlays and text labels are then added to baseGraph1.Shapes from the background to the
 * top, so later shapes paint over earlier ones. CreateAudiogramSymbols fills the named symbol
 * fields, and InitializeEmptyCurves attaches them to the dual curves. UpdateShapesOrder rebuilds
 * the same stack from the existing shape objects without touching symbols or sizes. Both rebuilds
 * clear the list first, and frontCurve picks which ear's curves go on top.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using BriteMex.BaseGraph;
using BriteMex.GuiTools;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using Point = System.Drawing.Point;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;
using Utility = BriteMex.Utility;


namespace BriteMex.Plugin.Shared.Vsm.UI
{
    public partial class AudiogramGraph : MeasureFormControl, IPrintable
    {
        /// <summary>
        /// Each symbol gets its own metafile instance because Image.FromFile runs once per line,
        /// and each instance is then recoloured by SetSymbolColor. Inactive variants use
        /// colorInactive, and coloured variants use colorLeft or colorRight. Each assignment also
        /// adds the object to linePointSymbols, so the list and the named field hold the same
        /// object. A missing file makes Image.FromFile throw FileNotFoundException, and a raster
        /// file fails the Metafile cast.
        /// </summary>
        private void CreateAudiogramSymbols()
        {
            var imagesDirectory = Path.Combine(BriteMex.Utility.InstalledInfo.BaseDirectory, "Images");
            string symbolFile = Path.Combine(imagesDirectory, "24.emf");
            // The HTL file yields five left symbols: audiogram inactive and coloured, simulator
            // inactive and coloured, and one coloured zero-audiogram symbol. The true argument
            // keeps the file's embedded colour management.
            linePointSymbols.Add(AudiogramLinePointSymbolLeftHtl = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorInactive)));
            linePointSymbols.Add(AudiogramLinePointSymbolLeftHtlColor = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorLeft)));
            linePointSymbols.Add(SimulatorLinePointSymbolLeftHtl = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorInactive)));
            linePointSymbols.Add(SimulatorLinePointSymbolLeftHtlColor = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorLeft)));
            linePointSymbols.Add(zeroAudiogramLinePointSymbolLeftHtlColor = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorLeft)));

            // The right HTL block mirrors the left one with a different file and colorRight.
            // Otherwise the two sides differ only in which field receives each symbol.
            symbolFile = Path.Combine(imagesDirectory, "65.emf");
            linePointSymbols.Add(AudiogramLinePointSymbolRightHtl = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorInactive)));
            linePointSymbols.Add(AudiogramLinePointSymbolRightHtlColor = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorRight)));
            linePointSymbols.Add(SimulatorLinePointSymbolRightHtl = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorInactive)));
            linePointSymbols.Add(SimulatorLinePointSymbolRightHtlColor = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorRight)));
            linePointSymbols.Add(zeroAudiogramLinePointSymbolRightHtlColor = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorRight)));

            // All UCL symbols, measured and predicted, left and right, come from this one file, so
            // they differ only in colour. Each side has nine: audiogram and simulator, each plain
            // and predicted, each inactive and coloured, plus a coloured zero-audiogram symbol.
            symbolFile = Path.Combine(imagesDirectory, "141.emf");
            linePointSymbols.Add(audiogramLinePointSymbolLeftUcl = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorInactive)));
            linePointSymbols.Add(audiogramLinePointSymbolLeftUclColor = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorLeft)));
            linePointSymbols.Add(audiogramLinePointSymbolLeftPredictedUcl = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorInactive)));
            linePointSymbols.Add(audiogramLinePointSymbolLeftPredictedUclColor = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorLeft)));
            linePointSymbols.Add(simulatorLinePointSymbolLeftUcl = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorInactive)));
            linePointSymbols.Add(simulatorLinePointSymbolLeftUclColor = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorLeft)));
            linePointSymbols.Add(simulatorLinePointSymbolLeftPredictedUcl = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorInactive)));
            linePointSymbols.Add(simulatorLinePointSymbolLeftPredictedUclColor = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorLeft)));
            linePointSymbols.Add(zeroAudiogramLinePointSymbolLeftUclColor = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorLeft)));

            // The same file as the left UCL block is loaded again. Only colorRight and the target
            // fields tell the right side apart.
            symbolFile = Path.Combine(imagesDirectory, "141.emf");
            linePointSymbols.Add(audiogramLinePointSymbolRightUcl = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorInactive)));
            linePointSymbols.Add(audiogramLinePointSymbolRightPredictedUcl = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorInactive)));
            linePointSymbols.Add(audiogramLinePointSymbolRightUclColor = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorRight)));
            linePointSymbols.Add(audiogramLinePointSymbolRightPredictedUclColor = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorRight)));
            linePointSymbols.Add(simulatorLinePointSymbolRightUcl = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorInactive)));
            linePointSymbols.Add(simulatorLinePointSymbolRightPredictedUcl = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorInactive)));
            linePointSymbols.Add(simulatorLinePointSymbolRightUclColor = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorRight)));
            linePointSymbols.Add(simulatorLinePointSymbolRightPredictedUclColor = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorRight)));
            linePointSymbols.Add(zeroAudiogramLinePointSymbolRightUclColor = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorRight)));

            // Used when comparing predicted aided and observed aided thresholds to show the difference between them
            symbolFile = Path.Combine(imagesDirectory, "PredictedAidedLeft.emf");
            // Predicted-aided symbols come in four per side: audiogram and simulator, each
            // inactive and coloured. There is no zero-audiogram variant.
            linePointSymbols.Add(AudiogramLinePointSymbolLeftPredictedAidedHtl = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorInactive)));
            linePointSymbols.Add(AudiogramLinePointSymbolLeftPredictedAidedHtlColor = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorLeft)));
            linePointSymbols.Add(SimulatorLinePointSymbolLeftPredictedAidedHtl = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorInactive)));
            linePointSymbols.Add(SimulatorLinePointSymbolLeftPredictedAidedHtlColor = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorLeft)));

            // Used when comparing predicted aided and observed aided thresholds to show the difference between them
            symbolFile = Path.Combine(imagesDirectory, "PredictedAidedRight.emf");
            // This is the right-ear counterpart of the block above, coloured with colorRight.
            linePointSymbols.Add(AudiogramLinePointSymbolRightPredictedAidedHtl = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorInactive)));
            linePointSymbols.Add(AudiogramLinePointSymbolRightPredictedAidedHtlColor = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorRight)));
            linePointSymbols.Add(SimulatorLinePointSymbolRightPredictedAidedHtl = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorInactive)));
            linePointSymbols.Add(SimulatorLinePointSymbolRightPredictedAidedHtlColor = new LinePointSymbol(SetSymbolColor((Metafile)Image.FromFile(symbolFile, true), colorRight)));
        }

        /// <summary>
        /// Convert an image to the given color
        /// </summary>
        private Metafile SetSymbolColor(Metafile sourceMetafile, Color color)
        {
            // The recoloured copy is recorded into a new metafile rather than changing
            // sourceMetafile.
            Metafile resultImage;
            // The remap table has one entry, which matches only exact opaque black. Any other
            // colour in the symbol, including grey antialiasing, is drawn unchanged.
            ImageAttributes imgattr = new System.Drawing.Imaging.ImageAttributes();
            var map = new System.Drawing.Imaging.ColorMap[1];
            map[0] = new ColorMap();
            map[0].NewColor = color;
            map[0].OldColor = System.Drawing.Color.Black;
            imgattr.SetRemapTable(map);

            //create dummy Metafile
            MetafileHeader header = sourceMetafile.GetMetafileHeader();
            // The copy keeps the source's width and height but starts at 0,0. For example, source
            // bounds of (10, 20, 64, 64) produce a 0,0,64,64 frame.
            var width = header.Bounds.Width;
            var height = header.Bounds.Height;
            Rectangle dimension = new Rectangle(0, 0, width, height);

            // The control's Graphics supplies a reference device context for the new metafile, so
            // this needs a control on which CreateGraphics can be called.
            using (Graphics g = this.CreateGraphics())
            {
                // While the HDC is held, g must not be used for GDI+ drawing. It is released after
                // recording finishes and before g is disposed.
                IntPtr hdc = g.GetHdc();
                // MetafileFrameUnit.Pixel makes the frame rectangle count in pixels, which matches
                // the GraphicsUnit.Pixel source rectangle below.
                resultImage = new Metafile(hdc, dimension, MetafileFrameUnit.Pixel);

                // Drawing through a Graphics made from the metafile records the calls into it.
                // Disposing dc at the end of the using block completes the recording, so the
                // metafile can be drawn later.
                using (Graphics dc = Graphics.FromImage(resultImage))
                {
                    // The source's header region is copied into the zero-based frame. imgattr
                    // applies the black-to-colour remap during this single draw.
                    dc.DrawImage(sourceMetafile, dimension, header.Bounds.Left, header.Bounds.Top, header.Bounds.Width, header.Bounds.Height, GraphicsUnit.Pixel, imgattr);
                    dc.SmoothingMode = SmoothingMode.AntiAlias;
                }
                g.ReleaseHdc(hdc);
            }

            // The caller receives a new recoloured metafile separate from sourceMetafile.
            return resultImage;
        }

        #region Event helpers

        /// <summary>
        /// AudiogramClick is raised only when audiogramEditable is set; otherwise the click is
        /// ignored. The event args capture the current ear, curve type, frequency tick and level
        /// tick at this moment, plus the requested operation.
        /// </summary>
        private void OnClick(AudiogramCurveOperation selectedOperation)
        {
            if (audiogramEditable)
            {
                SafeEventCall(AudiogramClick, new AudiogramClickEventArgs(selectedEar, selectedCurveType, selectedFrequencyTick, selectedLevelTick, selectedOperation));
            }
        }
        #endregion

        #region Chart Graphics

        /// <summary>
        /// Symbol size grows with the square root of the width, so a wider chart gets larger
        /// symbols without growing linearly. For example, width 400 gives sqrt(400) = 20, times
        /// relativeAudiogramSymbolSize; width 1600 doubles that to 40 times the factor.
        /// </summary>
        private float GetAudiogramSymbolSize(int width)
        {
            return (float)(Math.Sqrt(width) * relativeAudiogramSymbolSize);
        }

        /// <summary>
        /// ImageSize is set on the shared LinePointSymbol object, not on a per-curve copy. Every
        /// curve given the same symbol therefore ends up with the size from whichever call came
        /// last.
        /// </summary>
        private void CreateCurve(PolyLineShape pls, LinePointSymbol lps, float symbolSize)
        {
            pls.LinePointSymbol = lps;
            pls.LinePointSymbol.ImageSize = new SizeF(symbolSize, symbolSize);
            baseGraph1.Shapes.Add(pls);
        }

        /// <summary>
        /// This overload adds a curve without assigning a symbol. Dual curves use it for their line
        /// part.
        /// </summary>
        private void CreateCurve(PolyLineShape pls)
        {
            baseGraph1.Shapes.Add(pls);
        }

        /// <summary>
        /// The line part is added before the symbol part, so the markers paint over the connecting
        /// line.
        /// </summary>
        private void CreateDualCurve(DualPolyLineShape dualPls, LinePointSymbol lps, float symbolSize)
        {
            CreateCurve(dualPls.LineCurve);
            CreateCurve(dualPls.SymbolCurve, lps, symbolSize);
        }

        /// <summary>
        /// Adds a filled polygon at the current top of the stack.
        /// </summary>
        private void CreatePolygon(FillPolygonShape fp)
        {
            baseGraph1.Shapes.Add(fp);
        }

        /// <summary>
        /// A non-generic IList lets the severity overlays be added in one range. They keep their
        /// list order within the stack.
        /// </summary>
        private void AddSeverityOverlayShapes(IList fp)
        {
            baseGraph1.Shapes.AddRange(fp);
        }

        /// <summary>
        /// The result is the base frequency doubled once per octave, cast to int. For example,
        /// octave 3 with base 125 gives 125 * 8 = 1000. Octave -1 gives 62.5, truncated to 62.
        /// </summary>
        private static int Octave2Frequency(int octave, int baseFrequency)
        {
            return (int)(baseFrequency * Math.Pow(2, octave));
        }

        // Not using Log2 from System.Math because this should be .NET 3.5
        // compatible.
        private static float Frequency2Octave(int frequency, int baseFrequency)
        {
            // The float division allows fractional octaves: 1000/125 = 8 gives 3.0, and 1500/1000
            // gives about 0.585. A frequency of 0 gives negative infinity. A baseFrequency of 0 is
            // a float division, so it yields infinity instead of throwing.
            return (float)Math.Log((float)frequency / baseFrequency, 2);
        }

        private void AddLabelCoordinates(BaseGraph.BaseGraph graph)
        {
            // The position refresh runs before the null check, so it happens on every rebuild as
            // well as the first one.
            SetLabelCoordinatePosition();
            // The text shape is created once, with empty text, and reused. Volatile is set on it,
            // and later rebuilds only re-add the same object.
            if (labelCoordinates == null)
            {
                labelCoordinates = new UnzoomedTextShape(labelCoordinatesPosition, "");
                labelCoordinates.Font = System.Windows.Forms.Control.DefaultFont;
                labelCoordinates.Volatile = true;
                labelCoordinates.LineAlignment = StringAlignment.Center;
            }
            graph.Shapes.Add(labelCoordinates);
        }

        private void AddDateLabel(BaseGraph.BaseGraph graph)
        {
            // The date label's position is refreshed on every rebuild, but the shape itself is
            // built only once.
            SetDateLabelPosition();
            if (dateLabel == null)
            {
                // The label starts at the X axis maximum and the coordinates label's Y. With far
                // alignment it reads right-aligned at the right edge. Its text is dateLabelText as
                // it was on first creation.
                dateLabel = new UnzoomedTextShape(new PointF(baseGraph1.XAxis.Maximum, labelCoordinatesPosition.Y), dateLabelText);
                dateLabel.Font = System.Windows.Forms.Control.DefaultFont;
                dateLabel.Volatile = true;
                dateLabel.Alignment = StringAlignment.Far;
                dateLabel.LineAlignment = StringAlignment.Center;
            }
            graph.Shapes.Add(dateLabel);
        }

        private void AddDemoLabel(BaseGraph.BaseGraph graph)
        {
            // Both demo labels are created once with fixed pixel positions and localized text.
            // Their Tag strings identify them among the other shapes.
            if (demoLabel == null)
            {
                demoLabel = new UnzoomedTextShape(new Point(demoLabelHorizontalPosition, demoLabelVerticalPosition), OdsResourceManager.Instance.GetString("strDemo"));
                demoLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 35F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                demoLabel.ForeColor = demoLabelColor;
                demoLabel.Alignment = StringAlignment.Center;
                demoLabel.LineAlignment = StringAlignment.Center;
                demoLabel.Volatile = false;
                demoLabel.Tag = "demoLabel";
            }
            graph.Shapes.Add(demoLabel);

            if (demoPeriodLabel == null)
            {
                // The remaining-days text is built only when this label is first created. A later
                // change to remainingTrialPeriod is not picked up by this method.
                demoPeriodLabel = new UnzoomedTextShape(new Point(demoLabelHorizontalPosition, demoPeriodLabelVerticalPosition), remainingTrialPeriod.ToString() + " " + OdsResourceManager.Instance.GetString("strDaysLeft"));
                demoPeriodLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                demoPeriodLabel.ForeColor = demoPeriodLabelColor;
                demoPeriodLabel.Alignment = StringAlignment.Center;
                demoPeriodLabel.LineAlignment = StringAlignment.Center;
                demoPeriodLabel.Tag = "demoPeriodLabel";
            }
            graph.Shapes.Add(demoPeriodLabel);

            // Positions are applied after both labels are in the shape list.
            SetDemoLabelPosition();
        }

        private void AddAverageLabel(BaseGraph.BaseGraph graph)
        {
            // The label is placed a fixed offset above or below the coordinates label, depending
            // on whether the Y axis is inverted.
            if (averageLabel == null)
            {
                int pos;
                // With labelCoordinatesPosition.Y = 50 and averageLabelVerticalOffset = 10, an
                // inverted axis gives 40 and a normal axis gives 60.
                if (baseGraph1.YAxis.Inverse)
                {
                    pos = -1;
                }
                else
                {
                    pos = 1;
                }
                averageLabel = new UnzoomedTextShape(new Point(averageLabelHorizontalPosition, (int)labelCoordinatesPosition.Y + (pos * averageLabelVerticalOffset)), OdsResourceManager.Instance.GetString("strShortTimeAverage"));
                // This copies labelCoordinates.Font, so AddLabelCoordinates must have created
                // labelCoordinates first. Both rebuild methods call it earlier, before they reach
                // this method.
                averageLabel.Font = labelCoordinates.Font;
                averageLabel.ForeColor = graphText;
                averageLabel.Alignment = StringAlignment.Center;
                averageLabel.LineAlignment = StringAlignment.Center;
                averageLabel.Volatile = false;
                averageLabel.Tag = "averageLabel";
            }

            if (showAverageLabel)
            {
                // The font is rescaled to the current graph width on every call, not only on
                // creation.
                this.ResizeTextShapeFont(averageLabel, relativeAverageLabelFontSize, this.baseGraph1.Width);
            }

            // The Contains check keeps the label from being added twice if it is already in the
            // shape list.
            if (!baseGraph1.Shapes.Contains(averageLabel))
            {
                graph.Shapes.Add(averageLabel);
            }

            SetAverageLabelPosition();
        }

        private void InitializeHeadlineTextShape()
        {
            // The chart title uses a fixed 20-point bold font in black.
            baseGraph1.TitleFont = new Font("Microsoft Sans Serif", 20F, FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            baseGraph1.TitleColor = Color.Black;
        }

        private void InializeSideLabel(EarStates side)
        {
            // Only stLeft and stRight get a label; any other ear state clears the top-right text.
            switch (side)
            {
                case EarStates.stLeft:
                    baseGraph1.TopRightText = OdsResourceManager.Instance.GetString("strLeft");
                    break;
                case EarStates.stRight:
                    baseGraph1.TopRightText = OdsResourceManager.Instance.GetString("strRight");
                    break;
                default:
                    baseGraph1.TopRightText = "";
                    break;
            }
        }

        /// <summary>
        /// Initializes empty curves and shapes order
        /// NOTE: the shapes are ordered from the background to the top of the picture
        /// </summary>
        private void InitializeEmptyCurves(EarStates frontCurve)
        {
            // The width-based size is used only for the zero-audiogram curves below. Every other
            // dual curve here is given a symbol size of 0.
            float symbolSize = GetAudiogramSymbolSize(this.baseGraph1.Width);

            // Clearing first lets this method run repeatedly without duplicating shapes.
            RemoveAllShapes(); // removing existing curves

            if (showDemoLabel)
            {
                // starting demo label
                AddDemoLabel(baseGraph1);
            }

            // Overlay shapes go in first so they form the background under every curve.
            if (overlaysEnabled)
            {
                // NOTE: Never move this insertion. It has to be in the first position after demo label
                CreateCurve(normalAudiogramCurveHtl);

                // Background images
                CreatePolygon(speechBananaOverlayShape);
                CreateCurve(speechBananaOverlayFrameShape);

                // The speech letters go in after the banana overlay and its frame, so they paint
                // over them.
                AddSpeechLetterShapes(speechLetters);
                CreatePolygon(unheardAreaOverlayHtl);
                CreatePolygon(unheardAreaOverlayUcl);

                AddSeverityOverlayShapes(severityOverlayShapes);
                AddSpeechLetterShapes(severityOverlayHeadlines);
            }

            // The coordinates label must come before AddAverageLabel, which copies its font.
            AddLabelCoordinates(baseGraph1);
            AddDateLabel(baseGraph1);
            if (showAverageLabel)
            {
                AddAverageLabel(baseGraph1);
            }
            SetHeadlineFontColor(enabledEar);

            // The ear passed as frontCurve is added last so its curves paint on top. stLeft puts
            // the right ear underneath; any other value puts the left ear underneath.
            if (frontCurve == EarStates.stLeft)
            {
                CreateDualCurve(audiogramCurveHtlRight, AudiogramLinePointSymbolRightHtl, 0);
                CreateDualCurve(audiogramCurvePredictedUclRight, AudiogramLinePointSymbolRightPredictedUcl, 0);
                CreateDualCurve(audiogramCurveUclRight, AudiogramLinePointSymbolRightUcl, 0);
                // Simulator curves take coloured symbols even where the matching audiogram curves
                // use inactive ones.
                CreateDualCurve(simulatorCurveHtlRight, SimulatorLinePointSymbolRightHtlColor, 0);
                // The predicted-aided simulator curve reuses the same symbol object as the HTL
                // simulator curve above. Any size set on one therefore applies to both.
                CreateDualCurve(simulatorCurvePredictedAidedHtlRight, SimulatorLinePointSymbolRightHtlColor, 0);
                CreateDualCurve(simulatorCurvePredictedUclRight, SimulatorLinePointSymbolRightPredictedUclColor, 0);
                CreateDualCurve(simulatorCurveUclRight, SimulatorLinePointSymbolRightUclColor, 0);

                CreateDualCurve(audiogramCurveHtlLeft, AudiogramLinePointSymbolLeftHtl, 0);
                CreateDualCurve(audiogramCurvePredictedUclLeft, AudiogramLinePointSymbolLeftPredictedUcl, 0);
                CreateDualCurve(audiogramCurveUclLeft, AudiogramLinePointSymbolLeftUcl, 0);
                CreateDualCurve(simulatorCurveHtlLeft, SimulatorLinePointSymbolLeftHtlColor, 0);
                CreateDualCurve(simulatorCurvePredictedAidedHtlLeft, SimulatorLinePointSymbolLeftHtlColor, 0);
                CreateDualCurve(simulatorCurvePredictedUclLeft, SimulatorLinePointSymbolLeftPredictedUclColor, 0);
                CreateDualCurve(simulatorCurveUclLeft, SimulatorLinePointSymbolLeftUclColor, 0);
            }
            else
            {
                CreateDualCurve(audiogramCurveHtlLeft, AudiogramLinePointSymbolLeftHtl, 0);
                CreateDualCurve(audiogramCurvePredictedUclLeft, AudiogramLinePointSymbolLeftPredictedUcl, 0);
                CreateDualCurve(audiogramCurveUclLeft, AudiogramLinePointSymbolLeftUcl, 0);
                CreateDualCurve(simulatorCurveHtlLeft, SimulatorLinePointSymbolLeftHtlColor, 0);
                CreateDualCurve(simulatorCurvePredictedAidedHtlLeft, SimulatorLinePointSymbolLeftHtlColor, 0);
                CreateDualCurve(simulatorCurvePredictedUclLeft, SimulatorLinePointSymbolLeftPredictedUclColor, 0);
                CreateDualCurve(simulatorCurveUclLeft, SimulatorLinePointSymbolLeftUclColor, 0);

                CreateDualCurve(audiogramCurveHtlRight, AudiogramLinePointSymbolRightHtl, 0);
                CreateDualCurve(audiogramCurvePredictedUclRight, AudiogramLinePointSymbolRightPredictedUcl, 0);
                CreateDualCurve(audiogramCurveUclRight, AudiogramLinePointSymbolRightUcl, 0);
                CreateDualCurve(simulatorCurveHtlRight, SimulatorLinePointSymbolRightHtlColor, 0);
                CreateDualCurve(simulatorCurvePredictedAidedHtlRight, SimulatorLinePointSymbolRightHtlColor, 0);
                CreateDualCurve(simulatorCurvePredictedUclRight, SimulatorLinePointSymbolRightPredictedUclColor, 0);
                CreateDualCurve(simulatorCurveUclRight, SimulatorLinePointSymbolRightUclColor, 0);
            }

            if (overlaysEnabled)
            {
                // The zero-audiogram symbols follow enabledEar, not frontCurve. Any state other
                // than stLeft gets the right-ear colours.
                if (enabledEar == EarStates.stLeft)
                {
                    CreateDualCurve(zeroAudiogramCurveHtl, zeroAudiogramLinePointSymbolLeftHtlColor, symbolSize);
                    CreateDualCurve(zeroAudiogramCurveUcl, zeroAudiogramLinePointSymbolLeftUclColor, symbolSize);
                }
                else
                {
                    CreateDualCurve(zeroAudiogramCurveHtl, zeroAudiogramLinePointSymbolRightHtlColor, symbolSize);
                    CreateDualCurve(zeroAudiogramCurveUcl, zeroAudiogramLinePointSymbolRightUclColor, symbolSize);
                }
            }

            // Each slot is replaced with a new empty PolyLineShape, so earlier recorded curve data
            // is dropped. The array lengths are fixed before this method runs.
            if (recordedCurvesEnabled)
            {
                for (int i = 0; i < recordedPeakCurves.Length; i++)
                {
                    recordedPeakCurves[i] = new PolyLineShape();
                    CreateCurve(recordedPeakCurves[i]);
                }
                for (int i = 0; i < recordedAverageCurves.Length; i++)
                {
                    recordedAverageCurves[i] = new PolyLineShape();
                    CreateCurve(recordedAverageCurves[i]);
                }
            }

            // Overlay pictures are added last so they sit above every curve and label.
            if (overlaysEnabled)
            {
                baseGraph1.Shapes.AddRange(overlayPictures);
            }
        }

        private void RemoveAllShapes()
        {
            baseGraph1.Shapes.Clear();
        }

        /// <summary>
        /// Updates shapes order after changing only data content
        /// </summary>
        private void UpdateShapesOrder(EarStates frontCurve)
        {
            // Nothing is rebuilt before initialization. The return comes before SuspendLayout, so
            // no suspend is left unbalanced.
            if (!initialized)
            {
                return;
            }
            // The stacking order mirrors InitializeEmptyCurves but re-adds existing objects.
            // Symbols, symbol sizes and recorded-curve arrays are kept, so the two orders must be
            // changed together.
            SuspendLayout();

            // Removing existing shapes
            RemoveAllShapes();

            if (showDemoLabel)
            {
                // Starting demo label
                AddDemoLabel(baseGraph1);
            }

            if (overlaysEnabled)
            {
                // NOTE: Never move this insertion. It has to be in the first position after demo label
                baseGraph1.Shapes.Add(normalAudiogramCurveHtl);

                // Background layer
                baseGraph1.Shapes.Add(speechBananaOverlayShape);
                baseGraph1.Shapes.Add(speechBananaOverlayFrameShape);

                // The speech letters are added directly here, whereas InitializeEmptyCurves goes
                // through AddSpeechLetterShapes.
                baseGraph1.Shapes.AddRange(speechLetters);
                baseGraph1.Shapes.Add(unheardAreaOverlayHtl);
                baseGraph1.Shapes.Add(unheardAreaOverlayUcl);

                baseGraph1.Shapes.AddRange(severityOverlayShapes);
                baseGraph1.Shapes.AddRange(severityOverlayHeadlines);
            }

            AddLabelCoordinates(baseGraph1);
            AddDateLabel(baseGraph1);
            if (showAverageLabel)
            {
                AddAverageLabel(baseGraph1);
            }
            SetHeadlineFontColor(enabledEar);

            // As at initialization, the frontCurve ear is added last and so appears on top.
            if (frontCurve == EarStates.stLeft)
            {
                AddDualPolyLineShape(audiogramCurveHtlRight);
                AddDualPolyLineShape(audiogramCurvePredictedUclRight);
                AddDualPolyLineShape(audiogramCurveUclRight);
                AddDualPolyLineShape(simulatorCurveHtlRight);
                AddDualPolyLineShape(simulatorCurvePredictedAidedHtlRight);
                AddDualPolyLineShape(simulatorCurvePredictedUclRight);
                AddDualPolyLineShape(simulatorCurveUclRight);

                AddDualPolyLineShape(audiogramCurveHtlLeft);
                AddDualPolyLineShape(audiogramCurvePredictedUclLeft);
                AddDualPolyLineShape(audiogramCurveUclLeft);
                AddDualPolyLineShape(simulatorCurveHtlLeft);
                AddDualPolyLineShape(simulatorCurvePredictedAidedHtlLeft);
                AddDualPolyLineShape(simulatorCurvePredictedUclLeft);
                AddDualPolyLineShape(simulatorCurveUclLeft);
            }
            else
            {
                AddDualPolyLineShape(audiogramCurveHtlLeft);
                AddDualPolyLineShape(audiogramCurvePredictedUclLeft);
                AddDualPolyLineShape(audiogramCurveUclLeft);
                AddDualPolyLineShape(simulatorCurveHtlLeft);
                AddDualPolyLineShape(simulatorCurvePredictedAidedHtlLeft);
                AddDualPolyLineShape(simulatorCurvePredictedUclLeft);
                AddDualPolyLineShape(simulatorCurveUclLeft);

                AddDualPolyLineShape(audiogramCurveHtlRight);
                AddDualPolyLineShape(audiogramCurvePredictedUclRight);
                AddDualPolyLineShape(audiogramCurveUclRight);
                AddDualPolyLineShape(simulatorCurveHtlRight);
                AddDualPolyLineShape(simulatorCurvePredictedAidedHtlRight);
                AddDualPolyLineShape(simulatorCurvePredictedUclRight);
                AddDualPolyLineShape(simulatorCurveUclRight);
            }

            if (overlaysEnabled)
            {
                // The zero-audiogram curves keep the symbols assigned at initialization. A change
                // of enabledEar does not recolour them here.
                AddDualPolyLineShape(zeroAudiogramCurveHtl);
                AddDualPolyLineShape(zeroAudiogramCurveUcl);
            }

            if (recordedCurvesEnabled)
            {
                // Recorded curves are handed to AddRemoveRecordedCurves instead of being
                // recreated, so their existing data is not reset by this rebuild.
                AddRemoveRecordedCurves();
            }

            if (overlaysEnabled)
            {
                baseGraph1.Shapes.AddRange(overlayPictures);
            }
            // Passing false resumes layout without forcing an immediate layout pass.
            ResumeLayout(false);
        }

        #endregion
    }

}
