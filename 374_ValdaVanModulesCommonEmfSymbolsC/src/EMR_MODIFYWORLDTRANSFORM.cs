/*
 * Reads a world-transform record and replaces context.scale with the transform's M11 and M22.
 * Every later point and pen width is multiplied by this scale.
 */
using System.IO;
using System.Windows;

namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
	public class EMR_MODIFYWORLDTRANSFORM : EMFRecord
	{
		public XForm xForm;
		private int modifyWorldTransformMode;

		protected void ReadIn(BinaryReader emfBinaryReader)
		{
			xForm = new XForm(emfBinaryReader);
			modifyWorldTransformMode = emfBinaryReader.ReadInt32();
		}

		public ModifyWorldTransformMode ModifyWorldTransformMode
		{
			get { return (ModifyWorldTransformMode) modifyWorldTransformMode; }
		}

		public Size Scale
		{
			// Offsets and shear terms are not kept: M11 0.5 and M22 2 turn the point (100, 40)
			// into (50, 80).
			get { return new Size(xForm.M11, xForm.M22); }
		}

		public override void Interpret(Context context)
		{
			ReadIn(context.EMFBinaryReader);
			context.scale = Scale;
		}

		public override string ToString()
		{
			string s = string.Format("; XForm: {0}; ModifyWorldTransformMode: ({1})", xForm,
				ModifyWorldTransformMode);
			return base.ToString() + s;
		}
	}
}
