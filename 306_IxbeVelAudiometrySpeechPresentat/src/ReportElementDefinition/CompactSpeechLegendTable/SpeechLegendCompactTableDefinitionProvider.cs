/*
 * Describes the compact speech legend report element to the report builder: its type string,
 * version, tag and localized display name. The element itself comes from an injected view-model
 * factory. The show-only-if-content option is handed to the base class together with the bool
 * editor factory and its two localized texts. Those texts come from the nested Lang class and are
 * looked up already in the constructor's base call, so a missing resource makes construction
 * throw.
 */
using System;
using System.Windows;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.SpeechPresentation.ViewModel.CompactSpeechLegendTable;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.SpeechPresentation.ReportElementDefinition.CompactSpeechLegendTable
{
    [GenerateLangText("SpeechLegendCompact", "Speech Legend (WRS/SRS)")]
    [GenerateLangText("SpeechLegendCompactTag_Audiometry", "Audiometry Speech")]
    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class SpeechLegendCompactTableDefinitionProvider : ElementDefinitionProviderBase
    {
        /// <summary>
        /// Each CreateElement call asks this factory for the element instance it returns.
        /// </summary>
        private IObjectFactory<ISpeechLegendTableCompactVM> _factory;
        private IConfigurationRepository<ViewSettingsCategory> _configurationRepository;

        /// <summary>
        /// The base call receives the display name and the two show-only texts, resolved here
        /// through Lang before the body runs, so all three resource keys must exist for the
        /// provider to be built at all.
        /// </summary>
        public SpeechLegendCompactTableDefinitionProvider(
            IObjectFactory<ISpeechLegendTableCompactVM> factory,
            IConfigurationRepository<ViewSettingsCategory> configurationRepository,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory)
            : base(Lang.SpeechLegendCompact(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            _factory = factory;
            _configurationRepository = configurationRepository;
        }

        public override string Tag => Lang.SpeechLegendCompactTag_Audiometry();

        public override string ElementType => ELEMENT_TYPE;

        public override int ElementVersion => ELEMENT_VERSION;

        private const int ELEMENT_VERSION = 1;
        /// <summary>
        /// Together with ELEMENT_VERSION this identifies the element in every settings value object
        /// the provider builds; changing the string or the number changes what
        /// GetElementDefinitions reports for this element.
        /// </summary>
        private const string ELEMENT_TYPE = "IxbeVel.Audiometry.SpeechPresentation.ReportElementDefinition.CompactSpeechLegendTable";

        #region Public ElementDefinitionProviderBase

        /// <summary>
        /// Returns settings holding only type and version, with no element-specific values, since
        /// RegisterSettingsEditors adds no editors of its own.
        /// </summary>
        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return new ReportElementSettingsVO(ElementType, ElementVersion);
        }

        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        /// <summary>
        /// Always accepts, without checking the definition or the settings before an element is
        /// created.
        /// </summary>
        public override bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }

        public override string SettingKey => "ShowIfContentKey";

        /// <summary>
        /// Only forwards to the base registration; no editor specific to this element is added
        /// here.
        /// </summary>
        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
        }

        #endregion

        private ReportElementSettingsVO GetDefaultSettings()
        {
            return new ReportElementSettingsVO(ElementType, ElementVersion);
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string SpeechLegendCompact()
            {
                var obj = _rm.GetString("SpeechLegendCompact");

                if (obj == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: SpeechLegendCompact");

                return obj;
            }

            public static string SpeechLegendCompactTag_Audiometry()
            {
                var obj = _rm.GetString("SpeechLegendCompactTag_Audiometry");

                if (obj == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: SpeechLegendCompactTag_Audiometry");

                return obj;
            }

            public static string ShowOnlyDisplayName()
            {
                var obj = _rm.GetString("ShowOnlyDisplayName");

                if (obj == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: ShowOnlyDisplayName");

                return obj;
            }

            public static string ShowOnlyDescription()
            {
                var obj = _rm.GetString("ShowOnlyDescription");

                if (obj == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: ShowOnlyDescription");

                return obj;
            }

            /// <summary>
            /// Reads the resources named after this provider's full type name from the assembly
            /// that holds the provider; the static initializer runs before the first Lang lookup
            /// can use it.
            /// </summary>
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.Audiometry.SpeechPresentation.ReportElementDefinition.CompactSpeechLegendTable.SpeechLegendCompactTableDefinitionProvider", typeof(SpeechLegendCompactTableDefinitionProvider).Assembly);
        }
    }
}
