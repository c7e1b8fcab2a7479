using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using BriteMex.Kernel.Data.Types;
using BriteMex.Plugin;
using BriteMex.Utility;

namespace BriteMex.Kernel.UI.Reporting
{
	internal class ImageBuilder
	{
		private const string XPathWidth = "@width";
		private const string XPathHeight = "@height";
		private const string XPathSrc = "@src";
		private const int DefaultSize = 32;

		// Caches of created print elements and resolved actions.
		private readonly IDictionary<string, object> _printElementCache;
		private readonly IDictionary<string, IAction[]> _actionCache;

		// Caches for user- and configuration options.
		private readonly IPersister _userSettings;
		private readonly IPersister _configOptions;

		private readonly ActionResolve _actionResolver;

		private static Graphics _graphics = CreateMeasurementGraphics();

		public ImageBuilder(
			IDictionary<string, object> printElementCache,
			IDictionary<string, IAction[]> actionCache,
			IPersister userSettings,
			IPersister configOptions,
			ActionResolve actionResolver)
		{
			_printElementCache = printElementCache;
			_actionCache = actionCache;
			_userSettings = userSettings;
			_configOptions = configOptions;
			_actionResolver = actionResolver;
		}

		/// <summary>
		/// Create a graph object based on the type name. The type name must be the full .NET name;
		/// the assembly is loaded from the file named after the type's namespace.
		/// </summary>
		/// <param name="typeName"></param>
		/// <returns></returns>
		private static IGraphBase CreateGraphType(string typeName)
		{
			// The text before the last dot names the assembly file, e.g. "Charts.Bar.BarGraph"
			// loads "Charts.Bar.dll". A name with no dot yields null, so the caller shows the
			// error image.
			var idx = typeName.LastIndexOf('.');
			if (idx < 0)
				return null;

			var className = typeName.Remove(idx) + ".dll";

			var dllFilename = Path.Combine(InstalledInfo.BaseDirectory, className);

			object instance = null;
			try
			{
				instance = Assembly.LoadFrom(dllFilename).CreateInstance(typeName);
			}
			catch (FileNotFoundException)
			{
				return null;
			}
			catch (FileLoadException)
			{
				return null;
			}
			catch (TargetInvocationException ex)
			{
				if (ex.InnerException is License.JalvetroLicenseException)
				{
					return null;
				}

				throw;
			}

			// A type that loads but does not implement IGraphBase also yields null.
			return instance as IGraphBase;
		}

		/// <summary>
		/// Recreates the printer measurement graphics.
		/// </summary>
		public void ClearCache()
		{
			// Printer settings can change between reports, so the measurement graphics are
			// rebuilt. All ImageBuilder instances share this static field.
			_graphics = CreateMeasurementGraphics();
		}

		private static Graphics CreateMeasurementGraphics()
		{
			try
			{
				return new System.Drawing.Printing.PrinterSettings().CreateMeasurementGraphics();
			}
			catch (NotImplementedException)
			{
				// Mono has no printer measurement graphics: measure on a bitmap instead.
				return Graphics.FromImage(new Bitmap(1, 1));
			}
		}

		public static double PrinterDpiX
		{
			get { return _graphics.DpiX; }
		}

		public static double PrinterDpiY
		{
			get { return _graphics.DpiY; }
		}

		/// <summary>
		/// Get option data based on the option type. Types starting with "Config." are looked up
		/// in the configuration options, other types in the user settings.
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		private object GetOptions(string type)
		{
			// "Config." is removed before the lookup, so "Config.Grid" reads key "Grid" from the
			// configuration options.
			if (type.StartsWith("Config."))
			{
				var optionType = type.Substring("Config.".Length);
				return _configOptions.GetCachedValue(optionType);
			}
			else if (type.StartsWith("")) // Keep "Options." for backward compatibility.
			{
				type = type.Substring("".Length);
				var value = _userSettings.GetCachedValue(type);
				if (value != null)
				{
					// A ValuePair is unwrapped to its view options before it reaches the graph.
					if (value is ValuePair) return ((ValuePair)value).ViewOptions;
					return value;
				}
			}
			return null;
		}

		/// <summary>
		/// Creates an image of the print element described by the template tag, or an error image
		/// when no graph can be created. The graph type is named by the tag's src attribute with
		/// its fully qualified class name.
		/// </summary>
		/// <param name="templateTag"></param>
		/// <returns></returns>
		public Image CreateImage(XPathNavigator templateTag)
		{
			var typeName = ConcreteContents.GetPluginTypeName(templateTag);
			var tag = templateTag.Clone();
			// Graph instances are cached per type name, so every tag with the same src shares one
			// instance. Options, actions and attributes are reassigned on each call, before
			// drawing.
			var graph = GetIGraph(templateTag);
			var nm = Utility.CreateXHtmlNamespaceManager(tag.NameTable);
			Image image;
			if (graph != null)
			{
				// The single-object options are set first. An IViewOptionEx graph then gets an
				// array with one entry per option type, in the same order.
				var opts = GetOptions(graph.OptionsType);
				((IViewOptions)graph).ViewOptions = opts;
				if (graph is IViewOptionEx)
				{
					// IViewOptionEx extends the number of options but still supports the old
					// interface. Based on the number of objects in the option types an equal
					// array of viewer options will be sent to the viewer
					var pResult = graph as IViewOptionEx;
					var optTypes = pResult.OptionTypes;
					var len = optTypes.Length;
					var ar = new object[len];
					for (var n = 0; n < len; n++)
					{
						ar[n] = GetOptions(optTypes[n]);
					}
					pResult.ViewOptions = ar;
				}

				// Actions are resolved on the plugin type name from ConcreteContents, not on the
				// src-derived name used for the cache key.
				var actions = _actionResolver(typeName, _actionCache);
				graph.Data = actions;

				image = DrawIGraph(graph, tag, nm);
			}
			else
			{
				// The error image is an embedded resource, so it is always available even when no
				// plugin file is.
				image = new Bitmap(typeof(ImageBuilder), "res.error.gif");
			}
			return image;
		}

		private IGraphBase GetIGraph(XPathNavigator templateTag)
		{
			var nm = Utility.CreateXHtmlNamespaceManager(templateTag.NameTable);
			var typeName = GetGraphTypeName(templateTag, nm);

			object graphObject;

			// A cached entry that is not an IGraphBase is treated as a miss. The new graph is then
			// added under the same key, so Add would throw if that key is already present.
			_printElementCache.TryGetValue(typeName, out graphObject);
			var graph = graphObject as IGraphBase;
			if (graph == null)
			{
				graph = CreateGraphType(typeName);
				if (graph != null)
				{
					_printElementCache.Add(typeName, graph);
				}
			}

			return graph;
		}

		private Image DrawIGraph(IGraphBase graph, XPathNavigator templateTag, XmlNamespaceManager nm)
		{
			// Only extended and WPF graphs receive the raw tag attributes. Plain IGraph plugins
			// get only the width and height.
			if (graph is IGraphExtended || graph is IGraphWpf)
			{
				var count = Utility.GetAttributeCount(templateTag);
				var ar = new string[2, count];
				ar = Utility.GetAttributes(templateTag, count);
				if (graph is IGraphExtended)
				{
					((IGraphExtended)graph).SetAttributes(ar);
				}
				else if (graph is IGraphWpf)
				{
					((IGraphWpf)graph).SetAttributes(ar);
				}
			}
			return CreateImage(graph, templateTag, nm);
		}

		private static Image CreateImage(IGraphBase graph, XPathNavigator templateTag, XmlNamespaceManager nm)
		{
			var size = new Size(GetWidth(templateTag, nm), GetHeight(templateTag, nm));
			if (graph is IGraphWpf)
				return ImageBuilderInternal.CreateImageWpf((IGraphWpf)graph, size);
			if (graph is IGraph)
				return ImageBuilderInternal.CreateImage((IGraph)graph, size);
			// An IGraphBase that is neither IGraphWpf nor IGraph cannot be rendered. IGraphWpf is
			// tested first, so it wins when a graph implements both.
			throw new ArgumentException("Interface must either be IGraph or IGraphWpf");
		}

		private static int GetWidth(XPathNavigator nav, IXmlNamespaceResolver nm)
		{
			var size = DefaultSize;
			var node = nav.SelectSingleNode(XPathWidth, nm);
			if (node != null)
			{
				// ValueAsInt throws on a non-integer attribute. A missing attribute falls back to
				// 32.
				size = node.ValueAsInt;
			}
			return size;
		}

		private static int GetHeight(XPathNavigator nav, IXmlNamespaceResolver nm)
		{
			var size = DefaultSize;
			var node = nav.SelectSingleNode(XPathHeight, nm);
			if (node != null)
			{
				size = node.ValueAsInt;
			}
			return size;
		}

		private static string GetGraphTypeName(XPathNavigator nav, IXmlNamespaceResolver nm)
		{
			var node = nav.SelectSingleNode(XPathSrc, nm);
			var typeName = string.Empty;
			if (node != null)
			{
				typeName = node.Value;
				var pos = typeName.IndexOf("://");
				if (pos > 0)
				{
					typeName = typeName.Substring(pos + 3);
				}
			}
			return typeName;
		}

		/// <summary>
		/// Deserializes the print options held by the node, if it has child content.
		/// </summary>
		/// <param name="nav"></param>
		/// <param name="nm"></param>
		private static void GetPrintOptions(XPathNavigator nav, IXmlNamespaceResolver nm)
		{
			if (!nav.Clone().MoveToFirstChild()) return;
			
			var reader = new XmlNodeReader((nav as IHasXmlNode).GetNode());
			var deserializer = new XmlSerializer(typeof(DictionaryEntry));
			deserializer.Deserialize(reader);
		}

		private static class ImageBuilderInternal
		{
			private const EmfType TheEmfType = EmfType.EmfPlusOnly;
			private const float ImageDpi = 300f;

			internal static Image CreateImageWpf(IGraphWpf graph, Size size)
			{
				// WPF works in 96-dpi units, so 300/96 = 3.125. A 100x50 tag renders to a 312x156
				// pixel bitmap.
				var scale = ImageDpi / 96f;
				var bitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(
					(int)(size.Width * scale), (int)(size.Height * scale),
					96d, 96d, System.Windows.Media.PixelFormats.Pbgra32);
				graph.InitializeControl(size.Width, size.Height);
				// The scale transform makes the layout at tag size fill the larger bitmap. It is
				// cleared afterwards, because the view instance is cached and reused.
				graph.PrintView.RenderTransform = new System.Windows.Media.ScaleTransform(scale, scale);
				bitmap.Render(graph.PrintView);
				var encoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
				encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(bitmap));
				var stream = new MemoryStream();
				encoder.Save(stream);
				var image = Image.FromStream(stream);
				((Bitmap)image).SetResolution(ImageDpi, ImageDpi);
				graph.PrintView.RenderTransform = null;
				return image;
			}

			internal static Image CreateImage(IGraph graph, Size size)
			{
				Image image;
				// GDI+ drawing is scaled relative to the screen dpi. At 96 dpi the scale is 3.125,
				// the same as the WPF path.
				var scale = ImageDpi / ScreenDpi;
				if (Type.GetType("Mono.Runtime") != null)
				{
					// Mono's GDI+ plays back no recorded metafile: the graph is drawn at 300 dpi
					// straight into the bitmap.
					image = new Bitmap((int)(size.Width * scale), (int)(size.Height * scale));
					((Bitmap)image).SetResolution(ImageDpi, ImageDpi);
					using (var g = Graphics.FromImage(image))
					{
						g.ScaleTransform(scale, scale);
						DrawControl(graph, g, new Rectangle(Point.Empty, size));
					}
					return image;
				}
				using (var printerImage = CreatePrinterImage(size))
				{
					using (var g = Graphics.FromImage(printerImage))
					{
						// Drawing is shrunk by 1/scale into the printer-resolution metafile.
						// ConvertToScreen later enlarges it by scale into a 300-dpi bitmap.
						g.ScaleTransform(1f / scale, 1f / scale);
						DrawControl(graph, g, new Rectangle(Point.Empty, size));
					}
					image = ConvertToScreen(size, scale, printerImage);
				}
				return image;
			}

			private static Image ConvertToScreen(Size size, float scale, Metafile prnImage)
			{
				Image image;
				// At scale 3.125, a 100x50 tag becomes a 312x156 bitmap tagged as 300 dpi, so it
				// prints at the tag's logical size.
				var scaledSize = new Size((int)(size.Width * scale), (int)(size.Height * scale));
				using (var screen = Graphics.FromHwnd(IntPtr.Zero))
				{
					image = new Bitmap(scaledSize.Width, scaledSize.Height, screen);
					((Bitmap)image).SetResolution(ImageDpi, ImageDpi);
				}
				using (var g = Graphics.FromImage(image))
				{
					g.DrawImage(prnImage, new Rectangle(Point.Empty, scaledSize));
				}
				return image;
			}

			private static Metafile CreatePrinterImage(Size screenSize)
			{
				// The frame is sized in printer pixels relative to 300 dpi. On a 600-dpi printer
				// the factor is 2, so a 100x50 tag gets a 200x100 frame.
				var factor = (_graphics.DpiX + _graphics.DpiY) / 2f / ImageDpi;
				var hdc = _graphics.GetHdc();
				var frame = new RectangleF(PointF.Empty, new SizeF(screenSize.Width * factor, screenSize.Height * factor));
				var metafile = new Metafile(hdc, frame, MetafileFrameUnit.Pixel, TheEmfType);
				// The HDC must be released before the shared measurement graphics is used again.
				_graphics.ReleaseHdc(hdc);
				return metafile;
			}

			private static void DrawControl(IGraph graph, Graphics g, Rectangle bounds)
			{
				// The cached control's bounds are changed only for this draw and restored in
				// finally, even when Draw throws.
				var oldBounds = graph.PrintView.Bounds;
				graph.PrintView.Bounds = bounds;
				try
				{
					g.Clear(Color.White);
					g.CompositingQuality = CompositingQuality.HighQuality;
					g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
					g.SmoothingMode = SmoothingMode.HighQuality;
					((IPrintable)graph).Draw(new PaintEventArgs(g, bounds));
				}
				finally
				{
					graph.PrintView.Bounds = oldBounds;
				}
			}

			private static float GetScreenDpi()
			{
				using (var g = Graphics.FromHwnd(IntPtr.Zero))
				{
					return (g.DpiX + g.DpiY) / 2f;
				}
			}

			/// <summary>
			/// The screen dpi is read once, when the class is first used. A later dpi change is not
			/// picked up.
			/// </summary>
			private static readonly float ScreenDpi = GetScreenDpi();
		}
	}
}
