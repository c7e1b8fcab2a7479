/*
 * Holds the measurement results and tracks which one is selected. Each item added to Measurements
 * receives a ResultSelected command bound to SetSelectedResult. Selecting a result, either
 * directly or by curve number, first clears every selected flag and then marks the chosen item and
 * stores it in SelectedResult.
 */
using NorsaVel.WpfMvvm;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace IxbeVel.Immittance.UIElements.YMonitoring
{
   public class YMonResultTableVM : ViewModelBase
   {
      public YMonResultTableVM()
      {
         Measurements = new ObservableCollection<YMonResultColumnVM>();
      }

      public ObservableCollection<YMonResultColumnVM> Measurements
      {
         get { return GetValue<ObservableCollection<YMonResultColumnVM>>("Measurements"); }
         // Each collection assigned here gets the change handler, so items added to it later
         // receive a selection command.
         protected set
         {
            SetValue("Measurements", value);
            value.CollectionChanged += Measurements_CollectionChanged;
         }
      }

      public YMonResultColumnVM SelectedResult
      {
         get { return GetValue<YMonResultColumnVM>("SelectedResult"); }
         protected set { SetValue("SelectedResult", value); }
      }

      /// <summary>
      /// Only added items are handled; removals and resets change nothing.
      /// </summary>
      private void Measurements_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {   if (e.NewItems != null)
            foreach (var item in e.NewItems)
               ((YMonResultColumnVM)item).ResultSelected = new DelegateCommand<YMonResultColumnVM>(SetSelectedResult);
      }

      public void ClearSelectedResults()
      {
         // The filtered results are turned into an array first, so the query runs once before any
         // flag is changed.
         Array.ForEach(Measurements.Where(result => result.IsSelected).ToArray(), result => result.IsSelected = false);
      }

      /// <summary>
      /// After clearing, only the given result is flagged. A null argument fails after the flags
      /// have already been cleared.
      /// </summary>
      public void SetSelectedResult(YMonResultColumnVM result)
      {
         ClearSelectedResults();
         result.IsSelected = true;
         SelectedResult = result;
      }

      /// <summary>
      /// If several results share the curve number, the first is chosen; if none match, the
      /// selection is left unchanged.
      /// </summary>
      public void SetSelectedResult(int curveNumber)
      {
         var candidateResult = Measurements.FirstOrDefault(m => m.CurveNumber == curveNumber);
         if (candidateResult != null)
            SetSelectedResult(candidateResult);
      }
   }
}
