/*
 * Draws every point of a dot series as a filled circle into one hosted DrawingVisual, mapping each
 * data point to canvas coordinates with the given transformer. The circles use the series fill and
 * a one-unit border in the series border brush. The hosted visual is exposed to WPF through
 * VisualChildrenCount and GetVisualChild.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Timers;
using System.Windows.Threading;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Aud.UILibrary {
	public class LsFunctionDotElement : FrameworkElement {
		readonly VisualCollection children;
        public double DotSize { get; set; }
        public LsFunctionDotElement() {
            children = new VisualCollection(this);
        }

	    /// <summary>
	    /// Clears the previous drawing first, so each call replaces it; with no points the element
	    /// ends with no visual child.
	    /// </summary>
	    public void Render(WpfDotPointDataSeries series, WpfXYTransformer transformer) {
			children.Clear();

	        if (!series.Points.Any()) {
	            return;
	        }

            DrawingVisual drawVis = new DrawingVisual();
			this.children.Add(drawVis);

	        using (DrawingContext drawingContext = drawVis.RenderOpen()) {              
	            foreach(var pt in series.Points) {
	                // DotSize is a diameter, so the radius is half: DotSize 5 gives a radius of
	                // 2.5 and a dot 5 canvas units across, centered on the mapped point.
	                double dotSizeInPixels = DotSize/2;
	                var canvasPt = transformer.Data2Canvas(pt);
	                drawingContext.DrawEllipse(series.Fill,
	                                           new Pen(series.Border, 1.0),
	                                           canvasPt,
	                                           dotSizeInPixels,
	                                           dotSizeInPixels);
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
