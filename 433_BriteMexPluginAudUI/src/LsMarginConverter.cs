/*
 * Computes the top margin of a loudness scaling score button from the spacing between buttons, the
 * category layout and the button's score. Only the button scored Eleven can get a fixed margin,
 * and only when the spacing is large enough. Every other button takes the spacing as its top
 * margin.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.UI
{
    //MultBinding, margin based on ActualHeight of container, Category count type and ButtonScore
    class LsMarginConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // values[0] must be a double and values[1] an LsCategoryCount, because the direct
            // casts accept nothing else. A missing button or tag falls back to the plain spacing.
            double distance = (double)values[0];
            LsCategoryCount categoryCount = (LsCategoryCount)values[1];
            Button button = values[2] as Button;
            if (button == null || button.Tag == null)
            {
                return new Thickness(0, distance, 0, 0);
            }

            // Any non-null tag is cast to LoudnessScalingScore, so the tags on these buttons must
            // hold that type.
            var score = (LoudnessScalingScore)button.Tag;
            
            if (categoryCount == LsCategoryCount.Eleven7x1)
            {
                return GetMarginThickness_11Buttons(score, distance);
            }
            
            // Every layout other than Eleven7x1 uses the seven-button rule.
            return GetMarginThickness_7Buttons(score, distance);                        
        }

        private Thickness GetMarginThickness_11Buttons(LoudnessScalingScore buttonScore, double buttonDistance)
        {
            // For example, a spacing of 12 gives the Eleven button a top margin of 53, while a
            // spacing of 10 or less keeps its margin at the spacing.
            if (buttonScore == LoudnessScalingScore.Eleven && buttonDistance > 10)
            {
                return new Thickness(0, 53, 0, 0);
            }
            
            return new Thickness(0, buttonDistance, 0, 0);
        }

        private Thickness GetMarginThickness_7Buttons(LoudnessScalingScore buttonScore, double buttonDistance)
        {
            // The equality check comes before the greater-than check. A spacing of exactly 15
            // therefore gives 30, a spacing of 20 gives 40, and a spacing of 14 keeps 14.
            if (buttonScore == LoudnessScalingScore.Eleven && NumberUtil.AreApproxEqual(buttonDistance, 15, 1e-10))
            {
                return new Thickness(0, 30, 0, 0);
            }
            
            if (buttonScore == LoudnessScalingScore.Eleven && buttonDistance > 15)
            {
                return new Thickness(0, 40, 0, 0);
            }

            return new Thickness(0, buttonDistance, 0, 0);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
