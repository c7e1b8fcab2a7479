/*
 * Design-time sample for ScatterShape: sets SymbolSize to 30 and hands SetSymbols five points
 * whose Symbol objects are strings. The points are not given in X order.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;

namespace NorsaVel.GraphLibrary.DesignData
{
    /// <summary>
    /// Sample data only, so it is kept out of coverage figures.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ScatterSerieLayerDesignData : ScatterShape
    {
        public ScatterSerieLayerDesignData()
        {
            SymbolSize = 30;
            SetSymbols(
                new List<ISymbol>()
                {
                    new DesignSymbol()
                    {
                        // The first two labels spell out their own coordinates; the other three
                        // use the letters A, B and C.
                        X = 500,
                        Y = 0,
                        Symbol = "500,0"
                    },
                    new DesignSymbol()
                    {
                        X = 4000,
                        Y = 55,
                        Symbol = "4000,55"
                    },
                    new DesignSymbol()
                    {
                        X = 100,
                        Y = 10,
                        Symbol = "A"
                    },
                    new DesignSymbol()
                    {
                        X = 1000,
                        Y = 40,
                        Symbol = "B"
                    },
                    new DesignSymbol()
                    {
                        X = 3000,
                        Y = 50,
                        Symbol = "C"
                    }
                }
            );
        }

        /// <summary>
        /// Private settable ISymbol used only to build the list above.
        /// </summary>
        private class DesignSymbol : ISymbol
        {
            public double X { get; set; }
            public double Y { get; set; }
            public object Symbol { get; set; }
        }
    }
}
