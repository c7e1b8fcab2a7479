/*
 * Holds the Code Contracts contract class for IReportElementModel. Every member is implemented
 * explicitly and only returns its type's default, so the class meets the interface without adding
 * behaviour.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Windows;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    /// <summary>
    /// ContractClassFor names IReportElementModel as the interface whose contracts this class
    /// carries. Because the class is abstract, it is never instantiated itself.
    /// </summary>
    [ContractClassFor(typeof(IReportElementModel))]
    internal abstract class IReportElementModelContract : IReportElementModel
    {
        bool IReportElementModel.IsMultiPageElement => default(bool);

        string IReportElementModel.ElementType => default(string);

        ReportElementId IReportElementModel.Id => default(ReportElementId);

        double IReportElementModel.X => default(double);

        double IReportElementModel.Y => default(double);

        /// <summary>
        /// Width and Height are nullable here, unlike X and Y, so their default is null rather than
        /// 0.
        /// </summary>
        double? IReportElementModel.Width => default(double?);

        double? IReportElementModel.Height => default(double?);

        double IReportElementModel.Angle => default(double);

        Thickness IReportElementModel.Margin => default(Thickness);

        bool IReportElementModel.IsLayoutElement => default(bool);

        double IReportElementModel.Left => default(double);

        double IReportElementModel.Top => default(double);

        double IReportElementModel.Right => default(double);

        double IReportElementModel.Bottom => default(double);

        /// <summary>
        /// Returns null, the default for a reference type, rather than an empty sequence.
        /// </summary>
        IEnumerable<IReportElementModel> IReportElementModel.Elements => default(IEnumerable<IReportElementModel>);
    }
}
