namespace IxbeVel.Hit.HitPresentation.DefinitionProvider.FreeStyleResultTable
{
    using System.Linq;
    using global::Jalvetro.Framework.DI.Interface;
    using global::IxbeVel.Hit.HitPresentation.ViewModel.FreeStyleResultTable;
    using global::IxbeVel.Hit.Interface;
    using global::IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
    using global::IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
    using global::IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
    using global::Jalvetro.Tools.CustomTool.Interface;
    using Jalvetro.Framework.DI.Interface.Register;
    using Ear = IxbeVel.Hit.Interface.Ear;

    /// <summary>
    /// Definition provider for FreeStyle result table element in report builder.
    /// </summary>
    [GenerateLangText("Category", "HIT")]
    [GenerateLangText("DisplayName", "HIT FreeStyle Measurements")]
    [GenerateLangText("ShowOnlyIfContent", "Show Only If content")]
    [GenerateLangText("ShowOnlyIfContent_Description", "Show element only if data is available.")]
    [GenerateLangText("DefaultHeaderText", "HIT FreeStyle Measurements")]
    [GenerateLangText("EarStateDisplayName", "Ear")]
    [GenerateLangText("EarStateDescription", "Select ear to show data for.")]
    [GenerateLangText("HeaderTextDisplayName", "Header Text")]
    [GenerateLangText("HeaderTextDescription", "Change Header Text")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public partial class FreeStyleResultTableDefinitionProvider:ElementDefinitionProviderBase
    {
        /// <summary>
        /// Stored with saved reports to identify the element. Changing it would leave existing
        /// reports pointing at a type that no provider claims.
        /// </summary>
        internal const string ELEMENT_TYPE = "IxbeVel.Hit.HitPresentation.DefinitionProvider.FreeStyleResultTable";

        /// <summary>
        /// Written into each ReportElementSettingsVO together with ELEMENT_TYPE. Raise it only when
        /// the shape of the stored settings changes.
        /// </summary>
        internal const int ELEMENT_VERSION = 1;
        private readonly IObjectFactory<IFreeStyleResultTableViewModel> _factory;
        /// <summary>
        /// The enum editor is rebuilt every time RegisterSettingsEditors runs, so each registration
        /// receives a fresh instance from this factory.
        /// </summary>
        private IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingEditorFactory;
        /// <summary>
        /// Display text for each Ear value comes from the shared StringResources and not from this
        /// class's Lang resources.
        /// </summary>
        private readonly EnumResourceProvider<Ear> _earEnumResourceProvider = new EnumResourceProvider<Ear>(typeof(StringResources));
        private readonly IObjectFactory<ITranslatableSettingEditorDefinition> _translatableStringSettingEditorFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="FreeStyleResultTableDefinitionProvider"/> class.
        /// </summary>
        /// <param name="factory">The factory.</param>
        /// <param name="enumSettingEditorFactory">The enum setting editor factory.</param>
        public FreeStyleResultTableDefinitionProvider(IObjectFactory<IFreeStyleResultTableViewModel> factory,
            IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingEditorFactory,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory, IObjectFactory<ITranslatableSettingEditorDefinition> translatableStringSettingEditorFactory)
            :base(Lang.DisplayName(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyIfContent(), Lang.ShowOnlyIfContent_Description())
        {
            _factory = factory;
            _enumSettingEditorFactory = enumSettingEditorFactory;
            _translatableStringSettingEditorFactory = translatableStringSettingEditorFactory;
        }

        public override string ElementType
        {
            get { return ELEMENT_TYPE; }
        }

        public override int ElementVersion
        {
            get { return ELEMENT_VERSION; }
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

        /// <summary>
        /// Creates the element.
        /// </summary>
        /// <returns>A IReportElement</returns>
        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        /// <summary>
        /// Gets the element definitions.
        /// </summary>
        /// <returns>An report element settings vo.</returns>
        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The base registers the show-only-if-content editor first; the ear and header editors
            // are added after it.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
            editorDefinitionRegistrator.RegisterSettingsEditor(GetEarSettingEditor());
            editorDefinitionRegistrator.RegisterSettingsEditor(GetHeaderTextSettingEditor());
        }

        private ReportElementSettingsVO GetDefaultSettings()
        {
            // Default settings for a newly placed element. The keys "Ear" and "HeaderText" must
            // match the ones the editors below are initialized with.
            var result = new ReportElementSettingsVO(ElementType, ElementVersion);
            // The enum value is stored by its name ("Left"), matching the stored value of the
            // first editor option.
            result.SetStringSetting("Ear",Ear.Left.ToString());
            result.SetTranslatableSetting("HeaderText", Lang.DefaultHeaderText());
            return result;
        }

        
        /// <summary>
        /// The editor offers only Left and Right. Stored values are Ear member names, and the
        /// labels come from the enum resources.
        /// </summary>
        private IReportElementSettingsEditorDefinition GetEarSettingEditor()
        {
            var result = _enumSettingEditorFactory.CreateInstance();
            var values = new System.Collections.Generic.List<EnumSettingValueVO>
                             {
                                 new EnumSettingValueVO(Ear.Left.ToString(), _earEnumResourceProvider.GetString(Ear.Left)),
                                 new EnumSettingValueVO(Ear.Right.ToString(), _earEnumResourceProvider.GetString(Ear.Right)),
                             };
            // values.First() is Left, the same value GetDefaultSettings stores, so the editor
            // default and the stored default agree.
            result.Initialize("Ear", Lang.EarStateDisplayName(), Lang.EarStateDescription(), values.First(), false, values.ToArray());
            return result;
        }

        private IReportElementSettingsEditorDefinition GetHeaderTextSettingEditor()
        {
            // The key "HeaderText" ties this editor to the translatable setting set in
            // GetDefaultSettings, with the localized default header as its initial value.
            var localizedTextSettingEditorItem = new SettingEditorItem<string>("HeaderText", Lang.HeaderTextDisplayName(), Lang.DefaultHeaderText());
            var result = _translatableStringSettingEditorFactory.CreateInstance();
            result.Initialize(Lang.HeaderTextDisplayName(), Lang.HeaderTextDescription(), localizedTextSettingEditorItem);
            return result;
        }
    }

}
