namespace IxbeVel.Hit.HitPresentation.DefinitionProvider.FreeStyleIOGraph
{
    using System.Linq;
    using global::Jalvetro.Framework.DI.Interface;
    using global::IxbeVel.Hit.HitPresentation.ViewModel.FreeStyleIOGraph;
    using global::IxbeVel.Hit.Interface;
    using global::IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
    using global::IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
    using global::IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
    using global::Jalvetro.Tools.CustomTool.Interface;
    using Jalvetro.Framework.DI.Interface.Register;
    using Ear = IxbeVel.Hit.Interface.Ear;

    /// <summary>
    /// Definition provider for FreeStyle i/o graph element in report builder.
    /// </summary>
    [GenerateLangText("DisplayName", "FreeStyle IO Graph")]
    [GenerateLangText("ShowOnlyIfContent", "Show Only If content")]
    [GenerateLangText("ShowOnlyIfContent_Description", "Show element only if data is available.")]
    [GenerateLangText("Category", "HIT")]
    [GenerateLangText("EarStateDisplayName", "Ear")]
    [GenerateLangText("EarStateDescription", "Select ear to show data for.")]
    [GenerateLangText("HeaderTextDisplayName", "Header Text")]
    [GenerateLangText("HeaderTextDescription", "Change Header Text")]
    [GenerateLangText("DefaultHeaderText", "FreeStyle I/O")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public partial class FreeStyleIOGraphDefinitionProvider : ElementDefinitionProviderBase
    {
        /// <summary>
        /// Stored with saved reports to identify the element. Changing it would leave existing
        /// reports pointing at a type that no provider claims.
        /// </summary>
        internal const string ELEMENT_TYPE = "IxbeVel.Hit.HitPresentation.DefinitionProvider.FreeStyleIOGraph";

        /// <summary>
        /// Written into each ReportElementSettingsVO together with ELEMENT_TYPE. Raise it only when
        /// the shape of the stored settings changes.
        /// </summary>
        internal const int ELEMENT_VERSION = 1;
        private readonly IObjectFactory<IFreeStyleIOGraphViewModel> _factory;
        /// <summary>
        /// Display text for each Ear value comes from the shared StringResources and not from this
        /// class's Lang resources.
        /// </summary>
        private EnumResourceProvider<Ear> enumResource = new EnumResourceProvider<Ear>(typeof(StringResources));
        private IObjectFactory<IStringAsEnumSettingEditorDefinition> _stringAsEnumSettingFactory;
        private readonly IObjectFactory<ITranslatableSettingEditorDefinition> _translatableSettingEditorFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="FreeStyleIOGraphDefinitionProvider"/> class.
        /// </summary>
        /// <param name="factory">The factory.</param>
        public FreeStyleIOGraphDefinitionProvider(IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory, IObjectFactory<IStringAsEnumSettingEditorDefinition> stringAsEnumSettingFactory, IObjectFactory<IFreeStyleIOGraphViewModel> factory, IObjectFactory<ITranslatableSettingEditorDefinition> translatableSettingEditorFactory)
            : base(Lang.DisplayName(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyIfContent(), Lang.ShowOnlyIfContent_Description())
        {
            _factory = factory;
            _stringAsEnumSettingFactory = stringAsEnumSettingFactory;
            _translatableSettingEditorFactory = translatableSettingEditorFactory;
        }

        /// <summary>
        /// Creates the element.
        /// </summary>
        /// <returns>A IReportElement</returns>
        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        public override string ElementType
        {
            get { return ELEMENT_TYPE; }
        }

        public override int ElementVersion
        {
            get { return ELEMENT_VERSION; }
        }

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The base registers the show-only-if-content editor first; the ear editor and then
            // the header editor follow.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
            RegisterEarSetting(editorDefinitionRegistrator);
        }

        private void RegisterEarSetting(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            var values = new System.Collections.Generic.List<EnumSettingValueVO>
                             {
                                 new EnumSettingValueVO(Ear.Left.ToString(), enumResource.GetString(Ear.Left)),
                                 new EnumSettingValueVO(Ear.Right.ToString(), enumResource.GetString(Ear.Right)),
                             };
            var settingDefinition = _stringAsEnumSettingFactory.CreateInstance();
            // This Initialize overload takes no bool argument, unlike the one used by the
            // result-table provider. values.First() is Left, the same value GetDefaultSettings
            // stores.
            settingDefinition.Initialize("Ear", Lang.EarStateDisplayName(), Lang.EarStateDescription(), values.First(), values.ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(settingDefinition);
            // The header editor is registered here, right after the ear editor, so the two always
            // appear in this order.
            editorDefinitionRegistrator.RegisterSettingsEditor(GetHeaderTextSettingEditor());
        }

        private IReportElementSettingsEditorDefinition GetHeaderTextSettingEditor()
        {
            // The key "HeaderText" ties this editor to the translatable setting set in
            // GetDefaultSettings, with the localized default header as its initial value.
            var localizedTextSettingEditorItem = new SettingEditorItem<string>("HeaderText", Lang.HeaderTextDisplayName(), Lang.DefaultHeaderText());
            var result = _translatableSettingEditorFactory.CreateInstance();
            result.Initialize(Lang.HeaderTextDisplayName(), Lang.HeaderTextDescription(), localizedTextSettingEditorItem);
            return result;
        }

        /// <summary>
        /// Gets the element definitions.
        /// </summary>
        /// <returns>An report element settings vo.</returns>
        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        private ReportElementSettingsVO GetDefaultSettings()
        {
            // Default settings for a newly placed element. The keys "Ear" and "HeaderText" must
            // match the ones the registered editors use.
            var result = new ReportElementSettingsVO(ELEMENT_TYPE, ELEMENT_VERSION);
            result.SetStringSetting("Ear", Ear.Left.ToString());
            result.SetTranslatableSetting("HeaderText", Lang.DefaultHeaderText());
            return result;
        }

        public override string SettingKey
        {
            // Names the boolean setting that the base class registers through the bool editor
            // factory, using the ShowOnlyIfContent texts passed to its constructor.
            get { return "ShowOnlyIfContent"; }
        }

        public override string Tag
        {
            // The localized category text is used as the tag, so its value changes with the UI
            // culture.
            get { return Lang.Category(); }
        }
    }

}
