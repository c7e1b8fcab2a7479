/*
 * Observable collection of level-table rows, built from an initial sequence, that can force bound
 * views to refresh.
 */
namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Collections.Specialized;

  internal class ObservableLevelEntries<LEVM> : ObservableCollection<LEVM>
  {
    public ObservableLevelEntries(IEnumerable<LEVM> items)
      : base(items)
    {
    }

    public void OnItemChanged()
    {
      // A Reset event makes bound views re-read every row after a row's content changes.
      this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }
  }
}
