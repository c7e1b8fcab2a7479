/*
 * An element exposing its context menu items as a collection of IContextMenuItem.
 */
using System.Collections.Generic;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element.ContextMenu;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element
{
    public interface IContainsContextMenu
    {
        ICollection<IContextMenuItem> ContextMenuItems { get; }
    }
}
