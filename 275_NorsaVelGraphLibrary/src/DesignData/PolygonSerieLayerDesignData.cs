/*
 * Design-time sample for DualCurveShape. The constructor sets formatting with a purple brush, the
 * value 2 and a white brush, then passes two point lists to SetPolygon. The first list holds three
 * points with X from 125 to 500, and the second holds two points at X 1000 and 2000.
 */
using System.Collections.Generic;
using System.Windows.Media;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;

namespace NorsaVel.GraphLibrary.DesignData
{
    public class PolygonSerieLayerDesignData : DualCurveShape
    {
        public PolygonSerieLayerDesignData()
        {
            SetFormatting(Brushes.Purple, 2, Brushes.White);
            SetPolygon(
                new List<ISymbol>()
                {
                    new DesignSymbol()
                    {
                        X = 125, Y = 50
                    },
                    new DesignSymbol()
                    {
                        X = 250, Y = 40
                    },
                    new DesignSymbol()
                    {
                        X = 500, Y = 45
                    }
                },
                new List<ISymbol>()
                {
                    new DesignSymbol()
                    {
                        X = 1000, Y = 48
                    },
                    new DesignSymbol()
                    {
                        X = 2000, Y = 50
                    }
                });
        }

        /// <summary>
        /// Mutable ISymbol so the points can be written as object initialisers; Symbol stays null
        /// for every point here.
        /// </summary>
        private class DesignSymbol : ISymbol
        {
            public double X { get; set; }
            public double Y { get; set; }
            public object Symbol { get; set; }
        }
        
    }
}
