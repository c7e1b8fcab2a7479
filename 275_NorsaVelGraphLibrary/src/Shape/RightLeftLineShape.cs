/*
 * Draws a smooth line whose symbols are shifted along x so that the last symbol in the list lands
 * on a given maximum x. The base shape calls ResetPoints when symbols or converters change. It
 * maps each shifted symbol to view coordinates, stores the results as Points and builds a frozen
 * line geometry from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using NorsaVel.GraphLibrary.Layers.Series;

namespace NorsaVel.GraphLibrary.Shape
{
    /// <summary>
    /// LineShape with offset
    /// </summary>
    public class RightLeftLineShape : LineShape
    {
        private readonly double _max;

        /// <summary>
        /// Initializes a new instance of the <see cref="RightLeftLineShape"/> class.
        /// </summary>
        /// <param name="max">The maximum x-Value of all Symbols.</param>
        public RightLeftLineShape(double max)
            : base(CurveTypes.Smooth)
        {
            this._max = max;
        }

        /// <summary>
        /// Resets the points.
        /// </summary>
        protected override void ResetPoints()
        {
            // A NaN maximum gives no usable offset, so LineData and Points keep their previous
            // values.
            if (Double.IsNaN(this._max))
            {
                return;
            }

            var linePoints = new List<Point>();
            if (Symbols != null)
            {
                linePoints = GetGraphSymbolPoints(this.Symbols);
            }

            this.LineData = BuildLineGeometryPath(linePoints);
            this.LineData.Freeze();
        }

        private List<Point> GetGraphSymbolPoints(IList<ISymbol> symbols)
        {
            List<Point> result = new List<Point>();
            var gsps = new List<GraphSymbolPoint>();

            if (symbols != null && symbols.Any())
            {
                double startingXValue = symbols.Last().X;
                // The shift uses the last symbol in list order, not the largest x. For example,
                // with a maximum of 100 and a last x of 40, the offset is 60, so a symbol at x 10
                // is drawn at 70.
                double offset = this._max - startingXValue;
                foreach (ISymbol item in symbols)
                {
                    double viewx = this.XConverter.ConvertToView(item.X + offset);
                    double viewy = this.YConverter.ConvertToView(item.Y);
                    Point newItem = new Point(viewx, viewy);
                    result.Add(newItem);
                    // Only the position is shifted: CreateExtendedSymbol measures pixel offsets
                    // from the unshifted x.
                    gsps.Add(this.CreateExtendedSymbol(item, viewx, viewy));
                }
            }

            this.Points = gsps;

            return result;
        }
    }
}
