using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BriteMex.D3DBase;
using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;

using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using SizeF = System.Drawing.SizeF;
using BitmapInterpolationMode = Microsoft.WindowsAPICodePack.DirectX.Direct2D1.BitmapInterpolationMode;
using AntialiasMode = Microsoft.WindowsAPICodePack.DirectX.Direct2D1.AntialiasMode;
using TextAntialiasMode = Microsoft.WindowsAPICodePack.DirectX.Direct2D1.TextAntialiasMode;

namespace BriteMex.BaseGraph
{
	//===========================================================================
	/// <summary>
	/// Quirk
	/// If Image is too large, it cannot be scrolled and drawn beyond a region
	/// </summary>
	//---------------------------------------------------------------------------
	public class LinePointSymbol : IDisposable
	{
		private const BitmapInterpolationMode LinePointSymbolInterpolationMode = BitmapInterpolationMode.NearestNeighbor;
		private const AntialiasMode LinePointSymbolAntialiasMode = AntialiasMode.Aliased;
		private const TextAntialiasMode LinePointSymbolTextAntialiasMode = TextAntialiasMode.Aliased;

		private Bitmap bmpCache = null;
		private D2DBitmap D2dBitmapCache = null;

		private Image image;
		private SizeF imageSize = new SizeF(16f, 16f);

		//---------------------------------------------------------------------------
		// (Constructor)
		//---------------------------------------------------------------------------
		public LinePointSymbol(Image image)
		{
			if (image == null)
			{
				throw new ArgumentNullException("image");
			}

			this.image = image;
			this.Invalidate();
		}

		//---------------------------------------------------------------------------
		// Public Properties
		//---------------------------------------------------------------------------
		public Image Image
		{
			get { return this.image; }
			set
			{
				this.image = value;
				// Caches are cleared before Invalidated is raised, so a handler that repaints at
				// once draws from the new image.
				this.ResetSurface();
				this.Invalidate();
			}
		}

		public SizeF ImageSize
		{
			get { return this.imageSize; }
			set
			{
				//----------------------------------
				// Judge
				//----------------------------------
				if (this.imageSize == value)
				{
					// An unchanged size returns before the caches are cleared, so nothing is
					// rebuilt and Invalidated is not raised.
					return;
				}

				//----------------------------------
				// Resetting
				//----------------------------------
				this.imageSize = value;
				this.ResetSurface();
				this.Invalidate();
			}
		}

		//===========================================================================
		// Draw to Control
		//---------------------------------------------------------------------------
		public void Draw(PaintEventArgs e, Point screenPoint)
		{
			//---------------------------------
			// Parameter judge
			//---------------------------------
			if (e == null || e.Graphics == null)
			{
				// Also thrown, with the name "e", when e.Graphics is null.
				throw new ArgumentNullException("e");
			}

			//---------------------------------
			// Check lower limit
			//---------------------------------
			if (this.ImageSize.IsEmpty)
			{
				// SizeF.IsEmpty holds only when width and height are both 0. A size of 0 by 16
				// still draws, rounded to 1 by 17.
				return;
			}

			//==================================
			// Drawing with size.Height of bitmap cache
			// Judge
			// Judge of D2D in Draw overload, 
			// imageSize is in dot units regardless of global / physical pixels
			//==================================
			//---------------------------------
			// Round up first
			//---------------------------------
			var imageSize = new SizeF(this.RoundToOdd(this.ImageSize.Width),
									  this.RoundToOdd(this.ImageSize.Height));
			// With the odd size, the rectangle is centered on the point. Point (100,50) and size
			// 16 give rect (92,42,17,17), and column 100 is the middle of the 17.
			var rect = new Rectangle(screenPoint.X - (int)(imageSize.Width / 2f),
									 screenPoint.Y - (int)(imageSize.Height / 2f),
									 (int)imageSize.Width,
									 (int)imageSize.Height);

			//---------------------------------
			// Create bitmap cache
			//---------------------------------
			if (this.bmpCache == null)
			{
				// The cache is built once, at the height of the first draw, and reused by later
				// calls. Only the Image and ImageSize setters and Dispose clear it, and DrawImage
				// stretches it into rect each time.
				this.bmpCache = D2DUtility.ScaleBitmap(this.image, rect.Height, Color.Transparent, colorKey);
			}

			//---------------------------------
			// Draw
			//---------------------------------
			e.Graphics.DrawImage(this.bmpCache, rect);
		}

		//===========================================================================
		// Integrate GDI / D2D drawing into Draw method as object type generic
		//---------------------------------------------------------------------------
		public void Draw<T>(T drawObject, Point point)
		{
			// A T that is neither PaintEventArgs nor RenderTarget matches no branch, and nothing
			// is drawn.
			PaintEventArgs gdiTarget = drawObject as PaintEventArgs;
			RenderTarget d2dTarget = drawObject as RenderTarget;

			//----------------------
			// GDI
			//----------------------
			if (gdiTarget != null)
			{
				Draw(gdiTarget, point);
				return;
			}

			//----------------------
			// D2D
			//----------------------
			if (d2dTarget != null)
			{
				Draw(d2dTarget, D2DUtility.CreatePoint2F(point));
				return;
			}
		}

		//=======================================================================
		// Draw by D2D
		//-----------------------------------------------------------------------
		public void Draw(RenderTarget renderTarget, Point2F screenPoint)
		{
			//-------------------------
			// Check lower limit
			//-------------------------
			if (this.ImageSize.IsEmpty)
			{
				return;
			}

			//--------------------------------
			// Round up first in dot unit
			//--------------------------------
			var imageSize = new SizeF(this.RoundToOdd(this.ImageSize.Width),
									  this.RoundToOdd(this.ImageSize.Height));

			//----------------------
			// Image Rectangle
			//----------------------
			RectF imageRect = new RectF((float)Math.Ceiling(screenPoint.X - imageSize.Width / 2f),
										(float)Math.Ceiling(screenPoint.Y - imageSize.Height / 2f),
										(float)Math.Ceiling(screenPoint.X + imageSize.Width / 2f),
										(float)Math.Ceiling(screenPoint.Y + imageSize.Height / 2f));

			//-------------------------------------------------------
			// Create bitmap cache
			//-------------------------------------------------------
			if (this.D2dBitmapCache == null)
			{
				// imageRect holds left, top, right, bottom. Taking the ceiling of each edge keeps
				// an integer point in line with the GDI rect: x 100 with width 17 gives 91.5 to
				// 108.5, so 92 to 109. The bitmap is built against the render target of the first
				// call and reused on later calls until ResetSurface clears it.
				this.D2dBitmapCache = D2DUtility.CreateD2DBitmap(renderTarget, this.image, imageRect, Color.Transparent);
			}

			//----------------------
			// Draw
			//----------------------
			renderTarget.DrawBitmap(this.D2dBitmapCache, 1f, BitmapInterpolationMode.NearestNeighbor, imageRect);
		}

		//===========================================================================
		// Event when restoring surface
		// Nothing is done here
		//-------------------------------------------------------------------------
		public void SurfaceRestored()
		{
			//Nothing is done because it is not interlocked with New Surface Device.
		}

		//=========================================================================
		//                                                              ResetSurface
		//-------------------------------------------------------------------------
		private void ResetSurface()
		{
			//---------------
			// GDI
			//---------------
			if (this.bmpCache != null)
			{
				this.bmpCache = null;
			}

			//---------------
			// D2D
			//---------------
			if (this.D2dBitmapCache != null)
			{
				// The D2D bitmap holds Direct2D resources, so it is disposed before the reference
				// is dropped.
				this.D2dBitmapCache.Dispose();
				this.D2dBitmapCache = null;
			}
		}

		//---------------------------
		// Constant of dummy color
		// Bitmap is OK as long as it can specify one transparent color
		// therefore nothing may come out just because it set by unsuitable palette like Black
		// For the time being, we are using screen colors (Window color)
		// Use white (most often specified by MapInfo)
		// This code does not include color exclusion.
		// However, since it seems that MapInfo specifies a white opaque image all over,
		// it seems that it should be fine
		//---------------------------
		private readonly static KnownColor colorKeyValue = KnownColor.White;
		private readonly static Color colorKey = Color.FromKnownColor(colorKeyValue);

		//===========================================================================
		/// <summary>
		/// Judge whether the line point is near the PointF group
		/// </summary>
		//---------------------------------------------------------------------------
		public bool IsNearby(PointF[] linePoints, Point screenPoint)
		{
			//-----------------
			// Parameter check
			//-----------------
			if (linePoints == null)
			{
				throw new ArgumentNullException("linePoints");
			}

			//----------------------------
			// Create Mark point area
			// Precision 72 dpi
			//----------------------------
			using (var rangePath = new GraphicsPath())
			{
				// The hit area comes from GetImageScreenRectangle, which reads ImageSize as points
				// at the screen resolution. It is not the dot-sized rect the Draw methods use.
				using (var screenGraphics = Graphics.FromHwnd(IntPtr.Zero))
				{
					rangePath.AddRectangle(this.GetImageScreenRectangle(screenPoint, screenGraphics));
				}

				//-----------------------------
				// Judge whether it is within the area
				//-----------------------------
				foreach (var linePoint in linePoints)
				{
					if (rangePath.IsVisible(linePoint))
					{
						return true;
					}
				}
			}
			// An empty array, or no point inside the area, gives false.
			return false;
		}

		//=========================================================================
		// Round up to odd number
		// GDI of ImageSize passed from outside
		//-------------------------------------------------------------------------
		private float RoundToOdd(float value)
		{
			// Always yields an odd value, so the marker has a single center pixel on the point.
			// For example, 16 becomes 17, 15 stays 15 and 0.4 becomes 1. Truncation goes toward
			// zero, so -3 becomes -1.
			return (float)Math.Truncate(value / 2) * 2 + 1;
		}

		//=========================================================================
		// Return the rectangle of the display bitmap
		// It is PointF because the tip is on the coordinates of the point,
		// but it returns a coordinate with Round up for the bitmap size
		//-------------------------------------------------------------------------
		private Rectangle GetImageScreenRectangle(Point screenPoint, Graphics g)
		{
			//-------------------------
			// Physical Image Size
			// ImageSize is in dot unit, and also designated as point unit, 
			// so multiply 1/72
			//-------------------------
			var imageInch = new SizeF(ImageSize.Width / 72, ImageSize.Height / 72);

			//-------------------------
			// Physical screen Resolution
			//-------------------------
			var screenPerInch = PhysicalPerLogical(g);

			//----------------------------------------
			// RoundToOdd => Round up to odd number
			// Imagesize original X Display screen resolution / Screen scale
			//----------------------------------------
			var size = new SizeF(RoundToOdd(imageInch.Width * g.DpiX / screenPerInch.Width),
								 RoundToOdd(imageInch.Height * g.DpiY / screenPerInch.Height));

			// ImageSize 16 with page unit Pixel at 96 dpi gives 16/72*96/1 = 21.3, so 21, and rect
			// (90,40,21,21) for point (100,50). With page unit Point the divisor is 96/72, giving
			// 16, so 17.
			return new Rectangle(screenPoint.X - (int)(size.Width / 2),
								 screenPoint.Y - (int)(size.Height / 2),
								 (int)size.Width,
								 (int)size.Height);
		}

		//=========================================================================
		// Physical pixel count / logical pixel count
		// Unit => The number of logical pixels to display one character
		//-------------------------------------------------------------------------
		private static SizeF PhysicalPerLogical(Graphics g)
		{
			// Returns device pixels per one page unit, so 96 dpi in Millimeter gives 3.78. World
			// is treated as Pixel, and any other unit throws ArgumentException.
			switch (g.PageUnit)
			{
				case GraphicsUnit.World:
				case GraphicsUnit.Pixel:
					//-------------
					// dpi / dpi
					//-------------
					return new SizeF(1f, 1f);

				case GraphicsUnit.Inch:
					//-------------
					// 96 / 1
					//-------------
					return new SizeF(g.DpiX, g.DpiY);

				case GraphicsUnit.Millimeter:
					//-------------
					// 96 / 25.4
					//-------------
					return new SizeF(g.DpiX / 25.4f, g.DpiY / 25.4f);

				case GraphicsUnit.Point:
					//-------------
					// 96 / 72
					//-------------
					return new SizeF(g.DpiX / 72f, g.DpiY / 72f);

				case GraphicsUnit.Display:
					//-------------
					// 96 / 75
					//-------------
					return new SizeF(g.DpiX / 75f, g.DpiY / 75f);

				case GraphicsUnit.Document:
					//-------------
					// 96 / 300
					//-------------
					return new SizeF(g.DpiX / 300f, g.DpiY / 300f);

				default:
					throw new ArgumentException();
			}
		}

		//---------------------------
		// Event Receiver from LinePoint
		//---------------------------
		public event EventHandler Invalidated;

		//-------------------------
		// Call Event Invalidated
		//-------------------------
		private void Invalidate()
		{
			if (this.Invalidated != null)
			{
				// EventArgs is passed as null, so handlers must not read it.
				this.Invalidated(this, null);
			}
		}

		/// <summary>
		/// Class destructor that releases resources
		/// </summary>
		~LinePointSymbol()
		{
			//Call dispose with disposing as true
			this.Dispose(true);
		}

		//---------------------------
		// IDisposable implementation
		//---------------------------
		public void Dispose()
		{
			//Pass true to call all explicit and implicit dispose
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		//===========================================================================
		// Internal Resource Release (only when disposing is true)
		//---------------------------------------------------------------------------
		protected virtual void Dispose(bool disposing)
		{
			// The flag makes later calls do nothing. With disposing false, nothing is released.
			if (!this.disposed && disposing)
			{
				//Set a flag indicating that dispose execution is finalized
				this.disposed = true;

				//--------------------------------
				// Release all resources
				//--------------------------------
				this.ResetSurface();
			}
		}

		//---------------------------
		// Field
		//---------------------------
		private bool disposed = false;

		[DllImport("gdi32.dll")]
		private static extern bool BitBlt(IntPtr hdc, int nXDest, int nYDest, int nWidth,
										 int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, uint dwRop);
		//===================================
		// Copy operation code for BitBlt device
		//-----------------------------------
		private enum RasterOperations : uint
		{
			SRCCOPY = 0x00CC0020,	//  Destination = source image
			SRCPAINT = 0x00EE0086,	//  Destination = destination image | source image
			SRCAND = 0x008800C6,	//  Destination = destination image & source image
			SRCINVERT = 0x00660046,	//  Destination = destination image ^ source image
			SRCERASE = 0x00440328,	//  Destination = source image & (inverted) destination image
			NOTSRCCOPY = 0x00330008,//  Destination = (inverted) source image
			NOTSRCERASE = 0x001100A6,//  Destination = (inverted) source image & (inverted) destination image
			MERGECOPY = 0x00C000CA,	//  Destination = source image & pattern
			MERGEPAINT = 0x00BB0226,//  Destination = (inverted) source image | destination image
			PATCOPY = 0x00F00021,	//  Destination = pattern
			PATPAINT = 0x00FB0A09,	//  Destination = pattern | (inverted) source image | destination image
			PATINVERT = 0x005A0049,	//  Destination = pattern ^ destination image
			DSTINVERT = 0x00550009,	//  Destination = (inverted) destination image
			BLACKNESS = 0x00000042,	//  Destination = black
			WHITENESS = 0x00FF0062,	//  Destination = white
		}

		[DllImport("user32.dll", ExactSpelling = true)]
		internal static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		[DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
		internal static extern IntPtr CreateCompatibleDC(IntPtr hDC);
	}
}
