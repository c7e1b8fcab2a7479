/*
 * Loads EMF symbol files from the Images folder under InstalledInfo.BaseDirectory and renders each
 * into WPF BitmapSource objects, recolouring their pure black geometry either to gray or to a side
 * colour (blue for left, red for right). AudiogramData.CreateAudiogramSymbols has to run before
 * its public fields are read, because until then every field is null. Emfutilities does the
 * conversion: it draws the metafile through an ImageAttributes remap table onto a GDI+ bitmap,
 * then hands the HBITMAP to WPF interop. Several fields are filled by reusing an already rendered
 * BitmapSource instead of rendering again. The other helpers recolour into a new metafile, or
 * rasterize a metafile into a BitmapImage.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using BriteMex.Utility;

using Image = System.Drawing.Image;
using Color = System.Drawing.Color;


namespace BriteMex.Plugin.Shared.Vsm.UI.ComponentsWpf
{
	/// <summary>
	/// Holds audiogram point symbols, mostly in pairs: a gray variant for inactive curves and a
	/// variant with the side colour, whose field name ends in Color.
	/// </summary>
	public class AudiogramData
	{
		#region AudiogramGraphicSymbols

		public BitmapSource AudiogramLinePointSymbolLeftHtl;
		public BitmapSource AudiogramLinePointSymbolLeftHtlColor;

		public BitmapSource SimulatorLinePointSymbolLeftHtl;
		public BitmapSource SimulatorLinePointSymbolLeftHtlColor;
		public BitmapSource zeroAudiogramLinePointSymbolLeftHtlColor;

		public BitmapSource AudiogramLinePointSymbolRightHtl;
		public BitmapSource AudiogramLinePointSymbolRightHtlColor;

		public BitmapSource audiogramLinePointSymbolLeftUcl;
		public BitmapSource audiogramLinePointSymbolLeftUclColor;

		public BitmapSource audiogramLinePointSymbolLeftPredictedUcl;
		public BitmapSource audiogramLinePointSymbolLeftPredictedUclColor;
		public BitmapSource zeroAudiogramLinePointSymbolLeftUclColor;

		public BitmapSource audiogramLinePointSymbolRightUcl;
		public BitmapSource audiogramLinePointSymbolRightPredictedUcl;
		public BitmapSource audiogramLinePointSymbolRightUclColor;
		public BitmapSource audiogramLinePointSymbolRightPredictedUclColor;
		public BitmapSource zeroAudiogramLinePointSymbolRightUclColor;
		
		public BitmapSource AudiogramLinePointSymbolLeftPredictedAidedHtl;
		public BitmapSource AudiogramLinePointSymbolLeftPredictedAidedHtlColor;

		public BitmapSource AudiogramLinePointSymbolRightPredictedAidedHtl;
		public BitmapSource AudiogramLinePointSymbolRightPredictedAidedHtlColor;

		#endregion AudiogramGraphicSymbols

		/// <summary>
		/// These colours are static, so they are shared by every AudiogramData, and any change to
		/// them only shows up in bitmaps rendered by later CreateAudiogramSymbols calls.
		/// </summary>
		private static Color colorLeft = Color.Blue;
		private static Color colorRight = Color.Red;
		private static Color colorInactive = Color.Gray;

		public void CreateAudiogramSymbols()
		{
			// The path depends on the installation directory, not on the current working
			// directory.
			string path = Path.Combine(InstalledInfo.BaseDirectory, "Images");

			string fullpath = Path.Combine(path, "24.emf");
			// Each variant loads the file again through Image.FromFile. A missing file throws
			// FileNotFoundException, and a file that is not a metafile fails the Metafile cast
			// with InvalidCastException, which stops every later assignment.
			AudiogramLinePointSymbolLeftHtl = Emfutilities.ToBitmapWithSymbolColor((System.Drawing.Imaging.Metafile)Image.FromFile(fullpath, true), colorInactive);
			AudiogramLinePointSymbolLeftHtlColor = Emfutilities.ToBitmapWithSymbolColor((System.Drawing.Imaging.Metafile)Image.FromFile(fullpath, true), colorLeft);

			// These fields point at the same BitmapSource instances as the audiogram fields, so
			// both names always show identical images.
			SimulatorLinePointSymbolLeftHtl = AudiogramLinePointSymbolLeftHtl;
			SimulatorLinePointSymbolLeftHtlColor = AudiogramLinePointSymbolLeftHtlColor;
			zeroAudiogramLinePointSymbolLeftHtlColor = AudiogramLinePointSymbolLeftHtlColor;

			fullpath = Path.Combine(path, "65.emf");
			AudiogramLinePointSymbolRightHtl = Emfutilities.ToBitmapWithSymbolColor((System.Drawing.Imaging.Metafile)Image.FromFile(fullpath, true), colorInactive);
			AudiogramLinePointSymbolRightHtlColor = Emfutilities.ToBitmapWithSymbolColor((System.Drawing.Imaging.Metafile)Image.FromFile(fullpath, true), colorRight);

			// The one file 141.emf backs both the left and the right UCL symbols; only the remap
			// colour differs between them.
			fullpath = Path.Combine(path, "141.emf");
			audiogramLinePointSymbolLeftUcl = Emfutilities.ToBitmapWithSymbolColor((System.Drawing.Imaging.Metafile)Image.FromFile(fullpath, true), colorInactive);
			audiogramLinePointSymbolLeftUclColor = Emfutilities.ToBitmapWithSymbolColor((System.Drawing.Imaging.Metafile)Image.FromFile(fullpath, true), colorLeft);
			audiogramLinePointSymbolLeftPredictedUcl = audiogramLinePointSymbolLeftUcl;
			audiogramLinePointSymbolLeftPredictedUclColor = audiogramLinePointSymbolLeftUclColor;
			zeroAudiogramLinePointSymbolLeftUclColor = audiogramLinePointSymbolLeftUcl;

			// Unlike the left side, the right predicted UCL symbols are separate renders of the
			// same file and colour rather than aliases.
			audiogramLinePointSymbolRightUcl = Emfutilities.ToBitmapWithSymbolColor((System.Drawing.Imaging.Metafile)Image.FromFile(fullpath, true), colorInactive);
			audiogramLinePointSymbolRightPredictedUcl = Emfutilities.ToBitmapWithSymbolColor((System.Drawing.Imaging.Metafile)Image.FromFile(fullpath, true), colorInactive);
			audiogramLinePointSymbolRightUclColor = Emfutilities.ToBitmapWithSymbolColor((System.Drawing.Imaging.Metafile)Image.FromFile(fullpath, true), colorRight);
			audiogramLinePointSymbolRightPredictedUclColor = Emfutilities.ToBitmapWithSymbolColor((System.Drawing.Imaging.Metafile)Image.FromFile(fullpath, true), colorRight);
			zeroAudiogramLinePointSymbolRightUclColor = audiogramLinePointSymbolRightUclColor;

			fullpath = Path.Combine(path, "PredictedAidedLeft.emf");
			AudiogramLinePointSymbolLeftPredictedAidedHtl = Emfutilities.ToBitmapWithSymbolColor((System.Drawing.Imaging.Metafile)Image.FromFile(fullpath, true), colorInactive);
			AudiogramLinePointSymbolLeftPredictedAidedHtlColor = Emfutilities.ToBitmapWithSymbolColor((System.Drawing.Imaging.Metafile)Image.FromFile(fullpath, true), colorLeft);

			fullpath = Path.Combine(path, "PredictedAidedRight.emf");
			AudiogramLinePointSymbolRightPredictedAidedHtl = Emfutilities.ToBitmapWithSymbolColor((System.Drawing.Imaging.Metafile)Image.FromFile(fullpath, true), colorInactive);
			AudiogramLinePointSymbolRightPredictedAidedHtlColor = Emfutilities.ToBitmapWithSymbolColor((System.Drawing.Imaging.Metafile)Image.FromFile(fullpath, true), colorRight);

		}
	}

	public static class Emfutilities
	{

		/// <summary>
		/// Renders the metafile's Bounds region onto a bitmap the size of the metafile, replacing
		/// black with the given colour, and wraps the result as a BitmapSource.
		/// </summary>
		public static BitmapSource ToBitmapWithSymbolColor(Metafile emf, Color color)
		{
			var imageAttributes = new ImageAttributes();
			// The remap only hits exact Color.Black (ARGB 255,0,0,0), so near-black pixels, such
			// as antialiased edges, keep their original colour.
			imageAttributes.SetRemapTable(new[]
			{
				new ColorMap
				{
					NewColor = color,
					OldColor = Color.Black
				}
			});

			var header = emf.GetMetafileHeader();
			var width = header.Bounds.Width;	// this value represents the 'marginal grey area' of the EMF image
			var height = header.Bounds.Height;	// this value represents the 'marginal grey area' of the EMF image
			// The source rectangle is the header Bounds and the destination starts at 0,0, so the
			// content gets shifted to the origin. For example, with Bounds (10, 20, 100, 50), the
			// source area x 10–110 and y 20–70 lands at x 0–100 and y 0–50 on the bitmap.
			var rect = new System.Drawing.Rectangle(0, 0, width, height);
			using (var bitmap = new System.Drawing.Bitmap(emf.Width, emf.Height))
			{
				// Matching the metafile's DPI keeps the pixel-unit drawing at the metafile's own
				// scale.
				bitmap.SetResolution(emf.HorizontalResolution, emf.VerticalResolution);
				using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
				{
					graphics.DrawImage(emf, rect, header.Bounds.Left, header.Bounds.Top, header.Bounds.Width, header.Bounds.Height, System.Drawing.GraphicsUnit.Pixel, imageAttributes);
					// The return sits inside both using blocks, so the bitmap and the graphics are
					// disposed only after the BitmapSource has been created from the HBITMAP.
					return Imaging.CreateBitmapSourceFromHBitmap(bitmap.GetHbitmap(), IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
				}
			}
		}

		/// <summary>
		/// Reads "test.jpg" relative to the process's current directory, re-encodes it as JPEG in
		/// memory, and loads a BitmapImage from those bytes.
		/// </summary>
		public static BitmapImage ToBitmapSource()
		{
			var fileStream = File.Open("test.jpg", FileMode.Open);
			var bitmap = new System.Drawing.Bitmap(fileStream);
			var bitmapImage = new BitmapImage();

			using (fileStream)
			using (var memory = new MemoryStream())
			{
				bitmap.Save(memory, ImageFormat.Jpeg);
				bitmapImage.BeginInit();

				// ToArray hands the BitmapImage its own copy of the bytes, which does not depend
				// on `memory`, disposed when the using block ends.
				bitmapImage.StreamSource = new MemoryStream(memory.ToArray());
				bitmapImage.EndInit();
			}
			return bitmapImage;
		}
		/// <summary>
		/// Set the symbol color to a metafile (all black colored geometry in the symbol is recoloured). 
		/// Supported image type: EMF.
		/// </summary>
		public static Metafile SetSymbolColor(Metafile sourceMetafile, Color color)
		{
			Metafile newmetafile;
			var imageAttributes = new ImageAttributes();
			imageAttributes.SetRemapTable(new[]
			{
				new ColorMap
				{
					NewColor = color,
					OldColor = Color.Black
				}
			});

			var header = sourceMetafile.GetMetafileHeader();
			var width = header.Bounds.Width;	// this value represents the 'marginal grey area' of the EMF image
			var height = header.Bounds.Height;	// this value represents the 'marginal grey area' of the EMF image
			var rect = new System.Drawing.Rectangle(0, 0, width, height);
			using (var graphics = WpfControlHost.CreateGraphics())
			{
				// The device context of a WPF-host Graphics is the reference device for recording
				// the new metafile, with rect given in pixels.
				var hdc = graphics.GetHdc();

                newmetafile = new Metafile(hdc, rect, MetafileFrameUnit.Pixel);

				using (var drawgraphics = System.Drawing.Graphics.FromImage(newmetafile))
				{
					drawgraphics.DrawImage(sourceMetafile, rect, header.Bounds.Left, header.Bounds.Top, header.Bounds.Width, header.Bounds.Height, System.Drawing.GraphicsUnit.Pixel, imageAttributes);
					drawgraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

				}
				// The HDC is released only after the new metafile has been created and its drawing
				// Graphics disposed.
				graphics.ReleaseHdc(hdc);
			}
			return newmetafile;

		}

		/// <summary>
		/// Convert a System.Drawing.Imaging.Metafile image to a WPF BitmapImage.
		/// </summary>
		/// <param name="mimg">Metafile image to convert</param>
		public static BitmapImage ToBitmapSource(Metafile mimg)
		{
			BitmapImage bitmapImage;
			using (Stream memoryStream = new MemoryStream())
			{
				// Saving as PNG rasterizes the metafile, so the BitmapImage holds pixels rather
				// than vector data.
				mimg.Save(memoryStream, ImageFormat.Png);
				// The stream is rewound so the decoder reads from the first byte that was written.
				memoryStream.Position = 0;
				bitmapImage = new BitmapImage();
				bitmapImage.BeginInit();
				bitmapImage.StreamSource = memoryStream;
				bitmapImage.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
				// OnLoad makes EndInit read the whole stream, so the stream can be disposed when
				// the using block ends.
				bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
				bitmapImage.EndInit();

			}

			return bitmapImage;
		}
	}
}
