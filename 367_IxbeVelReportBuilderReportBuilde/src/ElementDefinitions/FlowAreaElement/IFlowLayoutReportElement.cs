/*
 * Declares a report element that holds a flow of container element view models. The flow is
 * replaced as a whole through SetElements and read back as a read-only observable collection,
 * alongside a default element margin and an AreaOrder. Its Code Contracts checks live in
 * IFlowLayoutReportElementContract.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement
{
    [ContractClass(typeof(IFlowLayoutReportElementContract))]
    public interface IFlowLayoutReportElement : IReportElement
    {
        ReadOnlyObservableCollection<IContainerElementViewModel> FlowElements { get; }
        void SetElements(IEnumerable<IContainerElementViewModel> elements);
        Thickness DefaultFlowElementMargin { get; }
        int AreaOrder { get; }
    }
}
