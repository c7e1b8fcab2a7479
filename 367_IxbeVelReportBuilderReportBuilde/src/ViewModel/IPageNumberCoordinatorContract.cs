/*
 * Abstract stub explicitly implementing IPageNumberCoordinator; Initialize accepts the page
 * collections and total-pages callback, ignores them, and does nothing.
 */
using System;
using System.Collections.ObjectModel;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    abstract class IPageNumberCoordinatorContract : IPageNumberCoordinator
    {
        void IPageNumberCoordinator.Initialize(ReadOnlyObservableCollection<IReportFixedPageViewModel> pages, ReadOnlyObservableCollection<IOverflowPageVM> overflowPages, ReadOnlyObservableCollection<IOverflowPageVM> tailOverflowPages, Action<int> totalPagesUpdatedAction) {}
    }
}
