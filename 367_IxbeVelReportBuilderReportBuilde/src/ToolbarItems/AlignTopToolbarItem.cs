/*
 * Top-aligns the selected elements on the report design surface. The constructor wires the command
 * to AlignTop, which reads the Top of the selection handler's SelectedElement and moves every
 * other selected element vertically so that its own Top lands on that value. The anchor is not
 * moved, and neither is any element the flow coordinator reports as in a flow. All moves use one
 * transaction id that is completed on the undo/redo mediator after the loop, and then a tracking
 * call runs. Title and Category strings are loaded through the nested Lang class.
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
    /// Lang reads its Title and Category text from resources under these same keys.
    /// </summary>
    [GenerateLangText("Title", "Align Top")]
    [GenerateLangText("Category", "Arrange")]
    [RegisterType(typeof(IReportBuilderToolbarItem))]
    public class AlignTopToolbarItem : ViewModelBase, IReportBuilderToolbarButton
    {
        private IContainerElementSelectionHandler _selectionHandler;
        private IUndoRedoMediator _undoRedoMediator;
        /// <summary>
        /// Tells the loop which elements to leave alone because they are part of a flow.
        /// </summary>
        private IFlowCoordinator _flowCoordinator;
        /// <summary>
        /// Only read in the constructor, to provide the command's enabled check.
        /// </summary>
        private IAlignHelper _alignHelper;
        private readonly ITracking _tracker;

        public string Title
        {
            get { return Lang.Title(); }
        }

        public int SortOrder
        {
            // Lowest ordering value among the align items here, so this one sorts first among
            // them.
            get { return 2; }
        }

        public ICommand Command { get; private set; }

        public string Category
        {
            get { return Lang.Category(); }
        }

        public string SmallIconUri
        {
            get { return "pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Ribbon-Vertical-Align-Top.png"; }
        }

        public string LargeIconUri
        {
            // No large icon is supplied for this item.
            get { return null; }
        }

        public AlignTopToolbarItem(IContainerElementSelectionHandler selectionHandler, IUndoRedoMediator undoRedoMediator, IFlowCoordinator flowCoordinator, IAlignHelper alignHelper, ITracking tracker)
        {
            _selectionHandler = selectionHandler;
            _undoRedoMediator = undoRedoMediator;
            _flowCoordinator = flowCoordinator;
            _alignHelper = alignHelper;
            _tracker = tracker;
            // Enablement is delegated to the align helper's CanAlignSelectedElements.
            Command = new DelegateCommand(this, AlignTop, alignHelper.CanAlignSelectedElements);
        }

        private void AlignTop()
        {
            // Without an anchor element, nothing is moved, recorded or tracked.
            if (_selectionHandler.SelectedElement != null)
            {
                // Target Top value; the anchor never enters the loop, so it cannot shift during
                // it.
                double top = _selectionHandler.SelectedElement.Top;
                var transactionId = new ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.TransactionId();
                foreach (var selectedElement in _selectionHandler.GetSelectedElements())
                {
                    // The anchor is excluded by reference and flow members by the coordinator's
                    // check.
                    if (!ReferenceEquals(selectedElement, _selectionHandler.SelectedElement) &&
                        !_flowCoordinator.IsElementInFlow(selectedElement.ElementId))
                    {
                        // The new Y keeps each element's own gap between Y and Top, so its Top,
                        // not its Y, lands on the target. Example: anchor Top 50, element Y 82 and
                        // Top 80 give a new Y of 50 + 2 = 52. X and size are unchanged.
                        selectedElement.MoveTo(transactionId, selectedElement.X,
                            top + (selectedElement.Y - selectedElement.Top),
                            new Size(selectedElement.ActualWidth, selectedElement.ActualHeight));
                    }
                }
                // Completes the shared transaction once, even when every element was skipped.
                _undoRedoMediator.ActionComplete(transactionId);
                _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.Design, Features.AlignLeft));
            }
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string Title()
            {
                // An unknown key makes GetString return null, which is reported here as an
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
            /// Static initialization finishes before Title or Category can use this manager; the
            /// base name is this type's full name in its own assembly.
            /// </summary>
            private static readonly System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems.AlignTopToolbarItem", typeof(AlignTopToolbarItem).Assembly);
        }
    }
}
