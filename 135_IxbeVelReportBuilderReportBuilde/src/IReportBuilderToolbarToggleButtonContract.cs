/*
 * Code Contracts companion for IReportBuilderToolbarToggleButton. Besides IsCheckedHandler, it
 * explicitly implements the five members inherited from IReportBuilderToolbarItem, since an
 * abstract class implementing an interface must still supply every member. All getters return
 * default values, null or 0, and add no conditions.
 */
using System.Diagnostics.Contracts;
using Jalvetro.Framework.ClientShell.Interface.Ribbon;

namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    [ContractClassFor(typeof(IReportBuilderToolbarToggleButton))]
    internal abstract class IReportBuilderToolbarToggleButtonContract : IReportBuilderToolbarToggleButton
    {
        /// <summary>
        /// default(IHandleIsChecked) is null.
        /// </summary>
        IHandleIsChecked IReportBuilderToolbarToggleButton.IsCheckedHandler
        {
            get { return default(IHandleIsChecked); }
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
