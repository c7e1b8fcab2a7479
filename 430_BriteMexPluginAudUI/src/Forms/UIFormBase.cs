using System.Windows.Forms;

namespace BriteMex.Plugin.Aud.UI.Forms {
	/// <summary>
	/// The base of the UIForm* forms of this folder (UIFormAudiometryBase, UIFormToolAcSt, UIFormToolBone and
	/// the tool forms built on them). These forms add nothing of their own yet, so the base is a plain form.
	/// </summary>
	public class UIFormBase : Form {
	}
}
