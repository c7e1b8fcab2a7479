/*
 * Declares a report element as read: its type, id, position, optional size, rotation, margin,
 * layout flag, computed edges and nested sub-elements, which copying walks recursively.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Windows;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    [ContractClass(typeof(IReportElementModelContract))]
    public interface IReportElementModel
    {
        bool IsMultiPageElement { get; }
        string ElementType { get; }
        ReportElementId Id { get; }
        double X { get; }
        double Y { get; }
        /// <summary>
        /// Width and Height are nullable, so an element may have no fixed size.
        /// </summary>
        double? Width { get; }
        double? Height { get; }
        double Angle { get; }
        Thickness Margin { get; }
        bool IsLayoutElement { get; }
        double Left { get; }
        double Top { get; }
        double Right { get; }
        double Bottom { get; }
        IEnumerable<IReportElementModel> Elements { get; }
    }
}
