/*
 * Defines the Stenger table as a report element kind and supplies its view model. Dependency
 * registration exposes the class as both a settings and a definition provider. Its constructor
 * pulls three localized strings from Lang into ElementDefinitionProviderBase together with the
 * bool editor factory, and Tag pulls a fourth on each read. CreateElement obtains a view model
 * from the injected factory, and GetElementDefinitions reports the element type with version 1.
 */
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.MinorTestsPresentation.ViewModel.StengerTable;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using System.Resources;
using System;

namespace IxbeVel.Audiometry.MinorTestsPresentation.ReportElementDefinition.StengerTable
{
    [GenerateLangText("StengerTable", "Stenger")]
    [GenerateLangText("StengerTableTag_Audiometry", "Audiometry Tone")]
    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    public class StengerTableDefinitionProvider : ElementDefinitionProviderBase
    {
        private readonly IObjectFactory<IStengerTableViewModel> _factory;
        private IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        /// <summary>
        /// Exposed via ElementVersion, which GetElementDefinitions reads, so a change here reaches
        /// both.
        /// </summary>
        private const int ELEMENT_VERSION = 1;
        private const string ELEMENT_TYPE = "IxbeVel.Audiometry.MinorTestsPresentation.ReportElementDefinition.StengerTable";

        /// <summary>
        /// No caching: each read calls Lang, so a missing tag key surfaces here rather than at
        /// construction.
        /// </summary>
        public override string Tag { get { return Lang.StengerTableTag_Audiometry(); } }
        public override string ElementType { get { return ELEMENT_TYPE; } }
        public override int ElementVersion { get { return ELEMENT_VERSION; } }

        /// <summary>
        /// The base arguments are evaluated first, so InvalidOperationException from Lang aborts
        /// construction before the fields are set.
        /// </summary>
        public StengerTableDefinitionProvider(IObjectFactory<IStengerTableViewModel> factory, IConfigurationRepository<ViewSettingsCategory> configurationRepository, IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory) : base(Lang.StengerTable(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            _factory = factory;
            _configurationRepository = configurationRepository;
        }

        /// <summary>
        /// Reads the overridable properties, unlike the Rinne provider, which uses its version
        /// constant directly.
        /// </summary>
        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return new ReportElementSettingsVO(ElementType, ElementVersion);
        }

        public override IReportElement CreateElement()
        {
            // Returns the factory's view model unchanged, typed as the report element.
            return _factory.CreateInstance();
        }

        public override bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition,
            IReportElementSettings settingsUpdater)
        {
            // Never uses its arguments and never fails.
            return true;
        }

        /// <summary>
        /// Identical key across the four table providers.
        /// </summary>
        public override string SettingKey
        {
            get
            {
                return "ShowIfContentKey";
            }
        }

        /// <summary>
        /// Wraps ResourceManager lookups for the current UI culture so that a missing key throws
        /// instead of yielding null.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string StengerTable()
            {
                var value = _rm.GetString("StengerTable");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: StengerTable");
                }
                return value;
            }


            public static string StengerTableTag_Audiometry()
            {
                var value = _rm.GetString("StengerTableTag_Audiometry");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: StengerTableTag_Audiometry");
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
            /// Resources are read from the assembly holding this provider, under its full type
            /// name. If none are found, GetString throws MissingManifestResourceException.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Audiometry.MinorTestsPresentation.ReportElementDefinition.StengerTable.StengerTableDefinitionProvider", typeof(StengerTableDefinitionProvider).Assembly);
        }
    }
}
