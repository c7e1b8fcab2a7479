/*
 * Declares, through Code Contracts, that GetSettingEditor of an
 * IReportElementSettingsEditorDefinition returns a non-null editor view model.
 */
using System.Diagnostics.Contracts;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition
{
    [ContractClassFor( typeof ( IReportElementSettingsEditorDefinition ) )]
    abstract class IReportElementSettingsEditorDefinitionContract : IReportElementSettingsEditorDefinition
    {
        IReportElementSettingsEditorViewModel IReportElementSettingsEditorDefinition.GetSettingEditor()
        {
            Contract.Ensures ( Contract.Result<IReportElementSettingsEditorViewModel> () != null );
            // The default value only lets the method compile; the Ensures call carries the rule.
            return default ( IReportElementSettingsEditorViewModel );
        }
    }
}
