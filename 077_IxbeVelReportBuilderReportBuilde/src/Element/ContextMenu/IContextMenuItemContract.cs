/*
 * Code Contracts class for IContextMenuItem: Title must not be null, empty or whitespace, while
 * Command carries no condition, so the contract allows a null command.
 */
using System.Diagnostics.Contracts;
using System.Windows.Input;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element.ContextMenu
{
    [ContractClassFor(typeof(IContextMenuItem))]
    abstract class IContextMenuItemContract : IContextMenuItem
    {
        string IContextMenuItem.Title
        {
            get
            {
                Contract.Ensures(!string.IsNullOrWhiteSpace(Contract.Result<string>()));
                return default(string);
            }
        }

        ICommand IContextMenuItem.Command
        {
            get
            {
                return default(ICommand);
            }
        }
    }
}
