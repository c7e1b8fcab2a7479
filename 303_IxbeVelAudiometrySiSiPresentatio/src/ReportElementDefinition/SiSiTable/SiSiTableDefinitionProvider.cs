/*
 * Describes the SISI table as a report element with one ear setting: a fixed type string and
 * version, view models from an injected factory, and default settings that choose the left ear.
 * The ear value is saved under "EarStateKey" as an Ears name. RegisterSettingsEditors adds a
 * picker for that key, offering only Left and Right, after the base class editors. The bool editor
 * factory and the show-only-if-content texts go to the base constructor.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.SiSiPresentation.ViewModel.SiSiTable;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.SiSiPresentation.ReportElementDefinition.SiSiTable
{
    [GenerateLangText("SisiTable", "SISI Table")]

    [GenerateLangText("SISI_Tag", "Audiometry Other")]

    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]

    [GenerateLangText("Left", "Left")]
    [GenerateLangText("Right", "Right")]
    [GenerateLangText("EarState_DisplayName", "Ear")]
    [GenerateLangText("EarState_Description", "Select ear to show data for.")]

    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public partial class SiSiTableDefinitionProvider : ElementDefinitionProviderBase
    {
        private const int ELEMENT_VERSION = 1;
        private const string ELEMENT_TYPE = "IxbeVel.Audiometry.SiSiPresentation.ReportElementDefinition.SiSiTable";

        public override string ElementType { get { return ELEMENT_TYPE; } }
        public override int ElementVersion { get { return ELEMENT_VERSION; } }
        public override string SettingKey { get { return "ShowOnlyIfContent"; } }
        public override string Tag { get { return Lang.SISI_Tag(); } }

        /// <summary>
        /// The view model factory serves CreateElement, and the string-as-enum factory builds the
        /// ear picker in RegisterEarStateSettingEditor.
        /// </summary>
        private readonly IObjectFactory<ISiSiTableViewModel> _factory;
        private IObjectFactory<IStringAsEnumSettingEditorDefinition> _stringAsEnumSettingEditorDefinition;

        public SiSiTableDefinitionProvider(IObjectFactory<ISiSiTableViewModel> factory,
            IObjectFactory<IStringAsEnumSettingEditorDefinition> stringAsEnumSettingEditorDefinition,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory)
            : base(Lang.SisiTable(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyDisplayName(),
                Lang.ShowOnlyDescription())
        {
            _factory = factory;
            _stringAsEnumSettingEditorDefinition = stringAsEnumSettingEditorDefinition;
        }

        /// <summary>
        /// Returns a new view model from the factory on each call.
        /// </summary>
        public override IReportElement CreateElement() { return _factory.CreateInstance(); }

        public override ReportElementSettingsVO GetElementDefinitions() { return GetDefaultSettings(); }

        private ReportElementSettingsVO GetDefaultSettings()
        {
            // The default is stored as Ears.Left.ToString(), the name "Left", which is also the
            // value of the first picker entry.
            return new ReportElementSettingsVO(ElementType, ElementVersion)
                .SetStringSetting("EarStateKey", Ears.Left.ToString());
        }

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The base class editors are registered before the ear picker is added.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);

            RegisterEarStateSettingEditor(editorDefinitionRegistrator);
        }

        private void RegisterEarStateSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Only Left and Right are offered. Each entry's value is the Ears name, and its label
            // is the localized Left or Right text.
            var items = new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(Ears.Left.ToString(), Lang.Left()),
                new EnumSettingValueVO(Ears.Right.ToString(),Lang.Right()),
            };
            var editor = _stringAsEnumSettingEditorDefinition.CreateInstance();
            // items.First() is the Left entry, given as the editor's initial item, which matches
            // the Left default from GetDefaultSettings. The "EarStateKey" key is the same one
            // written there.
            editor.Initialize("EarStateKey", Lang.EarState_DisplayName(), Lang.EarState_Description(), items.First(),
                items.ToArray());

            editorDefinitionRegistrator.RegisterSettingsEditor(editor);
        }
    }
}
