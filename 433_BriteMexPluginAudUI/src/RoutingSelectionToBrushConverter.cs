/*
 * Maps a routing selection to the brush set for Left, Right or LeftAndRight, for one-way bindings
 * only.
 */
using BriteMex.Plugin.Aud;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace BriteMex.Plugin.Aud.UI {
/// <summary>
/// Converts a <see cref="RoutingSelection"/> enumeration into a brush
/// </summary>
internal class RoutingSelectionToBrushConverter : IValueConverter {
    public System.Windows.Media.Brush LeftBrush { get; set; }
    public System.Windows.Media.Brush RightBrush { get; set; }
    public System.Windows.Media.Brush LeftAndRightBrush { get; set; }

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
        // The unboxing cast throws on null or on any value that is not a RoutingSelection.
        var selection = (RoutingSelection)value;
        switch (selection) {
            case Plugin.Aud.RoutingSelection.Left: return LeftBrush;
            case Plugin.Aud.RoutingSelection.Right: return RightBrush;
            case Plugin.Aud.RoutingSelection.LeftAndRight: return LeftAndRightBrush;
            // Any other enum value throws rather than returning a fallback, as no brush property
            // exists for it.
            default: throw new ArgumentOutOfRangeException("RoutingSelectionToBrushConverter says: Unknown RoutingSelection: " + selection);
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
        throw new NotImplementedException();
    }
}
}
