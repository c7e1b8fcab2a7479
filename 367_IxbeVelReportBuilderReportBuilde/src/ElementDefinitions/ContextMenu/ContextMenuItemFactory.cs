/*
 * Builds context menu entries and is registered as IContextMenuItemFactory through its attribute.
 * It makes plain items, items with an icon loaded from a URI, and separators, and each call
 * returns a new object.
 */
using System;
using System.Windows.Input;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element.ContextMenu;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.ContextMenu
{
    [RegisterType(typeof(IContextMenuItemFactory))]
    public class ContextMenuItemFactory : IContextMenuItemFactory
    {
        public IContextMenuItem Create(string title, ICommand command)
        {
            return new ContextMenuItem(title, command);
        }

        public IContextMenuItem Create(string title, ICommand command, Uri iconUri)
        {
            return new ContextMenuItem(title, command, iconUri);
        }

        public IContextMenuItem CreateSeparator()
        {
            return new ContextMenuSeparator();
        }
    }
}
