/*
 * Draws spectral response curves for six curve slots, indexed 0 to 5, and marks each curve's
 * detected peaks with symbols on a separate graph layer placed above the base curves. When a curve
 * is drawn, its peaks come from one of two places: they are computed from the signal and noise
 * spectra using the selection criterion, or they are copied from peaks already stored with the
 * data. The peaks are kept per curve in observable collections and then turned into symbol points.
 * Only one curve's peak symbols are shown at a time. Initialize must run first, because it creates
 * the per-curve symbol series that the other methods index.
 */
namespace BriteMex.Plugin.Oae.UI.Se
{
    #region Using Directives

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;

    using BriteMex.Plugin.Oae.Common.Types;
    using BriteMex.Plugin.Oae.UI.UiCommon;
    using BriteMex.Plugin.Oae.UI.TeSeCommon;

    using BriteMex.Utility;
    using BriteMex.WpfGraph;

    using System;
    using System.Collections.Generic;
    using System.Windows.Media.Animation;
    using BriteMex.GuiTools;
    using System.Collections.ObjectModel;
    #endregion Using Directives

    #region class SeSpectralResponseGraph

    public partial class SeSpectralResponseGraph : TeSeSpectralResponseGraphBase<WpfMultiPolygonShapeGravitated>
    {
        #region Fields

        protected WpfGraphLayer peakLayer;
        protected Canvas peakLayerCanvas;
        protected const int peakLayerZOrder = 5;
        protected WpfXYScatterShape peakShape;
        /// <summary>
        /// One symbol series per curve slot, keyed 0 to 5; it stays null until Initialize has run.
        /// </summary>
        protected Dictionary<int, WpfDataSeries> peakData;
        protected const double symbolSpacing = 2;

        /// <summary>
        /// Peaks per curve slot, keyed like peakData; they are rebuilt each time AddPeaksOnGraph
        /// runs for that slot.
        /// </summary>
        Dictionary<int, ObservableCollection<Peak>> peaks;

        /// <summary>
        /// Selection criterion passed to MathUtil.CalculateSOAEPeaks; the constructor sets it to
        /// 4.0.
        /// </summary>
        private double soaeSelectCriteria;

        #endregion Fields

        #region Constructors

        public SeSpectralResponseGraph()
        {
            peaks = new Dictionary<int, ObservableCollection<Peak>>();
            soaeSelectCriteria = 4.0;
            InitializeComponent();
            Graph.IsVisibleChanged += graph_IsVisibleChanged;
        }
        #endregion Constructors

        #region Methodes

        /// <summary>
        ///  Initializes the graph.
        /// </summary>
        public override void Initialize()
        {
            // The guard makes repeated calls return early, so the transformer and the peak series
            // are built only once.
            if (isInit == true)
            {
                return;
            }

            isInit = true;

            // Set the primary transformer.
            PrimTransformer = new WpfXYTransformer(111.0, 5555.0, -40.0, 20.0);

            base.Initialize();

            // Each series gets a transparent stroke, so only its symbols are drawn, and a symbol
            // brush taken from the curve colour at the same index.
            peakData = new Dictionary<int, WpfDataSeries>();
            for (int i = 0; i < 6; i++)
            {
                peakData[i] = new WpfDataSeries
                {
                    Stroke = Brushes.Transparent,
                    SymbolBrush = ColorUtility.GetBrushFromCurveColors(i, localColorCollection, 1.0),
                    SymbolSpacing = symbolSpacing,
                    Tag = string.Format("Peak curve [{0}]", i)
                };

                // Gives each slot an empty peak list, so later code can index peaks[curveIx]
                // without first checking for the key.
                if (Peaks.Count < 6)
                {
                    Peaks.Add(i, new ObservableCollection<Peak>());
                }
            }
        }

        public override void Initialize(Ear ear, Dictionary<int, SerializableColor> localColorCollection)
        {
            base.Initialize(ear, localColorCollection);
        }

        protected override void InitializeGraph(WpfGraph graph, Ear ear)
        {
            base.InitializeGraph(graph, ear);

            // The peak layer gets its own canvas at z-order 5, kept apart from the base curve
            // layers.
            peakLayerCanvas = graph.CreateLayerCanvas(peakLayerZOrder);
            peakLayerCanvas.Tag = "PeakLayerCanvas";
            peakLayer = new WpfGraphLayer(peakLayerCanvas, false, null) { Volatile = true, ClipCurve = true };
            graph.Layers.Add(peakLayer);

            graph.BackGroundCanvas.SnapsToDevicePixels = true;

            // Create a scatter shape for the peaks layer.
            peakShape = new WpfXYScatterShape(PrimTransformer)
            {
                Tag = "PeakShape",
                VerticalPositionReference = VerticalPlacements.Center,
            };
            // Add newly created shape to the peaks layer.
            peakLayer.Shapes.Add(peakShape);
            // Add data to shape.
            peakShape.GraphDataSeries.AddRange(peakData.Values);
        }

        /// <summary>
        /// Update curve color in background
        /// </summary>
        /// <param name="curveId"></param>
        /// <param name="color"></param>
        public override void UpdateCurveColor(int curveId, SerializableColor color)
        {
            base.UpdateCurveColor(curveId, color);
            // peakData is null until Initialize, so this guard lets colour updates run before
            // then. The symbol brush copies the curve stroke after the base class has updated it,
            // so the peak symbols match the curve colour.
            if (peakData != null)
            {
                peakData[curveId].Stroke = Brushes.Transparent;
                peakData[curveId].SymbolBrush = curveData[curveId].Stroke;
            }
        }

        /// <summary>
        /// Draw curve
        /// </summary>
        /// <param name="curveId"></param>
        /// <param name="teSeOaeData"></param>
        /// <param name="liveCurve"></param>
        protected override void DrawCurveAndOverlays(int curveId, TeSeOaeData teSeOaeData, bool liveCurve)
        {
            // Clears this curve's symbols and hides every peak series before the redraw, so peaks
            // from earlier data never show. They become visible again only when data is present.
            peakData[curveId].Points.Clear();
            UpdatePeaksLayerVisibility(curveId, false);

            // Only stored (non-live) curves get their colour reset from the local colour
            // collection.
            if (!liveCurve)
            {
                UpdateCurveColor(curveId, localColorCollection[curveId]);
            }

            base.DrawCurveAndOverlays(curveId, teSeOaeData, liveCurve);

            if (teSeOaeData != null)
            {
                AddPeaksOnGraph(curveId, teSeOaeData);
                UpdatePeaksLayerVisibility(curveId, true);
            }

            Dirty = true;
        }

        /// <summary>
        /// With non-null data, peaks are recomputed when a noise spectrum exists, or copied from
        /// SoeaPeak otherwise. If both are null, the old peaks stay and are simply redrawn. With
        /// null data, only the symbols are cleared and the peak list is kept.
        /// </summary>
        public void AddPeaksOnGraph(int curveIx, TeSeOaeData teSeOaeData)
        {
            if (teSeOaeData != null)
            {
                // Detect the peaks in the spectra.
                if (teSeOaeData.NoiseSpectrum != null)
                {
                    // The returned values are bin indices into the signal and noise spectra;
                    // UpdatePeak converts each one into a Peak.
                    List<int> peakIndex = MathUtil.CalculateSOAEPeaks(teSeOaeData, soaeSelectCriteria, 750, 4500);

                    peaks[curveIx].Clear();
                    foreach (int peakIx in peakIndex)
                    {
                        Peak peak = new Peak();
                        UpdatePeak(peak, teSeOaeData, peakIx);
                        peaks[curveIx].Add(peak);
                    }
                }
                else if (teSeOaeData.SoeaPeak != null)
                {
                    peaks[curveIx].Clear();
                    foreach (SePeak peak in teSeOaeData.SoeaPeak)
                    {
                        // Null entries in SoeaPeak are skipped and produce no symbol.
                        if (peak != null)
                        {
                            peaks[curveIx].Add(new Peak
                            {
                                Frequency = peak.Frequency,
                                Level = peak.Level,
                                Noise = peak.Noise,
                                Snr = peak.Snr,
                            });
                        }
                    }
                }
                UpdatePeaksOnGraph(curveIx);
            }
            else
            {
                peakData[curveIx].Points.Clear();
                Dirty = true;
            }
        }

        /// <summary>
        /// For example, bin 100 at a resolution of 12.5 gives a frequency of 1250. A level of 5 and
        /// a noise of -3 give an Snr of 8.
        /// </summary>
        private void UpdatePeak(Peak peak, TeSeOaeData teSeOaeData, int peakIx)
        {
            peak.Frequency = peakIx * teSeOaeData.FrequencyResolution; // Frequency for the bin peak
            peak.Level = teSeOaeData.SignalSpectrum[peakIx]; // Level for the bin peak
            peak.Noise = teSeOaeData.NoiseSpectrum[peakIx]; // Noise for the bin peak
            peak.Snr = peak.Level - peak.Noise; // SNR for the bin peak
        }

        #region override

        public override void ClearGraph()
        {
            base.ClearGraph();
            // Only the symbol points are cleared; the Peaks collections keep their contents.
            for (int i = 0; i < peakData.Count; i++)
            {
                peakData[i].Points.Clear();
            }

            Dirty = true;
        }

        public override void SetSelectedCurveAndPoint(int selectedCurveIndex, int absolutePointIndex, bool setCurveInForeground = true)
        {
            base.SetSelectedCurveAndPoint(selectedCurveIndex, absolutePointIndex, setCurveInForeground);

            // An index of -1 means no selection. UpdatePeaksLayerVisibility then matches no series
            // and hides them all. With setCurveInForeground false, peak visibility is left as it
            // is.
            if (selectedCurveIndex != -1)
            {
                if (setCurveInForeground)
                {
                    UpdatePeaksLayerVisibility(selectedCurveIndex, true);
                }
            }
            else
            {
                UpdatePeaksLayerVisibility(selectedCurveIndex, false);
            }
        }
        public override void SetCurveVisibility(bool[] curveVisibility)
        {
            base.SetCurveVisibility(curveVisibility);
            bool visible = false;
            // Peaks stay as they are if any visible curve has symbols; otherwise every peak series
            // is hidden. The array must not be longer than the six peakData entries.
            for (int i = 0; i < curveVisibility.Length; i++)
            {
                if (curveVisibility[i] && (peakData[i].Points.Count > 0))
                {
                    visible = true;
                }
            }
            if (!visible)
            {
                UpdatePeaksLayerVisibility(-1, visible);
            }
        }
        #endregion override
        /// <summary>
        /// Rebuilds this curve's symbols from its Peaks list, creating one PeakCanvasControl per
        /// peak with a fixed BlueViolet brush.
        /// </summary>
        public void UpdatePeaksOnGraph(int curveIx)
        {
            peakData[curveIx].Points.Clear();
            if (peaks[curveIx].Count > 0)
            {
                List<Point> peakPoints = new List<Point>();
                for (int i = 0; i < peaks[curveIx].Count; i++)
                {
                    peakPoints.Add(new Point(peaks[curveIx][i].Frequency, peaks[curveIx][i].Level));
                }

                List<SymbolPoint> data = new List<SymbolPoint>();
                if (peakPoints != null && peakPoints.Count > 0)
                {
                    for (int i = 0; i < peakPoints.Count; i++)
                    {
                        PeakCanvasControl peakCanvasControl = new PeakCanvasControl();
                        // The symbol is placed one Y unit above the peak level, for example at 6
                        // for a level of 5.
                        data.Add(new SymbolPoint { Symbol = peakCanvasControl, X = peakPoints[i].X, Y = peakPoints[i].Y + 1 });
                        peakCanvasControl.StrokeThickness = 12;
                        peakCanvasControl.Brush = Brushes.BlueViolet;
                        peakCanvasControl.Height = 30;
                        peakCanvasControl.Width = 15;
                        peakCanvasControl.Highlighted = true;
                    }
                }

                // Insert the created symbols to the data series.
                peakData[curveIx].Points.AddRange(data);

                // Hide the base line connecting the created symbols.
                peakData[curveIx].Stroke = Brushes.Transparent;
            }
            // Dirty is set even when there are no peaks, so a series that was just cleared is
            // repainted.
            Dirty = true;
        }

        /// <summary>
        /// Makes at most one series visible: the one at curveIx gets the given flag and all others
        /// are hidden. A curveIx of -1, or any index with no series, hides them all.
        /// </summary>
        private void UpdatePeaksLayerVisibility(int curveIx, bool visible)
        {
            for (int i = 0; i < peakData.Count; i++)
            {
                if (i == curveIx)
                {
                    peakData[curveIx].Visible = visible;
                }
                else
                {
                    peakData[i].Visible = false;
                }
                Dirty = true;
            }
        }
        #endregion Methodes

        #region Properties

        /// <summary>
        /// A dictionary assigned here needs an entry for every curve index that is drawn, because
        /// the code indexes it directly.
        /// </summary>
        public Dictionary<int, ObservableCollection<Peak>> Peaks
        {
            get
            {
                return peaks;
            }

            set
            {
                peaks = value;
            }
        }

        /// <summary>
        /// Setting this only stores the value; it takes effect the next time AddPeaksOnGraph runs.
        /// </summary>
        public double SoaeSelectCriteria
        {
            get
            {
                return soaeSelectCriteria;
            }

            set
            {
                soaeSelectCriteria = value;
            }
        }


        #endregion Properties

        #region Overrides of TeSeSpectralResponseGraph

        /// <summary>
        /// Labels run every 1000 from 0 to 6000, at the same positions returned by GetXTickValues.
        /// </summary>
        protected override Dictionary<double, object> GetXAxisPrimValues()
        {
            return new Dictionary<double, object>
                       {
                           { 0.0d, "0" },
                           { 1000.0d, "1000" },
                           { 2000.0d, "2000" },
                           { 3000.0d, "3000" },
                           { 4000.0d, "4000" },
                           { 5000.0d, "5000" },
                           { 6000.0d, "6000" },
                       };
        }

        protected override List<double> GetXTickValues()
        {
            return new List<double>
            {
                0,
                1000,
                2000,
                3000,
                4000,
                5000,
                6000
            };
        }

        #endregion

        #region Overrides of TeSeSpectralResponseGraphBase

        /// <summary>
        /// These accessors hand the base class the named elements declared in this control's
        /// markup.
        /// </summary>
        protected override TextBlock GraphCoordinatesFrequency { get { return graphCoordinatesFrequency; } }

        protected override TextBlock GraphCoordinatesLevel { get { return graphCoordinatesLevel; } }

        protected override TextBlock GraphUnitY { get { return graphUnitY; } }

        protected override TextBlock GraphUnitX { get { return graphUnitX; } }

        protected override TextBlock GraphLabel { get { return graphLabel; } }

        protected override Rectangle Gradient { get { return gradient; } }

        protected override WpfGraph Graph { get { return seSpectralResponseGraph; } }

        protected override Border GraphCoordinates { get { return graphCoordinates; } }

        #endregion
    }

    #endregion class SeSpectralResponseGraph
}
