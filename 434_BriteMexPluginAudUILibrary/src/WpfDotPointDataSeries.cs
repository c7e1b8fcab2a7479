/*
 * Holds a list of points in data coordinates, with a fill brush (green by default) and a border
 * brush used when drawing the dots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace BriteMex.Plugin.Aud.UILibrary {

	public class WpfDotPointDataSeries {

		public WpfDotPointDataSeries() {
			Fill = Brushes.Green;
			Points = new List<Point>();
		}

		public List<Point> Points { get; private set; }

		public void AddToPoints(IEnumerable<Point> points) {
			Points.AddRange(points);
		}

		/// <summary>
		/// Returns a new filtered list, so changes to it do not affect Points.
		/// </summary>
		internal List<Point> GetPoints(Func<Point, bool> predicate) {
			return Points.Where(predicate).ToList();
		}

		public Brush Fill { get; set; }

		public Brush Border { get; set; }
	}
}
