/*
 * Hosts a bar graph and a line graph of the TE spectral response in one measure control and
 * implements ITeSeSpectralResponseGraph by forwarding each call to both. As a result, data,
 * colours, curve visibility, selection, zoom and axis limits stay the same in the two views.
 * GraphType is the one switch between them: it decides which graph is visible.
 * GetNextSelectedCurve is the only call answered by a single graph, the visible one. The hidden
 * graph keeps receiving updates, so switching the type shows current data at once.
 */
using System.Collections.Generic;
using System.Windows;
using BriteMex.Diagnostics;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.TeSeCommon;
using BriteMex.Utility;

namespace BriteMex.Plugin.Oae.UI.Te
{
    // BriteMex.Plugin.Visibility would hide the WPF one inside this namespace.
    using Visibility = System.Windows.Visibility;

    /// <summary>
    /// Interaction logic for TeSpectralResponseGraphContainer.xaml
    /// </summary>
    public partial class TeSpectralResponseGraphContainer : MeasureControl.MeasureControl, ITeSeSpectralResponseGraph
    {
        #region Fields

        /// <summary>
        /// Until GraphType is first set, this holds the enum's default value and the visibility set
        /// in the XAML is left as it is.
        /// </summary>
        private GraphType graphType;
        #endregion
        #region Constructor
        public TeSpectralResponseGraphContainer()
        {
            InitializeComponent();
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Both graphs get the same ear and colour map, so a curve looks the same in either view.
        /// </summary>
        public void Initialize(Common.Types.Ear ear, Dictionary<int, SerializableColor> localColorCollection)
        {
            spectralResponseBarGraph.Initialize(ear, localColorCollection);
            spectralResponseLineGraph.Initialize(ear, localColorCollection);
        }

        #endregion

        #region Public properties

        public GraphType GraphType
        {
            set
            {
                // Tracked on every assignment, including one that repeats the current type; for
                // example, BarGraph gives the key OaeTeSpectrumGraphType.BarGraph.
                TrackingAnalyst.Instance.TrackFeature(string.Format("OaeTeSpectrumGraphType.{0}", value));
                graphType = value;
                // The Bar value makes the bar graph visible and hides the line graph, and any
                // other value does the opposite, as GetNextSelectedCurve asks the bar graph when
                // the value is Bar.
                if (graphType == GraphType.BarGraph)
                {
                    // Hidden rather than Collapsed, so the hidden graph keeps its place in the
                    // layout.
                    spectralResponseLineGraph.Visibility = Visibility.Hidden;
                    spectralResponseBarGraph.Visibility = Visibility.Visible;
                }
                else
                {
                    spectralResponseLineGraph.Visibility = Visibility.Visible;
                    spectralResponseBarGraph.Visibility = Visibility.Hidden;
                }
            }
            get { return graphType; }
        }

        /// <summary>
        /// Colour changes go to both graphs so a recoloured curve matches in either view.
        /// </summary>
        public void UpdateCurveColor(int curveId, SerializableColor color)
        {
            spectralResponseBarGraph.UpdateCurveColor(curveId, color);
            spectralResponseLineGraph.UpdateCurveColor(curveId, color);
        }

        public void UpdateBorderStroke(System.Windows.Media.Brush brush)
        {
            spectralResponseBarGraph.UpdateBorderStroke(brush);
            spectralResponseLineGraph.UpdateBorderStroke(brush);
        }

        public void SetCurveVisibility(bool[] curveVisibility)
        {
            spectralResponseBarGraph.SetCurveVisibility(curveVisibility);
            spectralResponseLineGraph.SetCurveVisibility(curveVisibility);
        }

        public void SetHistoricalCurveVisibility(
            Dictionary<HistoricalCurveId, TeSeOaeData> visibleCurves)
        {
            spectralResponseBarGraph.SetHistoricalCurveVisibility(visibleCurves);
            spectralResponseLineGraph.SetHistoricalCurveVisibility(visibleCurves);
        }

        /// <summary>
        /// Only this query goes to one graph: the bar graph when the type is BarGraph and the line
        /// graph otherwise, matching the visible one.
        /// </summary>
        public int GetNextSelectedCurve(bool byZOrder, bool reverse)
        {
            if (graphType == GraphType.BarGraph)
            {
                return spectralResponseBarGraph.GetNextSelectedCurve(byZOrder, reverse);
            }
            return spectralResponseLineGraph.GetNextSelectedCurve(byZOrder, reverse);
        }

        /// <summary>
        /// Both graphs receive the selection so it survives a change of GraphType.
        /// </summary>
        public void SetSelectedCurveAndPoint(int selectedCurveIndex, int absolutePointIndex, bool setCurveInForeground = true)
        {
            spectralResponseBarGraph.SetSelectedCurveAndPoint(selectedCurveIndex, absolutePointIndex, setCurveInForeground);
            spectralResponseLineGraph.SetSelectedCurveAndPoint(selectedCurveIndex, absolutePointIndex, setCurveInForeground);
        }

        /// <summary>
        /// Historical selection is keyed by HistoricalCurveId instead of the integer index used
        /// above, and both graphs receive it.
        /// </summary>
        public void SetSelectedHistoricalCurveAndPoint(HistoricalCurveId selectedCurveId, int absolutePointIndex, bool setCurveInForeground = true)
        {
            spectralResponseBarGraph.SetSelectedHistoricalCurveAndPoint(selectedCurveId, absolutePointIndex, setCurveInForeground);
            spectralResponseLineGraph.SetSelectedHistoricalCurveAndPoint(selectedCurveId, absolutePointIndex, setCurveInForeground);
        }

        /// <summary>
        /// Write-only; the bar graph's override discards the value, so only the line graph can show
        /// the fill overlay.
        /// </summary>
        public bool CurveFillOverlayVisible
        {
            set
            {
                spectralResponseBarGraph.CurveFillOverlayVisible = value;
                spectralResponseLineGraph.CurveFillOverlayVisible = value;
            }
        }

        /// <summary>
        /// Clearing both leaves neither view showing stale curves after a switch.
        /// </summary>
        public void ClearGraph()
        {
            spectralResponseBarGraph.ClearGraph();
            spectralResponseLineGraph.ClearGraph();
        }

        public void UpdateGraph(Dictionary<int, TeSeOaeData> teSeOaeData)
        {
            spectralResponseBarGraph.UpdateGraph(teSeOaeData);
            spectralResponseLineGraph.UpdateGraph(teSeOaeData);
        }

        public void UpdateGraph(TeSeOaeData teSeOaeData, int curveId, bool liveCurve)
        {
            spectralResponseBarGraph.UpdateGraph(teSeOaeData, curveId, liveCurve);
            spectralResponseLineGraph.UpdateGraph(teSeOaeData, curveId, liveCurve);
        }

        public void ClearGraphHistorical()
        {
            spectralResponseBarGraph.ClearGraphHistorical();
            spectralResponseLineGraph.ClearGraphHistorical();
        }

        public void UpdateGraphHistorical(
            Dictionary<HistoricalCurveId, TeSeOaeData> teSeOaeData)
        {
            spectralResponseBarGraph.UpdateGraphHistorical(teSeOaeData);
            spectralResponseLineGraph.UpdateGraphHistorical(teSeOaeData);
        }

        /// <summary>
        /// onlyVolatile is passed to both, so a partial refresh stays partial in each view.
        /// </summary>
        public void Refresh(bool onlyVolatile = false)
        {
            spectralResponseBarGraph.Refresh(onlyVolatile);
            spectralResponseLineGraph.Refresh(onlyVolatile);
        }

        /// <summary>
        /// Resetting both keeps the views' zoom matching after a switch.
        /// </summary>
        public void ResetZoom()
        {
            spectralResponseBarGraph.ResetZoom();
            spectralResponseLineGraph.ResetZoom();
        }

        /// <summary>
        /// The axis limits are write-only and set on both graphs; no getter exposes the current
        /// range.
        /// </summary>
        public double XMin
        {
            set
            {
                spectralResponseBarGraph.XMin = value;
                spectralResponseLineGraph.XMin = value;
            }
        }

        public double XMax
        {
            set
            {
                spectralResponseBarGraph.XMax = value;
                spectralResponseLineGraph.XMax = value;
            }
        }

        public double YMin
        {
            set
            {
                spectralResponseBarGraph.YMin = value;
                spectralResponseLineGraph.YMin = value;
            }
        }

        public double YMax
        {
            set
            {
                spectralResponseBarGraph.YMax = value;
                spectralResponseLineGraph.YMax = value;
            }
        }

        #endregion
    }
}
