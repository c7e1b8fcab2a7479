/*
 * Lays out one ear's TE results. Graph and legend elements from the XAML are exposed to the shared
 * monaural base, and a width threshold of 900 switches the grid between two layouts. The compact
 * layout is a single column that hides the meatal response graphs and the probe fit header; the
 * other is the restored full layout. Grid size changes re-run this layout check, while Initialize,
 * UpdateLegendLine and GraphType prepare or update the spectral graph and legend line before
 * passing control to the base.
 */
namespace BriteMex.Plugin.Oae.UI.Te
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using BriteMex.Plugin.Oae.Common.Types;
    using BriteMex.Plugin.Oae.UI.UiCommon;
    using BriteMex.Plugin.Oae.UI.TeSeCommon;

    /// <summary>
    /// Interaction logic for TeViewMonaural.xaml
    /// </summary>
    public partial class TeViewMonaural : TeViewMonauralBase
    {
        private GraphType graphType;

        public MeasurementStatus TeSeMeasurementStatus
        {
            get;
            set;
        }

        public TeViewMonaural()
        {
            InitializeComponent();
            this.legendPanel.DataTab = new TeData();
            Grid1.SizeChanged += new SizeChangedEventHandler(Grid1_SizeChanged);

            // Called in the constructor, before any SizeChanged handler can rearrange the grid, so
            // it sees the layout as declared in XAML.
            UpdatePropertyCache(Grid1);
        }

        private void Grid1_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ReArrangelayout(true);
        }

        public override void Initialize(Ear ear, Dictionary<int, BriteMex.Utility.SerializableColor> localColorCollection, Commands commands, TemporalViewMode temporalViewMode, BriteMex.Plugin.Oae.UI.TeSeCommon.TemporalResponseGraph.YScale temporalGraphYScale)
        {
            // The spectral graph gets the ear and colors before base initialization runs.
            this.spectralResponseGraph.Initialize(ear, localColorCollection);
            base.Initialize(ear, localColorCollection, commands, temporalViewMode, temporalGraphYScale);
        }

        public override void UpdateLegendLine(int curveId, int pointIndex, TeSeOaeData teSeOaeData, bool forcedCheckCurve = false)
        {
            // Statistics are transposed into the legend line before the base update runs.
            this.teSeLegendLines[curveId].TransposeTheStatisticList(teSeOaeData);
            base.UpdateLegendLine(curveId, pointIndex, teSeOaeData, forcedCheckCurve: forcedCheckCurve);
        }


        public GraphType GraphType
        {
            get
            {
                return this.graphType;
            }
            set
            {
                this.graphType = value;
                this.spectralResponseGraph.GraphType = this.graphType;
            }
        }


        protected override TeSeLegendPanel LegendPanel
        {
            get { return this.legendPanel; }
        }

        protected override ITeSeSpectralResponseGraph SpectralResponseGraph
        {
            get { return this.spectralResponseGraph; }
        }

        protected override TemporalResponseGraph TemporalResponseGraph
        {
            get { return this.temporalResponseGraph; }
        }

        protected override MeatalResponseFrequencyGraph MeatalResponseFrequencyGraph
        {
            get { return this.meatalResponseFrequencyGraph; }
        }

        protected override MeatalResponseTimeGraph MeatalResponseTimeGraph
        {
            get { return this.meatalResponseTimeGraph; }
        }

        protected override void ReArrangelayout(bool resizing)
        {
            if (this.ViewMode == ViewMode.Monaural)
            {
                // While resizing, only a crossing of the threshold matters: compacting happens
                // when the previous width was above 900. A call with resizing false re-evaluates
                // whatever the previous width was.
                if (oldGridWidth > 900 ||
                    !resizing
                    )
                {
                    if (Grid1.ActualWidth <= 900)
                    {
                        this.meatalResponseFrequencyGraph.Visibility = Visibility.Hidden;
                        this.meatalResponseTimeGraph.Visibility = Visibility.Hidden;
                        this.ProbefitHeader.Visibility = Visibility.Hidden;

                        Grid.SetColumn(this.temporalResponseGraph, 0);
                        Grid.SetRow(this.temporalResponseGraph, 5);

                        Grid.SetRowSpan(this.spectralResponseGraph, 4);

                        foreach (UIElement element in Grid1.Children)
                        {
                            // Every child spans all columns, so with the side graphs hidden the
                            // remaining graphs fill the full width.
                            Grid.SetColumnSpan(element, Grid1.ColumnDefinitions.Count);
                        }
                        oldGridWidth = Grid1.ActualWidth;
                        this.CompactView = true;
                    }
                }
            }
            // Binaural mode always restores, while monaural mode restores only when the width
            // crosses above 900. Example: widths 1000, 850, 800 and 950 compact at 850, do nothing
            // at 800 because 850 is not above 900, and restore at 950.
            if (this.ViewMode == ViewMode.Binaural ||
                ((oldGridWidth <= 900 || !resizing) &&
                  Grid1.ActualWidth > 900))
            {
                base.RestoreControlProperties(Grid1);
                oldGridWidth = Grid1.ActualWidth;
                this.CompactView = false;
            }
        }
    }
}
