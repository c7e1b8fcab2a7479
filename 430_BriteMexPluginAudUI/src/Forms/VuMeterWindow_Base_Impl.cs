using System.Windows.Forms;

namespace BriteMex.Plugin.Aud.UI.Forms {
	/// <summary>
	/// The base of the VU meter windows of this folder (VuMeterOrientation, VuMeterOrientationWithDamping).
	/// These windows add nothing of their own yet, so the base is a plain form.
	/// </summary>
	public class VuMeterWindow_Base_Impl : Form {
	}
}
