using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// A set of overlays which can be triggered be either loading a language or severity band defintion file or via the Kernel API
    /// </summary>
    public interface ILanguageSpecificSettings
    {
        /// <summary>
        /// The picture symbol set
        /// </summary>
        ISymbolPoints Pictures { get; }

        /// <summary>
        /// The acumulated AMBIENT noise symbols
        /// </summary>
        ISymbolPoints AccumulatedAmbientNoiseIndicator { get; }

        /// <summary>
        /// The severity overlay data, which define several bounaries and a set of points
        /// </summary>
        ISeverityBands SeverityOverlay { get; }

        /// <summary>
        /// The speech banana defition 
        /// </summary>
        IToneAudiogramCurve SpeechBanana { get;}

        /// <summary>
        /// The speech thresholds given as letters
        /// </summary>
        ISymbolPoints SpeechLetters { get;}
    }
}
