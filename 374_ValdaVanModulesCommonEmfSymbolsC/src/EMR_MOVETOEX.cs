using System.Windows;
using System.Windows.Media;

namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
	/// <summary>
	/// Only moves the start of the first figure, so a move after segments have been added shifts
	/// where the whole figure begins.
	/// </summary>
	public class EMR_MOVETOEX : EMR_BasePoint
	{
		public override void Interpret(Context context)
		{
			ReadIn(context.EMFBinaryReader);
			Point pt = new Point(point.x * context.scale.Width, point.y * context.scale.Height);
			((PathGeometry)context.currentPath.Data).Figures[0].StartPoint = pt;			
		}
	}

}
