/*
 * Bar-chart view of a TE spectral response, built on the shared TE/SE spectral graph base. For
 * each frequency band other than Unknown and Overall it plots one point at the band's frequency
 * and emission strength. The noise overlay puts the matching point at emission strength minus
 * signal-to-noise ratio. The x axis uses fixed ticks and labels at 0, 1000, 1500, 2000, 3000 and
 * 4000 with a piecewise-linear transform, and the curve fill overlay is forced off.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.TeSeCommon;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Oae.UI.Te
{
    /// <summary>
    /// Interaction logic for TeSpectralResponseBarGraph.xaml
    /// </summary>
    public partial class TeSpectralResponseBarGraph : TeSeSpectralResponseGraphBase<WpfBarGraphShape>
    {
        #region Constructor
        public TeSpectralResponseBarGraph()
        {
            InitializeComponent();
            // Graph returns the XAML element teSpectralResponseBarGraph, so the handler can only
            // be attached after InitializeComponent has created it.
            Graph.IsVisibleChanged += graph_IsVisibleChanged;
        }

        #endregion

        #region Public Methods

        public override void Initialize()
        {
            // The isInit flag makes repeat calls do nothing, and the transformer is assigned
            // before base.Initialize runs.
            if (isInit) return;
            isInit = true;
            PrimTransformer = new WpfXYPiecewiseLinearXTransformer(111, 5555, -40, 40);
            base.Initialize();
        }

        /// <summary>
        /// Always reads false, and the setter passes false to the base whatever value arrives, so
        /// turning the overlay on never reaches this graph.
        /// </summary>
        public override bool CurveFillOverlayVisible
        {
            get { return false; }
            set { base.CurveFillOverlayVisible = false; }
        }

        #endregion

        #region Virtual methods

        protected override List<Point> CreateCurve(TeSeOaeData teSeOaeData)
        {
            var pointList = new List<Point>();
            if (teSeOaeData != null)
            {
                // Points follow the declaration order of TeSeBand, and Statistics is indexed by
                // every band other than Unknown and Overall.
                foreach (TeSeBand band in Enum.GetValues(typeof(TeSeBand)))
                {
                    switch (band)
                    {
                        case TeSeBand.Unknown:
                            break;
                        case TeSeBand.Overall:
                            break;
                        default:
                            var tempPoint = new Point(teSeOaeData.Statistics[band].Frequency,
                                teSeOaeData.Statistics[band].EmissionStrength);
                            pointList.Add(tempPoint);
                            break;
                    }
                }
            }
            return pointList;
        }

        /// <summary>
        /// Unlike CreateCurve, which returns an empty list for null data, this returns null.
        /// </summary>
        protected override List<Point> CreateNoiseSpectrumOverlay(int curveId, TeSeOaeData teSeOaeData)
        {
            if (teSeOaeData == null)
            {
                return null;
            }

            var pointList = new List<Point>();

            foreach (TeSeBand band in Enum.GetValues(typeof(TeSeBand)))
            {
                switch (band)
                {
                    case TeSeBand.Unknown:
                        break;
                    case TeSeBand.Overall:
                        break;
                    default:
                        // Example: emission strength 10 with a ratio of 6 puts the noise point at
                        // 4.
                        var tempPoint = new Point(teSeOaeData.Statistics[band].Frequency,
                            teSeOaeData.Statistics[band].EmissionStrength - teSeOaeData.Statistics[band].SNRatio);
                        pointList.Add(tempPoint);
                        break;
                }
            }

            return pointList;
        }


        /// <summary>
        /// Labels sit at the same six positions as the ticks from GetXTickValues.
        /// </summary>
        protected override Dictionary<double, object> GetXAxisPrimValues()
        {
            return new Dictionary<double, object>
                {
                    {0.0, "0"},
                    {1000.0, "1000"},
                    {1500.0, "1500"},
                    {2000.0, "2000"},
                    {3000.0, "3000"},
                    {4000.0, "4000"}
                };
        }

        protected override List<double> GetXTickValues()
        {
            return new List<double> { 0, 1000.0, 1500.0, 2000.0, 3000.0, 4000.0 };
        }

        #endregion

        #region Protected properties
        /// <summary>
        /// No frequency coordinate text block is supplied, unlike the level one below.
        /// </summary>
        protected override TextBlock GraphCoordinatesFrequency
        {
            get { return null; }
        }
        protected override TextBlock GraphCoordinatesLevel
        {
            get { return graphCoordinatesLevel; }
        }

        protected override TextBlock GraphUnitY
        {
            get { return graphUnitY; }
        }

        protected override TextBlock GraphUnitX
        {
            get { return graphUnitX; }
        }

        protected override TextBlock GraphLabel
        {
            get { return graphLabel; }
        }

        protected override System.Windows.Shapes.Rectangle Gradient
        {
            get
            {
                return gradient;
            }
        }

        protected override BriteMex.WpfGraph.WpfGraph Graph
        {
            get { return teSpectralResponseBarGraph; }
        }

        protected override Border GraphCoordinates
        {
            get { return graphCoordinates; }
        }
        #endregion
    }
}
