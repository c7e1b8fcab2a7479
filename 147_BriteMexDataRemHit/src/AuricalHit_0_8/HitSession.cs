/*
 * Adds a HitStandard value to the 0.7 session under the 0.8 namespace.
 */
using System.Xml.Serialization;

using BriteMex.Data.Common;
using BriteMex.Data.RemHit.AuricalHit_0_7;
using BriteMex.Data.RemHit.RemHit200;

namespace BriteMex.Data.RemHit.AuricalHit_0_8 {
	[XmlTypeAttribute(Namespace="urn:schemas-jaldera-com:auricalhit_0_8")]
	[XmlRootAttribute(Namespace="urn:schemas-jaldera-com:auricalhit_0_8")]
	public class HitSession : AuricalHit_0_7.HitSession {

		public new const string nameSpace = "urn:schemas-jaldera-com:auricalhit_0_8";

		/// <summary>
		/// Unlike the other added members, this field has no initializer and no ShouldSerialize
		/// method. It starts at THitStandard's default value.
		/// </summary>
		private THitStandard hitStandard;
		public THitStandard HitStandard {
			get { return hitStandard; }
			set { hitStandard = value;  }
		}
	}
}
