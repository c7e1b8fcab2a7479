/*
 * Defines the Rinne table as a report element kind and creates its view model on demand. The class
 * is registered under both the settings and the definition provider interfaces. The constructor
 * resolves the display name and the show-only-if-content texts through Lang before handing them to
 * ElementDefinitionProviderBase, while Tag resolves its text on each read. GetElementDefinitions
 * goes through GetDefaultSettings, and CreateElement returns a view model from the injected
 * factory.
 */
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.MinorTestsPresentation.ViewModel.RinneTable;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using System.Resources;
using System;

namespace IxbeVel.Audiometry.MinorTestsPresentation.ReportElementDefinition.RinneTable
{
    /// <summary>
    /// Each GenerateLangText pairs a key that Lang reads with a default English text. The tag
    /// default, Audiometry Tone, matches the Stenger and Tone Decay providers.
    /// </summary>
    [GenerateLangText("RinneTable", "Rinne Table")]
    [GenerateLangText("RinneTableTag_Audiometry", "Audiometry Tone")]
    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    public class RinneTableDefinitionProvider : ElementDefinitionProviderBase
    {
        private readonly IObjectFactory<IRinneTableViewModel> _factory;
        private IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        private const int ELEMENT_VERSION = 1;
        /// <summary>
        /// Fixed literal returned by ElementType and stored in every settings object that
        /// GetDefaultSettings builds.
        /// </summary>
        private const string ELEMENT_TYPE = "IxbeVel.Audiometry.MinorTestsPresentation.ReportElementDefinition.RinneTable";

        public override string Tag { get { return Lang.RinneTableTag_Audiometry(); } }
        public override string ElementType { get { return ELEMENT_TYPE; } }
        public override int ElementVersion { get { return ELEMENT_VERSION; } }

        /// <summary>
        /// If a resource is missing for any of the three base arguments, InvalidOperationException
        /// is thrown before this body runs.
        /// </summary>
        public RinneTableDefinitionProvider(IObjectFactory<IRinneTableViewModel> factory, IConfigurationRepository<ViewSettingsCategory> configurationRepository, IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory) : base(Lang.RinneTable(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())

        {
            _factory = factory;
            _configurationRepository = configurationRepository;
        }

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        public override IReportElement CreateElement()
        {
            // Hands back the factory's view model as the report element; whether the instance is
            // new each time is up to the factory.
            return _factory.CreateInstance();
        }

        public override bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition,
            IReportElementSettings settingsUpdater)
        {
            // Arguments unused; always true.
            return true;
        }

        /// <summary>
        /// Shared literal with the Multi Weber, Stenger and Tone Decay providers.
        /// </summary>
        public override string SettingKey { get {
                return "ShowIfContentKey";
            } }

        /// <summary>
        /// Uses the ELEMENT_VERSION constant directly rather than the ElementVersion property, so a
        /// subclass that overrides ElementVersion would still get version 1 here. With no override,
        /// both give 1.
        /// </summary>
        private ReportElementSettingsVO GetDefaultSettings()
        {
            return new ReportElementSettingsVO(ElementType, ELEMENT_VERSION);
        }

        /// <summary>
        /// The accessors differ only in their key. Each one throws InvalidOperationException, with
        /// the key in its message, when GetString returns null.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string RinneTable()
            {
                var value = _rm.GetString("RinneTable");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: RinneTable");
                }
                return value;
            }


            public static string RinneTableTag_Audiometry()
            {
                var value = _rm.GetString("RinneTableTag_Audiometry");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: RinneTableTag_Audiometry");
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
            /// Loads from the provider's own assembly, using this class's full name as the base
            /// name, and is set up before any accessor reads it.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Audiometry.MinorTestsPresentation.ReportElementDefinition.RinneTable.RinneTableDefinitionProvider", typeof(RinneTableDefinitionProvider).Assembly);
        }
    }
}
