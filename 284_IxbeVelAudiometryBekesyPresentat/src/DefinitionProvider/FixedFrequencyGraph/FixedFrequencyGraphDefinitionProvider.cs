/*
 * Defines the report element for the Bekesy fixed-frequency graph: it creates the element's view
 * model, supplies its default settings and registers the editors a user changes them with. The
 * constructor passes the display name and the "show only if content" texts to the base class
 * together with the bool editor factory, and keeps the other three factories for later calls.
 * RegisterSettingsEditors first lets the base class register its editors, then adds a graph-range
 * choice and a pair of translatable axis captions. GetElementDefinitions seeds only the graph
 * range, with the same value the editor offers first. All user-facing text comes from the nested
 * Lang class, which reads the assembly's resources.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.BekesyPresentation.ViewModel.FixedFrequencyGraph;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.BekesyPresentation.DefinitionProvider.FixedFrequencyGraph
{
    

    /// <summary>
    /// The keys in these attributes are the ones Lang looks up; a key that Lang uses but the
    /// resources lack makes GetText throw.
    /// </summary>
    [GenerateLangText("AxisCaption", "Axis Caption")]
    [GenerateLangText("AxisCaptionDescription", "The caption to show next to X-axis & Y-axis.(Leaving it empty will remove the caption)")]
    [GenerateLangText("XAxisCaptionSetting_DisplayName", "X-Axis")]
    [GenerateLangText("YAxisCaptionSetting_DisplayName", "Y-Axis")]
    [GenerateLangText("GraphTypeDisplayName", "Graph Range")]
    [GenerateLangText("GraphTypeDescription", "Select graph range.")]
    [GenerateLangText("FixedFrequencyGraph", "Standard Range")]
    [GenerateLangText("ExtendedFrequencyGraph", "Extended Range")]

    [GenerateLangText("Tag", "Audiometry Other")]
    [GenerateLangText("DisplayName", "Bekesy Fixed Frequency Graph")]
    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    [RegisterType(typeof (IReportElementDefinitionProvider))]
    [RegisterType(typeof (IReportElementSettingsProvider))]
    public class FixedFrequencyGraphDefinitionProvider : ElementDefinitionProviderBase
    {
        /// <summary>
        /// Used both as ElementType and as the type stamped on the default settings object, so the
        /// two always agree.
        /// </summary>
        private const string ELEMENT_TYPE = "IxbeVel.Audiometry.BekesyPresentation.DefinitionProvider.BekesyFixedFrequencyGraph";
        private const int ELEMENT_VERSION = 1;
        /// <summary>
        /// Produces a new fixed-frequency view model for each CreateElement call.
        /// </summary>
        private readonly IObjectFactory<IFixedFrequencyGraphViewModel> _factory;
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _stringAsEnumSettingEditor;
        private readonly IObjectFactory<ITranslatableSettingEditorDefinition> _translatableEditorDefinitionFactory;
        public override string ElementType => ELEMENT_TYPE;
        public override int ElementVersion => ELEMENT_VERSION;

        /// <summary>
        /// Key under which this element's "show only if content" flag is stored.
        /// </summary>
        public override string SettingKey => "ShowIfContentKey";

        /// <summary>
        /// Read through Lang on every access, so the tag follows the current UI culture.
        /// </summary>
        public override string Tag => Lang.Tag();

        /// <summary>
        /// The Lang calls in the base initializer run during construction, so a missing resource
        /// key makes the constructor throw.
        /// </summary>
        public FixedFrequencyGraphDefinitionProvider(
            IObjectFactory<IFixedFrequencyGraphViewModel> factory,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory,
            IObjectFactory<IStringAsEnumSettingEditorDefinition> stringAsEnumSettingEditor,
            IObjectFactory<ITranslatableSettingEditorDefinition> translatableEditorDefinitionFactory)
            : base(Lang.DisplayName(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            _factory = factory;
            _stringAsEnumSettingEditor = stringAsEnumSettingEditor;
            _translatableEditorDefinitionFactory = translatableEditorDefinitionFactory;
        }

        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            base.RegisterSettingsEditors(editorDefinitionRegistrator);

            // The list holds FixedFrequency first, so First() gives the same initial value that
            // GetDefaultSettings stores for "GraphType".
            var possibleValues = GetPossibleGraphTypeSettings();
            var graphTypeSetting = _stringAsEnumSettingEditor.CreateInstance();

            graphTypeSetting.Initialize("GraphType", Lang.GraphTypeDisplayName(), Lang.GraphTypeDescription(),
                possibleValues.First(), false, possibleValues.ToArray());

            editorDefinitionRegistrator.RegisterSettingsEditor(graphTypeSetting);

            editorDefinitionRegistrator.RegisterSettingsEditor(CreateAxisCaptionSettingEditor());
        }

        /// <summary>
        /// Only "GraphType" is set; the axis caption keys get no value here, and their editors
        /// start from an empty string.
        /// </summary>
        private ReportElementSettingsVO GetDefaultSettings()
        {
            // Stores the enum name as text, e.g. "FixedFrequency", the same string the editor
            // option for the standard range carries.
            var captionSettings = new ReportElementSettingsVO(ELEMENT_TYPE, ELEMENT_VERSION)
            .SetStringSetting("GraphType", GraphType.FixedFrequency.ToString());

            return captionSettings;
        }

        /// <summary>
        /// Pairs each enum name, the stored value, with its localized label; the order sets which
        /// option is the default.
        /// </summary>
        private IEnumerable<EnumSettingValueVO> GetPossibleGraphTypeSettings()
        {
            var possibleGraphTypes = new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(GraphType.FixedFrequency.ToString(), Lang.FixedFrequencyGraph()),
                new EnumSettingValueVO(GraphType.ExtendedFixedFrequency.ToString(),Lang.ExtendedFrequencyGraph())
            };
            return possibleGraphTypes;
        }

        private IReportElementSettingsEditorDefinition CreateAxisCaptionSettingEditor()
        {
            // Both captions start empty. The X caption is placed first in the array passed to
            // Initialize below.
            var yAxisCaptionSetting = new SettingEditorItem<string>("YAxisCaption", Lang.YAxisCaptionSetting_DisplayName(), string.Empty);
            var xAxisCaptionSetting = new SettingEditorItem<string>("XAxisCaption", Lang.XAxisCaptionSetting_DisplayName(), string.Empty);

            var captionEditor = _translatableEditorDefinitionFactory.CreateInstance();
            captionEditor.Initialize(Lang.AxisCaption(), Lang.AxisCaptionDescription(), new[] { xAxisCaptionSetting, yAxisCaptionSetting });
            return captionEditor;
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The base name must match the embedded resource name exactly, or lookups fail for
            /// every key.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager(
                "IxbeVel.Audiometry.BekesyPresentation.DefinitionProvider.FixedFrequencyGraph.FixedFrequencyGraphDefinitionProvider",
                typeof(FixedFrequencyGraphDefinitionProvider).Assembly);

            /// <summary>
            /// ResourceManager resolves the key for the current UI culture; a null result, as for
            /// an absent key, becomes an InvalidOperationException that names the key.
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

            public static string AxisCaption() => GetText("AxisCaption");
            public static string AxisCaptionDescription() => GetText("AxisCaptionDescription");
            public static string XAxisCaptionSetting_DisplayName() => GetText("XAxisCaptionSetting_DisplayName");
            public static string YAxisCaptionSetting_DisplayName() => GetText("YAxisCaptionSetting_DisplayName");
            public static string GraphTypeDisplayName() => GetText("GraphTypeDisplayName");
            public static string GraphTypeDescription() => GetText("GraphTypeDescription");
            public static string FixedFrequencyGraph() => GetText("FixedFrequencyGraph");
            public static string ExtendedFrequencyGraph() => GetText("ExtendedFrequencyGraph");
            public static string Tag() => GetText("Tag");
            public static string DisplayName() => GetText("DisplayName");
            public static string ShowOnlyDisplayName() => GetText("ShowOnlyDisplayName");
            public static string ShowOnlyDescription() => GetText("ShowOnlyDescription");
        }
    }
}
