/*
 * Brings the currently selected report elements backward from a toolbar button in the Arrange
 * category. On each click it creates a fresh transaction id and collects the ids of the selected
 * elements. If there are any, it asks the current report document to bring them backward under
 * that transaction, tells the undo/redo mediator the action is complete, and records feature usage
 * through the tracker. With nothing selected, a click changes nothing and records nothing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using System.Windows.Input;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Tracking.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems
{
	[GenerateLangText("Title", "Send Backward")]
	[GenerateLangText("Category", "Arrange")]
	[RegisterType(typeof(IReportBuilderToolbarItem))]
	public class SendBackwardToolbarItem : IReportBuilderToolbarButton
	{
		private readonly IContainerElementSelectionHandler _selectionHandler;
		private readonly ICurrentReportDocument _currentReportDocument;
		private IUndoRedoMediator _undoRedoMediator;
		private readonly ITracking _tracker;

		public string Title
		{
			get { return Lang.Title(); }
		}
		public int SortOrder
		{
			// Sort value 10, just before Send to Back at 11.
			get { return 10; }
		}
		public string Category
		{
			get { return Lang.Category(); }
		}
		public string SmallIconUri
		{
			get { return @"pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Ribbon-Send-Backward.png"; }
		}
		public string LargeIconUri
		{
			// No large icon is supplied, only the small one.
			get { return null; }
		}
		public ICommand Command { get; private set; }

		public SendBackwardToolbarItem(
			IContainerElementSelectionHandler selectionHandler,
			ICurrentReportDocument currentReportDocument,
			IUndoRedoMediator undoRedoMediator,
			ITracking tracker)
		{
			_selectionHandler = selectionHandler;
			_currentReportDocument = currentReportDocument;
			_undoRedoMediator = undoRedoMediator;
			_tracker = tracker;
			Command = new DelegateCommand(SendBackward);
		}

		private void SendBackward()
		{
			// Created before the selection check, so it is simply discarded when nothing is
			// selected.
			var transaction = new TransactionId();
			// ToArray takes the selection once, so the length check and the move see the same ids.
			// For example, with two elements selected, both ids go into a single
			// BringElementsBackward call under one transaction id.
			var idtoMove = _selectionHandler.GetSelectedElements().Select( x => x.ElementId ).ToArray();
			if ( idtoMove.Length > 0 )
			{
				_currentReportDocument.ReportDocument.BringElementsBackward(transaction, idtoMove);
				// Called after the document change with the same transaction id, so the mediator
				// hears of the transaction only once the move has been applied. If the move
				// throws, neither this call nor the tracking runs.
				_undoRedoMediator.ActionComplete(transaction);
				_tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.MENU, Features.BringElementBackward));
			}
		}

		[ExcludeFromCodeCoverage]
		private static class Lang
		{
			public static string Title()
			{
				var result = _rm.GetString( "Title" );
				if ( result == null ) throw new InvalidOperationException("Could not find string resource with key: Title");
				return result;

			}
			public static string Category()
			{
				var result = _rm.GetString( "Category" );
				if ( result == null ) throw new InvalidOperationException("Could not find string resource with key: Category");
				return result;

			}
			private static ResourceManager _rm = new ResourceManager( "IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems.SendBackwardToolbarItem", typeof(SendBackwardToolbarItem).Assembly );
		}
	}
}
