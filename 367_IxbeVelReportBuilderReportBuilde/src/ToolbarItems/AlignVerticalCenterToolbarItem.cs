/*
 * Centers the selected elements vertically on the anchor element of the report design surface. The
 * command built in the constructor runs AlignVerticalCenter, which computes the anchor's middle
 * from its Y and ActualHeight and moves each other selected element up or down until its own
 * middle matches. The anchor, and any element the flow coordinator reports as in a flow, keep
 * their positions. Every move shares one transaction id, completed on the undo/redo mediator after
 * the loop, and a tracking call follows. Button text comes from the nested Lang class.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Tracking.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems
{
    /// <summary>
    /// The keys given here are the ones Lang requests from this type's resource set.
    /// </summary>
    [GenerateLangText("Title", "Align Vertical Center")]
    [GenerateLangText("Category", "Arrange")]
    [RegisterType(typeof(IReportBuilderToolbarItem))]
    public class AlignVerticalCenterToolbarItem : ViewModelBase, IReportBuilderToolbarButton
    {
        private IContainerElementSelectionHandler _selectionHandler;
        private IUndoRedoMediator _undoRedoMediator;
        /// <summary>
        /// Asked for each element whether it is in a flow; those are left unmoved.
        /// </summary>
        private IFlowCoordinator _flowCoordinator;
        /// <summary>
        /// Kept only to supply the command's enabled check when it is created.
        /// </summary>
        private IAlignHelper _alignHelper;
        private readonly ITracking _tracker;

        public string Title
        {
            get { return Lang.Title(); }
        }

        public int SortOrder
        {
            // Ordering value; it sits between the top-align item (2) and the left-align item (5).
            get { return 4; }
        }

        public ICommand Command { get; private set; }

        public string Category
        {
            get { return Lang.Category(); }
        }

        public string SmallIconUri
        {
            get { return "pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Ribbon-Vertical-Align-Center.png"; }
        }

        public string LargeIconUri
        {
            // No large icon exists for this item.
            get { return null; }
        }

        public AlignVerticalCenterToolbarItem(IContainerElementSelectionHandler selectionHandler, IUndoRedoMediator undoRedoMediator, IFlowCoordinator flowCoordinator, IAlignHelper alignHelper, ITracking tracker)
        {
            _selectionHandler = selectionHandler;
            _undoRedoMediator = undoRedoMediator;
            _flowCoordinator = flowCoordinator;
            _alignHelper = alignHelper;
            _tracker = tracker;
            // Whether the command can run is answered by the align helper's
            // CanAlignSelectedElements.
            Command = new DelegateCommand(this, AlignVerticalCenter, alignHelper.CanAlignSelectedElements);
        }

        private void AlignVerticalCenter()
        {
            // With no anchor, the method returns without moving, recording or tracking anything.
            if (_selectionHandler.SelectedElement != null)
            {
                // Middle of the anchor, measured from Y rather than Top. Example: Y 100 and
                // ActualHeight 40 give 120; an ActualHeight of 0 makes the middle equal Y.
                double center = _selectionHandler.SelectedElement.Y + _selectionHandler.SelectedElement.ActualHeight / 2;
                var transactionId = new ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.TransactionId();
                foreach (var selectedElement in _selectionHandler.GetSelectedElements())
                {
                    // Skips the anchor by reference and every flow member.
                    if (!ReferenceEquals(selectedElement, _selectionHandler.SelectedElement) &&
                        !_flowCoordinator.IsElementInFlow(selectedElement.ElementId))
                    {
                        // Distance from this element's middle to the anchor's. Example: with the
                        // anchor middle at 120, an element with Y 10 and ActualHeight 20 has
                        // middle 20, so delta is 100 and its new Y is 110.
                        double delta = center - (selectedElement.Y + selectedElement.ActualHeight / 2);
                        // Only Y changes; X and the actual width and height are passed through
                        // unchanged.
                        selectedElement.MoveTo(transactionId, selectedElement.X, selectedElement.Y + delta,
                            new Size(selectedElement.ActualWidth, selectedElement.ActualHeight));
                    }
                }
                // A single completion for the shared transaction, made even if nothing moved.
                _undoRedoMediator.ActionComplete(transactionId);
                _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.Design, Features.AlignLeft));
            }
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string Title()
            {
                // A null from GetString means the key is absent, and it is raised as
                // InvalidOperationException.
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
            /// Static initialization makes this manager ready before the static methods run; the
            /// base name must equal this type's full name.
            /// </summary>
            private static readonly System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems.AlignVerticalCenterToolbarItem", typeof(AlignVerticalCenterToolbarItem).Assembly);
        }
    }
}
