/*
 * Describes the reflex threshold table report element to the report builder: its type name,
 * version, default settings, view model creation and setting editors. It is registered as both a
 * definition provider and a settings provider. The base class gets the bool editor factory and the
 * ShowOnlyIfContent texts, and SettingKey tells it which key that editor uses.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Reporting.Properties;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.Immittance.Reporting.ReflexThreshold
{
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class ReflexThresholdTableDefinitionProvider : ElementDefinitionProviderBase, ICompositionDependency
    {
        /// <summary>
        /// Supplies the view model that CreateElement hands back as the report element.
        /// </summary>
        private readonly IObjectFactory<ReflexThresholdTableVm> _viewModelFactory;
        private readonly IObjectFactory<IIntSettingEditorDefinition> _intEditorFactory;
        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorDefinitionFactory;

        public const string ProbeToneKey = "ProbeTone";
        /// <summary>
        /// The stored setting name is the literal "ShowDecayKey", unlike ProbeTone, whose key has
        /// no suffix.
        /// </summary>
        public const string ShowDecayKey = "ShowDecayKey";
        public const string ShowOnlyIfContent = "ShowOnlyIfContent";
        /// <summary>
        /// Used both as the default setting and as the editor's default, so the two stay in step.
        /// </summary>
        private const int DefaultProbeTone = 226;
        private const string ElementTypeName = "IxbeVel.Immittance.Reporting.ReflexThreshold.ReflexThresholdTable";

        public ReflexThresholdTableDefinitionProvider(
            IObjectFactory<ReflexThresholdTableVm> viewModelFactory,
            IObjectFactory<IIntSettingEditorDefinition> intEditorFactory,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory) : base(
                Resource.ReflexThresholdTable,
                boolSettingEditorDefinitionFactory,
                Resource.ShowOnlyIfContent_DisplayName,
                Resource.ShowOnlyIfContent_Description)
        {
            _viewModelFactory = viewModelFactory;
            _intEditorFactory = intEditorFactory;
            _boolSettingEditorDefinitionFactory = boolSettingEditorDefinitionFactory;
        }

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            // Version 1 here matches ElementVersion; new elements start with probe tone 226 and
            // decay shown, the same values the editors default to.
            return new ReportElementSettingsVO(ElementTypeName, 1)
                .SetIntSetting(ProbeToneKey, DefaultProbeTone)
                .SetBooleanSetting(ShowDecayKey, true);
        }

        public override string ElementType => ElementTypeName;

        public override int ElementVersion => 1;

        public override string Tag => Resource.ImmittanceCategoryName;

        public override string SettingKey => ShowOnlyIfContent;

        public override IReportElement CreateElement()
        {
            return _viewModelFactory.CreateInstance();
        }

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The base registers its ShowOnlyIfContent bool editor before the two editors added
            // here.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);

            var probeToneEditor = _intEditorFactory.CreateInstance();
            // Probe tone accepts integers from 0 to 20000, defaulting to 226.
            probeToneEditor.Initialize(ProbeToneKey, Resource.ProbeToneName, Resource.ProbeToneDescription, DefaultProbeTone, 0, 20000);
            editorDefinitionRegistrator.RegisterSettingsEditor(probeToneEditor);

            var decayShowEditor = _boolSettingEditorDefinitionFactory.CreateInstance();
            decayShowEditor.Initialize(ShowDecayKey, Resource.DecayShowName, Resource.DecayShowDescription, true);
            editorDefinitionRegistrator.RegisterSettingsEditor(decayShowEditor);
        }
    }
}
