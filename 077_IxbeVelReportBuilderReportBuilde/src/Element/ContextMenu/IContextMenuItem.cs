/*
 * A context menu entry pairing a title with the command it runs.
 */
using System.Windows.Input;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element.ContextMenu
{
    public interface IContextMenuItem
    {
        string Title { get; }
        ICommand Command { get; }
    }
}
