using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Aud.UILibrary.Graph
{
	/// <summary>
	/// Draws the unusable area of a series into a single DrawingVisual child, which is reused on
	/// every render: the band from the bottom of the graph up to the inaudible limit and the band
	/// from the too-loud limit up to the top.
	/// </summary>
	public class LsContourUnusableAreaElement : FrameworkElement
	{
		private readonly VisualCollection children;

		public LsContourUnusableAreaElement()
		{
			children = new VisualCollection(this);
		}

		private static PathFigure GetAreaPath(WpfXYTransformer transformer, List<Point> limit, double edge)
		{
			var pf = new PathFigure
			{
				StartPoint = transformer.Data2Canvas(new Point(limit[0].X, edge)),
				IsClosed = true
			};
			foreach (var p in limit)
			{
				pf.Segments.Add(new LineSegment(transformer.Data2Canvas(p), true));
			}
			pf.Segments.Add(new LineSegment(transformer.Data2Canvas(new Point(limit[limit.Count - 1].X, edge)), true));
			return pf;
		}

		public void Render(WpfUnusableAreaDataSeries series, WpfXYTransformer transformer)
		{
			DrawingVisual vis;
			if (children.Count == 0)
			{
				vis = new DrawingVisual();
				children.Add(vis);
			}
			else
			{
				vis = (DrawingVisual)children[0];
			}

			var geometry = new PathGeometry();
			if (series.InaudibleLimit != null && series.InaudibleLimit.Count > 0)
			{
				geometry.Figures.Add(GetAreaPath(transformer, series.InaudibleLimit, transformer.YMin));
			}
			if (series.TooLoudLimit != null && series.TooLoudLimit.Count > 0)
			{
				geometry.Figures.Add(GetAreaPath(transformer, series.TooLoudLimit, transformer.YMax));
			}

			using (var ctx = vis.RenderOpen())
			{
				ctx.DrawGeometry(series.Fill, null, geometry);
			}
		}

		protected override int VisualChildrenCount
		{
			get { return children.Count; }
		}

		protected override Visual GetVisualChild(int index)
		{
			if (index < 0 || index >= children.Count)
			{
				throw new System.ArgumentOutOfRangeException();
			}
			return children[index];
		}
	}
}
