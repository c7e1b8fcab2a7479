/*
 * Hosts the view for a group of screening graphs; the constructor only loads its markup.
 */
using System.Diagnostics.CodeAnalysis;
using NorsaVel.GraphLibrary.GraphALaCarte;
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.UIElements
{
    [ExcludeFromCodeCoverage]
    public partial class ReflexScreeningProbeToneGraph : MeasureControl
    {
        public ReflexScreeningProbeToneGraph()
        {
            InitializeComponent();
        }
    }
}
