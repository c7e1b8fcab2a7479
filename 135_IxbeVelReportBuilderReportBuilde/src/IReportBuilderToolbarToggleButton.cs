using System.Diagnostics.Contracts;
using Jalvetro.Framework.ClientShell.Interface.Ribbon;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    /// <summary>
    ///  Toolbar button for toolbar integration into JalvetroClient-Shell
    /// </summary>
    [ContractClass(typeof(IReportBuilderToolbarToggleButtonContract))]
    public interface IReportBuilderToolbarToggleButton : IReportBuilderToolbarItem, ICompositionDependency
    {
        /// <summary>
        /// Gets the is checked handler.
        /// </summary>
        /// <value>
        /// The is checked handler.
        /// </value>
        IHandleIsChecked IsCheckedHandler { get; }
    }
}
