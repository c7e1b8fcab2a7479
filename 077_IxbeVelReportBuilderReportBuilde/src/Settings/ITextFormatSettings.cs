/*
 * Text formatting settings holder exposing font family, size, style, weight and color, horizontal
 * and vertical alignment, and an angle; style, weight and color are strings rather than WPF types.
 */
using System.Windows;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings
{
    public interface ITextFormatSettings : ISetttingsHolder, IDependency
    {
        string FontFamily { get; }

        double FontSize { get; }

        string FontStyle { get; }

        string FontWeight { get; }

        string FontColor { get; }

        TextAlignment HorizontalTextAlignment { get; }

        VerticalAlignment VerticalTextAlignment { get; }

        double Angle { get; }       
    }
}
