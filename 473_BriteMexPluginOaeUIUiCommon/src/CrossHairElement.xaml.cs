/*
 * CrossHairShape draws a dashed cross at the first point of the first data series on a graph
 * canvas. On each Render it builds a CrossHairElement from that series' stroke and dashes and
 * keeps it on the canvas while the series is visible and has points. It redraws the lines only on
 * the first such render or when the plot area size changes, but moves the cross on every render.
 * CrossHairElement holds one DrawingVisual per point, each with a horizontal and a vertical line
 * through its origin, and Move offsets the first one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    public class CrossHairShape : WpfXYScatterShape
    {
        private CrossHairElement crossHairElement;

        private Rect layoutRect;

        /// <summary>
        /// Stays true until a render with a visible, non-empty series, so the element is rebuilt on
        /// every render before that.
        /// </summary>
        private bool firstTime = true;
        public CrossHairShape(WpfXYTransformer transformer) : base(transformer)
        {
            this.transformer = transformer;
        }

        public override void Render(Canvas canvas)
        {
            // With no series at all, the canvas is left untouched.
            if (GraphDataSeries.Count > 0)
            {
                if (firstTime)
                {
                    this.crossHairElement = new CrossHairElement(GraphDataSeries[0].Stroke, GraphDataSeries[0].StrokeDashArray, 1);
                }

                if (GraphDataSeries[0].Visible && GraphDataSeries[0].Points.Count > 0)
                {
                   // The canvas keeps the element between renders, so it is added only once.
                   if(!canvas.Children.Contains(crossHairElement))
                    {
                        canvas.Children.Add(crossHairElement);
                    }

                    // Only a size change forces a redraw; a shifted plot area of the same size is
                    // handled by Move alone.
                    if (firstTime || layoutRect.Width != transformer.CurveRect.Width || layoutRect.Height != transformer.CurveRect.Height)
                    {
                        this.crossHairElement.Draw(GraphDataSeries[0], transformer);

                        this.layoutRect = transformer.CurveRect;
                    }

                    this.crossHairElement.Move(GraphDataSeries[0], transformer);

                    firstTime = false;

                }
                else
                {
                    canvas.Children.Remove(crossHairElement);
                }
            }
        }

       
    }

    public class CrossHairElement : FrameworkElement
    {
        VisualCollection children;

        Pen pen;

        public CrossHairElement(Brush Stroke, DoubleCollection strokeDashArray, int penThickness)
        {
            // Passing this as parent attaches every added visual to this element's visual tree.
            this.children = new VisualCollection(this);

            this.pen = new Pen(Stroke, penThickness);

            this.pen.DashStyle = new DashStyle() { Dashes = strokeDashArray };

            // Freezing makes the pen immutable so it can be used by every drawing.
            this.pen.Freeze();
        }

        /// <summary>
        /// Uses only the first point and the first child, so Draw must have run at least once.
        /// </summary>
        public void Move(WpfDataSeries series, WpfXYTransformer transformer)
        {
            SymbolPoint point = series.Points[0];

            double realX = transformer.P1_2Canvas(point.X);

            double realY = transformer.P2_2Canvas(point.Y);

          
            //Move the position of the first child.

            ((DrawingVisual)children[0]).Offset = new System.Windows.Vector(realX, realY);
        }

        public void Draw(WpfDataSeries series, WpfXYTransformer transformer)
        {
            this.children.Clear();

            for (int i = 0; i < series.Points.Count; i++)
            {
                DrawingVisual drawingVisual = new DrawingVisual();

                this.children.Add(drawingVisual);
               

                // For a Rect this is minus the height. With height 200, the vertical line runs
                // from y = 200 to y = -200, long enough to reach both edges wherever the origin
                // lands.
                double ydiff = transformer.CurveRect.TopLeft.Y - transformer.CurveRect.BottomLeft.Y;

                double xdiff = transformer.CurveRect.BottomRight.X - transformer.CurveRect.BottomLeft.X;

                using (DrawingContext drawingContext = drawingVisual.RenderOpen())
                {
                    drawingContext.DrawLine(this.pen, new Point(0, -ydiff), new Point(0, ydiff));

                    drawingContext.DrawLine(this.pen, new Point(-xdiff, 0), new Point(xdiff, 0));
                }
            }
        }

        /// <summary>
        /// Equals the point count at the last Draw.
        /// </summary>
        public int ColummsCount
        {
            get
            {
                return children.Count;
            }
        }

        // Provide a required override for the VisualChildrenCount property.
        protected override int VisualChildrenCount
        {
            get
            {
                return children.Count;
            }
        }

        // Provide a required override for the GetVisualChild method.
        protected override Visual GetVisualChild(int index)
        {
            // WPF calls this with indices below VisualChildrenCount; anything else throws.
            if (index < 0 || index >= children.Count)
            {
                throw new ArgumentOutOfRangeException();
            }

            return children[index];
        }
    }
}
