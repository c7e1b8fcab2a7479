/*
 * Turns each data field definition from the injected providers into a report element definition
 * that carries its own default settings, and also acts as the settings provider for that element
 * type. GetDefinitions builds those settings through CreateDefaultSettings. CreateElement hands
 * out a new view model from the factory, and that view model reads the same setting keys in its
 * Initialize. RegisterSettingsEditors adds one string format editor bound to those keys. The text
 * and box formatting defaults are read from the shared format settings objects when definitions
 * are requested.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.DataField;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Resources;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.DataFieldElement
{
    /// <summary>
    /// Provides a report element definition for each available datafield.
    /// </summary>
    [RegisterType(typeof(IReportElementSettingsProvider))]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [GenerateLangText("FormatStringDisplayName", "Format")]
    [GenerateLangText("FormatStringDescription", "Formats the datafield according to a specific code. Hint: You can add a label in front of the date by entering it in the field before the {  }")]
    public class DataFieldElementDefinitionProvider : IReportElementDefinitionProvider, IReportElementSettingsProvider
    {
        /// <summary>
        /// A composite format with only the value placeholder, so a new element shows the raw
        /// value; for example, 42 formats to "42". It is also the editor's default.
        /// </summary>
        private const string DEFAULT_STRINGFORMAT = "{0}";

        /// <summary>
        /// Written into every new settings object and reported as ElementVersion; the version 1 to
        /// 2 migrator in this namespace brings older stored settings up to this number.
        /// </summary>
        public const int ELEMENT_SETTINGSVERSION = 2;
        public const string ELEMENT_TYPE = "JalvetroReportBuilder.ElementDefinitions.DataFieldElement";
        private readonly IDataFieldDefinitionProvider[] _dataFieldDefProviders;
        private readonly ITextFormatSettings _textFormatSettings;
        private readonly IObjectFactory<IDataFieldElementVM> _elementFactory;
        private readonly IBoxFormatSettings _boxSettings;
        private readonly IObjectFactory<IStringFormatEditorDefinition> _stringFormatEditorDefinition;

      

        /// <summary>
        /// The ElementType in this case is the same as for settings
        /// </summary>
        public string ElementType { get { return ELEMENT_TYPE; } }

        public int ElementVersion => ELEMENT_SETTINGSVERSION;

        public DataFieldElementDefinitionProvider(IDataFieldDefinitionProvider[] dataFieldDefProviders,
            ITextFormatSettings formatsettings,
            IBoxFormatSettings boxSettings,
            IObjectFactory<IStringFormatEditorDefinition> stringFormatEditorDefinition,
            IObjectFactory<IDataFieldElementVM> elementFactory) 
        {
            _dataFieldDefProviders = dataFieldDefProviders;
            _textFormatSettings=formatsettings;
            _boxSettings = boxSettings;
            _elementFactory = elementFactory;
            _stringFormatEditorDefinition = stringFormatEditorDefinition;
        }

        public IEnumerable<ReportElementDefinition> GetDefinitions()
        {
            var result = new List<ReportElementDefinition>();
            // Yields one definition per data field per provider, in provider order and then in
            // each provider's own order; no providers or no fields give an empty list.
            foreach (IDataFieldDefinitionProvider provider in _dataFieldDefProviders)
            {
                foreach (DataFieldDefinition datafieldDef in provider.GetDefinitions())
                {

                    // Each definition gets its own settings, built from that field's type,
                    // formatting type and default field settings.
                    ReportElementSettingsVO settings = CreateDefaultSettings(datafieldDef);
                    var def = new ReportElementDefinition(datafieldDef.DisplayName, ELEMENT_TYPE, settings, datafieldDef.Tags);
                    result.Add(def);
                }
            }
            return result;
        }

        private ReportElementSettingsVO CreateDefaultSettings(DataFieldDefinition dataFieldDef)
        {
            // Each Set call returns the settings object the chain continues from, and only the
            // last one is returned. DataFieldElementVM reads these same keys, so a key renamed on
            // only one side leaves that setting unread.
            var settings = new ReportElementSettingsVO(ELEMENT_TYPE, ELEMENT_SETTINGSVERSION);
            settings = settings.SetStringSetting("DatafieldType", dataFieldDef.DataFieldType)
                .SetTranslatableSetting("StringFormat", DEFAULT_STRINGFORMAT)
                .SetStringSetting("FormattingType", dataFieldDef.FormattingType.ToString())
                .SetSettingsSet("DatafieldSettings", dataFieldDef.DefaultSettings)
                .SetSettingsSet("Formatting", _textFormatSettings.GetSettings())
                .SetSettingsSet("BoxFormatting", _boxSettings.GetSettings());
            return settings;
        }

        /// <summary>
        /// Nothing needs preparing, so creation is always allowed and the settings updater is not
        /// touched.
        /// </summary>
        public bool PrepareCreateElement(ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }

        public IReportElement CreateElement()
        {
            // Each call gives a fresh view model, which reads its settings in Initialize.
            return _elementFactory.CreateInstance();
        }

        /// <summary>
        /// No single default exists for this type; per-field defaults travel with each definition
        /// from GetDefinitions.
        /// </summary>
        public ReportElementSettingsVO DefaultSettings => null;



        public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            RegisterStringFormatSettingEditor(editorDefinitionRegistrator);
        }

       
        private void RegisterStringFormatSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {  
            // Uses the same "StringFormat" and "FormattingType" keys and "{0}" default as
            // CreateDefaultSettings, so the editor changes the value the element formats with.
            IStringFormatEditorDefinition editorDef = _stringFormatEditorDefinition.CreateInstance();

            editorDef.Initialize("StringFormat", "FormattingType", Lang.FormatStringDisplayName(), Lang.FormatStringDescription(), DEFAULT_STRINGFORMAT);
            editorDefinitionRegistrator.RegisterSettingsEditor(editorDef);
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Looks up strings in the resource set named after this class in this assembly.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.DataFieldElement.DataFieldElementDefinitionProvider", typeof(DataFieldElementDefinitionProvider).Assembly);

            public static string FormatStringDisplayName()
            {
                return GetText("FormatStringDisplayName");
            }

            public static string FormatStringDescription()
            {
                return GetText("FormatStringDescription");
            }

            private static string GetText(string key)
            {
                string text = _rm.GetString(key);
                // A missing key throws instead of returning null, so a missing resource shows up
                // when the editor is registered.
                if (text == null)
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                return text;
            }
        }
    }
}
