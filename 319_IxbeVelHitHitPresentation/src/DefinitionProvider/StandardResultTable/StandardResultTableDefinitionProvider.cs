/*
 * Supplies the report-builder definition for a standard result table element. It creates the
 * element through an injected view-model factory and builds default settings with the ear set to
 * Left. It also registers an ear selection editor after the editors registered by the base class.
 * At construction it passes the base class the localized display name, the bool editor factory and
 * the show-only-if-content label and description. Localized texts come from a nested resource
 * lookup that throws when a key is missing, so constructing the provider needs those resources
 * present.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Hit.HitPresentation.ViewModel.StandardResultTable;
using IxbeVel.Hit.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Hit.HitPresentation.DefinitionProvider.StandardResultTable
{
    /// <summary>
    /// Each key named by these attributes is read back by a getter of the same name in the nested
    /// Lang class.
    /// </summary>
    [GenerateLangText("DisplayName", "Standard Result Table")]
    [GenerateLangText("Category", "HIT")]
    [GenerateLangText("EarStateDisplayName", "Ear")]
    [GenerateLangText("EarStateDescription", "Select ear to show data for.")]
    [GenerateLangText("ShowOnlyIfContent", "Show Only If content")]
    [GenerateLangText("ShowOnlyIfContent_Description", "Show element only if data is available.")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class StandardResultTableDefinitionProvider : ElementDefinitionProviderBase
    {
        /// <summary>
        /// CreateElement uses this to produce the report element.
        /// </summary>
        private readonly IObjectFactory<IStandardResultTableViewModel> _factory;
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingEditorFactory;

        /// <summary>
        /// Turns Ear values into display texts from StringResources for the editor's choices.
        /// </summary>
        private readonly EnumResourceProvider<Ear> _earEnumResourceProvider =
            new EnumResourceProvider<Ear>(typeof(StringResources));

        /// <summary>
        /// Both the type and version are returned by the overriding properties and written into the
        /// default settings, so these constants keep the two consistent.
        /// </summary>
        internal const string ELEMENT_TYPE = "IxbeVel.Hit.HitPresentation.DefinitionProvider.StandardResultTable";
        internal const int ELEMENT_VERSION = 1;

        public override string ElementType
        {
            get => ELEMENT_TYPE;
        }
        public override int ElementVersion
        {
            get => ELEMENT_VERSION;
        }

        public override string SettingKey
        {
            // Same key string that the view model reads with GetBooleanSetting for its
            // show-only-if-content flag.
            get => "ShowOnlyIfContent";
        }
        public override string Tag
        {
            // The localized category is looked up again on every access.
            get => Lang.Category();
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The resource base name is the provider's full type name, resolved in the provider's
            /// own assembly.
            /// </summary>
            private static System.Resources.ResourceManager _rm =
                new System.Resources.ResourceManager(
                    "IxbeVel.Hit.HitPresentation.DefinitionProvider.StandardResultTable.StandardResultTableDefinitionProvider",
                    typeof(StandardResultTableDefinitionProvider).Assembly);
            /// <summary>
            /// Each getter throws InvalidOperationException rather than returning null when the key
            /// is absent.
            /// </summary>
            public static string DisplayName() { return _rm.GetString("DisplayName") ?? throw new System.InvalidOperationException("Could not find string resource with key: DisplayName"); }
            public static string Category() { return _rm.GetString("Category") ?? throw new System.InvalidOperationException("Could not find string resource with key: Category"); }
            public static string EarStateDisplayName() { return _rm.GetString("EarStateDisplayName") ?? throw new System.InvalidOperationException("Could not find string resource with key: EarStateDisplayName"); }
            public static string EarStateDescription() { return _rm.GetString("EarStateDescription") ?? throw new System.InvalidOperationException("Could not find string resource with key: EarStateDescription"); }
            public static string ShowOnlyIfContent() { return _rm.GetString("ShowOnlyIfContent") ?? throw new System.InvalidOperationException("Could not find string resource with key: ShowOnlyIfContent"); }
            public static string ShowOnlyIfContent_Description() { return _rm.GetString("ShowOnlyIfContent_Description") ?? throw new System.InvalidOperationException("Could not find string resource with key: ShowOnlyIfContent_Description"); }
        }

        /// <summary>
        /// The Lang calls in the base initializer run before the body, so a missing resource fails
        /// construction before the factories are stored.
        /// </summary>
        public StandardResultTableDefinitionProvider(
            IObjectFactory<IStandardResultTableViewModel> factory,
            IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingEditorFactory,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory) : base(
            Lang.DisplayName(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyIfContent(), Lang.ShowOnlyIfContent_Description())
        {
            _factory = factory;
            _enumSettingEditorFactory = enumSettingEditorFactory;
        }

        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            // Builds a new settings object on each call.
            return GetDefaultSettings();
        }

        public override void RegisterSettingsEditors(
            IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The base editors, set up with the show-only-if-content texts, are registered before
            // the ear editor.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
            editorDefinitionRegistrator.RegisterSettingsEditor(GetEarSettingEditor());
        }

        private ReportElementSettingsVO GetDefaultSettings()
        {
            // The default ear is stored as the enum name string, the same form the editor uses for
            // its choice keys, so the default matches a choice.
            return new ReportElementSettingsVO(ELEMENT_TYPE, ELEMENT_VERSION)
                .SetStringSetting("Ear", Ear.Left.ToString());
        }

        private IReportElementSettingsEditorDefinition GetEarSettingEditor()
        {
            var earletTypeEditor = _enumSettingEditorFactory.CreateInstance();
            // Only Left and Right are offered; each choice pairs the enum name as key with its
            // localized label.
            var earSelectionValues = new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(Ear.Left.ToString(), _earEnumResourceProvider.GetString(Ear.Left)),
                new EnumSettingValueVO(Ear.Right.ToString(), _earEnumResourceProvider.GetString(Ear.Right))
            };

            // First() is the Left choice, which matches the default written by GetDefaultSettings.
            earletTypeEditor.Initialize("Ear", Lang.EarStateDisplayName(),
                Lang.EarStateDescription(), earSelectionValues.First(),
                false, earSelectionValues.ToArray());

            return earletTypeEditor;
        }
    }
}
