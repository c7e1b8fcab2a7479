/*
 * Supplies a report element's catalogue entry and its settings editor from one object. The
 * constructor creates the boolean editor definition through the factory. RegisterSettingsEditors
 * later initializes and registers that editor. GetDefinitions takes the subclass's default
 * settings from GetElementDefinitions, adds the SettingKey boolean, and wraps them in one
 * ReportElementDefinition tagged with Tag. Subclasses supply the key, tag, element type, version,
 * default settings and the element itself.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface
{
    /// <summary>
    /// Base for element providers that share one boolean "show if content present" editor, keyed by
    /// SettingKey, registered once per provider. It is also each provider's settings provider
    /// (element type, version, editors): the providers register themselves as both.
    /// </summary>
    public abstract class ElementDefinitionProviderBase : IReportElementDefinitionProvider, IReportElementSettingsProvider
    {
        /// <summary>
        /// Becomes the DisplayName of the single definition that GetDefinitions builds.
        /// </summary>
        protected readonly string ElementDisplayName;
        private readonly string _settingDisplayName;
        private readonly string _settingDescription;
        /// <summary>
        /// Created once in the constructor but configured only when RegisterSettingsEditors runs.
        /// It is protected and writable, so subclasses can reach it or replace it.
        /// </summary>
        protected IBoolSettingEditorDefinition ShowIfContentPresentSettingEditorDefinition;

        public abstract string SettingKey { get; }

        public abstract string Tag { get; }

        protected ElementDefinitionProviderBase(string displayName,
                                                 IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory,
                                                 string settingDisplayName,
                                                 string settingDescription)
        {
            ElementDisplayName = displayName;
            _settingDisplayName = settingDisplayName;
            _settingDescription = settingDescription;

            ShowIfContentPresentSettingEditorDefinition = boolSettingEditorDefinitionFactory.CreateInstance();
        }

        public virtual void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // A null SettingKey skips both steps, so the editor stays uninitialized and nothing is
            // registered. Each call initializes and registers the same instance again, always with
            // false as the last Initialize argument.
            if (SettingKey != null)
            {
                ShowIfContentPresentSettingEditorDefinition.Initialize(SettingKey, _settingDisplayName, _settingDescription, false);
                editorDefinitionRegistrator.RegisterSettingsEditor(ShowIfContentPresentSettingEditorDefinition);
            }
        }

        public virtual IEnumerable<ReportElementDefinition> GetDefinitions()
        {
            // ReportElementSettingsVO is immutable, so SetBooleanSetting returns a copy with the
            // SettingKey boolean added and leaves the subclass's VO untouched. The value written
            // is the SettingValue of a SettingEditorItem built from the key, an empty string and
            // false.
            var definitions = GetElementDefinitions().SetBooleanSetting(SettingKey, new SettingEditorItem<bool>(SettingKey, string.Empty, false).SettingValue);
            return new List<ReportElementDefinition> { new ReportElementDefinition(ElementDisplayName, ElementType, definitions, new List<string> { Tag }) };
        }

        public abstract string ElementType { get; }

        /// <summary>
        /// The default returns true and never writes to settingsUpdater. Subclasses may override it
        /// to return another result or to write settings.
        /// </summary>
        public virtual bool PrepareCreateElement(ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }

        public abstract int ElementVersion { get; }

        public abstract IReportElement CreateElement();
        public abstract ReportElementSettingsVO GetElementDefinitions();
    }
}
