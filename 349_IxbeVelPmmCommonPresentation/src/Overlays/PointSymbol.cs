/*
 * Immutable ISymbol holding an x and y position and an optional payload object, all set once by
 * the constructor.
 */
using System.Windows;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;

namespace IxbeVel.Pmm.CommonPresentation.Overlays
{
	internal class PointSymbol : ISymbol
	{
		public double X { get; private set;}
		public double Y { get; private set;}
		public object Symbol { get; private set;}

		public PointSymbol(double x, double y, object symbol)
		{
			X = x;
			Y = y;
			Symbol = symbol;
		}
    }
}
