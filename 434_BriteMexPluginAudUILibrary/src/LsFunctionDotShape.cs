/*
 * Holds a list of dot series and, when rendered, gives each non-null series its own dot element on
 * the canvas. Each element is sized by DotSize and drawn through the shape's transformer. It can
 * also return all points matching a test across every series.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.WpfGraph;
using System.Windows;
using System.Windows.Controls;
using System.Timers;

namespace BriteMex.Plugin.Aud.UILibrary {
	public class LsFunctionDotShape: WpfShapeBase {
        private readonly WpfXYTransformer transformer;
        LsFunctionDotElement agE;

        public LsFunctionDotShape(WpfXYTransformer transformer) {
			this.transformer = transformer;
		    // Default dot diameter in canvas units, passed to each element at render.
		    DotSize = 5;
		    DotDataSeries = new List<WpfDotPointDataSeries>();
        }

        public List<WpfDotPointDataSeries> DotDataSeries { get; set; }

        public void AddSeries(WpfDotPointDataSeries series) {
            DotDataSeries.Add(series);
        }

        public void ClearAllSeries() {
            DotDataSeries.Clear();
        }

        public double DotSize { get; set; }

		public override void Render(Canvas canvas) {

            // A new element is added per series on every call; the agE field keeps only the last
            // one.
            foreach (WpfDotPointDataSeries dotDataSeries in DotDataSeries) {

                if (dotDataSeries != null) {

                    agE = new LsFunctionDotElement() { DotSize = DotSize };
                    canvas.Children.Add(agE);

                    agE.Render(dotDataSeries, transformer);
                }
            }
		}

	    /// <summary>
	    /// Points come back in data coordinates, series by series in list order, as a new list;
	    /// with no series the result is an empty list.
	    /// </summary>
	    public List<Point> GetPoints(Func<Point, bool> predicate) {
			return (DotDataSeries.SelectMany(dotDataSeries => dotDataSeries.GetPoints(predicate))).ToList();           
	    }
    }
}
