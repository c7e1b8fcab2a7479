/*
 * Handles a brush-creation record by storing a solid brush of the record's color, after color
 * substitution, in ObjectList under the record's object index, ready for later selection.
 */
using System.IO;
using System.Windows.Media;

namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
	public class EMR_CREATEBRUSHINDIRECT : EMFRecord
	{
		public int index;
		public LogBrushEx logBrush = null;


		protected void ReadIn(BinaryReader EMFBinaryReader)
		{
			index = EMFBinaryReader.ReadInt32();
			logBrush = new LogBrushEx(EMFBinaryReader);
		}

		public override void Interpret(Context context)
		{
			ReadIn(context.EMFBinaryReader);
			// Only logBrush.color takes part in building the brush.
			var color = Converters.IntToColor(logBrush.color);
			color = context.SubstituteColor(color);
			var b = new SolidColorBrush(color);
			if (context.ObjectList.ContainsKey(index))
				context.ObjectList[index] = b;
			else
				context.ObjectList.Add(index, b);
		}

		public override string ToString()
		{
			string s = string.Format("; Index: {0}; LogBrush ({1})", index, logBrush);
			return base.ToString() + s;
		}

	}
}
