/*
 * Holds a configuration snapshot for XML export and import, with a checksum derived from its
 * contents and fields whose binary payload is kept as a Base64 string.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace IxbeVel.Immittance.Zodiac.Interface
{
	public class StandaloneConfig
	{
		// There seems to be no procedure to turn off these warnings.
#pragma warning disable 1591
		[XmlAttribute]
		public string License { get; set; }
		public string SerialNumber { get; set; }
		public DateTime ExportDate { get; set; }
		public string FirmwareVersion { get; set; }
		public string SoftwareVersion { get; set; }
#pragma warning restore 1591
		[XmlAttribute]
		public int InstrumentType { get; set; }
		[XmlAttribute]
		public long Checksum { get; set; }
		[XmlArray]
		public List<StandaloneConfigField> Fields { get; set; }

		/// <summary>
		/// Weighted sum: a base of 11, firmware x1, software x3, serial x5, 7 x InstrumentType + 2,
		/// and ExportDate ticks / 132535. Each field's Data and Guid are added with weights 1, 8,
		/// 15 and so on. The stored Checksum is left out of the sum. Fields must be non-null. With
		/// null strings, type 0, default date and no fields, the result is 11 + 17 + 51 + 85 + 2 =
		/// 166.
		/// </summary>
		public long CalcChecksum()
		{
			long val = 11;
			val += CalcChecksum(FirmwareVersion);
			val += 3 * CalcChecksum(SoftwareVersion);
			val += 5 * CalcChecksum(SerialNumber);
			val += 7 * InstrumentType + 2;

			val += ExportDate.Ticks / 132535;

			int f = 1;
			foreach (var field in Fields)
			{
				val += f * CalcChecksum(field.Data);
				val += f * CalcChecksum(field.Guid);
				f += 7;
			}

			return val;
		}

		/// <summary>
		/// A null string counts as 17. For example, "AB" gives 17 + 3×65 + 3×66 = 410.
		/// </summary>
		private static int CalcChecksum(string s)
		{
			int val = 17;
			if (s == null)
				return val;
			foreach (var c in s)
				val += 3 * c;
			return val;
		}
	}

	public class StandaloneConfigField
	{
		public StandaloneConfigField() { }

		public StandaloneConfigField(string guid, string desc, byte[] databytes)
		{
			Guid = guid;
			Description = desc;
			DataBytes = databytes;
		}
		[XmlAttribute]
		public string Guid { get; set; }
		[XmlAttribute]
		public string Description { get; set; }
		public string Data { get; set; }
		/// <summary>
		/// Not serialized, so Data is the stored form. Each get decodes a new array and needs Data
		/// to hold valid Base64.
		/// </summary>
		[XmlIgnore]
		public byte[] DataBytes
		{
			get { return Convert.FromBase64String(Data); }
			set { Data = Convert.ToBase64String(value, Base64FormattingOptions.None); }
		}
	}
}
