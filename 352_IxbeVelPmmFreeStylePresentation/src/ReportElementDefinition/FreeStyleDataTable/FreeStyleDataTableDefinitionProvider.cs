/*
 * Provides a report builder with a FreeStyle data table element: it creates the element's view
 * model through an injected factory, builds the element's default settings, and registers one
 * editor per setting. The setting keys and default values written by GetDefaultSettings must match
 * those the editors in RegisterSettingsEditors are initialized with, for example
 * "FrequencyWeighting" and "FreeStyleCurve1Color" to "FreeStyleCurve6Color". The base class
 * receives the bool, enum and translatable editor factories together with the show-only-if-content
 * texts, and its RegisterSettingsEditors runs before this class adds its own editors. Every
 * displayed text comes from the nested Lang class, which throws when a resource key cannot be
 * found.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.FreeStyleConfigurationModel.Interface;
using IxbeVel.Pmm.FreeStylePresentation.ViewModel.FreeStyleDataTable;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface;

namespace IxbeVel.Pmm.FreeStylePresentation.ReportElementDefinition.FreeStyleDataTable
{
    // Each key/text pair declared here matches a Lang accessor below that reads the same key from
    // the resource manager; a key that Lang reads but the resources lack makes GetText throw at
    // runtime.
    [GenerateLangText("FreeStyleDataTable", "FreeStyle Data Table")]
    [GenerateLangText("FreeStyleDataTable_Tag", "PMM")]
    [GenerateLangText("ShowOnlyIfContent", "Show Only If content")]
    [GenerateLangText("ShowOnlyIfContent_Description", "Show element only if data is available")]
    [GenerateLangText("HeaderTextDisplayName", "Header Text")]
    [GenerateLangText("DefaultHeaderText", "FreeStyle Data Table")]
    [GenerateLangText("HeaderTextDescription", "Change Header Text")]
    [GenerateLangText("FrequencyWeightingDisplayName", "Frequency weighting")]
    [GenerateLangText("FrequencyWeightingDescription", "Set the type of frequency weighting used in response view mode. All values are adjusted as per the selected weighting.")]
    [GenerateLangText("FrequencyWeighting_None", "None")]
    [GenerateLangText("FrequencyWeighting_AWeighting", "A Weighting")]
    [GenerateLangText("Curve1_DisplayName", "Curve 1")]
    [GenerateLangText("Curve2_DisplayName", "Curve 2")]
    [GenerateLangText("Curve3_DisplayName", "Curve 3")]
    [GenerateLangText("Curve4_DisplayName", "Curve 4")]
    [GenerateLangText("Curve5_DisplayName", "Curve 5")]
    [GenerateLangText("Curve6_DisplayName", "Curve 6")]
    [GenerateLangText("CurveColor_DisplayName", "Curve Colors")]
    [GenerateLangText("CurveColor_Description", "Change the color that is used for curves.")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class FreeStyleDataTableDefinitionProvider : FreeStyleDefinitionProviderBase
    {
        #region Constructor
        // Both constants are exposed through ElementType and ElementVersion and are stamped into
        // the ReportElementSettingsVO that GetDefaultSettings builds.
        private const int ELEMENT_VERSION = 1;
        private const string ELEMENT_TYPE = "IxbeVel.Pmm.FreeStylePresentation.ReportElementDefinition.FreeStyleDataTable";

        // Kept for CreateElement, which asks this factory for the view model on each call.
        private readonly IObjectFactory<IFreeStyleDataTableViewModel> _factory;
        // The base class also receives this factory, but this class keeps its own reference to
        // build the frequency weighting editor.
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingEditorFactory;
        private readonly IObjectFactory<IColorSettingsEditorDefinition> _colorSettingEditorDefinitionFactory;
        // The Lang calls in the base initializer run during construction, so a missing resource
        // string fails here rather than later.
        public FreeStyleDataTableDefinitionProvider(IObjectFactory<IFreeStyleDataTableViewModel> factory, IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorFactory, IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingEditorFactory, IObjectFactory<ITranslatableSettingEditorDefinition> stringSettingEditorFactory, IObjectFactory<IColorSettingsEditorDefinition> colorSettingEditorDefinitionFactory)
            : base(Lang.FreeStyleDataTable(), boolSettingEditorFactory, Lang.ShowOnlyIfContent(), Lang.ShowOnlyIfContent_Description(), enumSettingEditorFactory, stringSettingEditorFactory)
        {
            _factory = factory;
            _enumSettingEditorFactory = enumSettingEditorFactory;
            _colorSettingEditorDefinitionFactory = colorSettingEditorDefinitionFactory;
        }
        #endregion
        #region Public Properties
        public override string ElementType
        {
            get { return ELEMENT_TYPE; }
        }

        public override int ElementVersion
        {
            get { return ELEMENT_VERSION; }
        }

        /// <summary>
        /// String key to "ShowOnlyIfContent" setting
        /// </summary>
        public override string SettingKey
        {
            // The key under which the show-only-if-content setting is stored; the value is fixed
            // and is not derived from ElementType.
            get { return "ShowIfContentKey"; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Creates the view model of the report element.
        /// </summary>
        public override IReportElement CreateElement()
        {
            // Delegates wholly to the injected factory; no settings are applied to the view model
            // here.
            return _factory.CreateInstance();
        }

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            // A new settings object is built on every call, so callers can change the result
            // without affecting later calls.
            return GetDefaultSettings();
        }

        /// <summary>
        /// Creates and registers one setting editor per setting value.
        /// </summary>
        /// <remarks>
        /// This method needs to be synchronized with GetElementDefinitions(). 
        /// For each setting in GetElementDefinitions() a matching IReportElementSettingsEditorDefinition object for reading the setting value should be created. 
        /// The type of name of the setting (external key) should be the same for IReportElementSettingsEditorDefinition and ReportElementSettingsVO.
        /// </remarks>
        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The base editors are registered first; after that, each editor passes a
            // SettingsOrder value as its order number, so the sequence of calls below does not set
            // the order number.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
            RegisterHeaderTextSettingEditor(editorDefinitionRegistrator, Lang.HeaderTextDisplayName(), Lang.DefaultHeaderText(), Lang.HeaderTextDescription(), (int)SettingsOrder.HeaderText);
            // The literal keys "EarState", "FittingMode", "ViewMode" and "Scale" must stay
            // identical to those used in GetDefaultSettings, or an editor will read a setting that
            // the defaults never wrote.
            RegisterEarStateSettingEditor(editorDefinitionRegistrator, "EarState", (int)SettingsOrder.Ear);
            RegisterFittingModeSettingEditor(editorDefinitionRegistrator, "FittingMode", (int)SettingsOrder.FittingMode);
            RegisterViewModeSettingEditor(editorDefinitionRegistrator, "ViewMode", (int)SettingsOrder.ViewMode);
            RegisterScaleSettingEditor(editorDefinitionRegistrator, "Scale", (int)SettingsOrder.Scale);
            RegisterFrequencyWeighting(editorDefinitionRegistrator);
            RegisterCurveColorSettingEditor(editorDefinitionRegistrator);
        }
        #endregion

        #region Private Method
        // Protected virtual so a derived provider can supply a different color editor; the six
        // default hex values repeat those in GetDefaultSettings, so changing a curve color means
        // editing both places.
        protected virtual void RegisterCurveColorSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            var settingsEditor = _colorSettingEditorDefinitionFactory.CreateInstance();
            settingsEditor.Initialize(Lang.CurveColor_DisplayName(), Lang.CurveColor_Description(),
                new SettingEditorItem<string>("FreeStyleCurve1Color", Lang.Curve1_DisplayName(), "#9400D3", true),
                new SettingEditorItem<string>("FreeStyleCurve2Color", Lang.Curve2_DisplayName(), "#FF8C00", true),
                new SettingEditorItem<string>("FreeStyleCurve3Color", Lang.Curve3_DisplayName(), "#87CEFA", true),
                new SettingEditorItem<string>("FreeStyleCurve4Color", Lang.Curve4_DisplayName(), "#008000", true),
                new SettingEditorItem<string>("FreeStyleCurve5Color", Lang.Curve5_DisplayName(), "#FF69B4", true),
                new SettingEditorItem<string>("FreeStyleCurve6Color", Lang.Curve6_DisplayName(), "#FFFF00", true)
                );
            editorDefinitionRegistrator.RegisterSettingsEditor(settingsEditor, (int)SettingsOrder.CurveColors);
        }

        private void RegisterFrequencyWeighting(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The array always has two entries, so First() cannot throw; it yields None, which
            // matches the "FrequencyWeighting" default in GetDefaultSettings.
            var validValues = GetValidFrequencyWeighting();
            var settingsEditor = _enumSettingEditorFactory.CreateInstance();
            settingsEditor.Initialize("FrequencyWeighting", Lang.FrequencyWeightingDisplayName(), Lang.FrequencyWeightingDescription(),
                validValues.First(), true, validValues);
            editorDefinitionRegistrator.RegisterSettingsEditor(settingsEditor, (int)SettingsOrder.FrequencyWeighting);
        }

        private ReportElementSettingsVO GetDefaultSettings()
        {
            // Each setter returns the settings object, which lets the chain write header text,
            // ear, fitting mode, scale, view mode, frequency weighting and six curve colors; enum
            // defaults are stored as their ToString names, e.g. "Left" for Ear.Left.
            return new ReportElementSettingsVO(ElementType, ElementVersion).SetTranslatableSetting("HeaderText", Lang.DefaultHeaderText())
                .SetStringSetting("EarState", Ear.Left.ToString())
                .SetStringSetting("FittingMode", FittingMode.FreeField.ToString())
                .SetStringSetting("Scale", Scale.Scale_30dB.ToString())
                .SetStringSetting("ViewMode", ViewModes.Hearing.ToString())
                .SetStringSetting("FrequencyWeighting", FrequencyWeighting.None.ToString())
                .SetColorSetting("FreeStyleCurve1Color", "#9400D3")
                .SetColorSetting("FreeStyleCurve2Color", "#FF8C00")
                .SetColorSetting("FreeStyleCurve3Color", "#87CEFA")
                .SetColorSetting("FreeStyleCurve4Color", "#008000")
                .SetColorSetting("FreeStyleCurve5Color", "#FF69B4")
                .SetColorSetting("FreeStyleCurve6Color", "#FFFF00");
        }

        // The order of entries matters: the first one becomes the editor's default value, and each
        // stored value is the enum name paired with its translated label.
        private EnumSettingValueVO[] GetValidFrequencyWeighting()
        {
            return new List<EnumSettingValueVO>
                       {
                           new EnumSettingValueVO(FrequencyWeighting.None.ToString(), Lang.FrequencyWeighting_None()),
                           new EnumSettingValueVO(FrequencyWeighting.AWeighting.ToString(), Lang.FrequencyWeighting_AWeighting())
                       }.ToArray();
        }
        #endregion

        #region Lang
        // Excluded from coverage because it only wraps resource lookups.
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The resource base name is the provider's full type name, so the resources must be
            /// embedded under that name in the same assembly as the provider.
            /// </summary>
            private static readonly ResourceManager _rm = new ResourceManager("IxbeVel.Pmm.FreeStylePresentation.ReportElementDefinition.FreeStyleDataTable.FreeStyleDataTableDefinitionProvider", typeof(FreeStyleDataTableDefinitionProvider).Assembly);

            /// <summary>
            /// Each accessor forwards its own name as the resource key; renaming a method without
            /// renaming the key string leaves the lookup unchanged.
            /// </summary>
            public static string FreeStyleDataTable() { return GetText("FreeStyleDataTable"); }
            public static string FreeStyleDataTable_Tag() { return GetText("FreeStyleDataTable_Tag"); }
            public static string ShowOnlyIfContent() { return GetText("ShowOnlyIfContent"); }
            public static string ShowOnlyIfContent_Description() { return GetText("ShowOnlyIfContent_Description"); }
            public static string HeaderTextDisplayName() { return GetText("HeaderTextDisplayName"); }
            public static string DefaultHeaderText() { return GetText("DefaultHeaderText"); }
            public static string HeaderTextDescription() { return GetText("HeaderTextDescription"); }
            public static string FrequencyWeightingDisplayName() { return GetText("FrequencyWeightingDisplayName"); }
            public static string FrequencyWeightingDescription() { return GetText("FrequencyWeightingDescription"); }
            public static string FrequencyWeighting_None() { return GetText("FrequencyWeighting_None"); }
            public static string FrequencyWeighting_AWeighting() { return GetText("FrequencyWeighting_AWeighting"); }
            public static string Curve1_DisplayName() { return GetText("Curve1_DisplayName"); }
            public static string Curve2_DisplayName() { return GetText("Curve2_DisplayName"); }
            public static string Curve3_DisplayName() { return GetText("Curve3_DisplayName"); }
            public static string Curve4_DisplayName() { return GetText("Curve4_DisplayName"); }
            public static string Curve5_DisplayName() { return GetText("Curve5_DisplayName"); }
            public static string Curve6_DisplayName() { return GetText("Curve6_DisplayName"); }
            public static string CurveColor_DisplayName() { return GetText("CurveColor_DisplayName"); }
            public static string CurveColor_Description() { return GetText("CurveColor_Description"); }

            /// <summary>
            /// Looks the key up in the resource manager for the current UI culture.
            /// </summary>
            private static string GetText(string key)
            {
                var text = _rm.GetString(key);
                // A missing key surfaces as an exception naming the key instead of passing null
                // into the settings and editor definitions.
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }
        }
        #endregion

        #region SettingEditor
        // Members take the implicit values 0 to 6 in declaration order, e.g. Ear is 0,
        // FrequencyWeighting is 3 and HeaderText is 6; these are the order numbers given to the
        // editors, so reordering the members changes every editor's position.
        private enum SettingsOrder
        {
            Ear,
            ViewMode,
            FittingMode,
            FrequencyWeighting,
            Scale,
            CurveColors,
            HeaderText
        }
        #endregion
    }
}
