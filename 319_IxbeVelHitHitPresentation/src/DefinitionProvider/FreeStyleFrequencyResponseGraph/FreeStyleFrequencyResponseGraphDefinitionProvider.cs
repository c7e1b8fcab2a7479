/*
 * Defines the FreeStyle frequency response graph as a report element: it creates the graph's view
 * model, supplies default settings, and registers the editors for those settings.
 * ElementDefinitionProviderBase gets the display name and the show-only-if-content texts through
 * the constructor. This class adds a Right/Left ear choice and a translatable header text, using
 * the same keys "Ear" and "HeaderText" in GetDefaultSettings and in the editor builders.
 * RegisterSettingsEditors calls the base before adding its own two editors. Texts come from the
 * nested Lang class, which throws when a resource key cannot be found.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Hit.HitPresentation.ViewModel.FreeStyleFrequencyResponseGraph;
using IxbeVel.Hit.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;
using StringResources = IxbeVel.Hit.HitPresentation.StringResources;

namespace IxbeVel.Hit.HitPresentation.DefinitionProvider.FreeStyleFrequencyResponseGraph
{
    [GenerateLangText("HeaderTextDisplayName", "Header Text")]
    [GenerateLangText("HeaderTextDescription", "Change Header Text")]
    [GenerateLangText("DefaultHeaderText", "FreeStyle Frequency Response")]
    [GenerateLangText("Category", "HIT")]
    [GenerateLangText("DisplayName", "FreeStyle Frequency Response Graph")]
    [GenerateLangText("Right", "Right")]
    [GenerateLangText("EarStateDisplayName", "Ear")]
    [GenerateLangText("EarStateDescription", "Select ear to show data for.")]
    [GenerateLangText("ShowOnlyIfContent", "Show Only If content")]
    [GenerateLangText("ShowOnlyIfContent_Description", "Show element only if data is available.")]


    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class FreeStyleFrequencyResponseGraphDefinitionProvider : ElementDefinitionProviderBase
    {

        private readonly IObjectFactory<IFreeStyleFrequencyResponseGraphViewModel> _factory;
        private IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingEditorFactory;
        private readonly IObjectFactory<ITranslatableSettingEditorDefinition> _translatableStringSettingEditorFactory;
        /// <summary>
        /// These internal identifiers are stamped into every default settings object that
        /// GetDefaultSettings builds.
        /// </summary>
        internal const string ELEMENT_TYPE = "IxbeVel.Hit.HitPresentation.DefinitionProvider.FreeStyleFrequencyResponseGraph";
        internal const int ELEMENT_VERSION = 1;
        public override string Tag => Lang.Category();
        public override string ElementType => ELEMENT_TYPE;
        public override int ElementVersion => ELEMENT_VERSION;
        /// <summary>
        /// Supplies localised Ear labels from StringResources for the editor's choices, separate
        /// from the texts this class gets from its own resource file.
        /// </summary>
        private readonly EnumResourceProvider<Ear> _earEnumResourceProvider = new EnumResourceProvider<Ear>(typeof(StringResources));

        public FreeStyleFrequencyResponseGraphDefinitionProvider(
            IObjectFactory<IFreeStyleFrequencyResponseGraphViewModel> factory,
            IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingEditorFactory,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorFactory,
            IObjectFactory<ITranslatableSettingEditorDefinition> translatableStringSettingEditorFactory)
            : base(Lang.DisplayName(), boolSettingEditorFactory, Lang.ShowOnlyIfContent(), Lang.ShowOnlyIfContent_Description())
        {
            _factory = factory;
            _enumSettingEditorFactory = enumSettingEditorFactory;
            _translatableStringSettingEditorFactory = translatableStringSettingEditorFactory;
        }

        public override IReportElement CreateElement()
        {
            // The factory is asked for a view model on every call; nothing is cached here.
            return _factory.CreateInstance();
        }

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        private ReportElementSettingsVO GetDefaultSettings()
        {
            // The default Ear value is the enum name "Right", the first editor choice. The default
            // header is the same localised text the header editor item is built with.
            return new ReportElementSettingsVO(ELEMENT_TYPE, ELEMENT_VERSION)
                .SetStringSetting("Ear", Ear.Right.ToString())
                .SetTranslatableSetting("HeaderText", Lang.DefaultHeaderText());
        }

        /// <summary>
        /// Any base-class code that reads SettingKey gets "ShowOnlyIfContent", the same string as
        /// the resource key used for the base's localised texts.
        /// </summary>
        public override string SettingKey => "ShowOnlyIfContent";

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The base's editors are registered first, then the ear editor, then the header
            // editor.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
            editorDefinitionRegistrator.RegisterSettingsEditor(GetEarSettingEditor());
            editorDefinitionRegistrator.RegisterSettingsEditor(GetHeaderTextSettingEditor());
        }

        private IReportElementSettingsEditorDefinition GetEarSettingEditor()
        {
            var editor = _enumSettingEditorFactory.CreateInstance();
            // The stored value is the enum name, for example "Right" from Ear.Right.ToString(),
            // and the label is its localised text. Keeping Right first makes enumValues.First()
            // agree with the default settings.
            var enumValues = new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(Ear.Right.ToString(), _earEnumResourceProvider.GetString(Ear.Right)),
                new EnumSettingValueVO(Ear.Left.ToString(), _earEnumResourceProvider.GetString(Ear.Left))
            };

            editor.Initialize("Ear", Lang.EarStateDisplayName(), Lang.EarStateDescription(), enumValues.First(), false, enumValues.ToArray());
            return editor;
        }

        private IReportElementSettingsEditorDefinition GetHeaderTextSettingEditor()
        {
            // The "HeaderText" key must match the key used in GetDefaultSettings. The localised
            // header display name is passed both to this item and to Initialize.
            var headerTextEditorItem = new SettingEditorItem<string>("HeaderText", Lang.HeaderTextDisplayName(), Lang.DefaultHeaderText());

            var editorDefinition = _translatableStringSettingEditorFactory.CreateInstance();
            editorDefinition.Initialize(Lang.HeaderTextDisplayName(), Lang.HeaderTextDescription(), headerTextEditorItem);
            return editorDefinition;
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static readonly ResourceManager _rm = new ResourceManager(
                "IxbeVel.Hit.HitPresentation.DefinitionProvider.FreeStyleFrequencyResponseGraph.FreeStyleFrequencyResponseGraphDefinitionProvider",
                typeof(FreeStyleFrequencyResponseGraphDefinitionProvider).Assembly);

            public static string HeaderTextDisplayName() => GetString("HeaderTextDisplayName");
            public static string HeaderTextDescription() => GetString("HeaderTextDescription");
            public static string DefaultHeaderText() => GetString("DefaultHeaderText");
            public static string Category() => GetString("Category");
            public static string DisplayName() => GetString("DisplayName");
            public static string Right() => GetString("Right");
            public static string EarStateDisplayName() => GetString("EarStateDisplayName");
            public static string EarStateDescription() => GetString("EarStateDescription");
            public static string ShowOnlyIfContent() => GetString("ShowOnlyIfContent");
            public static string ShowOnlyIfContent_Description() => GetString("ShowOnlyIfContent_Description");

            private static string GetString(string key)
            {
                // A key missing from the resource set gives null here, which is turned into an
                // exception naming the key, so the problem shows when the text is first requested.
                var value = _rm.GetString(key);
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return value;
            }
        }
    }
}
