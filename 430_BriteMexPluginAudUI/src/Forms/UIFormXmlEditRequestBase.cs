using System.Windows.Forms;
using NorsaVel.BinarySerializer;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using BriteMex.BaseGraph;
using BriteMex.Data.Audiogram_200;
using BriteMex.Diagnostics;
using BriteMex.GuiTools;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.UI.Forms {
	public partial class UIFormXmlEditRequestBase : UIFormToolAudiometryBase {
	}
}
