using System.Diagnostics.Contracts;
using System.Windows.Input;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    /// <summary>
    ///  Exporting toolbar button for toolbar integration into JalvetroClient-Shell
    /// </summary>
    [ContractClass(typeof(IReportBuilderToolbarButtonContract))]
    public interface IReportBuilderToolbarButton : IReportBuilderToolbarItem, ICompositionDependency
    {
        /// <summary>
        /// Gets the command.
        /// </summary>
        /// <value>
        /// The command.
        /// </value>
        ICommand Command { get; }
    }
}
