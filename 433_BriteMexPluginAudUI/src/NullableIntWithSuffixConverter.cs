using System;
using System.Globalization;
using System.Windows.Data;

namespace BriteMex.Plugin.Aud.UI {
/// <summary>
/// Converts nullable ints to strings that end in "_suffix_" or just "_suffix_"
/// </summary>
internal class NullableIntWithSuffixConverter : IValueConverter {
    public string Suffix { get; set; }
    public int WhiteSpacePrefixCount { get; set; }
    /// <summary>
    /// <seealso cref="IValueConverter.Convert(object, Type, object, CultureInfo)"/>
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
        // Accepts a boxed int or null; a string or a long input makes this cast throw.
        var possibleInt = (Int32?)value;
        if(!possibleInt .HasValue)
            return new string(' ', WhiteSpacePrefixCount) + Suffix;
        // Invariant culture keeps the digits free of culture-specific formatting. Example: 40
        // gives "40 dB".
        return possibleInt.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + Suffix;
    }

    /// <summary>
    /// Currently not supported
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
        throw new NotImplementedException();
    }
}
}
