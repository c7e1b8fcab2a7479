/*
 * Adds gain-number arrays for the ten manual curves and the four knee curves of the 0.6 session,
 * under the 0.7 namespace. Their sizes match the ManualCurve and KneeCurve arrays. Each array is
 * serialized only when it reports itself valid.
 */
using System.Xml.Serialization;

using BriteMex.Data.Common;


namespace BriteMex.Data.RemHit.AuricalHit_0_7 {
	[XmlTypeAttribute(Namespace="urn:schemas-jaldera-com:auricalhit_0_7")]
	[XmlRootAttribute(Namespace="urn:schemas-jaldera-com:auricalhit_0_7")]
	public class HitSession : AuricalHit_0_6.HitSession {

		public new const string nameSpace = "urn:schemas-jaldera-com:auricalhit_0_7";

		private Int16_10 manualCurvesGainNumbers = new Int16_10();
		public Int16_10 ManualCurvesGainNumbers {
			get { return manualCurvesGainNumbers; }
			set { manualCurvesGainNumbers = value;  }
		}
		/// <summary>
		/// Int16_10 has ten slots, one for each slot of the inherited ManualCurve array.
		/// </summary>
		public bool ShouldSerializeManualCurvesGainNumbers() { return manualCurvesGainNumbers.IsValid(); }

		private Int16_4 kneeCurvesGainNumbers = new Int16_4();
		public Int16_4 KneeCurvesGainNumbers {
			get { return kneeCurvesGainNumbers; }
			set { kneeCurvesGainNumbers = value;  }
		}
		/// <summary>
		/// Int16_4 has four slots, matching KneeCurve and KneeMeasCond.
		/// </summary>
		public bool ShouldSerializeKneeCurvesGainNumbers() { return kneeCurvesGainNumbers.IsValid(); }
	}
}
