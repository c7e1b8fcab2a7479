/*
 * Injected factory for context menu items, built from a title and command, optionally with an icon
 * URI, or made as a separator.
 */
using System;
using System.Windows.Input;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element.ContextMenu
{
    public interface IContextMenuItemFactory : IDependency
    {
        IContextMenuItem Create(string title, ICommand command);

        IContextMenuItem Create(string title, ICommand command, Uri iconUri);

        IContextMenuItem CreateSeparator();        
    }
}
