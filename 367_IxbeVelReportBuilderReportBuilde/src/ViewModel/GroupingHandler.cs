/*
 * Implements the Group and Ungroup commands over the elements selected on the report canvas. Each
 * command's CanExecute check reads the current selection from the selection handler. Each Execute
 * call changes the current report document under one new TransactionId. It then closes that
 * transaction with the undo/redo mediator and records feature usage. Grouping is offered only for
 * two or more groupable elements that sit on one page. Ungrouping acts on whichever selected
 * elements are groups.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.GroupElement;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Tracking.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    /// <summary>
    /// Registered as the IGroupingHandler implementation and built with its five collaborators
    /// through the constructor.
    /// </summary>
    [RegisterType(typeof(IGroupingHandler))]
    public class GroupingHandler : ViewModelBase, IGroupingHandler, IDependency
    {
        private readonly IGroupElementDefaultSettingsProvider _groupDefaultSettings;
        private readonly IUndoRedoMediator _undoRedoMediator;
        private readonly ICurrentReportDocument _currentReportDocument;
        private readonly IContainerElementSelectionHandler _selectionHandler;
        private readonly ITracking _tracker;

        public ICommand GroupCommand { get; private set; }
        public ICommand UngroupCommand { get; private set; }

        public GroupingHandler(IGroupElementDefaultSettingsProvider groupDefaultSettings, IUndoRedoMediator undoRedoMediator, ICurrentReportDocument currentReportDocument, IContainerElementSelectionHandler selectionHandler, ITracking tracker)
        {
            _groupDefaultSettings = groupDefaultSettings;
            _undoRedoMediator = undoRedoMediator;
            _currentReportDocument = currentReportDocument;
            _selectionHandler = selectionHandler;
            _tracker = tracker;

            // Each DelegateCommand pairs an Execute method with a CanExecute predicate, so the
            // selection rules below decide whether the command is enabled.
            GroupCommand = new DelegateCommand(this, Execute_GroupCommand, CanExecute_GroupCommand);
            UngroupCommand = new DelegateCommand(this, Execute_UngroupCommand, CanExecute_UngroupCommand);
        }

        /// <summary>
        /// Groups every selected element in one call, using the default group settings. The shared
        /// transaction id lets the undo/redo mediator treat the whole grouping as one step.
        /// </summary>
        private void Execute_GroupCommand()
        {
            TransactionId transactionId = new TransactionId();
            _currentReportDocument.ReportDocument.GroupElements(transactionId, _groupDefaultSettings.GetDefaultSettings(), _selectionHandler.GetSelectedElements().Select(x => x.ElementId));
            // Completing the transaction after GroupElements marks the end of the undoable action
            // that began with the new id.
            _undoRedoMediator.ActionComplete(transactionId);
            // Both commands record the same GROUPING feature under the CONTENT category.
            _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.CONTENT, Features.GROUPING));
            // The selection is cleared once grouping is done.
            _selectionHandler.DeselectAll();
        }

        /// <summary>
        /// Allows grouping only when every selected element's content is groupable, at least two
        /// are selected, and all of them share one page. With three selected elements where one is
        /// multi-page, the Any check returns false before the count or page test runs.
        /// </summary>
        private bool CanExecute_GroupCommand()
        {
            List<IContainerElementViewModel> selection = _selectionHandler.GetSelectedElements().ToList();

            if (selection.Any(s => !IsGroupingAllowed(s.Content))) return false;
            // A selection of zero or one element gives false, so the page check only ever sees two
            // or more items.
            return selection.Count < 2 ? false : IsSelectedElementsOnSamePage(selection);
        }

        private bool IsGroupingAllowed(IReportElement element)
        {
            // Multi-page elements and flow-layout elements can't be grouped; every other report
            // element can.
            return !(element is IMultipageReportElement) && !(element is IFlowLayoutReportElement);
        }

        /// <summary>
        /// Takes the first element's page as the reference and fails as soon as an element has no
        /// page or a different one. For pages P, P, Q the loop sets P, matches P, then returns
        /// false on Q.
        /// </summary>
        private bool IsSelectedElementsOnSamePage(IEnumerable<IContainerElementViewModel> selection)
        {
            ReportPageId groupPageId = null;

            foreach (var item in selection)
            {
                ReportPageId itemPageId = GetPageOfItem(item);

                if (itemPageId == null)
                    return false;
                if (groupPageId == null)
                {
                    groupPageId = itemPageId;
                }
                else if (groupPageId != itemPageId)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Looks in the page template first and then in the regular pages. Null means the element
        /// was found on neither.
        /// </summary>
        private ReportPageId GetPageOfItem(IContainerElementViewModel item)
        {
            ReportPageId pageId = null;
            if (_currentReportDocument.ReportDocument.PageTemplate.Elements.Any(x => x.Id == item.ElementId))
            {
                pageId = _currentReportDocument.ReportDocument.PageTemplate.Id;
            }
            else
            {
                // The loop doesn't stop at a match, so if an id appeared on several pages the last
                // matching page would be returned.
                foreach (IReportPageModel page in _currentReportDocument.ReportDocument.Pages)
                {
                    if (page.Elements.Any(x => x.Id == item.ElementId))
                    {
                        pageId = page.Id;
                    }
                }
            }
            return pageId;
        }

        /// <summary>
        /// Ungroups each selected group element and skips selected elements that aren't groups. All
        /// the UngroupElements calls share one transaction, so a single undo reverts every
        /// ungrouping together. Unlike grouping, this leaves the selection unchanged.
        /// </summary>
        private void Execute_UngroupCommand()
        {
            TransactionId transactionId = new TransactionId();

            foreach (ReportElementId groupId in _selectionHandler.GetSelectedElements().Where(x => x.Content is IGroupElement).Select(x => x.ElementId))
            {
                _currentReportDocument.ReportDocument.UngroupElements(transactionId, groupId);
            }

            _undoRedoMediator.ActionComplete(transactionId);
            _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.CONTENT, Features.GROUPING));
        }

        /// <summary>
        /// True when at least one selected element's content is a group, so a mixed selection still
        /// enables Ungroup.
        /// </summary>
        private bool CanExecute_UngroupCommand()
        {
            var selectedElements = _selectionHandler.GetSelectedElements();
            return selectedElements.Count() > 0 && selectedElements.Any(x => x.Content is IGroupElement);
        }
    }
}
