using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element.CloneableContent;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.CloneableContent
{
    /// <summary>
    /// Coordinates one tail element per registered cloneable container, placing each tail on a
    /// shared list of overflow pages. State lives in four collections that Reset clears together,
    /// so they must stay in step.
    /// </summary>
    [RegisterType(typeof(ICloneableContentCoordinator))]
    public class CloneableContentCoordinator : ICloneableContentCoordinator, ISingletonInScopeDependency
    {
        #region Private Fields

        private readonly IReportElementSettingsModel _settingsModel;

        private readonly IObjectFactory<IOverflowPageVM> _overflowPageFactory;

        private readonly IObjectFactory<IContainerElementViewModel> _containerFactory;

        private readonly ICurrentReportDocument _currentReportDocument;

        private readonly IReportElementSettingsReadModel _reportElementSettingsReadModel;

        private readonly IMessagePreProcessorFactory _preProcessorFactory;

        private readonly IRenderContainerElement _renderContainerElement;

        /// <summary>
        /// Keyed by the content's InstanceId. One throttled preprocessor per registered content,
        /// added on attach and removed on detach.
        /// </summary>
        private readonly Dictionary<Guid, IMessagePreProcessor<ContentChangedEventArgs>> _dispatcherQueue;

        /// <summary>
        /// The overflow page list
        /// </summary>
        private readonly ObservableCollection<IOverflowPageVM> _overflowPageList;

        /// <summary>
        /// The containers
        /// </summary>
        private readonly List<IContainerElementViewModel> _containers;

        /// <summary>
        /// Maps a main element id to the id of its tail element. An entry means a tail already
        /// exists, so RePopulateCloneableContent does nothing for that main element until
        /// RemoveTailElement drops the entry.
        /// </summary>
        private readonly Dictionary<ReportElementId, ReportElementId> _tailElementLookup;

        /// <summary>
        /// True only while DirectRenderContent runs, so overflow events are handled synchronously
        /// instead of being queued.
        /// </summary>
        private bool _isInRendering;

        /// <summary>
        /// Gets the tail overflow pages.
        /// </summary>
        public ReadOnlyObservableCollection<IOverflowPageVM> TailOverflowPages
        {
            // A new read-only wrapper is returned on each get, but it still reflects later changes
            // to the same underlying list.
            get { return new ReadOnlyObservableCollection<IOverflowPageVM>(_overflowPageList); }
        }

        /// <summary>
        /// The default margin
        /// </summary>
        private Thickness _defaultMargin = new Thickness(5);

        #endregion Private Fields

        #region Constructor

        public CloneableContentCoordinator(IReportElementSettingsModel settingsModel,
                                           IObjectFactory<IOverflowPageVM> overflowPageFactory,
                                           IObjectFactory<IContainerElementViewModel> containerFactory,
                                           ICurrentReportDocument currentReportDocument,
                                           IReportElementSettingsReadModel reportElementSettingsReadModel,
                                           IMessagePreProcessorFactory preProcessorFactory,
                                           IRenderContainerElement renderContainerElement)
        {
            _settingsModel = settingsModel;

            _overflowPageFactory = overflowPageFactory;
            _containerFactory = containerFactory;
            _currentReportDocument = currentReportDocument;
            _reportElementSettingsReadModel = reportElementSettingsReadModel;

            _preProcessorFactory = preProcessorFactory;
            _renderContainerElement = renderContainerElement;

            _tailElementLookup = new Dictionary<ReportElementId, ReportElementId>();
            _containers = new List<IContainerElementViewModel>();
            _overflowPageList = new ObservableCollection<IOverflowPageVM>();
            _dispatcherQueue = new Dictionary<Guid, IMessagePreProcessor<ContentChangedEventArgs>>();
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Determines whether [is tail element] [the specified IReportElement].
        /// </summary>
        ///<param name="content">The content.</param>
        /// <returns>
        ///   <c>true</c> if [is tail element] [the specified content]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsTailElement(IReportElement content)
        {
            // An element counts as a tail when it is cloneable content with no Child.
            // Non-cloneable or null input returns false.
            var cloneableContent = content as ICloneableContent;

            if (cloneableContent != null)
            {
                if (cloneableContent.Child == null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Registers the cloneable container.
        /// </summary>
        /// <param name="content">The content.</param>
        public void RegisterCloneableContainer(IContainerElementViewModel content)
        {
            // Duplicate registration is ignored. Without this check, attaching twice would make
            // Dictionary.Add throw on the repeated InstanceId. The cast throws if Content is not
            // ICloneableContent.
            if (_containers.Contains(content) == false)
            {
                UpdateEventListener(true, (ICloneableContent)content.Content);

                _containers.Add(content);
            }
        }

        /// <summary>
        /// Unregisters the cloneable container.
        /// </summary>
        public void UnRegisterCloneableContainer(IContainerElementViewModel content)
        {
            if (_containers.Contains(content))
            {
                // The tail is removed before the listener is detached, while the lookup entry
                // still exists.
                RemoveTailElement(content.ElementId);

                UpdateEventListener(false, (ICloneableContent)content.Content);

                _containers.Remove(content);
            }
        }

        /// <summary>
        /// Switches to design mode.
        /// </summary>
        public void SetDesignMode()
        {
            foreach (var item in _overflowPageList)
            {
                foreach (var child in item.FlowElements)
                {
                    child.SwitchToDesignMode();
                }
            }
        }

        /// <summary>
        /// Switches to print mode.
        /// </summary>
        public void SetPrintMode()
        {
            foreach (var item in _overflowPageList)
            {
                foreach (var child in item.FlowElements)
                {
                    child.SwitchToPrintMode();
                }
            }
        }


        /// <summary>
        /// Directs the render content.
        /// </summary>
        public void DirectRenderContent()
        {
            // The flag is not reset if RenderSize throws, which would leave later events processed
            // synchronously.
            _isInRendering = true;

            foreach (var item in _containers)
            {
                ((ICloneableContent)item.Content).RenderSize(item.Width, item.Height);
            }

            _isInRendering = false;
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Reset()
        {
            foreach (var item in _containers)
            {
                // Handlers are detached before the collections are cleared, so cleared containers
                // raise no further events into this coordinator.
                UpdateEventListener(false, (ICloneableContent)item.Content);
            }

            _containers.Clear();
            _overflowPageList.Clear();
            _tailElementLookup.Clear();
            _dispatcherQueue.Clear();
        }

        #region Private Methods

        /// <summary>
        /// Updates the event listener.
        /// </summary>
        /// <param name="attach">if set to <c>true</c> [attach].</param>
        /// <param name="content">The content.</param>
        private void UpdateEventListener(bool attach, ICloneableContent content)
        {
            if (attach)
            {
                // use this preprocessor factory for asynchronous updating.
                _dispatcherQueue.Add(content.InstanceId, _preProcessorFactory.ThrottleToGUIBackground<ContentChangedEventArgs>(x => ProcessOverflowEvent(x)));

                // The preprocessor is added before subscribing, so the handler can always find the
                // queue for this content.
                content.ContentChanged += CloneableContent_Overflown;
            }
            else
            {
                content.ContentChanged -= CloneableContent_Overflown;

                _dispatcherQueue.Remove(content.InstanceId);
            }
        }

        /// <summary>
        /// Handles the content changed event of a cloneable content.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ContentChangedEventArgs"/> instance containing the event data.</param>
        private void CloneableContent_Overflown(object sender, ContentChangedEventArgs e)
        {
            var parentClonableContent = sender as ICloneableContent;

            IMessagePreProcessor<ContentChangedEventArgs> queue;

            // Events from content that is not, or no longer, registered are ignored.
            if (parentClonableContent != null && _dispatcherQueue.TryGetValue(parentClonableContent.InstanceId, out queue))
            {
                // check if this contains the same id.
                var viewModel = _containers.FirstOrDefault(x => x.Content != null && x.Content.InstanceId == e.ParentId);

                if (viewModel == null)
                {
                    return;
                }

                // if rendering directly process the overflows outside
                if (_isInRendering)
                {
                    // While rendering directly, the event is handled at once instead of being
                    // queued.
                    ProcessOverflowEvent(e);

                    return;
                }

                // Outside rendering, the event goes through the throttled GUI-background queue and
                // reaches ProcessOverflowEvent later.
                queue.Process(e);
            }
        }

        /// <summary>
        /// Processes the clonable_ changed.
        /// </summary>
        /// <param name="e">The <see cref="ContentChangedEventArgs"/> instance containing the event data.</param>
        private void ProcessOverflowEvent(ContentChangedEventArgs e)
        {
            // check if this contains the same id.
            var viewModel = _containers.FirstOrDefault(x => x.Content != null && x.Content.InstanceId == e.ParentId);

            // The container may have been unregistered between queuing and processing, so a
            // missing match is ignored.
            if (viewModel == null)
            {
                return;
            }

            // if overflown, repopulate the cloneable content again
            if (e.IsOverFlown)
            {
                RePopulateCloneableContent(viewModel.ElementId, (ICloneableContent)viewModel.Content);
            }
            else
            {
                RemoveTailElement(viewModel.ElementId);
            }
        }

        /// <summary>
        /// Repopulates the cloneable content.
        /// </summary>
        /// <param name="mainElementId">The parent clonable identifier.</param>
        /// <param name="cloneableContent">Content of the parent clonable.</param>
        private void RePopulateCloneableContent(ReportElementId mainElementId, ICloneableContent cloneableContent)
        {
            // none will be created if this is already in the lookup
            if (_tailElementLookup.ContainsKey(mainElementId))
            {
                return;
            }

            IContainerElementViewModel tailChildViewModel = null;

            List<IContainerElementViewModel> children = new List<IContainerElementViewModel>();

            // A new tail goes onto the last page after its current elements, or onto a fresh page
            // if it does not fit.
            if (_overflowPageList.Count > 0)
            {
                // get the last page
                IOverflowPageVM page = _overflowPageList.Last();

                var flowAreaHeight = page.FlowAreaHeight;

                var childrenCollectiveHeight = 0d;

                foreach (var item in page.FlowElements)
                {
                    childrenCollectiveHeight += GetElementHeight(item, page.DefaultFlowElementMargin);
                }

                // The shared _defaultMargin field is changed here, and its Top then places the
                // tail below the existing elements. For example, two elements of height 40 give a
                // Top of 80.
                _defaultMargin.Top = childrenCollectiveHeight;

                tailChildViewModel = CreateTailElement(cloneableContent.Child, mainElementId, _defaultMargin, page.FlowAreaWidth);

                _renderContainerElement.RenderElement(tailChildViewModel);

                var tailChildParentCollectiveHeight = GetElementHeight(tailChildViewModel, page.DefaultFlowElementMargin);

                // check for overflows
                if ((childrenCollectiveHeight + tailChildParentCollectiveHeight) > flowAreaHeight)
                {
                    // The tail is moved to the top of a new page and keeps a left offset of 5.
                    childrenCollectiveHeight = 0;

                    tailChildViewModel.ReArrange(5, childrenCollectiveHeight);

                    // assign the tail child to a new overflow page
                    page = _overflowPageFactory.CreateInstance();

                    _overflowPageList.Add(page);
                }

                // Elements are replaced through SetElements with a new list rather than by
                // changing FlowElements in place.
                children = new List<IContainerElementViewModel>(page.FlowElements) { tailChildViewModel };

                // load the tail child
                page.SetElements(children);
            }
            else
            {
                var defaultPage = _overflowPageFactory.CreateInstance();

                tailChildViewModel = CreateTailElement(cloneableContent.Child, mainElementId, defaultPage.DefaultFlowElementMargin, defaultPage.FlowAreaWidth);

                children.Add(tailChildViewModel);

                defaultPage.SetElements(children);

                _overflowPageList.Add(defaultPage);
            }

            // The tail is recorded only after it has been placed on a page.
            _tailElementLookup[mainElementId] = tailChildViewModel.ElementId;
        }

        /// <summary>
        /// Removes the tail element.
        /// </summary>
        /// <param name="mainElementId">The main cloneable element identifier.</param>
        private void RemoveTailElement(ReportElementId mainElementId)
        {
            // With no pages there can be no placed tail, so the lookup entry stays as it is.
            if (_overflowPageList.Count <= 0)
            {
                return;
            }

            ReportElementId tailElementId;

            if (_tailElementLookup.TryGetValue(mainElementId, out tailElementId) == false)
            {
                return;
            }

            // get the tail container
            IContainerElementViewModel tailContainer;
            var page = GetOverflowPageOrElement(tailElementId, out tailContainer);

            if (page != null)
            {
                // remove the tail container from the page
                var newChildren = new List<IContainerElementViewModel>(page.FlowElements.Where(x => x.ElementId != tailElementId));

                page.SetElements(newChildren);

                // remove the page if it holds no more elements
                if (page.FlowElements.Count == 0)
                {
                    // Empty pages are dropped so the overflow page list never keeps a blank
                    // continuation page.
                    _overflowPageList.Remove(page);
                }
            }

            // remove the parent cloneable content from the lookup
            _tailElementLookup.Remove(mainElementId);
        }

        /// <summary>
        /// Creates the tail child.
        /// </summary>
        /// <param name="reportElement">The parent content.</param>
        /// <param name="mainElementId">The parent cloneable element identifier.</param>
        /// <param name="margin">The margin.</param>
        /// <param name="flowAreaWidth">Width of the flow area.</param>
        /// <returns></returns>
        private IContainerElementViewModel CreateTailElement(IReportElement reportElement, ReportElementId mainElementId, Thickness margin, double flowAreaWidth)
        {
            ReportElementId tailElementId;

            IContainerElementViewModel tailViewModel;

            // If a tail already exists, it is looked up on the pages and returned, and null comes
            // back if no page holds it.
            if (_tailElementLookup.TryGetValue(mainElementId, out tailElementId))
            {
                GetOverflowPageOrElement(tailElementId, out tailViewModel);

                return tailViewModel;
            }

            tailElementId = new ReportElementId();

            // Obtain the cloneable element model
            var cloneableModel = _currentReportDocument.ReportDocument.GetElementById(mainElementId);

            // create a new elmeent model and adjust it position based on the flowlayout's default margin
            var reportElementModel = new ReportElementModel(tailElementId, cloneableModel.ElementType, margin.Left, margin.Top, cloneableModel.IsLayoutElement);

            // Resize the model so that it is centered and resized based on the cloneable dimension and flowarea dimension.
            reportElementModel.Resize(margin.Left, margin.Top, flowAreaWidth - _defaultMargin.Left - _defaultMargin.Right, reportElement.OriginalHeight);

            // create the new tail element
            tailViewModel = _containerFactory.CreateInstance();

            // initialize it.
            tailViewModel.Initialize(reportElement, reportElementModel);

            return tailViewModel;
        }

        /// <summary>
        /// Gets the overflow page or element.
        /// </summary>
        /// <param name="tailElementId">The cloned child.</param>
        /// <param name="container">The container.</param>
        /// <returns></returns>
        private IOverflowPageVM GetOverflowPageOrElement(ReportElementId tailElementId, out IContainerElementViewModel container)
        {
            IOverflowPageVM page = null;

            container = null;

            foreach (var item in _overflowPageList)
            {
                container = item.FlowElements.FirstOrDefault(x => x.ElementId == tailElementId);

                if (container != null)
                {
                    page = item;

                    break;
                }
            }

            return page;
        }

        /// <summary>
        /// Gets the height of the element.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="defaultMargin">The default margin.</param>
        /// <returns></returns>
        private double GetElementHeight(IContainerElementViewModel item, Thickness defaultMargin)
        {
            // Total vertical space an element takes: the page default margin plus the element
            // margin on both sides, plus its height, never below zero.
            return Math.Max(0, defaultMargin.Top + item.Margin.Top + item.GetHeight() + item.Margin.Bottom + defaultMargin.Bottom);
        }

        #endregion Private Methods

        #endregion Methods
    }
}
