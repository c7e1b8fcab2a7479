/*
 * Maps an ear state to one of four strings set on the converter; ConvertBack throws, so it works
 * one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BriteMex.Plugin.Aud.UI {
/// <summary>
/// Converts a <see cref="EarStates"/> enumeration into a string
/// </summary>
internal class EarToStringConverter : IValueConverter {
    public string LeftString { get; set; }
    public string RightString { get; set; }
    public string BinauralString { get; set; }
    public string UndefinedString { get; set; }


    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
        // Unboxing requires an EarStates value; null or other types throw before the switch.
        var state = (BriteMex.Plugin.EarStates)value;
        switch (state) {
            // A string property left unset makes its state return null.
            case Plugin.EarStates.Left: return LeftString;
            case Plugin.EarStates.Right: return RightString;
            case Plugin.EarStates.Binaural: return BinauralString;
            case Plugin.EarStates.Undefined: return UndefinedString;
            // Only an out-of-range enum value gets here, such as an integer cast to EarStates.
            default: throw new ArgumentOutOfRangeException("EarToStringConverter says: Unknown EarState: " + state);
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
        throw new NotImplementedException();
    }
}
}
