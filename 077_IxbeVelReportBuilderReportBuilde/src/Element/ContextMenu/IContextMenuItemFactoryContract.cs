/*
 * Code Contracts class stating that each of the three factory methods returns a non-null item,
 * separators included; it puts no precondition on the title, command or icon URI.
 */
using System;
using System.Diagnostics.Contracts;
using System.Windows.Input;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element.ContextMenu
{
    [ContractClassFor(typeof(IContextMenuItemFactory))]
    abstract class IContextMenuItemFactoryContract : IContextMenuItemFactory
    {
        IContextMenuItem IContextMenuItemFactory.Create(string title, ICommand command)
        {
            Contract.Ensures(Contract.Result<IContextMenuItem>() != null);
            return default(IContextMenuItem);
        }

        /// <summary>
        /// The overload with an icon gives the same guarantee; no precondition here excludes a null
        /// iconUri.
        /// </summary>
        IContextMenuItem IContextMenuItemFactory.Create(string title, ICommand command, Uri iconUri)
        {
            Contract.Ensures(Contract.Result<IContextMenuItem>() != null);
            return default(IContextMenuItem);
        }

        IContextMenuItem IContextMenuItemFactory.CreateSeparator()
        {
            Contract.Ensures(Contract.Result<IContextMenuItem>() != null);
            return default(IContextMenuItem);
        }
    }
}
