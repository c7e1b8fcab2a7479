/*
 * Design-time subclass that fills the layer with a fixed sample line, so designers see ticks
 * without live data. It relies on the base constructor having created the collection before
 * SetLine runs.
 */
namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechAudiogramGraph
{
    using System.Collections.Generic;
    using System.Windows.Media;
    using NorsaVel.GraphLibrary.Layers.Series;

    public class NormalizedGraphAxisSerieLayerDesignData : NormalizedGraphAxisSerieLayer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NormalizedGraphAxisSerieLayerDesignData"/> class.
        /// </summary>
        public NormalizedGraphAxisSerieLayerDesignData()
        {
            // Symbol size 10 and median interval 10, so each main tick spans Y 40 to 60.
            SetFormatting(Brushes.Black, 1, 10, 10);
            // Six points at X 0 to 100 in steps of 20, all at Y 50, give five child ticks at X 10,
            // 30, 50, 70 and 90.
            var points = new List<ISymbol>
            {
                new DesignSymbol() { X = 0, Y = 50, Symbol = "0"},
                new DesignSymbol() { X = 20, Y = 50, Symbol = "10"},
                new DesignSymbol() { X = 40, Y = 50, Symbol = "20"},
                new DesignSymbol() { X = 60, Y = 50, Symbol = "30"},
                new DesignSymbol() { X = 80, Y = 50, Symbol = "40"},
                new DesignSymbol() { X = 100, Y = 50, Symbol = "50"}
            };

            SetLine(points);
        }

        /// <summary>
        /// Design symbol class for design data
        /// </summary>
        private class DesignSymbol : ISymbol
        {
            public double X { get; set; }

            public double Y { get; set; }

            public object Symbol { get; set; }
        }
    }
}
