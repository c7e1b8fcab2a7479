/*
 * Describes the PTA table report element for the report builder: it gives the element its name and
 * tag, builds the element's view model through an injected factory, and supplies default settings
 * and setting editors. GetDefaultSettings and RegisterSettingsEditors walk the same AC and BC
 * frequency lists from PtaTableViewModel and use the same key prefixes, so each editor item edits
 * a key that also gets a default value. The CPT flag uses the key "ShowCPTKey" in both places. All
 * display text comes from the nested Lang class, which reads the assembly's resources and throws
 * when a key is missing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.TonePresentation.ViewModel.PtaTable;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.PtaTable
{
    /// <summary>
    /// The ten keys declared here are exactly the ten keys the Lang methods below pass to
    /// GetString, each with its English text as the second argument.
    /// </summary>
    [GenerateLangText("PtaTable", "PTA Table")]
    [GenerateLangText("PtaTableTag_Audiometry", "Audiometry Tone")]
    [GenerateLangText("AcFrequency_Display_Name", "PTA Frequency AC")]
    [GenerateLangText("AcFrequency_Description", "Select PTA Frequency AC.")]
    [GenerateLangText("BcFrequency_Display_Name", "PTA Frequency BC")]
    [GenerateLangText("BcFrequency_Description", "Select PTA Frequency BC.")]
    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    [GenerateLangText("ShowCPTColumnDescription", "Show CPT-AMA data in the table")]
    [GenerateLangText("ShowCPTColumnDisplayName", "Show CPT-AMA data")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class PtaTableDefinitionProvider : ElementDefinitionProviderBase
    {
        /// <summary>
        /// Stamped, together with ElementType, into the settings object that GetDefaultSettings
        /// builds.
        /// </summary>
        private const int ELEMENT_VERSION = 1;
        /// <summary>
        /// Returned by ElementType and, through it, written into every default settings object this
        /// provider creates.
        /// </summary>
        private const string TONE_PTA_TABLE_TYPE = "IxbeVel.Audiometry.Tone.Presentation.ReportElementDefinition.PtaTableElement";
        /// <summary>
        /// Produces the view model that CreateElement hands out as the report element.
        /// </summary>
        private IObjectFactory<IPtaTableViewModel> _factory;
        /// <summary>
        /// Yields one int editor definition per call; RegisterSettingsEditors asks for two, one for
        /// AC and one for BC.
        /// </summary>
        private IObjectFactory<IIntSettingEditorDefinition> _intSettingEditorDefinitionFactory;
        /// <summary>
        /// The same factory that the base constructor receives, kept here so
        /// RegisterCPTSettingEditor can build its checkbox.
        /// </summary>
        private IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorFactory;

        public override string Tag
        {
            get { return Lang.PtaTableTag_Audiometry(); }
        }

        public override string ElementType
        {
            get { return TONE_PTA_TABLE_TYPE; }
        }

        public override int ElementVersion
        {
            get { return ELEMENT_VERSION; }
        }

        /// <summary>
        /// The bool editor factory goes both to the base, together with the element name and the
        /// show-only texts, and into a field for the CPT editor.
        /// </summary>
        public PtaTableDefinitionProvider(IObjectFactory<IPtaTableViewModel> factory, IToneReportElementSettingsProvider toneReportElementSettingsProvider, IObjectFactory<IIntSettingEditorDefinition> intSettingEditorDefinitionFactory, IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory)
            : base(Lang.PtaTable(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            _factory = factory;
            _intSettingEditorDefinitionFactory = intSettingEditorDefinitionFactory;
            _boolSettingEditorFactory = boolSettingEditorDefinitionFactory;
        }

        /// <summary>
        /// Each call builds a new settings object through GetDefaultSettings rather than returning
        /// a shared one.
        /// </summary>
        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        /// <summary>
        /// Creates a new view model per call and returns it directly as the IReportElement.
        /// </summary>
        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }
        /// <summary>
        /// Registers editors in a fixed order: whatever the base adds, then the CPT checkbox, then
        /// the AC frequency editor, then the BC one.
        /// </summary>
        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            base.RegisterSettingsEditors(editorDefinitionRegistrator);

            RegisterCPTSettingEditor(editorDefinitionRegistrator);

            // One item per AC frequency, keyed with the same "PtaTableAc" prefix
            // GetDefaultSettings uses, so each item edits a value defaulted there; every item gets
            // the same remaining constructor arguments.
            List<SettingEditorItem<int>> options = new List<SettingEditorItem<int>>();
            foreach (int frequency in PtaTableViewModel.AC_FREQUENCIES)
            {
                string settingKey = PtaTableViewModel.GetSettingKey(frequency, "PtaTableAc");
                string displayText = PtaTableViewModel.GetDisplayText(frequency);
                SettingEditorItem<int> item = new SettingEditorItem<int>(settingKey, displayText, 0, true, 0, 2);
                options.Add(item);
            }
            // A fresh editor from the factory is initialized with its text and items before it is
            // registered.
            IIntSettingEditorDefinition acFrequencySettingEditor = _intSettingEditorDefinitionFactory.CreateInstance();
            acFrequencySettingEditor.Initialize(Lang.AcFrequency_Display_Name(), Lang.AcFrequency_Description(), options.ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(acFrequencySettingEditor);

            // Mirrors the AC block with BC_FREQUENCIES and the "PtaTableBc" prefix, which again
            // matches the prefix GetDefaultSettings uses for BC keys.
            List<SettingEditorItem<int>> bcOptions = new List<SettingEditorItem<int>>();
            foreach (int frequency in PtaTableViewModel.BC_FREQUENCIES)
            {
                string settingKey = PtaTableViewModel.GetSettingKey(frequency, "PtaTableBc");
                string displayText = PtaTableViewModel.GetDisplayText(frequency);
                SettingEditorItem<int> item = new SettingEditorItem<int>(settingKey, displayText, 0, true, 0, 2);
                bcOptions.Add(item);
            }
            IIntSettingEditorDefinition bcFrequencySettingEditor = _intSettingEditorDefinitionFactory.CreateInstance();
            bcFrequencySettingEditor.Initialize(Lang.BcFrequency_Display_Name(), Lang.BcFrequency_Description(), bcOptions.ToArray());

            editorDefinitionRegistrator.RegisterSettingsEditor(bcFrequencySettingEditor);
        }

        /// <summary>
        /// Adds a checkbox under "ShowCPTKey", the same key GetDefaultSettings sets; its last
        /// argument is false, matching the value stored there by default.
        /// </summary>
        private void RegisterCPTSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            var boolEditor = _boolSettingEditorFactory.CreateInstance();

            boolEditor.Initialize("ShowCPTKey",
                        Lang.ShowCPTColumnDisplayName(),
                        Lang.ShowCPTColumnDescription(),
                        false);

            editorDefinitionRegistrator.RegisterSettingsEditor(boolEditor);
        }

        /// <summary>
        /// Always reports success without reading the definition or the settings.
        /// </summary>
        public override bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }

        /// <summary>
        /// Key for the show-only-if-content option; ReliabilityTableDefinitionProvider returns the
        /// same string.
        /// </summary>
        public override string SettingKey
        {
            get { return "ShowIfContentKey"; }
        }

        /// <summary>
        /// Every AC and BC frequency gets an int setting: 1 when it is also in the matching
        /// DEFAULT_ list, otherwise 0. Each SetIntSetting result is assigned back, so the returned
        /// object carries all keys. Example: a frequency in both AC_FREQUENCIES and DEFAULT_AC_FREQ
        /// is stored as 1 under its "PtaTableAc" key, while one only in AC_FREQUENCIES is stored as
        /// 0.
        /// </summary>
        private ReportElementSettingsVO GetDefaultSettings()
        {
            ReportElementSettingsVO elementSettings = new ReportElementSettingsVO(ElementType, ElementVersion);

            foreach (int frequency in PtaTableViewModel.AC_FREQUENCIES)
            {
                string settingKey = PtaTableViewModel.GetSettingKey(frequency, "PtaTableAc");
                int value = PtaTableViewModel.DEFAULT_AC_FREQ.Contains(frequency) ? 1 : 0;
                elementSettings = elementSettings.SetIntSetting(settingKey, value);
            }

            foreach (int frequency in PtaTableViewModel.BC_FREQUENCIES)
            {
                string settingKey = PtaTableViewModel.GetSettingKey(frequency, "PtaTableBc");
                int value = PtaTableViewModel.DEFAULT_BC_FREQ.Contains(frequency) ? 1 : 0;
                elementSettings = elementSettings.SetIntSetting(settingKey, value);
            }

            elementSettings.SetBooleanSetting("ShowCPTKey", false);

            return elementSettings;
        }

        /// <summary>
        /// Looks up display text by key in the resource set named after this class in this
        /// assembly; ResourceManager.GetString picks the entry for the current UI culture.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string PtaTable() { return GetString(@"PtaTable"); }
            public static string PtaTableTag_Audiometry() { return GetString(@"PtaTableTag_Audiometry"); }
            public static string AcFrequency_Display_Name() { return GetString(@"AcFrequency_Display_Name"); }
            public static string AcFrequency_Description() { return GetString(@"AcFrequency_Description"); }
            public static string BcFrequency_Display_Name() { return GetString(@"BcFrequency_Display_Name"); }
            public static string BcFrequency_Description() { return GetString(@"BcFrequency_Description"); }
            public static string ShowOnlyDisplayName() { return GetString(@"ShowOnlyDisplayName"); }
            public static string ShowOnlyDescription() { return GetString(@"ShowOnlyDescription"); }
            public static string ShowCPTColumnDescription() { return GetString(@"ShowCPTColumnDescription"); }
            public static string ShowCPTColumnDisplayName() { return GetString(@"ShowCPTColumnDisplayName"); }

            /// <summary>
            /// Turns a missing resource into an InvalidOperationException naming the key, so
            /// callers never receive null text.
            /// </summary>
            private static string GetString(string key)
            {
                string text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }

            private static ResourceManager _rm = new ResourceManager("IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.PtaTable.PtaTableDefinitionProvider", typeof(PtaTableDefinitionProvider).Assembly);
        }
    }
}
