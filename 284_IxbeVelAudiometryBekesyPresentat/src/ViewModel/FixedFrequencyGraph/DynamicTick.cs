/*
 * Holds one x-axis tick for the graph library: the position where it sits on the axis and the
 * texts shown there. The constructor accepts strings, though the properties are typed as object.
 */
using NorsaVel.GraphLibrary;
using IxbeVel.Audiometry.BekesyModel.Interface;
using IxbeVel.Audiometry.Interface;

namespace IxbeVel.Audiometry.BekesyPresentation.ViewModel.FixedFrequencyGraph
{
    public class DynamicTick : IXAxisDynamicTick
    {
        public object DisplayValue { get; set; }
        public object ExtendedDisplayValue { get; set; }
        public double TickValue { get; set; }

        public DynamicTick(double tickValue, string displayValue, string extendedDisplayValue)
        {
            TickValue = tickValue;
            DisplayValue = displayValue;
            ExtendedDisplayValue =
                extendedDisplayValue;
        }
    }
}
