using System.Collections.ObjectModel;
using System.ComponentModel;

namespace BriteMex.Plugin.Hit.HitFreeStyle.ViewModel
{
    /// <summary>
    /// The free-style measurement table: its rows, the selected row (whose setup FreestyleModel
    /// puts in the control panel when "selectedItem" changes) and the command that starts or
    /// aborts the sequence.
    /// </summary>
    public class MeasurementTableVM : INotifyPropertyChanged
    {
        private ObservableCollection<MeasurementEntry> measurementList = new ObservableCollection<MeasurementEntry>();
        private MeasurementEntry selectedItem;
        private System.Windows.Input.ICommand startSequence;
        private bool canRunSequence;
        private bool isTestRunning;

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<MeasurementEntry> MeasurementList
        {
            get { return measurementList; }
            set { measurementList = value; OnPropertyChanged("MeasurementList"); }
        }

        /// <summary>
        /// Reported as "selectedItem", the name FreestyleModel listens for, and as "SelectedItem" for the
        /// table's binding.
        /// </summary>
        public MeasurementEntry SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (selectedItem == value)
                    return;
                selectedItem = value;
                OnPropertyChanged("selectedItem");
                // the table view (MeasurementTableView) binds by the property's own name
                OnPropertyChanged("SelectedItem");
            }
        }

        public System.Windows.Input.ICommand StartSequence
        {
            get { return startSequence; }
            set { startSequence = value; OnPropertyChanged("StartSequence"); }
        }

        public bool CanRunSequence
        {
            get { return canRunSequence; }
            set { canRunSequence = value; OnPropertyChanged("CanRunSequence"); }
        }

        public bool IsTestRunning
        {
            get { return isTestRunning; }
            set { isTestRunning = value; OnPropertyChanged("IsTestRunning"); }
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
