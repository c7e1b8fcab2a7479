/*
 * View model for one setting editor: it is initialized with an IReportElementSettings, reports
 * whether its input is valid and altered, and applies edits on ApplyChanges.
 */
namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors
{
    public interface IReportElementSettingsEditorViewModel
    {
        string DisplayName { get; }

        string Description { get; }

        bool IsValid { get; }

        bool IsAltered { get; }

        void Initialize(IReportElementSettings settings);

        void ApplyChanges();
    }
}
