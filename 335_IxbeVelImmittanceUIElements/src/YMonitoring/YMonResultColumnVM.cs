/*
 * View model for one measurement result in the result table. It holds its curve number, duration,
 * side, test number and selection flag. YMonResultTableVM fills in ResultSelected when the item is
 * added to its collection, and uses IsSelected to keep at most one result selected.
 */
using System.Windows.Input;
using NorsaVel.WpfMvvm;

namespace IxbeVel.Immittance.UIElements.YMonitoring
{
   public class YMonResultColumnVM : ViewModelBase
   {
      public int CurveNumber
      {
         get { return GetValue<int>("CurveNumber"); }
         set { SetValue("CurveNumber", value); }
      }
      public double Duration
      {
         get { return GetValue<double>("Duration"); }
         set { SetValue("Duration", value); }
      }
      public bool IsLeft
      {
         get { return GetValue<bool>("IsLeft"); }
         set { SetValue("IsLeft", value); }
      }
      /// <summary>
      /// YMonResultTableVM clears this flag on every result before selecting one.
      /// </summary>
      public bool IsSelected
      {
         get { return GetValue<bool>("IsSelected"); }
         set { SetValue("IsSelected", value); }
      }
      public int TestNumber
      {
         get { return GetValue<int>("TestNumber"); }
         set { SetValue("TestNumber", value); }
      }
      /// <summary>
      /// Set by YMonResultTableVM when the item is added. It expects a YMonResultColumnVM as the
      /// command parameter.
      /// </summary>
      public ICommand ResultSelected
      {
         get { return GetValue<ICommand>("ResultSelected"); }
         set { SetValue("ResultSelected", value); }
      }
   }

}
