/*
 * Handles a font-creation record by keeping only the face name and the absolute height in a
 * FontParam, stored under the record's index where SELECTOBJECT can make it the current font.
 */
using System;
using System.IO;

namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
	public class EMR_EXTCREATEFONTINDIRECTW : EMFRecord
	{
		public int index;
		public LogFontExDv elw;

		protected void ReadIn(BinaryReader EMFBinaryReader)
		{
			index = EMFBinaryReader.ReadInt32();
			elw = new LogFontExDv(EMFBinaryReader);
		}


		public override void Interpret(Context context)
		{
			ReadIn(context.EMFBinaryReader);
			Context.FontParam ft = new Context.FontParam();
			// The sign is dropped, so heights of -12 and 12 both give 12.
			ft.height = Math.Abs(elw.logFontEx.logFont.LfHeight);
			ft.FontFamilyName = elw.logFontEx.logFont.lfFaceName;
			if (context.ObjectList.ContainsKey(index))
				context.ObjectList[index] = ft;
			else
				context.ObjectList.Add(index, ft);
		}
		public override string ToString()
		{
			string s = string.Format("; index:{0}; Elw:({1}))", index, elw);
			return base.ToString() + s;
		}

	}

}
