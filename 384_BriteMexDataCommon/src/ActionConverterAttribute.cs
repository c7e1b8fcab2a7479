using System;
using System.Globalization;
using NorsaVel.NoahDataTypeCodes;

namespace BriteMex.Data.Common
{
	/// <summary>
	/// Marks a data class as the converter of one action format: data type, part, format,
	/// format extension (version) and module. The kernel's NoahDataTypeLoader finds the classes
	/// by this attribute and looks them up by ToString().
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class ActionConverterAttribute : Attribute
	{
		public ActionConverterAttribute(DataType dataType, NoahDataPart part, int format, short version, int moduleId)
		{
			DataType = dataType;
			Part = part;
			Format = format;
			Version = version;
			ModuleId = moduleId;
			ContentType = ContentType.Binary;
		}

		public DataType DataType { get; private set; }
		public NoahDataPart Part { get; private set; }
		public int Format { get; private set; }
		public short Version { get; private set; }
		public int ModuleId { get; private set; }

		/// <summary>
		/// Xml when the record holds its data as XML after an XmlStartMarker.
		/// </summary>
		public ContentType ContentType { get; set; }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}",
				ToString(DataType, Part, Format), Version, ModuleId);
		}

		/// <summary>
		/// The key without version and module.
		/// </summary>
		public static string ToString(DataType dataType, NoahDataPart part, int format)
		{
			return string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}", dataType, part, format);
		}
	}
}
