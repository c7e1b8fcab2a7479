/*
 * Converts margins between WPF Thickness values and their stored string form.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot
{
    using System.Globalization;
    using System.Windows;

    /// <summary>
    ///     Helps with conversion between doc margin string value and WPF Thickness
    /// </summary>
    public class MarginHelper
    {
        public static string GetStringFromMargin(Thickness margin)
        {
            return margin.ToString();
        }

        public static string GetStringFromMargin(double leftMargin, double topMargin, double rightMargin, double bottomMargin)
        {
            return GetStringFromMargin(new Thickness(leftMargin, topMargin, rightMargin, bottomMargin));
        }

        /// <summary>
        /// Parses with ThicknessConverter under the invariant culture, so one, two or four
        /// comma-separated numbers are accepted; for example, "5" gives 5 on all sides. A null
        /// string yields a zero Thickness instead of an exception.
        /// </summary>
        public static Thickness GetMarginFromString(string marginString)
        {
            if (marginString != null)
            {
                var converter = new ThicknessConverter();
                return (Thickness)converter.ConvertFromString(null, CultureInfo.InvariantCulture, marginString);
            }

            return new Thickness();
        }
    }
}
