/*
 * Turns a text format ReportElementSettingsVO into bindable WPF values: font family, size and
 * colour, font style and weight, horizontal and vertical alignment, and rotation angle. The
 * constructor builds a default settings object and UpdateSettings swaps in another; both end in
 * ParseSettings, which rereads every property from the held object. Stored strings are parsed into
 * the nested enums of ReportElementTextFormatSettingViewModel and mapped to System.Windows types,
 * with a fixed fallback when a string does not parse. The TextAlignment alias selects the WPF
 * enum, which shares its name with the view model's nested enum.
 */
using System;
using System.Windows;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel.Settings;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using TextAlignment = System.Windows.TextAlignment;

namespace IxbeVel.ReportBuilder.ReportBuilder.Settings.TextFormatSettings
{
    [RegisterType(typeof(ITextFormatSettings))]
    public class TextFormatSettings : ViewModelBase, ITextFormatSettings
    {
        /// <summary>
        /// The settings last parsed. It is assigned only together with a following ParseSettings
        /// call, so the properties always reflect it.
        /// </summary>
        private ReportElementSettingsVO _settings;

        public string FontColor
        {
            get { return GetValue<string>("FontColor"); }
            private set { SetValue("FontColor", value); }
        }

        public string FontFamily
        {
            get { return GetValue<string>("FontFamily"); }
            private set { SetValue("FontFamily", value); }
        }

        public double FontSize
        {
            get { return GetValue<double>("FontSize"); }
            private set { SetValue("FontSize", value); }
        }

        public string FontStyle
        {
            get { return GetValue<string>("FontStyle"); }
            private set { SetValue("FontStyle", value); }
        }

        public string FontWeight
        {
            get { return GetValue<string>("FontWeight"); }
            private set { SetValue("FontWeight", value); }
        }

        public TextAlignment HorizontalTextAlignment
        {
            get { return GetValue<TextAlignment>("HorizontalTextAlignment"); }
            private set { SetValue("HorizontalTextAlignment", value); }
        }

        public VerticalAlignment VerticalTextAlignment
        {
            get { return GetValue<VerticalAlignment>("VerticalTextAlignment"); }
            private set { SetValue("VerticalTextAlignment", value); }
        }

        public double Angle
        {
            get { return GetValue<double>("Angle"); }
            private set { SetValue("Angle", value); }
        }

        /// <summary>
        /// Defaults are Segoe UI, size 12, Black, Regular, Left, Center and rotation Zero, tagged
        /// with the current element type and version 3. Parsing them gives Normal for both
        /// FontStyle and FontWeight, and an Angle of 0.
        /// </summary>
        public TextFormatSettings()
        {
            // default values
            _settings =
                new ReportElementSettingsVO(
                    TextFormatReportElementSettingDefinition.TEXTFORMAT_SETTINGS_ELEMENT_TYPE,
                    TextFormatReportElementSettingDefinition.TEXTFORMAT_SETTINGS_VERSION).SetStringSetting(
                        ReportElementTextFormatSettingViewModel.GetFontSettingKey(), "Segoe UI").
                        SetDoubleSetting(ReportElementTextFormatSettingViewModel.GetFontSizeSettingKey(), 12).
                        SetStringSetting(ReportElementTextFormatSettingViewModel.GetColorSettingKey(), "Black").
                        SetStringSetting(ReportElementTextFormatSettingViewModel.GetStyleSettingKey(),
                            ReportElementTextFormatSettingViewModel.Style.Regular.ToString()).
                        SetStringSetting(ReportElementTextFormatSettingViewModel.GetHorizontalTextAlignmentSettingKey(),
                            ReportElementTextFormatSettingViewModel.TextAlignment.Left.ToString()).
                        SetStringSetting(ReportElementTextFormatSettingViewModel.GetVerticalTextAlignmentSettingKey(),
                            ReportElementTextFormatSettingViewModel.VerticalTextAlignment.Center.ToString()).
                        SetStringSetting(ReportElementTextFormatSettingViewModel.GetTextRotationSettingKey(),
                            ReportElementTextFormatSettingViewModel.TextRotation.Zero.ToString());

            ParseSettings();
        }

        #region ITextFormatSettings members

        /// <summary>
        /// Returns the held settings, which are the constructor defaults until UpdateSettings is
        /// called.
        /// </summary>
        public ReportElementSettingsVO GetSettings()
        {
            return _settings;
        }

        /// <summary>
        /// Replaces the settings and reparses all properties from them.
        /// </summary>
        public void UpdateSettings(ReportElementSettingsVO settings)
        {
            _settings = settings;
            ParseSettings();
        }

        #endregion

        private void ParseSettings()
        {
            FontFamily = _settings.GetStringSetting(ReportElementTextFormatSettingViewModel.GetFontSettingKey());
            // Value is taken without a check, so any settings passed in must carry a font size.
            FontSize =
                _settings.GetDoubleSetting(ReportElementTextFormatSettingViewModel.GetFontSizeSettingKey()).Value;

            FontColor = _settings.GetStringSetting(ReportElementTextFormatSettingViewModel.GetColorSettingKey());

            HorizontalTextAlignment = GetHorizontalTextAlignment();
            VerticalTextAlignment = GetVerticalTextAlignment();

            // The style becomes two WPF-style strings: Bold gives Normal/Bold, BoldItalic gives
            // Italic/Bold, Italic gives Italic/Normal, and Regular or any other value gives
            // Normal/Normal.
            switch (GetTextStyle())
            {
                case ReportElementTextFormatSettingViewModel.Style.Bold:
                    FontStyle = "Normal";
                    FontWeight = "Bold";
                    break;
                case ReportElementTextFormatSettingViewModel.Style.BoldItalic:
                    FontStyle = "Italic";
                    FontWeight = "Bold";
                    break;
                case ReportElementTextFormatSettingViewModel.Style.Italic:
                    FontStyle = "Italic";
                    FontWeight = "Normal";
                    break;
                case ReportElementTextFormatSettingViewModel.Style.Regular:
                default:
                    FontStyle = "Normal";
                    FontWeight = "Normal";
                    break;
            }

            Angle = GetAngle();
        }

        /// <summary>
        /// Falls back to Regular when the stored string is null or names no member. Enum.TryParse
        /// is case-sensitive here, so "bold" falls back while "Bold" parses. A numeric string such
        /// as "9" parses even if no member has that value, and the switch in ParseSettings then
        /// takes its default branch.
        /// </summary>
        private ReportElementTextFormatSettingViewModel.Style GetTextStyle()
        {
            ReportElementTextFormatSettingViewModel.Style style;

            if (
                !Enum.TryParse(_settings.GetStringSetting(
                    ReportElementTextFormatSettingViewModel.GetStyleSettingKey()),
                    out style))
            {
                style = ReportElementTextFormatSettingViewModel.Style.Regular;
            }

            return style;
        }

        /// <summary>
        /// Starts from Left, which is used when parsing fails. A parsed Right, Center or Justify
        /// maps to the WPF value of the same name, and anything else maps to Left.
        /// </summary>
        private TextAlignment GetHorizontalTextAlignment()
        {
            var horizontalTextAlignment = TextAlignment.Left;

            ReportElementTextFormatSettingViewModel.TextAlignment style;

            if (
                Enum.TryParse(_settings.GetStringSetting(
                    ReportElementTextFormatSettingViewModel.GetHorizontalTextAlignmentSettingKey()),
                    out style))
            {
                switch (style)
                {
                    case ReportElementTextFormatSettingViewModel.TextAlignment.Right:
                        horizontalTextAlignment = TextAlignment.Right;
                        break;
                    case ReportElementTextFormatSettingViewModel.TextAlignment.Center:
                        horizontalTextAlignment = TextAlignment.Center;
                        break;
                    case ReportElementTextFormatSettingViewModel.TextAlignment.Justify:
                        horizontalTextAlignment = TextAlignment.Justify;
                        break;
                    default:
                        horizontalTextAlignment = TextAlignment.Left;
                        break;
                }
            }

            return horizontalTextAlignment;
        }

        /// <summary>
        /// Same scheme with Center as the fallback: Top and Bottom map across, and every other
        /// parsed or unparsed value gives Center.
        /// </summary>
        private VerticalAlignment GetVerticalTextAlignment()
        {
            var verticalAlignment = VerticalAlignment.Center;

            ReportElementTextFormatSettingViewModel.VerticalTextAlignment style;

            if (
                Enum.TryParse(_settings.GetStringSetting(
                    ReportElementTextFormatSettingViewModel.GetVerticalTextAlignmentSettingKey()),
                    out style))
            {
                switch (style)
                {
                    case ReportElementTextFormatSettingViewModel.VerticalTextAlignment.Top:
                        verticalAlignment = VerticalAlignment.Top;
                        break;
                    case ReportElementTextFormatSettingViewModel.VerticalTextAlignment.Bottom:
                        verticalAlignment = VerticalAlignment.Bottom;
                        break;
                    default: verticalAlignment = VerticalAlignment.Center;
                        break;
                }
            }

            return verticalAlignment;
        }

        /// <summary>
        /// Maps the rotation names to degrees; for example, "Ninety" gives 90.0 and
        /// "TwoHundredAndSeventy" gives 270.0. An unparsed string or an undefined numeric value
        /// falls through to 0.0.
        /// </summary>
        private double GetAngle()
        {
            var rotation =
                _settings.GetStringSetting(ReportElementTextFormatSettingViewModel.GetTextRotationSettingKey());
            var settingsValueTextRotation = ReportElementTextFormatSettingViewModel.TextRotation.Zero;
            if (Enum.TryParse(rotation, out settingsValueTextRotation))
            {
                switch (settingsValueTextRotation)
                {
                    case ReportElementTextFormatSettingViewModel.TextRotation.Zero:
                        return 0.0;
                    case ReportElementTextFormatSettingViewModel.TextRotation.Ninety:
                        return 90.0;
                    case ReportElementTextFormatSettingViewModel.TextRotation.OneHundredAndEighty:
                        return 180.0;
                    case ReportElementTextFormatSettingViewModel.TextRotation.TwoHundredAndSeventy:
                        return 270.0;
                }
            }

            return 0.0;
        }
    }
}
