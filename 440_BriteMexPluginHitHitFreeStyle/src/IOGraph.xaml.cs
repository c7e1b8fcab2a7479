/*
 * Wraps an I/O graph in a measure control. Reading GraphElement builds the graph, pinned to the
 * top-left, and keeps it so Graph can return it for drawing curves.
 */
namespace BriteMex.Plugin.Hit.HitFreeStyle
{
    using BriteMex.GuiTools.WpfGraphs;
    using BriteMex.MeasureControl;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    /// <summary>
    /// Interaction logic for IOGraph.xaml
    /// </summary>
    public partial class IOGraph : MeasureControl
    {
        private XyGraphFixedRatio graph;

        #region public ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="IOGraph"/> class.
        /// </summary>
        public IOGraph()
        {
            InitializeComponent();
        }
        #endregion

        #region public properties
        public UIElement GraphElement
        {
            get
            {
                // Every read builds a new graph and replaces the stored one.
                graph = FreeStyleIOGraphHelper.CreateIOGraph(50, 90, 50, 140);
                graph.HorizontalAlignment = HorizontalAlignment.Left;
                graph.VerticalAlignment = VerticalAlignment.Top;
                return graph;
            }

        }
        /// <summary>
        /// Returns null until GraphElement has been read.
        /// </summary>
        public XyGraphFixedRatio Graph
        {
            get { return graph; }
        }
        #endregion

    }
}
