/*
 * Pairs with IFlowCoordinator through ContractClassFor, so code contracts tooling looks here for
 * that interface's rules. Each member has an empty body or returns null or false and states no
 * contract, so the class adds no checks at run time.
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
	/// <summary>
	/// Defines the contract for the FlowCoordinator CSMO.
	/// </summary>
	[ContractClassFor(typeof(IFlowCoordinator))]
	[SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification="Because the base method is not an IDisposable Method, and this is not code that is IDisposable. Done to avoid adding Dispose() methods everywhere for dependency-injected code.")]
	internal abstract class IFlowCoordinatorContract : IFlowCoordinator
	{
	    void IFlowCoordinator.RemoveElement(IContainerElementViewModel container)
	    { }

	    /// <summary>
	    /// Both RemoveElement overloads are implemented explicitly, so they are reached only
	    /// through an IFlowCoordinator reference.
	    /// </summary>
	    bool IFlowCoordinator.RemoveElement(ReportElementId elementId)
	    {
	        return false;
	    }

	    void IFlowCoordinator.AddElement(IContainerElementViewModel reportElement)
	    { }

	    IContainerElementViewModel IFlowCoordinator.GetElementById(ReportElementId elementId)
	    {
	        return null;
	    }

		void IFlowCoordinator.DirectRenderFlowArea()
		{ }

	    void IFlowCoordinator.Reset()
	    { }

	    /// <summary>
	    /// These public register and unregister methods sit beside the explicit versions below;
	    /// calls made through IFlowCoordinator bind to the explicit ones.
	    /// </summary>
	    public void RegisterFlowContainer(IContainerElementViewModel container)
	    { }

	    public void UnregisterFlowContainer(IContainerElementViewModel container)
	    { }

	    void IFlowCoordinator.RegisterFlowContainer(IContainerElementViewModel container)
	    { }

	    void IFlowCoordinator.UnregisterFlowContainer(IContainerElementViewModel container)
	    { }

	    void IFlowCoordinator.ReorderElements(IEnumerable<ReportElementId> newElementOrder)
	    { }

	    /// <summary>
	    /// FlowCoordinator itself wraps its overflow page list in a new read-only view on every
	    /// read.
	    /// </summary>
	    ReadOnlyObservableCollection<IOverflowPageVM> IFlowCoordinator.OverflowPages
	    {
	        get { return null; }
	    }

	    bool IFlowCoordinator.IsElementInFlow(ReportElementId elementId)
	    {
	        return false;
	    }

	    IEnumerable<IContainerElementViewModel> IFlowCoordinator.GetAllElementsInFlow()
	    {
	        return null;
	    }

	    /// <summary>
	    /// RepopulateFlowArea has no explicit form here, so this public method is the one that
	    /// implements the interface member.
	    /// </summary>
	    public void RepopulateFlowArea(bool isDesignMode)
	    { }
	}
}
