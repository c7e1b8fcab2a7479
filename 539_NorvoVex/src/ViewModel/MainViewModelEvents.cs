/*
 * Relays notifications from column header view models to the main view model: a header calls a
 * Raise method, and the matching event's subscribers run synchronously. With no subscribers the
 * call does nothing, and both Raise methods can be overridden.
 */
using System;

namespace NorvoVex.ViewModel
{
    public class MainViewModelEvents : IMainViewModelEvents
    {
        public event Action ColumnHeaderFiltersChanged;

        public event Action<IColumnHeaderLocator> IsHeaderPopupOpenChanged;

        public virtual void RaiseColumnHeaderFiltersChanged()
        {
            if (ColumnHeaderFiltersChanged != null)
            {
                ColumnHeaderFiltersChanged();
            }
        }

        public virtual void RaiseIsHeaderPopupOpenChanged(IColumnHeaderLocator columnHeaderVM)
        {
            if (IsHeaderPopupOpenChanged != null)
            {
                IsHeaderPopupOpenChanged(columnHeaderVM);
            }
        }
    }
}
