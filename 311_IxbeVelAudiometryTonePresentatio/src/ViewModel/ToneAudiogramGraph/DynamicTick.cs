using NorsaVel.GraphLibrary;

namespace IxbeVel.Audiometry.TonePresentation.ViewModel.ToneAudiogramGraph
{
    /// <summary>
    /// One frequency tick of the audiogram's x axis: TickValue is the frequency and DisplayValue
    /// its label; the graph passes empty strings for ExtendedDisplayValue.
    /// </summary>
    public class DynamicTick : IXAxisDynamicTick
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
