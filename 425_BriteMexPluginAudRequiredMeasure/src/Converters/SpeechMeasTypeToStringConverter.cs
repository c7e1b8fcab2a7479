/*
 * Maps each listed SpeechMeasType value to its localized display name for one-way WPF bindings,
 * and throws for anything else.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using BriteMex.Plugin.Aud.RequiredMeasurements.Interface;

namespace BriteMex.Plugin.Aud.RequiredMeasurements.Converters
{
    public class SpeechMeasTypeToStringConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing needs the bound value to be a SpeechMeasType, so a null source throws
            // before the switch runs.
            var speechMeasType = (SpeechMeasType)value;

            switch (speechMeasType)
            {
                case SpeechMeasType.Srt:
                    return StringResource.SpeechRecognitionThreshold;
                     case SpeechMeasType.Sdt:
                    return StringResource.SpeechDetectionThreshold;
                     case SpeechMeasType.Mcl:
                    return StringResource.MostComfortableLevel;
                     case SpeechMeasType.Ucl:
                    return StringResource.UncomfortableLevel;
                     case SpeechMeasType.Wrs:
                    return StringResource.WordRecogntionScore;
                default:
                    // Any value not matched above, including a number cast to the enum that has no
                    // named member, throws instead of showing an empty label.
                    throw new ArgumentOutOfRangeException("Unknown SpeechMeasType: " + speechMeasType);
            }

        }

        /// <summary>
        /// Two-way bindings are not supported, and any attempt to write back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }


    }
}
