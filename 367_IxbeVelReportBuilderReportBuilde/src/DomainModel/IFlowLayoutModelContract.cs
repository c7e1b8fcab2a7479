/*
 * Implements each IFlowLayoutModel member explicitly with an empty body. Being abstract, the class
 * cannot be instantiated by itself, and its members are reachable only through the interface.
 */
using System.Collections.Generic;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    /// <summary>
    /// Contract class (internal abstract class) for <see cref="IFlowLayoutModel"/>.
    /// </summary>
    internal abstract class IFlowLayoutModelContract : IFlowLayoutModel
    {
        void IFlowLayoutModel.AddElement(IReportElementModel element)
        {
        }

        void IFlowLayoutModel.RemoveElement(ReportElementId elementId)
        {
        }

        void IFlowLayoutModel.Reset()
        {
        }

        void IFlowLayoutModel.ReorderElements(IEnumerable<ReportElementId> orderedElementIds)
        {
        }

        IEnumerable<IReportElementModel> IFlowLayoutModel.GetOrderedElements()
        {
            // The result is null, not an empty sequence, so a caller that enumerates it without a
            // check would throw.
            return null;
        }
    }
}
