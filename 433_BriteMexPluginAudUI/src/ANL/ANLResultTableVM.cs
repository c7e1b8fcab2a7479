/*
 * Holds the ANL result rows shown in a table and turns a delete request into
 * DeleteMeasurementEvent carrying the row. The deletion itself is left to subscribers.
 * CreateDemoData builds four sample rows with Ids 0 to 3. It also subscribes a handler that
 * removes the deleted row from ResultList, so the caller must assign the returned collection to
 * ResultList for the removal to find it. ANLResult is the plain row type, and ANLRowItemArgs
 * carries one row to event handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using BriteMex.Plugin.Aud.UI.AudiometerPanel;
using BriteMex.Plugin.Aud.UI.Speech.ViewModel;
using NorsaVel.WpfMvvm;
using System.Diagnostics;

namespace BriteMex.Plugin.Aud.UI.ANL
{
    // The WPF command: BriteMex.Plugin.ICommand (an outer namespace) would be found first.
    using ICommand = System.Windows.Input.ICommand;

    public class ANLResultTableVM : ViewModelBase
    {
        public ANLResultTableVM()
        {
            DeleteRowCommand = new DelegateCommand<ANLResult>(DeleteRow);
        }

        public event EventHandler<ANLRowItemArgs> DeleteMeasurementEvent;
        private void DeleteRow(ANLResult anlResult)
        {
            // Raise is an extension method, so this call is valid even when no handler is attached
            // and then does nothing.
            DeleteMeasurementEvent.Raise(this, new ANLRowItemArgs { SelectedItem = anlResult });
        }
        public ObservableCollection<ANLResult> ResultList
        {
            get { return GetValue<ObservableCollection<ANLResult>>("ResultList"); }
            set { SetValue<ObservableCollection<ANLResult>>("ResultList", value); }
        }

        public ObservableCollection<ANLResult> CreateDemoData()
        {
            Trace.WriteLine("CreateDemoData");
            var col = new ObservableCollection<ANLResult>()
            {
                new ANLResult {Ear= Side.Right, Aided = AidedMode.UnAided, Transducer = Transducer.AC, MCLHigh = 74, MCLLow = 69, MCL = 72, BNL = 66, ANL = 7, Comment = "Comment0"},
                new ANLResult {Ear= Side.Left, Aided = AidedMode.UnAided, Transducer = Transducer.AC, MCLHigh = 74, MCLLow = 69, MCL = 72, BNL = 66, ANL = 7, Comment = "Comment1"},
                new ANLResult {Ear= Side.Binaural, Aided = AidedMode.Aided1, Transducer = Transducer.SF, MCLHigh = 74, MCLLow = 69, MCL = 72, BNL = 66, ANL = 7, Comment = "Comment2 Binaural Aided1"},
                new ANLResult {Ear= Side.Binaural, Aided = AidedMode.Aided2, Transducer = Transducer.SF, MCLHigh = 74, MCLLow = 69, MCL = 72, BNL = 66, ANL = 7, Comment = "Comment3 Binaural Aided2"},
            };
            // Numbers the rows in list order: Right gets 0, Left 1, and the two Binaural rows 2
            // and 3.
            int id = 0;
            foreach (var item in col)
            {
                item.Id = id++;
            }
            // Each call adds another subscription, so after two calls a delete runs two removals;
            // the second finds nothing and only returns false.
            DeleteMeasurementEvent += ANLResultTableVM_DeleteMeasurementEvent;
            return col;
        }

        void ANLResultTableVM_DeleteMeasurementEvent(object sender, ANLRowItemArgs e)
        {
           // ANLResult does not override Equals, so this removes the very instance passed in, not
           // a row with equal values.
           ResultList.Remove(e.SelectedItem);
        }

        public ICommand DeleteRowCommand
        {
            get
            {
                return GetValue<ICommand>("DeleteRowCommand");
            }

            set
            {
                SetValue<ICommand>("DeleteRowCommand", value);
            }
        }
    }
    public static class ExtensionHelper
    {
        /// <summary>
        /// A null check is needed because an event with no subscribers is a null delegate.
        /// </summary>
        public static void Raise<T>(this EventHandler<T> handler, object sender, T e)
            where T : EventArgs
        {
            if (handler != null)
            {
                handler(sender, e);
            }
        }
    }

    /// <summary>
    /// A plain data row without change notification, so values changed after binding are not pushed
    /// to the table.
    /// </summary>
    public class ANLResult
    {
        public int Id { get; set; }

        public Side Ear { get; set; }

        public AidedMode Aided { get; set; }

        public Transducer Transducer { get; set; }

        public double MCLHigh { get; set; }

        public double MCLLow { get; set; }

        public double MCL { get; set; }

        public double BNL { get; set; }

        public double ANL { get; set; }

        public string Comment { get; set; }
    }

    public class ANLRowItemArgs : EventArgs
    {
        public ANLResult SelectedItem;
    }
}
