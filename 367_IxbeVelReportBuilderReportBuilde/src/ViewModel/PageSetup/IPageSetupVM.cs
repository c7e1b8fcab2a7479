using Jalvetro.Framework.DialogService.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel.PageSetup
{
    public interface IPageSetupVM : IDialogViewModel
    {
        bool AutoSaveMode { get; set; }
        void UpdateValuesFromModel();
    }
}
