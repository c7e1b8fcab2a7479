using System.Diagnostics.Contracts;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    /// <summary>
    ///   Common interface for toolbar items.
    /// </summary>
    [ContractClass(typeof(IReportBuilderToolbarItemContract))]
    public interface IReportBuilderToolbarItem : ICompositionDependency
    {
        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        string Title { get; }
        /// <summary>
        /// Gets the category.
        /// </summary>
        /// <value>
        /// The category.
        /// </value>
        string Category { get; }
        /// <summary>
        /// Gets the small icon URI.
        /// </summary>
        /// <value>
        /// The small icon URI.
        /// </value>
        string SmallIconUri { get; }
        /// <summary>
        /// Gets the large icon URI.
        /// </summary>
        /// <value>
        /// The large icon URI.
        /// </value>
        string LargeIconUri { get; }
        /// <summary>
        /// Gets the sort order.
        /// </summary>
        /// <value>
        /// The sort order.
        /// </value>
        int SortOrder { get; }
    }
}
