/*
 * Describes the free-style legend report element to the report builder. It creates the legend view
 * model as the element, supplies the element's default settings, and registers the editors a user
 * can change those settings with. RegisterSettingsEditors calls the base registration first. It
 * then adds editors for curve colors, row visibility, F2B, fitting mode, ear state, frequency
 * weighting and header text, each with a rank from the nested SettingsOrder enum.
 * GetDefaultSettings and the editor registrations repeat the same setting keys and default values,
 * so a key or default changed in one place has to be changed in the other. All user-facing text
 * comes from the nested Lang class, which reads localized strings by key and throws when one
 * cannot be found.
 */
namespace IxbeVel.Pmm.FreeStylePresentation.ReportElementDefinition.FreeStyleLegend
{
    using Jalvetro.Framework.DI.Interface;
    using Jalvetro.Framework.DI.Interface.Register;
    using Jalvetro.Tools.CustomTool.Interface;
    using IxbeVel.Pmm.FreeStyleConfigurationModel.Interface;
    using IxbeVel.Pmm.FreeStylePresentation.ViewModel.FreeStyleLegend;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;


    // Each GenerateLangText attribute pairs one of the resource keys that Lang reads with English
    // text. The class is registered under both the definition-provider and the settings-provider
    // interfaces.
    [GenerateLangText("FreeStyleLegend", "Free Style Legend")]
    [GenerateLangText("RowVisibility_DisplayName", "FreeStyleLegend Row visibility")]
    [GenerateLangText("RowVisibility_Description", "Defines the visibility of Row")]
    [GenerateLangText("RowColor_DisplayName", "Curve Colors")]
    [GenerateLangText("RowColor_Description", "Change the color that is used for curves.")]
    [GenerateLangText("Row1_DisplayName", "Row 1")]
    [GenerateLangText("Row2_DisplayName", "Row 2")]
    [GenerateLangText("Row3_DisplayName", "Row 3")]
    [GenerateLangText("Row4_DisplayName", "Row 4")]
    [GenerateLangText("Row5_DisplayName", "Row 5")]
    [GenerateLangText("Row6_DisplayName", "Row 6")]
    [GenerateLangText("F2BDisplayName", "F2B Setting")]
    [GenerateLangText("F2BDescription", "Feature to Benefit Setting")]
    [GenerateLangText("HeaderTextDisplayName", "Header Text")]
    [GenerateLangText("DefaultHeaderText", "Legend")]
    [GenerateLangText("HeaderTextDescription", "Change Header Text")]
    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    [GenerateLangText("FrequencyWeightingDisplayName", "Frequency weighting")]
    [GenerateLangText("FrequencyWeightingDescription", "Set the type of frequency weighting used in response view mode. All curves and shapes are adjusted according to the selected weighting.")]
    [GenerateLangText("FrequencyWeighting_None", "None")]
    [GenerateLangText("FrequencyWeighting_AWeighting", "A Weighting")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class FreeStyleLegendDefinitionProvider : FreeStyleDefinitionProviderBase
    {
        // Version reported through ElementVersion and passed, together with the element type, into
        // the settings object built by GetDefaultSettings.
        private const int ELEMENT_VERSION = 1;
        // Fixed identifier returned by ElementType and passed into the default settings object. It
        // is a literal, independent of this class's namespace, so moving or renaming the class
        // leaves it unchanged.
        private const string ELEMENT_TYPE = "IxbeVel.Pmm.RearPresentation.ReportElementDefinition.FreeStyle.FreeStyleLegend";
        
        // Produces the legend view model that CreateElement hands out as the report element.
        private readonly IObjectFactory<IFreeStyleLegendViewModel> _factory;
        // Also passed to the base constructor; used here for the F2B and row-visibility editor
        // definitions.
        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingFactory;
        // Used only for the curve-color editor.
        private readonly IObjectFactory<IColorSettingsEditorDefinition> _colorSettingEditorDefinitionFactory;
        // Also passed to the base constructor; used here for the frequency-weighting editor.
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingFactory;



        // The string-setting factory goes only to the base constructor and is not kept in a field.
        // The base also receives the element title and the show-only-if-content label and
        // description. These are looked up through Lang during construction, so an absent resource
        // makes construction throw.
        public FreeStyleLegendDefinitionProvider(
            IObjectFactory<IFreeStyleLegendViewModel> factory,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingFactory,
            IObjectFactory<ITranslatableSettingEditorDefinition> stringSettingFactory,
            IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingFactory,
            IObjectFactory<IColorSettingsEditorDefinition> colorSettingEditorDefinitionFactory) :
            base(Lang.FreeStyleLegend(), boolSettingFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription(), enumSettingFactory, stringSettingFactory)
        {
            _factory = factory;
            _boolSettingFactory = boolSettingFactory;
            _enumSettingFactory = enumSettingFactory;
            _colorSettingEditorDefinitionFactory = colorSettingEditorDefinitionFactory;
        }


        // Asks the view-model factory for an instance on each call and returns it as the
        // IReportElement.
        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        public override string ElementType => ELEMENT_TYPE;
        public override int ElementVersion => ELEMENT_VERSION;

        // Returns the default settings object built by GetDefaultSettings.
        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        // Overrides the base SettingKey member with the show-if-content key.
        public override string SettingKey => "ShowIfContentKey";

        // Each editor is registered with its own rank from SettingsOrder rather than a rank that
        // follows call order. For example, frequency weighting is registered after ear state yet
        // carries rank 2, while ear state carries 0.
        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Base editors are registered before any of this class's own editors.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
            RegisterCurveColorSettingsEditor(editorDefinitionRegistrator);
            RegisterCurveVisibilitySettingsEditor(editorDefinitionRegistrator);
            RegisterF2BSettingEditor(editorDefinitionRegistrator);
            // Fitting-mode and ear-state editors come from inherited helpers; this class only
            // supplies their ranks, 1 and 0.
            RegisterFittingModeSettingEditor(editorDefinitionRegistrator, (int) SettingsOrder.FittingMode);
            RegisterEarStateSettingEditor(editorDefinitionRegistrator, (int) SettingsOrder.Ear);
            RegisterFrequencyWeightingSettingEditor(editorDefinitionRegistrator);

            // The header-text editor receives the localized default header text, the same value
            // GetDefaultSettings stores under the HeaderText key.
            RegisterHeaderTextSettingEditor(editorDefinitionRegistrator, Lang.HeaderTextDisplayName(),Lang.DefaultHeaderText(),Lang.HeaderTextDescription(), (int) SettingsOrder.HeaderText);
        }

        // Builds a string-as-enum editor for the FrequencyWeighting key, whose choices come from
        // GetValidFrequencyWeighting.
        private void RegisterFrequencyWeightingSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            var values = GetValidFrequencyWeighting();
            var frequencyWeightingSetting = _enumSettingFactory.CreateInstance();
            // values[0] is passed as the default, so the first entry of GetValidFrequencyWeighting
            // (None) becomes the editor default, matching what GetDefaultSettings stores.
            // Reordering that list would change the editor default but not the stored default.
            frequencyWeightingSetting.Initialize(
                "FrequencyWeighting",
                Lang.FrequencyWeightingDisplayName(),
                Lang.FrequencyWeightingDescription(),
                values[0],
                true,
                values);
            editorDefinitionRegistrator.RegisterSettingsEditor(frequencyWeightingSetting, (int) SettingsOrder.FrequencyWeighting);
        }

        // A single-item bool editor whose item key, F2BSettingKey, must match the key
        // GetDefaultSettings fills with true.
        private void RegisterF2BSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The third argument, true, equals the value GetDefaultSettings stores for this key.
            // The F2B display name doubles as the item label.
            var f2bSetting = new SettingEditorItem<bool>("F2BSettingKey", Lang.F2BDisplayName(), true, false);
            var definition = _boolSettingFactory.CreateInstance();
            definition.Initialize(Lang.F2BDisplayName(), Lang.F2BDescription(), new[] { f2bSetting });
            editorDefinitionRegistrator.RegisterSettingsEditor(definition, (int) SettingsOrder.F2BSetting);
        }

        // Groups six bool items, one per legend row, under one editor, keyed
        // FreeStyleCurve1Visibility to FreeStyleCurve6Visibility.
        private void RegisterCurveVisibilitySettingsEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            var definition = _boolSettingFactory.CreateInstance();

            // Each item defaults to true, matching GetDefaultSettings, so all six rows start
            // visible. Item labels use the Row names while the keys use Curve.
            definition.Initialize(Lang.RowVisibility_DisplayName(),
                Lang.RowVisibility_Description(), new SettingEditorItem<bool>[]
                {
                    new SettingEditorItem<bool>("FreeStyleCurve1Visibility", Lang.Row1_DisplayName(), true, true),
                    new SettingEditorItem<bool>("FreeStyleCurve2Visibility", Lang.Row2_DisplayName(), true, true),
                    new SettingEditorItem<bool>("FreeStyleCurve3Visibility", Lang.Row3_DisplayName(), true, true),
                    new SettingEditorItem<bool>("FreeStyleCurve4Visibility", Lang.Row4_DisplayName(), true, true),
                    new SettingEditorItem<bool>("FreeStyleCurve5Visibility", Lang.Row5_DisplayName(), true, true),
                    new SettingEditorItem<bool>("FreeStyleCurve6Visibility", Lang.Row6_DisplayName(), true, true),
                });

            editorDefinitionRegistrator.RegisterSettingsEditor(definition, (int) SettingsOrder.FreeStyleLegendRowVisibility);
        }

        // Groups six color items keyed FreeStyleCurve1Color to FreeStyleCurve6Color, labelled with
        // the same row names as the visibility editor.
        private void RegisterCurveColorSettingsEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            var definition = _colorSettingEditorDefinitionFactory.CreateInstance();
            // The hex defaults here are repeated in GetDefaultSettings in the same key order, so
            // changing one row's color means editing both lists.
            definition.Initialize(Lang.RowColor_DisplayName(),
                Lang.RowColor_Description(), new SettingEditorItem<string>[]
                {
                    new SettingEditorItem<string>("FreeStyleCurve1Color", Lang.Row1_DisplayName(), "#9400D3", true),
                    new SettingEditorItem<string>("FreeStyleCurve2Color", Lang.Row2_DisplayName(), "#FF8C00",true),
                    new SettingEditorItem<string>("FreeStyleCurve3Color", Lang.Row3_DisplayName(), "#87CEFA", true),
                    new SettingEditorItem<string>("FreeStyleCurve4Color", Lang.Row4_DisplayName(), "#008000", true),
                    new SettingEditorItem<string>("FreeStyleCurve5Color", Lang.Row5_DisplayName(), "#FF69B4", true),
                    new SettingEditorItem<string>("FreeStyleCurve6Color", Lang.Row6_DisplayName(), "#FFFF00", true),
                });

            editorDefinitionRegistrator.RegisterSettingsEditor(definition, (int) SettingsOrder.CurveColors);
        }

        // Builds the complete default settings set in one fluent chain, each Set call adding one
        // key before the next call is chained on.
        private ReportElementSettingsVO GetDefaultSettings()
        {
            // Enum-backed values are stored as enum names through ToString. For example,
            // FrequencyWeighting.None becomes "None", the same string GetValidFrequencyWeighting
            // uses as that choice's value. Ear state defaults to Right and fitting mode to
            // FreeFitting.
            return new ReportElementSettingsVO(ElementType, ElementVersion)
                .SetBooleanSetting("F2BSettingKey", true)
                .SetStringSetting("FrequencyWeighting", FrequencyWeighting.None.ToString())
                .SetTranslatableSetting("HeaderText", Lang.DefaultHeaderText())
                .SetStringSetting("EarState", IxbeVel.Pmm.Interface.Ear.Right.ToString())
                .SetStringSetting("FittingMode", IxbeVel.Pmm.Interface.FittingMode.FreeFitting.ToString())
                .SetColorSetting("FreeStyleCurve1Color", "#9400D3")
                .SetColorSetting("FreeStyleCurve2Color", "#FF8C00")
                .SetColorSetting("FreeStyleCurve3Color", "#87CEFA")
                .SetColorSetting("FreeStyleCurve4Color", "#008000")
                .SetColorSetting("FreeStyleCurve5Color", "#FF69B4")
                .SetColorSetting("FreeStyleCurve6Color", "#FFFF00")
                .SetBooleanSetting("FreeStyleCurve1Visibility", true)
                .SetBooleanSetting("FreeStyleCurve2Visibility", true)
                .SetBooleanSetting("FreeStyleCurve3Visibility", true)
                .SetBooleanSetting("FreeStyleCurve4Visibility", true)
                .SetBooleanSetting("FreeStyleCurve5Visibility", true)
                .SetBooleanSetting("FreeStyleCurve6Visibility", true);
        }

        // Returns the two frequency-weighting choices, each pairing an enum name as the stored
        // value with a localized label. None comes first because
        // RegisterFrequencyWeightingSettingEditor uses index 0 as the default.
        private EnumSettingValueVO[] GetValidFrequencyWeighting()
        {
            var valuesVo = new List<EnumSettingValueVO>()
            {
                new EnumSettingValueVO(FrequencyWeighting.None.ToString(), Lang.FrequencyWeighting_None()),
                new EnumSettingValueVO(FrequencyWeighting.AWeighting.ToString(), Lang.FrequencyWeighting_AWeighting())
            };
            return valuesVo.ToArray();
        }
        // Localized string lookups. Each method reads one key from _rm and throws
        // InvalidOperationException naming that key when the lookup yields null. An absent
        // resource therefore fails at the call instead of producing a null label.
        [ExcludeFromCodeCoverage]
        static class Lang
        {
            /// <summary>
            /// Element title passed to the base constructor.
            /// </summary>
            public static string FreeStyleLegend()
            {
                string s = _rm.GetString("FreeStyleLegend");
                if (s == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: FreeStyleLegend");
                return s;
            }

            public static string RowVisibility_DisplayName()
            {
                string s = _rm.GetString("RowVisibility_DisplayName");
                if (s == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: RowVisibility_DisplayName");
                return s;
            }

            public static string RowVisibility_Description()
            {
                string s = _rm.GetString("RowVisibility_Description");
                if (s == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: RowVisibility_Description");
                return s;
            }

            public static string RowColor_DisplayName()
            {
                string s = _rm.GetString("RowColor_DisplayName");
                if (s == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: RowColor_DisplayName");
                return s;
            }

            public static string RowColor_Description()
            {
                string s = _rm.GetString("RowColor_Description");
                if (s == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: RowColor_Description");
                return s;
            }

            /// <summary>
            /// The Row1 to Row6 labels are shared by the color editor and the visibility editor.
            /// </summary>
            public static string Row1_DisplayName()
            {
                string s = _rm.GetString("Row1_DisplayName");
                if (s == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Row1_DisplayName");
                return s;
            }

            public static string Row2_DisplayName()
            {
                string s = _rm.GetString("Row2_DisplayName");
                if (s == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Row2_DisplayName");
                return s;
            }

            public static string Row3_DisplayName()
            {
                string s = _rm.GetString("Row3_DisplayName");
                if (s == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Row3_DisplayName");
                return s;
            }

            public static string Row4_DisplayName()
            {
                string s = _rm.GetString("Row4_DisplayName");
                if (s == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Row4_DisplayName");
                return s;
            }

            public static string Row5_DisplayName()
            {
                string s = _rm.GetString("Row5_DisplayName");
                if (s == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Row5_DisplayName");
                return s;
            }

            public static string Row6_DisplayName()
            {
                string s = _rm.GetString("Row6_DisplayName");
                if (s == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Row6_DisplayName");
                return s;
            }

            /// <summary>
            /// Used both as the F2B editor title and as its single item's label.
            /// </summary>
            public static string F2BDisplayName()
            {
                string s = _rm.GetString("F2BDisplayName");
                if (s == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: F2BDisplayName");
                return s;
            }

            public static string F2BDescription()
            {
                string s = _rm.GetString("F2BDescription");
                if (s == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: F2BDescription");
                return s;
            }

            /// <summary>
            /// Header-text strings passed to the inherited header-text editor. DefaultHeaderText is
            /// also the stored default for HeaderText.
            /// </summary>
            public static string HeaderTextDisplayName()
            {
                string s = _rm.GetString("HeaderTextDisplayName");
                if (s == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: HeaderTextDisplayName");
                return s;
            }

            public static string DefaultHeaderText()
            {
                string s = _rm.GetString("DefaultHeaderText");
                if (s == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: DefaultHeaderText");
                return s;
            }

            public static string HeaderTextDescription()
            {
                string s = _rm.GetString("HeaderTextDescription");
                if (s == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: HeaderTextDescription");
                return s;
            }

            /// <summary>
            /// Both show-only strings are read in the constructor's base call, before any editor is
            /// registered.
            /// </summary>
            public static string ShowOnlyDisplayName()
            {
                string s = _rm.GetString("ShowOnlyDisplayName");
                if (s == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: ShowOnlyDisplayName");
                return s;
            }

            public static string ShowOnlyDescription()
            {
                string s = _rm.GetString("ShowOnlyDescription");
                if (s == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: ShowOnlyDescription");
                return s;
            }

            /// <summary>
            /// Title and description of the frequency-weighting editor.
            /// </summary>
            public static string FrequencyWeightingDisplayName()
            {
                string s = _rm.GetString("FrequencyWeightingDisplayName");
                if (s == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: FrequencyWeightingDisplayName");
                return s;
            }

            public static string FrequencyWeightingDescription()
            {
                string s = _rm.GetString("FrequencyWeightingDescription");
                if (s == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: FrequencyWeightingDescription");
                return s;
            }

            /// <summary>
            /// Labels for the two frequency-weighting choices built by GetValidFrequencyWeighting.
            /// </summary>
            public static string FrequencyWeighting_None()
            {
                string s = _rm.GetString("FrequencyWeighting_None");
                if (s == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: FrequencyWeighting_None");
                return s;
            }

            public static string FrequencyWeighting_AWeighting()
            {
                string s = _rm.GetString("FrequencyWeighting_AWeighting");
                if (s == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: FrequencyWeighting_AWeighting");
                return s;
            }

            /// <summary>
            /// Reads resources whose base name is the provider's full type name from the provider's
            /// assembly. As a static field initializer it is assigned before any Lang method first
            /// runs, even though it is declared last.
            /// </summary>
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.Pmm.FreeStylePresentation.ReportElementDefinition.FreeStyleLegend.FreeStyleLegendDefinitionProvider", typeof(FreeStyleLegendDefinitionProvider).Assembly);
        }
        // Ranks passed as ints to RegisterSettingsEditor, from ear state at 0 to header text at 6.
        // Each editor gets a distinct value.
        enum SettingsOrder
        {
            Ear = 0,
            FittingMode = 1,
            FrequencyWeighting = 2,
            F2BSetting = 3,
            CurveColors = 4,
            FreeStyleLegendRowVisibility = 5,
            HeaderText = 6
        }
    }
}
