/*
 * View model for a single page number element, which reads its settings to decide what the element
 * shows and how it is labelled. Initialize and SettingsUpdated both store the settings and run
 * ParseSettings. ParseSettings pushes any nested text and box format sets into the injected format
 * objects and maps the TYPE string to a localized display name. The two mode methods switch the
 * monochrome flag, and the label strings come from embedded resources through the nested Lang
 * helper.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using Jalvetro.Tools.CustomTool.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.PageNumberElement
{
    [RegisterResource("ElementDefinitions/PageNumberElement/Resources.xaml")]
    [RegisterType(typeof(IPageNumberElementVM))]
    [GenerateLangText("Name_PageNumber", "Page number")]
    [GenerateLangText("Name_TotalNumber", "Page total")]
    [GenerateLangText("Name_PageNumberElement", "Page Number of Total")]
    public class PageNumberElementVM : ViewModelBase, IPageNumberElementVM, IHandleMonochromeReportElement
    {
        private readonly ITextFormatSettings _textFormatSettings;
        private readonly IBoxFormatSettings _boxFormatSettings;
        /// <summary>
        /// Null until Initialize or SettingsUpdated is called; ParseSettings relies on it being
        /// set.
        /// </summary>
        private ReportElementSettingsVO _settings;

        public ITextFormatSettings TextFormat
        {
            get { return _textFormatSettings; }
        }

        public IBoxFormatSettings BoxFormat
        {
            get { return _boxFormatSettings; }
        }

        /// <summary>
        /// Assigned a new Guid in the constructor, so each instance keeps its own id for its
        /// lifetime.
        /// </summary>
        public Guid InstanceId { get; private set; }

        /// <summary>
        /// The element reports no minimum size and NaN for both original dimensions, whatever
        /// settings it holds.
        /// </summary>
        public double MinHeight
        {
            get { return 0; }
        }

        public double MinWidth
        {
            get { return 0; }
        }

        public double OriginalHeight
        {
            get { return Double.NaN; }
        }

        public double OriginalWidth
        {
            get { return Double.NaN; }
        }

        /// <summary>
        /// DisplayName, FieldType and IsMonochrome are kept in the base class property store under
        /// their own names. Only code inside this class can change them.
        /// </summary>
        public string DisplayName
        {
            get { return GetValue<String>("DisplayName"); }
            private set { SetValue("DisplayName", value); }
        }

        public string FieldType
        {
            get { return GetValue<String>("FieldType"); }
            private set { SetValue("FieldType", value); }
        }
        public bool IsMonochrome
        {
            get { return GetValue<bool>("IsMonochrome"); }
            private set { SetValue("IsMonochrome", value); }
        }

        public PageNumberElementVM(ITextFormatSettings textFormatSettings, IBoxFormatSettings boxFormatSettings)
        {
            InstanceId = Guid.NewGuid();
            _textFormatSettings = textFormatSettings;
            _boxFormatSettings = boxFormatSettings;
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        /// <summary>
        /// Replaces the stored settings and reparses them. A null argument makes ParseSettings
        /// throw when it reads the nested sets.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            ParseSettings();
        }

        private void ParseSettings()
        {
            ReportElementSettingsVO textFormatSettings = _settings.GetSettingsSet(PageNumberElementDefinitionProvider.TEXT_FORMAT_SETTING_KEY);
            // A missing format set leaves the injected format object as it was, so values from an
            // earlier update carry over.
            if (textFormatSettings != null)
            {
                _textFormatSettings.UpdateSettings(textFormatSettings);
            }
            ReportElementSettingsVO boxFormatSettings = _settings.GetSettingsSet(PageNumberElementDefinitionProvider.BOX_FORMAT_SETTING_KEY);
            if (boxFormatSettings != null)
            {
                _boxFormatSettings.UpdateSettings(boxFormatSettings);
            }

            // For example, TYPE "TotalPages" gives the page total label. A missing or unrecognised
            // TYPE falls into the final else and shows the page number label.
            FieldType = _settings.GetStringSetting(PageNumberElementDefinitionProvider.TYPE_SETTING_KEY);
            if (FieldType == PageNumberElementDefinitionProvider.TYPE_PAGENUMBER_VALUE)
            {
                DisplayName = Lang.Name_PageNumber();
            }
            else if (FieldType == PageNumberElementDefinitionProvider.TYPE_TOTAL_VALUE)
            {
                DisplayName = Lang.Name_TotalNumber();
            }
            else if (FieldType == PageNumberElementDefinitionProvider.TYPE_PAGENUMBERELEMENT_VALUE)
            {
                DisplayName = Lang.Name_PageNumberElement();
            }
            else
            {
                DisplayName = Lang.Name_PageNumber();
            }
        }

        public void SwitchToColorMode()
        {
            // Only the flag changes; the format settings are left untouched.
            IsMonochrome = false;
        }

        public void SwitchToMonochromeMode()
        {
            IsMonochrome = true;
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static ResourceManager _rm = new ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.PageNumberElement.PageNumberElementVM", typeof(PageNumberElementVM).Assembly);

            public static string Name_PageNumber()
            {
                return GetText("Name_PageNumber");
            }

            public static string Name_TotalNumber()
            {
                return GetText("Name_TotalNumber");
            }

            public static string Name_PageNumberElement()
            {
                return GetText("Name_PageNumberElement");
            }

            private static string GetText(string key)
            {
                // A missing key throws InvalidOperationException instead of leaving the label
                // null.
                string text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }
        }
    }
}
