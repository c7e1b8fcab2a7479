/*
 * Extends the Hit200 session with a two-element RefTestGain array under its own XML namespace. The
 * constructor sets AllowHoles on the frequency curve of every entry in four inherited measurement
 * arrays. XmlSerializer writes RefTestGain only when it reports itself valid.
 */
using System.Xml.Serialization;

using BriteMex.Data.Common;
using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Data.RemHit.Hit200;

namespace BriteMex.Data.RemHit.AuricalHit_0_5 {
	public class TRefTestGain2 : ArrayOf<TRefTestGain> {
		protected override int GetSize() { return 2; }
	}

	[XmlTypeAttribute(Namespace="urn:schemas-jaldera-com:auricalhit_0_5")]
	[XmlRootAttribute(Namespace="urn:schemas-jaldera-com:auricalhit_0_5")]
	public class HitSession : Hit200.HitSession {
		/// <summary>
		/// Hides the base constant, so which value a caller gets depends on the class name it uses.
		/// </summary>
		public new const string nameSpace = "urn:schemas-jaldera-com:auricalhit_0_5";
		
		public new const int AuricalHit_ID = 1312723;

		public HitSession() {
			// Runs for every new session, including ones XmlSerializer creates through this
			// parameterless constructor.
			foreach(TFreqMeas tFreqMeas in SPL90) tFreqMeas.FreqCrv.AllowHoles = true;
			foreach(TFreqMeas tFreqMeas in FullOnGain) tFreqMeas.FreqCrv.AllowHoles = true;
			foreach(TFreqMeas tFreqMeas in FreqResp) tFreqMeas.FreqCrv.AllowHoles = true;
			foreach(TFreqMeas tFreqMeas in InductionCoil) tFreqMeas.FreqCrv.AllowHoles = true;
		}

		private TRefTestGain2 refTestGain = new TRefTestGain2();
		public TRefTestGain2 RefTestGain {
			get { return refTestGain; }
			set { refTestGain = value;  }
		}
		public bool ShouldSerializeRefTestGain() { return refTestGain.IsValid(); }
	}
}
