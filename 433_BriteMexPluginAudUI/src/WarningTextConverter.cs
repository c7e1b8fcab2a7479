namespace BriteMex.Plugin.Aud.UI {
/// <summary>
/// Used for warning label's text
/// </summary>
internal class WarningTextConverter : StringConcatConverter {
    /// <summary>
    /// Makes a string that starts with "Warning " but is followed by some user defined text
    /// </summary>
    public WarningTextConverter() : base() {
        // S0 and S1 fill slots 0 and 1, so the bound texts always come after "Warning ".
        S0 = WpfAndFormsStringResource.Warning;
        S1 = " ";
    }
}
}
