/*
 * Implements IPageProvider with three methods that each return null instead of a page collection.
 * No page view models are created and no state is kept.
 */
using System.Collections.ObjectModel;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    /// <summary>
    /// Ensures the contract for <see cref="IPageProvider"/> to have no observable side-effects
    /// </summary>
    internal abstract class IPageProviderContract : IPageProvider
    {
        #region IPageProvider members

        ReadOnlyObservableCollection<IReportFixedPageViewModel> IPageProvider.GetAllPages()
        {
            return null;
        }

        ReadOnlyObservableCollection<IOverflowPageVM> IPageProvider.GetOverflowPages()
        {
            return null;
        }

        /// <summary>
        /// Unlike the other two methods, this one is public rather than an explicit interface
        /// member, so it can be called on the class directly.
        /// </summary>
        public ReadOnlyObservableCollection<IOverflowPageVM> GetTailOverflowPages()
        {
            return null;
        }

        #endregion

    }
}
