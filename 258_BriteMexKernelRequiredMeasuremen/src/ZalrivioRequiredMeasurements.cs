using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BriteMex.Kernel.RequiredMeasurements.Interface
{
	[Serializable]
	[XmlRoot("ZalriVioRequiredMeasurementsInfo")]
	public class ZalrivioRequiredMeasurements
	{
		[XmlAttribute]
		public double DataFormat { get; set; }

		public string FailureDescription { get; set; }

		public List<RequiredMeasurementsInfo> Requirements { get; set; }
	}

	public class RequiredMeasurementsInfo
	{
		[XmlAttribute]
		public string Plugin { get; set; }

		[XmlAttribute]
		public double DataFormat { get; set; }

		[XmlAttribute]
		public bool IsCommentRequired { get; set; }

		/// <summary>
		/// Kept as a raw XML node so each plugin's requirement details can have any shape.
		/// </summary>
		public System.Xml.XmlNode RequirementInfo { get; set; }

		public RequiredMeasurementsInfo()
		{
			// Defaults to true so an XmlSerializer-read entry lacking the IsCommentRequired
			// attribute still requires a comment; the serializer runs this constructor before
			// applying attributes.
			IsCommentRequired = true;
		}
	}
}
