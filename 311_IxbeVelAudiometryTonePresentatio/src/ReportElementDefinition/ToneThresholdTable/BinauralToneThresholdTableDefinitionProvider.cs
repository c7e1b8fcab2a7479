/*
 * Describes the binaural tone threshold table as a report element: its element type and settings
 * version, creation of its view model through the injected factory, registration of the transducer
 * editor, and one definition with a localized name, a tag and default settings. The key
 * SoundConductor is used both when registering the editor and in the default settings, so the two
 * must stay identical.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using static IxbeVel.Audiometry.Interface.Transducer;
using IxbeVel.Audiometry.TonePresentation.ViewModel.ToneThresholdTable;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.ToneThresholdTable
{
    [GenerateLangText("TableName", "Tone Threshold Table")]
	[GenerateLangText("ThresholdAudiogramTableTag_Audiometry", "Audiometry Tone")]
    public class BinauralToneThresholdTableDefinitionProvider : IReportElementDefinitionProvider
    {
        private readonly IObjectFactory<IBinauralToneThresholdTableViewModel> _factory;
	    private readonly IToneReportElementSettingsProvider _toneReportElementSettingsProvider;
        /// <summary>
        /// Ties this provider to the settings migrator, which returns this same constant as its
        /// ElementType, so a change here also changes what the migrator handles.
        /// </summary>
        public const string THRESHOLD_AUDIOGRAM_TABLE_TYPE = "IxbeVel.Audiometry.Tone.Presentation.ReportElementDefinition.ThresholdAudiogramTableElement";

        /// <summary>
        /// Written into new default settings and returned as ElementVersion; the migrator moves
        /// settings from version 1 to this value.
        /// </summary>
        private static readonly int _settingsVersion = 2;

        public string ElementType
        {
            get { return THRESHOLD_AUDIOGRAM_TABLE_TYPE; }
        }

        public int ElementVersion
        {
            get { return _settingsVersion; }
        }

        public BinauralToneThresholdTableDefinitionProvider(IObjectFactory<IBinauralToneThresholdTableViewModel> factory, IToneReportElementSettingsProvider toneReportElementSettingsProvider)
        {
	        _toneReportElementSettingsProvider = toneReportElementSettingsProvider;
	        _factory = factory;
        }
        
        public IReportElement CreateElement()
        {
            // Each call returns a new view model from the factory.
            return _factory.CreateInstance();
        }

	    public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
	    {
		    // Only the transducer editor is registered, so the binaural table offers no ear-state
		    // choice.
		    editorDefinitionRegistrator.RegisterSettingsEditor(_toneReportElementSettingsProvider.GetTransducerReportElementSetting("SoundConductor"));
	    }

		public IEnumerable<IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition> GetDefinitions()
        {
            // GetDefinitions builds this list, and the single definition, anew on every call.
            var tags = new List<string> { Lang.ThresholdAudiogramTableTag_Audiometry() };
            return new List<IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition>
            {
                new IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition(Lang.TableName(), ElementType, GetDefaultSettings(), tags)
            };
        }

        public bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            // Always allows creation and leaves the settings unchanged.
            return true;
        }

        private ReportElementSettingsVO GetDefaultSettings()
        {
            // New settings carry version 2, and SoundConductor holds the ToString() text of
            // TransducerType.AirConductor.
            return new ReportElementSettingsVO(ElementType, _settingsVersion)
				.SetStringSetting("SoundConductor", TransducerType.AirConductor.ToString());
        }

	    [ExcludeFromCodeCoverage]
		private static class Lang
		{
			private static ResourceManager _rm = new ResourceManager("IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.ToneThresholdTable.BinauralToneThresholdTableDefinitionProvider",
				typeof(BinauralToneThresholdTableDefinitionProvider).Assembly);

			public static string TableName()
			{
				var value = _rm.GetString("TableName");
				if (value == null)
				{
					throw new System.InvalidOperationException("Could not find string resource with key: TableName");
				}
				return value;
			}

			public static string ThresholdAudiogramTableTag_Audiometry()
			{
				var value = _rm.GetString("ThresholdAudiogramTableTag_Audiometry");
				if (value == null)
				{
					throw new System.InvalidOperationException("Could not find string resource with key: ThresholdAudiogramTableTag_Audiometry");
				}
				return value;
			}
		}
	}
}
