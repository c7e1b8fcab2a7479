/*
 * Contracts for series layers, which expose GraphSymbolPoint lists, and for symbols carrying X, Y
 * and a display object, optionally with size and offsets.
 */
using System.Collections.Generic;

namespace NorsaVel.GraphLibrary.Layers.Series
{
    public interface ISerie : IGraphLayer
    {
        List<GraphSymbolPoint> Points { get; }
    }

    public interface ISymbol
    {
        double X { get; }
        double Y { get; }
        object Symbol { get; }
    }

    public interface ISymbolExtended : ISymbol
    {
        double Size { get; }
        double HorOffSet { get; }
        double VerOffSet { get; }
    }
}
