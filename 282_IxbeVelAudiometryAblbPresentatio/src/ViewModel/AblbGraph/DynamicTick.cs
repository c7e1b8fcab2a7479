/*
 * A mutable X-axis tick holding a position and two display values. The graph creates major ticks
 * labelled with a frequency and minor ticks with empty strings.
 */
using NorsaVel.GraphLibrary;

namespace IxbeVel.Audiometry.AblbPresentation.ViewModel.AblbGraph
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
			ExtendedDisplayValue = extendedDisplayValue;
		}
	}
}
