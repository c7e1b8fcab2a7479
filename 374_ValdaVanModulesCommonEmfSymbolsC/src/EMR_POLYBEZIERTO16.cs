/*
 * Appends one PolyBezierSegment built from all the scaled points to the last figure of the current
 * path, so the curve continues from that figure's current end.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
	public class EMR_POLYBEZIERTO16 : EMR_BasePOLY16
	{
		public override void Interpret(Context context)
		{
			ReadIn(context.EMFBinaryReader);

			PolyBezierSegment myBezierSegment = new PolyBezierSegment();
			PointCollection myPointCollection = new PointCollection();

			// Three points make one cubic curve: two control points, then the end point.
			foreach (PointS pts in aPoints)
			{
				Point pt = new Point(pts.x * context.scale.Width, pts.y * context.scale.Height);
				myPointCollection.Add(pt);
			}
			myBezierSegment.Points = myPointCollection;

			var figures = ((PathGeometry)context.currentPath.Data).Figures;
			figures[figures.Count - 1].Segments.Add(myBezierSegment);

		}
	}
}
