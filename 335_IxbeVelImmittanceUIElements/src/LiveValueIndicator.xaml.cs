using System.Diagnostics.CodeAnalysis;
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.UIElements
{
    /// <summary>
    /// The live reading scale of a reflex view (its view model is a LiveValueIndicatorVM).
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class LiveValueIndicator : MeasureControl
    {
        public LiveValueIndicator()
        {
            InitializeComponent();
        }
    }
}
