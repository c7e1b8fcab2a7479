/*
 * Holds the Code Contracts contract class for IReportPageModel. It implements each member
 * explicitly, with a body that returns its type's default and checks nothing.
 */
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Collections.ObjectModel;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    /// <summary>
    /// ContractClassFor links this abstract class to IReportPageModel as the holder of that
    /// interface's contracts.
    /// </summary>
    [ContractClassFor(typeof(IReportPageModel))]
    internal abstract class IReportPageModelContract : IReportPageModel
    {
        ReportPageId IReportPageModel.Id => default(ReportPageId);

        ReadOnlyCollection<IReportElementModel> IReportPageModel.Elements => default(ReadOnlyCollection<IReportElementModel>);

        double IReportPageModel.Width => default(double);

        double IReportPageModel.Height => default(double);

        double IReportPageModel.MarginLeft => default(double);

        double IReportPageModel.MarginRight => default(double);

        double IReportPageModel.MarginBottom => default(double);

        double IReportPageModel.MarginTop => default(double);

        /// <summary>
        /// Ignores elementId and returns null, the default for an interface type.
        /// </summary>
        IReportElementModel IReportPageModel.GetElement(ReportElementId elementId)
        {
            return default(IReportElementModel);
        }

        bool IReportPageModel.ShowReportPageTemplate => default(bool);

        bool IReportPageModel.IsTrailingPage => default(bool);
    }
}
