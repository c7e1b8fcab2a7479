/*
 * Works as the eleven-button converter does, but for the seven-button score panel: it is visible
 * only in ReadyToScore or NotReadyToScore with the Seven9x1 layout, and collapsed otherwise. For
 * the same inputs, Seven9x1 and Eleven7x1 cannot both match, so at most one of the two panels is
 * visible.
 */
using System;
using System.Windows;
using System.Windows.Data;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    // The WPF visibility: BriteMex.Plugin.Visibility (an outer namespace) would be found first.
    using Visibility = System.Windows.Visibility;

    internal class Show7ButtonsConverter : IMultiValueConverter
    {
        /// <summary>
        /// Handles values[0] =  LoudnessScalingDisplay values[1] = LsCategoryCount
        /// </summary>
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // An unresolved display binding collapses the panel instead of reaching the cast
            // below.
            if (value[0] == DependencyProperty.UnsetValue)
            {
                return Visibility.Collapsed;
            }

            LoudnessScalingDisplay display = (LoudnessScalingDisplay)value[0];
            LsCategoryCount buttonCount = (LsCategoryCount)value[1];
            switch (display)
            {
                case LoudnessScalingDisplay.PressOkToStart:
                case LoudnessScalingDisplay.MeasureHtl:
                case LoudnessScalingDisplay.MeasureUcl:
                    return Visibility.Collapsed;

                case LoudnessScalingDisplay.ReadyToScore:
                case LoudnessScalingDisplay.NotReadyToScore:
                    return buttonCount == LsCategoryCount.Seven9x1 ? Visibility.Visible : Visibility.Collapsed;

                default:
                    // Any display value without a case here throws.
                    throw new ArgumentOutOfRangeException("Show7ButtonConverter says: I cannot handle this LSDisplay : " + display);
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way binding is supported.
            throw new NotImplementedException();
        }
    }
}
