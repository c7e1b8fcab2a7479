using System;
using System.Collections.ObjectModel;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    public interface IPageNumberCoordinator
    {
        void Initialize(ReadOnlyObservableCollection<IReportFixedPageViewModel> pages, ReadOnlyObservableCollection<IOverflowPageVM> overflowPages, ReadOnlyObservableCollection<IOverflowPageVM> tailOverflowPages, Action<int> totalPagesUpdatedAction);
    }
}
