/*
 * Edits the text formatting of one report element (font family, style, size, color, horizontal and
 * vertical alignment, and rotation) and stores each as a separate entry in an
 * IReportElementSettings object. Initialize keeps the settings object and calls UpdateProperties.
 * UpdateProperties reads every entry into a baseline field and then into the matching bound
 * property. Each property setter then calls UpdateIsAlteredAndIsValid, which recomputes IsValid
 * and IsAltered against that baseline and raises PropertyUpdatedEventHandler when the edit is both
 * altered and valid. ApplyChanges writes the properties back under the same keys and then reloads
 * them, so the baseline becomes the newly saved state.
 */
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using System.Windows.Media;
using ColorConverter = System.Windows.Media.ColorConverter;
using FontFamily = System.Windows.Media.FontFamily;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel.Settings
{
    /// <summary>
    /// This setting defines the formatting properties for an ReportElement in the report builder.
    /// 
    /// Font properties for Family, Style and Size are saved to seperate keys since its 
    /// makes the formatting both easier to read and enables more settings in the future.
    /// </summary>
    [GenerateLangText("FontStyle_Regular", "Regular")]
    [GenerateLangText("FontStyle_Bold", "Bold")]
    [GenerateLangText("FontStyle_Italic", "Italic")]
    [GenerateLangText("FontStyle_BoldItalic", "Bold Italic")]
    [GenerateLangText("TextDisplayName", "Text Formatting")]
    [GenerateLangText("TextDescription", "Defines the formatting properties for the text.")]
    [GenerateLangText("TextRotation_0", "0 °")]
    [GenerateLangText("TextRotation_90", "90 °")]
    [GenerateLangText("TextRotation_180", "180 °")]
    [GenerateLangText("TextRotation_270", "270 °")]
    [GenerateLangText("TextBoxFont", "Font")]
    [GenerateLangText("TextBoxFontColor", "Color")]
    [GenerateLangText("TextBoxFontStyle", "Font Style")]
    [GenerateLangText("TextBoxFontSize", "Font Size")]
    [GenerateLangText("TextBoxHorizontalTextAlignment", "Horizontal Text Alignment")]
    [GenerateLangText("TextBoxVerticalTextAlignment", "Vertical Text Alignment")]
    [GenerateLangText("TextBoxTextRotation", "Text Rotation")]
    public class ReportElementTextFormatSettingViewModel : ViewModelBase, IReportElementSettingsEditorViewModel, IHandleSettingUpdated
    {
        #region Fields

        /// <summary>
        /// Composite format for every settings key. The static Get...SettingKey methods fill the
        /// placeholder, so "FONT" becomes "FONT_TEXTFORMATSETTING".
        /// </summary>
        private const string SETTING_KEY_FORMAT = "{0}_TEXTFORMATSETTING";

        /// <summary>
        /// Settings store for the edited element. It is null until Initialize, and UpdateProperties
        /// reads it without a null check.
        /// </summary>
        private IReportElementSettings _settings;

        // Store unchanged values to determine whether any edits has taken place or not
        private string _unalteredFontFamily;

        /// <summary>
        /// Baseline size as read from the settings. Unlike the other baselines it is not nullable,
        /// and it is left out of the all-empty check in UpdateIsAlteredAndIsValid.
        /// </summary>
        private double _unalteredFontSize;
        /// <summary>
        /// Baseline color. It is null when the stored string did not convert to a color.
        /// </summary>
        private Color? _unalteredFontColor;
        private string _unalteredHorizontalTextAlignment;
        private string _unalteredVerticalTextAlignment;
        /// <summary>
        /// Baseline style kept as the raw stored string and compared with
        /// SelectedFontStyle.ToString(), so it matches only when the stored text equals a Style
        /// member name.
        /// </summary>
        private string _unalteredFontStyle;
        /// <summary>
        /// Baseline rotation key, compared with SelectedAngle.ValueKey.
        /// </summary>
        private string _unalteredTextRotation;

        #endregion Fields

        #region Properties

        public string DisplayName
        {
            get { return GetValue<string>("DisplayName"); }
            private set { SetValue("DisplayName", value); }
        }

        public string Description
        {
            get { return GetValue<string>("Description"); }
            private set { SetValue("Description", value); }
        }

        public string FontCaption
        {
            get { return GetValue<string>("FontCaption"); }
            private set { SetValue("FontCaption", value); }
        }

        public string ColorCaption
        {
            get { return GetValue<string>("ColorCaption"); }
            private set { SetValue("ColorCaption", value); }
        }

        public string FontStyleCaption
        {
            get { return GetValue<string>("FontStyleCaption"); }
            private set { SetValue("FontStyleCaption", value); }
        }

        public string FontSizeCaption
        {
            get { return GetValue<string>("FontSizeCaption"); }
            private set { SetValue("FontSizeCaption", value); }
        }

        public string HorizontalTextAlignmentCaption
        {
            get { return GetValue<string>("HorizontalTextAlignmentCaption"); }
            private set { SetValue("HorizontalTextAlignmentCaption", value); }
        }

        public string VerticalTextAlignmentCaption
        {
            get { return GetValue<string>("VerticalTextAlignmentCaption"); }
            private set { SetValue("VerticalTextAlignmentCaption", value); }
        }

        public string TextRotationCaption
        {
            get { return GetValue<string>("TextRotationCaption"); }
            private set { SetValue("TextRotationCaption", value); }
        }

        /// <summary>
        /// True when at least one edited value differs from the baseline read by UpdateProperties.
        /// It is assigned only inside UpdateIsAlteredAndIsValid.
        /// </summary>
        public bool IsAltered
        {
            get { return GetValue<bool>("IsAltered"); }
            private set { SetValue("IsAltered", value); }
        }

        /// <summary>
        /// True when a font family is chosen, IsFontSizeValid holds and a color is present. Font
        /// style, alignment and rotation play no part.
        /// </summary>
        public bool IsValid
        {
            get { return GetValue<bool>("IsValid"); }
            private set { SetValue("IsValid", value); }
        }

        /// <summary>
        /// Settable from outside; the constructor sets it to true. It is the only size input to
        /// IsValid, because FontSize itself is not range-checked here.
        /// </summary>
        public bool IsFontSizeValid
        {
            get { return GetValue<bool>("IsFontSizeValid"); }
            set
            {
                // Setters of this kind re-evaluate state only when SetValue returns true.
                // Otherwise IsAltered, IsValid and the update event are left as they were.
                if (SetValue("IsFontSizeValid", value))
                {
                    UpdateIsAlteredAndIsValid();
                }
            }
        }

        public string SelectedFontFamily
        {
            get { return GetValue<string>("SelectedFontFamily"); }
            set
            {
                if (SetValue("SelectedFontFamily", value))
                {
                    UpdateIsAlteredAndIsValid();
                }
            }
        }

        /// <summary>
        /// Source names of the installed system font families, captured once in the constructor. A
        /// stored family outside this list still loads into SelectedFontFamily, since that property
        /// is a plain string.
        /// </summary>
        public ReadOnlyObservableCollection<string> FontFamilies { get; private set; }

        public double FontSize
        {
            get { return GetValue<double>("FontSize"); }
            set
            {
                if (SetValue("FontSize", value))
                {
                    UpdateIsAlteredAndIsValid();
                }
            }
        }

        /// <summary>
        /// Holds the Style enum value, not a FontStyle item from FontStyles. Its ToString() name is
        /// what ApplyChanges stores.
        /// </summary>
        public Style SelectedFontStyle
        {
            get { return GetValue<Style>("SelectedFontStyle"); }
            set
            {
                if (SetValue("SelectedFontStyle", value))
                {
                    UpdateIsAlteredAndIsValid();
                }
            }
        }

        public ReadOnlyObservableCollection<FontStyle> FontStyles { get; private set; }

        public Color? SelectedFontColor
        {
            get { return GetValue<Color?>("SelectedFontColor"); }
            set
            {
                if (SetValue("SelectedFontColor", value))
                {
                    UpdateIsAlteredAndIsValid();
                }
            }
        }

        /// <summary>
        /// Fixed list of the four rotations. Each ValueKey is a TextRotation member name, which is
        /// the text persisted and later matched by SetTextRotation.
        /// </summary>
        public ReadOnlyObservableCollection<EnumSettingValueVO> Angles { get; private set; }

        public EnumSettingValueVO SelectedAngle
        {
            get { return GetValue<EnumSettingValueVO>("SelectedAngle"); }
            set
            {
                if (SetValue("SelectedAngle", value))
                {
                    UpdateIsAlteredAndIsValid();
                }
            }
        }

        /// <summary>
        /// The four horizontal flags act as a radio group: assigning any value selects Left and
        /// clears the other three through SetHorizontalTextAlignment. State is then re-evaluated
        /// unconditionally.
        /// </summary>
        public bool AlignLeft
        {
            get { return GetValue<bool>("AlignLeft"); }
            set
            {
                SetHorizontalTextAlignment(TextAlignment.Left);
                UpdateIsAlteredAndIsValid();
            }
        }

        public bool AlignRight
        {
            get { return GetValue<bool>("AlignRight"); }
            set
            {
                SetHorizontalTextAlignment(TextAlignment.Right);
                UpdateIsAlteredAndIsValid();
            }
        }

        public bool AlignCenter
        {
            get { return GetValue<bool>("AlignCenter"); }
            set
            {
                SetHorizontalTextAlignment(TextAlignment.Center);
                UpdateIsAlteredAndIsValid();
            }
        }

        public bool AlignJustify
        {
            get { return GetValue<bool>("AlignJustify"); }
            set
            {
                SetHorizontalTextAlignment(TextAlignment.Justify);
                UpdateIsAlteredAndIsValid();
            }
        }

        /// <summary>
        /// Works like the horizontal flags: any assignment selects Top, clears Center and Bottom,
        /// and re-evaluates state.
        /// </summary>
        public bool AlignTop
        {
            get { return GetValue<bool>("AlignTop"); }
            set
            {
                SetVerticalTextAlignment(VerticalTextAlignment.Top);
                UpdateIsAlteredAndIsValid();
            }
        }

        public bool AlignVerticalCenter
        {
            get { return GetValue<bool>("AlignVerticalCenter"); }
            set
            {
                SetVerticalTextAlignment(VerticalTextAlignment.Center);
                UpdateIsAlteredAndIsValid();
            }
        }

        public bool AlignBottom
        {
            get { return GetValue<bool>("AlignBottom"); }
            set
            {
                SetVerticalTextAlignment(VerticalTextAlignment.Bottom);
                UpdateIsAlteredAndIsValid();
            }
        }

        #endregion Properties

        #region IHandleSettingUpdated

        /// <summary>
        /// Raised each time UpdateIsAlteredAndIsValid runs while IsAltered and IsValid are both
        /// true, not only on the transition into that state.
        /// </summary>
        public event EventHandler PropertyUpdatedEventHandler;

        #endregion IHandleSettingUpdated

        /// <summary>
        /// Builds the choice lists and the localized captions. Any missing resource string makes
        /// Lang throw InvalidOperationException, so construction fails rather than showing an empty
        /// caption.
        /// </summary>
        public ReportElementTextFormatSettingViewModel()
        {
            var fontFamilies = new ObservableCollection<string>(Fonts.SystemFontFamilies.Select(x => x.Source));
            FontFamilies = new ReadOnlyObservableCollection<string>(fontFamilies);

            var styles = new ObservableCollection<FontStyle>();
            // FontStyles is listed Regular, Italic, Bold, BoldItalic, which differs from the Style
            // enum order Regular, Bold, Italic, BoldItalic.
            styles.Add(new FontStyle(Lang.FontStyle_Regular(), Style.Regular));
            styles.Add(new FontStyle(Lang.FontStyle_Italic(), Style.Italic));
            styles.Add(new FontStyle(Lang.FontStyle_Bold(), Style.Bold));
            styles.Add(new FontStyle(Lang.FontStyle_BoldItalic(), Style.BoldItalic));
            FontStyles = new ReadOnlyObservableCollection<FontStyle>(styles);

            var angles = new ObservableCollection<EnumSettingValueVO>();
            angles.Add(new EnumSettingValueVO(TextRotation.Zero.ToString(), Lang.TextRotation_0()));
            angles.Add(new EnumSettingValueVO(TextRotation.Ninety.ToString(), Lang.TextRotation_90()));
            angles.Add(new EnumSettingValueVO(TextRotation.OneHundredAndEighty.ToString(), Lang.TextRotation_180()));
            angles.Add(new EnumSettingValueVO(TextRotation.TwoHundredAndSeventy.ToString(), Lang.TextRotation_270()));
            Angles = new ReadOnlyObservableCollection<EnumSettingValueVO>(angles);

            DisplayName = Lang.TextDisplayName();
            Description = Lang.TextDescription();
            FontCaption = Lang.TextBoxFont();
            ColorCaption = Lang.TextBoxFontColor();
            FontStyleCaption = Lang.TextBoxFontStyle();
            FontSizeCaption = Lang.TextBoxFontSize();
            HorizontalTextAlignmentCaption = Lang.TextBoxHorizontalTextAlignment();
            VerticalTextAlignmentCaption = Lang.TextBoxVerticalTextAlignment();
            TextRotationCaption = Lang.TextBoxTextRotation();

            IsFontSizeValid = true; // Default to valid since we cannot rely on the function bind since it is not triggered for default values
        }

        /// <summary>
        /// Must run before ApplyChanges can write anything. A null settings object makes
        /// UpdateProperties throw on its first read.
        /// </summary>
        public void Initialize(IReportElementSettings settings)
        {
            _settings = settings;
            UpdateProperties();
        }

        public void ApplyChanges()
        {
            // Nothing is written unless the edit is valid, altered and Initialize has supplied a
            // store. IsValid guarantees SelectedFontColor has a value, so its ToString() yields
            // the WPF #AARRGGBB form (opaque red becomes "#FFFF0000"), which GetAsColor parses
            // back.
            if (IsValid && IsAltered && _settings != null)
            {
                _settings.SetStringSetting(GetFontSettingKey(), SelectedFontFamily);
                _settings.SetStringSetting(GetStyleSettingKey(), SelectedFontStyle.ToString());
                _settings.SetStringSetting(GetColorSettingKey(), SelectedFontColor.ToString());
                // Alignments are stored as enum names derived from the flags. When no flag is set,
                // Left is stored horizontally and Center vertically.
                _settings.SetStringSetting(GetHorizontalTextAlignmentSettingKey(), GetHorizontalTextAlignment());
                _settings.SetStringSetting(GetVerticalTextAlignmentSettingKey(), GetVerticalTextAlignment());
                _settings.SetDoubleSetting(GetFontSizeSettingKey(), FontSize);
                _settings.SetStringSetting(GetTextRotationSettingKey(), SelectedAngle.ValueKey);

                // Values in the model may have been modified by subscibers, pull the values from the model to be certain
                UpdateProperties();
            }
        }

        #region Private methods

        /// <summary>
        /// Reads all seven entries and records them as the baseline first, and only then assigns
        /// the bound properties. Every setter recomputes IsAltered against the baseline, so
        /// assigning first would compare the new values with the previous baseline and could report
        /// an edit and raise PropertyUpdatedEventHandler.
        /// </summary>
        private void UpdateProperties()
        {
            var fontFamilyString = _settings.GetStringSetting(GetFontSettingKey());
            var fontSyleString = _settings.GetStringSetting(GetStyleSettingKey());
            var fontSize = _settings.GetDoubleSetting(GetFontSizeSettingKey());
            // The color string is converted once here, so the baseline and the property hold the
            // same Color? and compare equal right after loading.
            var fontColor = GetAsColor(_settings.GetStringSetting(GetColorSettingKey()));
            var horizontalTextAlignment = _settings.GetStringSetting(GetHorizontalTextAlignmentSettingKey());
            var verticalTextAlignment = _settings.GetStringSetting(GetVerticalTextAlignmentSettingKey());
            var textRotation = _settings.GetStringSetting(GetTextRotationSettingKey());

            _unalteredFontFamily = fontFamilyString;
            _unalteredFontSize = fontSize;
            _unalteredFontColor = fontColor;
            _unalteredFontStyle = fontSyleString;
            _unalteredHorizontalTextAlignment = horizontalTextAlignment;
            _unalteredVerticalTextAlignment = verticalTextAlignment;
            _unalteredTextRotation = textRotation;

            // Update properties after unalered follow targeted values
            SelectedFontFamily = fontFamilyString;
            FontSize = fontSize;
            SelectedFontColor = fontColor;
            // If the stored rotation matches no entry, SelectedAngle keeps its previous value,
            // which may be the empty value (null ValueKey).
            SetTextRotation(textRotation);
            // A missing or unparsable style falls back to Regular, while the baseline keeps the
            // raw string.
            SetFontStyle(fontSyleString);
            // An empty or unrecognized alignment string clears every flag in its group. The
            // getters then report Left horizontally and Center vertically.
            SetHorizontalTextAlignment(horizontalTextAlignment);
            SetVerticalTextAlignment(verticalTextAlignment);

            UpdateIsAlteredAndIsValid();
        }

        /// <summary>
        /// Selects the entry whose ValueKey equals the stored string, using an exact,
        /// case-sensitive comparison. A null string matches nothing, and since the keys are
        /// distinct at most one entry matches.
        /// </summary>
        private void SetTextRotation(string textRotation)
        {
            foreach (var angle in Angles)
            {
                if (angle.ValueKey.Equals(textRotation))
                {
                    SelectedAngle = angle;
                }
            }
        }

        /// <summary>
        /// Enum.TryParse is case-sensitive here and also accepts numeric text, so "2" selects
        /// Italic. Any other unparsable value, including null, becomes Regular.
        /// </summary>
        private void SetFontStyle(string fontSyle)
        {
            Style style;
            if (!Enum.TryParse(fontSyle, out style))
            {
                style = Style.Regular;
            }

            SelectedFontStyle = style;
        }

        /// <summary>
        /// Returns null when the converter yields null, and IsValidColor then treats that as
        /// invalid. Text the converter rejects is not caught here.
        /// </summary>
        private static Color? GetAsColor(string colorString)
        {
            Color? retval = null;

            var color = ColorConverter.ConvertFromString(colorString);
            if (color != null)
            {
                retval = (Color)color;
            }

            return retval;
        }

        /// <summary>
        /// Recomputes both flags from the current properties and the baseline. IsValid is assigned
        /// first, so the event check at the end sees the fresh value.
        /// </summary>
        private void UpdateIsAlteredAndIsValid()
        {
            IsValid = !string.IsNullOrEmpty(SelectedFontFamily)
                        && IsFontSizeValid
                        && IsValidColor(SelectedFontColor);

            // If all values are empty/null it means that no settings are present or that user has cleared them.
            // Since we cant determine whether it is cleared or unintialized, we jusr asumme that the user has
            // not changed anything. (Since default values for settings does not take effect anyway...)
            if (string.IsNullOrEmpty(_unalteredFontFamily)
                && string.IsNullOrEmpty(_unalteredFontStyle)
                && !_unalteredFontColor.HasValue
                && string.IsNullOrEmpty(_unalteredHorizontalTextAlignment)
                && string.IsNullOrEmpty(_unalteredVerticalTextAlignment)
                && string.IsNullOrEmpty(_unalteredTextRotation))
            {
                IsAltered = false;
            }
            else
            {
                // Reached when at least one baseline value is set; a baseline still null compares
                // as different from any non-null current value.
                IsAltered = !(string.Equals(_unalteredFontFamily, SelectedFontFamily)
                            && _unalteredFontSize.Equals(FontSize)
                            && string.Equals(_unalteredFontStyle, SelectedFontStyle.ToString())
                            && _unalteredFontColor.Equals(SelectedFontColor)
                            && string.Equals(_unalteredHorizontalTextAlignment, GetHorizontalTextAlignment())
                            && string.Equals(_unalteredVerticalTextAlignment, GetVerticalTextAlignment())
                            && string.Equals(_unalteredTextRotation, SelectedAngle.ValueKey));
            }

            // Example: after loading "Arial", size 12 and a color, changing FontSize to 14 fails
            // the size comparison and IsAltered becomes true. With IsFontSizeValid still true, the
            // event is raised.
            if (IsAltered && IsValid)
            {
                ReportElementTextFormatSettingViewModelPropertyChangedEventHandler();
            }
        }

        /// <summary>
        /// Invokes the update event with this instance as sender and empty arguments when there is
        /// at least one subscriber.
        /// </summary>
        private void ReportElementTextFormatSettingViewModelPropertyChangedEventHandler()
        {
            if (PropertyUpdatedEventHandler != null)
            {
                PropertyUpdatedEventHandler.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Checks only for presence, so any Color value, including a fully transparent one, counts
        /// as valid.
        /// </summary>
        private static bool IsValidColor(Color? color)
        {
            return color.HasValue;
        }

        /// <summary>
        /// Reads the flags in Right, Center, Justify order and falls back to Left, so Left is both
        /// an explicit choice and the no-flag default.
        /// </summary>
        private string GetHorizontalTextAlignment()
        {
            if (AlignRight)
            {
                return TextAlignment.Right.ToString();
            }

            if (AlignCenter)
            {
                return TextAlignment.Center.ToString();
            }

            if (AlignJustify)
            {
                return TextAlignment.Justify.ToString();
            }

            return TextAlignment.Left.ToString();
        }

        private void SetHorizontalTextAlignment(TextAlignment horizontalTextAlignment)
        {
            SetHorizontalTextAlignment(horizontalTextAlignment.ToString());
        }

        /// <summary>
        /// Compares against enum names, so the same method serves stored strings and enum values. A
        /// known name makes exactly one flag true and anything else leaves all four false. SetValue
        /// is called directly, bypassing the Align setters, so no state recomputation happens here.
        /// </summary>
        private void SetHorizontalTextAlignment(string horizontalTextAlignment)
        {
            SetValue("AlignLeft", horizontalTextAlignment == TextAlignment.Left.ToString());
            SetValue("AlignRight", horizontalTextAlignment == TextAlignment.Right.ToString());
            SetValue("AlignCenter", horizontalTextAlignment == TextAlignment.Center.ToString());
            SetValue("AlignJustify", horizontalTextAlignment == TextAlignment.Justify.ToString());
        }

        /// <summary>
        /// Unlike the horizontal group, having no flag set yields Center rather than the first
        /// member, Top.
        /// </summary>
        private string GetVerticalTextAlignment()
        {
            if (AlignTop)
            {
                return VerticalTextAlignment.Top.ToString();
            }

            if (AlignVerticalCenter)
            {
                return VerticalTextAlignment.Center.ToString();
            }

            if (AlignBottom)
            {
                return VerticalTextAlignment.Bottom.ToString();
            }

            return VerticalTextAlignment.Center.ToString(); // Default alignment
        }

        private void SetVerticalTextAlignment(VerticalTextAlignment verticalTextAlignment)
        {
            SetVerticalTextAlignment(verticalTextAlignment.ToString());
        }

        /// <summary>
        /// Sets the three vertical flags directly through SetValue. An unknown string leaves all of
        /// them false.
        /// </summary>
        private void SetVerticalTextAlignment(string verticalTextAlignment)
        {
            SetValue("AlignTop", verticalTextAlignment == VerticalTextAlignment.Top.ToString());
            SetValue("AlignVerticalCenter", verticalTextAlignment == VerticalTextAlignment.Center.ToString());
            SetValue("AlignBottom", verticalTextAlignment == VerticalTextAlignment.Bottom.ToString());
        }

        /// <summary>
        /// The key builders are public and static so other code can address the same entries.
        /// Changing a suffix leaves values saved under the old key unread.
        /// </summary>
        public static string GetFontSettingKey()
        {
            return string.Format(SETTING_KEY_FORMAT, "FONT");
        }

        public static string GetFontSizeSettingKey()
        {
            return string.Format(SETTING_KEY_FORMAT, "FONTSIZE");
        }

        public static string GetVerticalTextAlignmentSettingKey()
        {
            return string.Format(SETTING_KEY_FORMAT, "VALIGN");
        }

        public static string GetHorizontalTextAlignmentSettingKey()
        {
            return string.Format(SETTING_KEY_FORMAT, "HALIGN");
        }

        public static string GetColorSettingKey()
        {
            return string.Format(SETTING_KEY_FORMAT, "COLOR");
        }

        public static string GetStyleSettingKey()
        {
            return string.Format(SETTING_KEY_FORMAT, "STYLE");
        }

        public static string GetTextRotationSettingKey()
        {
            return string.Format(SETTING_KEY_FORMAT, "TEXTROTATION");
        }

        #endregion Private methods

        #region Inner classes

        /// <summary>
        /// Localized text lookups keyed by the GenerateLangText attribute names. The
        /// ResourceManager base name is this type's full name, so renaming or moving the class
        /// changes where strings are looked up.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static readonly ResourceManager _rm = new ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ViewModel.Settings.ReportElementTextFormatSettingViewModel", typeof(ReportElementTextFormatSettingViewModel).Assembly);

            public static string FontStyle_Regular() { return GetText("FontStyle_Regular"); }

            public static string FontStyle_Bold() { return GetText("FontStyle_Bold"); }

            public static string FontStyle_Italic() { return GetText("FontStyle_Italic"); }

            public static string FontStyle_BoldItalic() { return GetText("FontStyle_BoldItalic"); }

            public static string TextDisplayName() { return GetText("TextDisplayName"); }

            public static string TextDescription() { return GetText("TextDescription"); }

            public static string TextRotation_0() { return GetText("TextRotation_0"); }

            public static string TextRotation_90() { return GetText("TextRotation_90"); }

            public static string TextRotation_180() { return GetText("TextRotation_180"); }

            public static string TextRotation_270() { return GetText("TextRotation_270"); }

            public static string TextBoxFont() { return GetText("TextBoxFont"); }

            public static string TextBoxFontColor() { return GetText("TextBoxFontColor"); }

            public static string TextBoxFontStyle() { return GetText("TextBoxFontStyle"); }

            public static string TextBoxFontSize() { return GetText("TextBoxFontSize"); }

            public static string TextBoxHorizontalTextAlignment() { return GetText("TextBoxHorizontalTextAlignment"); }

            public static string TextBoxVerticalTextAlignment() { return GetText("TextBoxVerticalTextAlignment"); }

            public static string TextBoxTextRotation() { return GetText("TextBoxTextRotation"); }

            /// <summary>
            /// Looks the key up for the current UI culture. It throws InvalidOperationException
            /// naming the key when the resource is absent, instead of returning null to a caption.
            /// </summary>
            private static string GetText(string key)
            {
                var text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }

                return text;
            }
        }

        /// <summary>
        /// Pairs a localized display name with the Style value it stands for; both are fixed at
        /// construction.
        /// </summary>
        public class FontStyle
        {
            public string Name { get; private set; }

            public Style Style { get; private set; }

            public FontStyle(string name, Style style)
            {
                Name = name;
                Style = style;
            }
        }

        /// <summary>
        /// Member names are the strings stored under the STYLE key, so renaming one stops
        /// previously saved values from parsing.
        /// </summary>
        public enum Style
        {
            Regular,

            Bold,

            Italic,

            BoldItalic
        }

        /// <summary>
        /// Member names are persisted under the HALIGN key, so renaming one stops saved values from
        /// matching any flag.
        /// </summary>
        public enum TextAlignment
        {
            Left,

            Right,

            Center,

            Justify
        }

        /// <summary>
        /// Member names are persisted under the VALIGN key. Center here and in TextAlignment share
        /// the text "Center", but each is stored under its own key.
        /// </summary>
        public enum VerticalTextAlignment
        {
            Top,

            Center,

            Bottom
        }

        /// <summary>
        /// Member names become the ValueKey of each Angles entry and the value stored under the
        /// TEXTROTATION key.
        /// </summary>
        public enum TextRotation
        {
            Zero,

            Ninety,

            OneHundredAndEighty,

            TwoHundredAndSeventy
        }

        #endregion Inner classes
    }
}
