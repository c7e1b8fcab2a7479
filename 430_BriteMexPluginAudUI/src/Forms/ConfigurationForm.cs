using System.Windows.Forms;

namespace BriteMex.Plugin.Aud.UI.Forms {
	/// <summary>
	/// The base of the configuration forms of this folder (ConfigurationFormAcSt, ConfigurationFormBone,
	/// ConfigurationFormToolSelect*). These forms add nothing of their own yet, so the base is a plain form.
	/// </summary>
	public class ConfigurationForm : Form {
	}
}
