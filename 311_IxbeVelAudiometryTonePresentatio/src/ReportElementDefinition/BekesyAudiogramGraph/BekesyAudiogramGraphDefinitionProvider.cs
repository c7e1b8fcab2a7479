/*
 * Describes the Bekesy audiogram graph report element. It reports the element's type, version and
 * tag, creates the element as an IToneThresholdAudiogramViewModel from an injected factory, and
 * builds a default settings object. That object holds sizes, axis captions, view mode, filters,
 * boolean toggles and a six-entry severity overlay. After the base class registers its editors,
 * RegisterSettingsEditors adds a numeric editor for symbol size and a translatable editor for both
 * axis captions. The keys and defaults those editors use must stay in step with those written by
 * GetDefaultSettings. All display texts come from the nested Lang class, which throws when a
 * resource key is missing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.TonePresentation.ViewModel.ToneAudiogramGraph;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using IxbeVel.Audiometry.TonePresentation.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using IxbeVel.Audiometry.ToneConfigurationModel.Interface;
using IxbeVel.Common.SeveritySettingsEditor.Interface;


namespace IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.BekesyAudiogramGraph
{
    [GenerateLangText("Name_BekesyAudiogramGraph", "Bekesy Audiogram Graph")]
    [GenerateLangText("SizeSettingDisplayName", "Symbols")]
    [GenerateLangText("YAxisCaptionSetting_DisplayName", "Y-Axis")]
    [GenerateLangText("XAxisCaptionSetting_DisplayName", "X-Axis")]
    [GenerateLangText("DefaultYAxisCaption", "")]
    [GenerateLangText("DefaultXAxisCaption", "")]
    [GenerateLangText("AudiogramGraphTag_Other", "Audiometry Other")]
    [GenerateLangText("HistoricData_DisplayName", "Compare Data")]
    [GenerateLangText("SeverityNormal", "Normal")]
    [GenerateLangText("SeverityMild", "Mild")]
    [GenerateLangText("SeverityModerate", "Moderate")]
    [GenerateLangText("SeverityModerateToSevere", "Moderate-to-Severe")]
    [GenerateLangText("SeveritySever", "Sever")]
    [GenerateLangText("SeverityProfound", "Profound")]
    [GenerateLangText("DefineSize", "Define Size")]
    [GenerateLangText("DefineSizeDescription", "Symbols displayed in the graph.")]
    [GenerateLangText("AxisCaption", "Axis Caption")]
    [GenerateLangText("AxisCaptionDescription", "The caption to show next to X-axis & Y-axis.(Leaving it empty will remove the caption)")]
    [GenerateLangText("ShowOverlays", "Allow historic data")]
    [GenerateLangText("ShowOverlaysDescription", "Allow historic data in graph.")]
    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class BekesyAudiogramGraphDefinitionProvider : ElementDefinitionProviderBase
    {
        #region Constants

        // Passed with ElementType into every default settings object, where ElementVersion exposes
        // it.
        private static readonly int _settingsVersion = 1;
        // Public so other code can compare against it. Because it is a const, its value is
        // compiled into any assembly that references it, so changing it requires those assemblies
        // to be rebuilt.
        public const string ELEMENT_TYPE = "IxbeVel.Audiometry.Tone.Presentation.ReportElementDefinition.BekesyAudiogramGraph";

        #endregion

        #region DI properties

        // Source of the element instances; CreateElement asks it for one on each call.
        private readonly IObjectFactory<IToneThresholdAudiogramViewModel> _factory;
        
        // Used once per RegisterSettingsEditors call to get a fresh numeric editor.
        private readonly IObjectFactory<IDoubleSettingEditorDefinition> _doubleEditorDefinitionFactory;
        private readonly IObjectFactory<ITranslatableSettingEditorDefinition> _translatableEditorDefinitionFactory;
        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorDefinitionFactory;
        
        #endregion

        #region element info

        public override string Tag
        {
            get
            {
                // Resolved on every access, so the tag follows the UI culture current when it is
                // read.
                return Lang.AudiogramGraphTag_Other();
            }
        }

        public override string ElementType
        {
            get
            {
                return ELEMENT_TYPE;
            }
        }

        public override int ElementVersion
        {
            get
            {
                return _settingsVersion;
            }
        }

        #endregion
        // The base-constructor arguments are evaluated before the body runs, so a missing name or
        // show-only resource throws before any field is assigned.
        public BekesyAudiogramGraphDefinitionProvider(IObjectFactory<IToneThresholdAudiogramViewModel> factory,
            IObjectFactory<IDoubleSettingEditorDefinition> doubleEditorDefinitionFactory,
            IObjectFactory<ITranslatableSettingEditorDefinition> translatableEditorDefinitionFactory,
            IObjectFactory<IBoolSettingEditorDefinition> boolEditorDefinitionFactory)
            : base(Lang.Name_BekesyAudiogramGraph(), boolEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            _doubleEditorDefinitionFactory = doubleEditorDefinitionFactory;
            _translatableEditorDefinitionFactory = translatableEditorDefinitionFactory;
            _boolSettingEditorDefinitionFactory = boolEditorDefinitionFactory;
            _factory = factory;
        }

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The base editors are registered first, so the size and caption editors follow them
            // in registration order.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
            
            // The default of 10d matches the "ToneGraphSymbolsSize" value in GetDefaultSettings; a
            // change to one needs the same change in the other.
            var symbolsSize = new SettingEditorItem<double>("ToneGraphSymbolsSize", Lang.SizeSettingDisplayName(), 10d, false, 5d, 50d);
            // A new editor instance is created for each registration call, so no editor object is
            // shared between registrators.
            var sizeEditor = _doubleEditorDefinitionFactory.CreateInstance();
            sizeEditor.Initialize(Lang.DefineSize(), Lang.DefineSizeDescription(), symbolsSize);
            editorDefinitionRegistrator.RegisterSettingsEditor(sizeEditor);
            
            // The caption defaults come from the same Lang methods that GetDefaultSettings uses,
            // so the editor and the stored defaults agree for the culture current at call time.
            var yAxisCaption = new SettingEditorItem<string>("ToneGraphYAxisCaption", Lang.YAxisCaptionSetting_DisplayName(), Lang.DefaultYAxisCaption());
            var xAxisCaption = new SettingEditorItem<string>("ToneGraphXAxisCaption", Lang.XAxisCaptionSetting_DisplayName(), Lang.DefaultXAxisCaption());
            var translatableEditor = _translatableEditorDefinitionFactory.CreateInstance();
            // The X caption item is passed before the Y item, although Y was created first; the
            // argument order is what the editor receives.
            translatableEditor.Initialize(Lang.AxisCaption(), Lang.AxisCaptionDescription(), xAxisCaption, yAxisCaption);
            editorDefinitionRegistrator.RegisterSettingsEditor(translatableEditor);
        }

        public override bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            // Returns true for every definition and leaves the settings untouched.
            return true;
        }

        public override string SettingKey
        {
            get
            {
                return "ShowIfContentKey";
            }
        }

        #region private methods

        // Builds a new settings object on each call, stamped with ElementType and ElementVersion.
        // Each Set call returns the object, so all entries are added in one chain. Enum-based
        // settings are stored through ToString(), which yields the member name. For example,
        // ToneGraphViewMode.FULL is stored as "FULL", so renaming an enum member changes the text
        // written here.
        private ReportElementSettingsVO GetDefaultSettings()
        {
            // Only the symbol size and the two captions get editors from this class. The other
            // entries keep the values given here, including the pictures and letters sizes and the
            // boolean toggles that are all false. The severity overlay is a six-entry array stored
            // under one key through SetComplexXmlSetting. Its ranges are contiguous, with each
            // entry's second number equal to the next entry's first (-10 to 25, 25 to 40, 40 to
            // 56, 56 to 70, 70 to 90, 90 to 200). The third number runs 1 to 6, and only the last
            // entry passes true.
            return new ReportElementSettingsVO(ElementType, ElementVersion)
            .SetDoubleSetting("ToneGraphSymbolsSize", 10d)
            .SetDoubleSetting("ToneGraphPicturesSize", 10d)
            .SetDoubleSetting("ToneGraphLettersSize", 10d)
            .SetTranslatableSetting("ToneGraphXAxisCaption", Lang.DefaultXAxisCaption())
            .SetTranslatableSetting("ToneGraphYAxisCaption", Lang.DefaultYAxisCaption())
            .SetStringSetting("ToneGraphViewMode", ToneGraphViewMode.FULL.ToString())
            .SetStringSetting("ToneGraphFrequencyRange", ToneGraphFrequencyRange.All.ToString())
            .SetStringSetting("ToneGraphConditions", AudiogramAidedCondition.AidedAndUnaided.ToString())
            .SetStringSetting("ToneGraphTransducer", AudiogramTransducerType.Unspecified.ToString())
            .SetStringSetting("ToneGraphMaskingTablePlacementKey", MaskingEarPlacement.Both.ToString())
            .SetBooleanSetting("ToneGraphShowTinnitusSymbol", false)
            .SetBooleanSetting("ToneGraphShowSpeechBanana", false)
            .SetBooleanSetting("ToneGraphShowPicture", false)
            .SetBooleanSetting("ToneGraphShowSeverity", false)
            .SetBooleanSetting("ToneGraphShowSpeechLetters", false)
            .SetBooleanSetting("ToneGraphShowMaskingTableAc", false)
            .SetBooleanSetting("ToneGraphShowMaskingTableBc", false)
            .SetBooleanSetting("ToneGraphShowHistoricData", false)
            .SetBooleanSetting("ToneGraphShowReflexThreshould", false)
            .SetStringSetting("BekesyGraphVisibility", GraphType.BekesyAudiogramGraph.ToString())
            .SetComplexXmlSetting("ToneGraphSeverityOverlaySettings", new[]
            {
                new SeverityOverlayBoundary(Lang.SeverityNormal(), -10, 25, 1, false),
                new SeverityOverlayBoundary(Lang.SeverityMild(), 25, 40, 2, false, 5),
                new SeverityOverlayBoundary(Lang.SeverityModerate(), 40, 56, 3, false),
                new SeverityOverlayBoundary(Lang.SeverityModerateToSevere(), 56, 70, 4, false),
                new SeverityOverlayBoundary(Lang.SeveritySever(), 70, 90, 5, false),
                new SeverityOverlayBoundary(Lang.SeverityProfound(), 90, 200, 6, true)
            })
            .SetBooleanSetting("IgnoreWYSIWYG", true)
            .SetStringSetting("AudiogramTypeFilter", AudiogramFilter.Selected.ToString());
        }

        #endregion

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The base name must match the name of the embedded resources in this assembly.
            /// Because the field is static readonly, the manager is created on first use of Lang.
            /// </summary>
            private static readonly ResourceManager _rm = new ResourceManager("IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.BekesyAudiogramGraph.BekesyAudiogramGraphDefinitionProvider", typeof(BekesyAudiogramGraphDefinitionProvider).Assembly);

            public static string Name_BekesyAudiogramGraph()
            {
                return GetString("Name_BekesyAudiogramGraph");
            }

            public static string SizeSettingDisplayName()
            {
                return GetString("SizeSettingDisplayName");
            }

            public static string YAxisCaptionSetting_DisplayName()
            {
                return GetString("YAxisCaptionSetting_DisplayName");
            }

            public static string XAxisCaptionSetting_DisplayName()
            {
                return GetString("XAxisCaptionSetting_DisplayName");
            }

            public static string DefaultYAxisCaption()
            {
                return GetString("DefaultYAxisCaption");
            }

            public static string DefaultXAxisCaption()
            {
                return GetString("DefaultXAxisCaption");
            }

            public static string AudiogramGraphTag_Other()
            {
                return GetString("AudiogramGraphTag_Other");
            }

            public static string HistoricData_DisplayName()
            {
                return GetString("HistoricData_DisplayName");
            }

            public static string SeverityNormal()
            {
                return GetString("SeverityNormal");
            }

            public static string SeverityMild()
            {
                return GetString("SeverityMild");
            }

            public static string SeverityModerate()
            {
                return GetString("SeverityModerate");
            }

            public static string SeverityModerateToSevere()
            {
                return GetString("SeverityModerateToSevere");
            }

            public static string SeveritySever()
            {
                return GetString("SeveritySever");
            }

            public static string SeverityProfound()
            {
                return GetString("SeverityProfound");
            }

            public static string DefineSize()
            {
                return GetString("DefineSize");
            }

            public static string DefineSizeDescription()
            {
                return GetString("DefineSizeDescription");
            }

            public static string AxisCaption()
            {
                return GetString("AxisCaption");
            }

            public static string AxisCaptionDescription()
            {
                return GetString("AxisCaptionDescription");
            }

            public static string ShowOverlays()
            {
                return GetString("ShowOverlays");
            }

            public static string ShowOverlaysDescription()
            {
                return GetString("ShowOverlaysDescription");
            }

            public static string ShowOnlyDisplayName()
            {
                return GetString("ShowOnlyDisplayName");
            }

            public static string ShowOnlyDescription()
            {
                return GetString("ShowOnlyDescription");
            }

            private static string GetString(string key)
            {
                // ResourceManager.GetString reads the current UI culture and returns null for an
                // unknown key; that null is turned into an exception naming the key.
                var text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }
        }
    }
}
