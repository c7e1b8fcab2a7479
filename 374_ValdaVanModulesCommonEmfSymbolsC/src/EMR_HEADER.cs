/*
 * Parses the EMF header record and starts a new output canvas sized from the header's frame
 * rectangle.
 */
using System.IO;
using System.Windows.Controls;

namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
	[System.CLSCompliant(false)]
	public class EMR_HEADER : EMFRecord
	{
#pragma warning disable 3001
		public RectL bounds;
		public RectL frame;

		public uint recordSignature;
		public uint Version;
		public uint bytesCount;
		public uint records;
		public ushort handles;
		public ushort reserved;
		public uint nDescription;
		public uint offDescription;
		public uint nPalEntries;
		public SizeL device;
		public SizeL millimeters;
		protected void ReadIn(BinaryReader EMFBinaryReader)
		{
			// Fields are read in the header's on-disk order; reordering any read shifts every
			// later field.
			bounds = new RectL(EMFBinaryReader);
			frame = new RectL(EMFBinaryReader);

			recordSignature = EMFBinaryReader.ReadUInt32();
			Version = EMFBinaryReader.ReadUInt32();
			bytesCount = EMFBinaryReader.ReadUInt32();
			records = EMFBinaryReader.ReadUInt32();
			handles = EMFBinaryReader.ReadUInt16();
			reserved = EMFBinaryReader.ReadUInt16();
			nDescription = EMFBinaryReader.ReadUInt32();
			offDescription = EMFBinaryReader.ReadUInt32();
			nPalEntries = EMFBinaryReader.ReadUInt32();

			device = new SizeL(EMFBinaryReader);
			millimeters = new SizeL(EMFBinaryReader);
		}

		/// <summary>
		/// Used by ToString to show the signature as a FormatSignature value.
		/// </summary>
		private FormatSignature RecordSignature { get { return (FormatSignature)(int)recordSignature; } }

		public override void Interpret(Context context)
		{
			ReadIn(context.EMFBinaryReader);
			// Each header record replaces the canvas, so shapes drawn before it are not in the
			// result.
			context.canvas = new Canvas();
			// The frame is in hundredths of a millimetre. Dividing by 1000 and then 2.54 turns it
			// into inches, and 96 turns inches into DIPs, so a frame 2540 wide gives about 96.
			context.canvas.Width = 96 * (frame.Right - frame.Left) / 1000 / 2.54;
			context.canvas.Height = 96 * (frame.Bottom - frame.Top) / 1000 / 2.54;
		}

		public override string ToString()
		{
			string s = string.Format("; Bounds: {0}; Frame: {1}; REcordSignature: {2}; Version {3};Records:{4}\n\t;", bounds, frame, RecordSignature, Version, records);
			s += string.Format("Bytes: {0}; Handles: {1}; nDescription: {2}; offDescription: {3}, nPalEntries:{4}", bytesCount, handles, nDescription, offDescription, nPalEntries);
			s += string.Format("; Device: {0}; Millimeters: {1}", device, millimeters);
			return base.ToString() + s;
		}
#pragma warning restore 3001
	}
}
