/*
 * Code Contracts companion for IReportBuilderMenuItem; each getter returns its type's default,
 * null or 0 for SortOrder, and sets no condition.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.Contracts;
using System.Windows.Input;
using Jalvetro.Framework.ClientShell.Interface.Ribbon;

namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    [ContractClassFor(typeof(IReportBuilderMenuItem))]
    internal abstract class IReportBuilderMenuItemContract : IReportBuilderMenuItem
    {
        string IReportBuilderMenuItem.Title
        {
            get { return default(string); }
        }

        int IReportBuilderMenuItem.SortOrder
        {
            get { return default(int); }
        }

        ICommand IReportBuilderMenuItem.Command
        {
            get { return default(ICommand); }
        }

        string IReportBuilderMenuItem.SmallIconUri
        {
            get { return default(string); }
        }

        /// <summary>
        /// Public rather than an explicit implementation, so it is also reachable on the class
        /// itself; it still returns null.
        /// </summary>
        public ObservableCollection<IMenuItem> MenuItems
        {
            get { return default(ObservableCollection<IMenuItem>); }
        }
    }
}
