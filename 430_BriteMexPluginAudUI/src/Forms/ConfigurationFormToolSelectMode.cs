using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using BriteMex.GuiTools;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.UI.Forms {
	public partial class ConfigurationFormToolSelectMode : ConfigurationForm {
	}
}
