using System.Windows.Forms;
using NorsaVel.BinarySerializer;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using BriteMex.BaseGraph;
using BriteMex.Data.Audiogram_100;
using BriteMex.Data.Audiogram_200;
using BriteMex.Diagnostics;
using BriteMex.GuiTools;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Data.ConfigurationTypes;
using BriteMex.Plugin.Aud.Logic.Services;
using BriteMex.Plugin.Aud.Types;
using BriteMex.Plugin.Aud.UI.Forms.Properties;
using BriteMex.Plugin.Aud.UI.Mapping;
using BriteMex.Utility;
using VerticalAlignment = BriteMex.Plugin.Aud.Types.VerticalAlignment;

namespace BriteMex.Plugin.Aud.UI.Forms {
	public partial class UIFormXmlEditRequestBase : UIFormToolAudiometryBase {
	}
}
