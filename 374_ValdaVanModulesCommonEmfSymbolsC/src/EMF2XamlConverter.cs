/*
 * Turns an EMF stream into a WPF Canvas. Records are read in sequence into a shared Context until
 * EMR_EOF, then the drawn canvas is placed inside an outer canvas trimmed by 20 percent of its
 * size on each side.
 */
using System.IO;
using System.Text;
using System.Windows.Controls;
using System.Windows.Media;

namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{

	public class EMF2XamlConverter
	{
		public Canvas Interpret(Stream stream, Color symbolColor, Color transparentColor)
		{
			var context = new Context() { symbolColor = symbolColor, transparentColor = transparentColor };
			context.EMFBinaryReader = new BinaryReader(stream, Encoding.Unicode);

			var emf = new EMFRecord();
			emf.TopInterpret(context);
			// The first record read must be the header, since that is what creates context.canvas,
			// which the trimming below uses.
			while (context.Record.RecordType != EMFRecordType.EMR_EOF)
			{
				// Seeks to the record's stored start plus its declared size, skipping any payload
				// the handler left unread.
				SkipHeader(context.EMFBinaryReader, context.Record);
				emf.TopInterpret(context);
			}
			Canvas resizeCanvas = new Canvas() { SnapsToDevicePixels = false, UseLayoutRounding = false };

			// shrink a bit in order to get rid of border
			double wadj = context.canvas.Width * 0.20;
			// For a canvas 100 wide, wadj is 20, the outer width is 60, and the inner canvas is
			// shifted left by 22.
			resizeCanvas.Width = context.canvas.Width - 2 * wadj;
			context.canvas.SetValue(Canvas.LeftProperty, -wadj - 2);

			// Height trim uses its own height-based margin.
			double hadj = context.canvas.Height * 0.20;
			resizeCanvas.Height = context.canvas.Height - 2 * hadj;
			context.canvas.SetValue(Canvas.TopProperty, -hadj - 2);

			resizeCanvas.Children.Add(context.canvas);

			return resizeCanvas;
		}

		private void SkipHeader(BinaryReader eMFBinaryReader, EMFRecord header)
		{
			if (eMFBinaryReader == null)
				return;

			if (header == null)
				return;
			if (header.Size <= 0)
				header.Size = 8;
			switch (header.RecordType)
			{
				case EMFRecordType.EMR_EOF:
					break;
				default:
					// just go to the next record
					eMFBinaryReader.BaseStream.Seek(header.Seek + header.Size, SeekOrigin.Begin);
					break;
			}
		}
	}
}
