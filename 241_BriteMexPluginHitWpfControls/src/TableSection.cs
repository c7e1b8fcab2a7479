using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using BriteMex.Plugin.Hit.Common;
using BriteMex.Plugin.Hit.Logic;

namespace BriteMex.Plugin.Hit.WpfControls
{
    /// <summary>
    /// Whether a section's test can be started (Play), is running (Stop) or cannot run.
    /// </summary>
    public enum TableRowState
    {
        NotReadyToTest,
        ReadyToTest,
        Testing
    }

    /// <summary>
    /// The sections of the result table.
    /// </summary>
    public class TableSectionCollection : ObservableCollection<TableSection>
    {
    }

    /// <summary>
    /// One standard test in the result table: its result rows, whether it is part of the test
    /// sequence, and whether it can be started.
    /// </summary>
    public class TableSection : INotifyPropertyChanged
    {
        private bool sequenceChecked;
        private bool sequenceCheckVisible = true;
        private bool playButtonVisible = true;
        private TableRowState tableRowState = TableRowState.NotReadyToTest;

        public TableSection(HiTestTypes hiTestType)
        {
            HiTestType = hiTestType;
            TableRowDataCollection = new ObservableCollection<TableRowData>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The test whose results the rows show.
        /// </summary>
        public HiTestTypes HiTestType { get; private set; }

        public ObservableCollection<TableRowData> TableRowDataCollection { get; private set; }

        /// <summary>
        /// Part of the sequence "Play all" runs.
        /// </summary>
        public bool SequenceChecked
        {
            get { return sequenceChecked; }
            set { Set(ref sequenceChecked, value, "SequenceChecked"); }
        }

        public bool SequenceCheckVisible
        {
            get { return sequenceCheckVisible; }
            set { Set(ref sequenceCheckVisible, value, "SequenceCheckVisible"); }
        }

        public bool PlayButtonVisible
        {
            get { return playButtonVisible; }
            set { Set(ref playButtonVisible, value, "PlayButtonVisible"); }
        }

        public TableRowState TableRowState
        {
            get { return tableRowState; }
            set { Set(ref tableRowState, value, "TableRowState"); }
        }

        /// <summary>
        /// From now on a change of a row (added, removed or a new value) is told as a change of
        /// the section's rows.
        /// </summary>
        public void ListenToTableRowData()
        {
            foreach (TableRowData row in TableRowDataCollection)
            {
                row.PropertyChanged += (sender, e) => OnPropertyChanged("TableRowDataCollection");
            }
            TableRowDataCollection.CollectionChanged += TableRowDataCollection_CollectionChanged;
        }

        private void TableRowDataCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (TableRowData row in e.NewItems)
                {
                    row.PropertyChanged += (s, args) => OnPropertyChanged("TableRowDataCollection");
                }
            }
            OnPropertyChanged("TableRowDataCollection");
        }

        /// <summary>
        /// A test may start (Play) when the test handler allows testing; while a test runs every
        /// section offers Stop; read-only data or no device leaves the section not ready.
        /// </summary>
        public void CanTestChanged(TestHandler.CanTestResult canTest)
        {
            switch (canTest)
            {
                case TestHandler.CanTestResult.Yes:
                    TableRowState = TableRowState.ReadyToTest;
                    break;
                case TestHandler.CanTestResult.NoTesting:
                    TableRowState = TableRowState.Testing;
                    break;
                default:
                    TableRowState = TableRowState.NotReadyToTest;
                    break;
            }
        }

        private void Set<T>(ref T field, T value, string name)
        {
            if (Equals(field, value))
            {
                return;
            }
            field = value;
            OnPropertyChanged(name);
        }

        private void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
