using BriteMex.Plugin.Aud.Data.Configuration;
using ipPlugin = BriteMex.Plugin.Aud;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    /// <summary>
    /// Print settings for a speech view: aided condition, view options, and whether one side or all
    /// sides are shown.
    /// </summary>
    interface ISpeechPrint
    {
        Plugin.Aud.AidedCondition AidedCondition { get; set; }
        /// <summary>
        /// Gets a reference to the object configuring the ISpeechView (if any)
        /// </summary>
        /// <returns>A reference to the object configuring the ISpeechView or null.</returns>
        ISpeechViewOptions GetSpeechViewOptions();
        ViewType View { get; set; }
    }
    /// <summary>
    /// Type of speech presentation, per side or all.
    /// </summary>
    public enum ViewType
    {
        /// <summary>
        /// One of the sides
        /// </summary>
        Single,

        /// <summary>
        /// Both sides.
        /// </summary>
        All,

        /// <summary>
        /// Only the entries of the aided condition given with it (SpeechLegendTableXML).
        /// </summary>
        SPLInfinityOnly
    }
}
