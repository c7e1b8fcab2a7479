/*
 * Code Contracts companion for IReportBuilderToolbarItem; its five getters are explicit
 * implementations returning null, or 0 for SortOrder, with no stated conditions. The button and
 * toggle-button contracts repeat the same five getters for their derived interfaces.
 */
using System.Diagnostics.Contracts;

namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    [ContractClassFor(typeof (IReportBuilderToolbarItem))]
    internal abstract class IReportBuilderToolbarItemContract : IReportBuilderToolbarItem
    {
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
