/*
 * Ten-element ArrayOfInt16, used for the session's manual-curve gain numbers.
 */
using System.Xml.Serialization;

using BriteMex.Data.Common;

namespace BriteMex.Data.RemHit.AuricalHit_0_7 {
	public class Int16_10 : ArrayOfInt16 {
		protected override int GetSize() { return 10; }
	}
}
