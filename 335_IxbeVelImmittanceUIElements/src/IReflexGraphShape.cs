/*
 * Extends a graph layer with settable reflex-threshold and selection flags.
 */
using NorsaVel.GraphLibrary;

namespace IxbeVel.Immittance.UIElements
{
	public interface IReflexGraphShape : IGraphLayer
	{
		bool ThresholdReflex { get; set; }
		bool IsSelected { get; set; }
	}
}
