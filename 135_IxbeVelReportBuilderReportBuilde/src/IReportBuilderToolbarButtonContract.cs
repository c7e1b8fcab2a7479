/*
 * Code Contracts companion for IReportBuilderToolbarButton. Because the interface extends
 * IReportBuilderToolbarItem, the class must also implement Title, SortOrder, Category and both
 * icon URIs, each explicitly through that base interface; every getter returns null or 0 and
 * states no condition.
 */
using System.Diagnostics.Contracts;
using System.Windows.Input;

namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    [ContractClassFor(typeof (IReportBuilderToolbarButton))]
    internal abstract class IReportBuilderToolbarButtonContract : IReportBuilderToolbarButton
    {
        ICommand IReportBuilderToolbarButton.Command
        {
            get { return default(ICommand); }
        }

        string IReportBuilderToolbarItem.Title
        {
            get { return default(string); }
        }

        int IReportBuilderToolbarItem.SortOrder
        {
            get { return default(int); }
        }

        string IReportBuilderToolbarItem.Category
        {
            get { return default(string); }
        }

        string IReportBuilderToolbarItem.SmallIconUri
        {
            get { return default(string); }
        }

        string IReportBuilderToolbarItem.LargeIconUri
        {
            get { return default(string); }
        }
    }
}
