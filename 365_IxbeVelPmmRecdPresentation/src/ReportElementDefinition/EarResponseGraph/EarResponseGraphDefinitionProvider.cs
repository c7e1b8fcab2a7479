/*
 * Describes the RECD ear response graph report element to the report builder. It supplies the
 * element's type identifier, version and tag, one definition with default settings, the settings
 * editors shown for it, and the view model that renders it. Both registered interfaces resolve to
 * this class. GetDefinitions and GetElementDefinitions each build a fresh default settings object
 * through GetDefaultSettings. RegisterSettingsEditors first lets the base class add its
 * show-if-content editor, then adds editors for ear, coupler response, x-axis caption, curve color
 * and curve style. All user-visible text comes from the nested Lang class, which reads the
 * assembly's resources and throws when a key is absent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.RecdPresentation.ViewModel.EarResponseGraph;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Pmm.RecdPresentation.ReportElementDefinition.EarResponseGraph
{
    using ReportElementDefinition = global::IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition;
    // Each GenerateLangText pairs a resource key with its English default text. The nested Lang
    // class looks up these same keys by string, so renaming a key here means changing the matching
    // Lang method too, or GetText throws at run time.
    [GenerateLangText("EarResponseGraph", "RECD Ear Response Graph")]
    [GenerateLangText("EarResponseGraph_PMM", "PMM")]

    [GenerateLangText("EarResponseGraphDisplayName", "Ear")]
    [GenerateLangText("EarResponseGraphDescription", "Choose from which ear the graph should show data for.")]
    [GenerateLangText("Left", "Left")]
    [GenerateLangText("Right", "Right")]

    [GenerateLangText("ShowCoupler_DisplayName", "Show Coupler Response")]
    [GenerateLangText("ShowCoupler_Description", "Show Coupler Response on graph")]

    [GenerateLangText("ShowOnlyDisplayName", "Show only if content is available")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]

    [GenerateLangText("AxisCaption", "Axis Caption")]
    [GenerateLangText("AxisCaptionDescription", "The caption to show next to X-axis.(Leaving it empty will remove the caption)")]
    [GenerateLangText("DefaultXAxisCaption", "Ear Response")]
    [GenerateLangText("XAxisCaption_Header", "X-Axis")]

    [GenerateLangText("CurveColorCaption", "Curve Color")]
    [GenerateLangText("CurveColorDescription", "Change the color that is used for curve.")]
    [GenerateLangText("RecdMeasurementCurve", "RECD")]
    [GenerateLangText("FittingModeDisplayName", "Fitting Mode")]


    [GenerateLangText("FittingDescription", "Choose from fitting mode.")]
    [GenerateLangText("FittingModeRealEar", "Real Ear")]
    [GenerateLangText("FittingModeCoupler", "Coupler")]

    [GenerateLangText("CurveStyleDisplayName", "Curve style")]
    [GenerateLangText("CurveStyleDescription", "Choose from which curve style graph should data in.")]
    [GenerateLangText("CurveStyleSmooth", "Smooth")]
    [GenerateLangText("CurveStyleStep", "Step")]

    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class EarResponseGraphDefinitionProvider : ElementDefinitionProviderBase
    {
        // Goes into every default settings object together with ELEMENT_TYPE, so saved settings
        // carry the version they were created under.
        private const int ELEMENT_VERSION = 1;
        // The identifier stamped on the default settings and on the single definition; it is the
        // same string as this class's namespace.
        private const string ELEMENT_TYPE = "IxbeVel.Pmm.RecdPresentation.ReportElementDefinition.EarResponseGraph";

        // Produces the graph view model that CreateElement hands back as the report element; each
        // call yields a new instance.
        private readonly IObjectFactory<IEarResponseGraphViewModel> _factory;
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingDefinitionFactory;
        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorFactory;
        // This field and the next are only assigned in the constructor, although they are not
        // marked readonly like the three above.
        private IObjectFactory<ITranslatableSettingEditorDefinition> _translatableEditorDefinitionFactory;
        private IObjectFactory<IColorSettingsEditorDefinition> _colorSettingEditorDefinitionFactory;

        // Resolved through the resource manager on every read, so it follows the current UI
        // culture instead of being cached.
        public override string Tag => Lang.EarResponseGraph_PMM();

        public override int ElementVersion => ELEMENT_VERSION;

        public override string ElementType => ELEMENT_TYPE;

        // The key passed back to the base class for the show-if-content setting, whose editor the
        // base registers from the constructor arguments.
        public override string SettingKey => "ShowIfContentKey";

        // The base constructor receives the element title and the show-only texts already
        // resolved. A missing resource for any of them therefore throws while this provider is
        // being constructed.
        public EarResponseGraphDefinitionProvider(
            IObjectFactory<IEarResponseGraphViewModel> factory,
            IObjectFactory<ITranslatableSettingEditorDefinition> translatableEditorDefinitionFactory,
            IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingDefinitionFactory,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorFactory,
            IObjectFactory<IColorSettingsEditorDefinition> colorSettingEditorDefinitionFactory) : base(Lang.EarResponseGraph(), boolSettingEditorFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            _factory = factory;
            // The same bool factory is also given to the base class, which uses it for the
            // show-if-content editor; here it builds the coupler-response checkbox.
            _boolSettingEditorFactory = boolSettingEditorFactory;
            _enumSettingDefinitionFactory = enumSettingDefinitionFactory;
            _translatableEditorDefinitionFactory = translatableEditorDefinitionFactory;
            _colorSettingEditorDefinitionFactory = colorSettingEditorDefinitionFactory;
        }

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        // No settings are applied here; the new view model is returned as it comes from the
        // factory.
        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Runs first so the base class's show-if-content editor is registered before the
            // element-specific ones.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);

            // The second argument is the SettingsOrder value cast to int: Ear is 0, CurveStyle 1,
            // CurveColors 2, ShowCouplerResponse 3 and AxisCaptions 4. The sequence of calls below
            // differs from these numbers.
            editorDefinitionRegistrator.RegisterSettingsEditor(GetEarReportElementSetting(ReportElementSettings.RecdEarResponseGraphEar.ToString()), (int)SettingsOrder.Ear);

            // A boolean setting keyed by the coupler-response name with an empty header and the
            // value false. GetDefaultSettings sets no value for this key.
            var showRecdCouplerSetting = new SettingEditorItem<bool>(ReportElementSettings.ShowRecdCouplerResponse.ToString(), string.Empty, false, true);
            var showCouplerEditorDefinition = _boolSettingEditorFactory.CreateInstance();
            showCouplerEditorDefinition.Initialize(Lang.ShowCoupler_DisplayName(),
                Lang.ShowCoupler_Description(), showRecdCouplerSetting);

            editorDefinitionRegistrator.RegisterSettingsEditor(showCouplerEditorDefinition, (int)SettingsOrder.ShowCouplerResponse);

            // The item's default is an empty string, while GetDefaultSettings seeds this key with
            // the translated "Ear Response". Per the description text, an empty caption removes
            // the caption.
            var axisCaptionSetting = new SettingEditorItem<string>(ReportElementSettings.EarResponseGraphXAxisCaption.ToString(), Lang.XAxisCaption_Header(), string.Empty);
            var xAxisCaptionEditorDefinition = _translatableEditorDefinitionFactory.CreateInstance();
            xAxisCaptionEditorDefinition.Initialize(Lang.AxisCaption(), Lang.AxisCaptionDescription(), axisCaptionSetting);

            editorDefinitionRegistrator.RegisterSettingsEditor(xAxisCaptionEditorDefinition, (int)SettingsOrder.AxisCaptions);

            // The editor item is built with "#9400D3", whereas GetDefaultSettings stores "#FF8C00"
            // for the same key.
            var recdColorSetting = new SettingEditorItem<string>(ReportElementSettings.RecdMeasurementCurveColor.ToString(), Lang.RecdMeasurementCurve(), "#9400D3", true);
            var colorDefinition = _colorSettingEditorDefinitionFactory.CreateInstance();
            colorDefinition.Initialize(Lang.CurveColorCaption(), Lang.CurveColorDescription(),recdColorSetting);
            editorDefinitionRegistrator.RegisterSettingsEditor(colorDefinition, (int)SettingsOrder.CurveColors);

            // Builds the Smooth/Step selector with Smooth as the default value. That default
            // matches the curve style written by GetDefaultSettings.
            var stepSettingEditor = _enumSettingDefinitionFactory.CreateInstance();
            stepSettingEditor.Initialize(ReportElementSettings.RearGraphCurveStyle.ToString(),
                                         Lang.CurveStyleDisplayName(),
                                         Lang.CurveStyleDescription(),
                                         new EnumSettingValueVO(CurveStyle.Smooth.ToString(), Lang.CurveStyleSmooth()), true, GetCurveStyleValues().ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(stepSettingEditor, (int)SettingsOrder.CurveStyle);
        }

        // Each entry pairs the CurveStyle enum name, such as "Smooth", with its translated label.
        // A new list is built on every call.
        private List<EnumSettingValueVO> GetCurveStyleValues()
        {
            return new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(CurveStyle.Smooth.ToString(), Lang.CurveStyleSmooth()),
                new EnumSettingValueVO(CurveStyle.Step.ToString(), Lang.CurveStyleStep())

            };
        }

        // Yields exactly one definition, titled with the translated element name and tagged with
        // the same translated text that Tag returns.
        public override IEnumerable<ReportElementDefinition> GetDefinitions()
        {
           var tags =  new List<string>{ Lang.EarResponseGraph_PMM()};
            return new List<ReportElementDefinition>
            {
                new ReportElementDefinition(Lang.EarResponseGraph(), ElementType, GetDefaultSettings(), tags),

            };
        }

        // Accepts every definition unchanged and never writes to the settings updater.
        public override bool PrepareCreateElement(ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }

        // Four settings are seeded: ear "Left", curve style "Smooth", the translated default
        // x-axis caption, and curve color "#FF8C00". The coupler-response flag is not set here.
        // Because the object is rebuilt on every call, callers never share one settings instance.
        private ReportElementSettingsVO GetDefaultSettings()
        {
            return new ReportElementSettingsVO(ElementType, ElementVersion)
                .SetStringSetting(ReportElementSettings.RecdEarResponseGraphEar.ToString(), Ear.Left.ToString())
                .SetStringSetting(ReportElementSettings.RearGraphCurveStyle.ToString(), CurveStyle.Smooth.ToString())
                .SetTranslatableSetting(ReportElementSettings.EarResponseGraphXAxisCaption.ToString(), Lang.DefaultXAxisCaption())
                .SetColorSetting(ReportElementSettings.RecdMeasurementCurveColor.ToString(), "#FF8C00");
        }

        // Public and keyed by a parameter, so the same ear selector can be built for any setting
        // name. RegisterSettingsEditors calls it with the RecdEarResponseGraphEar key.
        public IReportElementSettingsEditorDefinition GetEarReportElementSetting(string settingKey)
        {
            // The two options are "Left" and "Right", from the Ear enum names. They are paired
            // with translated labels.
            var validValues = GetValidEarValues();

            var stepSettingEditor = _enumSettingDefinitionFactory.CreateInstance();
            stepSettingEditor.Initialize(settingKey,
                Lang.EarResponseGraphDisplayName(),
                Lang.EarResponseGraphDescription(),
                GetDefaultEarValue(), validValues.ToArray());

            return stepSettingEditor;
        }

        // Listed in the order Left, then Right. The enum name is the stored value and the
        // translated text is the label.
        private List<EnumSettingValueVO> GetValidEarValues()
        {
            return new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(Ear.Left.ToString(), Lang.Left()),
                new EnumSettingValueVO(Ear.Right.ToString(), Lang.Right())
            };
        }

        // Matches the "Left" value that GetDefaultSettings writes for the ear key.
        private static EnumSettingValueVO GetDefaultEarValue() => new EnumSettingValueVO(Ear.Left.ToString(), Lang.Left());

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Lookups use the current UI culture of the calling thread.
            /// </summary>
            private static readonly ResourceManager _rm = new ResourceManager("IxbeVel.Pmm.RecdPresentation.ReportElementDefinition.EarResponseGraph.EarResponseGraphDefinitionProvider", typeof(EarResponseGraphDefinitionProvider).Assembly);

            public static string EarResponseGraph() => GetText("EarResponseGraph");

            public static string EarResponseGraph_PMM() => GetText("EarResponseGraph_PMM");

            public static string EarResponseGraphDisplayName() => GetText("EarResponseGraphDisplayName");

            public static string EarResponseGraphDescription() => GetText("EarResponseGraphDescription");

            public static string Left() => GetText("Left");

            public static string Right() => GetText("Right");

            public static string ShowCoupler_DisplayName() => GetText("ShowCoupler_DisplayName");

            public static string ShowCoupler_Description() => GetText("ShowCoupler_Description");

            public static string ShowOnlyDisplayName() => GetText("ShowOnlyDisplayName");

            public static string ShowOnlyDescription() => GetText("ShowOnlyDescription");

            public static string AxisCaption() => GetText("AxisCaption");

            public static string AxisCaptionDescription() => GetText("AxisCaptionDescription");

            public static string DefaultXAxisCaption() => GetText("DefaultXAxisCaption");

            public static string XAxisCaption_Header() => GetText("XAxisCaption_Header");

            public static string CurveColorCaption() => GetText("CurveColorCaption");

            public static string CurveColorDescription() => GetText("CurveColorDescription");

            public static string RecdMeasurementCurve() => GetText("RecdMeasurementCurve");

            public static string FittingModeDisplayName() => GetText("FittingModeDisplayName");

            public static string FittingDescription() => GetText("FittingDescription");

            public static string FittingModeRealEar() => GetText("FittingModeRealEar");

            public static string FittingModeCoupler() => GetText("FittingModeCoupler");

            public static string CurveStyleDisplayName() => GetText("CurveStyleDisplayName");

            public static string CurveStyleDescription() => GetText("CurveStyleDescription");

            public static string CurveStyleSmooth() => GetText("CurveStyleSmooth");

            public static string CurveStyleStep() => GetText("CurveStyleStep");

            /// <summary>
            /// Throws instead of falling back to the key, so a missing or mistyped resource fails
            /// loudly at the first request for that text.
            /// </summary>
            private static string GetText(string key)
            {
                var text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }
        }

        // Only the numeric value is used: each member is cast to int and passed as the position of
        // its editor.
        private enum SettingsOrder
        {
            Ear,
            CurveStyle,
            CurveColors,
            ShowCouplerResponse,
            AxisCaptions
        }
    }
}
