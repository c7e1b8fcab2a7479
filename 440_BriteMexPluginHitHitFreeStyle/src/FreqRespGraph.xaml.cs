/*
 * Wraps a frequency graph in a measure control. Reading GraphElement builds the graph and keeps
 * it, and Graph then returns that same instance so callers can draw curves on it.
 */
namespace BriteMex.Plugin.Hit.HitFreeStyle
{
    using BriteMex.GuiTools.WpfGraphs;
    using BriteMex.MeasureControl;
    using BriteMex.Plugin.Hit.HitTm;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    /// <summary>
    /// Interaction logic for FreqRespGraph.xaml
    /// </summary>
    public partial class FreqRespGraph : MeasureControl
    {
        private FreqGraphFixedRatio graph;

        #region public ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="FreqRespGraph"/> class.
        /// </summary>
        public FreqRespGraph()
        {
            InitializeComponent();
        }
        #endregion

        #region public properties
        public UIElement GraphElement
        {
            get
            {
                // Each read creates a new graph and replaces the stored one, so Graph always
                // refers to the element read most recently.
                graph = FreqGraphHelper.CreateFrequencyGraph(0, 140, 60);
                graph.HorizontalAlignment = HorizontalAlignment.Stretch;
                graph.VerticalAlignment = VerticalAlignment.Stretch;
                return graph;
            }

        }
        /// <summary>
        /// Null until GraphElement has been read at least once.
        /// </summary>
        public FreqGraphFixedRatio Graph
        {
            get { return graph; }
        }
        #endregion
    }
}
