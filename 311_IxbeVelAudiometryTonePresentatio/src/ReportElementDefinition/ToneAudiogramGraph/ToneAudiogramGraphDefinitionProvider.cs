/*
 * Describes a tone audiogram graph as a report element: it supplies the element's type, version
 * and tag, the default settings it starts from, the settings editors shown for it, and a view
 * model instance when the element is created. The editor keys registered in
 * RegisterSettingsEditors and the keys written in GetDefaultSettings are the same string literals,
 * so a key renamed in one place must be renamed in the other. The private option-list builders
 * feed both the editor choices and, through First(), the editor defaults. Every user-facing text
 * comes from the nested Lang class, which reads a ResourceManager and throws when a key is
 * missing.
 */
namespace IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.ToneAudiogramGraph
{
    using Jalvetro.Framework.DI.Interface.Register;
    using IxbeVel.Audiometry.TonePresentation.Interface;
    using IxbeVel.Audiometry.TonePresentation.ViewModel.ToneAudiogramGraph;
    using IxbeVel.Audiometry.ToneConfigurationModel.Interface;
    using IxbeVel.Common.SeveritySettingsEditor.Interface;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
    using Jalvetro.Framework.DI.Interface;
    using Jalvetro.Tools.CustomTool.Interface;
    using System.Collections.Generic;
    using System.Linq;

    // Each GenerateLangText attribute pairs a resource key with its English text, and the nested
    // Lang class reads exactly these keys in the same order. A new text therefore needs both an
    // attribute here and a matching Lang method, or the lookup in Lang throws at runtime.
    [GenerateLangText("Name_StandardFrequencies", "Audiogram")]
    [GenerateLangText("Name_HighFrequencies", "Audiogram (High Frequencies)")]
    [GenerateLangText("Name_AllFrequencies", "Audiogram (All Frequencies)")]
    [GenerateLangText("SizeSettingDisplayName", "Symbols")]
    [GenerateLangText("PictureSizeSettingDisplayName", "Pictures")]
    [GenerateLangText("PictureSizeSettingDescription", "Defines the size of the pictures displayed in the graph (5-50).")]
    [GenerateLangText("LetterSizeSettingDisplayName", "Letters")]
    [GenerateLangText("FrequencyRange_DisplayName", "Frequency Range")]
    [GenerateLangText("FrequencyRange_Description", "Defines the frequency range displayed on the graph.")]
    [GenerateLangText("StandardFrequencies", "Standard")]
    [GenerateLangText("HighFrequencies", "High")]
    [GenerateLangText("AllFrequencies", "All")]
    [GenerateLangText("YAxisCaptionSetting_DisplayName", "Y-Axis")]
    [GenerateLangText("XAxisCaptionSetting_DisplayName", "X-Axis")]
    [GenerateLangText("DefaultYAxisCaption", "Hearing level (dB)")]
    [GenerateLangText("DefaultXAxisCaption", "Frequency (Hz)")]
    [GenerateLangText("AudiogramGraphTag_Audiometry", "Audiometry Tone")]
    [GenerateLangText("SpeechBanana_DisplayName", "Speech Banana")]
    [GenerateLangText("Picture_DisplayName", "Pictures")]
    [GenerateLangText("Severity_DisplayName", "Show Severity")]
    [GenerateLangText("Severity_Description", "Show severity in tone graph")]
    [GenerateLangText("SpeechLetters_DisplayName", "Speech Letters")]
    [GenerateLangText("HistoricData_DisplayName", "Allow Historic Data")]
    [GenerateLangText("ReflexThreshold_DisplayName", "Reflex Threshold")]
    [GenerateLangText("Tinnitus_DisplayName", "Tinnitus Data")]
    [GenerateLangText("MaskingTableAC_DisplayName", "AC")]
    [GenerateLangText("MaskingTableBC_DisplayName", "BC")]
    [GenerateLangText("MaskingTableSF_DisplayName", "SF")]
    [GenerateLangText("MaskingTableSFAided1_DisplayName", "SF Aided 1")]
    [GenerateLangText("MaskingTableSFAided2_DisplayName", "SF Aided 2")]
    [GenerateLangText("SeverityNormal", "Normal")]
    [GenerateLangText("SeverityMild", "Mild")]
    [GenerateLangText("SeverityModerate", "Moderate")]
    [GenerateLangText("SeverityModerateToSevere", "Moderate-to-Severe")]
    [GenerateLangText("SeveritySever", "Sever")]
    [GenerateLangText("SeverityProfound", "Profound")]
    [GenerateLangText("DefineSize", "Define Size")]
    [GenerateLangText("DefineSizeDescription", "Define the sizes of picture, symbol & letters overlay(s) displayed in tone graph.")]
    [GenerateLangText("AxisCaption", "Axis Caption")]
    [GenerateLangText("AxisCaptionDescription", "The caption to show next to X-axis & Y-axis.(Leaving it empty will remove the caption)")]
    [GenerateLangText("ShowOverlays", "Show Overlays")]
    [GenerateLangText("ShowOverlaysDescription", "Show/hide overlay(s) in tone graph.")]
    [GenerateLangText("ShowMaskingTable", "Show Masking Table")]
    [GenerateLangText("ShowMaskingTableDescription", "Show/hide masking table(s) in tone graph.")]
    [GenerateLangText("ConditionTag", "Condition")]
    [GenerateLangText("TransducerTag", "Transducer")]
    [GenerateLangText("ConditionTagDescription", "Select condition.")]
    [GenerateLangText("TransducerTagDescription", "Select transducer type.")]
    [GenerateLangText("ConditionAll", "All")]
    [GenerateLangText("ConditionAided1", "Aided1")]
    [GenerateLangText("ConditionAided2", "Aided2")]
    [GenerateLangText("ConditionUnaided", "Unaided")]
    [GenerateLangText("TransducerAll", "All")]
    [GenerateLangText("TransducerAC", "AC")]
    [GenerateLangText("TransducerBC", "BC")]
    [GenerateLangText("TransducerSF", "SF")]
    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    [GenerateLangText("MaskingTablePlacement_Name", "Masking Table Placement")]
    [GenerateLangText("MaskingTablePlacement_Description", "Places masking levels below audiogram of either masking ear or test ear")]
    [GenerateLangText("MaskingEar_DisplayName", "Masking Ear Graph")]
    [GenerateLangText("TestEar_DisplayName", "Test Ear Graph")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class ToneAudiogramGraphDefinitionProvider : ElementDefinitionProviderBase
    {
        // This is returned by ElementType and passed into the settings VO that GetDefaultSettings
        // builds, so the element and its default settings always report the same type string.
        public const string ELEMENT_TYPE = "IxbeVel.Audiometry.Tone.Presentation.ReportElementDefinition.ToneAudiogramGraph";

        // Each member is cast to int and passed with one editor registration, giving ViewMode = 0
        // through AxisCaptions = 9. RegisterSettingsEditors registers in a different sequence. For
        // example, Size (5) is registered right after ViewMode (0), and AxisCaptions (9) comes
        // third, so this value, not the call order, is what tells the editors apart.
        private enum SettingOrder
        {
            ViewMode,
            MaskingTableVisibility,
            MaskingTablePlacement,
            OverlayVisibility,
            Severity,
            Size,
            FrequencyRange,
            Condition,
            Transducer,
            AxisCaptions
        }

        // CreateElement returns the instance this factory makes as the IReportElement, so the view
        // model type must stay assignable to that interface.
        private readonly IObjectFactory<IToneThresholdAudiogramViewModel> _factory;
        // Provides the view-mode editor, which is registered under the key "ToneGraphViewMode".
        private readonly IToneReportElementSettingsProvider _toneReportElementSettingsProvider;
        // A single instance from this factory carries all three size items, so the symbol, picture
        // and letter sizes are edited as one group.
        private readonly IObjectFactory<IDoubleSettingEditorDefinition> _doubleEditorDefinitionFactory;
        // RegisterSettingsEditors calls CreateInstance on this factory four times: for
        // masking-table placement, frequency range, condition and transducer. Each editor gets its
        // own instance and its own Initialize call.
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _stringAsEnumSettingEditor;
        // Creates the editor that holds both axis-caption items, whose values are stored as
        // translatable settings.
        private readonly IObjectFactory<ITranslatableSettingEditorDefinition> _translatableEditorDefinitionFactory;
        // This factory is also handed to the base constructor. Here it builds two separate
        // editors, one for the overlay flags and one for the masking-table flags.
        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorDefinitionFactory;
        // Builds the severity editor, which is tied to two keys: the boundary list and the
        // show-severity flag.
        private readonly IObjectFactory<ISeveritySettingsEditorDefinition> _toneSeveritySettingEditorDefinitionFactory;

        // The tag is looked up on every read, so it follows the UI culture in effect at that
        // moment, and a missing resource throws at that point.
        public override string Tag => Lang.AudiogramGraphTag_Audiometry();
        public override string ElementType => ELEMENT_TYPE;
        // Reads the static field set to 4. GetDefaultSettings passes the same value into the
        // settings VO it builds.
        public override int ElementVersion => _settingsVersion;

        // The base receives the standard-frequencies name, the shared bool editor factory and the
        // show-only texts. Those three Lang lookups run during construction, so a missing resource
        // key makes the provider fail to build.
        public ToneAudiogramGraphDefinitionProvider(
            IObjectFactory<IToneThresholdAudiogramViewModel> factory,
            IObjectFactory<IDoubleSettingEditorDefinition> doubleEditorDefinitionFactory,
            IObjectFactory<IStringAsEnumSettingEditorDefinition> stringAsEnumSettingEditor,
            IObjectFactory<ITranslatableSettingEditorDefinition> translatableEditorDefinitionFactory,
            IToneReportElementSettingsProvider toneReportElementSettingsProvider,
            IObjectFactory<IBoolSettingEditorDefinition> boolEditorDefinitionFactory,
            IObjectFactory<ISeveritySettingsEditorDefinition> toneSeveritySettingEditorDefinitionFactory) : base(Lang.Name_StandardFrequencies(), boolEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            _doubleEditorDefinitionFactory = doubleEditorDefinitionFactory;
            _stringAsEnumSettingEditor = stringAsEnumSettingEditor;
            _translatableEditorDefinitionFactory = translatableEditorDefinitionFactory;
            _boolSettingEditorDefinitionFactory = boolEditorDefinitionFactory;
            _toneReportElementSettingsProvider = toneReportElementSettingsProvider;
            _factory = factory;
            _toneSeveritySettingEditorDefinitionFactory = toneSeveritySettingEditorDefinitionFactory;
        }

        // Delegates to GetDefaultSettings, so each call returns a new settings VO rather than a
        // shared instance.
        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        // Each call asks the factory for a new view model. This provider does not keep or reuse
        // the instance.
        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        // Runs the base registration first, then creates and registers ten graph-specific editors,
        // each tagged with a SettingOrder value. All texts are read from Lang while this method
        // runs, so their language is fixed by the culture at registration time.
        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            base.RegisterSettingsEditors(editorDefinitionRegistrator);

            // The key passed here matches the "ToneGraphViewMode" entry that GetDefaultSettings
            // sets to XXYY.
            editorDefinitionRegistrator.RegisterSettingsEditor(_toneReportElementSettingsProvider.GetToneGraphViewModeReportElementSetting("ToneGraphViewMode"), (int)SettingOrder.ViewMode);

            // The value 10 matches the default that GetDefaultSettings writes for each size key.
            // The 5 and 50 bracket it, as in the 5-50 range stated in the picture-size description
            // text. The three items below use the same numbers.
            var symbolSetting = new SettingEditorItem<double>("ToneGraphSymbolsSize", Lang.SizeSettingDisplayName(), 10, 5, 50);
            var pictureSetting = new SettingEditorItem<double>("ToneGraphPicturesSize", Lang.PictureSizeSettingDisplayName(), 10, 5, 50);
            var lettersSetting = new SettingEditorItem<double>("ToneGraphLettersSize", Lang.LetterSizeSettingDisplayName(), 10, 5, 50);
            var sizeDefinition = _doubleEditorDefinitionFactory.CreateInstance();
            // The items are passed in the order symbols, pictures, letters. This is the order they
            // are given to the shared editor.
            sizeDefinition.Initialize(Lang.DefineSize(), Lang.DefineSizeDescription(), symbolSetting, pictureSetting, lettersSetting);
            editorDefinitionRegistrator.RegisterSettingsEditor(sizeDefinition, (int)SettingOrder.Size);

            // Both caption items start from the same Lang defaults that GetDefaultSettings writes,
            // so a new element and a freshly opened editor show the same captions.
            var yAxisCaptions = new SettingEditorItem<string>("ToneGraphYAxisCaption", Lang.YAxisCaptionSetting_DisplayName(), Lang.DefaultYAxisCaption());
            var xAxisCaptions = new SettingEditorItem<string>("ToneGraphXAxisCaption", Lang.XAxisCaptionSetting_DisplayName(), Lang.DefaultXAxisCaption());
            var axisCaptionsDefinition = _translatableEditorDefinitionFactory.CreateInstance();
            // The captions are created Y first but passed X first. This argument order, not the
            // creation order, is what the editor receives.
            axisCaptionsDefinition.Initialize(Lang.AxisCaption(), Lang.AxisCaptionDescription(), xAxisCaptions, yAxisCaptions);
            editorDefinitionRegistrator.RegisterSettingsEditor(axisCaptionsDefinition, (int)SettingOrder.AxisCaptions);

            // This item is built with three arguments, while the other overlay items pass a fourth
            // bool that varies between true and false. Only the shown arguments distinguish them.
            var tinnitusSymbolSetting = new SettingEditorItem<bool>("ToneGraphShowTinnitusSymbol", Lang.Tinnitus_DisplayName(), false);
            var symbolSpeechBanana = new SettingEditorItem<bool>("ToneGraphShowSpeechBanana", Lang.SpeechBanana_DisplayName(), false, true);
            var pictureSetting1 = new SettingEditorItem<bool>("ToneGraphShowPicture", Lang.Picture_DisplayName(), false, true);
            var historicData = new SettingEditorItem<bool>("ToneGraphShowHistoricData", Lang.HistoricData_DisplayName(), false, false);
            var speechLetter = new SettingEditorItem<bool>("ToneGraphShowSpeechLetters", Lang.SpeechLetters_DisplayName(), false, true);
            // The key is spelled "ToneGraphShowReflexThreshould", exactly as in
            // GetDefaultSettings. Correcting the spelling in only one place would break the match
            // between the editor and its default.
            var reflexThreshold = new SettingEditorItem<bool>("ToneGraphShowReflexThreshould", Lang.ReflexThreshold_DisplayName(), false, false);
            var overlaysVisibility = _boolSettingEditorDefinitionFactory.CreateInstance();
            // The items are passed in a different order from the one in which they were created:
            // tinnitus, reflex threshold, speech banana, picture, speech letters, historic data.
            // This argument order is what the editor receives.
            overlaysVisibility.Initialize(Lang.ShowOverlays(), Lang.ShowOverlaysDescription(), tinnitusSymbolSetting, reflexThreshold, symbolSpeechBanana, pictureSetting1, speechLetter, historicData);
            editorDefinitionRegistrator.RegisterSettingsEditor(overlaysVisibility, (int)SettingOrder.OverlayVisibility);

            // GetDefaultSettings writes false for the Ac, Bc and Sf keys. It writes nothing for
            // the two Sf aided keys registered below.
            var maskingTablesAc = new SettingEditorItem<bool>("ToneGraphShowMaskingTableAc", Lang.MaskingTableAC_DisplayName(), false, false);
            var maskingTablesBc = new SettingEditorItem<bool>("ToneGraphShowMaskingTableBc", Lang.MaskingTableBC_DisplayName(), false, false);
            var maskingTableSf = new SettingEditorItem<bool>("ToneGraphShowMaskingTableSf", Lang.MaskingTableSF_DisplayName(), false, false);
            var maskingTableSfAided1 = new SettingEditorItem<bool>("ToneGraphShowMaskingTableSfAided1", Lang.MaskingTableSFAided1_DisplayName(), false, false);
            var maskingTableSfAided2 = new SettingEditorItem<bool>("ToneGraphShowMaskingTableSfAided2", Lang.MaskingTableSFAided2_DisplayName(), false, false);
            var maskingTableVisibility = _boolSettingEditorDefinitionFactory.CreateInstance();
            // The five masking-table flags go into one bool editor, separate from the overlay
            // editor, and it is registered at MaskingTableVisibility (1).
            maskingTableVisibility.Initialize(Lang.ShowMaskingTable(), Lang.ShowMaskingTableDescription(), maskingTablesAc,
                maskingTablesBc, maskingTableSf, maskingTableSfAided1, maskingTableSfAided2);
            editorDefinitionRegistrator.RegisterSettingsEditor(maskingTableVisibility, (int)SettingOrder.MaskingTableVisibility);

            var maskingTablePlacement = _stringAsEnumSettingEditor.CreateInstance();
            // The default is a separate VO that holds the same TestSide value as the last option.
            // The option list itself is ordered MaskingSide, then TestSide.
            maskingTablePlacement.Initialize("ToneGraphMaskingTablePlacementKey", Lang.MaskingTablePlacement_Name(), 
                Lang.MaskingTablePlacement_Description(), 
                new EnumSettingValueVO(MaskingEarPlacement.TestSide.ToString(), Lang.TestEar_DisplayName()), true,
                new EnumSettingValueVO(MaskingEarPlacement.MaskingSide.ToString(), Lang.MaskingEar_DisplayName()),
                new EnumSettingValueVO(MaskingEarPlacement.TestSide.ToString(), Lang.TestEar_DisplayName()));
            editorDefinitionRegistrator.RegisterSettingsEditor(maskingTablePlacement, (int)SettingOrder.MaskingTablePlacement);

            // The first entry, Standard, becomes the editor default through First(). This matches
            // the Standard value that GetDefaultSettings stores, so reordering the list would
            // change the editor default but not the stored default.
            var enumRange = GetPossibleFrequnecyRanges();
            var frequencyRangeDefinition = _stringAsEnumSettingEditor.CreateInstance();
            // Unlike the condition, transducer and placement editors, this Initialize call passes
            // no bool flag between the default and the options.
            frequencyRangeDefinition.Initialize("ToneGraphFrequencyRange", Lang.FrequencyRange_DisplayName(), Lang.FrequencyRange_Description(), enumRange.First(), enumRange.ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(frequencyRangeDefinition, (int)SettingOrder.FrequencyRange);

            var severitySettings = _toneSeveritySettingEditorDefinitionFactory.CreateInstance();
            // The severity editor gets two keys. "ToneGraphSeverityOverlaySettings" holds the
            // boundary list and "ToneGraphShowSeverity" holds the on/off flag, and
            // GetDefaultSettings sets both.
            severitySettings.Initialize("ToneGraphSeverityOverlaySettings", "ToneGraphShowSeverity",
                Lang.Severity_DisplayName(), Lang.Severity_Description());
            editorDefinitionRegistrator.RegisterSettingsEditor(severitySettings, (int)SettingOrder.Severity);

            // First() yields All, the same condition value that GetDefaultSettings stores.
            var conditionsRange = GetPossibleConditionsRanges();
            var conditionsDefinition = _stringAsEnumSettingEditor.CreateInstance();
            conditionsDefinition.Initialize("ToneGraphConditions", Lang.ConditionTag(),
                Lang.ConditionTagDescription(), conditionsRange.First(), true, conditionsRange.ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(conditionsDefinition, (int)SettingOrder.Condition);

            // First() yields All, the same transducer value that GetDefaultSettings stores.
            var transducersRange = GetPossibleTransducerRanges();
            var transducerDefinition = _stringAsEnumSettingEditor.CreateInstance();
            transducerDefinition.Initialize("ToneGraphTransducer", Lang.TransducerTag(),
                Lang.TransducerTagDescription(), transducersRange.First(), true,
                transducersRange.ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(transducerDefinition, (int)SettingOrder.Transducer);
        }

        // Each call builds a new list. Its order is the order of the options offered, and its
        // first item, Standard, is used as the default.
        private static List<EnumSettingValueVO> GetPossibleFrequnecyRanges()
        {
            return new List<EnumSettingValueVO>()
            {
                new EnumSettingValueVO(ToneGraphFrequencyRange.Standard.ToString(), Lang.StandardFrequencies()),
                new EnumSettingValueVO(ToneGraphFrequencyRange.High.ToString(), Lang.HighFrequencies()),
                new EnumSettingValueVO(ToneGraphFrequencyRange.All.ToString(), Lang.AllFrequencies()),
            };
        }
     
        // Returns true without reading the definition or the settings updater, so this provider
        // adds no precondition before an element is created.
        public override bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }
        // Backs ElementVersion, which is written into each settings VO that GetDefaultSettings
        // produces.
        private static readonly int _settingsVersion = 4;
        // Overrides the base key with the literal "ShowIfContentKey".
        public override string SettingKey => "ShowIfContentKey";
        private ReportElementSettingsVO GetDefaultSettings()
        {
            // The fluent chain builds one VO stamped with ElementType and version 4. The severity
            // list holds six bands from -10 to 200, numbered 1 to 6, where each band's upper value
            // is the next band's lower value: 25, 40, 56, 70 and 90. The extra trailing arguments
            // differ only on Normal, Mild and Profound.
            return new ReportElementSettingsVO(ElementType, ElementVersion)
                .SetDoubleSetting("ToneGraphSymbolsSize", 10)
                .SetDoubleSetting("ToneGraphPicturesSize", 10)
                .SetDoubleSetting("ToneGraphLettersSize", 10)
                .SetTranslatableSetting("ToneGraphXAxisCaption", Lang.DefaultXAxisCaption())
                .SetTranslatableSetting("ToneGraphYAxisCaption", Lang.DefaultYAxisCaption())
                .SetStringSetting("ToneGraphViewMode", ToneGraphViewMode.XXYY.ToString())
                .SetStringSetting("ToneGraphFrequencyRange", ToneGraphFrequencyRange.Standard.ToString())
                .SetStringSetting("ToneGraphConditions", AudiogramAidedCondition.All.ToString())
                .SetStringSetting("ToneGraphTransducer", AudiogramTransducerType.All.ToString())
                .SetStringSetting("ToneGraphMaskingTablePlacementKey", MaskingEarPlacement.TestSide.ToString())
                .SetBooleanSetting("ToneGraphShowTinnitusSymbol", false)
                .SetBooleanSetting("ToneGraphShowSpeechBanana", false)
                .SetBooleanSetting("ToneGraphShowPicture", false)
                .SetBooleanSetting("ToneGraphShowSeverity", false)
                .SetBooleanSetting("ToneGraphShowSpeechLetters", false)
                .SetBooleanSetting("ToneGraphShowMaskingTableAc", false)
                .SetBooleanSetting("ToneGraphShowMaskingTableBc", false)
                .SetBooleanSetting("ToneGraphShowMaskingTableSf", false)
                .SetBooleanSetting("ToneGraphShowHistoricData", false)
                .SetBooleanSetting("ToneGraphShowReflexThreshould", false)
                .SetComplexXmlSetting("ToneGraphSeverityOverlaySettings", new SeverityOverlayBoundary[]
                    {
                        new SeverityOverlayBoundary(Lang.SeverityNormal(), -10, 25, 1, false),
                        new SeverityOverlayBoundary(Lang.SeverityMild(),  25, 40, 2,false,5),
                        new SeverityOverlayBoundary(Lang.SeverityModerate(), 40, 56, 3),
                        new SeverityOverlayBoundary(Lang.SeverityModerateToSevere(),  56, 70, 4),
                        new SeverityOverlayBoundary(Lang.SeveritySever(), 70, 90, 5),
                        new SeverityOverlayBoundary(Lang.SeverityProfound(), 90, 200, 6, true),
                    });
        }

        // The order here is the order of the editor's choices, and the first entry, All, is used
        // as the default.
        private static List<EnumSettingValueVO> GetPossibleConditionsRanges()
        {
            return new List<EnumSettingValueVO>()
            {
                new EnumSettingValueVO(AudiogramAidedCondition.All.ToString(), Lang.ConditionAll()),
                new EnumSettingValueVO(AudiogramAidedCondition.Aided1.ToString(), Lang.ConditionAided1()),
                new EnumSettingValueVO(AudiogramAidedCondition.Aided2.ToString(), Lang.ConditionAided2()),
                new EnumSettingValueVO(AudiogramAidedCondition.Unaided.ToString(), Lang.ConditionUnaided()),

            };
        }

        // All comes first and so becomes the editor default. AC, BC and SF follow in that order.
        private static List<EnumSettingValueVO> GetPossibleTransducerRanges()
        {
            return new List<EnumSettingValueVO>()
            {
                new EnumSettingValueVO(AudiogramTransducerType.All.ToString(), Lang.TransducerAll()),
                new EnumSettingValueVO(AudiogramTransducerType.AC.ToString(), Lang.TransducerAC()),
                new EnumSettingValueVO(AudiogramTransducerType.BC.ToString(), Lang.TransducerBC()),
                new EnumSettingValueVO(AudiogramTransducerType.SF.ToString(), Lang.TransducerSF()),

            };
        }

        // Every method below calls GetString on the shared ResourceManager with its own key, which
        // uses the current UI culture. Because GetString returns null for a key it cannot find,
        // each method turns that null into an InvalidOperationException naming the key, so no
        // caller ever receives null.
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute]
        private static class Lang {
            
            /// <summary>
            /// Read by the constructor for the base name argument, so a missing resource stops the
            /// provider from being constructed.
            /// </summary>
            public static string Name_StandardFrequencies() {
                // GetString returns null when the key exists in no resource set for the culture
                // chain. The check below handles exactly that case.
                string s = _rm.GetString("Name_StandardFrequencies");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: Name_StandardFrequencies");
                }
                return s;
            }
            
            public static string Name_HighFrequencies() {
                string s = _rm.GetString("Name_HighFrequencies");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: Name_HighFrequencies");
                }
                return s;
            }
            
            public static string Name_AllFrequencies() {
                string s = _rm.GetString("Name_AllFrequencies");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: Name_AllFrequencies");
                }
                return s;
            }
            
            /// <summary>
            /// Labels the symbol-size item inside the grouped size editor.
            /// </summary>
            public static string SizeSettingDisplayName() {
                string s = _rm.GetString("SizeSettingDisplayName");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: SizeSettingDisplayName");
                }
                return s;
            }
            
            /// <summary>
            /// Labels the picture-size item in the same grouped size editor.
            /// </summary>
            public static string PictureSizeSettingDisplayName() {
                string s = _rm.GetString("PictureSizeSettingDisplayName");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: PictureSizeSettingDisplayName");
                }
                return s;
            }
            
            public static string PictureSizeSettingDescription() {
                string s = _rm.GetString("PictureSizeSettingDescription");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: PictureSizeSettingDescription");
                }
                return s;
            }
            
            /// <summary>
            /// Labels the letter-size item, the third item passed to the size editor.
            /// </summary>
            public static string LetterSizeSettingDisplayName() {
                string s = _rm.GetString("LetterSizeSettingDisplayName");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: LetterSizeSettingDisplayName");
                }
                return s;
            }
            
            /// <summary>
            /// Title of the frequency-range editor.
            /// </summary>
            public static string FrequencyRange_DisplayName() {
                string s = _rm.GetString("FrequencyRange_DisplayName");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: FrequencyRange_DisplayName");
                }
                return s;
            }
            
            /// <summary>
            /// Description shown with the frequency-range editor.
            /// </summary>
            public static string FrequencyRange_Description() {
                string s = _rm.GetString("FrequencyRange_Description");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: FrequencyRange_Description");
                }
                return s;
            }
            
            /// <summary>
            /// Label for the Standard option, which is first in the list and therefore the default.
            /// </summary>
            public static string StandardFrequencies() {
                string s = _rm.GetString("StandardFrequencies");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: StandardFrequencies");
                }
                return s;
            }
            
            /// <summary>
            /// Label for the High option in the frequency-range list.
            /// </summary>
            public static string HighFrequencies() {
                string s = _rm.GetString("HighFrequencies");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: HighFrequencies");
                }
                return s;
            }
            
            /// <summary>
            /// Label for the All option, which is last in the frequency-range list.
            /// </summary>
            public static string AllFrequencies() {
                string s = _rm.GetString("AllFrequencies");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: AllFrequencies");
                }
                return s;
            }
            
            /// <summary>
            /// Labels the Y caption item, which is passed second to the caption editor.
            /// </summary>
            public static string YAxisCaptionSetting_DisplayName() {
                string s = _rm.GetString("YAxisCaptionSetting_DisplayName");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: YAxisCaptionSetting_DisplayName");
                }
                return s;
            }
            
            /// <summary>
            /// Labels the X caption item, which is passed first to the caption editor.
            /// </summary>
            public static string XAxisCaptionSetting_DisplayName() {
                string s = _rm.GetString("XAxisCaptionSetting_DisplayName");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: XAxisCaptionSetting_DisplayName");
                }
                return s;
            }
            
            /// <summary>
            /// Used twice, as the Y item default and in GetDefaultSettings, and each call reads the
            /// resource again.
            /// </summary>
            public static string DefaultYAxisCaption() {
                string s = _rm.GetString("DefaultYAxisCaption");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: DefaultYAxisCaption");
                }
                return s;
            }
            
            /// <summary>
            /// Used as both the X item default and the X value in GetDefaultSettings, so both
            /// reflect the same culture only when called under it.
            /// </summary>
            public static string DefaultXAxisCaption() {
                string s = _rm.GetString("DefaultXAxisCaption");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: DefaultXAxisCaption");
                }
                return s;
            }
            
            /// <summary>
            /// Backs the Tag property and is read on every access.
            /// </summary>
            public static string AudiogramGraphTag_Audiometry() {
                string s = _rm.GetString("AudiogramGraphTag_Audiometry");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: AudiogramGraphTag_Audiometry");
                }
                return s;
            }
            
            /// <summary>
            /// Labels the speech-banana item in the overlay editor.
            /// </summary>
            public static string SpeechBanana_DisplayName() {
                string s = _rm.GetString("SpeechBanana_DisplayName");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: SpeechBanana_DisplayName");
                }
                return s;
            }
            
            /// <summary>
            /// Labels the picture overlay item, which is separate from the picture-size item.
            /// </summary>
            public static string Picture_DisplayName() {
                string s = _rm.GetString("Picture_DisplayName");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: Picture_DisplayName");
                }
                return s;
            }
            
            /// <summary>
            /// Passed as the severity editor's display name together with its two keys.
            /// </summary>
            public static string Severity_DisplayName() {
                string s = _rm.GetString("Severity_DisplayName");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: Severity_DisplayName");
                }
                return s;
            }
            
            /// <summary>
            /// Passed as the severity editor's description.
            /// </summary>
            public static string Severity_Description() {
                string s = _rm.GetString("Severity_Description");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: Severity_Description");
                }
                return s;
            }
            
            /// <summary>
            /// Labels the speech-letters overlay item.
            /// </summary>
            public static string SpeechLetters_DisplayName() {
                string s = _rm.GetString("SpeechLetters_DisplayName");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: SpeechLetters_DisplayName");
                }
                return s;
            }
            
            /// <summary>
            /// Labels the historic-data overlay item, which is passed last to the overlay editor.
            /// </summary>
            public static string HistoricData_DisplayName() {
                string s = _rm.GetString("HistoricData_DisplayName");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: HistoricData_DisplayName");
                }
                return s;
            }
            
            /// <summary>
            /// Labels the item stored under the "ToneGraphShowReflexThreshould" key.
            /// </summary>
            public static string ReflexThreshold_DisplayName() {
                string s = _rm.GetString("ReflexThreshold_DisplayName");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: ReflexThreshold_DisplayName");
                }
                return s;
            }
            
            /// <summary>
            /// Labels the tinnitus item, which is passed first to the overlay editor.
            /// </summary>
            public static string Tinnitus_DisplayName() {
                string s = _rm.GetString("Tinnitus_DisplayName");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: Tinnitus_DisplayName");
                }
                return s;
            }
            
            /// <summary>
            /// Labels the AC masking-table flag.
            /// </summary>
            public static string MaskingTableAC_DisplayName() {
                string s = _rm.GetString("MaskingTableAC_DisplayName");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: MaskingTableAC_DisplayName");
                }
                return s;
            }
            
            /// <summary>
            /// Labels the BC masking-table flag.
            /// </summary>
            public static string MaskingTableBC_DisplayName() {
                string s = _rm.GetString("MaskingTableBC_DisplayName");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: MaskingTableBC_DisplayName");
                }
                return s;
            }
            
            /// <summary>
            /// Labels the SF masking-table flag.
            /// </summary>
            public static string MaskingTableSF_DisplayName() {
                string s = _rm.GetString("MaskingTableSF_DisplayName");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: MaskingTableSF_DisplayName");
                }
                return s;
            }
            
            /// <summary>
            /// Labels the first SF aided masking-table flag.
            /// </summary>
            public static string MaskingTableSFAided1_DisplayName() {
                string s = _rm.GetString("MaskingTableSFAided1_DisplayName");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: MaskingTableSFAided1_DisplayName");
                }
                return s;
            }
            
            /// <summary>
            /// Labels the second SF aided masking-table flag.
            /// </summary>
            public static string MaskingTableSFAided2_DisplayName() {
                string s = _rm.GetString("MaskingTableSFAided2_DisplayName");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: MaskingTableSFAided2_DisplayName");
                }
                return s;
            }
            
            /// <summary>
            /// Name of severity band 1, from -10 to 25, in the default boundaries.
            /// </summary>
            public static string SeverityNormal() {
                string s = _rm.GetString("SeverityNormal");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: SeverityNormal");
                }
                return s;
            }
            
            /// <summary>
            /// Name of band 2, from 25 to 40.
            /// </summary>
            public static string SeverityMild() {
                string s = _rm.GetString("SeverityMild");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: SeverityMild");
                }
                return s;
            }
            
            /// <summary>
            /// Name of band 3, from 40 to 56.
            /// </summary>
            public static string SeverityModerate() {
                string s = _rm.GetString("SeverityModerate");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: SeverityModerate");
                }
                return s;
            }
            
            /// <summary>
            /// Name of band 4, from 56 to 70.
            /// </summary>
            public static string SeverityModerateToSevere() {
                string s = _rm.GetString("SeverityModerateToSevere");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: SeverityModerateToSevere");
                }
                return s;
            }
            
            /// <summary>
            /// Name of band 5, from 70 to 90.
            /// </summary>
            public static string SeveritySever() {
                string s = _rm.GetString("SeveritySever");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: SeveritySever");
                }
                return s;
            }
            
            /// <summary>
            /// Name of band 6, from 90 to 200, the last band in the list.
            /// </summary>
            public static string SeverityProfound() {
                string s = _rm.GetString("SeverityProfound");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: SeverityProfound");
                }
                return s;
            }
            
            /// <summary>
            /// Title of the grouped size editor.
            /// </summary>
            public static string DefineSize() {
                string s = _rm.GetString("DefineSize");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: DefineSize");
                }
                return s;
            }
            
            /// <summary>
            /// Description of the grouped size editor.
            /// </summary>
            public static string DefineSizeDescription() {
                string s = _rm.GetString("DefineSizeDescription");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: DefineSizeDescription");
                }
                return s;
            }
            
            /// <summary>
            /// Title of the editor that holds both axis captions.
            /// </summary>
            public static string AxisCaption() {
                string s = _rm.GetString("AxisCaption");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: AxisCaption");
                }
                return s;
            }
            
            /// <summary>
            /// Description of the axis-caption editor.
            /// </summary>
            public static string AxisCaptionDescription() {
                string s = _rm.GetString("AxisCaptionDescription");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: AxisCaptionDescription");
                }
                return s;
            }
            
            /// <summary>
            /// Title of the overlay bool editor.
            /// </summary>
            public static string ShowOverlays() {
                string s = _rm.GetString("ShowOverlays");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: ShowOverlays");
                }
                return s;
            }
            
            /// <summary>
            /// Description of the overlay bool editor.
            /// </summary>
            public static string ShowOverlaysDescription() {
                string s = _rm.GetString("ShowOverlaysDescription");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: ShowOverlaysDescription");
                }
                return s;
            }
            
            /// <summary>
            /// Title of the masking-table bool editor.
            /// </summary>
            public static string ShowMaskingTable() {
                string s = _rm.GetString("ShowMaskingTable");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: ShowMaskingTable");
                }
                return s;
            }
            
            /// <summary>
            /// Description of the masking-table bool editor.
            /// </summary>
            public static string ShowMaskingTableDescription() {
                string s = _rm.GetString("ShowMaskingTableDescription");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: ShowMaskingTableDescription");
                }
                return s;
            }
            
            /// <summary>
            /// Title of the condition editor.
            /// </summary>
            public static string ConditionTag() {
                string s = _rm.GetString("ConditionTag");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: ConditionTag");
                }
                return s;
            }
            
            /// <summary>
            /// Title of the transducer editor.
            /// </summary>
            public static string TransducerTag() {
                string s = _rm.GetString("TransducerTag");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: TransducerTag");
                }
                return s;
            }
            
            /// <summary>
            /// Description of the condition editor.
            /// </summary>
            public static string ConditionTagDescription() {
                string s = _rm.GetString("ConditionTagDescription");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: ConditionTagDescription");
                }
                return s;
            }
            
            /// <summary>
            /// Description of the transducer editor.
            /// </summary>
            public static string TransducerTagDescription() {
                string s = _rm.GetString("TransducerTagDescription");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: TransducerTagDescription");
                }
                return s;
            }
            
            /// <summary>
            /// Label of the All condition, the editor default.
            /// </summary>
            public static string ConditionAll() {
                string s = _rm.GetString("ConditionAll");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: ConditionAll");
                }
                return s;
            }
            
            /// <summary>
            /// Label of the Aided1 condition option.
            /// </summary>
            public static string ConditionAided1() {
                string s = _rm.GetString("ConditionAided1");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: ConditionAided1");
                }
                return s;
            }
            
            /// <summary>
            /// Label of the Aided2 condition option.
            /// </summary>
            public static string ConditionAided2() {
                string s = _rm.GetString("ConditionAided2");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: ConditionAided2");
                }
                return s;
            }
            
            /// <summary>
            /// Label of the Unaided condition, which is last in the list.
            /// </summary>
            public static string ConditionUnaided() {
                string s = _rm.GetString("ConditionUnaided");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: ConditionUnaided");
                }
                return s;
            }
            
            /// <summary>
            /// Label of the All transducer, the editor default.
            /// </summary>
            public static string TransducerAll() {
                string s = _rm.GetString("TransducerAll");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: TransducerAll");
                }
                return s;
            }
            
            /// <summary>
            /// Label of the AC transducer option.
            /// </summary>
            public static string TransducerAC() {
                string s = _rm.GetString("TransducerAC");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: TransducerAC");
                }
                return s;
            }
            
            /// <summary>
            /// Label of the BC transducer option.
            /// </summary>
            public static string TransducerBC() {
                string s = _rm.GetString("TransducerBC");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: TransducerBC");
                }
                return s;
            }
            
            /// <summary>
            /// Label of the SF transducer option.
            /// </summary>
            public static string TransducerSF() {
                string s = _rm.GetString("TransducerSF");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: TransducerSF");
                }
                return s;
            }
            
            /// <summary>
            /// Passed to the base constructor as the show-only display name.
            /// </summary>
            public static string ShowOnlyDisplayName() {
                string s = _rm.GetString("ShowOnlyDisplayName");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: ShowOnlyDisplayName");
                }
                return s;
            }
            
            /// <summary>
            /// Passed to the base constructor as the show-only description.
            /// </summary>
            public static string ShowOnlyDescription() {
                string s = _rm.GetString("ShowOnlyDescription");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: ShowOnlyDescription");
                }
                return s;
            }
            
            /// <summary>
            /// Title of the masking-table placement editor.
            /// </summary>
            public static string MaskingTablePlacement_Name() {
                string s = _rm.GetString("MaskingTablePlacement_Name");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: MaskingTablePlacement_Name");
                }
                return s;
            }
            
            /// <summary>
            /// Description of the masking-table placement editor.
            /// </summary>
            public static string MaskingTablePlacement_Description() {
                string s = _rm.GetString("MaskingTablePlacement_Description");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: MaskingTablePlacement_Description");
                }
                return s;
            }
            
            /// <summary>
            /// Label of the MaskingSide placement option.
            /// </summary>
            public static string MaskingEar_DisplayName() {
                string s = _rm.GetString("MaskingEar_DisplayName");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: MaskingEar_DisplayName");
                }
                return s;
            }
            
            /// <summary>
            /// Read twice per registration, once for the default VO and once for the TestSide
            /// option, so both carry the same label.
            /// </summary>
            public static string TestEar_DisplayName() {
                string s = _rm.GetString("TestEar_DisplayName");
                if (s == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: TestEar_DisplayName");
                }
                return s;
            }
            /// <summary>
            /// The base name is this class's full name and the resources are looked up in its
            /// assembly. A static initializer creates the manager before any Lang method first uses
            /// it, and all those methods share this one instance.
            /// </summary>
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.ToneAudiogramGraph.ToneAudiogramGraphDefinitionProvider", typeof(ToneAudiogramGraphDefinitionProvider).Assembly);
        }
    }
}
