/*
 * Maps an ear state to one of four brushes set on the converter, for one-way bindings only, since
 * ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using BriteMex.Plugin;

namespace BriteMex.Plugin.Aud.UI {
/// <summary>
/// Converts a <see cref="EarStates"/> enumeration into a brush
/// </summary>
internal class EarToBrushConverter : IValueConverter {
    public System.Windows.Media.Brush LeftBrush { get; set; }
    public System.Windows.Media.Brush RightBrush { get; set; }
    public System.Windows.Media.Brush BinauralBrush { get; set; }
    public System.Windows.Media.Brush UndefinedBrush { get; set; }

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
        // The unboxing cast throws on null or on any value that is not an EarStates, so the bound
        // source must supply that enum.
        var state = (BriteMex.Plugin.EarStates)value;
        switch (state) {
            case Plugin.EarStates.Left: return LeftBrush;
            case Plugin.EarStates.Right: return RightBrush;
            case Plugin.EarStates.Binaural: return BinauralBrush;
            case Plugin.EarStates.Undefined: return UndefinedBrush;
            // Only a value outside the four named states gets here, such as an out-of-range
            // integer cast to the enum.
            default: throw new ArgumentOutOfRangeException("EarToBrushConverter says: Unknown EarState: " + state);
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
        throw new NotImplementedException();
    }
}
}
