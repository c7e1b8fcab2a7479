/*
 * Describes the tymp table report element to the report builder. The base class receives the
 * element's display name and the resources for its show-only-if-content boolean editor.
 * GetElementDefinitions produces the default settings: a 226 Hz probe tone and the right side.
 * CreateElement builds a TympTableReportVM through the injected factory. RegisterSettingsEditors
 * adds a side editor offering Left and Right next to the base editors.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using System.Collections.Generic;
using System.Linq;

namespace IxbeVel.Immittance.Reporting.TympTable
{
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class TympTableReportDefinitionProvider : ElementDefinitionProviderBase
    {
        private readonly IObjectFactory<TympTableReportVM> _tympTableViewModelFactory;
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumEditorFactory;
        public const string ProbeToneKey = "ProbeTone";
        private const int DefaultProbeTone = 226;
        public const string SideKey = "SideKey";
        /// <summary>
        /// The same literal key is read by TympTableExReportVM.SettingsUpdated for its
        /// show-only-if-content flag.
        /// </summary>
        public const string ShowOnlyIfContent = "ShowOnlyIfContent";

        public TympTableReportDefinitionProvider(IObjectFactory<TympTableReportVM> tympTableViewModelFactory, 
            IObjectFactory<IStringAsEnumSettingEditorDefinition> enumEditorFactory, IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory)
            : base(IxbeVel.Immittance.Reporting.Properties.Resource.TympTable,
            boolSettingEditorDefinitionFactory, IxbeVel.Immittance.Reporting.Properties.Resource.ShowOnlyIfContent_DisplayName,
            IxbeVel.Immittance.Reporting.Properties.Resource.ShowOnlyIfContent_Description)
        {
            _tympTableViewModelFactory = tympTableViewModelFactory;
            _enumEditorFactory = enumEditorFactory;
        }

        /// <summary>
        /// This type string and ElementVersion are stamped into every default settings object built
        /// below.
        /// </summary>
        public override string ElementType { get { return "IxbeVel.Immittance.Reporting.TympTable.TympTable"; } }
        public override int ElementVersion { get { return 1; } }
        public override string Tag { get { return IxbeVel.Immittance.Reporting.Properties.Resource.ImmittanceCategoryName; } }
        /// <summary>
        /// Points the base class at the show-only-if-content key.
        /// </summary>
        public override string SettingKey { get { return ShowOnlyIfContent; } }

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            // The default side stored in new settings is Right, written as the enum name so that
            // it matches the editor's option values.
            return new ReportElementSettingsVO(ElementType, ElementVersion).SetIntSetting(ProbeToneKey, DefaultProbeTone).SetStringSetting(SideKey, ReportingCommon.ImmittanceReportSide.Right.ToString());
        }
        public override IReportElement CreateElement()
        {
            return _tympTableViewModelFactory.CreateInstance();
        }
        public override void RegisterSettingsEditors(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition.IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The base editors are registered first, and the side editor is added after them.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
            var sideEditor = _enumEditorFactory.CreateInstance();
            List<EnumSettingValueVO> possibleSides = GetPossibleSides();
            // The editor's default choice is the first option, which is Left, while
            // GetElementDefinitions stores Right.
            sideEditor.Initialize(SideKey, IxbeVel.Immittance.Reporting.Properties.Resource.TableSideName, IxbeVel.Immittance.Reporting.Properties.Resource.TableSideDescription, possibleSides.First(), possibleSides.ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(sideEditor);
        }

        private List<EnumSettingValueVO> GetPossibleSides()
        {
            // Each option pairs the enum name, which is stored in settings, with a localised label
            // that is shown to the user.
            var settingValues = new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(ReportingCommon.ImmittanceReportSide.Left.ToString(),
                    IxbeVel.Immittance.Reporting.Properties.Resource.SideLeft),
                new EnumSettingValueVO(ReportingCommon.ImmittanceReportSide.Right.ToString(),
                    IxbeVel.Immittance.Reporting.Properties.Resource.SideRight)
            };
            return settingValues;
        }
    }
}
