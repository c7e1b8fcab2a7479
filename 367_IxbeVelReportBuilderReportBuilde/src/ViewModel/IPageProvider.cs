/*
 * Hands out this scope's three page lists, fixed, overflow and tail overflow, as read-only
 * observable collections; these are the same kinds of lists that IPageNumberCoordinator.Initialize
 * takes.
 */
using System.Collections.ObjectModel;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    public interface IPageProvider : ISingletonInScopeDependency
    {
        ReadOnlyObservableCollection<IReportFixedPageViewModel> GetAllPages();
        ReadOnlyObservableCollection<IOverflowPageVM> GetOverflowPages();
        ReadOnlyObservableCollection<IOverflowPageVM> GetTailOverflowPages();
    }
}
