using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.UI.WpfControls;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.UI.Forms {
	public partial class VuMeterOrientationWithDamping : VuMeterWindow_Base_Impl {
	}
}
