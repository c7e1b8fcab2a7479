/*
 * Pairs with IFlowLayoutReportElement through ContractClassFor and implements its members along
 * with those it inherits from IReportElement. Every getter returns a default value and every
 * method is empty, so no contract checks are stated.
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
	[ContractClassFor(typeof(IFlowLayoutReportElement))]
	[SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification="Because the base method is not an IDisposable Method, and this is not code that is IDisposable. Done to avoid adding Dispose() methods everywhere for dependency-injected code.")]
	internal abstract class IFlowLayoutReportElementContract : IFlowLayoutReportElement
	{
		/// <summary>
		/// FlowCoordinator walks this collection to push a flow area's new margin onto each child
		/// container.
		/// </summary>
		ReadOnlyObservableCollection<IContainerElementViewModel> IFlowLayoutReportElement.FlowElements
		{ get { return null; } }

		/// <summary>
		/// FlowCoordinator calls this for each flow area on every repopulation, passing the
		/// elements that fit, which may be an empty list.
		/// </summary>
		void IFlowLayoutReportElement.SetElements(IEnumerable<IContainerElementViewModel> elements)
		{
		}

		void IReportElement.Initialize(ReportElementSettingsVO settings)
		{

		}
        #region MinHeight
        double IReportElement.MinHeight { get { return 0; } }
        #endregion MinHeight

        #region MinWidth
        double IReportElement.MinWidth { get { return 0; } }
        #endregion MinWidth

        #region OriginalHeight
        double IReportElement.OriginalHeight { get { return 0; } }
        #endregion OriginalHeight

        #region OriginalWidth
        double IReportElement.OriginalWidth { get { return 0; } }
        #endregion OriginalWidth

        #region DisplayName
        string IReportElement.DisplayName { get { return null; } }
        #endregion DisplayName

        void IReportElement.SettingsUpdated(ReportElementSettingsVO settings)
		{

		}

		Guid IReportElement.InstanceId { get { return Guid.Empty; } }

		/// <summary>
		/// FlowCoordinator adds this margin on both sides of an element's own margin and size when
		/// testing whether it fits a row.
		/// </summary>
		Thickness IFlowLayoutReportElement.DefaultFlowElementMargin
		{ get {	return default(Thickness); } }

		/// <summary>
		/// FlowCoordinator fills flow areas in ascending order of this value; content that is not a
		/// flow layout element counts as 0.
		/// </summary>
		int IFlowLayoutReportElement.AreaOrder
		{ get {	return 0; } }
	}
}
