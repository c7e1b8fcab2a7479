using Jalvetro.Framework.DialogService.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    public interface ICustomElementSaveDialogVM : IDialogViewModel
    {
        JalvetroMessageBoxResult DialogResult { get; }
        string ElementName { get; }
    }
}
