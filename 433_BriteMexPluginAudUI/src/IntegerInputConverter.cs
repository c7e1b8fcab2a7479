using System;
using System.Globalization;
using System.Windows.Data;

namespace BriteMex.Plugin.Aud.UI {
/// <summary>
/// Makes it easier to bind to enums (typcically from the view model) by using the Convert 
/// method instead of having to use the ConvertBack method like one would when using classical Enum-combobox bindings.
/// In this case, it makes binding to the values of integers easier
/// </summary>
internal class IntegerInputConverter : IValueConverter {
    /// <summary>
    /// All outputs start as null, so any slot that is not set yields null.
    /// </summary>
    private object _zeroValue, _oneValue, _twoValue, _threeValue, _defaultValue;
    /// <summary>
    /// The value that should be returned if the input is zero
    /// </summary>
    public object ZeroValue { get => _zeroValue; set => _zeroValue = value; }
    /// <summary>
    /// The value that should be returned if the input is one
    /// </summary>
    public object OneValue { get => _oneValue; set => _oneValue = value; }
    /// <summary>
    /// The value that should be returned if the input is two
    /// </summary>
    public object TwoValue { get => _twoValue; set => _twoValue = value; }
    /// <summary>
    /// The value that should be returned if the input is three
    /// </summary>
    public object ThreeValue { get => _threeValue; set => _threeValue = value; }
    /// <summary>
    /// The value that should be returned if the input is not 0, 1, 2, or 3
    /// </summary>
    public object DefaultValue { get => _defaultValue; set => _defaultValue = value; }

    /// <summary>
    /// <inheritdoc/>
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
        // The value must be a boxed int; an enum boxed as its own type, a long or null makes this
        // cast throw.
        int enumInt = (int)value;
        // Only 0 to 3 have their own outputs. Negative numbers and anything above 3 return
        // DefaultValue, which is null unless it is set.
        switch (enumInt) {
            case 0: return ZeroValue;
            case 1: return OneValue;
            case 2: return TwoValue;
            case 3: return ThreeValue;
            default: return DefaultValue;
        }
    }

    /// <summary>
    /// <inheritdoc/>
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
        throw new NotImplementedException();
    }
}
}
