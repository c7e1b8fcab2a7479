/*
 * Provides a toolbar button that shifts selected report elements sideways so that their horizontal
 * centres match the centre of the current SelectedElement. The DI container registers it as a
 * report builder toolbar item, and its command's enabled state comes from the align helper.
 * Execution computes the reference centre once, moves each eligible element by its offset from
 * that centre under one shared transaction id, completes the transaction with the undo/redo
 * mediator and then calls the tracker.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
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
    [GenerateLangText("Title", "Align Horizontal Center")]
    [GenerateLangText("Category", "Arrange")]
    public class AlignHorizontalCenterToolbarItem : ViewModelBase, IReportBuilderToolbarButton
    {
        /// <summary>
        /// Provides both the reference element and the list of elements to be aligned to it.
        /// </summary>
        private readonly IContainerElementSelectionHandler _selectionHandler;
        private readonly IUndoRedoMediator _undoRedoMediator;
        /// <summary>
        /// Used to exclude elements that are in flow; those keep their position.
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
            get { return 7; }
        }

        public ICommand Command { get; private set; }

        public string Category
        {
            get { return Lang.Category(); }
        }

        public string SmallIconUri
        {
            get { return "pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Ribbon-Align-Horizontal-Center.png"; }
        }

        public string LargeIconUri
        {
            get { return null; }
        }

        public AlignHorizontalCenterToolbarItem(IContainerElementSelectionHandler selectionHandler, IUndoRedoMediator undoRedoMediator, IFlowCoordinator flowCoordinator, IAlignHelper alignHelper, ITracking tracker)
        {
            _selectionHandler = selectionHandler;
            _undoRedoMediator = undoRedoMediator;
            _flowCoordinator = flowCoordinator;
            _alignHelper = alignHelper;
            _tracker = tracker;
            
            // The enabled state is delegated to the align helper; executing the command runs
            // AlignHorizontalCenter.
            Command = new DelegateCommand(this, AlignHorizontalCenter, alignHelper.CanAlignSelectedElements);
        }

        private void AlignHorizontalCenter()
        {
            // When there is no reference element the command does nothing at all, including no
            // transaction and no tracking.
            if (_selectionHandler.SelectedElement != null)
            {
                // The centre is the left edge plus half the actual width. Example: X 100 and
                // ActualWidth 80 give a centre of 140.
                var outerCenter = _selectionHandler.SelectedElement.X + _selectionHandler.SelectedElement.ActualWidth/2;
                // Every move in this run is tagged with this one id.
                var transactionId = new TransactionId();

                foreach (var selectedElement in _selectionHandler.GetSelectedElements())
                {
                    // The reference itself and any element the flow coordinator reports as in flow
                    // are not moved.
                    if (selectedElement != _selectionHandler.SelectedElement && !_flowCoordinator.IsElementInFlow(selectedElement.ElementId))
                    {
                        // Align the center with the outer element
                        var changeValue = outerCenter - (selectedElement.X + selectedElement.ActualWidth/2);
                        // Only X shifts; Y and size are kept. Continuing the example, an element
                        // with X 10 and width 40 has centre 30, so changeValue is 110 and X
                        // becomes 120, which puts its centre at 140.
                        selectedElement.MoveTo(transactionId, selectedElement.X + changeValue, selectedElement.Y, new System.Windows.Size(selectedElement.ActualWidth, selectedElement.ActualHeight));
                    }
                }
                // Runs once after the loop, whether or not any element was moved.
                _undoRedoMediator.ActionComplete(transactionId);
                _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.Arrange, Features.AlignBottom));
            }
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Strings are looked up in the resource set named after this class within this
            /// assembly, for the current UI culture.
            /// </summary>
            private static System.Resources.ResourceManager _rm =
                new System.Resources.ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems.AlignHorizontalCenterToolbarItem", typeof(AlignHorizontalCenterToolbarItem).Assembly);

            /// <summary>
            /// Localized string: Align Horizontal Center
            /// </summary>
            public static string Title()
            {
                string result = _rm.GetString("Title");
                // A null from GetString means the key is missing, so an exception is thrown
                // instead of returning null.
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
