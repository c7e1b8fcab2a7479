using BriteMex.Utility;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Identifies a dialog by name; only the test selector is listed.
    /// </summary>
    public enum DialogID
    {
        TestSelector,
        // names 423 uses (other version)
        Masker = 12288,
        // name 432 uses for "no dialog"
        Undefined = 28672,
        // the warm-up dialog 430's menus open (no counterpart)
        WarmUp = 28673,
        // names 433's panels use (other version): the test selector dialog; the easy panel and tone test selection dialogs have no counterpart
        TestSelectorDialog = TestSelector, EasyPanel = 22728, ToneTestSelection = 22729
    }
}
