/*
 * Graph symbol carrying X, Y and an arbitrary Symbol object, all set by the constructor and
 * writable afterwards.
 */
namespace BriteMex.Plugin.Shared.Vsm.UI.ComponentsWpf
{
    using NorsaVel.GraphLibrary.Layers.Series;

    public class SpeechMappingSymbol : ISymbol
    {
        public SpeechMappingSymbol(double x, double y, object symbol)
        {
            X = x;
            Y = y;
            Symbol = symbol;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public object Symbol { get; set; }
    }
}
