/*
 * Describes the SOAE table report element to the report builder. It publishes one element
 * definition with a tag and default settings, creates the table view model on request, and
 * registers the editors that change those settings. GetDefaultSettings and RegisterSettingsEditors
 * use the same setting keys, so stored values and their editors stay linked only while both use
 * identical strings. The ear view mode editor is built here, while the color, visibility and SOAE
 * criterion editors come from ISeOaeReportElementSettingsProvider using this element's keys.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Oae.Interface;
using IxbeVel.Oae.SePresentation.ViewModel.SeTable;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Oae.SePresentation.ReportElementDefinition.SeTable
{
    using ReportElementDefinition = global::IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition;

    /// <summary>
    /// Registered under three interfaces, so the container can resolve this type whether a caller
    /// asks for element definitions, multipage definitions or settings providers. The
    /// GenerateLangText keys must match those read by Lang.
    /// </summary>
    [GenerateLangText("SeTable_Tag", "Otoacoustic Emission")]
    [GenerateLangText("Display_Name", "SOAE Table")]
    [GenerateLangText("SeTableViewModeStateDisplayName", "Ear")]
    [GenerateLangText("Left", "Left")]
    [GenerateLangText("Right", "Right")]
    [GenerateLangText("SeTableViewModeDescription", "Choose from which ear the table should show data for.")]
    [RegisterType(typeof(IMultipageElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class SeTableDefinitionProvider : IMultipageElementDefinitionProvider, IReportElementSettingsProvider
    {
        /// <summary>
        /// Produces the ISeTableViewModel that CreateElement returns as the report element.
        /// </summary>
        private readonly IObjectFactory<ISeTableViewModel> _factory;

        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingDefinitionFactory;

        /// <summary>
        /// Supplies the shared curve color, curve visibility and SOAE criterion editors, filled in
        /// with this element's own keys.
        /// </summary>
        private readonly ISeOaeReportElementSettingsProvider _seOaeReportElementSettingsProvider;

        /// <summary>
        /// Identifies this element type in the published definition and in the default settings
        /// built by GetDefaultSettings.
        /// </summary>
        private const string ELEMENT_TYPE = "IxbeVel.Oae.SePresentation.ReportElementDefinition.SeTable.SeTable";

        /// <summary>
        /// Exposed as ElementVersion and written together with ElementType into the default
        /// settings object.
        /// </summary>
        private const int SETTING_VERSION = 1;

        public string ElementType => ELEMENT_TYPE;

        public int ElementVersion => SETTING_VERSION;

        public SeTableDefinitionProvider(
            IObjectFactory<ISeTableViewModel> factory,
            IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingDefinitionFactory,
            ISeOaeReportElementSettingsProvider seOaeReportElementSettingsProvider)
        {
            _factory = factory;
            _enumSettingDefinitionFactory = enumSettingDefinitionFactory;
            _seOaeReportElementSettingsProvider = seOaeReportElementSettingsProvider;
        }

        /// <summary>
        /// Returns a single definition whose display name and tag come from resources, so a missing
        /// resource key throws here.
        /// </summary>
        public IEnumerable<ReportElementDefinition> GetDefinitions()
        {
            var tags = new List<string>
            {
                Lang.SeTable_Tag()
            };

            return new List<ReportElementDefinition>
            {
                new ReportElementDefinition(Lang.Display_Name(), ElementType, GetDefaultSettings(), tags)
            };
        }

        /// <summary>
        /// Each key here must equal the key its editor receives in RegisterSettingsEditors. The
        /// view mode is stored as the enum name, so its default is the string Left. The colors,
        /// visibility flags and the criterion of 10 repeat the defaults used in
        /// SeOaeReportElementSettingsProvider.
        /// </summary>
        private ReportElementSettingsVO GetDefaultSettings()
        {
            return new ReportElementSettingsVO(ElementType, ElementVersion)
                .SetStringSetting("SeTableViewMode", OaeViewMode.Left.ToString())
                .SetColorSetting("SeOaeCurve1Color", "#9400D3")
                .SetColorSetting("SeOaeCurve2Color", "#FF8C00")
                .SetColorSetting("SeOaeCurve3Color", "#87CEFA")
                .SetColorSetting("SeOaeCurve4Color", "#008000")
                .SetColorSetting("SeOaeCurve5Color", "#FF69B4")
                .SetColorSetting("SeOaeCurve6Color", "#FFFF00")
                .SetBooleanSetting("Curve1Visibility", true)
                .SetBooleanSetting("Curve2Visibility", true)
                .SetBooleanSetting("Curve3Visibility", true)
                .SetBooleanSetting("Curve4Visibility", true)
                .SetBooleanSetting("Curve5Visibility", true)
                .SetBooleanSetting("Curve6Visibility", true)
                .SetDoubleSetting("SOaeCriteria", 10);
        }

        /// <summary>
        /// Asks the factory for a view model each time an element is created; no settings are
        /// passed at this point.
        /// </summary>
        public IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        /// <summary>
        /// Registers four editors in order: the ear view mode, the six curve colors, the six curve
        /// visibilities and the SOAE criterion.
        /// </summary>
        public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            var seTableViewModeName = Lang.SeTableViewModeStateDisplayName();
            var seTableViewModeDescription = Lang.SeTableViewModeDescription();
            var seTableValidValues = GetValidSeTableViewModeValues();

            var settingsEditorDefinition = _enumSettingDefinitionFactory.CreateInstance();
            // The stored value is the enum name while the display text comes from Lang, so
            // renaming OaeViewMode members would make stored values stop matching any valid value.
            settingsEditorDefinition.Initialize(
                "SeTableViewMode",
                seTableViewModeName,
                seTableViewModeDescription,
                GetDefaultSeTableViewModeValue(),
                seTableValidValues.ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(settingsEditorDefinition);

            var curveColorReportElementSetting = _seOaeReportElementSettingsProvider.GetCurveColorReportElementSetting(
                    "SeOaeCurve1Color",
                    "SeOaeCurve2Color",
                    "SeOaeCurve3Color",
                    "SeOaeCurve4Color",
                    "SeOaeCurve5Color",
                    "SeOaeCurve6Color");
            editorDefinitionRegistrator.RegisterSettingsEditor(curveColorReportElementSetting);

            var curveVisibilityReportElementSetting = _seOaeReportElementSettingsProvider.GetCurveVisibilityReportElementSetting("Curve1Visibility", "Curve2Visibility", "Curve3Visibility", "Curve4Visibility", "Curve5Visibility", "Curve6Visibility");
            editorDefinitionRegistrator.RegisterSettingsEditor(curveVisibilityReportElementSetting);

            editorDefinitionRegistrator.RegisterSettingsEditor(_seOaeReportElementSettingsProvider.GetSoaeCriteriaReportElementSetting("SOaeCriteria"));
        }

        /// <summary>
        /// Accepts every definition without changing the settings passed in.
        /// </summary>
        public bool PrepareCreateElement(ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }

        /// <summary>
        /// Builds the same Left entry as the first item of GetValidSeTableViewModeValues, so the
        /// default is one of the valid values.
        /// </summary>
        private static EnumSettingValueVO GetDefaultSeTableViewModeValue()
        {
            return new EnumSettingValueVO(OaeViewMode.Left.ToString(), Lang.Left());
        }

        /// <summary>
        /// Offers the Left and Right members of OaeViewMode, each paired with its localized label.
        /// </summary>
        private List<EnumSettingValueVO> GetValidSeTableViewModeValues()
        {
            return new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(OaeViewMode.Left.ToString(), Lang.Left()),
                new EnumSettingValueVO(OaeViewMode.Right.ToString(), Lang.Right())
            };
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Reads from this class's own embedded resource file, separate from the one used by
            /// SeOaeReportElementSettingsProvider.
            /// </summary>
            private static readonly ResourceManager _rm = new ResourceManager(
                "IxbeVel.Oae.SePresentation.ReportElementDefinition.SeTable.SeTableDefinitionProvider",
                typeof(SeTableDefinitionProvider).Assembly);

            public static string SeTable_Tag() => GetText("SeTable_Tag");

            public static string Display_Name() => GetText("Display_Name");

            public static string SeTableViewModeStateDisplayName() => GetText("SeTableViewModeStateDisplayName");

            public static string Left() => GetText("Left");

            public static string Right() => GetText("Right");

            public static string SeTableViewModeDescription() => GetText("SeTableViewModeDescription");

            /// <summary>
            /// Throws InvalidOperationException naming the key when GetString returns null, instead
            /// of yielding a null label.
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
