/*
 * Abstract stub explicitly implementing IPageTemplateVM: PageId and PageElements return their
 * defaults, page width and height return 0, and Initialize ignores its model and document id.
 */
using System.Collections.ObjectModel;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    abstract class IPageTemplateVMContract : IPageTemplateVM
    {
        ReportPageId IPageTemplateVM.PageId => default;

        void IPageTemplateVM.Initialize(IReportPageTemplateModel model, ReportDocumentModelId reportDocumentModelId) 
        {  }

        ReadOnlyObservableCollection<IContainerElementViewModel> IPageTemplateVM.PageElements => default;

        double IPageTemplateVM.PageHeight => default;

        double IPageTemplateVM.PageWidth => default;
    }
}
