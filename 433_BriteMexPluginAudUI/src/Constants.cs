using System.Windows.Media;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Values the WPF audiometry views share: ValueNotSet (-32767), the stored "no value" of a
    /// level, score or SNR, and the colours of a word's score state (correct green, incorrect red,
    /// phonemically scored orange, not scored black).
    /// </summary>
    internal static class Constants
    {
        public const short ValueNotSet = -32767;

        public static readonly Brush ScoredCorrectBrush = Brushes.Green;

        public static readonly Brush ScoredIncorrectBrush = Brushes.Red;

        public static readonly Brush ScoredPhonemeBrush = Brushes.Orange;

        public static readonly Brush ScoredUndefinedBrush = Brushes.Black;
    }
}
