/*
 * Declares through Code Contracts that ContextMenuItems does not return null, so callers can
 * enumerate it without a null check; an empty collection still satisfies the condition.
 */
using System.Diagnostics.Contracts;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element
{
    [ContractClassFor(typeof(IContainsContextMenu))]
    abstract class IContainsContextMenuContract : IContainsContextMenu
    {
        System.Collections.Generic.ICollection<ContextMenu.IContextMenuItem> IContainsContextMenu.ContextMenuItems
        {
            get
            {
                Contract.Ensures(Contract.Result<System.Collections.Generic.ICollection<ContextMenu.IContextMenuItem>>() != null);
                return default(System.Collections.Generic.ICollection<ContextMenu.IContextMenuItem>);
            }
        }
    }
}
