/*
 * Bool converter set up with the resource manager and the "Off" and "On" keys.
 */
using BriteMex.Utility;

namespace BriteMex.Plugin.Vsm.Data.Configuration {
	public class OnOffConverter: BoolTypeConverterBase {
		public OnOffConverter()
			: base(typeof(BriteMex.OdsResourceManager), "Off", "On") {
		}
	}
}
