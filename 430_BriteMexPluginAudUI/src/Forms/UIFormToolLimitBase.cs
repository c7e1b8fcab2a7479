using System.Windows.Forms;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using BriteMex.BaseGraph;
using BriteMex.GuiTools;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.UI.Forms {
	public partial class UIFormToolLimitBase : UIFormToolBone {
	}
}
