/*
 * Builds the report element for a gain difference graph. It hands out the graph view model as the
 * element, registers the settings editors for ear, fitting mode, curve style, curve colors and
 * curve visibility, and supplies a settings object holding their default values. The constructor
 * gives the base class the localized display name and the "show only if content" texts. The editor
 * defaults for colors, visibility and curve style are repeated in GetDefaultSettings, so any
 * change to a key or default value must be made in both places.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.FreeStylePresentation.ViewModel.GainDifferenceGraph;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Pmm.FreeStylePresentation.ReportElementDefinition.FreeStyleDeltaGraph
{
    /// <summary>
    /// Each key declared here is one that Lang looks up by the same name. If a key is missing from
    /// the compiled resources, Lang.GetString throws.
    /// </summary>
    [GenerateLangText("DisplayName", "FreeStyle GainDifference Graph")]
    [GenerateLangText("Tag", "PMM")]
    [GenerateLangText("CurveVisibility_DisplayName", "FreeStyle curve visibility")]
    [GenerateLangText("CurveVisibility_Description", "Defines the visibility of ear curve")]
    [GenerateLangText("CurveColor_DisplayName", "Curve Colors")]
    [GenerateLangText("CurveColor_Description", "Change the color used for curves.")]
    [GenerateLangText("CurveDifference1_DisplayName", "Curve 1-2")]
    [GenerateLangText("CurveDifference2_DisplayName", "Curve 3-4")]
    [GenerateLangText("CurveDifference3_DisplayName", "Curve 5-6")]
    [GenerateLangText("CurveStyle_DisplayName", "Curve Style")]
    [GenerateLangText("CurveStyle_Description", "Defines Smoothness or step style of the curve.")]
    [GenerateLangText("CurveStyle_Smooth", "Smooth")]
    [GenerateLangText("CurveStyle_Step", "Step")]
    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class GainDifferenceGraphDefinitionProvider : FreeStyleDefinitionProviderBase
    {
        /// <summary>
        /// Also passed to the base constructor. Here it builds the editor for the three curve
        /// visibility flags.
        /// </summary>
        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorFactory;
        /// <summary>
        /// Also passed to the base constructor. Here it builds the curve style choice editor.
        /// </summary>
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingFactory;
        private readonly IObjectFactory<IColorSettingsEditorDefinition> _colorSettingEditorDefinitionFactory;
        /// <summary>
        /// CreateElement asks this factory for an instance on every call and returns it as the
        /// report element.
        /// </summary>
        private readonly IObjectFactory<IGainDifferenceGraphViewModel> _factory;

        #region nested classes

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The base name is the provider's fully qualified class name, so the strings must be
            /// embedded under that name in the provider's own assembly.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Pmm.FreeStylePresentation.ReportElementDefinition.FreeStyleDeltaGraph.GainDifferenceGraphDefinitionProvider", typeof(GainDifferenceGraphDefinitionProvider).Assembly);

            public static string DisplayName() { return GetString("DisplayName"); }
            public static string Tag() { return GetString("Tag"); }
            public static string CurveVisibility_DisplayName() { return GetString("CurveVisibility_DisplayName"); }
            public static string CurveVisibility_Description() { return GetString("CurveVisibility_Description"); }
            public static string CurveColor_DisplayName() { return GetString("CurveColor_DisplayName"); }
            public static string CurveColor_Description() { return GetString("CurveColor_Description"); }
            public static string CurveDifference1_DisplayName() { return GetString("CurveDifference1_DisplayName"); }
            public static string CurveDifference2_DisplayName() { return GetString("CurveDifference2_DisplayName"); }
            public static string CurveDifference3_DisplayName() { return GetString("CurveDifference3_DisplayName"); }
            public static string CurveStyle_DisplayName() { return GetString("CurveStyle_DisplayName"); }
            public static string CurveStyle_Description() { return GetString("CurveStyle_Description"); }
            public static string CurveStyle_Smooth() { return GetString("CurveStyle_Smooth"); }
            public static string CurveStyle_Step() { return GetString("CurveStyle_Step"); }
            public static string ShowOnlyDisplayName() { return GetString("ShowOnlyDisplayName"); }
            public static string ShowOnlyDescription() { return GetString("ShowOnlyDescription"); }

            /// <summary>
            /// Throws InvalidOperationException instead of returning null. A missing translation
            /// therefore fails at its first lookup. For DisplayName and the ShowOnly texts, that
            /// lookup happens in the constructor.
            /// </summary>
            private static string GetString(string key)
            {
                var text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }
        }

        /// <summary>
        /// These values are the order positions passed to RegisterSettingsEditor.
        /// RegisterSettingsEditors registers colors before visibility and style, which differs from
        /// these numbers, so the positions come from here and not from call order.
        /// </summary>
        private enum SettingsOrder
        {
            Ear = 0,
            FittingMode = 1,
            CurveStyle = 2,
            CurveColors = 3,
            CurveVisibility = 4
        }

        #endregion

        /// <summary>
        /// translatablestringSettingFactory is only forwarded to the base class and is not stored.
        /// The Lang calls in the base arguments run during construction.
        /// </summary>
        public GainDifferenceGraphDefinitionProvider
            (IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorFactory,
                IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingFactory,
                IObjectFactory<ITranslatableSettingEditorDefinition> translatablestringSettingFactory,
                IObjectFactory<IGainDifferenceGraphViewModel> factory,
                IObjectFactory<IColorSettingsEditorDefinition> colorSettingEditorDefinitionFactory)
            : base(Lang.DisplayName(), boolSettingEditorFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription(), enumSettingFactory, translatablestringSettingFactory)
        {
            _boolSettingEditorFactory = boolSettingEditorFactory;
            _enumSettingFactory = enumSettingFactory;
            _factory = factory;
            _colorSettingEditorDefinitionFactory = colorSettingEditorDefinitionFactory;
        }

        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        /// <summary>
        /// A fixed identifier written into the default settings together with ElementVersion. It
        /// does not follow the namespace of this class, so it must not be derived from it.
        /// </summary>
        public override string ElementType
        {
            get { return "IxbeVel.Pmm.FreeStylePresentation.ReportElementDefinition.GainDifferenceGraph"; }
        }

        public override int ElementVersion
        {
            // Written into every settings object built by GetDefaultSettings.
            get { return 1; }
        }

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The base editors are registered first. Ear and fitting mode then use the base
            // helpers with explicit positions 0 and 1. The last three methods supply their own
            // positions internally.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
            RegisterEarStateSettingEditor(editorDefinitionRegistrator, (int)SettingsOrder.Ear);
            RegisterFittingModeSettingEditor(editorDefinitionRegistrator, (int)SettingsOrder.FittingMode);
            RegisterCurveColorSettingEditor(editorDefinitionRegistrator);
            RegisterCurveVisibilitySettingEditor(editorDefinitionRegistrator);
            RegisterCurveStyleSettingEditor(editorDefinitionRegistrator);
        }

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            // Builds a new settings object on each call, so callers can modify the result without
            // affecting later calls.
            return GetDefaultSettings();
        }

        /// <summary>
        /// Registers one editor holding three boolean items keyed FreeStyleCurve1Visibility to
        /// FreeStyleCurve3Visibility, each defaulting to true. The labels pair curves as "Curve
        /// 1-2", "Curve 3-4" and "Curve 5-6".
        /// </summary>
        private void RegisterCurveVisibilitySettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            var editor = _boolSettingEditorFactory.CreateInstance();
            editor.Initialize(Lang.CurveVisibility_DisplayName(),
                Lang.CurveVisibility_Description(),
                new SettingEditorItem<bool>("FreeStyleCurve1Visibility", Lang.CurveDifference1_DisplayName(), true, true),
                new SettingEditorItem<bool>("FreeStyleCurve2Visibility", Lang.CurveDifference2_DisplayName(), true, true),
                new SettingEditorItem<bool>("FreeStyleCurve3Visibility", Lang.CurveDifference3_DisplayName(), true, true)
                );
            editorDefinitionRegistrator.RegisterSettingsEditor(editor, (int)SettingsOrder.CurveVisibility);
        }

        /// <summary>
        /// Virtual, so a derived provider can replace the color editor. The three hex defaults must
        /// stay equal to the SetColorSetting values in GetDefaultSettings.
        /// </summary>
        protected virtual void RegisterCurveColorSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            var editor = _colorSettingEditorDefinitionFactory.CreateInstance();
            editor.Initialize(Lang.CurveColor_DisplayName(), Lang.CurveColor_Description(),
                new SettingEditorItem<string>("FreeStyleCurve1Color", Lang.CurveDifference1_DisplayName(), "#9400D3", true),
                new SettingEditorItem<string>("FreeStyleCurve2Color", Lang.CurveDifference2_DisplayName(), "#87CEFA", true),
                new SettingEditorItem<string>("FreeStyleCurve3Color", Lang.CurveDifference3_DisplayName(), "#FF69B4", true));
            editorDefinitionRegistrator.RegisterSettingsEditor(editor, (int)SettingsOrder.CurveColors);
        }

        private void RegisterCurveStyleSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The stored values are the CurveStyle names from ToString, for example "Smooth". The
            // displayed labels are the localized texts.
            var settingValueList = new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(CurveStyle.Smooth.ToString(), Lang.CurveStyle_Smooth()),
                new EnumSettingValueVO(CurveStyle.Step.ToString(), Lang.CurveStyle_Step())
            };

            var curveStyleSetting = _enumSettingFactory.CreateInstance();
            // The key FreeStyleCurveSetting matches the default set in GetDefaultSettings.
            // settingValueList.First() makes Smooth the default, because it is added first.
            curveStyleSetting.Initialize("FreeStyleCurveSetting", Lang.CurveStyle_DisplayName(), Lang.CurveStyle_Description(), settingValueList.First(), true, settingValueList.ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(curveStyleSetting, (int)SettingsOrder.CurveStyle);
        }

        private ReportElementSettingsVO GetDefaultSettings()
        {
            // Each setter returns the settings object, so the whole default set is built in one
            // chain. EarState defaults to Left and FittingMode to NAL_NL2, both stored as their
            // enum names. ShowIfContentKey starts as false, so by default the element is shown
            // even when there is no data.
            return new ReportElementSettingsVO(ElementType, ElementVersion)
                .SetStringSetting("EarState", Ear.Left.ToString())
                .SetBooleanSetting("ShowIfContentKey", false)
                .SetStringSetting("FittingMode", FittingMode.NAL_NL2.ToString())
                .SetStringSetting("FreeStyleCurveSetting", CurveStyle.Smooth.ToString())
                .SetColorSetting("FreeStyleCurve1Color", "#9400D3")
                .SetColorSetting("FreeStyleCurve2Color", "#87CEFA")
                .SetColorSetting("FreeStyleCurve3Color", "#FF69B4")
                .SetBooleanSetting("FreeStyleCurve1Visibility", true)
                .SetBooleanSetting("FreeStyleCurve2Visibility", true)
                .SetBooleanSetting("FreeStyleCurve3Visibility", true);
        }

        /// <summary>
        /// The same key that GetDefaultSettings sets to false. The base class receives the ShowOnly
        /// texts, and this property names the boolean they describe.
        /// </summary>
        public override string SettingKey
        {
            get { return "ShowIfContentKey"; }
        }
    }
}
