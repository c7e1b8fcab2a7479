/*
 * Draws data series as symbols at their points plus connecting lines. Render takes a ZIndex-sorted
 * copy of the series and first places each shown symbol of every visible series on the canvas,
 * aligned to its mapped point. It runs one layout pass if any symbol was added, then adds one
 * LineHelperElement per visible series. Each line element draws straight segments between
 * consecutive mapped points, clipped to the transformer's CurveRect with the area around each
 * shown symbol cut out, so lines stop at symbols instead of crossing them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BriteMex.WpfGraph
{
    /// <summary>
    /// Stores points to be rendered when adding the WpfTransformer. It contains alot
    /// of symbols (dependant on the shapes points) that are simply shown at the points 
    /// (when rendered) of the WpfTransformer
    /// </summary>
    public class WpfXYScatterShape : WpfShape
    {
        /// <summary>
        /// Reassigned for each visible series in Render, so after a render it refers to the element
        /// of the last one.
        /// </summary>
        private LineHelperElement lineElement;
        protected WpfXYTransformer transformer;

        /// <summary>
        /// Leaves transformer null. Render maps every point through it, so it has to be set before
        /// Render runs.
        /// </summary>
        public WpfXYScatterShape()
        {
            GraphDataSeries = new List<WpfDataSeries>();
        }

        public WpfXYScatterShape(WpfXYTransformer transformer)
        {
            this.transformer = transformer;
            GraphDataSeries = new List<WpfDataSeries>();
        }

        /// <summary>
        /// Renders the scattershape in a canvas. Also updates its layout.
        /// </summary>
        /// <param name="canvas">Canvas that will render the scattershape</param>
        public override void Render(Canvas canvas)
        {

            List<WpfDataSeries> list = GraphDataSeries.OrderBy(serie => serie.ZIndex).ToList(); //added copy for thread-safety

            // Nothing is drawn, not even lines, when there are no series.
            if (list.Count == 0) return;

            bool symbolsWillBeRendered = false;

            foreach (WpfDataSeries serie in list)
            {
                if (serie != null && serie.Visible)
                {
                    foreach (SymbolPoint point in serie.Points)
                    {
                        if (point.Symbol != null && serie.ShowSymbolPoints)
                        {
                            symbolsWillBeRendered = true;

                            Point p = transformer.Data2Canvas(point);

                            // The series brush is written into the symbol object itself, so it
                            // stays on that symbol after this render.
                            if (serie.SymbolBrush != null)
                                point.Symbol.Brush = serie.SymbolBrush;
                            // Every symbol must also be a UIElement for this cast and for the
                            // Canvas positioning below.
                            canvas.Children.Add((UIElement)point.Symbol);

                            //Horizontal alignment of the symbol
                            switch (this.HorizontalPositionReference)
                            {
                                // Take a 10 by 10 symbol mapped to canvas (100, 50). Left puts its
                                // left edge at 100, Center at 95 and Right at 90. Vertically, Top
                                // puts its top edge at 50, Center at 45 and Bottom at 40.
                                case HorizontalPlacements.Left:
                                    Canvas.SetLeft((UIElement)point.Symbol, p.X);
                                    break;
                                case HorizontalPlacements.Center:
                                    Canvas.SetLeft((UIElement)point.Symbol, p.X - point.Symbol.Width / 2);
                                    break;
                                case HorizontalPlacements.Right:
                                    Canvas.SetLeft((UIElement)point.Symbol, p.X - point.Symbol.Width);
                                    break;
                            }

                            //Vertical alignment of the symbol
                            switch (this.VerticalPositionReference)
                            {
                                case VerticalPlacements.Center:
                                    Canvas.SetTop((UIElement)point.Symbol, p.Y - point.Symbol.Height / 2);
                                    break;
                                case VerticalPlacements.Top:
                                    Canvas.SetTop((UIElement)point.Symbol, p.Y);
                                    break;
                                case VerticalPlacements.Bottom:
                                    Canvas.SetTop((UIElement)point.Symbol, p.Y - point.Symbol.Height);
                                    break;
                            }
                        }//end if (point.Symbol != null)
                    }
                }
            }//end  foreach series

            // The layout pass runs only when at least one symbol was added, so series without
            // shown symbols skip it.
            if (symbolsWillBeRendered) //a BIG improvement. Aprox. 2-10 times faster in some cases
                canvas.UpdateLayout(); //UpdateLayout is overkill and it was the reason for sluggish performance

            // Lines are added after all symbols, so each line element comes later in the canvas
            // child order than every symbol.
            foreach (WpfDataSeries serie in list)
            {
                if (serie != null && serie.Visible)//added "null"-test
                {
                    lineElement = new LineHelperElement()
                    {
                        Stroke = serie.Stroke,
                        StrokeThickness = serie.StrokeThickness,
                        StrokeDashArray = serie.StrokeDashArray,
                        symbolSpacing = serie.SymbolSpacing,
                    };
                    canvas.Children.Add(lineElement);
                    lineElement.Render(serie, transformer);
                }
            }
        }

        [DefaultValue(HorizontalPlacements.Center)]
        public VerticalPlacements VerticalPositionReference { get; set; }

        [DefaultValue(HorizontalPlacements.Center)]
        public HorizontalPlacements HorizontalPositionReference { get; set; }

        //unless stroke is null, the visual object will properly have to draw two objects nested on each other
        // one for each of the given datapoints
        public class LineHelperElement : FrameworkElement
        {
            /// <summary>
            /// The VisualCollection is parented to this element. The child count and accessor
            /// overrides below are what expose its DrawingVisual to WPF for rendering.
            /// </summary>
            public LineHelperElement()
            {
                children = new VisualCollection(this);
            }

            VisualCollection children;

            internal Brush Stroke { get; set; }
            internal Brush FillBrush { get; set; }
            internal DoubleCollection StrokeDashArray { get; set; }
            internal double StrokeThickness { get; set; }
            internal double symbolSpacing { get; set; }
            public void Render(WpfDataSeries series, WpfXYTransformer transformer)
            {
                // Clearing first means each call replaces the earlier drawing; an empty series
                // leaves the element with no visuals.
                children.Clear();
                if (series.Points.Count == 0)
                    return;

                PointCollection pointCollection = new PointCollection();
                GeometryGroup combinedGeometry = new GeometryGroup();

                foreach (SymbolPoint point in series.Points)
                {
                    Point pointCanvas = transformer.Data2Canvas(point);
                    pointCollection.Add(pointCanvas);

                    // Only symbols that the scatter pass also shows get an encirclement, so lines
                    // are cut only around visible symbols.
                    if (point.Symbol != null && series.ShowSymbolPoints)
                    {
                        Geometry symbolEncirclement = point.Symbol.GetEncirclement(pointCanvas, 1);
                        combinedGeometry.Children.Add(symbolEncirclement);
                    }
                }

                // Exclude keeps the part of CurveRect outside every encirclement, so segments are
                // clipped to the plot area and interrupted where a symbol sits.
                RectangleGeometry svgRectangle = new RectangleGeometry(transformer.CurveRect);
                CombinedGeometry combine = new CombinedGeometry()
                {
                    GeometryCombineMode = GeometryCombineMode.Exclude,
                    Geometry1 = svgRectangle,
                    Geometry2 = combinedGeometry
                };

                var dv = new DrawingVisual();
                children.Add(dv);
                using (DrawingContext dc = dv.RenderOpen())
                {
                    // The finally block pops the clip pushed here, which keeps PushClip and Pop
                    // paired even if drawing throws.
                    dc.PushClip(combine);
                    try
                    {
                        Pen pen = new Pen(this.Stroke, this.StrokeThickness);
                        // Without a dash array the pen draws solid lines.
                        if (this.StrokeDashArray != null)
                            pen.DashStyle = new DashStyle(this.StrokeDashArray, 0);
                        // n points give n-1 segments, each drawn from the previous point, and a
                        // single point draws nothing. For example, points A, B, C draw A-B and
                        // B-C.
                        bool firstPoint = true;
                        Point prev = new Point(0, 0);
                        foreach (Point item in pointCollection)
                        {
                            if (firstPoint)
                            {
                                firstPoint = false;
                            }
                            else
                            {
                                dc.DrawLine(pen, prev, item);
                            }
                            prev = item;
                        }
                    }
                    finally
                    {
                        dc.Pop();
                    }
                }
            }

            protected override int VisualChildrenCount
            {
                get { return children.Count; }
            }

            protected override Visual GetVisualChild(int index)
            {
                // Indexes outside 0..Count-1 throw instead of reaching the collection.
                if (index < 0 || index >= children.Count)
                    throw new ArgumentOutOfRangeException();

                return children[index];
            }
        }
    }
}
