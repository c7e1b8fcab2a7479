using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.Speech;
using System;
using System.Globalization;
using System.Windows.Data;

namespace BriteMex.Plugin.Aud.UI {
/// <summary>
/// Converts a <see cref="ScoreState"/> into a brush, which for example can be used as a color for
/// error outputs in a list box
/// </summary>
internal class ScoreStateColorConverter : IValueConverter {

    /// <summary>
    /// <inheritdoc/>
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
        // An unboxed null makes this cast throw.
        var state = (ScoreState)value;
        switch (state) {
            case ScoreState.CorrectAnswer: return Constants.ScoredCorrectBrush;
            case ScoreState.IncorrectAnswer: return Constants.ScoredIncorrectBrush;
            // Both phonemic outcomes share one brush, so the colour alone does not tell them
            // apart.
            case ScoreState.PhonemicallyAccepted:
            case ScoreState.PhonemicallyRejected:
                return Constants.ScoredPhonemeBrush;
            case ScoreState.NotScored: return Constants.ScoredUndefinedBrush;
            // A ScoreState added later without a case here throws during binding.
            default: throw new ArgumentOutOfRangeException("ScoreStateColorConverter says: Unknown ScoreState: " + state);
        }
    }

    /// <summary>
    /// Currently not supported
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
        throw new NotImplementedException();
    }
}
}
