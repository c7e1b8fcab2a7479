/*
 * Presents one report page in the designer. It wraps an IReportPageModel and exposes the page's
 * element view models through a LiveContainerElementCollection. Page size, margins, template
 * visibility and design or print mode are bindable properties. The constructor sets a fixed
 * default size and subscribes to messenger events; Initialize must then bind the model. After
 * that, size and margin events for the same report document, and template-visibility events for
 * the same page, update the properties. Teardown releases the element collection and the messenger
 * subscriptions.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    [RegisterType(typeof(IReportFixedPageViewModel))]
    public class ReportFixedPageViewModel : ViewModelBase, IReportFixedPageViewModel, INumberedPage
    {

        /// <summary>
        /// Owns the live element collection; PageElements is its read-only view, so elements change
        /// only through this collection.
        /// </summary>
        readonly LiveContainerElementCollection _pageElements;
        IReportPageModel _model;
        private ReportDocumentModelId _reportDocumentModelId;
        private readonly IGUIMessenger _messenger;


        /// <summary>
        /// Reads _model, so it is valid only after Initialize.
        /// </summary>
        public ReportPageId PageId => _model.Id;


        public ReadOnlyObservableCollection<IContainerElementViewModel> PageElements { get; private set; }


        public IPageTemplateVM PageTemplate { get; private set; }

        public IEditingPageTemplateSwitch EditingPageTemplateSwitch { get; private set; }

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

        public bool DesignMode
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }

        public bool ShowReportPageTemplate
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }

        public Thickness PageMargin
        {
            get { return GetValue<Thickness>(); }
            private set { SetValue(value); }
        }

        public ReportFixedPageViewModel(IGUIMessenger messenger, IContainerElementState elementState, IPageTemplateVM pageTemplate, IEditingPageTemplateSwitch editingPageTemplateSwitch)
        {
            _messenger = messenger;
            PageTemplate = pageTemplate;
            EditingPageTemplateSwitch = editingPageTemplateSwitch;
            _pageElements = new LiveContainerElementCollection(messenger, elementState);
            PageElements = _pageElements.Elements;
            // These defaults hold only until Initialize copies the model's size.
            PageWidth = 794;
            PageHeight = 1124;
            ShowReportPageTemplate = true;

            DesignMode = true;

            // The subscriptions last until Teardown unregisters this instance. Every page view
            // model receives every event, so the handlers filter by page or document id.
            messenger.Register<ShowPageTemplateOnPageChangedEvent>(this, HandleShowPageTemplateOnFirstPageChanged);
            messenger.Register<ReportPageSizeSetEvent>(this, HandleReportPageSizeSet);
            messenger.Register<ReportPageMarginSetEvent>(this, HandleReportPageMarginSet);
        }

        public void Initialize(IReportPageModel model, ReportDocumentModelId reportDocumentModelId)
        {
            // The element collection is filled from the model's id and elements before the size,
            // margin and template flags are copied.
            _pageElements.Initialize(model.Id, model.Elements);
            _model = model;
            _reportDocumentModelId = reportDocumentModelId;
            PageWidth = _model.Width;
            PageHeight = _model.Height;
            // WPF's Thickness constructor takes left, top, right and bottom in that order, which
            // matches the model's margin fields.
            PageMargin = new Thickness(model.MarginLeft, model.MarginTop, model.MarginRight, model.MarginBottom);
            ShowReportPageTemplate = _model.ShowReportPageTemplate;
        }

        public void SwitchToDesignMode()
        {
            DesignMode = true;
        }

        public void SwitchToPrintMode()
        {
            DesignMode = false;
        }

        /// <summary>
        /// The elements are torn down first. The messenger subscriptions are removed next so no
        /// handler runs on a torn-down page, and base cleanup runs last.
        /// </summary>
        public override void Teardown()
        {
            _pageElements.Teardown();
            _messenger.Unregister(this);
            base.Teardown();
        }

        
        private void HandleShowPageTemplateOnFirstPageChanged(ShowPageTemplateOnPageChangedEvent ev)
        {
            // Only the page whose id matches reacts; this relies on Initialize having set _model.
            if (_model.Id == ev.PageId)
            {
                ShowReportPageTemplate = ev.ShowPageTemplate;
            }
        }

        private void HandleReportPageSizeSet(ReportPageSizeSetEvent ev)
        {
            // Size and margin events apply to a whole report document, so every page of that
            // document takes the new values.
            if (_reportDocumentModelId == ev.ReportModelId)
            {
                PageWidth = ev.Width;
                PageHeight = ev.Height;
            }
        }

        private void HandleReportPageMarginSet(ReportPageMarginSetEvent ev)
        {
            if (_reportDocumentModelId == ev.ReportModelId)
            {
                PageMargin = new Thickness(ev.Left, ev.Top, ev.Right, ev.Bottom);
            }
        }

    }
}
