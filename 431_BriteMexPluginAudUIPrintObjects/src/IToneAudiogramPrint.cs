/*
 * Settings a tone audiogram print object exposes: overlay selection, frequency range and access to
 * its tone view options.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using ipPlugin = BriteMex.Plugin.Aud;
namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    interface IToneAudiogramPrint
    {
        IOverLaySelectionEx OverlaySelection { set; get; }
        ipPlugin.FrequencyRange FrequencyRange { set; get; }
        IToneViewOptions GetToneViewOptions();
    }
}
