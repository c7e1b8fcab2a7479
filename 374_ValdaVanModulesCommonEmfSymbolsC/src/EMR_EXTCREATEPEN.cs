/*
 * Handles an extended pen-creation record. It reads the fixed fields, builds a WPF Pen from the
 * pen's color and width, and stores it under the record's object index.
 */
using System.IO;
using System.Windows.Media;

namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
	[System.CLSCompliant(false)]
	public class EMR_EXTCREATEPEN : EMFRecord
	{
		public int index;
		public uint offBmi;
		public uint cbBmi;
		public uint offBits;
		public uint cbBits;
		public LogPenEx elp;


		protected void ReadIn(BinaryReader EMFBinaryReader)
		{
			index = EMFBinaryReader.ReadInt32();
			// These four fields come before elp in the record, so they must be read first for elp
			// to parse from the right offset.
			offBmi = EMFBinaryReader.ReadUInt32();
			cbBmi = EMFBinaryReader.ReadUInt32();
			offBits = EMFBinaryReader.ReadUInt32();
			cbBits = EMFBinaryReader.ReadUInt32();
			elp = new LogPenEx(EMFBinaryReader);
		}


		public override void Interpret(Context context)
		{
			ReadIn(context.EMFBinaryReader);
			var color = Converters.IntToColor((int)elp.colorRef);
			color = context.SubstituteColor(color);
			// Width uses the horizontal scale in force when the pen is created: width 4 with scale
			// 0.5 gives a thickness of 2.
			var width = elp.width * context.scale.Width;
			var pen = new Pen(new SolidColorBrush(color), width);

			if (context.ObjectList.ContainsKey(index))
				context.ObjectList[index] = pen;
			else
				context.ObjectList.Add(index, pen);
		}

		public override string ToString()
		{
			string s = string.Format("; index:{0}; offBmi:{1}, cbBmi:{2}, offBits:{3}, cbBits:{4}, elp:({5})", index, offBmi, cbBmi, offBits, cbBits, elp);
			return base.ToString() + s;
		}

	}
}
