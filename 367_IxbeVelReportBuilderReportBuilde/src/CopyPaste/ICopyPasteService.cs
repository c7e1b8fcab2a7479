/*
 * Exposes cut, copy and paste as ICommand properties so they can be used through command binding.
 */
using System.Windows.Input;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.CopyPaste
{
    public interface ICopyPasteService : ISingletonInScopeDependency
    {
        ICommand CutCommand { get; }
        ICommand CopyCommand { get; }
        ICommand PasteCommand { get; }
    }
}
