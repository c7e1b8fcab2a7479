/*
 * Defines the directionality test graph as a report element: it supplies the element's default
 * settings, creates its view model through a factory, and registers editors for its settings. The
 * base class gets the display name and the show-only-if-content texts through the constructor, and
 * this class adds an Ear choice and a translatable header text. GetDefaultSettings and the editor
 * builders share the keys "Ear" and "HeaderText", which keeps the defaults and the editors in
 * line. All texts come from the nested Lang class, which throws on a missing resource key.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Resources;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Hit.HitPresentation.ViewModel.DirectionalityTestGraph;
using IxbeVel.Hit.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using StringResources = IxbeVel.Hit.HitPresentation.StringResources;

namespace IxbeVel.Hit.HitPresentation.DefinitionProvider.DirectionalityTestGraph
{
    [GenerateLangText("HeaderTextDisplayName", "Header Text")]
    [GenerateLangText("HeaderTextDescription", "Change Header Text")]
    [GenerateLangText("DefaultHeaderText", "Directionality Test")]
    [GenerateLangText("Category", "HIT")]
    [GenerateLangText("DisplayName", "Directionality Test Graph")]
    [GenerateLangText("EarStateDisplayName", "Ear")]
    [GenerateLangText("EarStateDescription", "Select ear to show data for.")]
    [GenerateLangText("ShowOnlyIfContent", "Show Only If content")]
    [GenerateLangText("ShowOnlyIfContent_Description", "Show element only if data is available.")]

    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class DirectionalityTestGraphDefinitionProvider : ElementDefinitionProviderBase
    {
        private readonly IObjectFactory<IDirectionalityTestGraphViewModel> _factory;
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingEditorFactory;
        private readonly IObjectFactory<ITranslatableSettingEditorDefinition> _translatableStringSettingEditorFactory;
        /// <summary>
        /// Type and version are internal, so other code in the assembly can refer to the same
        /// identifiers; both are written into the default settings.
        /// </summary>
        internal const string ELEMENT_TYPE = "IxbeVel.Hit.HitPresentation.DefinitionProvider.DirectionalityTestGraph";
        internal const int ELEMENT_VERSION = 1;

        public override string Tag => Lang.Category();
        public override string ElementType => ELEMENT_TYPE;
        public override int ElementVersion => ELEMENT_VERSION;
        /// <summary>
        /// Any base-class code that reads SettingKey gets this string, which is the same as the
        /// resource key whose localised texts go to the base constructor.
        /// </summary>
        public override string SettingKey => "ShowOnlyIfContent";
        private readonly EnumResourceProvider<Ear> _earEnumResourceProvider = new EnumResourceProvider<Ear>(typeof(StringResources));

        public DirectionalityTestGraphDefinitionProvider(
            IObjectFactory<IDirectionalityTestGraphViewModel> factory,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorFactory,
            IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingEditorFactory,
            IObjectFactory<ITranslatableSettingEditorDefinition> translatableSettingEditorFactory)
            : base(Lang.DisplayName(), boolSettingEditorFactory, Lang.ShowOnlyIfContent(), Lang.ShowOnlyIfContent_Description())
        {
            _enumSettingEditorFactory = enumSettingEditorFactory;
            _factory = factory;
            _translatableStringSettingEditorFactory = translatableSettingEditorFactory;
        }

        public override IReportElement CreateElement()
        {
            // The factory is asked for a new view model on every call, and the provider keeps no
            // reference to it.
            return _factory.CreateInstance();
        }

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The base editors are registered first, then this element's own editors, ear before
            // header.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
            editorDefinitionRegistrator.RegisterSettingsEditor(GetEarSettingEditor());
            editorDefinitionRegistrator.RegisterSettingsEditor(GetHeaderTextSettingEditor());
        }
        
        private IReportElementSettingsEditorDefinition GetHeaderTextSettingEditor()
        {
            // The item uses the key "HeaderText" and the same localised default as
            // GetDefaultSettings, so a new element and its editor start from the same header text.
            var headerTextEditorItem = new SettingEditorItem<string>("HeaderText", Lang.HeaderTextDisplayName(), Lang.DefaultHeaderText());
            var editorDefinition = _translatableStringSettingEditorFactory.CreateInstance();
            editorDefinition.Initialize(Lang.HeaderTextDisplayName(), Lang.HeaderTextDescription(), headerTextEditorItem);
            return editorDefinition;
        }

        private IReportElementSettingsEditorDefinition GetEarSettingEditor()
        {
            var editor = _enumSettingEditorFactory.CreateInstance();
            // Each choice pairs the stored enum name (Ear.Left.ToString() gives "Left") with a
            // localised label. Right comes first, so enumValues.First() as the editor default
            // matches the "Right" set in GetDefaultSettings.
            var enumValues = new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(Ear.Right.ToString(), _earEnumResourceProvider.GetString(Ear.Right)),
                new EnumSettingValueVO(Ear.Left.ToString(), _earEnumResourceProvider.GetString(Ear.Left))
            };

            editor.Initialize("Ear", Lang.EarStateDisplayName(), Lang.EarStateDescription(), enumValues.First(), false, enumValues.ToArray());
            return editor;
        }

        private ReportElementSettingsVO GetDefaultSettings()
        {
            // This chain starts from type and version, then sets Ear to "Right" and HeaderText to
            // the localised default header. Each setter returns the settings object, and that
            // object is the result.
            return new ReportElementSettingsVO(ELEMENT_TYPE, ELEMENT_VERSION)
                .SetStringSetting("Ear", Ear.Right.ToString())
                .SetTranslatableSetting("HeaderText", Lang.DefaultHeaderText());
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static readonly ResourceManager _rm = new ResourceManager(
                "IxbeVel.Hit.HitPresentation.DefinitionProvider.DirectionalityTestGraph.DirectionalityTestGraphDefinitionProvider",
                typeof(DirectionalityTestGraphDefinitionProvider).Assembly);

            public static string HeaderTextDisplayName() => GetString("HeaderTextDisplayName");
            public static string HeaderTextDescription() => GetString("HeaderTextDescription");
            public static string DefaultHeaderText() => GetString("DefaultHeaderText");
            public static string Category() => GetString("Category");
            public static string DisplayName() => GetString("DisplayName");
            public static string EarStateDisplayName() => GetString("EarStateDisplayName");
            public static string EarStateDescription() => GetString("EarStateDescription");
            public static string ShowOnlyIfContent() => GetString("ShowOnlyIfContent");
            public static string ShowOnlyIfContent_Description() => GetString("ShowOnlyIfContent_Description");

            private static string GetString(string key)
            {
                // ResourceManager.GetString returns null for a key that is not in the resource
                // set, so the check raises an exception naming the key instead of passing null on
                // as a label.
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
