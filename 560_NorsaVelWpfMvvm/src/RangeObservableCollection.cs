using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace NorsaVel.WpfMvvm
{
    /// <summary>
    /// ObservableCollection that adds or removes many items with one Reset notification, so a
    /// bound view redraws once.
    /// </summary>
    public class RangeObservableCollection<T> : ObservableCollection<T>
    {
        public void AddRange(IEnumerable<T> items)
        {
            CheckReentrancy();
            foreach (var item in items)
            {
                Items.Add(item);
            }
            NotifyReset();
        }

        public void RemoveRange(IEnumerable<T> items)
        {
            CheckReentrancy();
            foreach (var item in new List<T>(items))
            {
                Items.Remove(item);
            }
            NotifyReset();
        }

        private void NotifyReset()
        {
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
