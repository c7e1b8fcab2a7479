/*
 * Gives every page a running page number: fixed pages first, then overflow pages, then tail
 * overflow pages. It then reports the total through a callback. Initialize stores the three
 * collections and the callback, subscribes to their change notifications, and numbers once. After
 * that, any change in any of the three lists renumbers all of them.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    [RegisterType(typeof(IPageNumberCoordinator))]
    public class PageNumberCoordinator : IPageNumberCoordinator, IDependency
    {
        private ReadOnlyObservableCollection<IReportFixedPageViewModel> _pages;
        private ReadOnlyObservableCollection<IOverflowPageVM> _overflowPages;
        private ReadOnlyObservableCollection<IOverflowPageVM> _tailOverflowPages;
        private Action<int> _totalPagesUpdatedAction = null;

        /// <summary>
        /// All three collections and the callback must be non-null, or UpdatePageNumbers returns
        /// without doing anything.
        /// </summary>
        public void Initialize(ReadOnlyObservableCollection<IReportFixedPageViewModel> pages, ReadOnlyObservableCollection<IOverflowPageVM> overflowPages, ReadOnlyObservableCollection<IOverflowPageVM> tailOverflowPages, Action<int> totalPagesUpdatedAction)
        {
            _pages = pages;
            _overflowPages = overflowPages;
            _tailOverflowPages = tailOverflowPages;
            _totalPagesUpdatedAction = totalPagesUpdatedAction;

            ((INotifyCollectionChanged)_pages).CollectionChanged += PageList_CollectionChanged;
            ((INotifyCollectionChanged)_overflowPages).CollectionChanged += PageList_CollectionChanged;
            ((INotifyCollectionChanged)_tailOverflowPages).CollectionChanged += PageList_CollectionChanged;

            UpdatePageNumbers();
        }

        private void PageList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdatePageNumbers();
        }

        /// <summary>
        /// Example: 2 fixed, 1 overflow and 3 tail pages get numbers 1–2, 3 and 4–6, and the
        /// callback receives 6. With all lists empty, the callback receives 0.
        /// </summary>
        private void UpdatePageNumbers()
        {
            if (_pages == null || _overflowPages == null || _tailOverflowPages == null || _totalPagesUpdatedAction == null)
            {
                return;
            }

            int number = 1;
            foreach (IReportFixedPageViewModel page in _pages)
            {
                page.PageNumber = number++;
            }

            foreach (IOverflowPageVM page in _overflowPages)
            {
                page.PageNumber = number++;
            }

            foreach (IOverflowPageVM page in _tailOverflowPages)
            {
                page.PageNumber = number++;
            }

            // number is one past the last number given out, so subtracting 1 yields the page
            // count.
            _totalPagesUpdatedAction(number - 1);
        }
    }
}
