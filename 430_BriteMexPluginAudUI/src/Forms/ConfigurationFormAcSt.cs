using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using BriteMex.Data.Audiogram_100;
using BriteMex.GuiTools;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Data.ConfigurationTypes;
using BriteMex.Plugin.Aud.Types;
using BriteMex.Plugin.Aud.UI.Forms.Properties;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.UI.Forms {
	public partial class ConfigurationFormAcSt : ConfigurationForm {
	}
}
