using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using IxbeVel.MeasurementMetaData.Interface;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using BriteMex.BaseGraph;
using BriteMex.Data.Audiogram_200;
using BriteMex.Diagnostics;
using BriteMex.GuiTools;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.UI.WpfControls;
using BriteMex.SoundCardIO;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.UI.Forms {
	public partial class UIFormAudiometryBase : UIFormBase {
	}
}
