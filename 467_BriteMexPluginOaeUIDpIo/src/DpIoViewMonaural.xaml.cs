using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Plugin.Oae.UI.DpCommon;


namespace BriteMex.Plugin.Oae.UI.DpIo
{
    // BriteMex.Plugin.Visibility would hide the WPF one inside this namespace.
    using Visibility = System.Windows.Visibility;

    /// <summary>
    /// IoNormAreaCache - Contains cached normative area points for one frequency.
    /// </summary>
    public class IoNormAreaCache
    {
        public int Freq { get; set; }
        public LevelPoint[] Points { get; set; }

        public IoNormAreaCache (int freq, LevelPoint[] points)
        {
            Freq = freq;
            Points = points;
        }
    }

    /// <summary>
    /// LevelPoint - place holder for a level and its output value.
    /// </summary>
    public class LevelPoint
    {
        public int Level { get; set; }
        public int OutValue { get; set; }

        public LevelPoint(int level, int outValue)
        {
            Level = level;
            OutValue = outValue;
        }
    }

    /// <summary>
    /// DpIoViewMonaural - Interaction logic for DpIoViewMonaural.xaml.
    /// </summary>
    public partial class DpIoViewMonaural : DpIoViewMonauralBase
    {
        public DpIoViewMonaural()
        {
            
            InitializeComponent();
            Grid1.SizeChanged += new SizeChangedEventHandler(Grid1_SizeChanged);
            // The property cache is taken once, right after InitializeComponent, so it holds the
            // full-width layout that RestoreControlProperties returns to.
            base.UpdatePropertyCache(Grid1);
        }

        void Grid1_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Every size change passes resizing as true, so the layout only switches when the grid
            // width crosses 900 from the side it last settled on.
            ReArrangelayout(true);
        }

        #region Overriden Compound Properties

        /// <summary>
        /// Gets the view's distortion product graph
        /// </summary>
        protected override DpIoGraph DpGraph
        {
            get { return dpIoGraph; }
        }

        protected override DpLegendPanel DpLegendPanel
        {
            get { return dpLegendPanel; }
        }

        protected override MeatalResponseFrequencyGraph MeatalResponseFrequencyGraph
        {
            get { return meatalResponseFrequencyGraph; }
        }

        protected override MeatalResponseTimeGraph MeatalResponseTimeGraph
        {
            get { return meatalResponseTimeGraph; }
        }

        protected override DpSpectrumGraph DpSpectrumGraph
        {
            get { return dpSpectrumGraph; }
        }

        protected override Oae.UI.DpCommon.HistoricalDataPanel HistoricalDataPanel
        {
            get { return historicalDataPanel; }
        }

        /// <summary>
        /// Rearrange layout depending on other pane's size changes.  If one pane becomes too small, we want to redraw
        /// whole tab accordingly.
        /// </summary>
        /// <param name="resizing"> Used to avoid layout changes that cannot be done when resizing.  Some layout changes
        /// take into account the changing the size of the window but not when this method is called through resizing events
        ///  -simply because the arithmetic that controls this fails when the main window's size changes multiple times.  
        /// When a proper modification is done, this parameter has to go along with it - for the arithmetic shortcomning
        /// mentioned above.
        /// </param>
        protected override void ReArrangelayout(bool resizing)
        {
            if (ViewMode == ViewMode.Monaural)
            {
                // When resizing, compact mode is entered only if the last recorded width was above
                // 900; a forced call (resizing false) always re-checks.
                if ((oldGridWidth > 900d) || (resizing == false))
                {
                    // 900 is the width threshold: at or below it the probe-fit graphs, their
                    // header and the history panel are hidden.
                    if (Grid1.ActualWidth <= 900d)
                    {
                        meatalResponseFrequencyGraph.Visibility = Visibility.Collapsed;
                        meatalResponseTimeGraph.Visibility = Visibility.Collapsed;
                        ProbefitHeader.Visibility = Visibility.Collapsed;
                        historicalDataPanel.Visibility = Visibility.Collapsed;

                        Grid.SetColumn(dpSpectrumGraph, 0);
                        Grid.SetRow(dpSpectrumGraph, 5);

                        // The IO graph grows to four rows, taking the space the hidden probe-fit
                        // graphs used.
                        Grid.SetRowSpan(dpIoGraph, 4);

                        // Each child spans all columns so the single remaining column layout fills
                        // the full width.
                        foreach (UIElement item in Grid1.Children)
                        {
                            Grid.SetColumnSpan(item, Grid1.ColumnDefinitions.Count);
                        }

                        // Recording the width here is what stops repeated size events below 900
                        // from redoing this work.
                        oldGridWidth = Grid1.ActualWidth;
                        CompactView = true;
                    }
                }
            }

            // Binaural mode always restores the full layout; otherwise it is restored only when
            // the width rises above 900 from a compact or unknown state, or on a forced call.
            if (ViewMode == Oae.Common.Types.ViewMode.BinauralView || ((oldGridWidth <= 900d || resizing == false) && Grid1.ActualWidth > 900d))
            {
                // Restores the properties cached by UpdatePropertyCache in the constructor,
                // undoing the column, row and span changes made for compact mode.
                base.RestoreControlProperties(Grid1);
                // Hidden rather than Collapsed keeps the history panel's space reserved when it is
                // toggled off.
                HistoricalDataPanel.Visibility = (HistoricalDataPanelVisible ? Visibility.Visible : Visibility.Hidden);
                oldGridWidth = Grid1.ActualWidth;
                CompactView = false;
            }
        }

        #endregion
    }
}
