/*
 * Edits a format string that is kept as a translatable setting, offering suggested formats and a
 * live example of the current text. The constructor only stores keys and an initial value;
 * Initialize must follow, reading the formatting type from a separate string setting (falling back
 * to Text), filling SuggestedFormats for that type and then loading StringFormat from the stored
 * setting. Every StringFormat assignment compares the text with the stored value, renders an
 * example through string.Format and raises PropertyUpdatedEventHandler when the text differs and
 * is not empty. ApplyChanges writes back only when the two differ. Texts shown to the user come
 * through the nested Lang class, which throws when a resource key is missing.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.DataField;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.Settings.StringFormatSettingEditor
{
    // Each attribute pairs a resource key with English default text; the same keys are read by the
    // Lang accessors below, so a key renamed in one place must be renamed in the other.
    [GenerateLangText("Suggestion_ShortDate", "Short date")]
    [GenerateLangText("Suggestion_Default", "Default format")]
    [GenerateLangText("Suggestion_LongDate", "Long date")]
    [GenerateLangText("Suggestion_FullDateTimeShortTime", "Full date/time (short time)")]
    [GenerateLangText("Suggestion_FullDateTimeLongTime", "Full date/time (long time)")]
    [GenerateLangText("Suggestion_GeneralDateTimeShortTime", "General date/time (short time)")]
    [GenerateLangText("Suggestion_GeneralDateTimeLongTime", "General date/time (long time)")]
    [GenerateLangText("Suggestion_UniversalDateTime", "Universal full date/time")]
    [GenerateLangText("Suggestion_MonthDay", "Month/day")]
    [GenerateLangText("Suggestion_YearMonth", "Year/month")]
    [GenerateLangText("Suggestion_ShortTime", "Short time")]
    [GenerateLangText("Suggestion_LongTime", "Long time")]
    [GenerateLangText("Suggestion_24hShortTime", "24 hour short time")]
    [GenerateLangText("Suggestion_24hLongTime", "24 hour long time")]

    [GenerateLangText("Suggestion_Currency", "Currency")]
    [GenerateLangText("Suggestion_CurrencyNoDigits", "Currency (no digits)")]
    [GenerateLangText("Suggestion_Exp", "Exponential (scientific)")]
    [GenerateLangText("Suggestion_Exp2Digits", "Exponential (scientific), 2 digits")]
    [GenerateLangText("Suggestion_Number2Digits", "Number, 2 digits")]
    [GenerateLangText("Suggestion_Percent", "Percent")]
    [GenerateLangText("Suggestion_Percent1Digit", "Percent, 1 digit")]

    [GenerateLangText("Example", "{0} (ex. {1})")]
    [GenerateLangText("ExampleText", "Example: ")]
    [GenerateLangText("InvalidFormat", "(Invalid Text Format)")]
    [GenerateLangText("ExampleString", "Example text")]


    [RegisterResource("Settings\\StringFormatSettingEditor\\Resources.xaml")]
    public class StringFormatEditorVM : ViewModelBase, IReportElementSettingsEditorViewModel, IHandleSettingUpdated
    {
        // Null until Initialize runs; RecalculateIsAltered and ApplyChanges dereference it.
        private IReportElementSettings _settings;
        private string _settingKey;
        // Key of the string setting whose value is parsed into FormattingType.
        private string _formattingKey;

        // Filled by UpdateSuggestedFormats during Initialize, with entries chosen by
        // FormattingType.
        public ObservableCollection<SuggestedFormat> SuggestedFormats { get; private set; }


        public string Description { get; private set; }

        public string DisplayName { get; private set; }

        // True when StringFormat differs from the stored setting, by ordinal string comparison.
        public bool IsAltered
        {
            get { return GetValue<bool>("IsAltered"); }
            private set { SetValue("IsAltered", value); }
        }

        // Set only in RecalculateIsAltered, and only to true; a bad format shows up in
        // IsStringFormatValid instead.
        public bool IsValid
        {
            get { return GetValue<bool>("IsValid"); }
            private set { SetValue("IsValid", value); }
        }

        // False after string.Format threw a FormatException for the current text.
        public bool IsStringFormatValid
        {
            get { return GetValue<bool>("IsStringFormatValid"); }
            private set { SetValue("IsStringFormatValid", value); }
        }

        // The value is stored first so that RecalculateIsAltered and UpdateFormattingExample both
        // see it. The event fires only for altered, non-empty text: loading the stored value in
        // Initialize, or typing it back, raises nothing, and neither does clearing the box.
        public string StringFormat
        {
            get { return GetValue<string>("StringFormat"); }
            set
            {
                SetValue("StringFormat", value);
                RecalculateIsAltered();
                UpdateFormattingExample();

                if (IsAltered && !string.IsNullOrEmpty(value))
                {
                    RaisePropertyUpdatedEvent();
                }
            }
        }

        public string ExampleText
        {
            get { return GetValue<string>("ExampleText"); }
            private set { SetValue("ExampleText", value); }
        }

        // Chooses both the suggestion list and the sample value the example is formatted with.
        public FormattingType FormattingType
        {
            get { return GetValue<FormattingType>("FormattingType"); }
            private set { SetValue("FormattingType", value); }
        }

        // defaultValue is visible only until Initialize, which overwrites StringFormat with the
        // stored setting.
        public StringFormatEditorVM(string settingKeyToEdit, string formattingTypeKey, string displayName, string description, string defaultValue)
        {
            SuggestedFormats = new ObservableCollection<SuggestedFormat>();

            _settingKey = settingKeyToEdit;
            _formattingKey = formattingTypeKey;

            // SetValue is called directly because the StringFormat setter would run
            // RecalculateIsAltered, which needs _settings, and _settings is not set yet.
            SetValue("StringFormat", defaultValue);
            DisplayName = displayName;
            Description = description;
        }

        // FormattingType is settled before the suggestions and before StringFormat, because both
        // the list and the example depend on it. A stored "DateTime" selects the date branch; a
        // null, empty or unrecognised string falls back to Text.
        public void Initialize(IReportElementSettings settings)
        {
            _settings = settings;

            FormattingType outValue;

            if (Enum.TryParse(settings.GetStringSetting(_formattingKey), out outValue))
            {
                FormattingType = outValue;
            }
            else
            {
                FormattingType = FormattingType.Text;
            }

            UpdateSuggestedFormats();

            // Assigning through the property setter also recomputes IsAltered and the example
            // text.
            StringFormat = _settings.GetTranslatableSetting(_settingKey);
        }

        // Skips the write when nothing changed, then re-reads the stored value to refresh
        // IsAltered.
        public void ApplyChanges()
        {
            if (_settings.GetTranslatableSetting(_settingKey) != StringFormat)
            {
                _settings.SetTranslatableSetting(_settingKey, StringFormat);
            }

            RecalculateIsAltered();
        }

        // Formats the current text with a sample value that matches FormattingType, using the
        // current culture. Only FormatException is caught: for example "{1}" (no second argument)
        // or an unbalanced "{" yields the invalid-format text. Other exceptions propagate.
        void UpdateFormattingExample()
        {
            try
            {
                if (FormattingType == FormattingType.DateTime)
                {
                    ExampleText = Lang.ExampleText() + string.Format(StringFormat, new DateTime(2013, 8, 22, 21, 10, 40));
                }
                else if (FormattingType == FormattingType.Double)
                {
                    // The sample is the integer 5, so "{0:f2}" shows "5.00" in an English culture.
                    ExampleText = Lang.ExampleText() + string.Format(StringFormat, 5);
                }
                else
                {
                    ExampleText = Lang.ExampleText() + string.Format(StringFormat, Lang.ExampleString());
                }

                IsStringFormatValid = true;
            }
            catch (FormatException)
            {
                // The example is replaced entirely, with no "Example: " prefix.
                IsStringFormatValid = false;
                ExampleText = Lang.InvalidFormat();
            }
        }

        // Each SuggestedFormat renders its example as it is built, so the list reflects the
        // culture current at Initialize time.
        void UpdateSuggestedFormats()
        {
            if (FormattingType == FormattingType.DateTime)
            {
                // All date suggestions share one fixed sample moment, so their examples can be
                // compared side by side.
                SuggestedFormats.Add(new SuggestedFormat("{0}", Lang.Suggestion_Default(), new DateTime(2009, 6, 15, 13, 45, 30)));
                SuggestedFormats.Add(new SuggestedFormat("{0:d}", Lang.Suggestion_ShortDate(), new DateTime(2009, 6, 15, 13, 45, 30)));
                SuggestedFormats.Add(new SuggestedFormat("{0:D}", Lang.Suggestion_LongDate(), new DateTime(2009, 6, 15, 13, 45, 30)));
                SuggestedFormats.Add(new SuggestedFormat("{0:f}", Lang.Suggestion_FullDateTimeShortTime(), new DateTime(2009, 6, 15, 13, 45, 30)));
                SuggestedFormats.Add(new SuggestedFormat("{0:F}", Lang.Suggestion_FullDateTimeLongTime(), new DateTime(2009, 6, 15, 13, 45, 30)));
                SuggestedFormats.Add(new SuggestedFormat("{0:g}", Lang.Suggestion_GeneralDateTimeShortTime(), new DateTime(2009, 6, 15, 13, 45, 30)));
                SuggestedFormats.Add(new SuggestedFormat("{0:G}", Lang.Suggestion_GeneralDateTimeLongTime(), new DateTime(2009, 6, 15, 13, 45, 30)));
                SuggestedFormats.Add(new SuggestedFormat("{0:U}", Lang.Suggestion_UniversalDateTime(), new DateTime(2009, 6, 15, 13, 45, 30)));
                SuggestedFormats.Add(new SuggestedFormat("{0:m}", Lang.Suggestion_MonthDay(), new DateTime(2009, 6, 15, 13, 45, 30)));
                SuggestedFormats.Add(new SuggestedFormat("{0:Y}", Lang.Suggestion_YearMonth(), new DateTime(2009, 6, 15, 13, 45, 30)));
                SuggestedFormats.Add(new SuggestedFormat("{0:t}", Lang.Suggestion_ShortTime(), new DateTime(2009, 6, 15, 13, 45, 30)));
                SuggestedFormats.Add(new SuggestedFormat("{0:T}", Lang.Suggestion_LongTime(), new DateTime(2009, 6, 15, 13, 45, 30)));
                SuggestedFormats.Add(new SuggestedFormat("{0:HH:mm}", Lang.Suggestion_24hShortTime(), new DateTime(2009, 6, 15, 13, 45, 30)));
                SuggestedFormats.Add(new SuggestedFormat("{0:HH:mm:ss}", Lang.Suggestion_24hLongTime(), new DateTime(2009, 6, 15, 13, 45, 30)));
            }
            else if (FormattingType == FormattingType.Double)
            {
                // Percent entries use the integer 1, which "{0:p}" shows as one hundred percent.
                SuggestedFormats.Add(new SuggestedFormat("{0}", Lang.Suggestion_Default(), 123.451));
                SuggestedFormats.Add(new SuggestedFormat("{0:c}", Lang.Suggestion_Currency(), 123.461));
                SuggestedFormats.Add(new SuggestedFormat("{0:c0}", Lang.Suggestion_CurrencyNoDigits(), 123.461));
                SuggestedFormats.Add(new SuggestedFormat("{0:e}", Lang.Suggestion_Exp(), 1052.033));
                SuggestedFormats.Add(new SuggestedFormat("{0:e2}", Lang.Suggestion_Exp2Digits(), 1052.033));
                SuggestedFormats.Add(new SuggestedFormat("{0:f2}", Lang.Suggestion_Number2Digits(), 123.461));
                SuggestedFormats.Add(new SuggestedFormat("{0:p}", Lang.Suggestion_Percent(), 1));
                SuggestedFormats.Add(new SuggestedFormat("{0:p1}", Lang.Suggestion_Percent1Digit(), 1));
            }
            else
            {
                // Text has only the plain "{0}" suggestion, shown with the localized example
                // string.
                SuggestedFormats.Add(new SuggestedFormat("{0}", Lang.Suggestion_Default(), Lang.ExampleString()));
            }
        }

        // Requires _settings; called from the StringFormat setter and from ApplyChanges.
        private void RecalculateIsAltered()
        {
            IsAltered = _settings.GetTranslatableSetting(_settingKey) != StringFormat;
            IsValid = true;
        }

        // Raised only from the StringFormat setter, under the altered and non-empty condition
        // described there.
        public event EventHandler PropertyUpdatedEventHandler;
        private void RaisePropertyUpdatedEvent()
        {
            // A null delegate means there are no subscribers, so nothing is invoked.
            if (PropertyUpdatedEventHandler != null)
            {
                PropertyUpdatedEventHandler(this, EventArgs.Empty);
            }
        }

        // Typed accessors over the embedded string resources, one method per key.
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The base name is the full type name, so the lookup targets resources embedded under
            /// that name in this assembly.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.Settings.StringFormatSettingEditor.StringFormatEditorVM", typeof(StringFormatEditorVM).Assembly);

            /// <summary>
            /// Looks the key up for the current UI culture and throws instead of returning null, so
            /// a missing key fails loudly.
            /// </summary>
            private static string GetText(string key)
            {
                string text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }

            public static string Suggestion_ShortDate() { return GetText("Suggestion_ShortDate"); }
            public static string Suggestion_Default() { return GetText("Suggestion_Default"); }
            public static string Suggestion_LongDate() { return GetText("Suggestion_LongDate"); }
            public static string Suggestion_FullDateTimeShortTime() { return GetText("Suggestion_FullDateTimeShortTime"); }
            public static string Suggestion_FullDateTimeLongTime() { return GetText("Suggestion_FullDateTimeLongTime"); }
            public static string Suggestion_GeneralDateTimeShortTime() { return GetText("Suggestion_GeneralDateTimeShortTime"); }
            public static string Suggestion_GeneralDateTimeLongTime() { return GetText("Suggestion_GeneralDateTimeLongTime"); }
            public static string Suggestion_UniversalDateTime() { return GetText("Suggestion_UniversalDateTime"); }
            public static string Suggestion_MonthDay() { return GetText("Suggestion_MonthDay"); }
            public static string Suggestion_YearMonth() { return GetText("Suggestion_YearMonth"); }
            public static string Suggestion_ShortTime() { return GetText("Suggestion_ShortTime"); }
            public static string Suggestion_LongTime() { return GetText("Suggestion_LongTime"); }
            public static string Suggestion_24hShortTime() { return GetText("Suggestion_24hShortTime"); }
            public static string Suggestion_24hLongTime() { return GetText("Suggestion_24hLongTime"); }
            public static string Suggestion_Currency() { return GetText("Suggestion_Currency"); }
            public static string Suggestion_CurrencyNoDigits() { return GetText("Suggestion_CurrencyNoDigits"); }
            public static string Suggestion_Exp() { return GetText("Suggestion_Exp"); }
            public static string Suggestion_Exp2Digits() { return GetText("Suggestion_Exp2Digits"); }
            public static string Suggestion_Number2Digits() { return GetText("Suggestion_Number2Digits"); }
            public static string Suggestion_Percent() { return GetText("Suggestion_Percent"); }
            public static string Suggestion_Percent1Digit() { return GetText("Suggestion_Percent1Digit"); }

            /// <summary>
            /// Fills the "Example" pattern, by default "{0} (ex. {1})", with a format and its
            /// rendered sample.
            /// </summary>
            public static string Example(object p0, object p1)
            {
                return string.Format(GetText("Example"), p0, p1);
            }

            public static string ExampleText() { return GetText("ExampleText"); }
            public static string InvalidFormat() { return GetText("InvalidFormat"); }
            public static string ExampleString() { return GetText("ExampleString"); }
        }

        // Immutable description of one suggestion: its format text, its label and a ready-made
        // example line.
        public struct SuggestedFormat
        {
            public string Format { get; private set; }
            public string DisplayName { get; private set; }
            public string Example { get; private set; }

            /// <summary>
            /// The chained this() zero-initializes the struct, which older C# requires before
            /// auto-property setters may assign in a struct constructor. For example "{0:c0}" with
            /// 123.461 in an en-US culture renders "$123", giving "{0:c0} (ex. $123)" with the
            /// default pattern.
            /// </summary>
            public SuggestedFormat(string format, string displayname, object samplevalue) : this()
            {
                Format = format;
                DisplayName = displayname;
                Example = Lang.Example(Format, String.Format(format, samplevalue));
            }
        }
    }
}
