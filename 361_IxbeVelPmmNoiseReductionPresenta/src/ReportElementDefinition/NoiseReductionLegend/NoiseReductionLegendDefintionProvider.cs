/*
 * Describes a report element for the noise reduction legend. It creates the element's view model
 * through an injected factory, builds the default settings value object stamped with the element
 * type and version, and registers the setting editors shown for the element. Editors are placed by
 * SettingsOrder values, not by the order of the registration calls. The setting keys used in the
 * default settings and in the editors must match. All user-visible texts come from the nested Lang
 * class, which reads a resource manager and throws if a key is absent.
 */
namespace IxbeVel.Pmm.NoiseReductionPresentation.ReportElementDefinition.NoiseReductionLegend
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Resources;
    using Jalvetro.Framework.DI.Interface;
    using Jalvetro.Framework.DI.Interface.Register;
    using IxbeVel.Pmm.NoiseReductionPresentation.ViewModel.NoiseReductionLegend;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
    using Jalvetro.Tools.CustomTool.Interface;

    /// <summary>
    /// Class providing definition for custom Noise Reduction Legend object and and settng editors.
    /// </summary>
    [GenerateLangText("NoiseReductionLegend", "Noise Reduction Legend")]
    [GenerateLangText("NoiseReductionLegendTag_PMM", "PMM")]
    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    [GenerateLangText("HeaderTextDisplayName", "Header Text")]
    [GenerateLangText("DefaultHeaderText", "Legend")]
    [GenerateLangText("HeaderTextDescription", "Change Header Text")]
    [GenerateLangText("CurveDifference1_DisplayName", "Curve 1-2")]
    [GenerateLangText("CurveDifference2_DisplayName", "Curve 3-4")]
    [GenerateLangText("CurveDifference3_DisplayName", "Curve 5-6")]
    [GenerateLangText("CurveVisibility_DisplayName", "Curve visibility")]
    [GenerateLangText("CurveVisibility_Description", "Defines the visibility of ear curve")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class NoiseReductionLegendDefintionProvider : ElementDefinitionProviderBase
    {

        #region Settings Order
        /// <summary>
        /// Each member's integer value (Ear = 0 through HeaderText = 4) is passed as the order
        /// argument to RegisterSettingsEditor. RegisterSettingsEditors registers the editors in a
        /// different sequence (colors, visibility, ear, fitting mode, header), so these values, not
        /// the call sequence, supply the order numbers. Inserting or reordering members renumbers
        /// every editor after the change.
        /// </summary>
        private enum SettingsOrder
        {
            Ear,
            FittingMode,
            CurveColors,
            CurveVisibility,
            HeaderText
        }
        #endregion Settings Order

        #region private int ELEMENT_VERSION
        /// <summary>
        /// Returned by ElementVersion and passed into the ReportElementSettingsVO built by
        /// GetDefaultSettings, so default settings carry this version.
        /// </summary>
        private const int ELEMENT_VERSION = 1;
        #endregion private int ELEMENT_VERSION

        #region private string ELEMENT_TYPE
        /// <summary>
        /// Returned by ElementType and used to construct the default settings value object, which
        /// ties those settings to this element kind.
        /// </summary>
        private const string ELEMENT_TYPE = "IxbeVel.Pmm.NoiseReductionPresentation.ReportElementDefinition.NoiseReductionLegend";
        #endregion private string ELEMENT_TYPE

        #region private IObjectFactory<INoiseRedecutionLegendViewModel> _factory
        /// <summary>
        /// Assigned only in the constructor. Each CreateElement call asks it for an instance, so
        /// the factory decides whether instances are shared.
        /// </summary>
        private IObjectFactory<INoiseRedecutionLegendViewModel> _factory;
        #endregion private IObjectFactory<INoiseRedecutionLegendViewModel> _factory

        #region private INoiseReductionElementSettingsProvider _settingProvider
        /// <summary>
        /// Supplies the ready-made editors for the curve colors, the ear selection and the fitting
        /// mode. This class only passes in the setting keys and the order numbers.
        /// </summary>
        private readonly INoiseReductionElementSettingsProvider _settingProvider;
        #endregion private INoiseReductionElementSettingsProvider _settingProvider

        #region private IObjectFactory<ITranslatableSettingEditorDefinition> _translatableSettingEditor
        /// <summary>
        /// Asked for a new translatable editor each time RegisterHeaderTextSettingEditor runs, and
        /// that editor is then initialized with the header text item.
        /// </summary>
        private readonly IObjectFactory<ITranslatableSettingEditorDefinition> _translatableSettingEditor;
        #endregion private IObjectFactory<ITranslatableSettingEditorDefinition> _translatableSettingEditor

        #region private IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorFactory
        /// <summary>
        /// The same factory is also handed to the base constructor along with the show-only texts.
        /// Here it builds the grouped curve visibility editor.
        /// </summary>
        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorFactory;
        #endregion private IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorFactory

        #region constructor NoiseReductionLegendDefintionProvider(IObjectFactory<INoiseRedecutionLegendViewModel> factory, IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory, INoiseReductionElementSettingsProvider settingProvider, IObjectFactory<ITranslatableSettingEditorDefinition> translatableSettingEditor)
        /// <summary>
        /// Creates an instance of <see cref="NoiseReductionLegendDefintionProvider"/>.
        /// </summary>
        /// <param name="factory">The view model factory.</param>
        /// <param name="boolSettingEditorDefinitionFactory">The bool setting editor factory.</param>
        /// <param name="settingProvider">The setting provider.</param>
        /// <param name="translatableSettingEditor">Translatable setting editor</param>
        public NoiseReductionLegendDefintionProvider(IObjectFactory<INoiseRedecutionLegendViewModel> factory, IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory, INoiseReductionElementSettingsProvider settingProvider, IObjectFactory<ITranslatableSettingEditorDefinition> translatableSettingEditor)
            : base(Lang.NoiseReductionLegend(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())

        {
            // The base call evaluates Lang.NoiseReductionLegend, ShowOnlyDisplayName and
            // ShowOnlyDescription before this body runs. If any of those resource keys is absent,
            // construction fails with InvalidOperationException from Lang.GetText.
            this._factory = factory;
            this._settingProvider = settingProvider;
            this._boolSettingEditorFactory = boolSettingEditorDefinitionFactory;
            this._translatableSettingEditor = translatableSettingEditor;
        }
        #endregion constructor NoiseReductionLegendDefintionProvider(IObjectFactory<INoiseRedecutionLegendViewModel> factory, IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory, INoiseReductionElementSettingsProvider settingProvider, IObjectFactory<ITranslatableSettingEditorDefinition> translatableSettingEditor)

        #region function CreateElement
        /// <summary>
        /// Creates an instance of <see cref="INoiseRedecutionLegendViewModel"/>.
        /// </summary>
        /// <returns>Returns an instance of <see cref="INoiseRedecutionLegendViewModel"/>.</returns>
        public override IReportElement CreateElement()
        {
            // The element is returned as IReportElement, although the factory produces the legend
            // view model interface.
            return this._factory.CreateInstance();
        }
        #endregion function CreateElement

        #region property ElementType
        /// <summary>
        /// Type of the Noise Reduction Legend element.
        /// </summary>
        public override string ElementType => ELEMENT_TYPE;
        #endregion property ElementType

        #region property ElementVersion
        /// <summary>
        /// Version number of the Noise Reduction Legend element.
        /// </summary>
        public override int ElementVersion => ELEMENT_VERSION;
        #endregion property ElementVersion

        #region function GetElementDefinitions
        /// <summary>
        /// Gets default <see cref="ReportElementSettingsVO"/> for a <see cref="INoiseRedecutionLegendViewModel"/>.
        /// </summary>
        /// <returns>Returns default settings for a <see cref="INoiseRedecutionLegendViewModel"/> instance.</returns>
        public override ReportElementSettingsVO GetElementDefinitions()
        {
            // Delegates to GetDefaultSettings, so each call returns a newly built settings object
            // rather than a cached one.
            return this.GetDefaultSettings();
        }
        #endregion function GetElementDefinitions

        #region function GetDefaultSettings
        /// <summary>
        /// Gets default setting for <see cref="INoiseRedecutionLegendViewModel"></see>.
        /// </summary>
        /// <returns>Returns default settings.</returns>
        private ReportElementSettingsVO GetDefaultSettings()
        {
            // The keys set here are the same keys the editors later edit: "HeaderText", "EarKey",
            // Curve1Color to Curve6Color, and only the odd visibility keys Curve1Visibility,
            // Curve3Visibility and Curve5Visibility, which match the three items in
            // RegisterCurveVisibilitySettingEditor. The header default is localized when this
            // runs. EarKey stores the enum name produced by Ear.Left.ToString(), not its numeric
            // value.
            return new ReportElementSettingsVO(this.ElementType, this.ElementVersion)
                .SetTranslatableSetting("HeaderText",Lang.DefaultHeaderText())
                .SetStringSetting("EarKey", IxbeVel.Pmm.Interface.Ear.Left.ToString())
                .SetColorSetting("Curve1Color", "#9400D3")
                .SetColorSetting("Curve2Color", "#FF8C00")
                .SetColorSetting("Curve3Color", "#87CEFA")
                .SetColorSetting("Curve4Color", "#008000")
                .SetColorSetting("Curve5Color", "#FF69B4")
                .SetColorSetting("Curve6Color", "#FFFF00")
                .SetBooleanSetting("Curve1Visibility", true)
                .SetBooleanSetting("Curve3Visibility", true)
                .SetBooleanSetting("Curve5Visibility", true);
        }
        #endregion function GetDefaultSettings

        #region function RegisterSettingsEditors
        /// <summary>
        /// Registers all settings editors used for <see cref="INoiseRedecutionLegendViewModel"/>.
        /// </summary>
        /// <param name="editorDefinitionRegistrator">The editor registrator registrator.</param>
        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Lets the base class register its own editors first, using the bool editor factory
            // and show-only texts it got in the constructor, before the element-specific editors
            // are added.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);

            // All six color keys go into one editor from the settings provider, registered with
            // order 2 (CurveColors). The key names must match those given defaults in
            // GetDefaultSettings.
            editorDefinitionRegistrator.RegisterSettingsEditor(this._settingProvider.GetCurveColorSetting(
                "Curve1Color",
                "Curve2Color",
                "Curve3Color",
                "Curve4Color",
                "Curve5Color",
                "Curve6Color"),
                (int)SettingsOrder.CurveColors);
            // Registers the single grouped visibility editor with order 3.
            this.RegisterCurveVisibilitySettingEditor(editorDefinitionRegistrator);

            // The key "EarKey" matches the default set in GetDefaultSettings. The editor gets
            // order 0, so it comes first in the order numbering even though it is registered after
            // the curve editors.
            editorDefinitionRegistrator.RegisterSettingsEditor(this._settingProvider.GetEarSetting("EarKey"), (int)SettingsOrder.Ear);
            // Uses the key "FittingMode" with order 1.
            editorDefinitionRegistrator.RegisterSettingsEditor(this._settingProvider.GetFittingModeSetting("FittingMode"), (int)SettingsOrder.FittingMode);
            // The header texts are resolved from Lang at each registration. The default value
            // passed here is the same localized text used for the "HeaderText" default in
            // GetDefaultSettings.
            this.RegisterHeaderTextSettingEditor(editorDefinitionRegistrator, Lang.HeaderTextDisplayName(), Lang.DefaultHeaderText(), Lang.HeaderTextDescription());
        }
        #endregion function RegisterSettingsEditors

        #region function RegisterHeaderTextSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator, string headerTextDisplayName, string defaultHeaderText, string headerTextDescription)
        /// <summary>
        /// Registers header text setting editor.
        /// </summary>
        /// <param name="editorDefinitionRegistrator">The editor registrator registrator.</param>
        /// <param name="headerTextDisplayName">Display name for header text setting.</param>
        /// <param name="defaultHeaderText">Default header text setting value.</param>
        /// <param name="headerTextDescription">Description for header text setting.</param>
        private void RegisterHeaderTextSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator, string headerTextDisplayName, string defaultHeaderText, string headerTextDescription)
        {
            // The key "HeaderText" must match the key written by SetTranslatableSetting in
            // GetDefaultSettings. The default text becomes the item's initial value.
            var textItem = new SettingEditorItem<string>("HeaderText", headerTextDisplayName, defaultHeaderText);
            // Gets a separate editor instance for each registration instead of keeping one in a
            // field.
            var settingEditor = this._translatableSettingEditor.CreateInstance();
            // The display name serves as both the editor's label and the item's label.
            settingEditor.Initialize(headerTextDisplayName, headerTextDescription, textItem);
            editorDefinitionRegistrator.RegisterSettingsEditor(settingEditor, (int)SettingsOrder.HeaderText);
        }
        #endregion function RegisterHeaderTextSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator, string headerTextDisplayName, string defaultHeaderText, string headerTextDescription)

        #region function RegisterCurveVisibilitySettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        /// <summary>
        /// Registers curve visibility setting editor.
        /// </summary>
        /// <param name="editorDefinitionRegistrator">The editor registrator registrator.</param>
        private void RegisterCurveVisibilitySettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // One bool editor groups all three visibility items, so they are registered under a
            // single order number.
            var boolSetting = this._boolSettingEditorFactory.CreateInstance();
            // Each odd-numbered curve key is paired with a pair label: Curve1Visibility with
            // CurveDifference1 ("Curve 1-2"), Curve3Visibility with CurveDifference2 ("Curve
            // 3-4"), and Curve5Visibility with CurveDifference3 ("Curve 5-6"). This is why the
            // even curve keys have no visibility setting.
            boolSetting.Initialize(Lang.CurveVisibility_DisplayName(), Lang.CurveVisibility_Description(),
                new SettingEditorItem<bool>("Curve1Visibility", Lang.CurveDifference1_DisplayName(), true, true),
                new SettingEditorItem<bool>("Curve3Visibility", Lang.CurveDifference2_DisplayName(), true, true),
                new SettingEditorItem<bool>("Curve5Visibility", Lang.CurveDifference3_DisplayName(), true, true));
            // Registered with order 3 (CurveVisibility), between the colors (2) and the header
            // text (4).
            editorDefinitionRegistrator.RegisterSettingsEditor(boolSetting, (int)SettingsOrder.CurveVisibility);
        }
        #endregion function RegisterCurveVisibilitySettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)

        #region property SettingKey
        /// <summary>
        /// Provides a settings key for the
        /// <see cref="IReportElement.IsVisible"/> property.
        /// </summary>
        public override string SettingKey => "ShowIfContent";
        #endregion property SettingKey

        #region property Tag
        /// <summary>
        /// Tag is used as an extension setting value for adding this item to element view
        /// </summary>
        public override string Tag => Lang.NoiseReductionLegendTag_PMM();
        #endregion property Tag

        #region class Lang
        /// <summary>
        /// Provides the localized texts of this element.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The base name is the full name of the enclosing class, looked up in that class's
            /// assembly. The generated resource texts named by the GenerateLangText attributes on
            /// the class are expected under this name. The manager is created once, when the static
            /// class is first used.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Pmm.NoiseReductionPresentation.ReportElementDefinition.NoiseReductionLegend.NoiseReductionLegendDefintionProvider", typeof(NoiseReductionLegendDefintionProvider).Assembly);

            /// <summary>
            /// Each accessor passes a key identical to one declared in a GenerateLangText
            /// attribute. Renaming a key on only one side causes GetText to throw at run time.
            /// </summary>
            public static string NoiseReductionLegend() => GetText("NoiseReductionLegend");

            public static string NoiseReductionLegendTag_PMM() => GetText("NoiseReductionLegendTag_PMM");

            public static string ShowOnlyDisplayName() => GetText("ShowOnlyDisplayName");

            public static string ShowOnlyDescription() => GetText("ShowOnlyDescription");

            public static string HeaderTextDisplayName() => GetText("HeaderTextDisplayName");

            public static string DefaultHeaderText() => GetText("DefaultHeaderText");

            public static string HeaderTextDescription() => GetText("HeaderTextDescription");

            public static string CurveDifference1_DisplayName() => GetText("CurveDifference1_DisplayName");

            public static string CurveDifference2_DisplayName() => GetText("CurveDifference2_DisplayName");

            public static string CurveDifference3_DisplayName() => GetText("CurveDifference3_DisplayName");

            public static string CurveVisibility_DisplayName() => GetText("CurveVisibility_DisplayName");

            public static string CurveVisibility_Description() => GetText("CurveVisibility_Description");

            private static string GetText(string key)
            {
                // ResourceManager.GetString resolves the key for the current UI culture, falling
                // back to the neutral resources. It returns null when the key exists in none of
                // them.
                var text = _rm.GetString(key);
                // Treating null as an error makes a missing text fail at once with the key named
                // in the message, instead of producing an empty label or header. For example, a
                // missing "HeaderTextDisplayName" stops RegisterSettingsEditors at the header
                // editor step.
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }

                return text;
            }
        }
        #endregion class Lang
    }
}
