/*
 * Hosts the log list, the search box and the menus, and forwards most routed commands to a
 * MainViewModel taken from DataContext, which in turn calls back through IUIAccess to show file,
 * name and message dialogs. After construction, the Loaded handler starts the analytics monitor,
 * reports each new program version once, and hooks tail tracking. While the view model's TrackTail
 * is on, a 250 ms timer refreshes entries and keeps the last one selected and in view. Settings
 * written during the session, such as the last reported version, persist only when the window
 * closes.
 */
namespace NorvoVex
{

    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using NorvoVex.ViewModel;
    using System.Diagnostics;
    using System.Windows.Data;
    using System.Reflection;
    using System.Windows.Threading;
    using System.Deployment.Application;
    using Microsoft.Win32;
    using System.Windows.Markup;

    #endregion // Using Directives.


    /// <summary>
    /// Interaction logic for MainWindow.
    /// </summary>
    public partial class MainWindow : Window, IUIAccess
    {
        #region Data

        /// <summary>
        /// Attached command that ListView_Click reads from the window itself and runs with the
        /// clicked column's binding path, so sorting logic stays in whatever command is attached.
        /// </summary>
        public static readonly DependencyProperty SortCommandProperty =
            DependencyProperty.RegisterAttached("SortCommand", typeof(ICommand), typeof(MainWindow));

        /// <summary>
        /// Drives tail tracking; it is enabled and disabled only through the view model's TrackTail
        /// change, and its interval and Tick handler are set in MainWindow_Loaded.
        /// </summary>
        private DispatcherTimer refreshTimer = new DispatcherTimer();

        private enum TraceMode { Debug, Evaluation, Release };

        #endregion // Data


        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public MainWindow()
        {
            // Later lines reach the view model through DataContext, so the XAML must be loaded
            // before MViewModel is read.
            this.InitializeComponent();

            AppDomain currentDomain = AppDomain.CurrentDomain;
            // Reports any exception that escapes to the AppDomain to the analytics monitor.
            currentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            // Gives the view model its way back to dialogs and message boxes before Load runs,
            // since loading may need them.
            MViewModel.UIAccess = this;

            // Files passed to the application in its "Files" property take priority over the
            // default log set.
            if (ApplicationPropertyFiles != null && ApplicationPropertyFiles.Length > 0)
            {
                MViewModel.Load(ApplicationPropertyFiles);
            }
            else
            {
                // load and display the default set of log messages.
                MViewModel.Load();
            }

            // Analytics and timer setup wait for Loaded, so they run after the window is built
            // rather than during construction.
            Loaded += MainWindow_Loaded;
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Registration alone does not start the timer; it ticks only once TrackTail enables it
            // in MViewModel_PropertyChanged.
            refreshTimer.Tick += refreshTimer_Tick;

            refreshTimer.Interval = TimeSpan.FromMilliseconds(250);
            MViewModel.PropertyChanged += MViewModel_PropertyChanged;

            // With the mode fixed to Release here, the release key is read and machine and user
            // names are not attached to the installation info.
            TraceMode mode = TraceMode.Release;

            // Feature tracking runs unless the application-scoped setting turns it off.
            if (Properties.Settings.Default.DisableFeatureUseTracking == false)
            {
                // Any failure while creating or starting the monitor is swallowed, so the window
                // finishes loading even without analytics.
                try
                {
                    string key;

                    if (mode == TraceMode.Debug)
                    {
                        key = "";
                        key = Properties.Settings.Default.analyticsKeyDebug;
                    }
                    else
                        key = Properties.Settings.Default.analyticsKey;

                    if (key.Length > 0)
                    {
                        Trace.WriteLine("Analytic monitor instantiated");
                        EQATEC.Analytics.Monitor.AnalyticsMonitorFacade.Create(key);
                        if (mode != TraceMode.Release)
                        {
                            EQATEC.Analytics.Monitor.AnalyticsMonitorFacade.SetInstallationInfo(Environment.MachineName + "," + Environment.UserName);
                        }
                        EQATEC.Analytics.Monitor.AnalyticsMonitorFacade.Start();
                    }
                }
                catch (Exception)
                {
                }
            }

            // A version is reported once: the stored value is compared, reported on change and
            // overwritten, and OnClosed saves it so the next start with the same version sends
            // nothing. Network-deployed installs compare the publish version, other installs the
            // assembly version, each in its own setting.
            if (ApplicationDeployment.IsNetworkDeployed)
            {
                string publishedVersion = ApplicationDeployment.CurrentDeployment.CurrentVersion.ToString();

                if (publishedVersion != Properties.Settings.Default.TrackiInPublish)
                {
                    EQATEC.Analytics.Monitor.AnalyticsMonitorFacade.TrackException(new LogViewerInitialized(), "Publish Version: " + publishedVersion);
                    Properties.Settings.Default.TrackiInPublish = publishedVersion;
                }
            }
            else
            {
                string fileversion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                if (fileversion != Properties.Settings.Default.TrackInVer)
                {
                    EQATEC.Analytics.Monitor.AnalyticsMonitorFacade.TrackException(new LogViewerInitialized(), "File Version: " + fileversion);
                    Properties.Settings.Default.TrackInVer = fileversion;
                }
            }

            // Records whether the program started with a "File" property or on its own.
            if (Application.Current.Properties["File"] != null)
            {
                EQATEC.Analytics.Monitor.AnalyticsMonitorFacade.TrackFeature("LogViewerStart.Args");
            }
            else
            {
                EQATEC.Analytics.Monitor.AnalyticsMonitorFacade.TrackFeature("LogViewerStart.Standalone");
            }
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The exception object is cast to Exception before being reported with a fixed label.
            EQATEC.Analytics.Monitor.AnalyticsMonitorFacade.TrackException((Exception)e.ExceptionObject, "Unhandled Exception");
        }

        #endregion // Constructor.


        #region Properties

        private void MViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only TrackTail changes matter here: turning it on starts the refresh timer, turning
            // it off stops it and moves keyboard focus to the row that tail tracking left
            // selected.
            if (e.PropertyName == "TrackTail")
            {
                refreshTimer.IsEnabled = MViewModel.TrackTail;
                if (!MViewModel.TrackTail)
                {
                    FocusList(LogList1.SelectedIndex);
                }
            }
        }

        /// <summary>
        /// Cast on every access; the window works only when its DataContext is a MainViewModel.
        /// </summary>
        private ViewModel.MainViewModel MViewModel
        {
            get
            {
                return (ViewModel.MainViewModel)this.DataContext;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // Saving here persists the version values updated in MainWindow_Loaded; the monitor is
            // stopped before the base close runs.
            Properties.Settings.Default.Save();
            EQATEC.Analytics.Monitor.AnalyticsMonitorFacade.Stop();
            base.OnClosed(e);
        }

        #endregion  // Properties


        #region Sortable GridViewColumnHeader Support

        /// <summary>
        /// Standard attached-property accessor pair for SortCommandProperty.
        /// </summary>
        public static ICommand GetSortCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(SortCommandProperty);
        }

        public static void SetSortCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(SortCommandProperty, value);
        }

        #endregion // Sortable GridViewColumnHeader Support


        #region Event handlers

        /// <summary>
        /// Listens for column header clicks and
        /// responds by sorting on the clicked column.
        /// </summary>
        private void ListView_Click(object sender, RoutedEventArgs e)
        {
            // ignore clicks that come from toggle buttons.
            if (e.OriginalSource is System.Windows.Controls.Primitives.ToggleButton)
            {
                // Toggle buttons inside a header raise this click too and must not trigger a sort.
                return;
            }

            // Only header clicks on a column with a plain Binding sort; for a column whose
            // DisplayMemberBinding is {Binding Time}, the command receives "Time". Headers without
            // a column, non-Binding members or no attached command do nothing.
            GridViewColumnHeader header = e.OriginalSource as GridViewColumnHeader;
            if (header != null && header.Column != null)
            {
                Binding binding = header.Column.DisplayMemberBinding as Binding;
                ICommand sortCommand = GetSortCommand(this);
                if (sortCommand != null && binding != null)
                {
                    // invoke the sort command with the path to the property
                    // for the column that was actually clicked.
                    sortCommand.Execute(binding.Path.Path);
                }
            }
        }


        #region Commands

        /// <summary>
        /// The command handlers below mostly hand their arguments straight to the view model
        /// methods of the same name, some first recording the feature use.
        /// </summary>
        private void OpenFile_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            MViewModel.OpenFile_Executed(sender, e);
        }

        public void OpenFile_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            MViewModel.OpenFile_CanExecute(sender, e);
        }

        public void ClearFilter_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            EQATEC.Analytics.Monitor.AnalyticsMonitorFacade.TrackFeature("LogViewer.ClearFilter");
            MViewModel.ClearFilter_Executed(sender, e);
        }

        public void ClearFilter_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            MViewModel.ClearFilter_CanExecute(sender, e);
        }

        public void Refresh_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            EQATEC.Analytics.Monitor.AnalyticsMonitorFacade.TrackFeature("LogViewer.Refresh");
            MViewModel.Refresh_Executed(sender, e);
        }

        public void Refresh_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            MViewModel.Refresh_CanExecute(sender, e);
        }

        /// <summary>
        /// Each tick runs one TrackTails pass.
        /// </summary>
        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            Stopwatch timer = new Stopwatch();
            timer.Start();
            TrackTails();
            timer.Stop();
        }

        /// <summary>
        /// Pulls new entries, then selects the last one and scrolls to it; focus is not moved, so
        /// typing in other controls is not interrupted every 250 ms. With no entries nothing
        /// changes.
        /// </summary>
        private void TrackTails()
        {
            MViewModel.Update();
            LogEntry logentry = MViewModel.GetLastEntry();
            if (logentry != null)
            {
                LogList1.ScrollIntoView(logentry);
                LogList1.SelectedItem = logentry;
                SelectMakeVisibleAndFocus(LogList1.SelectedIndex, false);
            }
        }

        /// <summary>
        /// Reloads the default log set, the same one the constructor loads when no files were
        /// passed.
        /// </summary>
        private void MenuItemOpenZalrivioLog_Click(object sender, RoutedEventArgs e)
        {
            EQATEC.Analytics.Monitor.AnalyticsMonitorFacade.TrackFeature("LogViewer.OpenZalrivioLog");
            MViewModel.Load();
        }

        /// <summary>
        /// Shows a drop as allowed only for file lists; marking it handled keeps the controls under
        /// the cursor from applying their own drag rules.
        /// </summary>
        private void Window__PreviewDragAccept(object sender, DragEventArgs e)
        {
            // This method is required for the Drag Drop support
            if (e.Data.GetDataPresent(DataFormats.FileDrop, true) == true)
            {
                e.Effects = DragDropEffects.All;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
            e.Handled = true;
        }

        /// <summary>
        /// An empty file list is ignored; otherwise all dropped paths go to the view model in one
        /// call.
        /// </summary>
        private void Window_PreviewDrop(object sender, DragEventArgs e)
        {
            string[] files =
                (string[])e.Data.GetData(DataFormats.FileDrop, true);

            if (files.Length == 0)
            {
                return;
            }

            EQATEC.Analytics.Monitor.AnalyticsMonitorFacade.TrackFeature("LogViewer.Filedrop");
            MViewModel.LoadFiles(files);

            e.Handled = true;
        }

        private void CloseFilter_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            MViewModel.CloseFilter_CanExecute(sender, e);
        }

        private void CloseFilter_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            EQATEC.Analytics.Monitor.AnalyticsMonitorFacade.TrackFeature("LogViewer.CloseAllFilters");
            MViewModel.CloseFilter_Executed(sender, e);
        }

        private void MenuItemReadMe_Click(object sender, RoutedEventArgs e)
        {
            EQATEC.Analytics.Monitor.AnalyticsMonitorFacade.TrackFeature("LogViewer.ReadMe");
            // The ReadMe ships beside the program; it opens with the program the shell associates
            // with it.
            System.Diagnostics.Process.Start(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ReadMe.txt"));
        }

        private void MenuItemAbout_Click(object sender, RoutedEventArgs e)
        {
            EQATEC.Analytics.Monitor.AnalyticsMonitorFacade.TrackFeature("LogViewer.About");
            NorvoVex.View.About about = new View.About();
            about.ShowDialog();

        }

        /// <summary>
        /// Return in the search box searches downward from the current selection.
        /// </summary>
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Search(false);
            }
        }

        /// <summary>
        /// Resets the selected index and makes it visible.
        /// </summary>
        /// <param name="index"></param>
        private void SelectMakeVisibleAndFocus(int index, bool setFocus)
        {
            LogList1.SelectedIndex = index;
            if (index >= 0)
            {
                LogList1.ScrollIntoView(LogList1.SelectedItem);

                if (setFocus)
                {
                    FocusList(index);
                }
            }
        }
        /// <summary>
        /// ContainerFromIndex gives no container for rows that are not generated, such as ones
        /// scrolled out of a virtualized list, so focus is silently skipped then.
        /// </summary>
        private void FocusList(int index)
        {
            ListBoxItem itemContainer =
                LogList1.ItemContainerGenerator.ContainerFromIndex(index) as ListBoxItem;
            if (itemContainer != null)
            {
                itemContainer.Focus();
            }
        }

        /// <summary>
        /// The view model searches the messages for the box's text, starting at the selected index
        /// and going up or down, and its returned index becomes the new selection; a negative
        /// result clears it.
        /// </summary>
        private void Search(bool searchUp)
        {
            EQATEC.Analytics.Monitor.AnalyticsMonitorFacade.TrackFeature("LogViewer.Search");
            int n = MViewModel.FindInMessages(tbSearch.Text, LogList1.SelectedIndex, searchUp);
            SelectMakeVisibleAndFocus(n, true);
        }

        private void SearchUp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Search(true);
        }

        private void SearchUp_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Search in either direction is offered only while there is at least one entry;
            // Count() walks the sequence on every query.
            e.CanExecute = MViewModel.LogEntries.Count() > 0;
        }

        private void SearchDown_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Search(false);
        }

        private void SearchDown_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = MViewModel.LogEntries.Count() > 0;
        }

        /// <summary>
        /// Ctrl+F style search only moves focus into the search box; the search itself runs on
        /// Return or the up and down commands.
        /// </summary>
        private void Search_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            tbSearch.Focus();
        }

        private void Search_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void SaveAs_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            MViewModel.SaveAs_Executed(sender, e);
        }

        private void SaveAs_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            MViewModel.SaveAs_CanExecute(sender, e);
        }

        private void Copy_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            EQATEC.Analytics.Monitor.AnalyticsMonitorFacade.TrackFeature("LogViewer.CopyToClip");
            // Each selected entry's ToString text becomes one line of the plain-text clipboard
            // contents.
            StringBuilder sb = new StringBuilder();

            foreach (LogEntry entry in LogList1.SelectedItems)
            {
                sb.AppendLine(entry.ToString());
            }

            Clipboard.SetData(DataFormats.Text, sb.ToString());
        }

        private void Copy_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Copy is enabled only while at least one row is selected.
            e.CanExecute = LogList1.SelectedItems.Count > 0;
        }

        private void LoadFilter_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            MViewModel.LoadFilter_Executed(sender, e);
        }

        private void LoadFilter_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            MViewModel.LoadFilter_CanExecute(sender, e);
        }

        private void SaveFilter_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            MViewModel.SaveFilter_Executed(sender, e);
        }

        private void SaveFilter_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            MViewModel.SaveFilter_CanExecute(sender, e);
        }

        private void DeleteFilter_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            MViewModel.DeleteFilter_Executed(sender, e);
        }

        private void DeleteFilter_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            MViewModel.DeleteFilter_CanExecute(sender, e);
        }

        #endregion // Commands


        #region IUIAccess

        /// <summary>
        /// Allows several files; returns every chosen path, or null when the dialog is cancelled.
        /// </summary>
        public string[] OpenDialog(string fileName, string defaultExt, string filter)
        {
            OpenFileDialog dlg = new OpenFileDialog();

            dlg.Multiselect = true;
            dlg.FileName = fileName;
            dlg.DefaultExt = defaultExt;          
            dlg.Filter = filter;             

            if (dlg.ShowDialog() == true)
            {
                return dlg.FileNames;
            }
            return null;
        }

        /// <summary>
        /// Returns the single chosen path, or null when cancelled.
        /// </summary>
        public string SaveDialog(string FileName, string DefaultExt, string Filter)
        {
            SaveFileDialog dlg = new SaveFileDialog();

            dlg.FileName = FileName;      
            dlg.DefaultExt = DefaultExt;            
            dlg.Filter = Filter;           

            if (dlg.ShowDialog() == true)
            {
                return dlg.FileName;
            }
            return null;
        }

        public void ShowMessageBox(string Message)
        {
            MessageBox.Show(Message);
        }

        public void ShowMessageBox(string Message, string caption)
        {
            MessageBox.Show(Message, caption);
        }

        /// <summary>
        /// Null when the application was given no "Files" property; the constructor then loads the
        /// default set.
        /// </summary>
        public string[] ApplicationPropertyFiles
        {
            get
            {
                string[] files = null;
                if (Application.Current.Properties["Files"] != null)
                {
                    files = (string[])Application.Current.Properties["Files"];
                }

                return files;
            }
        }

        /// <summary>
        /// Fills the dialog's view model with text, caption, the drop list and editability before
        /// showing it; returns the resulting text on OK, or null on cancel.
        /// </summary>
        public string NameDialog(string text, IEnumerable<string> dropList, string caption, bool editable)
        {
            View.NameDialog dlg = new View.NameDialog();

            dlg.ViewModel.Text = text;
            dlg.ViewModel.Caption = caption;
            dlg.ViewModel.UpdateList(dropList);
            dlg.ViewModel.IsEditable = editable;

            if (dlg.ShowDialog() == true)
            {
                return dlg.ViewModel.Text;
            }
            return null;
        }

        #endregion // IUIAccess


        #endregion // Event handlers
    }
}
