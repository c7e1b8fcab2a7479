using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic.DeviceManagerTypes;
using BriteMex.Plugin.Aud.Logic.ServiceTypes;
using BriteMex.Plugin.Aud.Types;
using BriteMex.Plugin.Aud.UI.Forms.Properties;
using BriteMex.Plugin.Aud.UI.WpfControls;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.UI.Forms {
	public partial class VuMeterOrientation : VuMeterWindow_Base_Impl {
	}
}
