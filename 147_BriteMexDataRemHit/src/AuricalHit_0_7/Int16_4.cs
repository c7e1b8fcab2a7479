/*
 * Four-element ArrayOfInt16, used for the session's knee-curve gain numbers.
 */
using System.Xml.Serialization;

using BriteMex.Data.Common;

namespace BriteMex.Data.RemHit.AuricalHit_0_7 {
	public class Int16_4 : ArrayOfInt16 {
		protected override int GetSize() { return 4; }
	}
}
