/*
 * Supplies the shared default settings and setting editors for rear report elements: five curve
 * colors, five curve visibility flags, the ear and the fitting mode. Derived providers call
 * GetRearElementDefaultSettings to build the starting settings value, and call the Register
 * methods to add editors to a registrator at an order they choose. Both sides use the same string
 * setting keys, so a key renamed in one place must be renamed in the other. Localized labels come
 * from the nested Lang class, which reads a resource manager and throws if a key is missing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using Jalvetro.Framework.DI.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;
using This = IxbeVel.Pmm.RearPresentation.ReportElementDefinition.RearElementDefinitionProviderBase.Lang;

namespace IxbeVel.Pmm.RearPresentation.ReportElementDefinition
{
    /// <summary>
    /// Each GenerateLangText attribute pairs a key read by Lang with an English text. The class is
    /// abstract, so a derived provider must supply the display name, the setting texts and the
    /// three editor factories through the constructor.
    /// </summary>
    [GenerateLangText("Curve1_DisplayName", "Curve 1")]
    [GenerateLangText("Curve2_DisplayName", "Curve 2")]
    [GenerateLangText("Curve3_DisplayName", "Curve 3")]
    [GenerateLangText("Curve4_DisplayName", "Curve 4")]
    [GenerateLangText("Curve5_DisplayName", "Curve 5")]
    [GenerateLangText("CurveColor_DisplayName", "Curve Colors")]
    [GenerateLangText("CurveColor_Description", "Change the color that is used for curves.")]
    [GenerateLangText("CurveVisibility_DisplayName", "Rear curve visibility")]
    [GenerateLangText("CurveVisibility_Description", "Defines the visibility of ear curve")]
    [GenerateLangText("EarStateDisplayName", "Ear")]
    [GenerateLangText("EarStateDescription", "Select ear to show data for.")]
    [GenerateLangText("Left", "Left")]
    [GenerateLangText("Right", "Right")]
    [GenerateLangText("FittingModeDisplayName", "Fitting Mode")]
    [GenerateLangText("FittingDescription", "Choose from which fitting mode graph should show data for.")]
    [GenerateLangText("FittingModeRealEar", "Real Ear")]
    [GenerateLangText("FittingModeCoupler", "Coupler")]
    public abstract class RearElementDefinitionProviderBase : ElementDefinitionProviderBase
    {
        /// <summary>
        /// Hex RGB strings, each used twice: once as the stored default in
        /// GetRearElementDefaultSettings and once as the editor default in
        /// RegisterCurveColorSettingEditor. Editing a constant changes both places together.
        /// </summary>
        public const string COLOR_CURVE1 = "#9400D3";
        public const string COLOR_CURVE2 = "#FF8C00";
        public const string COLOR_CURVE3 = "#87CEFA";
        public const string COLOR_CURVE4 = "#008000";
        public const string COLOR_CURVE5 = "#FF69B4";

        /// <summary>
        /// Every Register call asks the matching factory for a new editor definition, so one
        /// provider can register several editors of the same kind.
        /// </summary>
        private readonly IObjectFactory<IColorSettingsEditorDefinition> _colorSettingEditorDefinitionFactory;
        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorDefinitionFactory;
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingDefinitionFactory;

        public RearElementDefinitionProviderBase(
            string displayName,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory,
            string settingDisplayName, string settingDescription,
            IObjectFactory<IColorSettingsEditorDefinition> colorSettingEditorDefinitionFactory,
            IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingDefinitionFactory)
            : base(displayName, boolSettingEditorDefinitionFactory, settingDisplayName, settingDescription)
        {
            _colorSettingEditorDefinitionFactory = colorSettingEditorDefinitionFactory;
            // The bool factory is also handed to the base constructor, and it is kept here as well
            // so that RegisterCurveVisibilitySettingEditor can create its own instances.
            _boolSettingEditorDefinitionFactory = boolSettingEditorDefinitionFactory;
            _enumSettingDefinitionFactory = enumSettingDefinitionFactory;
        }

        /// <summary>
        /// Builds the settings by chaining, starting from ShowIfContentKey false. EarState is
        /// stored as the enum name, so Ear.Left gives "Left", and FittingMode gives "RealEar". All
        /// five curves start visible with the five color constants. An override can extend this
        /// result. Every key here must equal the key used by the matching editor below, or the
        /// editor and the stored value will not meet.
        /// </summary>
        protected virtual ReportElementSettingsVO GetRearElementDefaultSettings(string elementName, int version)
        {
            return new ReportElementSettingsVO(elementName, version)
                .SetBooleanSetting("ShowIfContentKey", false)
                .SetStringSetting("EarState", Ear.Left.ToString())
                .SetStringSetting("FittingMode", FittingMode.RealEar.ToString())
                .SetColorSetting("RearCurve1Color", COLOR_CURVE1)
                .SetColorSetting("RearCurve2Color", COLOR_CURVE2)
                .SetColorSetting("RearCurve3Color", COLOR_CURVE3)
                .SetColorSetting("RearCurve4Color", COLOR_CURVE4)
                .SetColorSetting("RearCurve5Color", COLOR_CURVE5)
                .SetBooleanSetting("Curve1Visibility", true)
                .SetBooleanSetting("Curve2Visibility", true)
                .SetBooleanSetting("Curve3Visibility", true)
                .SetBooleanSetting("Curve4Visibility", true)
                .SetBooleanSetting("Curve5Visibility", true);
        }

        /// <summary>
        /// The list holds the ears even though it is named fittingModes. Its first entry, Left,
        /// becomes the editor default, which matches the EarState default above. settingOrder is
        /// passed to the registrator unchanged.
        /// </summary>
        protected void RegisterEarStateSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator, int settingOrder)
        {
            var fittingModes = new List<EnumSettingValueVO>()
            {
                new EnumSettingValueVO(Ear.Left.ToString(), This.Left()),
                new EnumSettingValueVO(Ear.Right.ToString(), This.Right()),
            };
            IStringAsEnumSettingEditorDefinition editorDefinition = _enumSettingDefinitionFactory.CreateInstance();
            // The stored value is the enum name, for example "Left", and the shown text is the
            // localized label from Lang, so translations never change the stored value.
            editorDefinition.Initialize("EarState", This.EarStateDisplayName(), This.EarStateDescription(),
                fittingModes.First(), fittingModes.ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(editorDefinition, settingOrder);
        }

        /// <summary>
        /// Works like the ear editor, but it calls the Initialize overload that takes an extra true
        /// argument after the default value.
        /// </summary>
        protected void RegisterFittingModeSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator, int settingOrder)
        {
            var fittingModes = new List<EnumSettingValueVO>()
            {
                new EnumSettingValueVO(FittingMode.RealEar.ToString(), This.FittingModeRealEar()),
                new EnumSettingValueVO(FittingMode.Coupler.ToString(), This.FittingModeCoupler()),
            };
            IStringAsEnumSettingEditorDefinition editorDefinition = _enumSettingDefinitionFactory.CreateInstance();
            // The default is built as a new value object instead of being taken from the list. It
            // has the same key and text as the first entry, RealEar, which matches the FittingMode
            // default above.
            editorDefinition.Initialize("FittingMode", This.FittingModeDisplayName(), This.FittingDescription(),
                new EnumSettingValueVO(FittingMode.RealEar.ToString(), This.FittingModeRealEar()), true,
                fittingModes.ToArray());

            editorDefinitionRegistrator.RegisterSettingsEditor(editorDefinition, settingOrder);
        }

        protected void RegisterCurveColorSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator, int settingsOrder)
        {
            // A single editor covers all five curve colors and is registered once at
            // settingsOrder.
            IColorSettingsEditorDefinition editorDefinition = _colorSettingEditorDefinitionFactory.CreateInstance();


            // Each item takes a setting key, a localized label, a default color and a true flag.
            // The keys RearCurve1Color to RearCurve5Color match those set in
            // GetRearElementDefaultSettings.
            editorDefinition.Initialize(This.CurveColor_DisplayName(), This.CurveColor_Description(),
                new SettingEditorItem<string>("RearCurve1Color", This.Curve1_DisplayName(), COLOR_CURVE1, true),
                new SettingEditorItem<string>("RearCurve2Color", This.Curve2_DisplayName(), COLOR_CURVE2, true),
                new SettingEditorItem<string>("RearCurve3Color", This.Curve3_DisplayName(), COLOR_CURVE3, true),
                new SettingEditorItem<string>("RearCurve4Color", This.Curve4_DisplayName(), COLOR_CURVE4, true),
                new SettingEditorItem<string>("RearCurve5Color", This.Curve5_DisplayName(), COLOR_CURVE5, true));

            editorDefinitionRegistrator.RegisterSettingsEditor(editorDefinition, settingsOrder);
        }

        protected void RegisterCurveVisibilitySettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator, int settingOrder)
        {
            // Like the color editor, this groups five items under one editor, here boolean ones.
            IBoolSettingEditorDefinition editorDefinition = _boolSettingEditorDefinitionFactory.CreateInstance();

            // Each item defaults to true, which matches the Curve1Visibility to Curve5Visibility
            // defaults set in GetRearElementDefaultSettings.
            editorDefinition.Initialize(This.CurveVisibility_DisplayName(), This.CurveVisibility_Description(),
                new SettingEditorItem<bool>("Curve1Visibility", This.Curve1_DisplayName(), true, true),
                new SettingEditorItem<bool>("Curve2Visibility", This.Curve2_DisplayName(), true, true),
                new SettingEditorItem<bool>("Curve3Visibility", This.Curve3_DisplayName(), true, true),
                new SettingEditorItem<bool>("Curve4Visibility", This.Curve4_DisplayName(), true, true),
                new SettingEditorItem<bool>("Curve5Visibility", This.Curve5_DisplayName(), true, true));

            editorDefinitionRegistrator.RegisterSettingsEditor(editorDefinition, settingOrder);
        }

        /// <summary>
        /// Returns localized texts. Each public method wraps one key with the same name as the
        /// method.
        /// </summary>
        [ExcludeFromCodeCoverage]
        internal static class Lang
        {
            /// <summary>
            /// The base name must equal the embedded resource name in this assembly, or every
            /// lookup returns nothing and GetText throws.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager(
                "IxbeVel.Pmm.RearPresentation.ReportElementDefinition.RearElementDefinitionProviderBase",
                typeof(RearElementDefinitionProviderBase).Assembly);

            public static string Curve1_DisplayName() { return GetText("Curve1_DisplayName"); }
            public static string Curve2_DisplayName() { return GetText("Curve2_DisplayName"); }
            public static string Curve3_DisplayName() { return GetText("Curve3_DisplayName"); }
            public static string Curve4_DisplayName() { return GetText("Curve4_DisplayName"); }
            public static string Curve5_DisplayName() { return GetText("Curve5_DisplayName"); }
            public static string CurveColor_DisplayName() { return GetText("CurveColor_DisplayName"); }
            public static string CurveColor_Description() { return GetText("CurveColor_Description"); }
            public static string CurveVisibility_DisplayName() { return GetText("CurveVisibility_DisplayName"); }
            public static string CurveVisibility_Description() { return GetText("CurveVisibility_Description"); }
            public static string EarStateDisplayName() { return GetText("EarStateDisplayName"); }
            public static string EarStateDescription() { return GetText("EarStateDescription"); }
            public static string Left() { return GetText("Left"); }
            public static string Right() { return GetText("Right"); }
            public static string FittingModeDisplayName() { return GetText("FittingModeDisplayName"); }
            public static string FittingDescription() { return GetText("FittingDescription"); }
            public static string FittingModeRealEar() { return GetText("FittingModeRealEar"); }
            public static string FittingModeCoupler() { return GetText("FittingModeCoupler"); }

            /// <summary>
            /// Looks a key up for the current UI culture. It throws InvalidOperationException
            /// instead of returning null, so a missing key, for example "Left", fails at once when
            /// an editor is registered rather than showing a blank label.
            /// </summary>
            private static string GetText(string key)
            {
                string text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }
        }
    }
}
