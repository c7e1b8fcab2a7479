/*
 * Makes a previously created object or a stock object current. Stock indices set a fixed pen or
 * brush, and other indices copy the Pen, Brush or FontParam stored in ObjectList into the matching
 * context field.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
	public class EMR_SELECTOBJECT : EMFRecord
	{
		public int index;

		public override void Interpret(Context context)
		{
			index = context.EMFBinaryReader.ReadInt32();
			// Stock objects have the top bit set, so any index that reads as a negative int is
			// taken as a stock object.
			if ((uint)index >= 0x80000000)
			{
				StockObject so = (StockObject)(uint)index;
				// Stock objects not listed here leave the context unchanged.
				switch (so)
				{
					case StockObject.WHITE_BRUSH:
						// With transparentColor set to white, as the symbol view model passes it,
						// this yields a transparent brush.
						context.brush = context.GetSubstitudedBrush(Colors.White);
						break;
					case StockObject.LTGRAY_BRUSH:
						context.brush = context.GetSubstitudedBrush(Colors.LightGray);
						break;
					case StockObject.GRAY_BRUSH:
						context.brush = context.GetSubstitudedBrush(Colors.Gray);
						break;
					case StockObject.DKGRAY_BRUSH:
						context.brush = context.GetSubstitudedBrush(Colors.DarkGray);
						break;
					case StockObject.BLACK_BRUSH:
						context.brush = context.GetSubstitudedBrush(Colors.Black);
						break;
					case StockObject.NULL_BRUSH:
						context.brush = Brushes.Transparent;
						break;
					case StockObject.WHITE_PEN:
						// Stock pens are fresh Pen objects with default thickness; only the brush
						// is set.
						context.pen = new Pen();
						context.pen.Brush = context.GetSubstitudedBrush(Colors.White);
						break;
					case StockObject.BLACK_PEN:
						context.pen = new Pen();
						context.pen.Brush = context.GetSubstitudedBrush(Colors.Black);
						break;
					case StockObject.NULL_PEN:
						context.pen = new Pen();
						context.pen.Brush = Brushes.Transparent;
						break;
				}
			}
			else
			{
				// An index with no stored object is ignored, which keeps the current pen, brush
				// and font.
				if (context.ObjectList.ContainsKey(index))
				{
					object o = context.ObjectList[index];
					if (o is Pen)
					{
						context.pen = (Pen)o;
					}
					if (o is Brush)
					{
						context.brush = (Brush)o;
					}
					if (o is Context.FontParam)
					{
						context.font = (Context.FontParam)o;
					}
				}
			}

		}

		public override string ToString()
		{
			string s;
			if ((uint)index >= 0x80000000)
				s = string.Format("; StockObject {0}", (StockObject)(uint)index);
			else
				s = string.Format("; Index: {0}", index);
			return base.ToString() + s;
		}
	}

}
