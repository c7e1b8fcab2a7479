/*
 * Defines a pair of value points, and a graph layer that adds two screen points and an element
 * size.
 */
using NorsaVel.GraphLibrary;
using System.Windows;

namespace IxbeVel.Immittance.UIElements
{
    public interface ITwoValuePoint
    {
        Point ValueP1 { get; }
        Point ValueP2 { get; }
    }
    public interface ITwoPointMarkerShape : IGraphLayer, ITwoValuePoint
    {
        Point ScreenP1 { get; }
        Point ScreenP2 { get; }
        double ScreenEleSize { get; }

    }
}
