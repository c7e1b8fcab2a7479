using System.Windows;
using System.Windows.Media;

namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
	/// <summary>
	/// Moves the start of the current figure, or starts a new figure when the current one
	/// already holds segments.
	/// </summary>
	public class EMR_MOVETOEX : EMR_BasePoint
	{
		public override void Interpret(Context context)
		{
			ReadIn(context.EMFBinaryReader);
			Point pt = new Point(point.x * context.scale.Width, point.y * context.scale.Height);
			PathGeometry geometry = (PathGeometry)context.currentPath.Data;
			PathFigure last = geometry.Figures[geometry.Figures.Count - 1];
			if (last.Segments.Count > 0)
				geometry.Figures.Add(new PathFigure { StartPoint = pt });
			else
				last.StartPoint = pt;
		}
	}

}
