/*
 * Defines the report element for the Bekesy sweep graph: it creates the sweep view model, supplies
 * default settings and registers the editors for them. The constructor hands the display name, the
 * "show only if content" texts and the bool editor factory to the base class, and keeps the
 * view-model, enum-editor and translatable-editor factories. RegisterSettingsEditors calls the
 * base first, then registers three editors in turn: translatable axis captions, a graph-range
 * choice and a Y-axis side choice. GetElementDefinitions fills in the localized default captions
 * and the standard graph range under the same keys those editors use. Every text comes from the
 * nested Lang class through the assembly's resources.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.BekesyPresentation.ViewModel.SweepGraph;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.BekesyPresentation.DefinitionProvider.SweepGraph
{
    
    [GenerateLangText("Tag", "Audiometry Other")]
    [GenerateLangText("DisplayName", "Bekesy Sweep Graph")]
    [GenerateLangText("ShowIfContentDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyIfContentDescription", "Show element only if data is available")]

    [GenerateLangText("ExtendedGraphDisplayName", "Extended Range")]
    [GenerateLangText("NoramalGraphDisplayName", "Standard Range")]
    [GenerateLangText("GraphType", "Graph Range")]
    [GenerateLangText("GraphTypeDescription", "Select the graph range to be displayed")]

    [GenerateLangText("AxisCaption", "Axis Caption")]
    [GenerateLangText("AxisCaptionDescription", "The caption to show next to X-axis & Y-axis.(Leaving it empty will remove the caption)")]
    [GenerateLangText("YAxisCaptionSetting_DisplayName", "Y-Axis")]
    [GenerateLangText("XAxisCaptionSetting_DisplayName", "X-Axis")]
    [GenerateLangText("DefaultYAxisCaption", "Hearing level (dB)")]
    [GenerateLangText("DefaultXAxisCaption", "Frequency (Hz)")]

    [GenerateLangText("YAxisLabelPlacementName", "Y-Axis labels Placement")]
    [GenerateLangText("YAxisLabelPlacementDescription", "Select the side on which the Y-Axis is to be displayed. (Applicable only to Extended Graph Range.)")]
    [GenerateLangText("YAxisLeftSide", "Left Side")]
    [GenerateLangText("YAxisRightSide", "Right Side")]

    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    // ReSharper disable once ClassNamingConvention
    public class SweepGraphDefinitionProvider : ElementDefinitionProviderBase
    {
        // Assigned only in the constructor and used again each time RegisterSettingsEditors runs.
        private IObjectFactory<ITranslatableSettingEditorDefinition> _translatableSettingEditor;
        private IObjectFactory<IStringAsEnumSettingEditorDefinition> _stringAsEnumSettingEditor;

        private readonly IObjectFactory<ISweepGraphViewModel> _factory;
        // Returned as ElementType and also written into the default settings object, so both carry
        // the same identifier and version.
        private readonly string elementType = "IxbeVel.Audiometry.BekesyPresentation.DefinitionProvider.SweepGraph";
        private readonly int elementVersion = 1;

        // The Lang calls in the base initializer run at construction, so a missing resource key
        // makes the constructor throw.
        public SweepGraphDefinitionProvider(
            IObjectFactory<ISweepGraphViewModel> factory,
            IObjectFactory<IStringAsEnumSettingEditorDefinition> stringAsEnumSettingEditor,
            IObjectFactory<ITranslatableSettingEditorDefinition> translatableSettingEditor,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory)
            : base(Lang.DisplayName(), boolSettingEditorDefinitionFactory, Lang.ShowIfContentDisplayName(), Lang.ShowOnlyIfContentDescription())
        {
            _factory = factory;
            _translatableSettingEditor = translatableSettingEditor;
            _stringAsEnumSettingEditor = stringAsEnumSettingEditor;
        }

        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        // These expose the same two field values that GetDefaultDefinitions uses to build the
        // settings object.
        public override string ElementType => elementType;
        public override int ElementVersion => elementVersion;

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultDefinitions();
        }

        // The base class registers its editors first; the three editors below follow in this fixed
        // order, each built fresh from its factory per call.
        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            base.RegisterSettingsEditors(editorDefinitionRegistrator);

            RegisterCaptionSettings(editorDefinitionRegistrator);
            RegisterGraphTypeSettingEditor(editorDefinitionRegistrator);
            RegisterYAxisSideSetting(editorDefinitionRegistrator);
        }

        // LeftSide comes first in the list, so it is the editor's initial value. The stored value
        // is the enum name, e.g. "LeftSide", and the UI shows the localized label.
        private void RegisterYAxisSideSetting(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            var possibleGraphTypes = new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(YAxisSide.LeftSide.ToString(), Lang.YAxisLeftSide()),
                new EnumSettingValueVO(YAxisSide.RightSide.ToString(), Lang.YAxisRightSide()),
            };

            var graphTypeSetting = _stringAsEnumSettingEditor.CreateInstance();
            // Stored under "YAxisSideSettingKey"; the same enum editor factory makes a separate
            // instance here and for the graph range.
            graphTypeSetting.Initialize("YAxisSideSettingKey", Lang.YAxisLabelPlacementName(), Lang.YAxisLabelPlacementDescription(),
                possibleGraphTypes.First(), possibleGraphTypes.ToArray());

            editorDefinitionRegistrator.RegisterSettingsEditor(graphTypeSetting);
        }

        // Standard is listed first and so becomes the initial value, which matches what
        // GetDefaultDefinitions stores for "GraphTypeKey".
        private void RegisterGraphTypeSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            var possibleGraphTypes = new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(GraphTypes.Standard.ToString(), Lang.NoramalGraphDisplayName()),
                new EnumSettingValueVO(GraphTypes.ExtendedGraph.ToString(), Lang.ExtendedGraphDisplayName()),
            };

            var graphTypeSetting = _stringAsEnumSettingEditor.CreateInstance();
            graphTypeSetting.Initialize("GraphTypeKey", Lang.GraphType(), Lang.GraphTypeDescription(),
                possibleGraphTypes.First(), possibleGraphTypes.ToArray());

            editorDefinitionRegistrator.RegisterSettingsEditor(graphTypeSetting);
        }

        // Caption editors start from the localized defaults, not from empty text, and use the same
        // keys that GetDefaultDefinitions fills. The X caption is passed first.
        private void RegisterCaptionSettings(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            var yAxisCaptionSetting = new SettingEditorItem<string>("YAxisCaptionKey", Lang.YAxisCaptionSetting_DisplayName(), Lang.DefaultYAxisCaption());
            var xAxisCaptionSetting = new SettingEditorItem<string>("XAxisCaptionKey", Lang.XAxisCaptionSetting_DisplayName(), Lang.DefaultXAxisCaption());

            var captionSettingEditor = _translatableSettingEditor.CreateInstance();
            captionSettingEditor.Initialize(Lang.AxisCaption(), Lang.AxisCaptionDescription(),
                new[] { xAxisCaptionSetting, yAxisCaptionSetting });

            editorDefinitionRegistrator.RegisterSettingsEditor(captionSettingEditor);
        }

        // Each Set call returns the settings object, so the chain fills both caption keys with
        // localized text and stores "Standard" as the graph range.
        private ReportElementSettingsVO GetDefaultDefinitions()
        {
            var captionSettings = new ReportElementSettingsVO(elementType, elementVersion)
                .SetTranslatableSetting("YAxisCaptionKey", Lang.DefaultYAxisCaption())
                .SetTranslatableSetting("XAxisCaptionKey", Lang.DefaultXAxisCaption())
                .SetStringSetting("GraphTypeKey", GraphTypes.Standard.ToString());

            return captionSettings;
        }

        // Key under which this element's "show only if content" flag is stored; it differs from
        // the fixed-frequency element's key.
        public override string SettingKey => "ShowIfContent";

        // Read through Lang on every access, so the tag follows the current UI culture.
        public override string Tag => Lang.Tag();

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The base name must equal the embedded resource's name, or no key can be found.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager(
                "IxbeVel.Audiometry.BekesyPresentation.DefinitionProvider.SweepGraph.SweepGraphDefinitionProvider",
                typeof(SweepGraphDefinitionProvider).Assembly);

            /// <summary>
            /// ResourceManager looks the key up for the current UI culture; a null result, as for
            /// an absent key, is turned into an InvalidOperationException naming that key.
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

            /// <summary>
            /// Each accessor reads its resource again on every call; nothing is cached here.
            /// </summary>
            public static string Tag() => GetText("Tag");
            public static string DisplayName() => GetText("DisplayName");
            public static string ShowIfContentDisplayName() => GetText("ShowIfContentDisplayName");
            public static string ShowOnlyIfContentDescription() => GetText("ShowOnlyIfContentDescription");
            public static string ExtendedGraphDisplayName() => GetText("ExtendedGraphDisplayName");
            public static string NoramalGraphDisplayName() => GetText("NoramalGraphDisplayName");
            public static string GraphType() => GetText("GraphType");
            public static string GraphTypeDescription() => GetText("GraphTypeDescription");
            public static string AxisCaption() => GetText("AxisCaption");
            public static string AxisCaptionDescription() => GetText("AxisCaptionDescription");
            public static string YAxisCaptionSetting_DisplayName() => GetText("YAxisCaptionSetting_DisplayName");
            public static string XAxisCaptionSetting_DisplayName() => GetText("XAxisCaptionSetting_DisplayName");
            public static string DefaultYAxisCaption() => GetText("DefaultYAxisCaption");
            public static string DefaultXAxisCaption() => GetText("DefaultXAxisCaption");
            public static string YAxisLabelPlacementName() => GetText("YAxisLabelPlacementName");
            public static string YAxisLabelPlacementDescription() => GetText("YAxisLabelPlacementDescription");
            public static string YAxisLeftSide() => GetText("YAxisLeftSide");
            public static string YAxisRightSide() => GetText("YAxisRightSide");
        }
    }
}
