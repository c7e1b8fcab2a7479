/*
 * Renders audiogram data series as symbols, with optional straight lines joining points.
 * WpfAudiogramShape holds the list of series. On each Render it turns SymbolSize from y-axis units
 * into pixels and adds one AudiogramElement to the canvas for each non-null series. An
 * AudiogramElement draws into a single DrawingVisual it owns. It first draws the lines, clipped to
 * the plot area minus a small square around every point, then draws the symbols on top. The
 * transformer given to the constructor is used both to size symbols and to place points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.WpfGraph;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;

namespace BriteMex.Plugin.Aud.UILibrary
{
    public class WpfAudiogramShape : WpfShape
    {
        /// <summary>
        /// Holds only the element created last in Render; each series gets its own new element.
        /// </summary>
        AudiogramElement agE;
        WpfXYTransformer transformer;
        
        public WpfAudiogramShape(WpfXYTransformer transformer, bool connectWithLines)
        {
            this.transformer = transformer;
            AudiogramSymbolDataSeries = new List<WpfSymbolDataSeries>();
            ConnectWithLines = connectWithLines;
        }

        public bool ConnectWithLines
        {
            get;
            set;
        }

        public List<WpfSymbolDataSeries> AudiogramSymbolDataSeries
        {
            get;
            set;
        }

        public void ClearSeriesCollection()
        {
            this.AudiogramSymbolDataSeries.Clear();
        }

        public void ClearAllSeriesPoints()
        {
            foreach (WpfSymbolDataSeries symbolSeries in this.AudiogramSymbolDataSeries)
            {
                symbolSeries.ClearPoints();
            }
        }

        public void AddToSeriesCollection(WpfSymbolDataSeries series)
        {
            this.AudiogramSymbolDataSeries.Add(series);
        }

        public double SymbolSize
        {
            get;
            set;
        }

        public override void Render(Canvas canvas)
        {
            // SymbolSize is in y units, and its pixel size is the canvas distance between y =
            // SymbolSize and y = 0. At 3 px per unit, a SymbolSize of 5 gives 15 px. Abs handles
            // an inverted y axis.
            double symbolSizePixels = Math.Abs(transformer.P2_2Canvas(this.SymbolSize) - transformer.P2_2Canvas(0));
            
            foreach (WpfSymbolDataSeries symbolSeries in this.AudiogramSymbolDataSeries)
            {
                if (symbolSeries != null)
                { 
                    this.agE = new AudiogramElement()
                    {
                        Stroke = Brushes.Black,
                        StrokeThickness = 1,
                        SymbolSizePixels = symbolSizePixels,
                    };
                    canvas.Children.Add(agE);
                    agE.Render(symbolSeries, this.transformer, this.ConnectWithLines);
                }
            }
        }


    }

    public class AudiogramElement : System.Windows.FrameworkElement
    {
        private VisualCollection children;
        public double StrokeThickness
        {
            get;
            set;
        }
        public Brush Stroke
        {
            get;
            set;
        }
        public DoubleCollection StrokeDashArray
        {
            get;
            set;
        }

        public double SymbolSizePixels
        {
            get;
            set;
        }

        public AudiogramElement()
        {
            children = new VisualCollection(this);
        }

        public void Render(WpfSymbolDataSeries series, WpfXYTransformer transformer, bool connectWithLines)
        {
            // Clearing first means a repeated Render replaces the drawing instead of stacking on
            // it. A series with no points leaves the element empty.
            children.Clear();

            if (!series.HasPoints())
            {
                return;
            }

            List<WpfSymbolPoint> transformedPoints = series.GetTransformedPoints(transformer);
            
            GeometryGroup allCircles = new GeometryGroup();
            
            foreach (WpfSymbolPoint sp in transformedPoints)
            {
                // The cut-out square is 0.64 of the symbol size: a 20 px symbol gives a 12.8 px
                // square. It is centred on the point and then moved by the same scaled offset as
                // the symbol, so lines stop just inside the symbol's box.
                Rect r = new Rect(sp.Point, new Size(this.SymbolSizePixels * 0.64, this.SymbolSizePixels * 0.64)); //smaller value puts closer to e.g. _ in the center
                r.Offset(-r.Width / 2, -r.Height / 2);
                r.Offset(this.SymbolSizePixels * sp.Offset.X, this.SymbolSizePixels * sp.Offset.Y);
                RectangleGeometry rc = new RectangleGeometry(r);
                allCircles.Children.Add(rc);
            }

            // Exclude subtracts all the squares from the plot rectangle, so the clip also trims
            // lines outside the plot area.
            RectangleGeometry curveRect = new RectangleGeometry(transformer.CurveRect);
            CombinedGeometry croppedLine = new CombinedGeometry()
            {
                GeometryCombineMode = GeometryCombineMode.Exclude,
                Geometry1 = curveRect,  // Geometry1  has to be a rectangle, otherwise line end-points are kept.
                Geometry2 = allCircles,
            };
            
            DrawingVisual drawingVisual = new DrawingVisual();
            children.Add(drawingVisual);

            using (DrawingContext dc = drawingVisual.RenderOpen())
            {
                if (connectWithLines)
                {
                    dc.PushClip(croppedLine);
                    // The (0,0) start is never drawn, because prevPenHasStroke is false for the
                    // first point.
                    Point prevPoint = new Point(0,0);
                    bool prevPenHasStroke = false;

                    foreach (WpfSymbolPoint outerSp in transformedPoints)
                        { 
                        // A segment is drawn only when both its endpoints have a pen brush other
                        // than Brushes.Transparent. It uses the later point's pen. The check
                        // compares by reference.
                        bool penHasStroke = outerSp.Pen.Brush != Brushes.Transparent;
                        if (penHasStroke && prevPenHasStroke) // do not draw lines if any point has transparent pen
                        {
                            dc.DrawLine(outerSp.Pen, prevPoint, outerSp.Point);
                        }
                        prevPenHasStroke = penHasStroke;
                        prevPoint = outerSp.Point;
                    }
                    // Pops the clip before the symbols are drawn, so symbols are not cut by their
                    // own exclusion squares.
                    dc.Pop();
                }

                
                foreach (WpfSymbolPoint innerSp in transformedPoints)
                {
                    Point p = innerSp.Point;
                    // The symbol box is SymbolSizePixels square and centred on the point. An
                    // Offset.X of 0.5 moves it right by half a symbol.
                    p.Offset(-this.SymbolSizePixels / 2, -this.SymbolSizePixels / 2);
                    p.Offset(this.SymbolSizePixels * innerSp.Offset.X, this.SymbolSizePixels * innerSp.Offset.Y);
                    // Stretch.Uniform keeps the symbol's aspect ratio inside the square box.
                    VisualBrush drawnSymbol = new VisualBrush(innerSp.Symbol);
                    drawnSymbol.Stretch = Stretch.Uniform;
                    dc.DrawRectangle(drawnSymbol, null, new Rect(p, new Size(this.SymbolSizePixels, this.SymbolSizePixels)));
                }
            }
        }

        /// <summary>
        /// This and GetVisualChild expose the VisualCollection to WPF, so the DrawingVisual is
        /// measured and rendered.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                return children.Count;
            }
        }

        protected override System.Windows.Media.Visual GetVisualChild(int index)
        {
            if (index < 0 || index >= children.Count)
            {
                throw new ArgumentOutOfRangeException();
            }

            return children[index];
        }

    }

}
