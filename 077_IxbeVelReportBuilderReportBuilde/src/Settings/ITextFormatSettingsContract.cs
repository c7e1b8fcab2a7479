/*
 * Code Contracts contract class for ITextFormatSettings, which inherits ISetttingsHolder, as the
 * explicit UpdateSettings and GetSettings show. Font family, style, weight and color are strings,
 * while size and angle are doubles. The two alignments use the WPF TextAlignment and
 * VerticalAlignment enums. Each getter returns its type's default, so the alignments give Left and
 * Top.
 */
using System.Diagnostics.Contracts;
using Jalvetro.Framework.DI.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings
{
    [ContractClassFor(typeof(ITextFormatSettings))]
    internal abstract class ITextFormatSettingsContract : ITextFormatSettings
    {

        string ITextFormatSettings.FontFamily
        {
            get { return default(string); }
        }

        double ITextFormatSettings.FontSize
        {
            get { return default(double); }
        }

        string ITextFormatSettings.FontStyle
        {
            get { return default(string); }
        }

        string ITextFormatSettings.FontWeight
        {
            get { return default(string); }
        }

        string ITextFormatSettings.FontColor
        {
            get { return default(string); }
        }

        System.Windows.TextAlignment ITextFormatSettings.HorizontalTextAlignment
        {
            get { return default(System.Windows.TextAlignment); }
        }

        double ITextFormatSettings.Angle
        {
            get { return default(double); }
        }

        System.Windows.VerticalAlignment ITextFormatSettings.VerticalTextAlignment
        {
            get { return default(System.Windows.VerticalAlignment); }
        }

        void ISetttingsHolder.UpdateSettings(ReportElementSettingsVO settings)
        {
        }

        ReportElementSettingsVO ISetttingsHolder.GetSettings()
        {
            return default(ReportElementSettingsVO);
        }
    }
}
