/*
 * Defines Tone Decay as a report element kind and builds its view model on request. The class
 * registers under both the definition and the settings provider interfaces. During construction,
 * three localized strings from the nested Lang class feed ElementDefinitionProviderBase, and the
 * Tag property reads the tag text each time it is accessed. CreateElement relies on the injected
 * view model factory, and GetElementDefinitions combines the type string with version 1.
 */
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.MinorTestsPresentation.ViewModel.ToneDecay;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using System.Resources;
using System;

namespace IxbeVel.Audiometry.MinorTestsPresentation.ReportElementDefinition.ToneDecay
{
    /// <summary>
    /// The resource keys here must match the ones Lang reads. The tag's default English text is
    /// shared with the Rinne and Stenger providers.
    /// </summary>
    [GenerateLangText("ToneDecay", "Tone Decay")]
    [GenerateLangText("ToneDecayTag_Audiometry", "Audiometry Tone")]
    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class ToneDecayDefinitionProvider : ElementDefinitionProviderBase
    {
        private const int ELEMENT_VERSION = 1;
        /// <summary>
        /// Fixed literal returned by ElementType; it ends in ToneDecay, matching this class's
        /// namespace.
        /// </summary>
        private const string TONE_DECAY_ELEMENT_TYPE = "IxbeVel.Audiometry.MinorTestsPresentation.ReportElementDefinition.ToneDecay";

        private readonly IObjectFactory<IToneDecayViewModel> _factory;
        private IConfigurationRepository<ViewSettingsCategory> _configurationRepository;

        /// <summary>
        /// A missing resource key among the three base arguments makes construction throw
        /// InvalidOperationException.
        /// </summary>
        public ToneDecayDefinitionProvider(IObjectFactory<IToneDecayViewModel> factory, IConfigurationRepository<ViewSettingsCategory> configurationRepository, IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory) : base(Lang.ToneDecay(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            _factory = factory;
            _configurationRepository = configurationRepository;
        }

        /// <summary>
        /// Resolved anew on every read, so it reflects the current UI culture.
        /// </summary>
        public override string Tag { get { return Lang.ToneDecayTag_Audiometry(); } }
        public override string ElementType { get { return TONE_DECAY_ELEMENT_TYPE; } }
        public override int ElementVersion { get { return ELEMENT_VERSION; } }

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            // Builds a fresh settings object per call from ElementType and ElementVersion.
            return new ReportElementSettingsVO(ElementType, ElementVersion);
        }

        public override IReportElement CreateElement()
        {
            // The view model from the factory is itself the report element handed to callers.
            return _factory.CreateInstance();
        }

        public override bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition,
            IReportElementSettings settingsUpdater)
        {
            // Unconditionally true; neither argument is read.
            return true;
        }

        /// <summary>
        /// Same literal as in the other three table providers.
        /// </summary>
        public override string SettingKey
        {
            get
            {
                return "ShowIfContentKey";
            }
        }

        /// <summary>
        /// Every accessor throws InvalidOperationException naming its key when the lookup returns
        /// null.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string ToneDecay()
            {
                var value = _rm.GetString("ToneDecay");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: ToneDecay");
                }
                return value;
            }


            public static string ToneDecayTag_Audiometry()
            {
                var value = _rm.GetString("ToneDecayTag_Audiometry");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: ToneDecayTag_Audiometry");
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
            /// Set up before any accessor reads it. The base name is this provider's full type name
            /// within its own assembly.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Audiometry.MinorTestsPresentation.ReportElementDefinition.ToneDecay.ToneDecayDefinitionProvider", typeof(ToneDecayDefinitionProvider).Assembly);
        }
    }
}
