/*
 * Code Contracts contract class for IBoxFormatSettings. That interface inherits ISetttingsHolder,
 * as the explicit UpdateSettings and GetSettings here show. It exposes border and background
 * colors as strings and border thickness as a WPF Thickness. It also has two GetSettings overloads
 * that take WPF Color values and a double thickness. Every body returns a default.
 */
using System.Diagnostics.Contracts;
using Jalvetro.Framework.DI.Interface;
using System.Windows.Media;
using System.Windows;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings
{
    [ContractClassFor(typeof(IBoxFormatSettings))]
    internal abstract class IBoxFormatSettingsContract : IBoxFormatSettings
    {
        string IBoxFormatSettings.BorderColor
        {
            get { return default(string); }
        }

        Thickness IBoxFormatSettings.BorderThickness
        {
            get { return default(Thickness); }
        }

        string IBoxFormatSettings.BackgroundColor
        {
            get { return default(string); }
        }

        void ISetttingsHolder.UpdateSettings(ReportElementSettingsVO settings)
        {
        }

        ReportElementSettingsVO ISetttingsHolder.GetSettings()
        {
            return default(ReportElementSettingsVO);
        }

        ReportElementSettingsVO IBoxFormatSettings.GetSettings(Color borderColor, Color backgroundColor, double borderThickness)
        {
            return default(ReportElementSettingsVO);
        }

        ReportElementSettingsVO IBoxFormatSettings.GetSettings(Color borderColor, double borderThickness)
        {
            return default(ReportElementSettingsVO);
        }

    }
}
