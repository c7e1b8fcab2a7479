/*
 * Describes the loudness scaling table element to the report builder. It supplies one definition
 * with default settings, creates the element's view model through an injected factory, and
 * registers three settings editors: ear, marker size and the X/Y axis captions. The setting keys
 * and default values used by the editors must match the ones written by GetDefaultSettings,
 * because both describe the same stored settings. All display text comes from the nested Lang
 * class, which reads a resource file named after this type and throws when a key is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.LoudnessScalingPresentation.Interface;
using IxbeVel.Audiometry.LoudnessScalingPresentation.ViewModel.LSTable;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;
using NorsaVel.Utilities;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Audiometry.LoudnessScalingPresentation.ReportElementDefinition.LSTable
{
    /// <summary>
    /// Settings editor provider for the LSTable element.
    /// </summary>
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    [RegisterType(typeof(IMultipageElementDefinitionProvider))]
    [GenerateLangText("LSTable", "Loudness Scaling Table")]
    [GenerateLangText("CategoryTag", "Audiometry Other")]
    [GenerateLangText("EarStateDisplayName", "Ear")]
    [GenerateLangText("EarStateDescription", "Select ear to show data for")]
    [GenerateLangText("ChidrenCountDisplayName", "Maximum no. of rows")]
    [GenerateLangText("ChidrenCountDescription", "Sets maxinum number of rows to be displayed after Contour Graph.")]
    [GenerateLangText("MarkerSizeDisplayName", "Define symbol size")]
    [GenerateLangText("MarkerSizeDescription", "Defines graph symbol size")]
    [GenerateLangText("AxisCaption", "Axis Caption")]
    [GenerateLangText("AxisCaptionDescription", "The caption to show next to X-axis & Y-axis.(Leaving it empty will remove the caption)")]
    [GenerateLangText("YAxisCaptionSetting_DisplayName", "Y-Axis")]
    [GenerateLangText("XAxisCaptionSetting_DisplayName", "X-Axis")]

    public class LSTableDefinitionProvider : IMultipageElementDefinitionProvider, IReportElementSettingsProvider
    {
        /// <summary>
        /// Creates the report element itself; each CreateElement call returns whatever this
        /// factory's CreateInstance produces.
        /// </summary>
        private readonly IObjectFactory<ILSContourGroupViewModel> _lsTableObjectFactory;
        /// <summary>
        /// Supplies the string-backed enum editor used for the ear setting.
        /// </summary>
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingDefinitionFactory;
        private readonly IObjectFactory<IDoubleSettingEditorDefinition> _doubleSettingEditorDefinitionFactory;
        private readonly IObjectFactory<ITranslatableSettingEditorDefinition> _translatableEditorDefinitionFactory;

        /// <summary>
        /// Looks up localized display names for EarState values in LoudnessScalingResources; these
        /// names are shown in the ear editor.
        /// </summary>
        private readonly EnumResourceProvider<EarState> _earResourceProvider = new EnumResourceProvider<EarState>(typeof(LoudnessScalingResources));
        
        /// <summary>
        /// Identifies this element type. It is stamped into the default settings together with
        /// ElementVersion, so changing either value changes how stored settings are tagged.
        /// </summary>
        public string ElementType => "IxbeVel.Audiometry.LoudnessScalingPresentation.ReportElementDefinition.LSTable";
        
        public int ElementVersion => 1;

        public LSTableDefinitionProvider(IObjectFactory<ILSContourGroupViewModel> lsTableObjectFactory, IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingDefinitionFactory, IObjectFactory<IDoubleSettingEditorDefinition> doubleSettingEditorDefinitionFactory, IObjectFactory<ITranslatableSettingEditorDefinition> translatableEditorDefinitionFactory)
        {
            _lsTableObjectFactory = lsTableObjectFactory;
            _enumSettingDefinitionFactory = enumSettingDefinitionFactory;
            _doubleSettingEditorDefinitionFactory = doubleSettingEditorDefinitionFactory;
            _translatableEditorDefinitionFactory = translatableEditorDefinitionFactory;
        }

        /// <summary>
        /// Returns exactly one definition, built from the translated name, ElementType, a fresh set
        /// of defaults and one category. Each call reads the strings through Lang, so a missing
        /// resource throws here.
        /// </summary>
        public IEnumerable<IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition> GetDefinitions()
        {
            var categories = new List<string> {Lang.CategoryTag()};
            
            return new List<IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition> {new IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition(Lang.LSTable(), ElementType, GetDefaultSettings(), categories)};
        }

        public IReportElement CreateElement()
        {
            return _lsTableObjectFactory.CreateInstance();
        }

        /// <summary>
        /// Accepts every definition and leaves the settings untouched, so element creation is never
        /// blocked at this step.
        /// </summary>
        public bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }

        /// <summary>
        /// Registers the three editors in a fixed order: ear, marker size, then axis captions.
        /// </summary>
        public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            RegisterEarStateSettingEditor(editorDefinitionRegistrator);
            RegisterMarkerSizeSettingEditor(editorDefinitionRegistrator);
            RegisterAxisCaptionEditor(editorDefinitionRegistrator);
        }

        private void RegisterEarStateSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Each option pairs the enum name, which is the value stored in settings (for example
            // "Left"), with its localized label.
            var earStateEnumSetting = new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(EarState.Left.ToString(), _earResourceProvider.GetString(EarState.Left)),
                new EnumSettingValueVO(EarState.Right.ToString(), _earResourceProvider.GetString(EarState.Right)),
                new EnumSettingValueVO(EarState.Both.ToString(), _earResourceProvider.GetString(EarState.Both))
            };

            var earStateEnumSettingDefinition = _enumSettingDefinitionFactory.CreateInstance();
            // The key is "EarState", which is the same string that
            // nameof(LSContourGroupViewModel.EarState) gives in GetDefaultSettings. The first
            // option, Left, is passed here and is also the stored default.
            earStateEnumSettingDefinition.Initialize(nameof(ILSContourGroupViewModel.EarState), Lang.EarStateDisplayName(), Lang.EarStateDescription(), earStateEnumSetting.First(), earStateEnumSetting.ToArray());

            editorDefinitionRegistrator.RegisterSettingsEditor(earStateEnumSettingDefinition);
        }

        private void RegisterMarkerSizeSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            var markerSizeDblSettingEditorDefinition = _doubleSettingEditorDefinitionFactory.CreateInstance();
            // The key and the value 18 must stay identical to the double setting written in
            // GetDefaultSettings, otherwise the editor and the stored default disagree.
            markerSizeDblSettingEditorDefinition.Initialize("MakerSizeSettingKey", Lang.MarkerSizeDisplayName(), Lang.MarkerSizeDescription(), 18, 2, 50);

            editorDefinitionRegistrator.RegisterSettingsEditor(markerSizeDblSettingEditorDefinition);
        }

        private void RegisterAxisCaptionEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Both captions default to an empty string, matching the defaults in
            // GetDefaultSettings.
            var yAxisCaptionSettingEditorDefinition = new SettingEditorItem<string>(LSContourGroupViewModel.YAXIS_CAPTION_SETTING_KEY, Lang.YAxisCaptionSetting_DisplayName(), string.Empty);
            var xAxisCaptionSettingEditorDefinition = new SettingEditorItem<string>(LSContourGroupViewModel.XAXIS_CAPTION_SETTING_KEY, Lang.XAxisCaptionSetting_DisplayName(), string.Empty);
            
            var translatableTextToolEditor = _translatableEditorDefinitionFactory.CreateInstance();
            // A single translatable editor edits both captions; note that X is passed before Y
            // here.
            translatableTextToolEditor.Initialize(Lang.AxisCaption(), Lang.AxisCaptionDescription(), xAxisCaptionSettingEditorDefinition, yAxisCaptionSettingEditorDefinition);

            editorDefinitionRegistrator.RegisterSettingsEditor(translatableTextToolEditor);
        }

        /// <summary>
        /// Builds the stored defaults: marker size 18, empty X and Y captions, and ear "Left". The
        /// keys are the same ones the editors above register.
        /// </summary>
        private ReportElementSettingsVO GetDefaultSettings()
        {
            return new ReportElementSettingsVO(ElementType, ElementVersion)
                .SetDoubleSetting("MakerSizeSettingKey", 18)
                .SetStringSetting(LSContourGroupViewModel.XAXIS_CAPTION_SETTING_KEY, string.Empty)
                .SetStringSetting(LSContourGroupViewModel.YAXIS_CAPTION_SETTING_KEY, string.Empty)
                .SetStringSetting(nameof(LSContourGroupViewModel.EarState), EarState.Left.ToString());
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The resource base name is the full name of the outer type, so moving or renaming
            /// that class requires moving the resource file with it.
            /// </summary>
            private static readonly ResourceManager _rm = new ResourceManager("IxbeVel.Audiometry.LoudnessScalingPresentation.ReportElementDefinition.LSTable.LSTableDefinitionProvider", typeof(LSTableDefinitionProvider).Assembly);

            public static string LSTable() => GetString(nameof(LSTable));

            public static string CategoryTag() => GetString(nameof(CategoryTag));

            public static string EarStateDisplayName() => GetString(nameof(EarStateDisplayName));

            public static string EarStateDescription() => GetString(nameof(EarStateDescription));

            public static string ChidrenCountDisplayName() => GetString(nameof(ChidrenCountDisplayName));

            public static string ChidrenCountDescription() => GetString(nameof(ChidrenCountDescription));

            public static string MarkerSizeDisplayName() => GetString(nameof(MarkerSizeDisplayName));

            public static string MarkerSizeDescription() => GetString(nameof(MarkerSizeDescription));

            public static string AxisCaption() => GetString(nameof(AxisCaption));

            public static string AxisCaptionDescription() => GetString(nameof(AxisCaptionDescription));

            public static string YAxisCaptionSetting_DisplayName() => GetString(nameof(YAxisCaptionSetting_DisplayName));

            public static string XAxisCaptionSetting_DisplayName() => GetString(nameof(XAxisCaptionSetting_DisplayName));

            /// <summary>
            /// Fails loudly rather than returning null, so a missing translation shows up as an
            /// InvalidOperationException naming the key.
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
    }
}
