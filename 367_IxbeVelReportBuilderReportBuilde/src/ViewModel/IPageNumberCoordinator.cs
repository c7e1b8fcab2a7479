/*
 * Is given the fixed pages, overflow pages and tail overflow pages as observable collections. From
 * then on it keeps page numbering in step with them and reports each new page total through the
 * callback passed to Initialize.
 */
using Jalvetro.Framework.DI.Interface.Register;
using System;
using System.Collections.ObjectModel;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    public interface IPageNumberCoordinator : IDependency
    {
        void Initialize(ReadOnlyObservableCollection<IReportFixedPageViewModel> pages, ReadOnlyObservableCollection<IOverflowPageVM> overflowPages, ReadOnlyObservableCollection<IOverflowPageVM> tailOverflowPages, Action<int> totalPagesUpdatedAction);
    }
}
