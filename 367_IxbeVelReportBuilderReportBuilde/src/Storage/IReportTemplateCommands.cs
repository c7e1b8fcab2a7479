/*
 * Declares the New, Save, Save as, Open and Show help template commands as ICommand properties for
 * binding.
 */
using Jalvetro.Framework.DI.Interface.Register;
using System.Windows.Input;

namespace IxbeVel.ReportBuilder.ReportBuilder.Storage
{
    public interface IReportTemplateCommands : ISingletonInScopeDependency
    {
        ICommand NewCommand { get; }
        ICommand SaveCommand { get; }
        ICommand SaveAsCommand { get; }
        ICommand OpenCommand { get; }
        ICommand ShowHelpCommand { get; }
    }
}
