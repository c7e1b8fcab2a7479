/*
 * Describes a tone audiogram legend element to the report builder and creates instances of it; the
 * class is registered for both provider interfaces through attributes. GetDefinitions returns one
 * definition made of a localized name, the element type string, default settings at version 1 and
 * one localized tag. CreateElement hands back a new view model from the injected factory. No
 * settings editors are registered and PrepareCreateElement accepts every request, so nothing is
 * set up per element before creation. Display strings come from an embedded resource manager, and
 * a missing key throws.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.TonePresentation.ViewModel.ToneAudiogramLegend;
using IxbeVel.Common.SeveritySettingsEditor.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.ToneAudiogramLegend
{
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    [GenerateLangText("ToneAudiogramLegendTable",                       "Tone Audiogram Legend")]
    [GenerateLangText("ToneAudiogramLegendTableTag_Audiometry",         "Audiometry Tone")]
    public class ToneAudiogramLegendTableDefinitionProvider : IReportElementDefinitionProvider, IReportElementSettingsProvider
    {

        /// <summary>
        /// Stamped onto the default settings by GetDefaultSettings, so new elements start at
        /// version 1.
        /// </summary>
        private const int ELEMENT_VERSION = 1;
        /// <summary>
        /// ElementType and the default settings both use this identifier, so a definition and its
        /// settings carry the same type string.
        /// </summary>
        private const string TONE_AUDIOGRAM_LEGEND_TABLE_TYPE = "IxbeVel.Audiometry.Tone.Presentation.ReportElementDefinition.ToneAudiogramLegendTableElement";


       
        private readonly IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        private readonly IToneReportElementSettingsProvider _toneReportElementSettingsProvider;
        private IObjectFactory<IToneAudiogramLegendTableViewModel> _factory;

        public string ElementType => TONE_AUDIOGRAM_LEGEND_TABLE_TYPE;
        public int ElementVersion => ELEMENT_VERSION;

        public ToneAudiogramLegendTableDefinitionProvider(
            IObjectFactory<IToneAudiogramLegendTableViewModel> factory,
            IToneReportElementSettingsProvider toneReportElementSettingsProvider,
            IConfigurationRepository<ViewSettingsCategory> configurationRepository)
        {
            _toneReportElementSettingsProvider = toneReportElementSettingsProvider;
            _configurationRepository = configurationRepository;
            _factory = factory;
        }

        public IReportElement CreateElement()
        {
            // Every call asks the factory for an instance, and the view model is returned as the
            // report element itself.
            return _factory.CreateInstance();
        }

        /// <summary>
        /// Left empty, so this element adds no settings editors to the registrator.
        /// </summary>
        public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
        }

        public IEnumerable<IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition> GetDefinitions()
        {
            // Built anew on every call; Lang resolves the tag text through the resource manager,
            // so it follows the current UI culture at call time.
            var tags = new List<string> {
                Lang.ToneAudiogramLegendTableTag_Audiometry()
            };

            return new List<IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition> {
                new IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition( Lang.ToneAudiogramLegendTable(), ElementType, GetDefaultSettings(),tags)
            };
        }

        public bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            // Always approves creation and leaves the settings updater untouched.
            return true;
        }

        private ReportElementSettingsVO GetDefaultSettings()
        {
            // Default settings hold only the element type and version, with no further values.
            return new ReportElementSettingsVO(ElementType, ElementVersion);
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
			/// <summary>
			/// A missing resource key raises InvalidOperationException, so GetDefinitions fails
			/// instead of yielding a definition with a null name or tag.
			/// </summary>
			public static string ToneAudiogramLegendTable() { return _rm.GetString("ToneAudiogramLegendTable")      ?? throw new System.InvalidOperationException("Could not find string resource with key: ToneAudiogramLegendTable"); }
			public static string ToneAudiogramLegendTableTag_Audiometry() { return _rm.GetString("ToneAudiogramLegendTableTag_Audiometry")        ?? throw new System.InvalidOperationException("Could not find string resource with key: ToneAudiogramLegendTableTag_Audiometry"); }

			/// <summary>
			/// The resource base name is the provider's full type name, read from the assembly that
			/// holds this class.
			/// </summary>
			static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.ToneAudiogramLegend.ToneAudiogramLegendTableDefinitionProvider", typeof(ToneAudiogramLegendTableDefinitionProvider).Assembly);
		}


    }
}
