/*
 * Picks an image path from three binding inputs and returns it as a BitmapImage, not as a string.
 * The first input, a bool, decides where the path comes from: when true, the button name in the
 * third input selects a speaker string; when false, the ear state in the second input selects an
 * ear string. Inputs of the wrong type produce the DefaultString image instead.
 */
using BriteMex.Plugin.Aud.UI;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace BriteMex.Plugin.Aud.UI {
/// <summary>
/// Convert <see cref="BriteMex.Plugin.EarStates"/> enumerations to images, which can be used in bindings
/// </summary>
internal class EarStateToStringConverter : IMultiValueConverter {
    public string DefaultString { get; set; }
    public string LeftEarString { get; set; }
    public string RightEarString { get; set; }
    public string BinauralEarString { get; set; }
    public string LeftSpeakerString { get; set; }
    public string RightSpeakerString { get; set; }
    public string BinauralSpeakerString { get; set; }
    

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
        // Wrong-typed inputs, such as an unset value while bindings are being set up, fall back to
        // the DefaultString image instead of throwing; a null DefaultString makes the Uri
        // constructor throw.
        if(values == null || !(values[0] is bool) || !(values[1] is BriteMex.Plugin.EarStates) || !(values[2] is string))
            return new BitmapImage(new Uri(DefaultString, UriKind.RelativeOrAbsolute));

        bool coichlearMotion = (bool)values[0];
        BriteMex.Plugin.EarStates earState = (BriteMex.Plugin.EarStates)values[1];
        string buttonName = (string)values[2];

        //Find relative path by user input or name
        string relativePath;
        // Example: true, EarStates.Left and "buttonRight" give RightSpeakerString, because the ear
        // state is ignored while the flag is set.
        if(coichlearMotion) {
            switch (buttonName) {
                case "buttonRight": relativePath = RightSpeakerString; break;
                case "buttonLeft": relativePath = LeftSpeakerString; break;
                case "buttonBoth": relativePath = BinauralSpeakerString; break;
                default: throw new ArgumentException("EarStateToStringConverter says: I cannot handle this button: " + buttonName);
            }
        } else {
            // EarStates.Undefined, or any other value, throws here, so the source must supply
            // Left, Right or Binaural when the flag is false.
            switch (earState) {
                case Plugin.EarStates.Right: relativePath = RightEarString; break;
                case Plugin.EarStates.Left: relativePath = LeftEarString; break;
                case Plugin.EarStates.Binaural: relativePath = BinauralEarString; break;
                default: throw new ArgumentException("EarStateToStringConverter says: I cannot handle this ear state: " + earState);
            }
        }

        // The path may be relative or absolute; a null property for the chosen case makes Uri
        // throw.
        return new BitmapImage(new Uri(relativePath, UriKind.RelativeOrAbsolute));
    }



    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
        throw new NotImplementedException();
    }
}
}
