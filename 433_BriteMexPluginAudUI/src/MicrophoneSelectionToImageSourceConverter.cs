/*
 * Maps a bound MicrophoneSelection value to one of two strings set on the converter, for one-way
 * bindings only.
 */
using System;
using System.Windows.Data;

namespace BriteMex.Plugin.Aud.UI
{
    class MicrophoneSelectionToImageSourceConverter : IValueConverter
    {
        /// <summary>
        /// String to show for headset microphone
        /// </summary>
        public string StringForHeadsetMic { get; set; }
        /// <summary>
        /// String to show for desktop microphone
        /// </summary>
        public string StringForDesktopMic { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only HeadsetMicrophone yields the headset string; every other value of the enum
            // falls through to the desktop string. A null value makes the cast throw.
            return ((MicrophoneSelection) value == MicrophoneSelection.HeadsetMicrophone) ? StringForHeadsetMic : StringForDesktopMic;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
