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

		// The plug-in's common settings, as the audiometry (423) and REM (489) evaluations read them
		public IxbeVel.RequiredMeasurements.Interface.CommonPluginConfiguration Configuration { get; set; }

		public RequiredMeasurementsInfo()
		{
			// Defaults to true so an XmlSerializer-read entry lacking the IsCommentRequired
			// attribute still requires a comment; the serializer runs this constructor before
			// applying attributes.
			IsCommentRequired = true;
		}
	}
}

namespace IxbeVel.RequiredMeasurements.Interface
{
	/// <summary>
	/// The settings a required-measurement configuration gives a plug-in beside its own
	/// requirements: the text shown when requirements fail and whether a comment is then required.
	/// </summary>
	public class CommonPluginConfiguration
	{
		public string FailureDescription { get; set; }

		public bool IsCommentRequired { get; set; }
	}
}
