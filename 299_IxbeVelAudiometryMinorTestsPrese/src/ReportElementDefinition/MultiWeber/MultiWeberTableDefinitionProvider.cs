/*
 * Defines the Multi Weber table as a report element kind and creates its view model on demand. The
 * two RegisterType attributes expose this one class under both the definition and the settings
 * provider interfaces. Construction reads three localized strings through the nested Lang class
 * and passes them, with the bool editor factory, to ElementDefinitionProviderBase. Tag reads a
 * fourth string on every access. After construction, CreateElement delegates to the injected
 * factory, and GetElementDefinitions pairs the fixed type string with version 1.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.MinorTestsPresentation.ViewModel.MultiWeberTable;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.MinorTestsPresentation.ReportElementDefinition.MultiWeber
{
    [GenerateLangText("MultiWeberTable", "Multi Weber")]
    [GenerateLangText("MultiWeberTableTag_Audiometry", "Audiometry Other")]
    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class MultiWeberTableDefinitionProvider : ElementDefinitionProviderBase
    {
        private readonly IObjectFactory<IMultiWeberTableViewModel> _factory;
        private IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        private const int ELEMENT_VERSION = 1;
        /// <summary>
        /// A literal, not derived from the type: it ends in MultiWeberTable, while this class's
        /// namespace ends in MultiWeber.
        /// </summary>
        private const string ELEMENT_TYPE =
            "IxbeVel.Audiometry.MinorTestsPresentation.ReportElementDefinition.MultiWeberTable";

        /// <summary>
        /// Read from resources on every get, so it follows the current UI culture. Its default
        /// English text, Audiometry Other, differs from the tag used by the Rinne, Stenger and Tone
        /// Decay providers.
        /// </summary>
        public override string Tag
        {
            get { return Lang.MultiWeberTableTag_Audiometry(); }
        }

        public override string ElementType
        {
            get { return ELEMENT_TYPE; }
        }

        public override int ElementVersion
        {
            get { return ELEMENT_VERSION; }
        }

        /// <summary>
        /// The Lang calls in the base initializer run before this body, so a missing resource key
        /// fails construction with InvalidOperationException.
        /// </summary>
        public MultiWeberTableDefinitionProvider(IObjectFactory<IMultiWeberTableViewModel> factory, IConfigurationRepository<ViewSettingsCategory> configurationRepository, IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory) : base(Lang.MultiWeberTable(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            _factory = factory;
            _configurationRepository = configurationRepository;
        }


        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return new ReportElementSettingsVO(ElementType, ElementVersion);
        }

        /// <summary>
        /// The factory's view model is returned as the report element itself, and each call yields
        /// whatever instance the factory creates.
        /// </summary>
        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        /// <summary>
        /// Both arguments are ignored, and preparation always reports success.
        /// </summary>
        public override bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition,
            IReportElementSettings settingsUpdater)
        {
            return true;
        }

        /// <summary>
        /// Same literal as in the Rinne, Stenger and Tone Decay providers.
        /// </summary>
        public override string SettingKey
        {
            get
            {
                return "ShowIfContentKey";
            }
        }

        /// <summary>
        /// Each accessor looks its key up for the current UI culture and turns a null result into
        /// InvalidOperationException naming that key.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string MultiWeberTable()
            {
                var value = _rm.GetString("MultiWeberTable");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: MultiWeberTable");
                }
                return value;
            }


            public static string MultiWeberTableTag_Audiometry()
            {
                var value = _rm.GetString("MultiWeberTableTag_Audiometry");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: MultiWeberTableTag_Audiometry");
                }
                return value;
            }


            public static string ShowOnlyDisplayName()
            {
                var value = _rm.GetString("ShowOnlyDisplayName");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: ShowOnlyDisplayName");
                }
                return value;
            }


            public static string ShowOnlyDescription()
            {
                var value = _rm.GetString("ShowOnlyDescription");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: ShowOnlyDescription");
                }
                return value;
            }

            /// <summary>
            /// Initialized before any Lang method first reads it, even though it is declared last.
            /// The base name must match the embedded resources' full name, or GetString throws
            /// MissingManifestResourceException.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Audiometry.MinorTestsPresentation.ReportElementDefinition.MultiWeber.MultiWeberTableDefinitionProvider", typeof(MultiWeberTableDefinitionProvider).Assembly);
        }
    }
}
