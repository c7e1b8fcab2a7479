/*
 * Shows one ear's DP-OAE results. Its graphs, legend and panels are exposed to the base class
 * through overridden properties. When the grid changes size, it switches between a compact stacked
 * layout and the layout from XAML, using a 900-unit width threshold in binaural mode.
 */
using System.Windows;
using System.Windows.Controls;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.DpCommon;
using BriteMex.Plugin.Oae.UI.UiCommon;

namespace BriteMex.Plugin.Oae.UI.DpOae
{
    /// <summary>
    /// Interaction logic for DpOaeViewMonaural.xaml
    /// </summary>
    public partial class DpOaeViewMonaural : DpOaeViewMonauralBase
    {
        #region Constructors (1) 

        public DpOaeViewMonaural()
        {
            InitializeComponent();

            Grid1.SizeChanged += Grid1_SizeChanged;
            // Called once here, before any re-layout, with the same grid that ReArrangelayout
            // later passes to RestoreControlProperties.
            UpdatePropertyCache(Grid1);
        }

        void Grid1_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // re-arrange layout on size change.
            ReArrangelayout(true);
        }

        #endregion Constructors

        #region Properties (8) 

        protected override DpGramGraph DpGraph
        {
            get { return dpGramGraph; }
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
            get { return meatalResponseTimeGraph;  }
        }
        protected override DpSpectrumGraph DpSpectrumGraph
        {
            get { return dpSpectrumGraph; }
        }
        
        protected override HistoricalDataPanel HistoricalDataPanel
        {
            get { return historicalDataPanel; }
        }
        /// <summary>
        /// Returns or sets if the L1 L2 overlay is visible.
        /// </summary>
        public bool L1L2OverlayVisible
        {
            get { return DpGraph.L1L2OverlayVisible; }
            // The setter keeps the graph and the legend panel in step; the getter reads only the
            // graph.
            set { DpGraph.L1L2OverlayVisible = value; DpLegendPanel.L1L2Overlay = value; }
        }
        #endregion Properties

        #region Methods (1) 

        protected override void ReArrangelayout(bool resizing)
        {
            if (ViewMode == ViewMode.Binaural) //both view
            {
                // The compact layout is applied when the width falls to 900 or below, on a resize
                // that crosses down from above 900 or on any non-resize call. For example, old
                // 1000 and new 850 switches to compact; a later resize to 800 (old 850) does
                // nothing.
                if ((oldGridWidth > 900 || !resizing) && Grid1.ActualWidth <= 900)// set vertical layout 
                {
                    //hide multi graph specific views
                    meatalResponseFrequencyGraph.Visibility = System.Windows.Visibility.Collapsed;
                    meatalResponseTimeGraph.Visibility = System.Windows.Visibility.Collapsed;
                    ProbefitHeader.Visibility = System.Windows.Visibility.Collapsed;
                    historicalDataPanel.Visibility = System.Windows.Visibility.Collapsed;
                    
                    // Moves the spectrum graph below the DP-gram, and every child spans all
                    // columns, so the panels stack vertically.
                    Grid.SetColumn(dpSpectrumGraph, 0);
                    Grid.SetRow(dpSpectrumGraph, 5);
                    Grid.SetRowSpan(dpGramGraph, 4);
                    foreach (UIElement control in Grid1.Children)
                    {
                        Grid.SetColumnSpan(control, Grid1.ColumnDefinitions.Count);
                    }

                    oldGridWidth = Grid1.ActualWidth;
                    CompactView = true; 
                }                
            }
            // Monaural mode always restores the layout. Binaural mode restores it when the width
            // rises above 900: old 850 and new 950 restores, while old 950 and new 1000 does not.
            if (ViewMode == ViewMode.Monaural || ((oldGridWidth <= 900 || !resizing) && Grid1.ActualWidth > 900))//reset layout
            {
                RestoreControlProperties(Grid1);
                // Hidden rather than Collapsed keeps the panel's space in the layout.
                HistoricalDataPanel.Visibility = (HistoricalDataPanelVisible) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;

                oldGridWidth = Grid1.ActualWidth;
                CompactView = false;
            }
        }

        #endregion Methods

    }
}
