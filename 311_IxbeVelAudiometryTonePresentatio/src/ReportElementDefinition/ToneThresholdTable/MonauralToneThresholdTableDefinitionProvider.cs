/*
 * Describes the monaural tone threshold table as a report element. It is built like the binaural
 * provider but has its own element type and two settings instead of one. It creates the table view
 * model through the injected factory, registers the ear-state and transducer editors, and
 * publishes one definition. The default settings in that definition fill both keys, EarState and
 * SoundConductor, which must match the keys passed to the editors.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.Interface;
using static IxbeVel.Audiometry.Interface.Transducer;
using IxbeVel.Audiometry.TonePresentation.ViewModel.ToneThresholdTable;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.ToneThresholdTable
{
    [GenerateLangText("TableName", "Monaural Tone Threshold Table")]
	[GenerateLangText("MonoauralThresholdTableTag_Audiometry", "Audiometry Tone")]
    public class MonauralToneThresholdTableDefinitionProvider : IReportElementDefinitionProvider
    {
        private readonly IObjectFactory<IMonauralToneThresholdTableViewModel> _factory;
	    private readonly IToneReportElementSettingsProvider _toneReportElementSettingsProvider;
        /// <summary>
        /// This is a different constant from the binaural table's, so the two tables have separate
        /// element types.
        /// </summary>
        public const string MONAURAL_THRESHOLD_AUDIOGRAM_TABLE_TYPE = "IxbeVel.Audiometry.Tone.Presentation.ReportElementDefinition.MonauralThresholdAudiogramTableElement";

        /// <summary>
        /// Written into new default settings and returned as ElementVersion.
        /// </summary>
        private static readonly int _settingsVersion = 2;

        public string ElementType
        {
            get { return MONAURAL_THRESHOLD_AUDIOGRAM_TABLE_TYPE; }
        }

        public int ElementVersion
        {
            get { return _settingsVersion; }
        }

        public MonauralToneThresholdTableDefinitionProvider(IObjectFactory<IMonauralToneThresholdTableViewModel> factory, IToneReportElementSettingsProvider toneReportElementSettingsProvider)
        {
	        _toneReportElementSettingsProvider = toneReportElementSettingsProvider;
	        _factory = factory;
        }
        
        public IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
			// Ear state is registered first, then transducer; the keys are the same strings used
			// in GetDefaultSettings.
			editorDefinitionRegistrator.RegisterSettingsEditor(_toneReportElementSettingsProvider.GetEarStateReportElementSetting("EarState"));
			editorDefinitionRegistrator.RegisterSettingsEditor(_toneReportElementSettingsProvider.GetTransducerReportElementSetting("SoundConductor"));
		}

		public IEnumerable<IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition> GetDefinitions()
        {
            // The single definition returned pairs this localized tag with the localized table
            // name.
            var tags = new List<string> { Lang.MonoauralThresholdTableTag_Audiometry() };
            return new List<IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition>
            {
                new IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition(Lang.TableName(), ElementType, GetDefaultSettings(), tags)
            };
        }

        public bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            // Always allows creation and leaves settingsUpdater unchanged.
            return true;
        }

        private ReportElementSettingsVO GetDefaultSettings()
        {
            // EarState defaults to Binaural and SoundConductor to AirConductor, the same defaults
            // the shared settings provider gives its editors.
            return new ReportElementSettingsVO(ElementType, _settingsVersion)
				.SetStringSetting("EarState", Ears.Binaural.ToString())
				.SetStringSetting("SoundConductor", TransducerType.AirConductor.ToString());
        }

	    [ExcludeFromCodeCoverage]
		private static class Lang
		{
			private static ResourceManager _rm = new ResourceManager("IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.ToneThresholdTable.MonauralToneThresholdTableDefinitionProvider",
				typeof(MonauralToneThresholdTableDefinitionProvider).Assembly);

			public static string TableName()
			{
				var value = _rm.GetString("TableName");
				if (value == null)
				{
					throw new System.InvalidOperationException("Could not find string resource with key: TableName");
				}
				return value;
			}

			public static string MonoauralThresholdTableTag_Audiometry()
			{
				var value = _rm.GetString("MonoauralThresholdTableTag_Audiometry");
				if (value == null)
				{
					throw new System.InvalidOperationException("Could not find string resource with key: MonoauralThresholdTableTag_Audiometry");
				}
				return value;
			}
		}
	}
}
