using System.Windows.Forms;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.UI.Components.Graphs;

namespace BriteMex.Plugin.Rem.UI.Components
{
    /// <summary>
    /// Holds the graph of each ear, as MeasuredRECDPanel and VUMeterPanel hold theirs.
    /// </summary>
    public class GraphViewPanel : Panel
    {
        private Graph graphLeft;
        private Graph graphRight;

        /// <summary>A second graph for an ear that already has one is ignored.</summary>
        public void AddGraph(Graph graph, Ear ear)
        {
            if (ear == Ear.Left && graphLeft == null)
            {
                graphLeft = graph;
                Controls.Add(graph);
            }
            else if (ear == Ear.Right && graphRight == null)
            {
                graphRight = graph;
                Controls.Add(graph);
            }
        }
    }
}
