/*
 * Holds symbol points in data coordinates and converts them to canvas coordinates on request. Each
 * WpfSymbolPoint carries its position, pen, symbol element and offset, and none of them can change
 * after construction.
 */
using System.Collections.Generic;
using System.Windows;
using BriteMex.WpfGraph;
using System.Windows.Media;

namespace BriteMex.Plugin.Aud.UILibrary
{
      public class WpfSymbolPoint {
          public Point Point { get; private set; }
          public Pen Pen { get; private set; }
          public UIElement Symbol { get; private set; }
          public Point Offset { get; private set; }

          public WpfSymbolPoint(double x, double y, Pen pen, UIElement symbol, Point offset) {
              Point = new Point(x, y);
              Pen = pen;
              Symbol = symbol;
              Offset = offset;
          }
      }

    public class WpfSymbolDataSeries : WpfBaseDataSeries
    {
        #region Public methods and functions
        public WpfSymbolDataSeries()
        {
            Points = new List<WpfSymbolPoint>();
        }
        public List<WpfSymbolPoint> Points { get; set; }
        
        public void AddToPoints(WpfSymbolPoint point)
        {
            Points.Add(point);
        }

        /// <summary>
        /// Returns a new list of new points mapped through Data2Canvas, keeping each pen, symbol
        /// and offset. Points itself is left unchanged, and an empty series gives an empty list.
        /// </summary>
        public List<WpfSymbolPoint> GetTransformedPoints(IWpfTransformer transformer)
        {
            List<WpfSymbolPoint> points = new List<WpfSymbolPoint>();

            foreach (var p in Points)
            {
                Point p2 = transformer.Data2Canvas(p.Point);
                points.Add(new WpfSymbolPoint(p2.X, p2.Y, p.Pen, p.Symbol, p.Offset));
            }

            return points;
        }

        public void ClearPoints()
        {
            Points.Clear();
        }

        public bool HasPoints()
        {
            return Points.Count > 0;
        }
        public object Tag { get; set; }
        #endregion
    }
}
