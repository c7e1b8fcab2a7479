/*
 * Draws a shaded band between a low curve and a high curve, with a mean curve over it, into one
 * DrawingVisual hosted by this element. Render reuses the first child visual or creates it on the
 * first call. It maps the series points through the transformer, builds both geometries and
 * redraws the visual. The two overrides expose the child collection to WPF, which is what makes
 * the visual appear.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Aud.UILibrary.Graph
{

	public class LsFunctionNormElement : FrameworkElement
	{
		# region  DrawingVisual handling

		
		/// <summary>
		/// Visuals owned by this element; Render only ever uses index 0.
		/// </summary>
		private readonly VisualCollection children;

	

		public LsFunctionNormElement()
		{
			children = new VisualCollection(this);
		}


		/// <summary>
		/// Builds a closed outline: along low points 1 to 5, across to high point 5, back along
		/// high points 5 to 1, then to low point 1. Index 0 and any index above 5 are never read,
		/// so each array needs at least six points. The Bezier repeats point 2 as its first control
		/// point.
		/// </summary>
		private static PathFigure GetAreaPath(WpfXYTransformer transformer, Point[] Plo, Point[] PHi)
		{
			var ppLo = Plo.Select(p=>transformer.Data2Canvas(p)).ToArray();
			var ppHi = PHi.Select(p => transformer.Data2Canvas(p)).ToArray();
			var pf = new PathFigure
			{
				StartPoint = ppLo[1],
				Segments =
				{
					new LineSegment(ppLo[2], true),
					new BezierSegment(ppLo[2], ppLo[3], ppLo[4], true),
					new LineSegment(ppLo[5], true),
					new LineSegment(ppHi[5], true),
					new BezierSegment(ppHi[4], ppHi[3], ppHi[2], true),
					new LineSegment(ppHi[1], true),
					new LineSegment(ppLo[1], true),
				}
			};

			return pf;
		}
		/// <summary>
		/// Same course as the low edge of the area, from point 1 to point 5, left open because it
		/// is only stroked.
		/// </summary>
		private static PathFigure GetMeanPath(WpfXYTransformer transformer, Point[] P)
		{
			var pp = P.Select(p => transformer.Data2Canvas(p)).ToArray();
			var pf = new PathFigure
			{
				StartPoint = pp[1],
				Segments =
				{
					new LineSegment(pp[2], true),
					new BezierSegment(pp[2], pp[3], pp[4], true),
					new LineSegment(pp[5], true),
				}
			};

			return pf;
		}

		public void Render(WpfLsNormDataSerie serie, WpfXYTransformer transformer)
		{
			var n = 0;
			DrawingVisual vis;
			// n is fixed at 0, so the visual is created once and reused on later calls.
			if (this.children.Count <= n)
			{
				vis = new DrawingVisual();
				children.Add(vis);
			}
			else
			{
				vis = (DrawingVisual)this.children[n];
			}

			// Stays empty when either bound is missing, so the fill then draws nothing instead of
			// failing.
			PathGeometry geAreaPath = new PathGeometry();
			if (serie.PLo != null && serie.PHi != null)
			{
				
				var pfc = new PathFigureCollection();
				var areaPath = GetAreaPath(transformer, serie.PLo, serie.PHi);
				pfc.Add(areaPath);
				geAreaPath.Figures = pfc;

			}

			var geMeanPath = new PathGeometry();
			if (serie.PMean != null)
			{
				var pfc = new PathFigureCollection();
				var meanPath = GetMeanPath(transformer, serie.PMean);
				pfc.Add(meanPath);
				geMeanPath.Figures = pfc;
			}

			using (var ctx = vis.RenderOpen())
			{

				var pen = new Pen(serie.MeanBrush, 1);
				// The area is drawn first so that the mean line lies on top of it.
				ctx.DrawGeometry(serie.Fill, null, geAreaPath);
				ctx.DrawGeometry(null, pen, geMeanPath);
				

			}
		}

		#endregion

		#region overrides

		protected override int VisualChildrenCount
		{
			get { return this.children.Count; }
		}

		protected override Visual GetVisualChild(int index)
		{
			if (index < 0 || index >= this.children.Count)
			{
				throw new System.ArgumentOutOfRangeException();
			}
			return this.children[index];
		}
		#endregion

	}
}
