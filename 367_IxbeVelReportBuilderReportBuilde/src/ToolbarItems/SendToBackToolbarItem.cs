/*
 * Moves the selected report elements to the back from a toolbar button in the Arrange category.
 * Each click creates a new transaction id and gathers the ids of the selected elements. When at
 * least one exists, it asks the current report document to bring those elements to the back under
 * that transaction, reports the transaction complete to the undo/redo mediator, and records usage
 * through the tracker. An empty selection makes the click a no-op.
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
	[GenerateLangText("Title", "Send to Back")]
	[GenerateLangText("Category", "Arrange")]
	[RegisterType(typeof(IReportBuilderToolbarItem))]
	public class SendToBackToolbarItem : IReportBuilderToolbarButton
	{
		private readonly IContainerElementSelectionHandler _selectionHandler;
		private readonly ICurrentReportDocument _currentReportDocument;
		private readonly IUndoRedoMediator _undoRedoMediator;
		private readonly ITracking _tracker;

		public string Title
		{
			get { return Lang.Title(); }
		}
		public int SortOrder
		{
			// Sort value 11, right after Send Backward at 10.
			get { return 11; }
		}
		public string Category
		{
			get { return Lang.Category(); }
		}
		public string SmallIconUri
		{
			get { return @"pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Ribbon-Send-To-Back.png"; }
		}
		public string LargeIconUri
		{
			// Only a small icon is provided.
			get { return null; }
		}
		public ICommand Command { get; private set; }

		public SendToBackToolbarItem(
			IContainerElementSelectionHandler selectionHandler,
			ICurrentReportDocument currentReportDocument,
			IUndoRedoMediator undoRedoMediator,
			ITracking tracker)
		{
			_selectionHandler = selectionHandler;
			_currentReportDocument = currentReportDocument;
			_undoRedoMediator = undoRedoMediator;
			_tracker = tracker;
			Command = new DelegateCommand(SendToBack);
		}
		private void SendToBack()
		{
			// Made on every click, before the selection is known, and left unused when no elements
			// are selected.
			var transaction = new TransactionId();
			// The selection is read once into an array, so the same ids are checked and moved.
			// With three elements selected, all three ids travel in one BringElementsToBack call
			// sharing this transaction.
			var idtoMove = _selectionHandler.GetSelectedElements().Select(x => x.ElementId).ToArray();
			if (idtoMove.Length > 0)
			{
				_currentReportDocument.ReportDocument.BringElementsToBack(transaction, idtoMove);
				// Follows the document change and reuses its transaction id, so completion is
				// signalled only after the move. An exception from the move skips both this call
				// and the tracking below.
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
			private static ResourceManager _rm = new ResourceManager( "IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems.SendToBackToolbarItem", typeof(SendToBackToolbarItem).Assembly );
		}
	}
}
