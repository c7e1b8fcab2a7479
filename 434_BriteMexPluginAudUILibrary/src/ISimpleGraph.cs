/*
 * A read-only view of a graph: symbol size, the transformer from values to pixels, and the canvas
 * to draw on.
 */
using System.Windows;
using System.Windows.Controls;
using BriteMex.Plugin.Aud.UILibrary.Graph;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Aud.UILibrary
{
    public interface ISimpleGraph
    {
        double SymbolSize { get; }

        WpfXYTransformer PrimaryXYTransformer { get; }

        Canvas LayerCanvas { get; }
    }
}
