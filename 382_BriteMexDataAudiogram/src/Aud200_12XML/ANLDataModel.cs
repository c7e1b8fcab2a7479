/*
 * Holds one acceptable-noise-level measurement for XML storage. The MCL and BNL values start as
 * NaN to mean "not measured". ANL is computed from MCLReal and BNL rather than stored, and it
 * stays NaN until both are set.
 */
namespace BriteMex.Data.Audiogram.Aud200_12XML
{
	using System.Xml.Serialization;
	using System.ComponentModel;
	using System;


	public class ANLDataModel
	{
		const Double zero = 0;
		const double NAN = Double.NaN;

		public ANLDataModel()
		{
			// NaN marks a level as not measured. These doubles have no DefaultValue, so they are
			// always written as attributes, and XmlSerializer writes NaN as the text "NaN".
			MCLReal = BNL = MCLLow = MCLHigh = NAN;
			Aided = ANLAidedMode.UnAided;
			Transducer = ANLTransducer.AC;
			Ear = ANLSide.UNDEF;
		}


		[XmlAttribute]
		public double MCLHigh { get; set; }

		[XmlAttribute]
		public double MCLLow { get; set; }

		[XmlAttribute]
		public double MCLReal { get; set; }


		[XmlAttribute]
		public double BNL { get; set; }


		[XmlIgnore]
		public double ANL
		{
            // The result is the most comfortable level minus the background noise level. For
            // example, an MCLReal of 60 and a BNL of 52 give 8. If either value is NaN, the result
            // is NaN. XmlIgnore keeps this derived value out of the XML.
            get { return Double.IsNaN(MCLReal) || Double.IsNaN(BNL) ? Double.NaN : (MCLReal - BNL); }
		}


		[XmlAttribute]
		[DefaultValue(ANLAidedMode.UnAided)]
		public ANLAidedMode Aided { get; set; }

		[XmlAttribute]
		[DefaultValue(ANLTransducer.AC)]
		public ANLTransducer Transducer { get; set; }

		[XmlAttribute]
		[DefaultValue(ANLSide.UNDEF)]
		public ANLSide Ear { get; set; }


		[XmlElement]
		[DefaultValue("")]
		public string Comment { get; set; }
	}
}
