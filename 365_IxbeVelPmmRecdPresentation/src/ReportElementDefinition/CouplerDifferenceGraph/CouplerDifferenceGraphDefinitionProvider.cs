/*
 * Defines a report element for a coupler difference graph and registers it with the
 * dependency-injection container as both a settings provider and a definition provider. The
 * view-model factory builds the element itself, and the other factories build the settings editors
 * that RegisterSettingsEditors hands to the registrator. GetDefaultSettings writes default values
 * under the same string keys those editors use, so the two methods must be changed together. All
 * user-visible text comes from the nested Lang class, which reads a resource set keyed by the
 * strings declared in the GenerateLangText attributes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.RecdPresentation.ViewModel.CouplerDifferenceGraph;
using IxbeVel.Pmm.CommonPresentation;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;

namespace IxbeVel.Pmm.RecdPresentation.ReportElementDefinition.CouplerDifferenceGraph
{
    using ReportElementDefinition = global::IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition;
    // Each attribute pairs a resource key with its default English text, and each key matches a
    // wrapper in Lang that throws at runtime if the key is absent from the resources.
    [GenerateLangText("AxisCaption", "Axis Caption")]
    [GenerateLangText("AxisCaptionDescription", "The caption to show next to X-axis.(Leaving it empty will remove the caption)")]
    [GenerateLangText("XAxisCaption_Header", "X-Axis")]
    [GenerateLangText("DefaultXAxisCaption", "RECD")]

    [GenerateLangText("CurveColorCaption", "Curve Color")]
    [GenerateLangText("CurveColorDescription", "Change the color that is used for curves")]
    [GenerateLangText("RecdMeasurementCurve", "Measure curve")]

    [GenerateLangText("Ear", "Ear")]
    [GenerateLangText("EarDescription", "Choose from which ear the graph should show data for.")]
    [GenerateLangText("ShowOnlyDisplayName", "Show only if content is available")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]

    [GenerateLangText("CouplerDifferenceGraph", "Coupler Difference Graph")]
    [GenerateLangText("CoupleDifferenceGraph_tag", "PMM")]
    [GenerateLangText("FittingModeDisplayName", "Fitting Mode")]
    [GenerateLangText("FittingDescription", "Choose from fitting mode.")]
    [GenerateLangText("FittingModeRealEar", "Real Ear")]
    [GenerateLangText("FittingModeCoupler", "Coupler")]

    [GenerateLangText("CurveStyleDisplayName", "Curve style")]
    [GenerateLangText("CurveStyleDescription", "Choose from which curve style graph should data in.")]
    [GenerateLangText("CurveStyleSmooth", "Smooth")]
    [GenerateLangText("CurveStyleStep", "Step")]
    [RegisterType(typeof(IReportElementSettingsProvider))]

    [RegisterType(typeof(IReportElementDefinitionProvider))]
    public class CouplerDifferenceGraphDefinitionProvider : ElementDefinitionProviderBase
    {
        /// <summary>
        /// Supplies the view model that CreateElement returns as the report element.
        /// </summary>
        private IObjectFactory<ICouplerDifferenceGraphViewModel> _factory;
        /// <summary>
        /// Used twice in RegisterSettingsEditors, once for the ear editor and once for the curve
        /// style editor.
        /// </summary>
        private IObjectFactory<IStringAsEnumSettingEditorDefinition> _stringAsEnumSettingFactory;
        /// <summary>
        /// Also passed to the base constructor, so the base and this class share the same bool
        /// editor factory.
        /// </summary>
        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorDefinitionFactory;
        private IObjectFactory<IColorSettingsEditorDefinition> _colorSettingEditorDefinitionFactory;
        private IObjectFactory<ITranslatableSettingEditorDefinition> _translatableEditorDefinitionFactory;
        /// <summary>
        /// Exposed through ElementVersion and written into the default settings alongside
        /// ELEMENT_TYPE.
        /// </summary>
        private const int ELEMENT_VERSION = 1;
        /// <summary>
        /// Identifies this element type in the ReportElementSettingsVO built by GetDefaultSettings.
        /// </summary>
        private const string ELEMENT_TYPE = "IxbeVel.Pmm.RecdPresentation.ReportElementDefinition.CouplerDifferenceGraph";
        /// <summary>
        /// Serves as both the color editor's default and the stored default setting, so both places
        /// show the same color.
        /// </summary>
        private const string MEASUREMENT_CURVE_COLOR = "#FF8C00";
        /// <summary>
        /// Looks up localized display names for Ear values in RecdResources, which label the ear
        /// choices.
        /// </summary>
        private readonly EnumResourceProvider<Ear> _earResourceProvider = new EnumResourceProvider<Ear>(typeof(RecdResources));

        public override string Tag
        {
            get
            {
                // Resolved on every read, so a missing resource key throws here instead of
                // returning null.
                return Lang.CoupleDifferenceGraph_tag();
            }
        }

        public override int ElementVersion
        {
            get
            {
                return ELEMENT_VERSION;
            }
        }

        public override string ElementType
        {
            get
            {
                return ELEMENT_TYPE;
            }
        }

        /// <summary>
        /// The base receives the localized element name, the bool editor factory and the show-only
        /// texts. Every Lang call here runs during construction, so a missing resource fails
        /// creation of the provider.
        /// </summary>
        public CouplerDifferenceGraphDefinitionProvider(IObjectFactory<ICouplerDifferenceGraphViewModel> factory, IObjectFactory<IStringAsEnumSettingEditorDefinition> stringAsEnumSettingFactory, IObjectFactory<IBoolSettingEditorDefinition> boolSettingFactory, IObjectFactory<IColorSettingsEditorDefinition> colorSettingEditorDefinitionFactory, IObjectFactory<ITranslatableSettingEditorDefinition> translatableEditorDefinitionFactory) : base(Lang.CouplerDifferenceGraph(), boolSettingFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            _factory = factory;
            _stringAsEnumSettingFactory = stringAsEnumSettingFactory;
            _boolSettingEditorDefinitionFactory = boolSettingFactory;
            _colorSettingEditorDefinitionFactory = colorSettingEditorDefinitionFactory;
            _translatableEditorDefinitionFactory = translatableEditorDefinitionFactory;
        }

        public override IReportElement CreateElement()
        {
            // The element is whatever the view-model factory produces, so no settings are applied
            // here.
            return _factory.CreateInstance();
        }

        public override bool PrepareCreateElement(ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            // Always succeeds, and neither the definition nor the settings are inspected.
            return true;
        }

        public override string SettingKey
        {
            get
            {
              return "ShowIfContentKey";
            }
        }

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Registers the base class editors before the ones below, which fixes their order in
            // the registrator.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);

            // The stored value is the enum name ("Left" or "Right"), while the label is the
            // localized name from RecdResources.
            var ears = new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(Ear.Left.ToString(), _earResourceProvider.GetString(Ear.Left)),
                new EnumSettingValueVO(Ear.Right.ToString(), _earResourceProvider.GetString(Ear.Right))
            };
            var earItem = _stringAsEnumSettingFactory.CreateInstance();
            // ears.First() makes Left the default, which matches the "CouplerDifferenceGraphEar"
            // value written in GetDefaultSettings.
            earItem.Initialize("CouplerDifferenceGraphEar", Lang.Ear(), Lang.EarDescription(), ears.First(), false, ears.ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(earItem);

            // The key "RecdMeasurementCurveColor" must equal the one passed to SetColorSetting, or
            // the editor and the stored default would refer to different settings.
            var measurementCurve = new SettingEditorItem<string>("RecdMeasurementCurveColor", Lang.RecdMeasurementCurve(), MEASUREMENT_CURVE_COLOR, true);
            var measurementCurveColorEditor = _colorSettingEditorDefinitionFactory.CreateInstance();
            measurementCurveColorEditor.Initialize(Lang.CurveColorCaption(), Lang.CurveColorDescription(), measurementCurve);
            editorDefinitionRegistrator.RegisterSettingsEditor(measurementCurveColorEditor);

            // The editor item starts with an empty caption, while GetDefaultSettings stores
            // Lang.DefaultXAxisCaption() under the same key. The description text states that an
            // empty caption removes the axis label.
            var graphAxisCaptionItem = new SettingEditorItem<string>("CouplerDifferenceGraphXAxisCaption", Lang.XAxisCaption_Header(), string.Empty);
            var graphAxisCaptionEditor = _translatableEditorDefinitionFactory.CreateInstance();
            graphAxisCaptionEditor.Initialize(Lang.AxisCaption(), Lang.AxisCaptionDescription(), graphAxisCaptionItem);
            editorDefinitionRegistrator.RegisterSettingsEditor(graphAxisCaptionEditor);

            var curveStyleItem = _stringAsEnumSettingFactory.CreateInstance();
            // Smooth is the default, matching GetDefaultSettings. The choices come from
            // GetCurveStyleValues, so the default is built separately with the same enum name and
            // label.
            curveStyleItem.Initialize("RearGraphCurveStyle", Lang.CurveStyleDisplayName(), Lang.CurveStyleDescription(), new EnumSettingValueVO(CurveStyle.Smooth.ToString(), Lang.CurveStyleSmooth()), true, GetCurveStyleValues().ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(curveStyleItem);
        }

        /// <summary>
        /// Builds a new list on each call, with the Smooth and Step enum names as values and
        /// localized labels for display.
        /// </summary>
        private List<EnumSettingValueVO> GetCurveStyleValues()
        {
            return new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(CurveStyle.Smooth.ToString(), Lang.CurveStyleSmooth()),
                new EnumSettingValueVO(CurveStyle.Step.ToString(), Lang.CurveStyleStep())
            };
        }


        public override ReportElementSettingsVO GetElementDefinitions()
        {
            // The element's definition consists only of its default settings.
            return GetDefaultSettings();
        }

        private ReportElementSettingsVO GetDefaultSettings()
        {
            // Each fluent call sets one default, and each key matches an editor registered in
            // RegisterSettingsEditors. The enum values are stored as their names, for example
            // Ear.Left becomes "Left".
            var vo = new ReportElementSettingsVO(ELEMENT_TYPE, ElementVersion)
                .SetStringSetting("CouplerDifferenceGraphEar", Ear.Left.ToString())
                .SetStringSetting("RearGraphCurveStyle", CurveStyle.Smooth.ToString())
                .SetColorSetting("RecdMeasurementCurveColor", MEASUREMENT_CURVE_COLOR)
                .SetTranslatableSetting("CouplerDifferenceGraphXAxisCaption", Lang.DefaultXAxisCaption());
            return vo;
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The resource base name is this provider's full type name, resolved in the provider's
            /// own assembly, so the resources must be embedded under that name.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Pmm.RecdPresentation.ReportElementDefinition.CouplerDifferenceGraph.CouplerDifferenceGraphDefinitionProvider", typeof(CouplerDifferenceGraphDefinitionProvider).Assembly);

            private static string GetText(string key)
            {
                // ResourceManager.GetString returns null for an unknown key, which is turned into
                // an exception naming that key.
                string text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }

            /// <summary>
            /// Each wrapper reads one key through GetText, and every call does a fresh lookup using
            /// the current UI culture.
            /// </summary>
            public static string AxisCaption() { return GetText("AxisCaption"); }
            public static string AxisCaptionDescription() { return GetText("AxisCaptionDescription"); }
            public static string XAxisCaption_Header() { return GetText("XAxisCaption_Header"); }
            public static string DefaultXAxisCaption() { return GetText("DefaultXAxisCaption"); }
            public static string CurveColorCaption() { return GetText("CurveColorCaption"); }
            public static string CurveColorDescription() { return GetText("CurveColorDescription"); }
            public static string RecdMeasurementCurve() { return GetText("RecdMeasurementCurve"); }
            public static string Ear() { return GetText("Ear"); }
            public static string EarDescription() { return GetText("EarDescription"); }
            public static string ShowOnlyDisplayName() { return GetText("ShowOnlyDisplayName"); }
            public static string ShowOnlyDescription() { return GetText("ShowOnlyDescription"); }
            public static string CouplerDifferenceGraph() { return GetText("CouplerDifferenceGraph"); }
            public static string CoupleDifferenceGraph_tag() { return GetText("CoupleDifferenceGraph_tag"); }
            public static string FittingModeDisplayName() { return GetText("FittingModeDisplayName"); }
            public static string FittingDescription() { return GetText("FittingDescription"); }
            public static string FittingModeRealEar() { return GetText("FittingModeRealEar"); }
            public static string FittingModeCoupler() { return GetText("FittingModeCoupler"); }
            public static string CurveStyleDisplayName() { return GetText("CurveStyleDisplayName"); }
            public static string CurveStyleDescription() { return GetText("CurveStyleDescription"); }
            public static string CurveStyleSmooth() { return GetText("CurveStyleSmooth"); }
            public static string CurveStyleStep() { return GetText("CurveStyleStep"); }
        }
    }
}
