/*
 * An abstract WPF control that plots meatal response curves on a graph built from three layers. A
 * static layer holds the normative area, the historical curves and six initial curves. A volatile
 * live layer holds six end-live curves, and an axis layer sits on the graph's background canvas.
 * Callers set the ear and colors through Initialize, then push data through UpdateGraph,
 * UpdateGraphHistorical and the subclass's DrawCurve. Each change sets Dirty, and Refresh redraws
 * only when the graph is visible and dirty; selections made before the graph loads are stored and
 * replayed once it does.
 */
namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    using BriteMex.Plugin.Oae.Common.Types;
    using BriteMex.Utility;
    using BriteMex.WpfGraph;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media;
    using GraphPoint = BriteMex.WpfGraph.SymbolPoint;

    public abstract partial class MeatalResponseBaseGraph : MeasureControl.MeasureControl
    {
        protected Brush lightGrayBrush = new SolidColorBrush(Color.FromRgb((byte) 190, (byte) 190, (byte) 190));
        protected Brush grayBrush = new SolidColorBrush(Color.FromRgb(100, 100, 100));

        /// <summary>
        /// Backs the correlation label text that UpdatePresentedCorrelation builds; the correlation
        /// border's DataContext is this control.
        /// </summary>
        public static readonly DependencyProperty CorrelationProperty = DependencyProperty.Register("Correlation", typeof (string), typeof(MeatalResponseBaseGraph));

        /// <summary>
        /// Array with correlation for all six curves.
        /// </summary>
        protected double[] correlation = new double[6];
        /// <summary>
        /// Filled by UpdateGraphHistorical with one value per historical response: the correlation
        /// between its start and end-live frequency spectra.
        /// </summary>
        protected Dictionary<HistoricalCurveId, double> correlationHistorical = new Dictionary<HistoricalCurveId, double>();
        protected WpfXYTransformer primaryTransformer;
        protected WpfXYAxisShape axisShape;
        protected Canvas staticLayerCanvas;
        protected Canvas liveLayerCanvas;
        /// <summary>
        /// The live layer canvas is created with a larger z-order value than the static one.
        /// </summary>
        protected const int liveLayerZOrder = 2;
        protected const int staticLayerZOrder = 1;
        protected WpfGraphLayer staticLayer;
        protected WpfGraphLayer liveLayer;
        protected WpfGraphLayer axislayer;
        protected WpfPolygonShape initialCurveShape;
        /// <summary>
        /// Keys 0 to 5, one series per curve; the key is the curve index used by
        /// SetCurveVisibility, SetSelectedCurveAndPoint and ClearGraph.
        /// </summary>
        protected Dictionary<int, WpfDataSeries> initialCurveData;
        protected WpfPolygonShape endLiveCurveShape;
        protected Dictionary<int, WpfDataSeries> endLiveCurveData;
        protected WpfPolygonShape historicalCurveShape;
        /// <summary>
        /// Keyed by consecutive indexes from 0 assigned in UpdateGraphHistorical; each series' Tag
        /// holds its HistoricalCurveId.
        /// </summary>
        protected Dictionary<int, WpfDataSeries> historicalCurveData;
        protected Dictionary<int, SerializableColor> localColorCollection;
        protected Ear ear;

        protected WpfGraphLayer normativeAreaFreqLayer;
        protected WpfPolygonShape normativeAreaShape;
        protected WpfDataSeries normativeAreaData;

        private HistoricalCurveId selectedHistoricalCurve;
        /// <summary>
        /// Stays true until graph_Loaded has built the layers; while true, selection requests are
        /// only stored.
        /// </summary>
        private bool graphNotLoaded = true;
        /// <summary>
        /// -1 means no curve is selected.
        /// </summary>
        private int selectedCurve = -1;
        private double normalCurveStrokeThickness = 1;
        /// <summary>
        /// Pending selection requested before load; only the latest request is kept and it is
        /// replayed in graph_Loaded.
        /// </summary>
        private Tuple<int, bool> curveSelection;
        private Tuple<HistoricalCurveId, bool> historicalCurveSelection;
        private bool dirty = true;
        protected Brush axisShapeEarBrush = Brushes.LightGray;

        /// <summary>
        /// Creates the six initial and six end-live series up front so later calls can index them
        /// by curve id before the layers exist.
        /// </summary>
        public MeatalResponseBaseGraph()
        {
            this.InitializeComponent();

            this.endLiveCurveData = new Dictionary<int, WpfDataSeries>();
            this.historicalCurveData = new Dictionary<int, WpfDataSeries>();

            this.normativeAreaData = new WpfDataSeries();
            this.normativeAreaData = new WpfDataSeries();

            this.initialCurveData = new Dictionary<int, WpfDataSeries>();
            for (var i = 0; i < 6; i++)
            {
                this.initialCurveData[i] = new WpfDataSeries
                {
                    Stroke = ColorUtility.GetBrushFromCurveColors(i, this.localColorCollection, 1d),
                    Tag = string.Format("InitialCurve [{0}]", i),
                };

                this.initialCurveData[i].Visible = true;
            }

            this.endLiveCurveData = new Dictionary<int, WpfDataSeries>();
            for (var i = 0; i < 6; i++)
            {
                this.endLiveCurveData[i] = new WpfDataSeries
                {
                    Stroke = ColorUtility.GetBrushFromCurveColors(i, this.localColorCollection, 1d),
                    Tag = string.Format("EndLiveCurve [{0}]", i),
                };
                this.endLiveCurveData[i].Visible = true;
            }

            this.Dirty = true;

            // Lets a change made while hidden be drawn when the control becomes visible.
            this.meatalResponseGraph.IsVisibleChanged += this.graph_IsVisibleChanged;

            this.correlationBorder.DataContext = this;
        }

        public string Correlation
        {
            get
            {
                return (string) this.GetValue(MeatalResponseBaseGraph.CorrelationProperty);
            }
            set
            {
                this.SetValue(MeatalResponseBaseGraph.CorrelationProperty, value);
            }
        }

        public bool CorrelationVisible
        {
            get
            {
                return this.correlationBorder.Visibility == Visibility.Visible;
            }
            set
            {
                this.correlationBorder.Visibility = value ? Visibility.Visible : Visibility.Hidden;
            }
        }

        /// <summary>
        /// Stores the ear and the color map; the map is passed to DrawCurve by UpdateGraph and
        /// UpdateGraphHistorical, and existing strokes are not recolored here.
        /// </summary>
        public void Initialize(Ear ear, Dictionary<int, SerializableColor> localColorCollection)
        {
            this.ear = ear;
            this.localColorCollection = localColorCollection;
        }

        /// <summary>
        /// Resets zoom, then runs InitializeGraph again, which creates new layer canvases and adds
        /// new layers to the graph.
        /// </summary>
        public void PrepareForPrinting()
        {
            this.ResetZoom();
            this.InitializeGraph(this.meatalResponseGraph);
        }

        /// <summary>
        /// Builds the layers once, when the background canvas exists, then replays stored
        /// selections (current curve first, then historical) and refreshes. Dirty is set afterwards
        /// in every case, so the next Refresh redraws.
        /// </summary>
        private void graph_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.graphNotLoaded && this.meatalResponseGraph.BackGroundCanvas != null)
            {
                this.InitializeGraph(this.meatalResponseGraph);
                this.graphNotLoaded = false;
                if (this.curveSelection != null)
                {
                    this.SetSelectedCurveAndPoint(this.curveSelection.Item1, this.curveSelection.Item2);
                    this.curveSelection = null;
                }

                if (this.historicalCurveSelection != null)
                {
                    this.SetSelectedHistoricalCurveAndPoint(this.historicalCurveSelection.Item1, this.historicalCurveSelection.Item2);
                    this.historicalCurveSelection = null;
                }

                this.Refresh();
            }

            this.Dirty = true;
        }

        private void graph_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (graphNotLoaded == false)
            {
                this.Refresh();
            }
        }

        /// <summary>
        /// Creates canvases, then layers, then shapes, and adds the six initial and six end-live
        /// series in index order. The normative area points come from the subclass, and all shapes
        /// use primaryTransformer as it stands when this runs.
        /// </summary>
        protected virtual void InitializeGraph(WpfGraph graph)
        {
            // Create Canvases for the layers
            this.staticLayerCanvas = graph.CreateLayerCanvas(MeatalResponseBaseGraph.staticLayerZOrder);
            this.staticLayerCanvas.Tag = "StaticLayerCanvas";

            this.liveLayerCanvas = graph.CreateLayerCanvas(MeatalResponseBaseGraph.liveLayerZOrder);
            this.liveLayerCanvas.Tag = "LiveLayerCanvas";

            this.staticLayer = new WpfGraphLayer(this.staticLayerCanvas)
            {Volatile = false, ClipCurve = true};
            this.staticLayer.Tag = "StaticLayer";
            graph.Layers.Add(this.staticLayer);

            this.liveLayer = new WpfGraphLayer(this.liveLayerCanvas)
            {Volatile = true, ClipCurve = true};
            this.liveLayer.Tag = "LiveLayer";
            graph.Layers.Add(this.liveLayer);


            // The axis layer draws on the graph's background canvas rather than on a new layer
            // canvas.
            this.axislayer = new WpfGraphLayer(graph.BackGroundCanvas) {Volatile = false};
            this.axislayer.Tag = "AxisLayer";
            graph.Layers.Add(this.axislayer);

            // Normative area
            this.normativeAreaShape = new WpfPolygonShape(this.primaryTransformer);
            this.normativeAreaShape.Tag = "NormativeAreaTimeShape";
            this.staticLayer.Shapes.Add(this.normativeAreaShape);

            this.historicalCurveShape = new WpfPolygonShape(this.primaryTransformer);
            this.historicalCurveShape.Tag = "HistoricalCurveShape";
            this.staticLayer.Shapes.Add(this.historicalCurveShape);

            this.initialCurveShape = new WpfPolygonShape(this.primaryTransformer) { Tag = "InitialCurveShape" };
            this.staticLayer.Shapes.Add(this.initialCurveShape);

            this.endLiveCurveShape = new WpfPolygonShape(this.primaryTransformer) { Tag = "EndLiveCurveShape" };
            this.liveLayer.Shapes.Add(this.endLiveCurveShape);

            for (var i = 0; i < 6; i++)
            {
                this.initialCurveShape.GraphDataSeries.Add(this.initialCurveData[i]);
                this.endLiveCurveShape.GraphDataSeries.Add(this.endLiveCurveData[i]);
            }

            // Replaces the series created in the constructor with a filled one; alpha 127 out of
            // 255 makes both stroke and fill about half transparent.
            this.normativeAreaData = new WpfDataSeriesFill()
            {
                Stroke = new SolidColorBrush(Color.FromArgb(127, 190, 190, 190)) ,
                FillBrush = new SolidColorBrush(Color.FromArgb(127, 190, 190, 190)),
                Tag = "Normative Area Overlay"
            };

            this.normativeAreaData.StrokeDashArray = new DoubleCollection() { 3, 5 };
            this.normativeAreaData.StrokeThickness = 1;
            var normdataArea = this.ConvertNormAreaPointsToWindowsPoints();

            this.normativeAreaShape.GraphDataSeries.Add(this.normativeAreaData);
            this.UpdateNormArea(normdataArea);
        }

        /// <summary>
        /// Replaces the normative area points; null leaves the area empty. Visible is read from
        /// NormAreaVisibility at the time of the call, so a later change to that property shows
        /// only after the next call.
        /// </summary>
        public void UpdateNormArea(Point[] normdataArea)
        {
            this.normativeAreaData.Points.Clear();
            if (normdataArea != null)
            {
                this.normativeAreaData.Points.AddRange(normdataArea);
            }
            this.normativeAreaData.Visible = this.NormAreaVisibility;
            this.Dirty = true;
        }

        protected abstract Point[] ConvertNormAreaPointsToWindowsPoints();
        /// <summary>
        /// Does nothing until InitializeGraph has created the shape. It rebuilds all historical
        /// series and correlations. Null responses are skipped without using an index, so entries
        /// A, null, B get indexes 0 and 1.
        /// </summary>
        public void UpdateGraphHistorical(Dictionary<HistoricalCurveId, MeatalResponse> meatalResponse)
        {
            if (this.historicalCurveShape != null && this.historicalCurveData != null)
            {
                this.historicalCurveData.Clear();
                this.historicalCurveShape.GraphDataSeries.Clear();
                this.correlationHistorical.Clear();

                // With no responses the historical selection is dropped and the label is rebuilt
                // without the historical part.
                if (meatalResponse.Count == 0)
                {
                    this.selectedHistoricalCurve = null;
                    this.UpdatePresentedCorrelation(false);
                }

                int index = 0;
                foreach (KeyValuePair<HistoricalCurveId, MeatalResponse> pair in meatalResponse)
                {
                    if (pair.Value != null)
                    {
                        this.historicalCurveData[index] = new WpfDataSeries() { Stroke = this.grayBrush, Tag = pair.Key };
                        this.historicalCurveData[index].Visible = true;

                        // The correlation runs over the common length: spectra of 100 and 80
                        // values give the range 0 to 79.
                        this.correlationHistorical.Add(pair.Key, MathUtil.GetCorrelation(
                            pair.Value.FrequencySpectrum, 
                            pair.Value.FrequencySpectrumEndLive,
                            0, 
                            Math.Min(pair.Value.FrequencySpectrum.Length, pair.Value.FrequencySpectrumEndLive.Length) - 1));

                        // The base version only sets the stroke; subclasses may override it to add
                        // points.
                        this.DrawHistoricalCurve(index, pair.Value, this.localColorCollection);
                        index++;
                    }
                }
                this.historicalCurveShape.GraphDataSeries.AddRange(this.historicalCurveData.Values);
                this.Dirty = true;
            }
        }

        /// <summary>
        /// Draws a stored (non-live) curve using the color map given to Initialize.
        /// </summary>
        public void UpdateGraph(int curveId, MeatalResponse meatalResponseCurve)
        {
            this.DrawCurve(curveId, meatalResponseCurve, false, this.localColorCollection);
        }

        public void ResetZoom()
        {
            if (this.meatalResponseGraph != null)
            {
                this.meatalResponseGraph.ResetZoom();
                this.Dirty = true;
                this.Refresh();
            }
        }

        public abstract void DrawCurve(int curveId, MeatalResponse meatalResponse, bool liveCurve, Dictionary<int, SerializableColor> colorCollection = null, double[] timeSpectrum = null);

        /// <summary>
        /// A given map also replaces the stored one, and curveId must be a key in it. Components
        /// are cast to byte. Without a map the stroke is black.
        /// </summary>
        protected void SetCurveColor(WpfDataSeries curve, int curveId, Dictionary<int, SerializableColor> colorCollection = null)
        {
            if (colorCollection != null)
            {
                this.localColorCollection = colorCollection;
                curve.Stroke = new SolidColorBrush(Color.FromRgb((byte)colorCollection[curveId].R, (byte)colorCollection[curveId].G, (byte)colorCollection[curveId].B));
            }
            else
            {
                curve.Stroke = Brushes.Black;
            }

        }

        public virtual void DrawHistoricalCurve(int curveId, MeatalResponse meatalResponse, Dictionary<int, SerializableColor> colorCollection = null)
        {
            if (colorCollection != null)
            {
                this.historicalCurveData[curveId].Stroke = this.grayBrush;
            }
            else
            {
                this.historicalCurveData[curveId].Stroke = Brushes.Black;
            }
        }

        /// <summary>
        /// curveVisibility may hold at most six entries, since each index is looked up in the
        /// six-entry dictionaries; both series of a curve get the same visibility.
        /// </summary>
        public virtual void SetCurveVisibility(bool[] curveVisibility)
        {
            for (var i = 0; i < curveVisibility.Length; i++)
            {
                this.endLiveCurveData[i].Visible = curveVisibility[i];
                this.initialCurveData[i].Visible = curveVisibility[i];
                // Dirty is set even while hidden, so the change is drawn once the control is shown.
                this.Dirty = true;
            }
        }

        /// <summary>
        /// Before load the request is stored for graph_Loaded. Passing -1 or the already selected
        /// index changes nothing. Otherwise every thickness is reset and the selected curve's
        /// series are doubled (1 becomes 2) and may be brought to the front.
        /// </summary>
        public void SetSelectedCurveAndPoint(int selectedCurveIndex, bool setCurveInForeground = true)
        {
            if (this.graphNotLoaded)
            {
                this.curveSelection = Tuple.Create(selectedCurveIndex, setCurveInForeground);
                return;
            }

            if (selectedCurveIndex != -1 && this.selectedCurve != selectedCurveIndex)
            {
                this.selectedCurve = selectedCurveIndex;

                for (var i = 0; i < endLiveCurveData.Count; i++)
                {
                    this.initialCurveData[i].StrokeThickness = this.normalCurveStrokeThickness;
                    this.endLiveCurveData[i].StrokeThickness = this.normalCurveStrokeThickness;
                }

                if (this.selectedCurve != -1)
                {
                    this.initialCurveData[selectedCurve].StrokeThickness = this.normalCurveStrokeThickness * 2.0;
                    this.endLiveCurveData[this.selectedCurve].StrokeThickness = this.normalCurveStrokeThickness * 2.0;
                    this.UpdatePresentedCorrelation(false);
                }

                if (setCurveInForeground)
                {
                    this.initialCurveShape.SetForeground(this.selectedCurve);
                    this.endLiveCurveShape.SetForeground(this.selectedCurve);
                }

                this.Dirty = true;
            }
        }

        /// <summary>
        /// Builds "label: current / historical". Each value uses "{0,4:0.00}", so 0.8765 shows as
        /// "0.88". A NaN current value is left out, and clear leaves only the label.
        /// </summary>
        protected void UpdatePresentedCorrelation(bool clear = false)
        {
            System.Text.StringBuilder corr = new System.Text.StringBuilder(StringResources.strCorrelation + ": ");

            if (clear)
            {
                this.Correlation = corr.ToString();
                return;
            }


            if (this.selectedCurve != -1 && !Double.IsNaN(this.correlation[this.selectedCurve]))
            {
                corr = corr.AppendFormat("{0,4:0.00}", this.correlation[this.selectedCurve]);
            }


            // The historical value follows after " / " and is looked up by the selected id; it is
            // left out when correlationHistorical has no entry for that id.
            if (selectedHistoricalCurve != null && this.correlationHistorical.ContainsKey(this.selectedHistoricalCurve))
            {
                corr = corr.Append(" / ");
                corr = corr.AppendFormat("{0,4:0.00}", this.correlationHistorical[this.selectedHistoricalCurve]);
            }

            this.Correlation = corr.ToString();
        }

        /// <summary>
        /// Before load the request is stored. It is ignored when there is no historical data or the
        /// id is null. Series are matched by reference, because Tag is compared as object, so the
        /// id must be the same instance given to UpdateGraphHistorical.
        /// </summary>
        public void SetSelectedHistoricalCurveAndPoint(HistoricalCurveId selectedCurveId, bool setCurveInForeground = true)
        {
            if (this.graphNotLoaded)
            {
                this.historicalCurveSelection = Tuple.Create(selectedCurveId, setCurveInForeground);
                return;
            }

            if (this.historicalCurveData.Count == 0)
                return;

            if (selectedCurveId != null)
            {
                this.selectedHistoricalCurve = selectedCurveId;

                for (var i = 0; i < this.historicalCurveData.Count; i++)
                {
                    if (this.historicalCurveData[i].Tag == (object)this.selectedHistoricalCurve)
                    {
                        this.historicalCurveData[i].ShowSymbolPoints = true;
                        if (setCurveInForeground)
                        {
                            this.historicalCurveData[i].StrokeThickness = this.normalCurveStrokeThickness * 2.0;
                            this.historicalCurveShape.SetForeground(i);
                            // The correlation label is updated only when the curve is brought to
                            // the front.
                            this.UpdatePresentedCorrelation(false);
                        }

                    }
                    else
                    {
                        this.historicalCurveData[i].StrokeThickness = this.normalCurveStrokeThickness;
                    }
                }
                this.Dirty = true;
            }
        }

        /// <summary>
        /// Clears only the initial and end-live points; historical curves and the normative area
        /// stay, and the label is reduced to its prefix.
        /// </summary>
        public virtual void ClearGraph()
        {
            for (var i = 0; i < this.endLiveCurveData.Count; i++)
            {
                this.endLiveCurveData[i].Points.Clear();
            }
            for (var i = 0; i < this.initialCurveData.Count; i++)
            {
                this.initialCurveData[i].Points.Clear();
            }
            this.UpdatePresentedCorrelation(true);
            this.Dirty = true;
        }

        /// <summary>
        /// The brush is kept even when no axis shape exists yet; only an existing shape is updated
        /// and marked dirty.
        /// </summary>
        public void UpdateBorderStroke(Brush brush)
        {
            this.axisShapeEarBrush = brush;
            if (this.axisShape != null)
            {
                this.axisShape.BorderStroke = brush;
                this.Dirty = true;
            }
        }

        /// <summary>
        /// Recolors only the end-live series of that curve, stroke and symbols alike, keeping the
        /// previous stroke opacity.
        /// </summary>
        public virtual void UpdateCurveColor(int curveId, SerializableColor color)
        {
            var brush = new SolidColorBrush(Color.FromRgb((byte)color.R, (byte)color.G, (byte)color.B));
            brush.Opacity = this.endLiveCurveData[curveId].Stroke.Opacity;
            this.endLiveCurveData[curveId].Stroke = brush;
            this.endLiveCurveData[curveId].SymbolBrush = brush;
            this.Dirty = true;
        }

        /// <summary>
        /// Does nothing while hidden or clean. onlyVolatile is passed to the graph's Refresh, and
        /// Dirty is cleared after either kind of refresh.
        /// </summary>
        public void Refresh(bool onlyVolatile = false)
        {
            if (this.meatalResponseGraph.IsVisible && this.Dirty)
            {
                this.meatalResponseGraph.Refresh(onlyVolatile);
                this.Dirty = false;
            }
        }

        /// <summary>
        /// Redraws regardless of visibility or Dirty and leaves the flag as it is.
        /// </summary>
        public void RefreshForPrinting()
        {
            this.meatalResponseGraph.Refresh();
        }

        internal bool Dirty
        {
            get
            {
                return dirty;
            }

            set
            {
                this.dirty = value;
            }
        }

        /// <summary>
        /// Read only by UpdateNormArea.
        /// </summary>
        public bool NormAreaVisibility { get; set; }
    }

    /// <summary>
    /// Converts NaN and undefined level values to an empty string.
    /// </summary>
    public class StringEmptyUndifinedConverter : IValueConverter
    {
        /// <summary>
        /// Returns an empty string for NaN or -32767 doubles, NaN floats, -32767 ints and enums
        /// whose value is -32767. Other numbers pass through unchanged, so 3.5 stays 3.5. Null and
        /// any other type, such as a string, give an empty string.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is double)
            {
                double dvalue = (double)value;
                if (Double.IsNaN(dvalue) || dvalue == -32767d)
                {
                    return string.Empty;
                }
                else
                {
                    return value;
                }
            }
            else if (value is float)
            {
                float fvalue = (float)value;
                if (Single.IsNaN(fvalue))
                {
                    return string.Empty;
                }
                else
                {
                    return value;
                }
            }
            else if (value is int)
            {
                int ivalue = (int)value;
                if (ivalue == -32767)
                {
                    return string.Empty;
                }
                else
                {
                    return value;    
                }
            }
            else if (value != null && value.GetType().IsEnum)
            {
                int ivalue = (int)value;
                if (-32767 == ivalue)
                {
                    return string.Empty;
                }
                return value;
            }
            else
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// The converter works one way only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
