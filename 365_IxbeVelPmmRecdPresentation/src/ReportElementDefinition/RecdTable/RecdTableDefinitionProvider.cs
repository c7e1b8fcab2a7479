/*
 * Describes a RECD table report element to the report builder. It creates the element's view model
 * through an injected factory and supplies default settings: the left ear and a translatable,
 * localized default header text. It also registers settings editors for the ear choice and the
 * header text after those of the base class. The keys "RecdTableEar" and "RecdTableHeader" are
 * written in the default settings and used again in editor registration, so the two must stay in
 * step. All user-facing text comes from the nested Lang class, which reads an embedded resource
 * set and throws when a key is absent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using Jalvetro.Tools.CustomTool.Interface;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.CommonPresentation;
using IxbeVel.Pmm.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using IxbeVel.Pmm.RecdPresentation.ViewModel.RecdTable;

namespace IxbeVel.Pmm.RecdPresentation.ReportElementDefinition.RecdTable
{
    /// <summary>
    /// Registered under both provider interfaces, so one instance serves element definition and
    /// settings editing; the GenerateLangText pairs list the keys that Lang reads.
    /// </summary>
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    [GenerateLangText("RECDTable", "RECD Table")]
    [GenerateLangText("Tag", "PMM")]
    [GenerateLangText("DefaultHeaderText", "Measured RECD")]
    [GenerateLangText("HeaderTextDisplayName", "Header Text")]
    [GenerateLangText("HeaderTextDescription", "Specify text for legend header.")]
    [GenerateLangText("RecdTableDisplayName", "Ear")]
    [GenerateLangText("RecdTableDescription", "Choose from which ear the legend should show data for.")]
    [GenerateLangText("RecdTable_PMM", "PMM")]
    [GenerateLangText("ShowOnlyDisplayName", "Show only if content is available")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]

    public class RecdTableDefinitionProvider : ElementDefinitionProviderBase
    {
        private readonly IObjectFactory<IRecdTableViewModel> _factory;
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingDefinitionFactory;
        /// <summary>
        /// Supplies the localized display names for Ear values from RecdResources; the valid-value
        /// list and the default value both use it, so their labels match.
        /// </summary>
        private readonly EnumResourceProvider<Ear> _earResourceProvider = new EnumResourceProvider<Ear>(typeof(RecdResources));
        private IObjectFactory<ITranslatableSettingEditorDefinition> _translatableEditorDefinitionFactory;
        /// <summary>
        /// Stamped into the default settings through ElementType, together with ELEMENT_VERSION, so
        /// stored settings can be matched to this element type and version.
        /// </summary>
        private const string ELEMENT_TYPE = "IxbeVel.Pmm.RecdPresentation.ViewModel.RecdTable";
        private const int ELEMENT_VERSION = 1;
        private IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorDefinitionFactory;

        public override string Tag => Lang.Tag();
        public override string ElementType => ELEMENT_TYPE;
        public override int ElementVersion => ELEMENT_VERSION;
        public override string SettingKey => "ShowIfCOntentKey";

        /// <summary>
        /// The base class receives the localized element name, the bool editor factory and the
        /// show-only texts. Those Lang calls run during construction, so a missing resource key
        /// makes construction throw.
        /// </summary>
        public RecdTableDefinitionProvider(IObjectFactory<IRecdTableViewModel> factory,
            IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingDefinitionFactory,
            IObjectFactory<ITranslatableSettingEditorDefinition> translatableSettingFactory,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingFactory
        )
            : base(Lang.RECDTable(), boolSettingFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            _factory = factory;
            _enumSettingDefinitionFactory = enumSettingDefinitionFactory;
            _translatableEditorDefinitionFactory = translatableSettingFactory;
            _boolSettingEditorDefinitionFactory = boolSettingFactory;
        }

        public override IReportElement CreateElement()
        {
            // Each call asks the factory for a new view model instance.
            return _factory.CreateInstance();
        }

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        /// <summary>
        /// Accepts every creation request without touching the settings.
        /// </summary>
        public override bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The base editors are registered first, then the ear editor, then the header text
            // editor.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
            editorDefinitionRegistrator.RegisterSettingsEditor(GetEarReportElementSetting("RecdTableEar"));
            RegisterHeaderTextSettingEditor(editorDefinitionRegistrator);
        }

        /// <summary>
        /// Builds a string-as-enum editor for the given key that offers Left and Right and defaults
        /// to Left; the stored value is the enum name, not the localized label.
        /// </summary>
        public IReportElementSettingsEditorDefinition GetEarReportElementSetting(string settingKey)
        {
            var validEarValues = GetValidEarValues();
            var editorDef = _enumSettingDefinitionFactory.CreateInstance();
            editorDef.Initialize(settingKey, Lang.RecdTableDisplayName(), Lang.RecdTableDescription(), GetDefaultEarValue(), validEarValues.ToArray());
            return editorDef;
        }

        private ReportElementSettingsVO GetDefaultSettings()
        {
            // Ear is stored as the enum name ("Left"), and the header as a translatable setting
            // seeded with the localized default text.
            return new ReportElementSettingsVO(ElementType, ElementVersion)
                .SetStringSetting("RecdTableEar", Ear.Left.ToString())
                .SetTranslatableSetting("RecdTableHeader", Lang.DefaultHeaderText());
        }

        private List<EnumSettingValueVO> GetValidEarValues()
        {
            // Each entry pairs the enum name, which is persisted, with its localized label, which
            // is shown to the user.
            return new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(Ear.Left.ToString(), _earResourceProvider.GetString(Ear.Left)),
                new EnumSettingValueVO(Ear.Right.ToString(), _earResourceProvider.GetString(Ear.Right)),
            };
        }

        private void RegisterHeaderTextSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The item carries the setting key, a display name and the localized default text used
            // when no header has been entered.
            var settingEditorItem = new SettingEditorItem<string>(
                "RecdTableHeader",
                Lang.HeaderTextDisplayName(),
                Lang.DefaultHeaderText());

            var editorDef = _translatableEditorDefinitionFactory.CreateInstance();
            editorDef.Initialize(Lang.HeaderTextDisplayName(), Lang.HeaderTextDescription(), settingEditorItem);
            editorDefinitionRegistrator.RegisterSettingsEditor(editorDef);
        }

        private EnumSettingValueVO GetDefaultEarValue()
        {
            // Built the same way as the Left entry in GetValidEarValues, so the default equals one
            // of the offered values.
            return new EnumSettingValueVO(Ear.Left.ToString(), _earResourceProvider.GetString(Ear.Left));
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The base name is the provider's full type name, so strings are read from the
            /// resource embedded under that name in this assembly.
            /// </summary>
            private static readonly ResourceManager _rm = new ResourceManager(
                "IxbeVel.Pmm.RecdPresentation.ReportElementDefinition.RecdTable.RecdTableDefinitionProvider",
                typeof(RecdTableDefinitionProvider).Assembly);

            public static string RECDTable() => GetString("RECDTable");
            public static string Tag() => GetString("Tag");
            public static string DefaultHeaderText() => GetString("DefaultHeaderText");
            public static string HeaderTextDisplayName() => GetString("HeaderTextDisplayName");
            public static string HeaderTextDescription() => GetString("HeaderTextDescription");
            public static string RecdTableDisplayName() => GetString("RecdTableDisplayName");
            public static string RecdTableDescription() => GetString("RecdTableDescription");
            public static string RecdTable_PMM() => GetString("RecdTable_PMM");
            public static string ShowOnlyDisplayName() => GetString("ShowOnlyDisplayName");
            public static string ShowOnlyDescription() => GetString("ShowOnlyDescription");

            private static string GetString(string key)
            {
                // A missing key throws instead of returning null, so a lost resource shows up at
                // first use rather than as blank text.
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
