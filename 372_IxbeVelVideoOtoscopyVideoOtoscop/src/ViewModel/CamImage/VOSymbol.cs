/*
 * An immutable point for the graph library's ISymbol: an X and Y position paired with any symbol
 * object, all set once in the constructor and read-only afterwards.
 */
using NorsaVel.GraphLibrary.Layers.Series;

namespace IxbeVel.VideoOtoscopy.VideoOtoscopyPresentation.ViewModel.CamImage
{
    internal class VOSymbol : ISymbol
    {
        public double X
        {
            get;
            private set;
        }

        public double Y
        {
            get;
            private set;
        }

        public object Symbol
        {
            get;
            private set;
        }

        public VOSymbol(double x1, double y1, object symbol1)
        {
            X = x1;
            Y = y1;
            Symbol = symbol1;
        }
    }
}
