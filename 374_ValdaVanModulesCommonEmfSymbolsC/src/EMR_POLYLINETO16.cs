/*
 * Appends one PolyLineSegment of all the scaled points to the last figure of the current path,
 * continuing from that figure's current end.
 */
using System.Windows;
using System.Windows.Media;

namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
	public class EMR_POLYLINETO16 : EMR_BasePOLY16
	{
		public override void Interpret(Context context)
		{
			ReadIn(context.EMFBinaryReader);

			PolyLineSegment myLineSegment = new PolyLineSegment();
			PointCollection myPointCollection = new PointCollection();

			foreach (PointS pts in aPoints)
			{
				Point pt = new Point(pts.x * context.scale.Width, pts.y * context.scale.Height);
				myPointCollection.Add(pt);
			}
			myLineSegment.Points = myPointCollection;

			// Needs currentPath with PathGeometry data and at least one figure.
			var figures = ((PathGeometry)context.currentPath.Data).Figures;
			figures[figures.Count - 1].Segments.Add(myLineSegment);
		}
	}
}
