/*
 * Defines the view-model surface of a fixed-size report page: its element containers, id,
 * dimensions, template and page number, plus initialization, design/print mode switching and
 * teardown. A companion abstract class implements every member explicitly with default values.
 */
using System.Collections.ObjectModel;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
  /// <summary>
  /// Resolved through dependency injection; PageNumber comes from INumberedPage.
  /// </summary>
  public interface IReportFixedPageViewModel : IDependency, INumberedPage
  {
    ReadOnlyObservableCollection<IContainerElementViewModel> PageElements { get; }

    ReportPageId PageId { get; }

    double PageWidth { get; }

    double PageHeight { get; }
    
    void Initialize(IReportPageModel model, ReportDocumentModelId reportDocumentModelId);

    void SwitchToDesignMode();

    void SwitchToPrintMode();

    void Teardown();

    IPageTemplateVM PageTemplate { get; }

    bool ShowReportPageTemplate { get; }
  }

  /// <summary>
  /// Every property returns null, zero or false, and every method body is empty, so it carries no
  /// page behaviour. Because its members are explicit, they are reachable only through the
  /// interface types.
  /// </summary>
  internal abstract class IReportFixedPageViewModelContract : IReportFixedPageViewModel
  {
    ReadOnlyObservableCollection<IContainerElementViewModel> IReportFixedPageViewModel.PageElements
    {
      get { return null; }
    }

    ReportPageId IReportFixedPageViewModel.PageId
    {
      get { return null; }
    }

    double IReportFixedPageViewModel.PageWidth
    {
      get { return 0d; }
    }

    double IReportFixedPageViewModel.PageHeight
    {
      get { return 0d; }
    }

    void IReportFixedPageViewModel.Initialize(IReportPageModel model, ReportDocumentModelId reportDocumentModelId)
    {
    }

    void IReportFixedPageViewModel.SwitchToDesignMode()
    {
    }

    void IReportFixedPageViewModel.SwitchToPrintMode()
    {
    }

    void IReportFixedPageViewModel.Teardown()
    {
    }

    IPageTemplateVM IReportFixedPageViewModel.PageTemplate
    {
      get { return null; }
    }

    bool IReportFixedPageViewModel.ShowReportPageTemplate
    {
      get { return false; }
    }

    int INumberedPage.PageNumber
    {
      get { return 0; }
      // Assigned page numbers are discarded; the getter always returns 0.
      set { }
    }
  }

}
