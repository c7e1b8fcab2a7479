using System.Diagnostics.CodeAnalysis;
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.UIElements
{
    /// <summary>
    /// The live reflex curve of a reflex view (its view model is a ReflexLiveGraphVM).
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class ReflexLiveGraph : MeasureControl
    {
        public ReflexLiveGraph()
        {
            InitializeComponent();
        }
    }
}
