/*
 * Left-aligns the current selection on the report design surface. The command built in the
 * constructor runs AlignLeft, which takes the Left edge of the selection handler's SelectedElement
 * as the anchor and shifts every other selected element sideways to match. The anchor itself is
 * never moved, and neither is any element the flow coordinator reports as being in a flow. All
 * moves share one transaction id, which is handed to the undo/redo mediator once after the loop,
 * and then a feature-tracking call is made. Title and Category text come from the nested Lang
 * class, which reads this type's resources.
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
    /// The Title and Category keys named here are the keys Lang looks up in this type's resource
    /// set.
    /// </summary>
    [GenerateLangText("Title", "Align Left")]
    [GenerateLangText("Category", "Arrange")]
    [RegisterType(typeof(IReportBuilderToolbarItem))]
    public class AlignLeftToolbarItem : ViewModelBase, IReportBuilderToolbarButton
    {
        private readonly IContainerElementSelectionHandler _selectionHandler;
        private IUndoRedoMediator _undoRedoMediator;
        /// <summary>
        /// Used only in the constructor, to supply the command's can-execute check.
        /// </summary>
        private IAlignHelper _alignHelper;
        /// <summary>
        /// Decides which selected elements are left in place because they sit in a flow.
        /// </summary>
        private IFlowCoordinator _flowCoordinator;
        private readonly ITracking _tracker;

        public string Title
        {
            // Lang throws InvalidOperationException when the key is missing, so a broken resource
            // file fails as soon as the title is read.
            get { return Lang.Title(); }
        }

        public int SortOrder
        {
            // Ordering value among toolbar items; the align items in this group use 2, 4, 5 and 6.
            get { return 5; }
        }

        public ICommand Command { get; private set; }

        public string Category
        {
            get { return Lang.Category(); }
        }

        public string SmallIconUri
        {
            get { return "pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Ribbon-Horizontal-Align-Left.png"; }
        }

        public string LargeIconUri
        {
            // No large icon is given; only SmallIconUri points at an image.
            get { return null; }
        }

        public AlignLeftToolbarItem(IContainerElementSelectionHandler selectionHandler, IUndoRedoMediator undoRedoMediator, IFlowCoordinator flowCoordinator, IAlignHelper alignHelper, ITracking tracker)
        {
            _selectionHandler = selectionHandler;
            _undoRedoMediator = undoRedoMediator;
            _flowCoordinator = flowCoordinator;
            _alignHelper = alignHelper;
            _tracker = tracker;
            // Whether the button is enabled is decided by the align helper's
            // CanAlignSelectedElements, not by this class.
            Command = new DelegateCommand(this, AlignLeft, alignHelper.CanAlignSelectedElements);
        }

        private void AlignLeft()
        {
            // With no anchor element the method does nothing at all, including no undo entry and
            // no tracking.
            if (_selectionHandler.SelectedElement != null)
            {
                double left = _selectionHandler.SelectedElement.Left;
                var transactionId = new ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.TransactionId();
                foreach (var selectedElement in _selectionHandler.GetSelectedElements())
                {
                    // Skips the anchor by reference and any element in a flow; if nothing else
                    // qualifies, the loop moves nothing but the transaction is still completed
                    // below.
                    if (!ReferenceEquals(selectedElement, _selectionHandler.SelectedElement) &&
                        !_flowCoordinator.IsElementInFlow(selectedElement.ElementId))
                    {
                        // X is shifted by the edge difference instead of being set to left, so any
                        // offset between an element's X and its Left is kept. Example: anchor Left
                        // 100, element Left 140 and X 145 give delta -40 and a new X of 105.
                        double delta = left - selectedElement.Left;
                        // Y and the actual width and height are passed unchanged, so only the
                        // horizontal position changes.
                        selectedElement.MoveTo(transactionId, selectedElement.X + delta, selectedElement.Y,
                            new Size(selectedElement.ActualWidth, selectedElement.ActualHeight));
                    }
                }
                // Called once with the shared id after every move, even when no element was moved.
                _undoRedoMediator.ActionComplete(transactionId);
                _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.Design, Features.AlignLeft));
            }
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string Title()
            {
                // ResourceManager.GetString returns null for an unknown key, which is turned into
                // an exception here.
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
            /// Static field initializers run before the static methods can use _rm, so its place
            /// after them does not matter; the base name is this type's full name, looked up in its
            /// own assembly.
            /// </summary>
            private static readonly System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems.AlignLeftToolbarItem", typeof(AlignLeftToolbarItem).Assembly);
        }
    }
}
