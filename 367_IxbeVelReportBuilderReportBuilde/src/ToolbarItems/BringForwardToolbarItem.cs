/*
 * Brings the selected elements one step forward in the report's drawing order. The constructor
 * binds the command to BringForward, which collects the element ids of the whole selection and,
 * when there is at least one, passes them all to the current report document's
 * BringElementsForward in one call. The same transaction id is then completed on the undo/redo
 * mediator, and the feature is tracked. Unlike the align items, this one uses no anchor element
 * and does not skip elements that are in a flow. Title and Category come from the nested Lang
 * class.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Input;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Tracking.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems
{
	/// <summary>
	/// Lang fetches the Title and Category strings under these keys from this type's resources.
	/// </summary>
	[GenerateLangText("Title", "Bring Forward")]
	[GenerateLangText("Category", "Arrange")]
	[RegisterType(typeof(IReportBuilderToolbarItem))]
	public class BringForwardToolbarItem : IReportBuilderToolbarButton
	{
		private readonly IContainerElementSelectionHandler _selectionHandler;
		/// <summary>
		/// Gives access to the open report document that performs the reordering.
		/// </summary>
		private readonly ICurrentReportDocument _currentReportDocument;
		private readonly IUndoRedoMediator _undoRedoMediator;
		private readonly ITracking _tracker;

		public string Title
		{
			get { return Lang.Title(); }
		}

		public int SortOrder
		{
			// Higher ordering value than every align item in this group.
			get { return 9; }
		}

		public string Category
		{
			get { return Lang.Category(); }
		}

		public string SmallIconUri
		{
			get { return "pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Ribbon-Bring-Forward.png"; }
		}

		public string LargeIconUri
		{
			// No large icon is supplied.
			get { return null; }
		}

		public ICommand Command { get; private set; }

		public BringForwardToolbarItem(IContainerElementSelectionHandler selectionHandler,
			ICurrentReportDocument currentReportDocument, IUndoRedoMediator undoRedoMediator, ITracking tracker)
		{
			_selectionHandler = selectionHandler;
			_currentReportDocument = currentReportDocument;
			_undoRedoMediator = undoRedoMediator;
			_tracker = tracker;
			// No can-execute predicate is given; BringForward guards against an empty selection by
			// itself.
			Command = new DelegateCommand(BringForward);
		}

		private void BringForward()
		{
			// ToArray reads the selection once, so the same ids are both counted and passed to the
			// document.
			var elementIds = _selectionHandler.GetSelectedElements().Select(x => x.ElementId).ToArray();
			var transactionId = new ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.TransactionId();
			// Empty selection: nothing is reordered, completed or tracked.
			if (elementIds.Length > 0)
			{
				// All ids go to the document in one call, tagged with the transaction id; how they
				// are reordered is up to BringElementsForward.
				_currentReportDocument.ReportDocument.BringElementsForward(transactionId, elementIds);
				// Completes the transaction only after the document call returns, so an exception
				// there skips completion and tracking.
				_undoRedoMediator.ActionComplete(transactionId);
				_tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.Design, Features.BringToFront));
			}
		}

		[ExcludeFromCodeCoverage]
		private static class Lang
		{
			public static string Title()
			{
				// GetString returns null for a missing key, which becomes an
				// InvalidOperationException here.
				var text = _rm.GetString("Title");
				if (text == null)
				{
					throw new System.InvalidOperationException("Could not find string resource with key: Title");
				}
				return text;
			}
			public static string Category()
			{
				var text = _rm.GetString("Category");
				if (text == null)
				{
					throw new System.InvalidOperationException("Could not find string resource with key: Category");
				}
				return text;
			}
			/// <summary>
			/// Ready before either static method runs, because static initializers run first; the
			/// base name is this type's full name in its own assembly.
			/// </summary>
			private static readonly System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems.BringForwardToolbarItem", typeof(BringForwardToolbarItem).Assembly);
		}
	}
}
