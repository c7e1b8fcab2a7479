/*
 * Describes the reflex screening table report element to the report builder: it is registered
 * under both the definition and settings provider interfaces, supplies default settings (probe
 * tone 226 and decay shown), creates a fresh view model per element and registers the probe tone
 * and decay editors. The same key constants tie the default settings to their editors, so a key
 * changed in one place must change in both.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Reporting.Properties;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.Immittance.Reporting.ReflexScreening
{
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class ScreeningTableDefinitionProvider : ElementDefinitionProviderBase
    {
        /// <summary>
        /// Keys under which values are stored in the element settings; the editors registered below
        /// use the same strings.
        /// </summary>
        public const string ProbeToneKey = "ProbeTone";
        public const string ShowDecayKey = "ShowDecayKey";
        public const string ShowOnlyIfContent = "ShowOnlyIfContent";

        /// <summary>
        /// Used both as the stored default and as the editor's default, so the two agree.
        /// </summary>
        private const int DefaultProbeTone = 226;
        /// <summary>
        /// Bounds handed to the int editor, giving an allowed probe tone range of 0 to 20000.
        /// </summary>
        private const int MinProbeTone = 0;
        private const int MaxProbeTone = 20000;
        private const string ElementTypeName = "IxbeVel.Immittance.Reporting.ReflexScreening.ScreeningTable";


        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorDefinitionFactory;
        private readonly IObjectFactory<IIntSettingEditorDefinition> _intEditorFactory;
        private readonly IObjectFactory<ScreeningTableVm> _viewModelFactory;

        /// <summary>
        /// The base class receives the bool editor factory and the show-only-if-content texts
        /// alongside the element title.
        /// </summary>
        public ScreeningTableDefinitionProvider(IObjectFactory<ScreeningTableVm> viewModelFactory, 
           IObjectFactory<IIntSettingEditorDefinition> intEditorFactory, IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory) : base(Resource.ReflexScreeningTable, boolSettingEditorDefinitionFactory, Resource.ShowOnlyIfContent_DisplayName, Resource.ShowOnlyIfContent_Description)
        {
            _viewModelFactory = viewModelFactory;
            _intEditorFactory = intEditorFactory;
            _boolSettingEditorDefinitionFactory = boolSettingEditorDefinitionFactory;
        }

        /// <summary>
        /// The version 1 given here matches ElementVersion.
        /// </summary>
        public override ReportElementSettingsVO GetElementDefinitions() => new ReportElementSettingsVO(
					ElementTypeName, 1)
                    .SetIntSetting(ProbeToneKey, DefaultProbeTone)
                    .SetBooleanSetting(ShowDecayKey, true);

        public override string ElementType => ElementTypeName;

        public override int ElementVersion => 1;

        public override string Tag => Resource.ImmittanceCategoryName;

        public override string SettingKey => ShowOnlyIfContent;

        public override IReportElement CreateElement() => _viewModelFactory.CreateInstance();

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Base editors are registered first, ahead of the probe tone and decay editors added
            // here.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);

            // A new editor instance is created on every call, so registrations don't share editor
            // objects.
            var probeToneSetting = _intEditorFactory.CreateInstance();
            probeToneSetting.Initialize(ProbeToneKey, Resource.ProbeToneName, Resource.ProbeToneDescription, DefaultProbeTone, MinProbeTone, MaxProbeTone);
            editorDefinitionRegistrator.RegisterSettingsEditor(probeToneSetting);

            var boolSettingEditorDefinition = _boolSettingEditorDefinitionFactory.CreateInstance();
            boolSettingEditorDefinition.Initialize(ShowDecayKey, Resource.DecayShowName, Resource.DecayShowDescription, true);
            editorDefinitionRegistrator.RegisterSettingsEditor(boolSettingEditorDefinition);

        }
    }
}
