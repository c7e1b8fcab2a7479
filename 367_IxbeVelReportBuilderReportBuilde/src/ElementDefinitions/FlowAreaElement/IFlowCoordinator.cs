/*
 * Declares the flow coordinator's contract, keyed by ReportElementId and
 * IContainerElementViewModel. Container element view models enter and leave the flow, either as
 * view models or by id, and can be looked up, listed and reordered. Flow containers are registered
 * and unregistered, and overflow pages are exposed as a read-only observable collection. The
 * ContractClass attribute binds the interface to IFlowCoordinatorContract, which holds its Code
 * Contracts checks.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement
{
    [ContractClass(typeof(IFlowCoordinatorContract))]
    public interface IFlowCoordinator : ISingletonInScopeDependency
    {
        void RemoveElement(IContainerElementViewModel container);
        bool RemoveElement(ReportElementId elementId);
        void AddElement(IContainerElementViewModel reportElement);
        IContainerElementViewModel GetElementById(ReportElementId elementId);
        void DirectRenderFlowArea();
        void Reset();
        void RegisterFlowContainer(IContainerElementViewModel container);
        void UnregisterFlowContainer(IContainerElementViewModel container);
        void ReorderElements(IEnumerable<ReportElementId> newElementOrder);
        ReadOnlyObservableCollection<IOverflowPageVM> OverflowPages { get; }
        bool IsElementInFlow(ReportElementId elementId);
        IEnumerable<IContainerElementViewModel> GetAllElementsInFlow();
        void RepopulateFlowArea(bool isDesignMode);
    }
}
