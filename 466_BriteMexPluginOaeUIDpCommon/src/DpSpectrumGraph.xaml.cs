/*
 * Plots one frequency spectrum as a scatter curve on a WpfGraph, with a second, gray series for a
 * historical spectrum, and labels the X axis at the two DP frequencies, F1 and F2. Above the curve
 * it places DP1, DP2, L1 and L2 level texts and shows an SNR value through a bound dependency
 * property; these are hidden whenever a historical curve is shown. Drawing calls made before
 * graph_Loaded builds the layers are stored in DrawCurveArgs and replayed once it does. Each
 * change only sets a Dirty flag, and Refresh redraws when the graph is visible and dirty, forcing
 * the non-volatile axis layer to redraw after the X axis labels change.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Utility;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Oae.UI.DpCommon
{
    // Inside the namespace, so it wins over BriteMex.Plugin.Visibility (a member of an enclosing namespace).
    using Visibility = System.Windows.Visibility;

    /// <summary>
    /// View to display a DP Grams in graphical manner. This component is designed to be used both
    /// in the Live and Analyze scenario.
    /// </summary>
    public partial class DpSpectrumGraph : MeasureControl.MeasureControl
    {
        /// <summary>
        /// Maps between data values (Hz, dB) and canvas pixels; the axis, both curves and the four
        /// text shapes all share it, so changing its XMin/XMax moves all of them together.
        /// </summary>
        private WpfXYTransformer primaryTransformer;
        private WpfGraphLayer axislayer;
        private WpfXYAxisShape axisShape;
        private WpfGraphLayer graphLayer;
        private WpfXYScatterShape curveShape;
        private WpfXYScatterShape historicalCurveShape;
        /// <summary>
        /// Series for the current curve; InitializeDpSpectrumGraph replaces it, so points only go
        /// into it after graph_Loaded.
        /// </summary>
        private WpfDataSeries curveData;
        private WpfDataSeries historicalCurveData;
        private Ear ear;
        /// <summary>
        /// Curve colors by curve index, kept by reference from Initialize; UpdateCurveColor writes
        /// into it, so the caller's dictionary changes too.
        /// </summary>
        private Dictionary<int, SerializableColor> localColorCollection;
        private WpfGenericShape dp1Shape;
        private WpfGenericShape dp2Shape;
        private WpfGenericShape l1Shape;
        private WpfGenericShape l2Shape;
        /// <summary>
        /// Data context of borderSNR; its SNR value is what the SNR text shows.
        /// </summary>
        public SpectrumGraphProperties spectrumGraphProperties { get; set; }

        Brush lightGrayBrush = new SolidColorBrush(Color.FromRgb(190, 190, 190));
        Brush grayBrush = new SolidColorBrush(Color.FromRgb(100, 100, 100));

        /// <summary>
        /// The four generic text shapes wrap these blocks, and UpdateGraphText sets their text.
        /// </summary>
        private TextBlock dp1TextBlock = new TextBlock();
        private TextBlock dp2TextBlock = new TextBlock();
        private TextBlock l1TextBlock = new TextBlock();
        private TextBlock l2TextBlock = new TextBlock();

        /// <summary>
        /// Kept apart from axisShape so a border brush given by UpdateBorderStroke before the axis
        /// exists is used when the axis is built.
        /// </summary>
        Brush axisShapeEarBrush = Brushes.LightGray;

        /// <summary>
        /// True until graph_Loaded has built the layers; while true, drawing calls are cached and
        /// UpdateGraphText does nothing.
        /// </summary>
        bool graphFirstTime = true;
        /// <summary>
        /// Set when the X axis labels change; the axis layer is not volatile, so Refresh must do a
        /// full redraw even when asked for only the volatile layer.
        /// </summary>
        private bool nonVolatileMustBeUpdated;

        /// <summary>
        /// The point whose DP, F1 and F2 data label the axis and texts; ClearGraph sets it to null,
        /// which also stops UpdateSNR.
        /// </summary>
        DpPoint currentDpPoint;
        /// <summary>
        /// Arguments of the last DrawCurve call made before graph_Loaded; each such call overwrites
        /// it, so only the latest is replayed.
        /// </summary>
        DrawCurveArgs cachedCurveArgs;

        DpPoint currentHistoricalDpPoint;
        DrawCurveArgs cachedHistoricalCurveArgs;

        /// <summary>
        /// Curve index shown by the current series, or -1 if none has been drawn; clearing the
        /// series does not reset it.
        /// </summary>
        int currentCurveIndex = -1;

        /// <summary>
        /// Starts true so the first Refresh after loading draws; every change sets it and only
        /// Refresh clears it.
        /// </summary>
        bool dirty = true;

        /// <summary>
        /// Selects which DP sub-result UpdateSNR reads the SNR from.
        /// </summary>
        DpType presentedDp;

        /// <summary>
        /// Constructor required by framework.
        /// </summary>
        public DpSpectrumGraph()
        {
            InitializeComponent();   
         
            // Series exist from construction so ClearGraph, HistoricalDataPresent and the cached
            // calls can read them before graph_Loaded; InitializeDpSpectrumGraph swaps in new
            // styled ones.
            curveData = new WpfDataSeries();
            historicalCurveData = new WpfDataSeries();

            // Both size and visibility changes lead to Refresh, which draws only if something is
            // dirty.
            dpSpectrumGraph.IsVisibleChanged += graph_IsVisibleChanged;
            dpSpectrumGraph.SizeChanged+=graph_SizeChanged;

            spectrumGraphProperties = new SpectrumGraphProperties();
            // Binds the SNR display to the SNR property that UpdateSNR and ClearGraph set.
            borderSNR.DataContext = spectrumGraphProperties;
        }

        /// <summary>
        /// Must run before DrawCurve, which builds a CurveId from ear, and before any colored draw,
        /// which passes localColorCollection on to ColorUtility.
        /// </summary>
        public void Initialize(Ear ear, Dictionary<int, SerializableColor> localColorCollection)
        {
            this.ear = ear;
            this.localColorCollection = localColorCollection;
        }

        #region Event handlers

        private void graph_Loaded(object sender, RoutedEventArgs e)
        {
            // Builds the layers once, and only when the background canvas exists; any other Loaded
            // only marks the graph dirty.
            if (graphFirstTime && dpSpectrumGraph.BackGroundCanvas != null)
            {
                InitializeDpSpectrumGraph(dpSpectrumGraph, ear);
                graphFirstTime = false;
                // Replays calls that arrived before the layers existed; graphFirstTime is already
                // false, so they now draw for real and drop their cache.
                if (cachedCurveArgs != null)
                {
                    DrawCurve(cachedCurveArgs.FrequencySpectrum, cachedCurveArgs.dpPoint, cachedCurveArgs.curveId.CurveIx, cachedCurveArgs.presentedDp);
                }
                if (cachedHistoricalCurveArgs != null)
                {
                    // The historical id was stored in the CurveId-typed field, so it is cast back
                    // here.
                    DrawHistoricalCurve(cachedHistoricalCurveArgs.FrequencySpectrum, cachedHistoricalCurveArgs.dpPoint, (HistoricalCurveId)cachedHistoricalCurveArgs.curveId, cachedHistoricalCurveArgs.presentedDp);
                }

                Refresh();
            }
            // Set on every Loaded, so a control loaded again is redrawn by its next Refresh.
            Dirty = true;
        }

        private void graph_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Before the layers exist there is nothing to draw.
            if (!graphFirstTime)
            {
                Refresh();
            }
        }

        private void graph_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Refresh();
        }

        #endregion

        #region Graph inititalization & update

        private void InitializeDpSpectrumGraph(WpfGraph.WpfGraph graph, Ear ear)
        {
            // Primary transformer
            primaryTransformer = new WpfXYTransformer(400, 10000, -35, 85);           
            // DrawCurve later overwrites the transformer's XMin and XMax with each spectrum's
            // span, so these constructor bounds only hold until the first curve is drawn.
            graph.Transformers.Add(primaryTransformer);

            graphUnitY.Text = StringResources.strDbSpl;
            graphLabel.Text = StringResources.strSpectrum;
            graphUnitX.Text = StringResources.strHz;
           
            #region Axis layer & shape

            // Non-volatile layer on the background canvas, so a volatile-only refresh skips it
            // unless nonVolatileMustBeUpdated is set.
            axislayer = new WpfGraphLayer(graph.BackGroundCanvas, false);
            graph.Layers.Add(axislayer);

            graph.BackGroundCanvas.SnapsToDevicePixels = true;
            // The X ticks here only last until the first UpdateXAxis, which clears them and puts
            // ticks at the DP, F1 and F2 frequencies. The Y ticks every 10 dB from -30 to 80 stay,
            // with 0 dB also marked as a special tick.
            axisShape = new WpfXYAxisShape(primaryTransformer, null)
            {
                XTickValues = new List<double> { 2000.0, 4000.0, 6000.0, 8000.0 },
                XTickStroke = lightGrayBrush,
                XTickStrokeThickness = 1,

                XMinorTickStroke = lightGrayBrush,
                XMinorTickStrokeThickness = 1,
                XMinorTickStrokeDashArray = new DoubleCollection { 3.0, 2.0 },

                YAxisPrimValues = new Dictionary<double, object>
                                  {
                                      { -30.0, "-30" }, 
                                      { -20.0, "-20" },
                                      { -10.0, "-10" }, 
                                      { 0.0, "0" }, 
                                      { 10.0, "10" }, 
                                      { 20.0, "20" }, 
                                      { 30.0, "30" }, 
                                      { 40.0, "40" }, 
                                      { 50.0, "50" }, 
                                      { 60.0, "60" }, 
                                      { 70.0, "70" }, 
                                      { 80.0, "80" }
                                  },
                YTickValues = new List<double> { -30.0,-20.0, -10.0, 0.0, 10.0, 20.0, 30.0, 40.0, 50.0, 60.0,70.0, 80.0,  },
                YSpecialTickValues = new List<double> { 0.0 },
                YTickStroke = lightGrayBrush,
                YTickStrokeThickness = 1,
                YSpecialTickStroke = lightGrayBrush,
                YSpecialTickStrokeThickness = 1,

                BorderStroke = axisShapeEarBrush,
                BorderThickness = new Thickness(2),
            };
            // The plot area is inset by the axis border plus the gradient's margin on each side; a
            // 2 px border and a 10 px left margin give a left inset of 12.
            graph.AxisThickness = new Thickness(axisShape.BorderThickness.Left + gradient.Margin.Left,
                                                axisShape.BorderThickness.Top + gradient.Margin.Top,
                                                axisShape.BorderThickness.Right + gradient.Margin.Right,
                                                axisShape.BorderThickness.Bottom + gradient.Margin.Bottom);
            axislayer.Shapes.Add(axisShape);

            #endregion // Axis layer & shape

            // Graph layer, curve shape & history curve shape plus curve data & historical curve data
            graphLayer = new WpfGraphLayer(graph.CreateLayerCanvas(2), false) { Volatile = true, ClipCurve = true };
            // Both curve shapes and all four text shapes live on this one volatile layer.
            graph.Layers.Add(graphLayer);

            curveShape = new WpfXYScatterShape(primaryTransformer);
            graphLayer.Shapes.Add(curveShape);
            historicalCurveShape = new WpfXYScatterShape(primaryTransformer);
            graphLayer.Shapes.Add(historicalCurveShape);

            // Replaces the constructor's series; points put in the old one are not carried over,
            // which is why pre-load draws are cached rather than applied.
            curveData = new WpfDataSeries()
            {
                Stroke = Brushes.Purple,
                Tag = "Curve"
            };

            curveShape.GraphDataSeries.Add(curveData);

            // Gray default; DrawCurve sets the same gray again for every historical draw.
            historicalCurveData = new WpfDataSeries()
            {
                Stroke = grayBrush,
                Tag = "HistoricalCurve"
            };
            historicalCurveShape.GraphDataSeries.Add(historicalCurveData);

            // Generic shapes for displaying graph text
            dp1Shape = new WpfGenericShape(primaryTransformer, dp1TextBlock, new Point());
            dp2Shape = new WpfGenericShape(primaryTransformer, dp2TextBlock, new Point());
            l1Shape = new WpfGenericShape(primaryTransformer, l1TextBlock, new Point());
            l2Shape = new WpfGenericShape(primaryTransformer, l2TextBlock, new Point());
            // Bottom: the label's lower edge at its point, so the text stands above the point.
            dp1Shape.VerticalPositionReference = VerticalPlacements.Bottom;
            dp2Shape.VerticalPositionReference = VerticalPlacements.Bottom;
            l1Shape.VerticalPositionReference = VerticalPlacements.Bottom;
            l2Shape.VerticalPositionReference = VerticalPlacements.Bottom;

            graphLayer.Shapes.Add(dp1Shape);
            graphLayer.Shapes.Add(dp2Shape);
            graphLayer.Shapes.Add(l1Shape);
            graphLayer.Shapes.Add(l2Shape);

            // Make text not visible initially
            SetGraphTextVisibility(Visibility.Hidden);
            // Stays dirty so the Refresh in graph_Loaded draws the new layers.
            Dirty = true;
        }

				// Sets the visibility of the graph texts and the SNR display
        private void SetGraphTextVisibility(Visibility enable)
        {
            if (dp1Shape != null)
                dp1Shape.Visibility = enable;
            if (dp2Shape != null)
                dp2Shape.Visibility = enable;
            if (l1Shape != null)
                l1Shape.Visibility = enable;
            if (l2Shape != null)
                l2Shape.Visibility = enable;

						snrCanvas.Visibility = enable;
        }

        // Update the graphs xaxis, with DP1 frequency, f1, f2 and DP2 frequency
        private void UpdateXAxis(double minFrequency, double maxFrequency, DpPoint dpPoint)
        {
            axisShape.XAxisPrimValues.Clear();
            axisShape.XTickValues.Clear();

            // Add first DP frequency
            axisShape.XAxisPrimValues.Add(Math.Round(dpPoint.DpSubPoints[0].Freq, 0),
                Math.Round(dpPoint.DpSubPoints[0].Freq, 0).ToString());
            axisShape.XTickValues.Add(Math.Round(dpPoint.DpSubPoints[0].Freq, 0));

            axisShape.XAxisPrimValues.Add(Math.Round(dpPoint.F1, 0), StringResources.strF1 + ": " + Math.Round(dpPoint.F1, 0));
            axisShape.XTickValues.Add(Math.Round(dpPoint.F1, 0));

            axisShape.XAxisPrimValues.Add(Math.Round(dpPoint.F2, 0), StringResources.strF2 + ": " + Math.Round(dpPoint.F2, 0));
            axisShape.XTickValues.Add(Math.Round(dpPoint.F2, 0));


            // Add second DP frequency
            axisShape.XAxisPrimValues.Add(Math.Round(dpPoint.DpSubPoints[1].Freq, 0), Math.Round(dpPoint.DpSubPoints[1].Freq, 0).ToString());
            axisShape.XTickValues.Add(Math.Round(dpPoint.DpSubPoints[1].Freq, 0));

            // The axis layer is not volatile, so this tells the next Refresh to redraw it as well.
            nonVolatileMustBeUpdated = true;
        }

        /// <summary>
        /// Place DP, F1, F2 and DP text in the graph
        /// </summary>
        private void UpdateGraphText()
        {
            if (graphFirstTime) { return; }
            if (!HistoricalDataPresent())
            {
                // Added to the peak level in dB, so each text sits 2 dB above the highest nearby
                // point.
                int maxPixelOffset = 2;
                SetGraphTextVisibility(Visibility.Visible);
                DpPoint currentDpPoint = this.currentDpPoint;

                // Set static text
                dp1TextBlock.Text = StringResources.dp1Str + ": " + string.Format("{0:0.0} {1}", currentDpPoint.DpSubPoints[0].Dp, " " + StringResources.strDb);
                dp2TextBlock.Text = StringResources.dp2Str + ": " + string.Format("{0:0.0} {1}", currentDpPoint.DpSubPoints[1].Dp, " " + StringResources.strDb);
                // Math.Round rounds halves to even: a level of 64.5 shows as 64 and 65.5 as 66.
                l1TextBlock.Text = StringResources.l1Str + ": " + Math.Round(currentDpPoint.F1Level) + " " + StringResources.strDb;
                l2TextBlock.Text = StringResources.l2Str + ": " + Math.Round(currentDpPoint.F2Level) + " " + StringResources.strDb;

                // Update to get ActualWidth of graph texts (if not, they will appear to be of width 0)
                l1TextBlock.UpdateLayout();
                l2TextBlock.UpdateLayout();

                // Find spectrum point closest to dp text
                int freqSpan = 25;

                // The difference of Canvas2_P1 at the text width and at 0 gives the text width in
                // Hz. The search window is the DP frequency plus or minus half that width plus 25
                // Hz: with DP1 at 1000 Hz and a 150 Hz wide text, points strictly between 900 and
                // 1100 Hz are searched.
                double widthDp1 = primaryTransformer.Canvas2_P1(dp1TextBlock.ActualWidth) - primaryTransformer.Canvas2_P1(0);
                double leftDp1    = currentDpPoint.DpSubPoints[0].Freq - (widthDp1 / 2 + freqSpan);
                double rightDp1   = currentDpPoint.DpSubPoints[0].Freq + (widthDp1 / 2 + freqSpan);
                // The peak starts at 0, so a window whose points all lie below 0 dB puts the text
                // at 0 + 2 dB.
                double maxDp1   = 0;

                double widthDp2 = primaryTransformer.Canvas2_P1(dp2TextBlock.ActualWidth) - primaryTransformer.Canvas2_P1(0);
                double leftDp2  = currentDpPoint.DpSubPoints[1].Freq - (widthDp2 / 2 + freqSpan);
                double rightDp2   = currentDpPoint.DpSubPoints[1].Freq + (widthDp2 / 2 + freqSpan);
                double maxDp2   = 0;

                // Points were added in rising frequency order by DrawCurve, so the loop stops once
                // it passes the DP2 window.
                foreach (SymbolPoint p in curveData.Points)
                {
                    // Stop searching if beyond dp2
                    if (p.X > rightDp2) { break; }

                    // Update if new largest value is found inside span
                    if ((p.X > leftDp1 && p.X < rightDp1) && p.Y > maxDp1)
                    {
                        maxDp1 = p.Y;
                    }

                    if ((p.X > leftDp2 && p.X < rightDp2) && p.Y > maxDp2)
                    {
                        maxDp2 = p.Y;
                    }
                }

                // Set position of text based on max peak
                dp1Shape.Position = new Point(Math.Round(currentDpPoint.DpSubPoints[0].Freq, 0), Math.Round(maxDp1 + maxPixelOffset, 0));
                dp2Shape.Position = new Point(Math.Round(currentDpPoint.DpSubPoints[1].Freq, 0), Math.Round(maxDp2 + maxPixelOffset, 0));
                l1Shape.Position = new Point(Math.Round(currentDpPoint.F1, 0), Math.Round(currentDpPoint.F1Level + maxPixelOffset, 0));
                l2Shape.Position = new Point(Math.Round(currentDpPoint.F2, 0), Math.Round(currentDpPoint.F2Level + maxPixelOffset, 0));

                // Refreshes the SNR for the DP type currently chosen by PresentedDp.
                UpdateSNR(presentedDp);
            }
            else
            {
                SetGraphTextVisibility(Visibility.Hidden);
            }

            Dirty = true;
        }

        /// <summary>
        /// Clear graph of all data and any text related to the data. 
        /// </summary>
        public void ClearGraph()
        {
            if (curveData != null && curveData.Points.Count > 0)
            {
                curveData.Points.Clear();
            }
            currentDpPoint = null;
            SetGraphTextVisibility(Visibility.Hidden);

            spectrumGraphProperties.SNR = string.Empty;

            if (axisShape != null)
            {
                axisShape.XAxisPrimValues.Clear();               
            }

            Dirty = true;
        }
       
        /// <summary>
        /// Empties the historical series; with it gone HistoricalDataPresent is false, so the
        /// current curve's texts and SNR show again if a current point exists.
        /// </summary>
        public void ClearGraphHistorical()
        {
            if (historicalCurveData != null && historicalCurveData.Points.Count > 0)
            {
                historicalCurveData.Points.Clear();
            }
            currentHistoricalDpPoint = null;

            if (currentDpPoint != null)	{ UpdateGraphText(); }

            Dirty = true;
        }

        /// <summary>
        /// If the currently displayed curve is unchecked (not visible), the DP-gram is removed
        /// from the graph, so that it is forced to be redrawn when the curve is checked.
        /// </summary>
        /// <param name="curveVisibility">Visibilities for all displayed curves.</param>
        public void SetCurvesAndOverlaysVisibility(bool[] curveVisibility)
        {
            if (currentCurveIndex != -1 && !curveVisibility[currentCurveIndex])
            {
                ClearGraph();                
            }
        }

        /// <summary>
        /// Before graph_Loaded the call is only cached (currentDpPoint is set either way) and drawn
        /// once the layers exist; afterwards it draws into the current series at once and drops any
        /// cache. curveIx picks the stroke color.
        /// </summary>
        public void DrawCurve(FrequencySpectrum frequencySpectrum, DpPoint dpPoint, int curveIx, DpType presentedDp)
        {
            currentDpPoint = dpPoint;

            if (graphFirstTime)
            {
                cachedCurveArgs = new DrawCurveArgs();
                cachedCurveArgs.FrequencySpectrum = frequencySpectrum;
                cachedCurveArgs.dpPoint = dpPoint;
                // graph_Loaded reads curveIx back from this id.
                cachedCurveArgs.curveId = new CurveId(OaeDataType.DPGram, ear, curveIx);
                cachedCurveArgs.curveData = curveData;
                cachedCurveArgs.presentedDp = presentedDp;
            }
            else
            {
                DrawCurve(frequencySpectrum, dpPoint, curveIx, curveData, presentedDp);
                cachedCurveArgs = null;
            }
        }

        /// <summary>
        /// Same caching as DrawCurve; when drawn, curve index -1 gives the gray stroke and leaves
        /// currentCurveIndex alone.
        /// </summary>
        public void DrawHistoricalCurve(FrequencySpectrum frequencySpectrum, DpPoint dpPoint, HistoricalCurveId curveIx, DpType presentedDp)
        {
            currentHistoricalDpPoint = dpPoint;

            if (graphFirstTime)
            {
                cachedHistoricalCurveArgs = new DrawCurveArgs();
                cachedHistoricalCurveArgs.FrequencySpectrum = frequencySpectrum;
                cachedHistoricalCurveArgs.dpPoint = dpPoint;
                cachedHistoricalCurveArgs.curveId = curveIx;
                cachedHistoricalCurveArgs.curveData = curveData;
                cachedHistoricalCurveArgs.presentedDp = presentedDp;
            }
            else
            {
                DrawCurve(frequencySpectrum, dpPoint, -1, historicalCurveData, presentedDp);
                cachedHistoricalCurveArgs = null;
            }
        }

        /// <summary>
        /// True only for a visible, non-empty historical series; this is what hides the current
        /// curve's texts and SNR.
        /// </summary>
        private bool HistoricalDataPresent()
        {
            // If graph contains historical data
            if (historicalCurveData != null && historicalCurveData.Visible && historicalCurveData.Points.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fills the given series from the spectrum and resets the X range and axis labels from it;
        /// current and historical draws both pass through here, so whichever is drawn last sets the
        /// X axis.
        /// </summary>
        private void DrawCurve(FrequencySpectrum frequencySpectrum, DpPoint dpPoint, int curveIx, WpfDataSeries curveData, DpType presentedDp)
        {
            // A null or empty spectrum clears the series being drawn. For the current curve, its
            // text is cleared as well.
            if (frequencySpectrum != null && frequencySpectrum.NoOfBins > 0)
            {
                // Set curve stroke
                if (curveIx != -1)
                {
                    // A real curve index takes its color from localColorCollection; -1 is used for
                    // the historical curve and gets gray.
                    curveData.Stroke = ColorUtility.GetBrushFromCurveColors(curveIx, localColorCollection, 1);
                }
                else
                {
                    curveData.Stroke = grayBrush;
                }

                #region Add points to WpfDataSeries

                // Create points by moving along all frequencies in freq span, adding the corresponding 
                // amplitude to points collection. 
                List<Point> points = new List<Point>();
                // Bin i lies at StartFrequency + i × Resolution. With start 500 Hz, resolution 10
                // Hz and 3 bins the points are at 500, 510 and 520 Hz, and currentFrequency ends
                // at 530.
                double currentFrequency = frequencySpectrum.StartFrequency;
                for (int i = 0; i < frequencySpectrum.NoOfBins; i++)
                {
                    double amplitude = frequencySpectrum.Amplitudes[i];
                    Point point = new Point(currentFrequency, amplitude);
                    points.Add(point);
                    currentFrequency += frequencySpectrum.Resolution;
                }

                if (points.Count > 0)
                {
                    // Clear curve data, then add points to curve data
                    if (curveData.Points.Count > 0)
                    {
                        curveData.Points.Clear();
                    }

                    curveData.Points.AddRange(points);

                    // XMax becomes one resolution step past the last bin (530 Hz in the example
                    // above).
                    primaryTransformer.XMin = frequencySpectrum.StartFrequency;
                    primaryTransformer.XMax = currentFrequency;

                    UpdateXAxis(frequencySpectrum.StartFrequency, currentFrequency, dpPoint);
                    // Must follow the new points and X range, since the text search reads
                    // curveData.Points and converts text widths through the transformer.
                    UpdateGraphText();

                    #endregion
                    curveData.Visible = true;
                    Dirty = true;
                    // Only the current series records its index; a historical draw passes -1 and
                    // must not overwrite it.
                    if (curveData == this.curveData)
                    {
                        currentCurveIndex = curveIx;
                    }
                }
            }
            else
            {
                // No frequency spectrum available => Clear the graph.
                if (curveData == this.curveData)
                {
                    // A null or zero-bin spectrum empties whichever series was being drawn.
                    ClearGraph();
                }
                else
                {
                    ClearGraphHistorical();
                }
            }
        }

        /// <summary>
        /// Does nothing while historical data is visible or no current point exists. currentDpPoint
        /// is indexed by DP type, and the SNR is shown with one decimal, so 6.27 shows as 6.3.
        /// </summary>
        public void UpdateSNR(DpType presentedDp)
        {
            if (!HistoricalDataPresent() && currentDpPoint != null)
            {
                spectrumGraphProperties.SNR = string.Format("{0:0.0}", currentDpPoint[presentedDp].Snr);
                // Makes the bound TextBlock read the new SNR now.
                SnrTextBlock.GetBindingExpression(TextBlock.TextProperty).UpdateTarget();
            }
        }

        #endregion

        #region Trait setters & getters

        public void UpdateBorderStroke(Brush brush)
        {
            // Stored even before the axis exists, so InitializeDpSpectrumGraph builds the border
            // with it.
            axisShapeEarBrush = brush;
            if (axisShape != null)
            {
                axisShape.BorderStroke = brush;
                Dirty = true;
            }
        }

        /// <summary>
        /// Updates the color of the curve specified by the curveId.
        /// It does not necessarily mean the curve is currently shown.
        /// </summary>
        /// <param name="curveId">Curve index.</param>
        /// <param name="color">New color.</param>
        public void UpdateCurveColor(int curveId, SerializableColor color)
        {
            // The color is always stored in the collection DrawCurve passes to ColorUtility; only
            // the currently shown curve is restyled now.
            localColorCollection[curveId] = color;
            // Color.FromRgb gives an opaque color, so the old stroke's opacity is copied onto the
            // new brush to keep the curve's transparency.
            Brush brush = new SolidColorBrush(Color.FromRgb(color.R, color.G, color.B));
            if (curveId == currentCurveIndex)
            {
                brush.Opacity = curveData.Stroke.Opacity;
                curveData.Stroke = brush;
                curveData.SymbolBrush = brush;
                Dirty = true;
            }
        }

        public void ResetZoom()
        {
            if (dpSpectrumGraph != null)
            {
                // Dirty is set first so Refresh draws the reset view.
                dpSpectrumGraph.ResetZoom();
                Dirty = true;
                Refresh();
            }
        }

        /// <summary>
        /// Draws only when visible and dirty; a hidden graph stays dirty and is drawn by the
        /// Refresh that IsVisibleChanged triggers. onlyVolatile is ignored once the X axis has
        /// changed: Refresh(true) after UpdateXAxis still redraws everything.
        /// </summary>
        public void Refresh(bool onlyVolatile = false)
        {
            if (dpSpectrumGraph.IsVisible && Dirty)
            {
                ((TraceBase)OdsTrace.Instance).WriteVerbose(string.Format("{0} refreshing graph...", this.ToString()));

                // Dirty flag is checked before actual refresh call as only the graph with changed content should be refreshed.
                dpSpectrumGraph.Refresh(onlyVolatile && !nonVolatileMustBeUpdated);
                Dirty = false;
                nonVolatileMustBeUpdated = false;
            }
        }

        private bool Dirty
        {
            get { return dirty; }
            set { dirty = value; }
        }

        /// <summary>
        /// Setting the same value does nothing; a new value refreshes the SNR text at once, and
        /// UpdateGraphText also reads it.
        /// </summary>
        public DpType PresentedDp
        {
            get { return this.presentedDp; }
            set
            {
                if (value != presentedDp)
                {
                    presentedDp = value;
                    UpdateSNR(presentedDp);
                }
            }
        }

        public bool Zoomable
        {
            get { return dpSpectrumGraph.Zoomable; }
            set { dpSpectrumGraph.Zoomable = value; }
        }
        #endregion Trait setters & getters
    }

    public static class ExtensionMethods
    {
        //Called like:  int roundedUp = someDoubleValue.RoundUpNearestTenth();
        public static int RoundUpNearestTenth(this double i)
        {
            // Divides by 10, rounds up, then multiplies: 23.4 gives 30, -23.4 gives -20, and 30
            // stays 30.
            return (int)Math.Ceiling(i / 10) * 10;
        }

        //Called like:  int roundedDown = someDoubleValue.RoundDownNearestTenth();
        public static int RoundDownNearestTenth(this double i)
        {
            // Rounds down the same way: 23.4 gives 20 and -23.4 gives -30.
            return (int)Math.Floor(i / 10) * 10;
        }
    }
		
	  /// <summary>
    /// Specializes DependencyObject class for SpectrumGraph, so that the
    /// SNR can be displayed as binded instead of simple text. Display purposes.
    /// </summary>
    public class SpectrumGraphProperties : DependencyObject
    {
        public SpectrumGraphProperties()
        {
        }

        public SpectrumGraphProperties(string snr)
        {
            SNR = snr;
        }

        /// <summary>
        /// Backed by SNRProperty, so a binding to SNR sees changes; it is null until first set, and
        /// ClearGraph sets it to an empty string.
        /// </summary>
        public string SNR
        {
            get { return (string)GetValue(SNRProperty); }
            set { SetValue(SNRProperty, value); }
        }

        public static readonly DependencyProperty SNRProperty = 
          DependencyProperty.Register("SNR", typeof(string), typeof(SpectrumGraphProperties), new UIPropertyMetadata(null));
    }

     #region Local structures
        /// <summary>
        /// Holds one cached drawing call until graph_Loaded replays it; the replay reads
        /// curveId.CurveIx, or casts the id back for a historical call, and does not use curveData.
        /// </summary>
        class DrawCurveArgs
        {
            public FrequencySpectrum FrequencySpectrum { get; set; }
            public DpPoint dpPoint { get; set; }
            public CurveId curveId { get; set; }
            public WpfDataSeries curveData { get; set; }
            public DpType presentedDp { get; set; }
        }
        #endregion Local structures

}
