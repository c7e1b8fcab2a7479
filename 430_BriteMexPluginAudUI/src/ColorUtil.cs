namespace BriteMex.Plugin.Aud.UI {
}
