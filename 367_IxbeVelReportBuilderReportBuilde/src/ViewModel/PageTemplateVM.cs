/*
 * View model for the report's page template. It exposes the template's elements through a
 * LiveContainerElementCollection, along with the page width and height. The constructor sets an
 * initial size and subscribes to page-size events. Initialize binds the model and document id and
 * copies the model's size. Size events that carry the same document model id then overwrite width
 * and height. Teardown runs the base teardown and then the element collection's teardown.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using System.Collections.ObjectModel;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    [RegisterType(typeof(IPageTemplateVM))]
    public class PageTemplateVM : ViewModelBase, IPageTemplateVM, ISingletonInScopeDependency
    {
        private readonly LiveContainerElementCollection _pageElements;
        private IReportPageTemplateModel _model;
        private ReportDocumentModelId _reportDocumentModelId;

        /// <summary>
        /// Reads the bound model, so it throws NullReferenceException if used before Initialize.
        /// </summary>
        public ReportPageId PageId => _model.Id;
        public ReadOnlyObservableCollection<IContainerElementViewModel> PageElements { get; private set; }
        public double PageWidth { get => GetValue<double>(); private set => SetValue(value); }
        public double PageHeight { get => GetValue<double>(); private set => SetValue(value); }

        public PageTemplateVM(IGUIMessenger messenger, IContainerElementState elementState)
        {
            _pageElements = new LiveContainerElementCollection(messenger, elementState);
            PageElements = _pageElements.Elements;
            // Initial size values, used until Initialize copies the model's width and height.
            PageWidth = 794;
            PageHeight = 1124;
            messenger.Register<ReportPageSizeSetEvent>(this, HandleReportPageSizeSet);
        }

        public void Initialize(IReportPageTemplateModel model, ReportDocumentModelId reportDocumentModelId)
        {
            // The element list is filled from the model's id and elements before the model is
            // stored.
            _pageElements.Initialize(model.Id, model.Elements);
            _model = model;
            _reportDocumentModelId = reportDocumentModelId;
            PageWidth = _model.Width;
            PageHeight = _model.Height;
        }

        public override void Teardown()
        {
            base.Teardown();
            _pageElements.Teardown();
        }

        /// <summary>
        /// Applies the new size only when the event's document model id equals the one given to
        /// Initialize.
        /// </summary>
        private void HandleReportPageSizeSet(ReportPageSizeSetEvent ev)
        {
            if (_reportDocumentModelId == ev.ReportModelId)
            {
                PageWidth = ev.Width;
                PageHeight = ev.Height;
            }
        }

    }
}
