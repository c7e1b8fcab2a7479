/*
 * Immutable tick element produced by the axis layer: a segment from (X, Y) to (X2, Y2) in view
 * coordinates, with an optional label and a nested child tick. Values are fixed at construction;
 * the change-notifying setters are private.
 */
namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechAudiogramGraph
{
    using NorsaVel.GraphLibrary.Layers.Series;
    using NorsaVel.WpfMvvm;

    public class NormalizedSymbol : ViewModelBase, ISymbol
    {
        public double X
        {
            get { return GetValue<double>("X"); }
            private set { SetValue("X", value); }
        }

        public double X2
        {
            get { return GetValue<double>("X2"); }
            private set { SetValue("X2", value); }
        }

        public double Y
        {
            get { return GetValue<double>("Y"); }
            private set { SetValue("Y", value); }
        }

        public double Y2
        {
            get { return GetValue<double>("Y2"); }
            private set { SetValue("Y2", value); }
        }

        /// <summary>
        /// Shorter midpoint tick between this point and the previous one; null for the first point
        /// in a line.
        /// </summary>
        public NormalizedSymbol ChildSymbol { get; private set; }

        public object Symbol { get; private set; }

        /// <summary>
        /// Internal, so instances come only from this assembly, such as the axis layer's rebuild.
        /// </summary>
        internal NormalizedSymbol(double x1, double x2, double y1, double y2, object symbol, NormalizedSymbol child)
        {
            X = x1;
            Y= y1;
            X2 = x2;
            Y2 = y2;
            Symbol = symbol;
            ChildSymbol = child;
        }
    }
}
