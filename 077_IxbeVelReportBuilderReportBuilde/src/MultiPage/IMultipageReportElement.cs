using System.Collections.Generic;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage
{
    /// <summary>
    /// Represents a Report element that might need to be split between multiple pages.
    /// </summary>
    public interface IMultipageReportElement : IReportElement
    {
        /// <summary>
        /// UpdateLayoutSize should be run for all before reading this value for the first time
        /// before the session. Figuring  out what is the final height of a Report Element that
        /// can have dynamic content is heavy, so it should not be done at every access of the value.
        /// </summary>
        double ActualHeight { get; }

        /// <summary>
        /// Root of a Page structure is identified by not having a parent. Root of the
        /// Page structure is registered to be a print target.
        /// </summary>
        IMultipageReportElement Parent { get; }

		/// <summary>
		/// Children elements are not printed directly, only the root is is the
		/// target for printing.
		/// </summary>
        ICollection<IMultipageReportElement> Children { get; }
    }
}
