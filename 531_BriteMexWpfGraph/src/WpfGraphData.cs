using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace BriteMex.WpfGraph
{

    /// <summary>
    /// DataPoint with symbol-information. SymbolConnection is used in graphs with lines to
    /// store the symbole the datapoints symbol is connected to.
    /// </summary>
    public struct SymbolPoint
    {
        public ISymbol Symbol { get; set; }
        public double X { get; set; }
        public double Y { get; set; }

        public SymbolPoint(double x, double y)
            : this()
        {
            X = x;
            Y = y;
        }

        public SymbolPoint(double x, double y, ISymbol symbol)
            : this(x, y)
        {
            Symbol = symbol;
        }

        #region Operator overloading grabbed from point, since SymbolPoint once were of type Point

        /// <summary>
        /// Converting from Point drops any symbol, and converting back loses Symbol as well.
        /// </summary>
        public static explicit operator SymbolPoint(Point point)
        {
            return new SymbolPoint(point.X, point.Y);
        }

        public static explicit operator Point(SymbolPoint point)
        {
            return new Point(point.X, point.Y);
        }

        #endregion

    }

    public class WpfBaseDataSeries
    {
        public WpfBaseDataSeries()
        {

        }
    }
    /// <summary>
    /// Stores the points (of SymbolPoint-datatype) that represents the data 
    /// to be visualized.
    /// </summary>
    public class WpfDataSeries : WpfBaseDataSeries
    {
        #region Private fields

        private bool showSymbolPoints = true;


        #endregion

        #region properties

        public WpfDataSeries()
            : base()
        {
            Stroke = Brushes.Black;
            StrokeThickness = 1;
            StrokeDashArray = null;
            Points = new Points();
            SymbolSpacing = 1;
            Visible = true;
        }

        public Points Points { get; private set; }

        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; }

        public DoubleCollection StrokeDashArray { get; set; }
        /// <summary>
        /// Setting SymbolBrush to a new color will override the symbols default brush
        /// </summary>
        public Brush SymbolBrush { get; set; }

        /// <summary>
        /// True if you want to render line and symbols
        /// </summary>
        public bool ShowSymbolPoints
        {
            get { return showSymbolPoints; }
            set { showSymbolPoints = value; }
        }

        public double SymbolSpacing { get; set; }

        public object Tag { get; set; }

        /// <summary>
        /// Throws if Tag is null.
        /// </summary>
        public override string ToString()
        {
            return Tag.ToString();
        }

        public bool Visible { get; set; }

        public int ZIndex { get; set; }
        #endregion

        public Pen GetPen()
        {
            // A null StrokeDashArray gives a dash style with no dashes.
            return new Pen(Stroke, StrokeThickness) { DashStyle = new DashStyle() { Dashes = StrokeDashArray } };
        }
    }

    public class Points : List<SymbolPoint>
    {
        /// <summary>
        /// Each Point is added with no symbol, so it will be drawn on the line but never as a
        /// symbol.
        /// </summary>
        public void AddRange(IEnumerable<Point> nonSymbolPoints)
        {
            foreach (var item in nonSymbolPoints)
            {
                Add((SymbolPoint)item);
            }
        }

    }
}
