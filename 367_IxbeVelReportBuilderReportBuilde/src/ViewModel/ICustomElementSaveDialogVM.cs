/*
 * Declares the dialog view model used when saving a custom element; after the dialog closes,
 * callers read DialogResult and then the entered ElementName.
 */
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    public interface ICustomElementSaveDialogVM : IDialogViewModel, IDependency
    {
        JalvetroMessageBoxResult DialogResult { get; }
        string ElementName { get; }
    }
}
