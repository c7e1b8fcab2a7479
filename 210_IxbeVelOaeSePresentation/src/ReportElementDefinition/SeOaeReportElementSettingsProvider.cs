/*
 * Builds the settings editors that let a report user change curve colors, curve visibility and the
 * SOAE criterion for an OAE report element. Each public method takes its setting keys from the
 * caller. It gets an editor definition from an injected factory, initializes it with localized
 * captions and fixed defaults, and returns it for registration. All captions are read through the
 * nested Lang class from this assembly's embedded resources, so a missing key throws when the
 * editor is built. The caller must pass the same keys it uses for its stored default settings, or
 * the editors will not edit those values.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Oae.SePresentation.ReportElementDefinition
{
    /// <summary>
    /// Registered in the DI container as the implementation of ISeOaeReportElementSettingsProvider.
    /// Each GenerateLangText attribute pairs a resource key read by Lang with its English text, so
    /// the two lists must keep the same keys.
    /// </summary>
    [RegisterType(typeof(ISeOaeReportElementSettingsProvider))]
    [GenerateLangText("Curve1_DisplayName", "Curve 1")]
    [GenerateLangText("Curve2_DisplayName", "Curve 2")]
    [GenerateLangText("Curve3_DisplayName", "Curve 3")]
    [GenerateLangText("Curve4_DisplayName", "Curve 4")]
    [GenerateLangText("Curve5_DisplayName", "Curve 5")]
    [GenerateLangText("Curve6_DisplayName", "Curve 6")]
    [GenerateLangText("CurveColorCaption", "Curve Color")]
    [GenerateLangText("CurveColorDescription", "Change the colors that are used for curves")]
    [GenerateLangText("CurveVisibility_DisplayName", "Ear curve visibility")]
    [GenerateLangText("CurveVisibility_Description", "Defines the visibility of ear curve")]
    [GenerateLangText("SoaeCriteriaDisplayName", "SOAE Criteria")]
    [GenerateLangText("SoaeCriteriaDescription", "Level above the noise floor to be considered as Spontaneous OAE.")]
    public class SeOaeReportElementSettingsProvider : ISeOaeReportElementSettingsProvider
    {
        /// <summary>
        /// Supplies the color editor for GetCurveColorReportElementSetting; the bool and double
        /// factories below serve the visibility and SOAE criterion editors in the same way.
        /// </summary>
        private readonly IObjectFactory<IColorSettingsEditorDefinition> _colorSettingEditorDefinitionFactory;

        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorDefinitionFactory;

        private readonly IObjectFactory<IDoubleSettingEditorDefinition> _doubleSettingEditorFactory;

        public SeOaeReportElementSettingsProvider(
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory,
            IObjectFactory<IColorSettingsEditorDefinition> colorSettingEditorDefinitionFactory,
            IObjectFactory<IDoubleSettingEditorDefinition> doubleSettingEditorFactory)
        {
            _boolSettingEditorDefinitionFactory = boolSettingEditorDefinitionFactory;
            _colorSettingEditorDefinitionFactory = colorSettingEditorDefinitionFactory;
            _doubleSettingEditorFactory = doubleSettingEditorFactory;
        }

        /// <summary>
        /// The six items are passed in curve order, each bound to its matching key and starting at
        /// a fixed hex color, for example curve 1 at #9400D3. These defaults repeat the ones
        /// SeTableDefinitionProvider writes into its default settings, so a change to one list
        /// needs the same change in the other.
        /// </summary>
        public IReportElementSettingsEditorDefinition GetCurveColorReportElementSetting(string curve1SettingKey, string curve2SettingKey, string curve3SettingKey, string curve4SettingKey, string curve5SettingKey, string curve6SettingKey)
        {
            var curve1Setting = new SettingEditorItem<string>(
                curve1SettingKey,
                Lang.Curve1_DisplayName(),
                "#9400D3",
                true);

            var curve2Setting = new SettingEditorItem<string>(
                curve2SettingKey,
                Lang.Curve2_DisplayName(),
                "#FF8C00",
                true);

            var curve3Setting = new SettingEditorItem<string>(
                curve3SettingKey,
                Lang.Curve3_DisplayName(),
                "#87CEFA",
                true);

            var curve4Setting = new SettingEditorItem<string>(
                curve4SettingKey,
                Lang.Curve4_DisplayName(),
                "#008000",
                true);

            var curve5Setting = new SettingEditorItem<string>(
                curve5SettingKey,
                Lang.Curve5_DisplayName(),
                "#FF69B4",
                true);

            var curve6Setting = new SettingEditorItem<string>(
                curve6SettingKey,
                Lang.Curve6_DisplayName(),
                "#FFFF00",
                true);

            // Initialize must run before the definition is returned, because it supplies the
            // caption, description and items the editor shows.
            var settingsEditorDefinition = _colorSettingEditorDefinitionFactory.CreateInstance();
            settingsEditorDefinition.Initialize(
                Lang.CurveColorCaption(),
                Lang.CurveColorDescription(),
                curve1Setting,
                curve2Setting,
                curve3Setting,
                curve4Setting,
                curve5Setting,
                curve6Setting);

            return settingsEditorDefinition;
        }

        /// <summary>
        /// Every curve starts visible (the third argument is true), which matches the true values
        /// the table's default settings store under its CurveNVisibility keys.
        /// </summary>
        public IReportElementSettingsEditorDefinition GetCurveVisibilityReportElementSetting(string curve1SettingKey, string curve2SettingKey, string curve3SettingKey, string curve4SettingKey, string curve5SettingKey, string curve6SettingKey)
        {
            var settingItems = new[]
            {
                new SettingEditorItem<bool>(curve1SettingKey, Lang.Curve1_DisplayName(), true, true),
                new SettingEditorItem<bool>(curve2SettingKey, Lang.Curve2_DisplayName(), true, true),
                new SettingEditorItem<bool>(curve3SettingKey, Lang.Curve3_DisplayName(), true, true),
                new SettingEditorItem<bool>(curve4SettingKey, Lang.Curve4_DisplayName(), true, true),
                new SettingEditorItem<bool>(curve5SettingKey, Lang.Curve5_DisplayName(), true, true),
                new SettingEditorItem<bool>(curve6SettingKey, Lang.Curve6_DisplayName(), true, true)
            };

            var settingsEditorDefinition = _boolSettingEditorDefinitionFactory.CreateInstance();

            settingsEditorDefinition.Initialize(Lang.CurveVisibility_DisplayName(), Lang.CurveVisibility_Description(), settingItems);

            return settingsEditorDefinition;
        }

        /// <summary>
        /// The criterion defaults to 10 and is bounded by 6 and 16, so the default lies inside the
        /// range. The table stores the same 10 under its SOaeCriteria key, and the two places must
        /// agree.
        /// </summary>
        public IReportElementSettingsEditorDefinition GetSoaeCriteriaReportElementSetting(string settingKey)
        {
            const double defaultValue = 10;
            const double minValue = 6;
            const double maxValue = 16;

            var settingsEditorDefinition = _doubleSettingEditorFactory.CreateInstance();
            // Unlike the color and visibility editors, the double editor takes the setting key
            // directly in Initialize rather than inside SettingEditorItem objects.
            settingsEditorDefinition.Initialize(
                settingKey,
                Lang.SoaeCriteriaDisplayName(),
                Lang.SoaeCriteriaDescription(),
                defaultValue,
                minValue,
                maxValue,
                true);

            return settingsEditorDefinition;
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The base name must equal the manifest name of the embedded resource file in this
            /// assembly; GetString then looks up keys for the current UI culture.
            /// </summary>
            private static readonly ResourceManager _rm = new ResourceManager(
                "IxbeVel.Oae.SePresentation.ReportElementDefinition.SeOaeReportElementSettingsProvider",
                typeof(SeOaeReportElementSettingsProvider).Assembly);

            public static string Curve1_DisplayName() => GetText("Curve1_DisplayName");

            public static string Curve2_DisplayName() => GetText("Curve2_DisplayName");

            public static string Curve3_DisplayName() => GetText("Curve3_DisplayName");

            public static string Curve4_DisplayName() => GetText("Curve4_DisplayName");

            public static string Curve5_DisplayName() => GetText("Curve5_DisplayName");

            public static string Curve6_DisplayName() => GetText("Curve6_DisplayName");

            public static string CurveColorCaption() => GetText("CurveColorCaption");

            public static string CurveColorDescription() => GetText("CurveColorDescription");

            public static string CurveVisibility_DisplayName() => GetText("CurveVisibility_DisplayName");

            public static string CurveVisibility_Description() => GetText("CurveVisibility_Description");

            public static string SoaeCriteriaDisplayName() => GetText("SoaeCriteriaDisplayName");

            public static string SoaeCriteriaDescription() => GetText("SoaeCriteriaDescription");

            /// <summary>
            /// ResourceManager.GetString returns null for a key absent from the resources, so this
            /// check turns a missing translation into an InvalidOperationException that names the
            /// key, instead of an empty caption.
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
    }
}
