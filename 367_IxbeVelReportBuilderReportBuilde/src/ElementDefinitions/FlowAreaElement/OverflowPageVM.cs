/*
 * View model for one overflow page of a report. It mirrors the current report document's page size
 * and margins, derives the flow area size from them, and holds the container element view models
 * placed on the page. The constructor reads the size and margins from ICurrentReportDocument, then
 * registers with the messenger for page-size and page-margin events, so later changes to the same
 * document update these values. GetAvailablePageHeight subtracts each element's height from the
 * flow area height, which shows how much vertical room remains. A new page starts in design mode,
 * and SwitchToPrintMode clears IsDesignMode.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;
using ValdaVan.Modules.Common.EventProcessing.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement
{
    [RegisterType(typeof(IOverflowPageVM))]
    public class OverflowPageVM : ViewModelBase, IOverflowPageVM
    {
        private readonly ObservableCollection<IContainerElementViewModel> _flowElements;
        /// <summary>
        /// Supplies the initial size and margins. Both event handlers also use it to compare each
        /// event's ReportModelId with the current document's Id.
        /// </summary>
        private readonly ICurrentReportDocument _currentReportDocument;
        private readonly IMessenger _messenger;

        public ReadOnlyObservableCollection<IContainerElementViewModel> FlowElements { get; private set; }

        public Thickness DefaultFlowElementMargin { get { return new Thickness(5); } }

        public IEditingPageTemplateSwitch EditingPageTemplateSwitch { get; private set; }

        /// <summary>
        /// Unlike the layout values, which change only in the constructor and the event handlers,
        /// the page number is assigned from outside.
        /// </summary>
        public int PageNumber
        {
            get { return GetValue<int>(); }
            set { SetValue(value); }
        }

        public double PageWidth
        {
            get { return GetValue<double>(); }
            private set { SetValue(value); }
        }

        public double PageHeight
        {
            get { return GetValue<double>(); }
            private set { SetValue(value); }
        }

        public bool IsDesignMode
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }

        public double FlowAreaWidth
        {
            get { return GetValue<double>(); }
            private set { SetValue(value); }
        }

        public double FlowAreaHeight
        {
            get { return GetValue<double>(); }
            private set { SetValue(value); }
        }

        public Thickness FlowAreaMargin
        {
            get { return GetValue<Thickness>(); }
            private set { SetValue(value); }
        }

        public IPageTemplateVM PageTemplate { get; private set; }

        public OverflowPageVM(IPageTemplateVM pageTemplate,
            IEditingPageTemplateSwitch editingTemplateSwitch,
            ICurrentReportDocument currentReportDocument,
            IMessenger messenger)
        {
            _currentReportDocument = currentReportDocument;
            _messenger = messenger;

            PageTemplate = pageTemplate;
            EditingPageTemplateSwitch = editingTemplateSwitch;

            _flowElements = new ObservableCollection<IContainerElementViewModel>();
            FlowElements = new ReadOnlyObservableCollection<IContainerElementViewModel>(_flowElements);

            PageWidth = _currentReportDocument.ReportDocument.PageWidth;
            PageHeight = _currentReportDocument.ReportDocument.PageHeight;

            FlowAreaMargin = new Thickness(
                _currentReportDocument.ReportDocument.PageMarginLeft,
                _currentReportDocument.ReportDocument.PageMarginTop,
                _currentReportDocument.ReportDocument.PageMarginRight,
                _currentReportDocument.ReportDocument.PageMarginBottom);

            // For example, a page width of 210 with margins of 20 on the left and 15 on the right
            // gives a flow area width of 175. Nothing clamps the result, so margins wider than the
            // page produce a negative width.
            FlowAreaWidth = PageWidth - FlowAreaMargin.Left - FlowAreaMargin.Right;
            FlowAreaHeight = PageHeight - FlowAreaMargin.Top - FlowAreaMargin.Bottom;

            SwitchToDesignMode();

            // The handlers are registered only after all layout values are set, so an event can
            // never see uninitialized sizes.
            _messenger.Register<ReportPageSizeSetEvent>(this, HandleReportPageSizeSetEvent);
            _messenger.Register<ReportPageMarginSetEvent>(this, HandleReportPageMarginSetEvent);
        }

        public void SetElements(IEnumerable<IContainerElementViewModel> elements)
        {
            // The list is merged in place, so the FlowElements wrapper keeps observing the same
            // collection.
            CollectionMerger.Merge(elements, _flowElements);
        }

        public double GetAvailablePageHeight()
        {
            // For example, a flow area height of 250 with elements of heights 100 and 80 leaves
            // 70. With no elements the result equals FlowAreaHeight, and it goes negative when the
            // elements are taller than the area.
            var availablePageHeight = FlowAreaHeight;
            if (FlowElements.Count > 0)
            {
                foreach (var flowElement in FlowElements)
                {
                    availablePageHeight -= flowElement.GetHeight();
                }
            }

            return availablePageHeight;
        }

        public void SwitchToDesignMode()
        {
            IsDesignMode = true;
        }

        public void SwitchToPrintMode()
        {
            IsDesignMode = false;
        }

        private void HandleReportPageSizeSetEvent(ReportPageSizeSetEvent ev)
        {
            // Events for any other report document are ignored.
            if (_currentReportDocument.ReportDocument.Id == ev.ReportModelId)
            {
                // PageWidth and PageHeight must be assigned before the next two lines, because the
                // flow area sizes are computed from these properties.
                PageWidth = ev.Width;
                PageHeight = ev.Height;

                // The stored FlowAreaMargin is reused, so the margins stay fixed and only the page
                // size changes the flow area.
                FlowAreaWidth = PageWidth - FlowAreaMargin.Left - FlowAreaMargin.Right;
                FlowAreaHeight = PageHeight - FlowAreaMargin.Top - FlowAreaMargin.Bottom;
            }
        }

        private void HandleReportPageMarginSetEvent(ReportPageMarginSetEvent ev)
        {
            if (_currentReportDocument.ReportDocument.Id == ev.ReportModelId)
            {
                // The margin is stored so that a later page-size event subtracts these new values.
                // The flow area sizes here use the event's values against the current page size.
                FlowAreaMargin = new Thickness(ev.Left, ev.Top, ev.Right, ev.Bottom);
                FlowAreaWidth = PageWidth - ev.Left - ev.Right;
                FlowAreaHeight = PageHeight - ev.Top - ev.Bottom;
            }
        }
    }
}
