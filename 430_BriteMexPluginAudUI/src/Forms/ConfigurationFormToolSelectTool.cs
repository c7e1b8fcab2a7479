using System.Runtime.CompilerServices;
using System.Windows.Forms;
using BriteMex.BaseGraph;
using BriteMex.GuiTools;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.UI.WpfControls;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.UI.Forms {
	public partial class ConfigurationFormToolSelectTool : ConfigurationForm {
	}
}
