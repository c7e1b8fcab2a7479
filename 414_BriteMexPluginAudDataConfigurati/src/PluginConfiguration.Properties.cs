using System.Drawing.Design;
using BriteMex.Utility;

using BriteMex.LowLevelUtility;
using BriteMex.License;
using BriteMex.GuiTools.WpfControls;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
}
