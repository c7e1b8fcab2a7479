/*
 * Declares the page setup dialog view model: UpdateValuesFromModel reloads its fields from the
 * model, and AutoSaveMode can be read and set by the caller.
 */
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel.PageSetup
{
    public interface IPageSetupVM : IDialogViewModel, IDependency
    {
        bool AutoSaveMode { get; set; }
        void UpdateValuesFromModel();
    }
}
