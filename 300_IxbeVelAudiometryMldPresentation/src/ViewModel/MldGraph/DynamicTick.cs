/*
 * Holds one x-axis tick for the graph library: a numeric position plus a main label and an
 * extended label that the view model may replace after construction.
 */
namespace IxbeVel.Audiometry.MldPresentation.ViewModel.MldGraph
{
    public class DynamicTick : NorsaVel.GraphLibrary.IXAxisDynamicTick
    {
        public object DisplayValue { get; set; }

        public object ExtendedDisplayValue { get; set; }

        public double TickValue { get; set; }

        public DynamicTick(double tickValue, string displayValue, string extendedDisplayValue)
        {
            TickValue = tickValue;
            DisplayValue = displayValue;
            ExtendedDisplayValue = extendedDisplayValue;
        }
    }
}
