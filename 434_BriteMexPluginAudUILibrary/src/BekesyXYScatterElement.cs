/*
 * Draws one data series of a Bekesy trace as line segments into a single DrawingVisual, which this
 * element hosts as its visual child. Points are mapped from data to canvas coordinates. Each point
 * is joined to the one before it only when it lies to the right and within a horizontal distance
 * set by the transformer's X scale, so wide gaps and backward steps leave breaks in the trace.
 * VisualChildrenCount and GetVisualChild expose the hosted visual to WPF.
 */
using BriteMex.WpfGraph;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace BriteMex.Plugin.Aud.UILibrary {
	public class BekesyXYScatterElement : FrameworkElement {
	    readonly VisualCollection children;

	    public double StrokeThickness { get; set; }
	    public Brush Stroke { get; set; }
	    public DoubleCollection StrokeDashArray { get; set; }
	    public double symbolSize { get; set; }
	    public BekesyXYScatterElement() {
			this.children = new VisualCollection(this);
	    }

	    /// <summary>
	    /// Each call clears the previous visual first, so repeated calls replace the drawing
	    /// instead of stacking it; an empty series leaves the element with no children.
	    /// </summary>
	    public void Render( WpfDataSeries series, WpfXYTransformer transformer) {
			this.children.Clear();            

	        if (series.Points.Count == 0) {
	            return;
	        }         
            
            List<Point> points = new List<Point>();
	        foreach (SymbolPoint tp in series.Points) {
	            Point p = (Point)tp;
	            Point p2 = transformer.Data2Canvas(p);
	            points.Add(p2);
	        }

            // Example: with an XScale of 120 canvas units per X unit the limit is 10, so two
            // points 8 apart are joined and two points 12 apart are not.
            double MAX_PTH_DEGREES = (1.0 / 12.0)*transformer.XScale; // Maximum Pure Tone Threshold Drop in db/octave = 3 db/oct =3/(3*12)/OctPerDeg *XScale [8]
            
            // Freezing makes the pen read-only for the drawing that records it.
            Pen Pen = series.GetPen();   Pen.Freeze();

            DrawingVisual DrawVis = new DrawingVisual();
            this.children.Add(DrawVis);
            using (DrawingContext dc = DrawVis.RenderOpen()) {
                // The start point (0,0) fails the X > 0 test, so the first point only becomes the
                // start of the next segment; any point at canvas X 0 or less likewise never starts
                // a line.
                Point PrevPoint = new Point(0, 0);
                foreach (Point p in points) {
                    // All three tests must pass: the previous point has positive X, X strictly
                    // increases, and the step is no more than the limit. PrevPoint still moves on
                    // when they fail.
                    if (PrevPoint.X > 0 && p.X > PrevPoint.X && (p.X - PrevPoint.X) <= MAX_PTH_DEGREES) {
                        dc.DrawLine(Pen, PrevPoint, p);
                    }
                    PrevPoint = p;
                }
            }
        }


		protected override int VisualChildrenCount {
			get { return this.children.Count; }
		}

		protected override Visual GetVisualChild(int index) {
			if (index < 0 || index >= this.children.Count) {
				throw new ArgumentOutOfRangeException();
			}

			return this.children[index];
		}
	}
}
