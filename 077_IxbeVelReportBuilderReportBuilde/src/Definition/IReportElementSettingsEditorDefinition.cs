/*
 * A definition that produces the view model used to edit one element setting.
 */
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition
{
    public interface IReportElementSettingsEditorDefinition
    {
        IReportElementSettingsEditorViewModel GetSettingEditor();
    }
}
