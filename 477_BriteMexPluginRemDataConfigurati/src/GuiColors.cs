using System;
using System.ComponentModel;
using System.Drawing;

using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
	/// <summary>
	/// Helper class to String to Color
	/// </summary>
	public class ColorConverter
	{
		/// <summary>
		/// This class implements the functionality of converting
		/// between color values and strings.
		/// </summary>
		/// <remarks>
		/// This functionality is required by the graphical interface 
		/// where colors used by various components are defined in the configuration file
		/// By converting a strings to a color and vice versa, we do not have to store System.Drawing.Color in the app.Config
		/// which makes it easier to eventually access the color values manually and also the XmlSerializer has a built-in String convertor.
		///
		/// To receive a color object for a particular color:
		/// Color color = (Color) ColorConverter.ToColor(colorString)
		///
		/// To receive a string for the specified color:
		/// string colorString = ColorConverter.FromColor(color)
		/// </remarks>
		private ColorConverter()
		{
			// Not used.
		}

		/// <summary>
		/// Invariant conversion keeps colour strings the same across cultures. An unparseable
		/// string raises an exception from the converter.
		/// </summary>
		public static Color ToColor(string colorString)
		{
			return (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromInvariantString(colorString);
		}

		public static string FromColor(Color color)
		{
			return TypeDescriptor.GetConverter(typeof(Color)).ConvertToInvariantString(color);
		}
	}

	/// <summary>
	/// Definition class sets color and element Id
	/// </summary>
	public class Definition
	{
		/// <summary>
		/// The colour is stored as a Color and exposed as a string for the XmlSerializer.
		/// </summary>
		internal Color color;
		internal Element elementId;
	
		public Definition()
		{}

		public Definition(Element elementId, Color color)
		{
			this.elementId = elementId;
			this.color = color;
		}

		public Element Element
		{
			get
			{
				return elementId;
			}
			set
			{
				elementId = value;
			}
		}

		public String Color
		{
			get
			{
				return ColorConverter.FromColor(color);
			}
			// Parsing happens on assignment, so a bad colour string in the file fails during
			// deserialisation.
			set
			{
				this.color = ColorConverter.ToColor(value);
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public Color TheColor
		{
			get
			{
				return color;
			}
		}
	}

	/// <summary>
	/// define class: KeyValuePair class  using Enumarable for xml serilization
	/// ElementDefinitionKVP the Element Enum Type and the Definition type for Serilization
	/// </summary>
	[System.Xml.Serialization.XmlRoot(ElementName = "KeyValuePair")]
	public class ElementDefinitionKVP : SerializableKeyValuePair<Element, Definition>
	{ }

	/// <summary>
	/// Dictionary from GUI element to colour definition, serialised as KeyValuePair entries.
	/// </summary>
	public class GuiColors : SerializableDictionary<Element, Definition, ElementDefinitionKVP>
	{
		/// <summary>
		/// ANDs the alpha byte down while leaving RGB intact. For example, an opaque 0xFF alpha
		/// becomes 0x2F.
		/// </summary>
		private const int ShadeArgbMask = 805306367; // ShadeArgbMask = 0x2FFFFFFF removes the alpha (makes it semitransparent)

		public GuiColors()
		{}

		public static Color Semitransparent(Color color)
		{
			return Color.FromArgb(color.ToArgb() & ShadeArgbMask);
		}
			
		public static Color Lighter(Color color)
		{
			int colorArgb = color.ToArgb();

			// Each channel is halved by shifting one bit further, then raised by 128. Red 0x80
			// becomes 0x40 + 0x80 = 0xC0, and the result is always at least 0x80.
			uint red = (uint) ((((uint)colorArgb >> 17) & 0x7F) + 128);
			uint green = (uint) ((((uint)colorArgb >> 9) & 0x7F) + 128);
			uint blue = (uint) ((((uint)colorArgb >> 1) & 0x7F) + 128);

			// The original alpha byte is kept.
			return Color.FromArgb((colorArgb & unchecked((int)0xFF000000)) | ((int)red << 16) | ((int)green << 8) | (int)blue);
		}

		public static Color Darker(Color color)
		{
			int colorArgb = color.ToArgb();

			// Each channel is halved, so 0xFF becomes 0x7F. The alpha byte is kept.
			uint red = (uint) (((uint)colorArgb >> 17) & 0x7F);
			uint green = (uint) (((uint)colorArgb >> 9) & 0x7F);
			uint blue = (uint) (((uint)colorArgb >> 1) & 0x7F);

			return Color.FromArgb((colorArgb & unchecked((int)0xFF000000)) | ((int)red << 16) | ((int)green << 8) | (int)blue);
		}
	}
}
