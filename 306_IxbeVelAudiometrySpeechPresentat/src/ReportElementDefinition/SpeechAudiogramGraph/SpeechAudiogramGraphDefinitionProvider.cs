/*
 * Describes a speech graph element to a report builder. It supplies the element's default settings
 * and a second vertical preset definition. It registers the element's settings editors in a fixed
 * display order and creates element view models from an injected factory. Every setting is keyed
 * by a name from `ReportElementSettings`, and the defaults written here line up with the defaults
 * given to the editors. The injected normative data provider is queried afresh each time editors
 * are registered or default settings are built. Its first option's name becomes the default for
 * both norm data curves. All user-visible text comes from the nested `Lang` class, which throws
 * when a resource key is missing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.NormativeData;
using IxbeVel.Audiometry.SpeechPresentation.Interface;
using IxbeVel.Audiometry.SpeechPresentation.ViewModel;
using IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechAudiogramGraph;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.SpeechPresentation.ReportElementDefinition.SpeechAudiogramGraph
{
    // Each attribute pairs a resource key with its default text. The accessor methods in `Lang`
    // read these same keys, so renaming a key on one side only makes the matching accessor throw
    // at runtime.
    [GenerateLangText("AudiogramGraphTag_Audiometry", "Audiometry Speech")]
    [GenerateLangText("Display_Name", "Speech Graph")]
    [GenerateLangText("YAxisCaptionSetting_DisplayName", "Y-Axis")]
    [GenerateLangText("DefaultYAxisCaption", "")]
    [GenerateLangText("XAxisCaptionSetting_DisplayName", "X-Axis")]
    [GenerateLangText("DefaultXAxisCaption", "")]
    [GenerateLangText("SymbolSizeSettingDisplayName", "Symbols")]
    [GenerateLangText("SymbolSizeSettingDescription", "Defines the size of the symbols displayed in the graph (0-100).")]

    [GenerateLangText("TestNameFontSizeSettingDisplayName", "Test name")]
    [GenerateLangText("TestNameFontSizeSettingDescription", "Defines the size of the Test name displayed in the graph")]

    [GenerateLangText("NormDataCurve1_DisplayName", "Norm Data Curve 1")]
    [GenerateLangText("NormDataCurve1_Description", "Defines Norm Data Curve 1")]
    [GenerateLangText("NormDataCurve2_DisplayName", "Norm Data Curve 2")]
    [GenerateLangText("NormDataCurve2_Description", "Defines Norm Data Curve 2")]
    [GenerateLangText("ShowNormAxis_DisplayName", "Show Normalized Graph Axis")]
    [GenerateLangText("ShowNormAxis_Description", "Show normalized graph axis on graph")]

    [GenerateLangText("Left", "Left")]
    [GenerateLangText("Right", "Right")]
    [GenerateLangText("Binaural", "Binaural")]
    [GenerateLangText("Combined", "Combined")]
    [GenerateLangText("ViewModeDisplayName", "Ear")]
    [GenerateLangText("ViewModeDescription", "Choose from which ear the graph should show data for.")]
    [GenerateLangText("OrientationDisplayName", "Orientation")]
    [GenerateLangText("OrientationDescription", "Sets Graph Orientation")]
    [GenerateLangText("Vertical", "Vertical")]
    [GenerateLangText("Horizontal", "Horizontal")]

    [GenerateLangText("DefineSize", "Define Size")]
    [GenerateLangText("DefineSizeDescription", "Define the size of letters displayed in speech graph.")]

    [GenerateLangText("AxisCaption", "Axis Caption")]
    [GenerateLangText("AxisCaptionDescription", "The caption to show next to X-axis & Y-axis.(Leaving it empty will remove the caption)")]

    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class SpeechAudiogramGraphDefinitionProvider : ElementDefinitionProviderBase
    {
        // Gives typed access to this provider's localized strings. Every accessor looks its key up
        // in the shared resource manager and throws `InvalidOperationException` instead of
        // returning null. Several accessors run during construction and property reads, so a
        // missing key surfaces immediately as an exception.
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string AudiogramGraphTag_Audiometry()
            {
                // `ResourceManager.GetString(string)` resolves against the current UI culture and
                // falls back through parent cultures to the neutral resources.
                var translation = _rm.GetString("AudiogramGraphTag_Audiometry");
                // A null result means the key exists in no culture. Failing loudly here keeps a
                // null string from reaching display names and editor captions.
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: AudiogramGraphTag_Audiometry");
                else
                    return translation;
            }

            public static string Display_Name()
            {
                var translation = _rm.GetString("Display_Name");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: Display_Name");
                else
                    return translation;
            }

            public static string YAxisCaptionSetting_DisplayName()
            {
                var translation = _rm.GetString("YAxisCaptionSetting_DisplayName");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: YAxisCaptionSetting_DisplayName");
                else
                    return translation;
            }

            public static string DefaultYAxisCaption()
            {
                var translation = _rm.GetString("DefaultYAxisCaption");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: DefaultYAxisCaption");
                else
                    return translation;
            }

            public static string XAxisCaptionSetting_DisplayName()
            {
                var translation = _rm.GetString("XAxisCaptionSetting_DisplayName");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: XAxisCaptionSetting_DisplayName");
                else
                    return translation;
            }

            public static string DefaultXAxisCaption()
            {
                var translation = _rm.GetString("DefaultXAxisCaption");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: DefaultXAxisCaption");
                else
                    return translation;
            }

            public static string SymbolSizeSettingDisplayName()
            {
                var translation = _rm.GetString("SymbolSizeSettingDisplayName");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: SymbolSizeSettingDisplayName");
                else
                    return translation;
            }

            public static string SymbolSizeSettingDescription()
            {
                var translation = _rm.GetString("SymbolSizeSettingDescription");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: SymbolSizeSettingDescription");
                else
                    return translation;
            }

            public static string TestNameFontSizeSettingDisplayName()
            {
                var translation = _rm.GetString("TestNameFontSizeSettingDisplayName");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: TestNameFontSizeSettingDisplayName");
                else
                    return translation;
            }

            public static string TestNameFontSizeSettingDescription()
            {
                var translation = _rm.GetString("TestNameFontSizeSettingDescription");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: TestNameFontSizeSettingDescription");
                else
                    return translation;
            }

            public static string NormDataCurve1_DisplayName()
            {
                var translation = _rm.GetString("NormDataCurve1_DisplayName");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: NormDataCurve1_DisplayName");
                else
                    return translation;
            }

            public static string NormDataCurve1_Description()
            {
                var translation = _rm.GetString("NormDataCurve1_Description");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: NormDataCurve1_Description");
                else
                    return translation;
            }

            public static string NormDataCurve2_DisplayName()
            {
                var translation = _rm.GetString("NormDataCurve2_DisplayName");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: NormDataCurve2_DisplayName");
                else
                    return translation;
            }

            public static string NormDataCurve2_Description()
            {
                var translation = _rm.GetString("NormDataCurve2_Description");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: NormDataCurve2_Description");
                else
                    return translation;
            }

            public static string ShowNormAxis_DisplayName()
            {
                var translation = _rm.GetString("ShowNormAxis_DisplayName");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: ShowNormAxis_DisplayName");
                else
                    return translation;
            }

            public static string ShowNormAxis_Description()
            {
                var translation = _rm.GetString("ShowNormAxis_Description");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: ShowNormAxis_Description");
                else
                    return translation;
            }

            public static string Left()
            {
                var translation = _rm.GetString("Left");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: Left");
                else
                    return translation;
            }

            public static string Right()
            {
                var translation = _rm.GetString("Right");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: Right");
                else
                    return translation;
            }

            public static string Binaural()
            {
                var translation = _rm.GetString("Binaural");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: Binaural");
                else
                    return translation;
            }

            public static string Combined()
            {
                var translation = _rm.GetString("Combined");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: Combined");
                else
                    return translation;
            }

            public static string ViewModeDisplayName()
            {
                var translation = _rm.GetString("ViewModeDisplayName");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: ViewModeDisplayName");
                else
                    return translation;
            }

            public static string ViewModeDescription()
            {
                var translation = _rm.GetString("ViewModeDescription");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: ViewModeDescription");
                else
                    return translation;
            }

            public static string OrientationDisplayName()
            {
                var translation = _rm.GetString("OrientationDisplayName");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: OrientationDisplayName");
                else
                    return translation;
            }

            public static string OrientationDescription()
            {
                var translation = _rm.GetString("OrientationDescription");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: OrientationDescription");
                else
                    return translation;
            }

            public static string Vertical()
            {
                var translation = _rm.GetString("Vertical");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: Vertical");
                else
                    return translation;
            }

            public static string Horizontal()
            {
                var translation = _rm.GetString("Horizontal");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: Horizontal");
                else
                    return translation;
            }

            public static string DefineSize()
            {
                var translation = _rm.GetString("DefineSize");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: DefineSize");
                else
                    return translation;
            }

            public static string DefineSizeDescription()
            {
                var translation = _rm.GetString("DefineSizeDescription");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: DefineSizeDescription");
                else
                    return translation;
            }

            public static string AxisCaption()
            {
                var translation = _rm.GetString("AxisCaption");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: AxisCaption");
                else
                    return translation;
            }

            public static string AxisCaptionDescription()
            {
                var translation = _rm.GetString("AxisCaptionDescription");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: AxisCaptionDescription");
                else
                    return translation;
            }

            public static string ShowOnlyDisplayName()
            {
                var translation = _rm.GetString("ShowOnlyDisplayName");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: ShowOnlyDisplayName");
                else
                    return translation;
            }

            public static string ShowOnlyDescription()
            {
                var translation = _rm.GetString("ShowOnlyDescription");
                if (translation == null)
                    throw new InvalidOperationException("Could not find string resource with key: ShowOnlyDescription");
                else
                    return translation;
            }

            /// <summary>
            /// The manager is created once and shared by every accessor. Its base name is the
            /// provider's full type name, looked up in the provider's own assembly. If the embedded
            /// resource does not carry exactly this name, every lookup above fails instead of
            /// falling back to the attribute texts.
            /// </summary>
            private static global::System.Resources.ResourceManager _rm = new global::System.Resources.ResourceManager("IxbeVel.Audiometry.SpeechPresentation.ReportElementDefinition.SpeechAudiogramGraph.SpeechAudiogramGraphDefinitionProvider", typeof(SpeechAudiogramGraphDefinitionProvider).Assembly);
        }

        // Returned as `ElementType` and stamped into every settings object and definition built by
        // this class.
        private const string ELEMENT_TYPE = "IxbeVel.Audiometry.Speech.Presentation.ReportElementDefinition.SpeechAudiogramGraph";
        // Returned as `ElementVersion` and passed together with `ElementType` into each
        // `ReportElementSettingsVO` created here.
        private const int SETTING_VERSION = 1;
        // The values are passed as the order index when each editor is registered, so display
        // order follows these numbers, not the order of registration calls. `NormDataCurve1` and
        // `NormDataCurve2` implicitly take 1 and 2, so with the explicit 3, 4 and 5 the sequence
        // runs 0 to 5 without gaps.
        private enum SettingsOrder
        {
            Ear = 0,
            NormDataCurve1,
            NormDataCurve2,
            ShowNormalizedGraphAxis = 3,
            SizeFormatting = 4,
            AxisCaption = 5
        }

        // Used twice: once for the ear selector and, when normative data exists, once per norm
        // data curve.
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingDefinitionFactory;
        // The same factory instance is also handed to the base class in the constructor.
        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorFactory;
        private readonly IObjectFactory<ISpeechAudiogramGraphViewModel> _speechAudiogramGraphVmFactory;
        private readonly IObjectFactory<IDoubleSettingEditorDefinition> _doubleEditorDefinitionFactory;
        private readonly IObjectFactory<ITranslatableSettingEditorDefinition> _translatableEditorDefinitionFactory;
        // The provider is not cached here. Each call to `RegisterSettingsEditors` makes one query,
        // and each default settings build makes two through `GetDefaultNormativeData`.
        private readonly ISpeechNormativeDataProvider _normativeDataProvider;

        // The text is read from resources on every access. The vertical preset definition also
        // uses it as its only tag.
        public override string Tag
        {
            get { return Lang.AudiogramGraphTag_Audiometry(); }
        }
        public override string ElementType
        {
            get { return ELEMENT_TYPE; }
        }
        public override int ElementVersion
        {
            get { return SETTING_VERSION; }
        }

        // The base class receives the localized display name, the bool editor factory and the
        // show-only texts. A missing resource for any of these makes construction throw.
        public SpeechAudiogramGraphDefinitionProvider(IObjectFactory<ISpeechAudiogramGraphViewModel> speechAudiogramGraphVmfactory,
            IObjectFactory<IDoubleSettingEditorDefinition> doubleSettingFactory,
            IObjectFactory<ITranslatableSettingEditorDefinition> translatableSettingFactory,
            ISpeechNormativeDataProvider normativeDataProvider,
            IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingDefinitionFactory,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorFactory)
            : base(Lang.Display_Name(), boolSettingEditorFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            _doubleEditorDefinitionFactory = doubleSettingFactory;
            _translatableEditorDefinitionFactory = translatableSettingFactory;
            _speechAudiogramGraphVmFactory = speechAudiogramGraphVmfactory;
            _normativeDataProvider = normativeDataProvider;
            _enumSettingDefinitionFactory = enumSettingDefinitionFactory;
            _boolSettingEditorFactory = boolSettingEditorFactory;
        }

        // Each call returns a newly built settings object, so callers can change it without
        // affecting later calls.
        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        // A new view model comes from the factory on each call. No settings are applied to it
        // here.
        public override IReportElement CreateElement()
        {
            return _speechAudiogramGraphVmFactory.CreateInstance();
        }

        // Base editors are registered first, then the ear, size, caption and normalized-axis
        // editors. The two norm data editors follow only when the provider returns a collection.
        // Where each one appears is set by its `SettingsOrder` value.
        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
            var viewModeDefinition = _enumSettingDefinitionFactory.CreateInstance();
            // The key is a string literal, while the settings builders use
            // `ReportElementSettings.SpeechGraphViewMode.ToString()`; keep the two identical so
            // the editor edits the stored value. The default is Combined, and the list of valid
            // values starts with an equal entry.
            viewModeDefinition.Initialize("SpeechGraphViewMode", Lang.ViewModeDisplayName(), Lang.ViewModeDescription(), GetDefaultToneGraphViewModeValue(), GetValidToneGraphViewModeValues().ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(viewModeDefinition, (int)SettingsOrder.Ear);

            var speechGraphValues = new List<EnumSettingValueVO>();
            speechGraphValues.Add(new EnumSettingValueVO(SpeechOrientation.Horizontal.ToString(), SpeechOrientation.Horizontal.ToString()));
            speechGraphValues.Add(new EnumSettingValueVO(SpeechOrientation.Vertical.ToString(), SpeechOrientation.Vertical.ToString()));


            // The numbers 10, 0 and 100 match the default of 10 written by both settings builders
            // and the 0–100 range stated in the symbol size description.
            var speechGraphSymbolSetting = new SettingEditorItem<double>(ReportElementSettings.SpeechGraphSymbolsSize.ToString(),
                                                                         Lang.SymbolSizeSettingDisplayName(), 10, false, 0, 100);

            // The default of 8 matches the `SpeechGraphTestNameSize` value written by both
            // settings builders. The 3 and 50 follow the same argument positions as the symbol
            // item's range.
            SettingEditorItem<double> speechGraphTestNameSetting = new SettingEditorItem<double>(ReportElementSettings.SpeechGraphTestNameSize.ToString(), Lang.TestNameFontSizeSettingDisplayName(), 8, false, 3, 50);

            var sizeSetting = _doubleEditorDefinitionFactory.CreateInstance();
            // One editor groups both numeric items under a single "Define Size" heading.
            sizeSetting.Initialize(Lang.DefineSize(), Lang.DefineSizeDescription(), speechGraphSymbolSetting, speechGraphTestNameSetting);
            editorDefinitionRegistrator.RegisterSettingsEditor(sizeSetting, (int)SettingsOrder.SizeFormatting);

            var yAxisCaptionSetting = new SettingEditorItem<string>(ReportElementSettings.SpeechGraphYAxisCaption.ToString(), Lang.YAxisCaptionSetting_DisplayName(),
                                                                    Lang.DefaultYAxisCaption());
            var xAxisCaptionSetting = new SettingEditorItem<string>(ReportElementSettings.SpeechGraphXAxisCaption.ToString(), Lang.XAxisCaptionSetting_DisplayName(),
                                                                    Lang.DefaultXAxisCaption());

            var speechGraphAxisCaption = _translatableEditorDefinitionFactory.CreateInstance();
            // The X caption item is passed before the Y caption item. Both default to the
            // localized default captions that the settings builders also write.
            speechGraphAxisCaption.Initialize(Lang.AxisCaption(), Lang.AxisCaptionDescription(), xAxisCaptionSetting, yAxisCaptionSetting);
            editorDefinitionRegistrator.RegisterSettingsEditor(speechGraphAxisCaption, (int)SettingsOrder.AxisCaption);

            // The item has an empty display name, because the bool editor created next supplies
            // the visible text. Its default of false matches `ShowNormGraphAxis` in both settings
            // builders.
            var showNormAxis = new SettingEditorItem<bool>(ReportElementSettings.ShowNormGraphAxis.ToString(), string.Empty, false, true);
            var showNormAxisEditor = _boolSettingEditorFactory.CreateInstance();
            showNormAxisEditor.Initialize(Lang.ShowNormAxis_DisplayName(), Lang.ShowNormAxis_Description(), showNormAxis);
            editorDefinitionRegistrator.RegisterSettingsEditor(showNormAxisEditor, (int)SettingsOrder.ShowNormalizedGraphAxis);

            // A null result skips both norm data editors. A non-null but empty collection still
            // registers them, with a null default from `FirstOrDefault` and no selectable values.
            var normativeDataCollection = _normativeDataProvider.GetNormDataOptions();
            if (normativeDataCollection != null)
            {
                var normativeDataValues = new List<EnumSettingValueVO>();
                // Each option's `Name` serves as both the stored value and the display text. The
                // option object itself is attached to the value.
                normativeDataValues.AddRange(normativeDataCollection.Select(t => new EnumSettingValueVO(t.Name, t.Name, t)));
                var normativeDataSetting1 = _enumSettingDefinitionFactory.CreateInstance();
                // The default is the first option. This agrees with `GetDefaultNormativeData`,
                // which writes `First().Name` into the settings for both curves. For example,
                // options named A and B give A as the default here and in the stored settings.
                normativeDataSetting1.Initialize(ReportElementSettings.SpeechGraphNormData1.ToString(), Lang.NormDataCurve1_DisplayName(), Lang.NormDataCurve1_Description(), normativeDataValues.FirstOrDefault(), true, normativeDataValues.ToArray());
                editorDefinitionRegistrator.RegisterSettingsEditor(normativeDataSetting1, (int)SettingsOrder.NormDataCurve1);

                // A second, independent list is built from the same collection, so the two curve
                // editors do not share value objects.
                var normativeDataValues2 = new List<EnumSettingValueVO>();
                normativeDataValues2.AddRange(normativeDataCollection.Select(t => new EnumSettingValueVO(t.Name, t.Name, t)));
                var normativeDataSetting2 = _enumSettingDefinitionFactory.CreateInstance();
                normativeDataSetting2.Initialize(ReportElementSettings.SpeechGraphNormData2.ToString(), Lang.NormDataCurve2_DisplayName(), Lang.NormDataCurve2_Description(), normativeDataValues2.FirstOrDefault(), true, normativeDataValues2.ToArray());
                editorDefinitionRegistrator.RegisterSettingsEditor(normativeDataSetting2, (int)SettingsOrder.NormDataCurve2);
            }
        }

        // The base definitions are copied into a list so that the vertical preset can be appended.
        // Its name is a fixed English literal, while its tag is the localized `Tag`.
        public override IEnumerable<IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition> GetDefinitions()
        {
            var definitions = base.GetDefinitions().ToList();

            var verticalGraphDefinition = new IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition("Speech Graph Vertical", ElementType, GetVerticalSpeechGraphSettings(), new List<string>() { Tag });
            definitions.Add(verticalGraphDefinition);
            return definitions;

        }

        // Matches `GetDefaultSettings` entry for entry, plus `SpeechGraphOrientation` set to true.
        // A setting added to one builder must also be added to the other for the two presets to
        // stay alike.
        private ReportElementSettingsVO GetVerticalSpeechGraphSettings()
        {
            return new ReportElementSettingsVO(ElementType, ElementVersion)
            .SetBooleanSetting(ReportElementSettings.SpeechGraphOrientation.ToString(), true)
            .SetDoubleSetting(ReportElementSettings.SpeechGraphSymbolsSize.ToString(), 10)
            .SetStringSetting(ReportElementSettings.SpeechGraphViewMode.ToString(), SpeechGraphViewMode.Combined.ToString())
            .SetTranslatableSetting(ReportElementSettings.SpeechGraphYAxisCaption.ToString(), Lang.DefaultYAxisCaption())
            .SetTranslatableSetting(ReportElementSettings.SpeechGraphXAxisCaption.ToString(), Lang.DefaultXAxisCaption())
            .SetBooleanSetting(ReportElementSettings.ShowNormGraphAxis.ToString(), false)
            .SetStringSetting(ReportElementSettings.SpeechGraphNormData1.ToString(), GetDefaultNormativeData())
            .SetStringSetting(ReportElementSettings.SpeechGraphNormData2.ToString(), GetDefaultNormativeData())
            .SetDoubleSetting(ReportElementSettings.SpeechGraphTestNameSize.ToString(), 8);
        }

        // Accepts every definition unconditionally. Neither argument is read.
        public override bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }

        // A fixed key string returned as the `SettingKey` override.
        public override string SettingKey
        {
            get
            {
                return "ShowIfContentKey";
            }
        }

        // Writes no orientation entry; only the vertical preset sets `SpeechGraphOrientation`.
        // Symbol size 10 and test name size 8 match the editor defaults registered above.
        private ReportElementSettingsVO GetDefaultSettings()
        {
            return new ReportElementSettingsVO(ElementType, ElementVersion)
            .SetDoubleSetting(ReportElementSettings.SpeechGraphSymbolsSize.ToString(), 10)
            .SetStringSetting(ReportElementSettings.SpeechGraphViewMode.ToString(), SpeechGraphViewMode.Combined.ToString())
            .SetTranslatableSetting(ReportElementSettings.SpeechGraphYAxisCaption.ToString(), Lang.DefaultYAxisCaption())
            .SetTranslatableSetting(ReportElementSettings.SpeechGraphXAxisCaption.ToString(), Lang.DefaultXAxisCaption())
            .SetBooleanSetting(ReportElementSettings.ShowNormGraphAxis.ToString(), false)
            .SetStringSetting(ReportElementSettings.SpeechGraphNormData1.ToString(), GetDefaultNormativeData())
            .SetStringSetting(ReportElementSettings.SpeechGraphNormData2.ToString(), GetDefaultNormativeData())
            .SetDoubleSetting(ReportElementSettings.SpeechGraphTestNameSize.ToString(), 8);
        }

        // Lists the ear choices with Combined first, then Left, Right and Binaural. Each stored
        // value is the `SpeechGraphViewMode` member name, and each display text is the localized
        // label.
        private List<EnumSettingValueVO> GetValidToneGraphViewModeValues()
        {
            return new List<EnumSettingValueVO>
            {
                GetDefaultToneGraphViewModeValue(),
                new EnumSettingValueVO(SpeechGraphViewMode.Left.ToString(), Lang.Left()),
                new EnumSettingValueVO(SpeechGraphViewMode.Right.ToString(), Lang.Right()),
                new EnumSettingValueVO(SpeechGraphViewMode.Binaural.ToString(), Lang.Binaural())
            };
        }

        // Returns a new value object on each call, built from the Combined member name and its
        // localized label. The same pair serves as the editor default and as the first valid
        // value.
        private static EnumSettingValueVO GetDefaultToneGraphViewModeValue()
        {
            return new EnumSettingValueVO(SpeechGraphViewMode.Combined.ToString(), Lang.Combined());
        }

        // Returns the first option's name, or an empty string when the provider returns null or no
        // options. Each settings builder calls it twice, so the provider is queried twice per
        // build. Both curves therefore get the same default: options named A and B give A for
        // curve 1 and for curve 2.
        private string GetDefaultNormativeData()
        {
            var normativeDataOptions = _normativeDataProvider.GetNormDataOptions();
            if (normativeDataOptions != null && normativeDataOptions.Any())
            {
                return normativeDataOptions.First().Name;
            }
            return string.Empty;
        }
    }
}
