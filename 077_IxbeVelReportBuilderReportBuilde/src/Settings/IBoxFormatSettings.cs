/*
 * Box formatting settings holder exposing border color, border thickness and background color, and
 * building a ReportElementSettingsVO from WPF colors and a thickness, with or without a background
 * color.
 */
using System.Windows;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings
{
    public interface IBoxFormatSettings : ISetttingsHolder, IDependency
    {
        string BorderColor { get; }

        Thickness BorderThickness { get; }

        string BackgroundColor { get; }

        ReportElementSettingsVO GetSettings(Color borderColor, Color backgroundColor, double borderThickness);

        ReportElementSettingsVO GetSettings(Color borderColor, double borderThickness);
    }
}
