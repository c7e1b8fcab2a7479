/*
 * Describes the reflex threshold deflection table report element: it supplies default settings, a
 * preset definition for screening reflexes, the view model instance and the editors for its
 * settings. GetElementDefinitions builds the settings object that GetDefinitions reuses for the
 * screening preset, and RegisterSettingsEditors adds probe tone, ear side and view mode editors
 * after the base class's own. Defaults and editors refer to the same key constants.
 */
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using System.Collections.Generic;
using System.Linq;

namespace IxbeVel.Immittance.Reporting.ReflexThreshold
{
    /// <summary>
    /// The two attributes register the class under both provider interfaces, for element
    /// definitions and for settings editors.
    /// </summary>
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class ReflexThresholdDeflectionTableDefinitionProvider : ElementDefinitionProviderBase
    {
        #region Constructor and Dependency Injections
        private readonly IObjectFactory<ReflexThresholdDeflectionTableVm> _viewModelFactory;
        private readonly IObjectFactory<IIntSettingEditorDefinition> _intEditorFactory;
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingDefinitionFactory;

        /// <summary>
        /// The bool editor factory is not kept here; it goes to the base class with the element
        /// name and the ShowOnlyIfContent display texts.
        /// </summary>
        public ReflexThresholdDeflectionTableDefinitionProvider(IObjectFactory<ReflexThresholdDeflectionTableVm> viewModelFactory,
            IObjectFactory<IIntSettingEditorDefinition> intEditorFactory, IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory,
            IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingDefinitionFactory)
            : base(Properties.Resource.ReflexThresholdDeflectionTable, boolSettingEditorDefinitionFactory, 
                Properties.Resource.ShowOnlyIfContent_DisplayName, Properties.Resource.ShowOnlyIfContent_Description)
        {
            _viewModelFactory = viewModelFactory;
            _intEditorFactory = intEditorFactory;
            _enumSettingDefinitionFactory = enumSettingDefinitionFactory;
        }
        #endregion

        public override IEnumerable<ReportElementDefinition> GetDefinitions()
        {
            // Starts from the base class definitions and appends a screening preset: the default
            // settings with ReflexType set to "Screening", named from the
            // ReflexScreeningDeflectionTable resource and tagged with the immittance category.
            return new List<ReportElementDefinition>(base.GetDefinitions())
            {
                new ReportElementDefinition(Properties.Resource.ReflexScreeningDeflectionTable , ElementTypeName,
                GetElementDefinitions().SetStringSetting(ReflexTypeKey, ReflexType.Screening.ToString()), new List<string>{Tag})            
            };
        }

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            // Version 1 matches ElementVersion. Defaults are probe tone 226 and the right ear; no
            // ReflexType or view mode value is written here.
            return new ReportElementSettingsVO(ElementTypeName, 1)
                .SetIntSetting(ProbeToneKey, DefaultProbeTone)
                .SetStringSetting(RightLeftKey, Ear.Right.ToString());
        }

        public override string ElementType => ElementTypeName;

        public override int ElementVersion => 1;

        public override string Tag => Properties.Resource.ImmittanceCategoryName;

        /// <summary>
        /// Points the base class's SettingKey at the ShowOnlyIfContent setting.
        /// </summary>
        public override string SettingKey => ShowOnlyIfContent;

        /// <summary>
        /// Setting names stored with each element; the defaults and the editors below both use
        /// these constants, so a rename moves both.
        /// </summary>
        public const string ProbeToneKey = "ProbeTone";
        public const string RightLeftKey = "RightLeftKey";
        public const string ShowOnlyIfContent = "ShowOnlyIfContent";
        /// <summary>
        /// Used both as the stored default and as the probe tone editor's default value.
        /// </summary>
        private const int DefaultProbeTone = 226;
        public const string ReflexTypeKey = "ReflexType";
        public const string ViewModeKey = "ViewModes";
        private const string ElementTypeName = "IxbeVel.Immittance.Reporting.ReflexThreshold.ReflexThresholdDeflectionTable";

        public override IReportElement CreateElement()
        {
            // Each call asks the factory for a view model; the provider keeps no reference to it.
            return _viewModelFactory.CreateInstance();
        }

        private List<EnumSettingValueVO> GetValidEarSideValues()
        {
            return new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(Ear.Right.ToString(), Properties.Resource.SideRight),
                new EnumSettingValueVO(Ear.Left.ToString(), Properties.Resource.SideLeft)
            };
        }

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Base editors are registered first, then probe tone, ear side and view mode in that
            // order.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);

            // Probe Tone
            IIntSettingEditorDefinition probeToneEditor = _intEditorFactory.CreateInstance();
            // Probe tone accepts integers from 0 to 20000, defaulting to 226.
            probeToneEditor.Initialize(ProbeToneKey, Properties.Resource.ProbeToneName, Properties.Resource.ProbeToneDescription, DefaultProbeTone, 0, 20000);
            editorDefinitionRegistrator.RegisterSettingsEditor(probeToneEditor);

            // Left/Right (enum)
            var headSettingName = Properties.Resource.SideName;
            var headSettingDescription = Properties.Resource.SideDescription;
            var items = GetValidEarSideValues();
            IStringAsEnumSettingEditorDefinition headEditor = _enumSettingDefinitionFactory.CreateInstance();
            // items.First() makes Right the editor default, in line with the Right value written
            // by GetElementDefinitions.
            headEditor.Initialize(
                RightLeftKey,
                headSettingName, headSettingDescription, items.First(), items.ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(headEditor);


            // View Mode (enum)
            IStringAsEnumSettingEditorDefinition viewModeEditor = _enumSettingDefinitionFactory.CreateInstance();
            var viewModeItems = GetValidViewModes();

            // The first entry, Combined, becomes the default; its label comes from the
            // ViewModeAuto resource.
            viewModeEditor.Initialize(
                ViewModeKey,
                Properties.Resource.ViewModeName,
                Properties.Resource.ViewModeDescription,
                viewModeItems.First(),
                viewModeItems.ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(viewModeEditor);
        }

        private List<EnumSettingValueVO> GetValidViewModes()
        {
            // List order matters: the first entry is used as the editor default.
            return new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(ViewMode.Combined.ToString(), Properties.Resource.ViewModeAuto),
                new EnumSettingValueVO(ViewMode.Ipsi.ToString(), Properties.Resource.ViewModeIpsi),
                new EnumSettingValueVO(ViewMode.Contra.ToString(), Properties.Resource.ViewModeContra)
            };
        }
    }
}
