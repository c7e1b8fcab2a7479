/*
 * Hosts a reflex screening graph view; the constructor only loads its markup.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using NorsaVel.GraphLibrary.GraphALaCarte;
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.UIElements
{
    [ExcludeFromCodeCoverage]
    public partial class ReflexScreeningGraph : MeasureControl
    {
        public ReflexScreeningGraph()
        {
            InitializeComponent();
        }
    }
}
