using System.Collections.ObjectModel;
using System.Diagnostics.Contracts;
using System.Windows.Input;
using Jalvetro.Framework.ClientShell.Interface.Ribbon;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    /// <summary>
    /// Exporting menu item for menu integration into JalvetroClient-Shell.
    /// </summary>
    [ContractClass(typeof(IReportBuilderMenuItemContract))]
    public interface IReportBuilderMenuItem : ICompositionDependency
    {
        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        string Title { get; }
        /// <summary>
        /// Gets the small icon URI.
        /// </summary>
        /// <value>
        /// The small icon URI.
        /// </value>
        string SmallIconUri { get; }
        /// <summary>
        /// Gets the sort order.
        /// </summary>
        /// <value>
        /// The sort order.
        /// </value>
        int SortOrder { get; }
        /// <summary>
        /// Gets the command.
        /// </summary>
        /// <value>
        /// The command.
        /// </value>
        ICommand Command { get; }

        /// <summary>
        /// Gets the menu items. For example Undo/Redo as submenu of Text menu.
        /// </summary>
        /// <value>
        /// The menu items.
        /// </value>
        ObservableCollection<IMenuItem> MenuItems { get; }
    }
}
