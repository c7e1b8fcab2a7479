/*
 * Provides a toolbar button that moves selected report elements vertically so that their bottom
 * edges line up with the bottom of the current SelectedElement. The DI container registers it as a
 * report builder toolbar item. The align helper decides whether its command is enabled. Running
 * the command moves each eligible element under one shared transaction, completes that transaction
 * with the undo/redo mediator, and then reports usage to the tracker.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Tracking.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems
{
    [RegisterType(typeof (IReportBuilderToolbarItem))]
    [GenerateLangText("Title", "Align Bottom")]
    [GenerateLangText("Category", "Arrange")]
    public class AlignBottomToolbarItem : ViewModelBase, IReportBuilderToolbarButton
    {
        /// <summary>
        /// Serves two roles: it supplies the single SelectedElement used as the alignment target,
        /// and it supplies the full list of selected elements to move.
        /// </summary>
        private readonly IContainerElementSelectionHandler _selectionHandler;
        private readonly IUndoRedoMediator _undoRedoMediator;
        /// <summary>
        /// Checked for each element in turn; any element it reports as in flow is left where it is.
        /// </summary>
        private readonly IFlowCoordinator _flowCoordinator;
        private readonly IAlignHelper _alignHelper;
        private readonly ITracking _tracker;

        public string Title
        {
            get { return Lang.Title(); }
        }

        public int SortOrder
        {
            get { return 3; }
        }

        /// <summary>
        /// Assigned once in the constructor and never replaced afterwards.
        /// </summary>
        public ICommand Command { get; private set; }

        public string Category
        {
            get { return Lang.Category(); }
        }

        public string SmallIconUri
        {
            get { return "pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Ribbon-Vertical-Align-Bottom.png"; }
        }

        public string LargeIconUri
        {
            // No large icon is offered, so callers receive null.
            get { return null; }
        }

        public AlignBottomToolbarItem(IContainerElementSelectionHandler selectionHandler, IUndoRedoMediator undoRedoMediator, IFlowCoordinator flowCoordinator, IAlignHelper alignHelper, ITracking tracker)
        {
            _selectionHandler = selectionHandler;
            _undoRedoMediator = undoRedoMediator;
            _flowCoordinator = flowCoordinator;
            _alignHelper = alignHelper;
            _tracker = tracker;

            // The enabled state comes from the align helper passed in, not from this class;
            // executing the command runs AlignBottomExecute.
            Command = new DelegateCommand(this, AlignBottomExecute, alignHelper.CanAlignSelectedElements);
        }

        private void AlignBottomExecute()
        {
            // Without a reference element nothing happens: no transaction id is created, nothing
            // is moved and no usage is tracked.
            if (_selectionHandler.SelectedElement != null)
            {
                // Read once before the loop, so every element is aligned to the same target even
                // while others are being moved.
                var outerBottom = _selectionHandler.SelectedElement.Bottom;

                // A single id is shared by every MoveTo call in this run.
                var transactionId = new TransactionId();

                foreach (var selectedElement in _selectionHandler.GetSelectedElements())
                {
                    // Skips the reference element itself and every element the flow coordinator
                    // reports as in flow.
                    if (selectedElement != _selectionHandler.SelectedElement && !_flowCoordinator.IsElementInFlow(selectedElement.ElementId))
                    {
                        // Align the bottom with the outer element
                        var changeValue = outerBottom - selectedElement.Bottom;
                        // Only Y changes; X and the actual width and height are passed back
                        // unchanged. Example: a reference Bottom of 200 and an element with Bottom
                        // 150 and Y 100 give changeValue 50, so the element moves to Y 150.
                        selectedElement.MoveTo(transactionId, selectedElement.X, selectedElement.Y + changeValue, new System.Windows.Size(selectedElement.ActualWidth, selectedElement.ActualHeight));
                    }
                }
                // Called once after the loop, even when nothing moved, for example when the
                // reference is the only selected element.
                _undoRedoMediator.ActionComplete(transactionId);
                _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.Arrange, Features.AlignBottom));
            }
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Reads strings from the resource set named after this class in this assembly,
            /// resolved for the current UI culture.
            /// </summary>
            private static System.Resources.ResourceManager _rm =
                new System.Resources.ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems.AlignBottomToolbarItem", typeof(AlignBottomToolbarItem).Assembly);

            /// <summary>
            /// Localized string: Align Bottom
            /// </summary>
            public static string Title()
            {
                string result = _rm.GetString("Title");
                // GetString returns null for a missing key, so a missing resource raises an
                // exception here instead of yielding a null title.
                if (result == null) throw new InvalidOperationException("Could not find string resource with key: Title");
                return result;
            }

            /// <summary>
            /// Localized string: Arrange
            /// </summary>
            public static string Category()
            {
                string result = _rm.GetString("Category");
                if (result == null) throw new InvalidOperationException("Could not find string resource with key: Category");
                return result;
            }
        }
    }
}
