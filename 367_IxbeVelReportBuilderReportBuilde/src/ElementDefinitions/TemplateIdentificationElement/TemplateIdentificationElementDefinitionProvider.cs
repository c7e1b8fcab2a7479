/*
 * Describes the template-title report element to the builder: its type string, settings version,
 * the one definition it offers and how instances are made. GetDefinitions returns a single
 * definition named by the localized shape name and tagged "Basic", whose default settings hold
 * that name under KEY and the injected text and box format objects' current settings under
 * TEXTFORMAT and BOXFORMAT. CreateElement asks the injected factory for a new view model, creation
 * needs no preparation, and no settings editors are registered.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.TemplateIdentificationElement
{
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    [GenerateLangText("TemplateIdentificationElementTag_Basic", "Basic")]
    [GenerateLangText("ShapeName", "Template Title")]
    public class TemplateIdentificationElementDefinitionProvider : IReportElementDefinitionProvider, IReportElementSettingsProvider
    {
        /// <summary>
        /// TEXTFORMAT and BOXFORMAT must match the literal keys the element view models read, or
        /// the default format sets would never reach them.
        /// </summary>
        public const string SETTINGS_KEY = "KEY";
        public const string TEXT_FORMAT_SETTING_KEY = "TEXTFORMAT";
        public const string BOX_FORMAT_SETTING_KEY = "BOXFORMAT";

        /// <summary>
        /// Written into every default settings object and reported as ElementVersion, so the two
        /// always agree.
        /// </summary>
        private static readonly int _settingsVersion = 1;
        private readonly IObjectFactory<ITemplateIdentificationElementViewModel> _viewModelFactory;
        private readonly ITextFormatSettings _textFormatSettings;
        private readonly IBoxFormatSettings _boxFormatSettings;

        public TemplateIdentificationElementDefinitionProvider(
            ITextFormatSettings textFormatSettings,
            IBoxFormatSettings boxFormatSettings,
            IObjectFactory<ITemplateIdentificationElementViewModel> viewModelFactory)
        {
            _boxFormatSettings = boxFormatSettings;
            _textFormatSettings = textFormatSettings;
            _viewModelFactory = viewModelFactory;
        }

        public string ElementType
        {
            // The same string is used for the definition and for the type inside its default
            // settings.
            get { return "JalvetroReportBuilder.ElementDefinitions.TemplateIdentificationElement"; }
        }

        public int ElementVersion
        {
            get { return _settingsVersion; }
        }

        public IReportElement CreateElement()
        {
            return _viewModelFactory.CreateInstance();
        }

        public IEnumerable<ReportElementDefinition> GetDefinitions()
        {
            var tags = new List<string>();
            tags.Add(Lang.TemplateIdentificationElementTag_Basic());
            // Default settings are rebuilt on every call, so they pick up the format objects'
            // settings at that moment.
            return new List<ReportElementDefinition> {new ReportElementDefinition(Lang.ShapeName(), ElementType, GetDefaultReportElementSettings(), tags)};
        }

        private ReportElementSettingsVO GetDefaultReportElementSettings()
        {
            // The Set calls are chained on each other's return values and the last result is
            // returned.
            return new ReportElementSettingsVO(ElementType, _settingsVersion)
            .SetStringSetting(SETTINGS_KEY, Lang.ShapeName())
            .SetSettingsSet(TEXT_FORMAT_SETTING_KEY, _textFormatSettings.GetSettings())
            .SetSettingsSet(BOX_FORMAT_SETTING_KEY, _boxFormatSettings.GetSettings());
        }

        public bool PrepareCreateElement(ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            // Always permits creation and leaves the settings as they are.
            return true;
        }

        public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
        }

        /// <summary>
        /// Looks strings up on each call and throws InvalidOperationException when a key is
        /// missing, rather than returning null.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string TemplateIdentificationElementTag_Basic()
            {
                var entry = _rm.GetString("TemplateIdentificationElementTag_Basic");
                if (entry == null) throw new System.InvalidOperationException(@"Could not find string resource with key: TemplateIdentificationElementTag_Basic");

                return entry;
            }

            public static string ShapeName()
            {
                var entry = _rm.GetString("ShapeName");
                if (entry == null) throw new System.InvalidOperationException(@"Could not find string resource with key: ShapeName");

                return entry;
            }

            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.TemplateIdentificationElement.TemplateIdentificationElementDefinitionProvider", typeof(TemplateIdentificationElementDefinitionProvider).Assembly);
        }
    }
}
