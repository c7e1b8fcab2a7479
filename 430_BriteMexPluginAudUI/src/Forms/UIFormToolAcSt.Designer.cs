namespace BriteMex.Plugin.Aud.UI.Forms {
	partial class UIFormToolAcSt {
	}
}
