/*
 * Describes the flow area element: it creates its view model, returns one definition tagged Basic
 * with default settings, and registers one editor, for flow direction. The flow direction is
 * stored as the name of a WPF FlowDirection value, so the default written by
 * GetDefaultReportElementSettings and the options built by CreateFlowDirectionEditor must use the
 * same names. Localized texts come from the nested Lang class, which reads resources embedded
 * under this class's full name and throws when a key is missing.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement
{
    /// <summary>
    /// Each key declared here is read back by the Lang method of the same name, so the two lists
    /// must stay in step.
    /// </summary>
    [GenerateLangText("Name", "Flow Area")]
    [GenerateLangText("Flow_SettingName", "Flow Direction")]
    [GenerateLangText("Flow_SettingDescription", "Determines the direction elements will flow in the flow area.")]
    [GenerateLangText("Flow_LeftToRight", "Left to Right")]
    [GenerateLangText("Flow_RightToLeft", "Right to Left")]
    [GenerateLangText("DataFieldTag_Basic", "Basic")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class FlowAreaElementDefinitionProvider : IReportElementDefinitionProvider, ICompositionDependency, IReportElementSettingsProvider
    {
        /// <summary>
        /// This identifier goes into both the definition and the default settings, which ties them
        /// to this provider.
        /// </summary>
        public const string ELEMENT_TYPE = "JalvetroReportBuilder.ElementDefinitions.FlowAreaElement";
        public const string SETTING_FLOWDIRECTION = "FlowDirection";
        public const string SETTING_AREAORDER = "AreaOrder";
        /// <summary>
        /// Called once per editor registration, so every registration gets a fresh editor instance.
        /// </summary>
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingDefinitionFactory;

        /// <summary>
        /// Returns a new view model on every call; no settings are applied here.
        /// </summary>
        public IReportElement CreateElement()
        {
            return new FlowAreaElementVM();
        }

        public string ElementType { get { return ELEMENT_TYPE; } }
        /// <summary>
        /// The version reported here and the version stamped on default settings both come from
        /// _settingsVersion, so changing it changes both together.
        /// </summary>
        public int ElementVersion { get { return _settingsVersion; } }
        private static readonly int _settingsVersion = 1;

        public FlowAreaElementDefinitionProvider(IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingDefFactory)
        {
            _enumSettingDefinitionFactory = enumSettingDefFactory;
        }

        /// <summary>
        /// Only the flow direction gets an editor; AreaOrder is set in the defaults but has no
        /// editor registered here.
        /// </summary>
        public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            editorDefinitionRegistrator.RegisterSettingsEditor(CreateFlowDirectionEditor());
        }

        private IReportElementSettingsEditorDefinition CreateFlowDirectionEditor()
        {
            // The option values are the enum names "LeftToRight" and "RightToLeft", matching what
            // the defaults store; only the display texts are localized.
            var leftToRightValue = new EnumSettingValueVO(System.Windows.FlowDirection.LeftToRight.ToString(), Lang.Flow_LeftToRight());
            var rightToLeftValue = new EnumSettingValueVO(System.Windows.FlowDirection.RightToLeft.ToString(), Lang.Flow_RightToLeft());
            var editor = _enumSettingDefinitionFactory.CreateInstance();
            // The same leftToRightValue instance serves as the default and as the first of the two
            // options.
            editor.Initialize(SETTING_FLOWDIRECTION, Lang.Flow_SettingName(), Lang.Flow_SettingDescription(),
                leftToRightValue, new[] { leftToRightValue, rightToLeftValue });
            return editor;
        }

        /// <summary>
        /// Returns a one-item list whose definition carries the localized name, the type id, fresh
        /// default settings and the single Basic tag.
        /// </summary>
        public IEnumerable<ReportElementDefinition> GetDefinitions()
        {
            var result = new List<ReportElementDefinition>();
            var tags = new List<string>();
            tags.Add(Lang.DataFieldTag_Basic());
            result.Add(new ReportElementDefinition(Lang.Name(), ElementType, GetDefaultReportElementSettings(), tags));
            return result;
        }

        /// <summary>
        /// Returns true for every definition and leaves settingsUpdater untouched, so creation
        /// needs no extra preparation.
        /// </summary>
        public bool PrepareCreateElement(ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }

        /// <summary>
        /// Builds a new settings object on each call, stamped with the type and version 1, holding
        /// FlowDirection "LeftToRight" and AreaOrder 0.
        /// </summary>
        private ReportElementSettingsVO GetDefaultReportElementSettings()
        {
            return new ReportElementSettingsVO(ELEMENT_TYPE, _settingsVersion)
                .SetStringSetting(SETTING_FLOWDIRECTION, FlowDirection.LeftToRight.ToString())
                .SetIntSetting(SETTING_AREAORDER, 0);
        }

        /// <summary>
        /// Each method looks up its key through _rm for the current UI culture and throws
        /// InvalidOperationException instead of returning null when the resource is absent.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string Name()
            {
                string result = _rm.GetString("Name");
                if (result == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Name");
                return result;
            }

            public static string Flow_SettingName()
            {
                string result = _rm.GetString("Flow_SettingName");
                if (result == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Flow_SettingName");
                return result;
            }

            public static string Flow_SettingDescription()
            {
                string result = _rm.GetString("Flow_SettingDescription");
                if (result == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Flow_SettingDescription");
                return result;
            }

            public static string Flow_LeftToRight()
            {
                string result = _rm.GetString("Flow_LeftToRight");
                if (result == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Flow_LeftToRight");
                return result;
            }

            public static string Flow_RightToLeft()
            {
                string result = _rm.GetString("Flow_RightToLeft");
                if (result == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Flow_RightToLeft");
                return result;
            }

            public static string DataFieldTag_Basic()
            {
                string result = _rm.GetString("DataFieldTag_Basic");
                if (result == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: DataFieldTag_Basic");
                return result;
            }

            /// <summary>
            /// The base name is this provider's full type name, so the resources must be embedded
            /// under that name in the same assembly.
            /// </summary>
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement.FlowAreaElementDefinitionProvider", typeof(FlowAreaElementDefinitionProvider).Assembly);
        }
    }
}
