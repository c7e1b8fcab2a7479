/*
 * Right-aligns the selected elements on the report design surface. The command set up in the
 * constructor runs AlignRight, which reads the Right edge of the selection handler's
 * SelectedElement and moves each other selected element horizontally until its Right edge matches.
 * The anchor and any element the flow coordinator says is in a flow stay where they are. Every
 * move carries the same transaction id, which is passed to the undo/redo mediator once the loop
 * ends, followed by a tracking call. Display text is read through the nested Lang class from this
 * type's resources.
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
    /// Title and Category here are the resource keys that Lang reads.
    /// </summary>
    [GenerateLangText("Title", "Align Right")]
    [GenerateLangText("Category", "Arrange")]
    [RegisterType(typeof(IReportBuilderToolbarItem))]
    public class AlignRightToolbarItem : ViewModelBase, IReportBuilderToolbarButton
    {
        private readonly IContainerElementSelectionHandler _selectionHandler;
        private IUndoRedoMediator _undoRedoMediator;
        /// <summary>
        /// Consulted per element to leave flow members unmoved.
        /// </summary>
        private IFlowCoordinator _flowCoordinator;
        /// <summary>
        /// Only needed while constructing the command, for its enabled check.
        /// </summary>
        private IAlignHelper _alignHelper;
        private readonly ITracking _tracker;

        public string Title
        {
            get { return Lang.Title(); }
        }

        public int SortOrder
        {
            // Places this item directly after the left-align item, which uses 5.
            get { return 6; }
        }

        public ICommand Command { get; private set; }

        public string Category
        {
            get { return Lang.Category(); }
        }

        public string SmallIconUri
        {
            get { return "pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Ribbon-Horizontal-Align-Right.png"; }
        }

        public string LargeIconUri
        {
            // Null because this item has no large icon.
            get { return null; }
        }

        public AlignRightToolbarItem(IContainerElementSelectionHandler selectionHandler, IUndoRedoMediator undoRedoMediator, IFlowCoordinator flowCoordinator, IAlignHelper alignHelper, ITracking tracker)
        {
            _selectionHandler = selectionHandler;
            _undoRedoMediator = undoRedoMediator;
            _flowCoordinator = flowCoordinator;
            _alignHelper = alignHelper;
            _tracker = tracker;
            // The enabled state comes from the align helper's CanAlignSelectedElements predicate.
            Command = new DelegateCommand(this, AlignRight, alignHelper.CanAlignSelectedElements);
        }

        private void AlignRight()
        {
            // No anchor means no moves, no undo entry and no tracking.
            if (_selectionHandler.SelectedElement != null)
            {
                // The reference edge every other element is aligned to; the anchor is excluded
                // from the loop, so this value stays valid throughout.
                double right = _selectionHandler.SelectedElement.Right;
                var transactionId = new ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.TransactionId();
                foreach (var selectedElement in _selectionHandler.GetSelectedElements())
                {
                    // Reference comparison keeps the anchor out of the loop; flow members are
                    // skipped as well.
                    if (!ReferenceEquals(selectedElement, _selectionHandler.SelectedElement) &&
                        !_flowCoordinator.IsElementInFlow(selectedElement.ElementId))
                    {
                        // Positive delta moves right, negative moves left. Example: anchor Right
                        // 300, element Right 250 and X 180 give delta 50 and a new X of 230.
                        double delta = right - selectedElement.Right;
                        // Only X changes; Y and the actual size are passed back as they are.
                        selectedElement.MoveTo(transactionId, selectedElement.X + delta, selectedElement.Y,
                            new Size(selectedElement.ActualWidth, selectedElement.ActualHeight));
                    }
                }
                // One completion call for the whole batch, made even if the loop moved nothing.
                _undoRedoMediator.ActionComplete(transactionId);
                _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.Design, Features.AlignLeft));
            }
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string Title()
            {
                // GetString yields null for an unknown key, so a missing resource becomes an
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
            /// Initialized before first use by the static methods, whatever its position in the
            /// class; the base name must match this type's full name.
            /// </summary>
            private static readonly System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems.AlignRightToolbarItem", typeof(AlignRightToolbarItem).Assembly);
        }
    }
}
