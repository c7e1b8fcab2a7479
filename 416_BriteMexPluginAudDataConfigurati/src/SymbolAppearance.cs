using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Xml.Serialization;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
	/// <summary>
	/// The symbols chosen for the audiogram, keyed by symbol; kept with the configuration.
	/// </summary>
	public class SymbolDictionary : SerializableDictionary<Symbols, SymbolAppearance, SymbolDictionaryEntry>
	{
	}

	/// <summary>
	/// One symbol of the dictionary as written to XML.
	/// </summary>
	public class SymbolDictionaryEntry : SerializableKeyValuePair<Symbols, SymbolAppearance>
	{
	}

	/// <summary>
	/// How one audiogram symbol is drawn: its picture file (drawn black, coloured when shown), its
	/// colour, the line style of curves through it and where it is placed beside the point.
	/// </summary>
	public class SymbolAppearance
	{
		/// <summary>The appearance of a symbol that has none.</summary>
		public static readonly SymbolAppearance Empty = new SymbolAppearance();

		/// <summary>Folder of the symbol pictures and symbol sets.</summary>
		public static string SymbolPath
		{
			get { return Path.Combine(InstalledInfo.BaseDirectory, "Symbols"); }
		}

		public SymbolAppearance()
		{
			Color = Color.Black;
			LineStyle = DashStyle.Solid;
		}

		public SymbolAppearance(Symbols symbols, string imageFile, DashStyle lineStyle)
			: this()
		{
			Symbols = symbols;
			ImageFile = imageFile;
			LineStyle = lineStyle;
		}

		/// <summary>Takes over a symbol read from the old symbol file format.</summary>
		public SymbolAppearance(SymbolAppearance1 old)
			: this(old.Symbols, old.ImageFile, old.LineStyle)
		{
			Color = old.Color;
		}

		public Symbols Symbols { get; set; }

		public string ImageFile { get; set; }

		public DashStyle LineStyle { get; set; }

		[XmlIgnore]
		public Color Color { get; set; }

		/// <summary>The colour as written to the symbol set file.</summary>
		[XmlElement("Color")]
		public string ColorName
		{
			get { return ColorTranslator.ToHtml(Color); }
			set { Color = ColorTranslator.FromHtml(value); }
		}

		/// <summary>Space kept free around the symbol.</summary>
		public SizeF Padding { get; set; }

		/// <summary>Shift of the symbol from its point, when IsOffset.</summary>
		public SizeF Offset { get; set; }

		public bool IsOffset { get; set; }

		public string GetFilePath()
		{
			return Path.Combine(SymbolPath, ImageFile ?? string.Empty);
		}

		public Image CreateImage()
		{
			return CreateImage(Color);
		}

		public Image CreateImage(Color color)
		{
			return CreateImageFromFile(GetFilePath(), color);
		}

		public Pen CreatePen()
		{
			return new Pen(Color) { DashStyle = LineStyle };
		}

		/// <summary>
		/// The picture of the file with its black drawn in the given colour.
		/// </summary>
		public static Image CreateImageFromFile(string fileName, Color color)
		{
			using (Image source = Image.FromFile(fileName))
			{
				var result = new Bitmap(source.Width, source.Height);
				using (Graphics g = Graphics.FromImage(result))
				using (var attributes = new ImageAttributes())
				{
					attributes.SetRemapTable(new[] { new ColorMap { OldColor = Color.Black, NewColor = color } });
					g.DrawImage(source, new Rectangle(0, 0, source.Width, source.Height), 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, attributes);
				}
				return result;
			}
		}

		/// <summary>The picture shown for a symbol whose file cannot be drawn: a crossed box.</summary>
		public static Image CreateUnsupportedMetafile()
		{
			var result = new Bitmap(32, 32);
			using (Graphics g = Graphics.FromImage(result))
			{
				g.DrawRectangle(Pens.Black, 0, 0, 31, 31);
				g.DrawLine(Pens.Black, 0, 0, 31, 31);
				g.DrawLine(Pens.Black, 0, 31, 31, 0);
			}
			return result;
		}
	}

	/// <summary>
	/// A symbol as the old symbol file format holds it.
	/// </summary>
	[XmlType("Appearance")]
	public class SymbolAppearance1
	{
		public Symbols Symbols { get; set; }

		public string ImageFile { get; set; }

		public DashStyle LineStyle { get; set; }

		[XmlIgnore]
		public Color Color { get; set; }

		[XmlElement("Color")]
		public string ColorName
		{
			get { return ColorTranslator.ToHtml(Color); }
			set { Color = ColorTranslator.FromHtml(value); }
		}
	}
}
