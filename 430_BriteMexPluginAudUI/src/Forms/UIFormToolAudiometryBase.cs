using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using BriteMex.BaseGraph;
using BriteMex.Data.Audiogram_200;
using BriteMex.Diagnostics;
using BriteMex.GuiTools;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI.Forms {
	public partial class UIFormToolAudiometryBase : UIFormToolLimitBase {
	}
}
