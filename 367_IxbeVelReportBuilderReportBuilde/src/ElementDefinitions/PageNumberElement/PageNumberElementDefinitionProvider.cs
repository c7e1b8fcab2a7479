/*
 * Supplies the page number report element's definitions and creates its view models.
 * GetDefinitions offers three entries that share one set of text and box format settings and
 * differ only in the TYPE string setting, which PageNumberElementVM later reads to pick its label.
 * The display names and the tag come from embedded resource strings through the nested Lang
 * helper. CreateElement hands out view models from the injected factory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.PageNumberElement
{
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    [GenerateLangText("DefinitionName_PageNumber", "Page Number")]
    [GenerateLangText("DefinitionName_TotalPages", "Page Total")]
    [GenerateLangText("DefinitionName_PageNumberElement", "Page Number Cordinator")]
    [GenerateLangText("PageNumberElementTag_Basic", "Basic")]
    public class PageNumberElementDefinitionProvider : IReportElementDefinitionProvider, IReportElementSettingsProvider
    {
        /// <summary>
        /// Passed into both the settings value object and each definition that GetDefinitions
        /// creates.
        /// </summary>
        public string ElementType
        {
            get { return "JalvetroReportBuilder.ElementDefinitions.PageNumberElement"; }
        }

        /// <summary>
        /// Passed alongside ElementType into the settings value object that GetDefinitions builds.
        /// </summary>
        public int ElementVersion
        {
            get { return 1; }
        }

        /// <summary>
        /// Setting keys shared with PageNumberElementVM, which reads the nested format sets and the
        /// TYPE string under these exact names.
        /// </summary>
        public const string TYPE_SETTING_KEY = "TYPE";
        public const string TEXT_FORMAT_SETTING_KEY = "TEXTFORMAT";
        public const string BOX_FORMAT_SETTING_KEY = "BOXFORMAT";

        /// <summary>
        /// Allowed TYPE values. PageNumberElementVM maps each one to its own display name and falls
        /// back to the page number name for any other value.
        /// </summary>
        public const string TYPE_PAGENUMBER_VALUE = "PageNumber";
        public const string TYPE_TOTAL_VALUE = "TotalPages";
        public const string TYPE_PAGENUMBERELEMENT_VALUE = "PageNumberAndTotalPages";

        private readonly ITextFormatSettings _textFormatSettings;
        private readonly IBoxFormatSettings _boxFormatSettings;
        private readonly Jalvetro.Framework.DI.Interface.IObjectFactory<IPageNumberElementVM> _elementFactory;

        public PageNumberElementDefinitionProvider(ITextFormatSettings textFormatSettings, IBoxFormatSettings boxFormatSettings, Jalvetro.Framework.DI.Interface.IObjectFactory<IPageNumberElementVM> elementFactory)
        {
            _textFormatSettings = textFormatSettings;
            _boxFormatSettings = boxFormatSettings;
            _elementFactory = elementFactory;
        }

        public IReportElement CreateElement()
        {
            // The returned view model holds no settings until Initialize is called on it.
            return _elementFactory.CreateInstance();
        }

        public IEnumerable<ReportElementDefinition> GetDefinitions()
        {
            // The current text and box format settings are captured once here and reused as the
            // base for all three definitions.
            var commonSettings = new ReportElementSettingsVO(ElementType, ElementVersion)
                .SetSettingsSet(TEXT_FORMAT_SETTING_KEY, _textFormatSettings.GetSettings())
                .SetSettingsSet(BOX_FORMAT_SETTING_KEY, _boxFormatSettings.GetSettings());
            // All three definitions share this single tag list.
            List<String> tags = new List<String> {Lang.PageNumberElementTag_Basic()};
            return new List<ReportElementDefinition>
                   {
                       new ReportElementDefinition(Lang.DefinitionName_PageNumber(), ElementType,
                                                   commonSettings.SetStringSetting(TYPE_SETTING_KEY, TYPE_PAGENUMBER_VALUE), tags),
                       new ReportElementDefinition(Lang.DefinitionName_TotalPages(), ElementType,
                                                   commonSettings.SetStringSetting(TYPE_SETTING_KEY, TYPE_TOTAL_VALUE), tags),
                       new ReportElementDefinition(Lang.DefinitionName_PageNumberElement(), ElementType,
                                                   commonSettings.SetStringSetting(TYPE_SETTING_KEY, TYPE_PAGENUMBERELEMENT_VALUE), tags)
                   };
        }

        /// <summary>
        /// Always returns true without touching the settings, so creating an element needs no
        /// preparation step.
        /// </summary>
        public bool PrepareCreateElement(ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }

        /// <summary>
        /// Registers no settings editors.
        /// </summary>
        public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        { 
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static ResourceManager _rm = new ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.PageNumberElement.PageNumberElementDefinitionProvider", typeof(PageNumberElementDefinitionProvider).Assembly);

            public static string DefinitionName_PageNumber()
            {
                return GetText("DefinitionName_PageNumber");
            }

            public static string DefinitionName_TotalPages()
            {
                return GetText("DefinitionName_TotalPages");
            }

            public static string DefinitionName_PageNumberElement()
            {
                return GetText("DefinitionName_PageNumberElement");
            }

            public static string PageNumberElementTag_Basic()
            {
                return GetText("PageNumberElementTag_Basic");
            }

            /// <summary>
            /// Throws InvalidOperationException when the key is absent from the resources, rather
            /// than handing null to the caller.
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
        }
    }
}
