/*
 * Describes the extended tymp table element to the report builder: its type identifier, version,
 * category tag, default settings and settings editors. It also creates the element's view models
 * through an injected factory. The base class receives the factory and texts for the
 * show-only-if-content editor, and SettingKey names that setting. This class adds a side setting
 * stored as the enum name of ImmittanceReportSide. New elements start on the right side, and the
 * side editor's default is the same value.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.Immittance.Reporting.TympTable
{
    /// <summary>
    /// Registered under both provider interfaces, so this one class supplies both element
    /// definitions and settings editors.
    /// </summary>
    [RegisterTypeAttribute(typeof(IReportElementDefinitionProvider))]
    [RegisterTypeAttribute(typeof(IReportElementSettingsProvider))]
    [ExcludeFromCodeCoverage]
    public class TympTableExReportDefinitionProvider : ElementDefinitionProviderBase
    {
        private readonly IObjectFactory<TympTableExReportVM> _tympTableViewModelFactory;
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumEditorFactory;

        /// <summary>
        /// SideKey holds the enum name "Left" or "Right".
        /// </summary>
        public const string SideKey = "SideKey";
        public const string ShowOnlyIfContent = "ShowOnlyIfContent";

        public TympTableExReportDefinitionProvider(IObjectFactory<TympTableExReportVM> tympTableViewModelFactory, 
            IObjectFactory<IStringAsEnumSettingEditorDefinition> enumEditorFactory, IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory) :
            base(Properties.Resource.TympTableEx, boolSettingEditorDefinitionFactory,
                 Properties.Resource.ShowOnlyIfContent_DisplayName, Properties.Resource.ShowOnlyIfContent_Description)
        {
            _tympTableViewModelFactory = tympTableViewModelFactory;
            _enumEditorFactory = enumEditorFactory;
        }

        /// <summary>
        /// Passed together with ElementVersion into the default settings object built by
        /// GetElementDefinitions.
        /// </summary>
        public override string ElementType => "IxbeVel.Immittance.Reporting.TympTable.TympTableEx";
        public override int ElementVersion => 1;
        public override string Tag => Properties.Resource.ImmittanceCategoryName;

        public override string SettingKey => ShowOnlyIfContent;

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            // Only the side is preset here; the ShowOnlyIfContent setting is not included in the
            // defaults.
            return new ReportElementSettingsVO(ElementType, ElementVersion).SetStringSetting(
                SideKey, ReportingCommon.ImmittanceReportSide.Right.ToString());
        }

        public override IReportElement CreateElement()
        {
            // Each call returns a new view model from the factory.
            return _tympTableViewModelFactory.CreateInstance();
        }

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Base registration runs first, and the side editor is added after it.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
            
            IStringAsEnumSettingEditorDefinition sideEditor =
                _enumEditorFactory.CreateInstance();

            List<EnumSettingValueVO> possibleSides = GetPossibleSides();

            sideEditor.Initialize(SideKey, Properties.Resource.TableSideName,
                                  Properties.Resource.TableSideDescription,
                                  defaultValue: possibleSides.Last(), validValues: possibleSides.ToArray());

            editorDefinitionRegistrator.RegisterSettingsEditor(sideEditor);
        }

        private List<EnumSettingValueVO> GetPossibleSides()
        {
            return new List<EnumSettingValueVO>
                {
                    new EnumSettingValueVO(ReportingCommon.ImmittanceReportSide.Left.ToString(), Properties.Resource.SideLeft),
                    new EnumSettingValueVO(ReportingCommon.ImmittanceReportSide.Right.ToString(), Properties.Resource.SideRight)
                };
        }
    }
}
