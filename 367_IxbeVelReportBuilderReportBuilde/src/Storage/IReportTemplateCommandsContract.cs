/*
 * Abstract IReportTemplateCommands implementation in which each of the five command properties,
 * new, save, save as, open and help, returns null, so anything bound to them through this type has
 * no command to run.
 */
using Jalvetro.Framework.DI.Interface.Register;
using System.Windows.Input;

namespace IxbeVel.ReportBuilder.ReportBuilder.Storage
{
    internal abstract class IReportTemplateCommandsContract : IReportTemplateCommands, ISingletonInScopeDependency
    {
        ICommand IReportTemplateCommands.NewCommand
        {
            get { return null; }
        }

        ICommand IReportTemplateCommands.SaveCommand
        {
            get { return null; }
        }

        ICommand IReportTemplateCommands.SaveAsCommand
        {
            get { return null; }
        }

        ICommand IReportTemplateCommands.OpenCommand
        {
            get { return null; }
        }

        ICommand IReportTemplateCommands.ShowHelpCommand
        {
            get { return null; }
        }
    }
}
