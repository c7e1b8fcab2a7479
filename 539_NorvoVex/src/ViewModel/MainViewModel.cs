/*
 * Drives a log viewer. It loads log files, a zip archive or an embedded resource into a
 * repository, then rebuilds the bound LogEntries collection by passing the repository's entries
 * through every column header's filter and one sort key. The constructor creates one column header
 * view model per bindable LogEntry property. Those headers report filter and popup changes back
 * through a shared MainViewModelEvents instance. The loaded file list is kept so Refresh can
 * reread it and Update can append new entries. Filter selections are saved to and restored from
 * XML files in per-user isolated storage.
 */
using System;
using System.IO;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using System.Xml.Serialization;
using NorvoVex.Properties;
using NorvoVex.View;
using System.IO.IsolatedStorage;
using EQATEC.Analytics.Monitor;
using System.Reflection;


namespace NorvoVex.ViewModel
{
    public class MainViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Bindable LogEntry properties in reflection order; every filter pass walks this list, and
        /// each name in it is also a key in _columnHeaders.
        /// </summary>
        private List<PropertyInfo> _propertyInfos = null;
        /// <summary>
        /// Null until the first Load; Update(filenames) reads it without a check and is reached
        /// only after Load(files) has set currentLoadedFiles, which happens after the repository is
        /// assigned.
        /// </summary>
        private LogEntryRepositry logEntryRepository = null;
        /// <summary>
        /// The names last passed to Load(files), kept even if parsing failed; Refresh, Update and
        /// SaveAs reuse them, and loading from streams leaves them unchanged.
        /// </summary>
        private IEnumerable<string> currentLoadedFiles = null;
        /// <summary>
        /// Full rebuilds replace this with a new collection and then raise a LogEntries change;
        /// UpdateList instead appends to the existing collection.
        /// </summary>
        private ObservableCollection<LogEntry> logEntries = new ObservableCollection<LogEntry>();
        public ObservableCollection<LogEntry> LogEntries { get => logEntries; }
        private IUIAccess _uiAccess;
        private Dictionary<string, IColumnHeaderLocator> _columnHeaders;
        private ListSortDirection _sortDirection;
        /// <summary>
        /// Empty means no sort column was chosen, in which case ApplyFilterAndSort orders by Time.
        /// </summary>
        private String _sortBy = "";
        private bool trackTail = false;
        /// <summary>
        /// Shared with every header view model the constructor creates; headers raise filter and
        /// popup changes on it, and this class handles them.
        /// </summary>
        MainViewModelEvents mainVMEvents = new MainViewModelEvents();

        public MainViewModel()
        {
            // Subscribed before any header exists, so no header event can be raised without a
            // handler.
            mainVMEvents.ColumnHeaderFiltersChanged += new Action(OnColumnHeaderFiltersChanged);
            mainVMEvents.IsHeaderPopupOpenChanged += new Action<IColumnHeaderLocator>(OnIsHeaderPopupOpenChanged);

            _columnHeaders = new Dictionary<string, IColumnHeaderLocator>();
            this.SortCommand = new RelayCommand<string>(this.Sort);
            this.ClearFilterCommand = new RoutedUICommand();
            _propertyInfos = new List<PropertyInfo>();

            // Only properties marked Bindable(true) get a column. Each such property must also
            // carry a DescriptionAttribute, because its Description is read without a null check
            // and becomes the header text.
            foreach (PropertyInfo pInfoItem in (new LogEntry()).GetType().GetProperties())
            {
                AttributeCollection attributes = TypeDescriptor.GetProperties(new LogEntry())[pInfoItem.Name].Attributes;
                BindableAttribute BindableAttribute1 = attributes[typeof(BindableAttribute)] as BindableAttribute;
                if (BindableAttribute1 != null)
                {
                    if (BindableAttribute1.Bindable == true)
                    {
                        DescriptionAttribute myAttribute = attributes[typeof(DescriptionAttribute)] as DescriptionAttribute;
                        _propertyInfos.Add(pInfoItem);
                        ColumnHeaderViewModel columnHeaderVm;

                        // Message gets a free-text filter and Time a time-range filter. Every
                        // other column gets the default filter, whose choices UpdateFilters fills
                        // from the data; each view element's DataContext is its header view model.
                        switch (pInfoItem.Name)
                        {
                            case "Message":
                                {
                                    columnHeaderVm = new ColumnHeaderViewModelFreeText(mainVMEvents, myAttribute.Description, pInfoItem.Name);
                                    columnHeaderVm.FwrkElement = new FreeTextFilter { DataContext = columnHeaderVm };
                                    break;
                                }

                            case "Time":
                                {
                                    columnHeaderVm = new ColumnHeaderViewModelTimeRange(mainVMEvents, myAttribute.Description, pInfoItem.Name);
                                    columnHeaderVm.FwrkElement = new TimeRangeFilter { DataContext = columnHeaderVm };
                                    break;
                                }

                            default:
                                {
                                    columnHeaderVm = new ColumnHeaderViewModel(mainVMEvents, myAttribute.Description, pInfoItem.Name);
                                    columnHeaderVm.FwrkElement = new DefaultFilter { DataContext = columnHeaderVm };
                                    break;
                                }
                        }

                        // Keyed by property name, so filtering, sorting and saved filters can all
                        // find the header from a column name.
                        _columnHeaders.Add(pInfoItem.Name, columnHeaderVm);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the entry collection from the repository without raising a change notification;
        /// FillList does that later. It then gives each default-filter column the distinct string
        /// values found across all repository entries, whether or not they are filtered out.
        /// </summary>
        private void UpdateFilters()
        {
            if (logEntryRepository != null)
            {
                IEnumerable<LogEntry> logEntryCollection = ApplyFilterAndSort(this.logEntryRepository.LogEntries);
                logEntries = new ObservableCollection<LogEntry>(logEntryCollection);
            }
            
            foreach (PropertyInfo pInfoItem in _propertyInfos)
            {
                List<string> allTextField = new List<string>();

                switch (pInfoItem.Name)
                {
                    case "Message":
                    case "Time":
                        continue;

                    default:
                        break;
                }
                // Returning ends the whole loop, so with no repository or no entries no column's
                // filter choices are touched.
                if (logEntryRepository == null || logEntryRepository.LogEntries.Count == 0)
                {
                    return;
                }

                var getValue = LogEntry.GetFieldAccessorFromName(pInfoItem.Name);

                // Distinct works on the string forms, so values with the same ToString appear
                // once, and null becomes an empty string; for example, levels Info, Error, Info
                // give Info and Error.
                IEnumerable<string> filterList = logEntryRepository.LogEntries.Select(l => GetValueString(getValue, l)).Distinct();

                allTextField.AddRange(filterList);

                UpdateFilterTexts(pInfoItem, filterList);
            }
        }

        /// <summary>
        /// Does nothing for a property that has no header.
        /// </summary>
        private void UpdateFilterTexts(PropertyInfo pInfo, IEnumerable<string> filterTexts)
        {
            IColumnHeaderLocator columnHeader = null;
            if (_columnHeaders.TryGetValue(pInfo.Name, out columnHeader))
            {
                columnHeader.UpdateFilterTexts(filterTexts);
            }
        }


        /// <summary>
        /// Turns a field value into filter-choice text; null maps to an empty string so callers
        /// never compare against null.
        /// </summary>
        public static string GetValueString(Func<LogEntry, object> getValue, LogEntry l)
        {
            object value = getValue(l);
            return value == null ? string.Empty : value.ToString();
        }

        /// <summary>
        /// Folder under the machine-wide common application data directory where Load() looks for
        /// the default logs.
        /// </summary>
        static readonly string OTOLogPath = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData), @"Jaltatec\log");

        /// <summary>
        /// Loads whichever of the LogManagerProxy log names exist in that folder; if none exist,
        /// nothing is loaded and the current view stays as it is.
        /// </summary>
        public void Load()
        {
            List<String> possibleLogs = LogManagerProxy.Instance.LogNames;
            List<String> fullPathPossibleLogs = new List<String>();
            foreach( var fname in possibleLogs )
            {
                fullPathPossibleLogs.Add( Path.Combine( OTOLogPath, fname));
            }
            var existingFiles = fullPathPossibleLogs.Where(x => File.Exists(x));
            if (existingFiles.Count() > 0)
            {
                Load(existingFiles);
            }
        }

        public void Load(IEnumerable<string> files)
        {
            try
            {
                // Names of missing files are dropped. If every file is missing, the first name is
                // tried as a manifest resource name of this assembly, and failing that an empty
                // repository is used. An empty list gives a null name, which
                // GetManifestResourceStream rejects with an exception that the catch handles.
                IEnumerable<string> FileExists = files.Where(x => File.Exists(x));

                if (FileExists.Any())
                {
                    logEntryRepository = new LogEntryRepositry(FileExists, UIAccess);
                }
                else
                {
                    Stream notFoundResourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(files.FirstOrDefault());
                    if(notFoundResourceStream != null)
                    {
                        logEntryRepository = new LogEntryRepositry(notFoundResourceStream, UIAccess);
                    }
                    else
                    {
                        logEntryRepository = new LogEntryRepositry();
                    }
                }
            }
            catch (Exception exc)
            {
                // Any parse failure leaves an empty repository. When a UI is attached, the full
                // exception text is shown.
                logEntryRepository = new LogEntryRepositry();
                if (UIAccess != null)
                {
                    UIAccess.ShowMessageBox(exc.ToString(), "Error Parsing file");
                }
            }
            currentLoadedFiles = files;
            // UpdateFilters runs first so the default columns get choices from the new data before
            // FillList filters, sorts and notifies.
            UpdateFilters();
            FillList();
        }

        /// <summary>
        /// Stream loading does not touch currentLoadedFiles, so a later Refresh or Update works on
        /// the file list loaded before, or does nothing if there was none.
        /// </summary>
        public void Load(IEnumerable<Stream> streams)
        {
            try
            {
                logEntryRepository = new LogEntryRepositry(streams, UIAccess);
            }
            catch (Exception exc)
            {
                logEntryRepository = new LogEntryRepositry();
                if (UIAccess != null)
                {
                    UIAccess.ShowMessageBox(exc.ToString(), "Error Parsing file");
                }
            }
            UpdateFilters();
            FillList();
        }

        /// <summary>
        /// Full reload of the stored file list, rebuilding filter choices and the view.
        /// </summary>
        public void Refresh()
        {
            if (currentLoadedFiles == null || currentLoadedFiles.Count() == 0)
            {
                return;
            }
            Load(currentLoadedFiles);
        }

        /// <summary>
        /// Tail update path. When the repository reports that a full reload is needed, Refresh
        /// runs; otherwise any new entries have already been appended, and FillList re-sorts and
        /// re-filters the whole view.
        /// </summary>
        public void Update()
        {
            if (currentLoadedFiles == null || currentLoadedFiles.Count() == 0)
            {
                return;
            }

            if (Update(currentLoadedFiles) == true)
            {
                Refresh();
            }
            else
            {
                FillList();
            }
        }

        /// <summary>
        /// Returns true only when the repository asks for a full reload. It returns false when no
        /// file exists or after appending new entries. It also returns false after an exception,
        /// which empties both the repository and the visible entries.
        /// </summary>
        private bool Update(IEnumerable<string> filenames)
        {
            try
            {
                IEnumerable<string> FileExists = filenames.Where(x => File.Exists(x));

                if (!FileExists.Any())
                {
                    return false;
                }

                // Entry count before the update; only entries at or past this index count as new.
                int offset = (logEntryRepository.LogEntries).Count();
                if (logEntryRepository.Update(FileExists) == true)// if refresh is needed
                {
                    return true;
                }
                UpdateList(offset);
            }
            catch (Exception)
            {
                logEntryRepository = new LogEntryRepositry();
                LogEntries.Clear();
            }
            return false;
        }

        /// <summary>
        /// Appends only the entries added since offset, passed through every column filter but not
        /// sorted. For example, with offset 100 and 130 entries now, entries 100 to 129 are
        /// filtered and appended.
        /// </summary>
        private void UpdateList(int offset)
        {
            int count = logEntryRepository.LogEntries.Count();
            // If the repository now holds fewer entries than offset, every entry is treated as
            // new; for example, offset 120 with 80 entries filters and appends all 80.
            if (offset > count)
            {
                offset = 0;
            }

            IEnumerable<LogEntry> updatedList = logEntryRepository.LogEntries.GetRange(offset, count - offset);
            foreach (PropertyInfo property in _propertyInfos)
            {
                updatedList = _columnHeaders[property.Name].FilterEntries(updatedList, property.Name);
            }

            foreach (LogEntry logEntry in updatedList)
            {
                LogEntries.Add(logEntry);
            }
        }

        /// <summary>
        /// Full rebuild into a new collection. The notification is needed because bindings still
        /// hold the replaced collection, which raises no change of its own.
        /// </summary>
        private void FillList()
        {
            if (logEntryRepository == null)
                return;
            IEnumerable<LogEntry> temp = ApplyFilterAndSort(logEntryRepository.LogEntries);
            logEntries = new ObservableCollection<LogEntry>(temp);
            RaisePropertyChanged("LogEntries");
        }

        /// <summary>
        /// Optional for loading, where each use is null-checked. The load, save and delete filter
        /// commands call it without a check, so they need it set.
        /// </summary>
        public IUIAccess UIAccess
        { 
            get => _uiAccess;
            set => _uiAccess = value;
        }

        public Dictionary<string, IColumnHeaderLocator> ColumnHeaders
        {
            get => _columnHeaders;
            private set => _columnHeaders = value;
        }

        public ListSortDirection SortDirection 
        { 
            get =>  _sortDirection;
            private set
            {
                _sortDirection = value;
                RaisePropertyChanged("SortDirection");
            }
        }

        /// <summary>
        /// Choosing a sort column turns tail tracking off, and turning tail tracking on clears the
        /// sort column. Each setter calls the other only for its non-default value, so they never
        /// call each other in a loop.
        /// </summary>
        public string SortBy 
        { 
            get =>  _sortBy;
            private set
            {
                _sortBy = value;
                if (value.Length > 0)
                    TrackTail = false;
                RaisePropertyChanged("SortBy");
            }
        }

        public bool TrackTail 
        { 
            get =>  trackTail;
            set
            {
                trackTail = value;
                if(value)
                    SortBy = "";
                RaisePropertyChanged("TrackTail");
            }
        }

        public RelayCommand<string> SortCommand { get; private set; }

        public RoutedUICommand ClearFilterCommand { get; private set; }

        /// <summary>
        /// The handler is copied to a local first, so a subscriber removed between the check and
        /// the call cannot leave a null delegate.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;

            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Same rebuild as FillList, run each time any header reports a filter change.
        /// </summary>
        private void OnColumnHeaderFiltersChanged()
        {
            if (logEntryRepository == null)
                return;
            var testWatch = new Stopwatch();
            testWatch.Start();

            IEnumerable<LogEntry> temp = ApplyFilterAndSort(logEntryRepository.LogEntries);
            logEntries = new ObservableCollection<LogEntry>(temp);
            RaisePropertyChanged("LogEntries");

            testWatch.Stop();
        }

        /// <summary>
        /// Chains every column's FilterEntries in _propertyInfos order, then orders by SortBy, or
        /// by Time when none is set. OrderBy is deferred and stable, so sorting runs when the
        /// caller enumerates the result, and entries with equal keys keep their filtered order.
        /// </summary>
        private IEnumerable<LogEntry> ApplyFilterAndSort(IEnumerable<LogEntry> logEntries)
        {
            IEnumerable<LogEntry> filtered = logEntries;
            foreach (PropertyInfo property in _propertyInfos)
            {
                filtered = _columnHeaders[property.Name].FilterEntries(filtered, property.Name);
            }

            IEnumerable<LogEntry> sorted;
            Func<LogEntry, object> getSortBy;
            if(SortBy.Length != 0)
            { 
                getSortBy = LogEntry.GetFieldAccessorFromName(SortBy);
            } else
            { 
                getSortBy = LogEntry.GetFieldAccessorFromName("Time");
            }
            // Any direction other than Ascending sorts descending; a new view model starts
            // Ascending because that is the enum's default value.
            if (SortDirection == ListSortDirection.Ascending)
                sorted = filtered.OrderBy(getSortBy);
            else
                sorted = filtered.OrderByDescending(getSortBy);
            return sorted;
        }

        /// <summary>
        /// Opening one header's popup closes all the others, so at most one is open. Any popup
        /// change also stops tail tracking.
        /// </summary>
        private void OnIsHeaderPopupOpenChanged(IColumnHeaderLocator columnHeaderVM)
        {
            TrackTail = false;
            if (columnHeaderVM.IsHeaderPopupOpen == true)
            {
                Array.ForEach(_columnHeaders.Values.Where(x => x != columnHeaderVM).ToArray(), x => x.IsHeaderPopupOpen = false);
            }
        }

        /// <summary>
        /// Sorting again by the current column flips the direction, and a different column starts
        /// ascending. For example, Sort("Level") twice gives ascending and then descending.
        /// </summary>
        private void Sort(String sortBy)
        {
            EQATEC.Analytics.Monitor.AnalyticsMonitorFacade.TrackFeature("LogViewer.Sort");
            if (_sortBy == sortBy)
            {
                if (_sortDirection == ListSortDirection.Ascending)
                    SortDirection = ListSortDirection.Descending;
                else
                    SortDirection = ListSortDirection.Ascending;
            }
            else
            {
                SortDirection = ListSortDirection.Ascending;
            }
            SortBy = sortBy;

            FillList();
        }

        /// <summary>
        /// The last entry in the displayed order, which depends on the current filters and sort;
        /// null when nothing is shown.
        /// </summary>
        public LogEntry GetLastEntry()
        {
            if(LogEntries == null)
            {
                return null;
            }
            if(LogEntries.Count == 0)
            {
                return null;
            }
            return LogEntries.Last();
        }

        public void OpenFile_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            EQATEC.Analytics.Monitor.AnalyticsMonitorFacade.TrackFeature("LogViewer.OpenFile");
            if (UIAccess == null)
            {
                return;
            }

            // The dialog offers zip archives by the extension of the default zip name, and plain
            // logs by the default log extension.
            var zipFilter = string.Format("Zipped ZalriVio log files|*{0}|ZalriVio log file|*{1}", Path.GetExtension(LogManagerProxy.Instance.DefaultZipFileName), LogManagerProxy.Instance.DefaultLogExtension);
            var ext = Path.GetExtension(LogManagerProxy.Instance.DefaultZipFileName);

            var fileArray = UIAccess.OpenDialog(LogManagerProxy.Instance.DefaultZipFileName, ext, zipFilter);

            // A null result loads nothing, while an empty array reaches LoadFiles and loads the
            // default logs.
            if (fileArray != null)
            {
                LoadFiles(fileArray);
            }
        }

        /// <summary>
        /// With no names, the default logs are loaded. A single name whose extension contains "zip"
        /// in any case is opened as an archive of streams. Several names that include a zip trigger
        /// a message. Other names go to Load(files).
        /// </summary>
        public void LoadFiles(IEnumerable<string> files)
        {
            if (files == null || files.Count() == 0)
            {
                //user canceled, still try to load default file
                Load();
                return;
            }

            if (files.Count() > 1)
            {
                if (files.Any(x => Path.GetExtension(x).ToLower().Contains("zip")) && UIAccess != null)
                {
                    UIAccess.ShowMessageBox(StringResource.MultipleZipFilesNotAllowed); 
                }
            } else
            {
                string file = files.First();
                if (Path.GetExtension(file).ToLower().Contains("zip"))
                {
                    Stream[] streams = Compression.GetStreams(file);
                    Load(streams);
                    return;
                }
            }

            // An empty first name falls back to the default logs.
            if( !string.IsNullOrEmpty(files.First()) )
            { 
                Load(files);
            }
            else
            {
                // Something wrong - tryload again
                Load();
            }
        }

        /// <summary>
        /// Case-insensitive search of Message text in the displayed order; the result is a display
        /// index, or -1 when nothing matches. With no selection it returns the first match, and
        /// searching up moves to the nearest earlier match.
        /// </summary>
        public int FindInMessages(string strSearchForx, int selectedIndex, bool searchUp)
        {
            if (LogEntries.Count == 0)
            {
                return -1;
            }

            // Indexes is a deferred query over this fixed snapshot, and each Count, Any,
            // LastOrDefault or FirstOrDefault below runs it again.
            var logEntries = LogEntries.ToArray();
            var strSearchFor = strSearchForx.ToLower();

            IEnumerable<int> Indexes = logEntries
                .Select((e, idx) => new { i = idx, Message = e.Message })
                .Where( b => b.Message.ToLower().Contains(strSearchFor) )
                .Select( c => c.i );

            if (Indexes.Count() == 0)
            {
                return -1;
            }

            if (selectedIndex < 0)
            {
                return Indexes.FirstOrDefault();
            }

            if (searchUp)
            {
                int value = Indexes.LastOrDefault( a => a < selectedIndex );
                // When no match lies above selectedIndex, the search wraps to the last match
                // (matches 3 and 8 with 2 selected give 8).
                if (!Indexes.Any( a => a < selectedIndex ))
                {
                    value = Indexes.LastOrDefault();
                }
                return value;
            }
            int v = Indexes.FirstOrDefault( a => a > selectedIndex );
            // Zero here can only mean no later match, because a real hit is greater than a
            // non-negative selectedIndex; for example, matches 3 and 8 with 8 selected wrap to 3.
            if (v == 0)
            {
                v = Indexes.FirstOrDefault();
            }
            return v;
        }
        public void LoadSettings()
        {
        }

        public void UpdateSettings()
        {
            // Persists the application's user settings.
            Settings.Default.Save();
        }

        public void OpenFile_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        public void ClearFilter_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Deactivates every filter entry and closes open popups, then rebuilds the view from
            // the repository.
            ClearFilters();
            FillList();
        }

        private void ClearFilters()
        {
            foreach (var columnHeader in ColumnHeaders.Values)
            {
                if (columnHeader.IsHeaderPopupOpen)
                {
                    columnHeader.IsHeaderPopupOpen = false;
                }

                // ToArray copies the active entries before they are changed, so the Where query is
                // not enumerated while IsActive flips.
                Array.ForEach(columnHeader.Filters.Where(x => x.IsActive).ToArray(), x => x.IsActive = false);
            }
        }

        public void ClearFilter_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {

            e.CanExecute = true;
        }

        public void Refresh_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Refresh();
        }

        public void Refresh_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        public void CloseFilter_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only while some header popup is open.
            e.CanExecute = ColumnHeaders.Values.Where(x => x.IsHeaderPopupOpen == true).Count() > 0;
        }

        public void CloseFilter_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Array.ForEach(ColumnHeaders.Values.Where(x => x.IsHeaderPopupOpen == true).ToArray(), x => x.IsHeaderPopupOpen = false);
        }

        /// <summary>
        /// Zips the files in currentLoadedFiles; the displayed filters and sort do not affect what
        /// is saved.
        /// </summary>
        public void SaveAs_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            EQATEC.Analytics.Monitor.AnalyticsMonitorFacade.TrackFeature("LogViewer.SaveAs");
            if (UIAccess == null)
            {
                return;
            }

            string zipFileName = UIAccess.SaveDialog("ZalriVio Log", ".Zip", "Zipped log files|*.Zip");

            if (zipFileName != null)
            { 
                Compression.CreateZipPackage(this.currentLoadedFiles, zipFileName);
            }
        }

        public void SaveAs_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only when file names are stored and the repository holds entries.
            e.CanExecute = currentLoadedFiles != null && currentLoadedFiles.Any() && logEntryRepository != null && logEntryRepository.LogEntries.Count > 0;
        }

        static void EnsureDirectory( IsolatedStorageFile isoStore, String directory)
        {
            if (!isoStore.DirectoryExists( directory) )
            {
                isoStore.CreateDirectory( directory);
            }
        }

        /// <summary>
        /// Saved filters are stored as Filters\&lt;name&gt;.bin in per-user, per-assembly isolated
        /// storage, though their content is XML text.
        /// </summary>
        static private readonly string filterDir = "Filters";

        private const string filterExt = ".bin";

        /// <summary>
        /// Offers saved filter names without their extension in a non-editable prompt, and a null
        /// answer cancels. The stream opened here is closed when LoadFiltersAsSelected disposes its
        /// StreamReader.
        /// </summary>
        public void LoadFilter_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                IEnumerable<string> fileEntries = isoStore.GetFileNames(filterDir + @"\*").Select(x => Path.GetFileNameWithoutExtension(x));
                string filterName = UIAccess.NameDialog("", fileEntries, "Load Filter", false);

                if (filterName == null)
                {
                    return;
                }
                string fileName = Path.ChangeExtension(Path.Combine( filterDir, filterName), filterExt);

                var stream = isoStore.OpenFile(fileName, FileMode.Open);

                LoadFiltersAsSelected(stream);
            }
        }

        public void LoadFilter_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Proposes "Filter 0", "Filter 1" and so on, taking the first number not yet used; with
        /// Filter 0.bin and Filter 1.bin stored, the proposal is Filter 2.
        /// </summary>
        public void SaveFilter_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                EnsureDirectory( isoStore, filterDir);

                const string defaultFilterName = "Filter";
                string proposedFileName = Path.Combine( filterDir, defaultFilterName);

                string proposedFile = null;

                // Iterate over all integer values to find a good default name
                for (int i = 0; i < Int32.MaxValue; i++)
                {
                    proposedFile = Path.ChangeExtension(proposedFileName + " " + i, filterExt);
                    if (!isoStore.FileExists(proposedFile))
                        break;
                }

                if (proposedFile == null)
                    return;

                IEnumerable<string> fileEntries = isoStore.GetFileNames(filterDir + @"\*").Select(x => Path.GetFileNameWithoutExtension(x));
                // The prompt is editable, so the user can type a new name or pick an existing one;
                // CreateFile replaces an existing file of that name.
                string filterName = UIAccess.NameDialog(Path.GetFileNameWithoutExtension(proposedFile), fileEntries, "Save Filter", true);

                if (filterName == null)
                {
                    return;
                }
                string fileName = Path.ChangeExtension(Path.Combine(filterDir, filterName), filterExt);

                try
                {
                    // FileExists is called only to see whether this name makes it throw; if it
                    // does, the save is abandoned without a message.
                    isoStore.FileExists(fileName);
                }
                catch
                {
                    return;
                }
                
                var stream = isoStore.CreateFile(fileName);

                // Disposing the writer inside SaveSelectedFilters closes this stream.
                SaveSelectedFilters(stream);
            }
        }

        public void SaveFilter_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only when some header reports an active filter.
            e.CanExecute = AnyActiveFilters();
        }

        public void DeleteFilter_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForAssembly())
            {

                IEnumerable<string> fileEntries = isoStore.GetFileNames(filterDir + @"\*").Select(x => Path.GetFileNameWithoutExtension(x));
                string filterName = UIAccess.NameDialog("", fileEntries, "Delete Filter", false);

                if (filterName == null)
                {
                    return;
                }
                string fileName = Path.ChangeExtension(Path.Combine( filterDir, filterName), filterExt);

                // Deletes the chosen saved filter file from isolated storage.
                isoStore.DeleteFile(fileName);
            }
        }

        public void DeleteFilter_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private bool AnyActiveFilters()
        {
            foreach (var filter in ColumnHeaders.Values)
            {
                if (filter.IsFilterActive)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Writes one FilterColumn for each column whose IsFilterActive is true, in _propertyInfos
        /// order. For Time every filter text is written regardless of IsActive, while other columns
        /// write only their active entries.
        /// </summary>
        private void SaveSelectedFilters(Stream stream)
        {
            AllActiveColumns allFilterColumns = new AllActiveColumns();

            foreach (PropertyInfo property in _propertyInfos)
            {
                IColumnHeaderLocator columnHeader = null;
                if (ColumnHeaders.TryGetValue(property.Name, out columnHeader) != true)
                    continue;

                if (!columnHeader.IsFilterActive)
                    continue;

                FilterColumn filterColumn = new FilterColumn();
                filterColumn.ColumnHeaderName = property.Name;
                allFilterColumns.ActiveFilterColumns.Add(filterColumn);

                IEnumerable<string> allActiveColumnsTexts;
                if (property.Name == "Time")
                {
                    allActiveColumnsTexts = columnHeader.Filters.Select(x => x.FilterText);
                }
                else
                {
                    allActiveColumnsTexts = columnHeader.Filters.Where( x=>x.IsActive).Select( f=>f.FilterText);
                }

                Array.ForEach(allActiveColumnsTexts.ToArray(),
                    a => filterColumn.ActiveFilters.Add(a));
            }

            var serializer = new XmlSerializer(typeof(AllActiveColumns));
            using (TextWriter writer = new StreamWriter(stream))
            {
                serializer.Serialize(writer, allFilterColumns);
            }
        }

        /// <summary>
        /// Restores a saved filter set. Columns absent from the file keep their current state, and
        /// saved column names with no header are ignored.
        /// </summary>
        private void LoadFiltersAsSelected(Stream stream)
        {
            UpdateFilters();    // just to be safe that all committed fields are there
            var serializer = new XmlSerializer(typeof(AllActiveColumns));
            using (var reader = new StreamReader(stream))
            {
                AllActiveColumns allActiveColumns = (AllActiveColumns)serializer.Deserialize(reader);

                foreach (FilterColumn filterColumn in allActiveColumns.ActiveFilterColumns)
                {
                    IColumnHeaderLocator columnHeader = null;
                    if (ColumnHeaders.TryGetValue(filterColumn.ColumnHeaderName, out columnHeader) == true)
                    {

                        switch (filterColumn.ColumnHeaderName)
                        {
                            case "Message":
                            case "Time":
                                // Message and Time get their saved texts back directly rather than
                                // by matching existing entries.
                                columnHeader.UpdateFilterTexts(filterColumn.ActiveFilters);
                                break;

                            default:
                                // Saved values missing from the current data are added first, then
                                // every entry whose text equals a saved value is activated. For
                                // example, saved Error and Fatal with only Info and Error present
                                // adds Fatal and then activates both.
                                var newFilter = filterColumn.ActiveFilters.Except(columnHeader.Filters.Select(x => x.FilterText));
                                columnHeader.AddFilterTexts(newFilter);

                                Array.ForEach(filterColumn.ActiveFilters.Join(columnHeader.Filters
                                    , naf => naf
                                    , f => f.FilterText
                                    , (naf, f) => new { f = f, naf = naf }).ToArray(),
                                    a => a.f.IsActive = true);
                                break;
                        }
                    }
                }
            }

            // One rebuild after all columns are restored.
            FillList();
        }


    }
}
