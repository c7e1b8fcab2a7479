/*
 * Declares the view model of a page template, one per DI scope. It is initialised from the
 * template model and the document id, and then exposes the page id, the page size and the element
 * view models placed on the page.
 */
using Jalvetro.Framework.DI.Interface.Register;
using System.Collections.ObjectModel;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    public interface IPageTemplateVM : ISingletonInScopeDependency
    {
        ReportPageId PageId { get; }
        void Initialize(IReportPageTemplateModel model, ReportDocumentModelId reportDocumentModelId);
        ReadOnlyObservableCollection<IContainerElementViewModel> PageElements { get; }
        double PageHeight { get; }
        double PageWidth { get; }
    }
}
