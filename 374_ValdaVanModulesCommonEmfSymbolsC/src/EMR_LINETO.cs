/*
 * Appends a straight segment to the last figure of the current path, ending at the record's point
 * scaled by context.scale.
 */
using System.Windows;
using System.Windows.Media;

namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
	public class EMR_LINETO : EMR_BasePoint
	{
		public override void Interpret(Context context)
		{
			ReadIn(context.EMFBinaryReader);
			LineSegment myLineSegment = new LineSegment();
			Point pt = new Point(point.x * context.scale.Width, point.y * context.scale.Height);
			myLineSegment.Point = pt;

			// Needs currentPath to be set, with PathGeometry data holding at least one figure.
			var figures = ((PathGeometry)context.currentPath.Data).Figures;
			figures[figures.Count - 1].Segments.Add(myLineSegment);
		}
	}

}
