/*
 * A divider entry with the fixed title "-" and ApplicationCommands.NotACommand, so it carries no
 * action to run.
 */
using System.Windows.Input;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element.ContextMenu;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.ContextMenu
{
    public class ContextMenuSeparator : IContextMenuItem
    {
        public ICommand Command
        {
            get { return ApplicationCommands.NotACommand; }
        }

        public string Title { get { return "-"; } }
    }
}
