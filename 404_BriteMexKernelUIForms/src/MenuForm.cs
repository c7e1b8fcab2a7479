/*
 * Builds the main menu bar of the measurement window and turns most menu clicks into a MenuCommand
 * raised through the Command event, whose handlers may hand back a result. Report entries are
 * built from a ReportingCore after a fixed WYSIWYG item and separator, and clicking one raises
 * ReportCommand with the template kept in the item's Tag. A MenuState value, set by the
 * three-argument constructor or later by the owner, drives item text and checked and enabled
 * flags, and together with the running mode decides which File items are shown. The help menu
 * gains a remote-support item only when its executable is found at construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.UI.Reporting;
using BriteMex.MeasureControl;
using BriteMex.Plugin;
using BriteMex.Utility;

namespace BriteMex.Kernel.UI.Forms
{
    internal class MenuForm : MeasureForm
    {
        private MainMenu MainMenuPart;
        private MenuItem menuItem7;
        private MenuItem menuItem17;
        private MenuItem menuItem25;
        private MenuItem mnuTools;
        private MenuItem mnuToolsOptions;
        private MenuItem mnuFile;
        private MenuItem mnuEditCopy;
        private MenuItem mnuFilePrint;
        private MenuItem mnuEdit;
        private MenuItem mnuEditUndo;
        private MenuItem mnuEditRedo;
        private MenuItem mnuFilePageSetup;
        private MenuItem mnuHelp;
        private MenuItem menuItem9;
        private MenuItem mnuHelpAbout;
        private MenuItem mnuFilePrintPreview;
        private MenuItem mnuHelpTopics;
        private MenuItem mnuHelpWhatsNew;
        private MenuItem mnuHelpRemoteSupport;
        /// <summary>
        /// Resolved once in InitializeComponent; null means the remote-support item was never added
        /// to the help menu.
        /// </summary>
        private string _teamViewerFullPath;
        private MenuItem menuItem3;
        private MenuItem mnuView;
        private MenuItem menuItem1;
        private MenuItem menuItem10;
        private MenuItem mnuViewNext;
        private MenuItem mnuViewPrevious;
        private MenuItem mnuViewControlPanel;
        private MenuItem mnuEarToggle;
        private MenuItem mnuEditClientNotes;
        private MenuItem mnuFileSave;
        private MenuItem mnuFileSaveAs;
        private MenuItem menuItem5;
        private MenuItem mnuViewNavigator;
        private MenuItem mnuToolsWizard;
        private MenuItem menuItem6;
        private MenuItem mnuMeasurement;
        private MenuItem mnuViewTaskBar;
        private MenuItem mnuToolsStop;
        private MenuItem mnuFileOpen;
        private MenuItem mnuFileOpenSeperator;
        private MenuItem mnuFileNewSession;
        private MenuItem menuItem2;
        private MenuItem mnuHelpShowSuppressed;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Replaced by a new instance on every AddReports call, so it always reflects the latest
        /// report folder.
        /// </summary>
        private IReportingCore _reporting;
        private MenuItem menuItem11;
        private MenuItem mnuMeasurementEarToggle;

        /// <summary>
        /// Returns unsuccessful, usually for one of two reasons:
        /// 1) It is not installed (and will not be),
        /// 2) Installation is not complete.
        /// 
        /// Note about this second case:
        /// Yes, it is installed, but the installer probably has not finished 
        /// downloading the extra folder we need (i.e. the RemoteSupport folder).
        /// </summary>
        /// <returns></returns>
        private string GetFullPathToTeamViewer()
        {
            // Gives null both when no install directory is known and when the executable is
            // absent, and callers treat null as "no remote support".
            string zalriVioInstallFolder = InstalledInfo.ZalriVioInstallDir;
            if (string.IsNullOrEmpty(zalriVioInstallFolder)) { return null; }

            string teamViewerFullPath = Path.Combine(zalriVioInstallFolder, 
                "RemoteSupport/TeamViewerQS-idchjc9etm.exe");

            return File.Exists(teamViewerFullPath) ? teamViewerFullPath : null;
        }

        /// <summary>
        /// Passing null leaves the report folder list empty, so only the default template or the
        /// placeholder item can appear.
        /// </summary>
        public MenuForm() : this(null) { }
        public MenuForm(string reportFolderPath)
        {
            // Must run first, since AddReports and the text formatting below use menu items it
            // creates.
            InitializeComponent();
            var reportFolderPaths = new List<string>();
            if (reportFolderPath != null) reportFolderPaths.Add(reportFolderPath); // this is the location of the reports in the REProbe installation
            AddReports(reportFolderPaths);
            // The resource text is used as a format string, and its placeholder is filled with the
            // client term from ClientProvider.
            mnuEditClientNotes.Text = string.Format(CultureInfo.CurrentUICulture, mnuEditClientNotes.Text,
                ClientProvider.AlternativeClientInitialCap);
        }

        /// <summary>
        /// Builds the Reports menu's template items again, after the WYSIWYG item and its separator.
        /// </summary>
        internal void UpdateReports(string reportFolderPath)
        {
            // Indexes 0 and 1 hold the WYSIWYG item and its separator from InitializeComponent, so
            // only the template items after them are removed. With three templates, the count goes
            // from 5 to 2 in three removals.
            while (mnuReports.MenuItems.Count > 2)
                mnuReports.MenuItems.RemoveAt(2);
            AddReports(reportFolderPath == null ? new List<string>() : new List<string> { reportFolderPath });
        }

        /// <summary>
        /// Adds at least one item in every case: one per selected template with merge orders 0, 25,
        /// 50 and so on; the default template at order 0 when none are selected; or a placeholder
        /// that warns about a missing template when there is no default either.
        /// </summary>
        private void AddReports(List<string> reportFolderPaths)
        {
            var selectedReports = 0;
            var mergeOrder = 0;

            _reporting = new ReportingCore(reportFolderPaths, true);

            if (_reporting.SelectedTemplates.Count == 0)
            {
                var defaultTemplate = _reporting.DefaultTemplate;
                if (defaultTemplate == null)
                    AddReportMenuItemWithNoReport(mergeOrder);
                else
                    AddCustomTempate(defaultTemplate, mergeOrder);
            }
            else
            {
                foreach (CustomTemplate template in _reporting.SelectedTemplates)
                {
                    AddCustomTempate(template, mergeOrder);
                    mergeOrder += 25; // don't want to reuse the mergeOrder id again
                    selectedReports++;
                }
            }
        }

        /// <summary>
        /// A null template adds nothing. The item's Tag holds the template, which mnuReports_Click
        /// reads back when it is clicked.
        /// </summary>
        private void AddCustomTempate(ICustomTemplate ct, int mergeOrder)
        {
            if (ct != null)
            {
                MenuItem mi = new MenuItem();
                mi.Tag = ct.Template;
                mi.Text = ct.Title;
                mi.MergeType = MenuMerge.MergeItems;
                mi.MergeOrder = mergeOrder;
                mergeOrder += 25; // don't want to reuse the mergeOrder id again
                mi.Click += new EventHandler(mnuReports_Click);
                mnuReports.MenuItems.Add(mi); // "attach" it to the menu
            }
        }

        /// <summary>
        /// The placeholder uses its own click handler, so it never raises ReportCommand.
        /// </summary>
        private void AddReportMenuItemWithNoReport(int mergeOrder)
        {
            MenuItem menuItemReport = new MenuItem();
            menuItemReport.Text = StringResource.NoTemplateSelected;
            menuItemReport.MergeType = MenuMerge.MergeItems;
            menuItemReport.MergeOrder = mergeOrder;
            mergeOrder += 25;
            menuItemReport.Click += new EventHandler(ShowMissingReportException);
            mnuReports.MenuItems.Add(menuItemReport); // "attach" it to the menu
        }

        private static void ShowMissingReportException(object sender, EventArgs e)
        {
            ExceptionHandler.ShowWarningDialog(StringResource.MissingTemplate, MessageBoxButtons.OK);
        }

        /// <summary>
        /// runningMode is stored before MenuState is set because the setter calls UpdateMenuState,
        /// which reads it; with the shorter constructors it stays null.
        /// </summary>
        public MenuForm(MenuState state, IRunningMode runningMode, string reportFolderPath)
            : this(reportFolderPath)
        {
            this.runningMode = runningMode;

            MenuState = state;
            // Plugin items are merged into View and ear items into the Ear submenu, with positions
            // decided by each item's MergeOrder.
            mnuView.MergeMenu(state.Plugins);
            mnuMeasurementEar.MergeMenu(state.EarState);
            //Disable opening and closing of Measurements when started from tray
            if (runningMode.TrayEnabled)
            {
                DeactivateMenuItemsInTrayMode();
            }
        }

        /// <summary>
        /// Runs after the first UpdateMenuState. In tray mode UpdateMenuState skips the File open
        /// and new-session branch, so these values hold for later state updates too.
        /// </summary>
        private void DeactivateMenuItemsInTrayMode()
        {
            mnuFileOpen.Enabled = Settings.Default.ForceEnableOpenFile;
            mnuFileNewSession.Enabled = false;
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        private MenuState _state;
        private MenuItem mnuFilePrintToPdf;
        private MenuItem mnuReportsWysiwyg;
        private MenuItem mnuReportsSeparator1;
        /// <summary>
        /// Read by UpdateMenuState to decide which File items are visible.
        /// </summary>
        private IRunningMode runningMode;

        /// <summary>
        /// Reads the old Enabled flag before swapping so it can raise EnableMenu only when the
        /// overall enabled state actually changes, not on every update.
        /// </summary>
        public MenuState MenuState
        {
            get { return _state; }
            set
            {
                var oldEnabled = _state.Enabled;
                _state = value;
                UpdateMenuState();
                if (oldEnabled != value.Enabled) OnCommand(MenuCommand.EnableMenu);
            }
        }

        private void UpdateMenuState()
        {
            // Layout is suspended while many items change and resumed in finally, so an exception
            // part-way through does not leave layout suspended.
            SuspendLayout();
            try
            {
                // A null text keeps the current caption, while the enabled flag is always updated.
                if (_state.UndoText != null) mnuEditUndo.Text = _state.UndoText;
                mnuEditUndo.Enabled = _state.CanUndo;
                if (_state.RedoText != null) mnuEditRedo.Text = _state.RedoText;
                mnuEditRedo.Enabled = _state.CanRedo;

                mnuViewNavigator.Checked = _state.NavigatorChecked;
                mnuViewControlPanel.Enabled = _state.ControlPanelEnabled;
                mnuViewControlPanel.Checked = _state.ControlPanelChecked;

                bool enable;

                // Only when running neither standalone nor from the tray: Open and its separator
                // are hidden, New Session is shown just for two host versions, and Save As is
                // relabelled as Export.
                if (!(runningMode.Standalone || runningMode.TrayEnabled))
                {
                    mnuFileOpen.Visible = mnuFileOpenSeperator.Visible = mnuFileOpen.Enabled = false;
                    if (runningMode.NoahMainVersion == NoahMainVersion.NoahZoran ||
                        runningMode.NoahMainVersion == NoahMainVersion.NoahIpod)
                        mnuFileNewSession.Visible = mnuFileNewSession.Enabled = true;
                    else
                        mnuFileNewSession.Visible = mnuFileNewSession.Enabled = false;
                    mnuFileSaveAs.Text = ResourceStrings.Export;
                }

                mnuMeasurementEarToggle.Enabled = _state.CanToggleEar;

                // One flag enables or disables every top-level menu and, through
                // EnableReportMenuItems, every report entry.
                mnuFile.Enabled = mnuEdit.Enabled = mnuView.Enabled =
                    mnuMeasurement.Enabled = mnuTools.Enabled = mnuHelp.Enabled = enable = _state.Enabled;
                EnableReportMenuItems(enable);
            }
            finally
            {
                ResumeLayout();
            }
        }

        /// <summary>
        /// Children are set one by one as well, which includes the WYSIWYG item, the separator and
        /// the template entries.
        /// </summary>
        private void EnableReportMenuItems(bool enable)
        {
            mnuReports.Enabled = enable;
            foreach (var menuItem in mnuReports.MenuItems) ((MenuItem) menuItem).Enabled = enable;
        }

        /// <summary>
        /// Merge orders step by 25, and mnuReports sits at 112 between View and Help. The reports
        /// menu starts with the WYSIWYG item (Tag "WysiwygMenuItem") at index 0 and the separator
        /// at 1, which UpdateReports and mnuReports_Popup depend on. When the remote-support
        /// executable exists it is inserted at help index 1 and every later help item's Index
        /// shifts by one: What's New goes from 1 to 2 and About from 5 to 6.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(MenuForm));
            this.MainMenuPart = new MainMenu(this.components);
            this.mnuFile = new MenuItem();
            this.mnuFileNewSession = new MenuItem();
            this.mnuFileOpen = new MenuItem();
            this.mnuFileOpenSeperator = new MenuItem();
            this.mnuFileSave = new MenuItem();
            this.mnuFileSaveAs = new MenuItem();
            this.menuItem1 = new MenuItem();
            this.mnuFilePageSetup = new MenuItem();
            this.mnuFilePrintPreview = new MenuItem();
            this.mnuFilePrint = new MenuItem();
            this.mnuFilePrintToPdf = new MenuItem();
            this.menuItem4 = new MenuItem();
            this.mnuFileExportConfig = new MenuItem();
            this.mnuFileImportConfig = new MenuItem();
            this.mnuEdit = new MenuItem();
            this.mnuEditUndo = new MenuItem();
            this.mnuEditRedo = new MenuItem();
            this.menuItem17 = new MenuItem();
            this.mnuEditCopy = new MenuItem();
            this.menuItem10 = new MenuItem();
            this.mnuEditClientNotes = new MenuItem();
            this.mnuView = new MenuItem();
            this.mnuViewTaskBar = new MenuItem();
            this.mnuViewNavigator = new MenuItem();
            this.mnuViewControlPanel = new MenuItem();
            this.menuItem5 = new MenuItem();
            this.mnuViewTestSelector = new MenuItem();
            this.menuItem8 = new MenuItem();
            this.mnuViewPrevious = new MenuItem();
            this.mnuViewNext = new MenuItem();
            this.menuItem6 = new MenuItem();
            this.mnuMeasurement = new MenuItem();
            this.mnuMeasurementEar = new MenuItem();
            this.mnuMeasurementEarToggle = new MenuItem();
            this.menuItem11 = new MenuItem();
            this.menuItem3 = new MenuItem();
            this.mnuToolsStop = new MenuItem();
            this.mnuTools = new MenuItem();
            this.mnuToolsWizard = new MenuItem();
            this.mnuToolsOptions = new MenuItem();
            this.mnuReportsSelector = new MenuItem();
            this.mnuToolsSeverityOverlay = new MenuItem();
            this.mnuReports = new MenuItem();
            this.mnuReportsWysiwyg = new MenuItem();
            this.mnuReportsSeparator1 = new MenuItem();
            this.mnuHelp = new MenuItem();
            this.mnuHelpTopics = new MenuItem();
            this.mnuHelpWhatsNew = new MenuItem();
            mnuHelpRemoteSupport = new MenuItem();
            this.menuItem9 = new MenuItem();
            this.mnuHelpShowSuppressed = new MenuItem();
            this.menuItem2 = new MenuItem();
            this.mnuHelpAbout = new MenuItem();
            this.mnuEarToggle = new MenuItem();
            this.menuItem7 = new MenuItem();
            this.menuItem25 = new MenuItem();
            this.SuspendLayout();
            // 
            // MainMenuPart
            // 
            this.MainMenuPart.MenuItems.AddRange(new MenuItem[] {
            this.mnuFile,
            this.mnuEdit,
            this.mnuView,
            this.mnuMeasurement,
            this.mnuTools,
            this.mnuReports,
            this.mnuHelp});
            resources.ApplyResources(this.MainMenuPart, "MainMenuPart");
            // 
            // mnuFile
            // 
            this.mnuFile.Index = 0;
            this.mnuFile.MenuItems.AddRange(new MenuItem[] {
            this.mnuFileNewSession,
            this.mnuFileOpen,
            this.mnuFileOpenSeperator,
            this.mnuFileSave,
            this.mnuFileSaveAs,
            this.menuItem1,
            this.mnuFilePageSetup,
            this.mnuFilePrintPreview,
            this.mnuFilePrint,
            this.mnuFilePrintToPdf,
            this.menuItem4,
            this.mnuFileExportConfig,
            this.mnuFileImportConfig});
            this.mnuFile.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuFile, "mnuFile");
            // 
            // mnuFileNewSession
            // 
            this.mnuFileNewSession.Index = 0;
            this.mnuFileNewSession.MergeOrder = 25;
            this.mnuFileNewSession.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuFileNewSession, "mnuFileNewSession");
            this.mnuFileNewSession.Click += new EventHandler(this.mnuFileNewSession_Click);
            // 
            // mnuFileOpen
            // 
            this.mnuFileOpen.Index = 1;
            this.mnuFileOpen.MergeOrder = 50;
            this.mnuFileOpen.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuFileOpen, "mnuFileOpen");
            this.mnuFileOpen.Click += new EventHandler(this.mnuFileOpen_Click);
            // 
            // mnuFileOpenSeperator
            // 
            this.mnuFileOpenSeperator.Index = 2;
            this.mnuFileOpenSeperator.MergeOrder = 75;
            this.mnuFileOpenSeperator.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuFileOpenSeperator, "mnuFileOpenSeperator");
            // 
            // mnuFileSave
            // 
            this.mnuFileSave.Index = 3;
            this.mnuFileSave.MergeOrder = 100;
            this.mnuFileSave.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuFileSave, "mnuFileSave");
            this.mnuFileSave.Click += new EventHandler(this.mnuFileSave_Click);
            // 
            // mnuFileSaveAs
            // 
            this.mnuFileSaveAs.Index = 4;
            this.mnuFileSaveAs.MergeOrder = 125;
            this.mnuFileSaveAs.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuFileSaveAs, "mnuFileSaveAs");
            this.mnuFileSaveAs.Click += new EventHandler(this.mnuFileSaveAs_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 5;
            this.menuItem1.MergeOrder = 150;
            this.menuItem1.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.menuItem1, "menuItem1");
            // 
            // mnuFilePageSetup
            // 
            this.mnuFilePageSetup.Index = 6;
            this.mnuFilePageSetup.MergeOrder = 175;
            this.mnuFilePageSetup.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuFilePageSetup, "mnuFilePageSetup");
            this.mnuFilePageSetup.Click += new EventHandler(this.mnuFilePageSetup_Click);
            // 
            // mnuFilePrintPreview
            // 
            this.mnuFilePrintPreview.Index = 7;
            this.mnuFilePrintPreview.MergeOrder = 200;
            this.mnuFilePrintPreview.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuFilePrintPreview, "mnuFilePrintPreview");
            this.mnuFilePrintPreview.Click += new EventHandler(this.mnuFilePrintPreview_Click);
            // 
            // mnuFilePrint
            // 
            this.mnuFilePrint.Index = 8;
            this.mnuFilePrint.MergeOrder = 225;
            this.mnuFilePrint.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuFilePrint, "mnuFilePrint");
            this.mnuFilePrint.Click += new EventHandler(this.mnuFilePrint_Click);
            // 
            // mnuFilePrintToPdf
            // 
            this.mnuFilePrintToPdf.Index = 9;
            this.mnuFilePrintToPdf.MergeOrder = 250;
            this.mnuFilePrintToPdf.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuFilePrintToPdf, "mnuFilePrintToPdf");
            this.mnuFilePrintToPdf.Click += new EventHandler(this.mnuFilePrintToPdf_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 10;
            this.menuItem4.MergeOrder = 275;
            this.menuItem4.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.menuItem4, "menuItem4");
            // 
            // mnuFileExportConfig
            // 
            this.mnuFileExportConfig.Index = 11;
            this.mnuFileExportConfig.MergeOrder = 300;
            this.mnuFileExportConfig.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuFileExportConfig, "mnuFileExportConfig");
            this.mnuFileExportConfig.Click += new EventHandler(this.mnuFileExportConfig_Click);
            // 
            // mnuFileImportConfig
            // 
            this.mnuFileImportConfig.Index = 12;
            this.mnuFileImportConfig.MergeOrder = 325;
            this.mnuFileImportConfig.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuFileImportConfig, "mnuFileImportConfig");
            this.mnuFileImportConfig.Click += new EventHandler(this.mnuFileImportConfig_Click);
            // 
            // mnuEdit
            // 
            this.mnuEdit.Index = 1;
            this.mnuEdit.MenuItems.AddRange(new MenuItem[] {
            this.mnuEditUndo,
            this.mnuEditRedo,
            this.menuItem17,
            this.mnuEditCopy,
            this.menuItem10,
            this.mnuEditClientNotes});
            this.mnuEdit.MergeOrder = 25;
            this.mnuEdit.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuEdit, "mnuEdit");
            // 
            // mnuEditUndo
            // 
            resources.ApplyResources(this.mnuEditUndo, "mnuEditUndo");
            this.mnuEditUndo.Index = 0;
            this.mnuEditUndo.MergeOrder = 25;
            this.mnuEditUndo.MergeType = MenuMerge.MergeItems;
            this.mnuEditUndo.Click += new EventHandler(this.mnuEditUndo_Click);
            // 
            // mnuEditRedo
            // 
            resources.ApplyResources(this.mnuEditRedo, "mnuEditRedo");
            this.mnuEditRedo.Index = 1;
            this.mnuEditRedo.MergeOrder = 50;
            this.mnuEditRedo.MergeType = MenuMerge.MergeItems;
            this.mnuEditRedo.Click += new EventHandler(this.mnuEditRedo_Click);
            // 
            // menuItem17
            // 
            this.menuItem17.Index = 2;
            this.menuItem17.MergeOrder = 75;
            this.menuItem17.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.menuItem17, "menuItem17");
            // 
            // mnuEditCopy
            // 
            this.mnuEditCopy.Index = 3;
            this.mnuEditCopy.MergeOrder = 100;
            this.mnuEditCopy.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuEditCopy, "mnuEditCopy");
            this.mnuEditCopy.Click += new EventHandler(this.mnuEditCopy_Click);
            // 
            // menuItem10
            // 
            this.menuItem10.Index = 4;
            this.menuItem10.MergeOrder = 125;
            this.menuItem10.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.menuItem10, "menuItem10");
            // 
            // mnuEditClientNotes
            // 
            this.mnuEditClientNotes.Index = 5;
            this.mnuEditClientNotes.MergeOrder = 150;
            this.mnuEditClientNotes.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuEditClientNotes, "mnuEditClientNotes");
            this.mnuEditClientNotes.Click += new EventHandler(this.mnuEditClientNotes_Click);
            // 
            // mnuView
            // 
            this.mnuView.Index = 2;
            this.mnuView.MenuItems.AddRange(new MenuItem[] {
            this.mnuViewTaskBar,
            this.menuItem5,
            this.mnuViewTestSelector,
            this.menuItem8,
            this.mnuViewPrevious,
            this.mnuViewNext,
            this.menuItem6});
            this.mnuView.MergeOrder = 50;
            this.mnuView.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuView, "mnuView");
            // 
            // mnuViewTaskBar
            // 
            this.mnuViewTaskBar.Index = 0;
            this.mnuViewTaskBar.MenuItems.AddRange(new MenuItem[] {
            this.mnuViewNavigator,
            this.mnuViewControlPanel});
            this.mnuViewTaskBar.MergeOrder = 25;
            this.mnuViewTaskBar.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuViewTaskBar, "mnuViewTaskBar");
            // 
            // mnuViewNavigator
            // 
            this.mnuViewNavigator.Index = 0;
            this.mnuViewNavigator.MergeOrder = 25;
            resources.ApplyResources(this.mnuViewNavigator, "mnuViewNavigator");
            this.mnuViewNavigator.Click += new EventHandler(this.mnuViewNavigator_Click);
            // 
            // mnuViewControlPanel
            // 
            this.mnuViewControlPanel.Index = 1;
            this.mnuViewControlPanel.MergeOrder = 50;
            resources.ApplyResources(this.mnuViewControlPanel, "mnuViewControlPanel");
            this.mnuViewControlPanel.Click += new EventHandler(this.mnuViewControlPanel_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 1;
            this.menuItem5.MergeOrder = 50;
            this.menuItem5.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.menuItem5, "menuItem5");
            // 
            // mnuViewTestSelector
            // 
            this.mnuViewTestSelector.Index = 2;
            this.mnuViewTestSelector.MergeOrder = 60;
            this.mnuViewTestSelector.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuViewTestSelector, "mnuViewTestSelector");
            this.mnuViewTestSelector.Click += new EventHandler(this.mnuViewTestSelector_Click);
            // 
            // menuItem8
            // 
            this.menuItem8.Index = 3;
            this.menuItem8.MergeOrder = 70;
            this.menuItem8.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.menuItem8, "menuItem8");
            // 
            // mnuViewPrevious
            // 
            this.mnuViewPrevious.Index = 4;
            this.mnuViewPrevious.MergeOrder = 75;
            this.mnuViewPrevious.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuViewPrevious, "mnuViewPrevious");
            this.mnuViewPrevious.Click += new EventHandler(this.mnuViewPrevious_Click);
            // 
            // mnuViewNext
            // 
            this.mnuViewNext.Index = 5;
            this.mnuViewNext.MergeOrder = 100;
            this.mnuViewNext.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuViewNext, "mnuViewNext");
            this.mnuViewNext.Click += new EventHandler(this.mnuViewNext_Click);
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 6;
            this.menuItem6.MergeOrder = 125;
            this.menuItem6.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.menuItem6, "menuItem6");
            // 
            // mnuMeasurement
            // 
            this.mnuMeasurement.Index = 3;
            this.mnuMeasurement.MenuItems.AddRange(new MenuItem[] {
            this.mnuMeasurementEar,
            this.menuItem3,
            this.mnuToolsStop});
            this.mnuMeasurement.MergeOrder = 75;
            this.mnuMeasurement.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuMeasurement, "mnuMeasurement");
            // 
            // mnuMeasurementEar
            // 
            this.mnuMeasurementEar.Index = 0;
            this.mnuMeasurementEar.MenuItems.AddRange(new MenuItem[] {
            this.mnuMeasurementEarToggle,
            this.menuItem11});
            this.mnuMeasurementEar.MergeOrder = 25;
            this.mnuMeasurementEar.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuMeasurementEar, "mnuMeasurementEar");
            // 
            // mnuMeasurementEarToggle
            // 
            this.mnuMeasurementEarToggle.Index = 0;
            this.mnuMeasurementEarToggle.MergeOrder = 25;
            resources.ApplyResources(this.mnuMeasurementEarToggle, "mnuMeasurementEarToggle");
            this.mnuMeasurementEarToggle.Click += new EventHandler(this.mnuMeasurementEarToggle_Click);
            // 
            // menuItem11
            // 
            this.menuItem11.Index = 1;
            this.menuItem11.MergeOrder = 50;
            resources.ApplyResources(this.menuItem11, "menuItem11");
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 1;
            this.menuItem3.MergeOrder = 50;
            this.menuItem3.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.menuItem3, "menuItem3");
            // 
            // mnuToolsStop
            // 
            this.mnuToolsStop.Index = 2;
            this.mnuToolsStop.MergeOrder = 75;
            this.mnuToolsStop.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuToolsStop, "mnuToolsStop");
            this.mnuToolsStop.Click += new EventHandler(this.mnuToolsStop_Click);
            // 
            // mnuTools
            // 
            this.mnuTools.Index = 4;
            this.mnuTools.MenuItems.AddRange(new MenuItem[] {
            this.mnuToolsWizard,
            this.mnuToolsOptions,
            this.mnuReportsSelector,
            this.mnuToolsSeverityOverlay});
            this.mnuTools.MergeOrder = 100;
            this.mnuTools.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuTools, "mnuTools");
            // 
            // mnuToolsWizard
            // 
            this.mnuToolsWizard.Index = 0;
            this.mnuToolsWizard.MergeOrder = 25;
            this.mnuToolsWizard.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuToolsWizard, "mnuToolsWizard");
            this.mnuToolsWizard.Click += new EventHandler(this.mnuToolsWizard_Click);
            // 
            // mnuToolsOptions
            // 
            this.mnuToolsOptions.Index = 1;
            this.mnuToolsOptions.MergeOrder = 50;
            this.mnuToolsOptions.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuToolsOptions, "mnuToolsOptions");
            this.mnuToolsOptions.Click += new EventHandler(this.mnuToolsOptions_Click);
            // 
            // mnuReportsSelector
            // 
            this.mnuReportsSelector.Index = 2;
            this.mnuReportsSelector.MergeOrder = 75;
            this.mnuReportsSelector.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuReportsSelector, "mnuReportsSelector");
            this.mnuReportsSelector.Click += new EventHandler(this.mnuToolsReportsSelector_Click);
            // 
            // mnuToolsSeverityOverlay
            // 
            this.mnuToolsSeverityOverlay.Index = 3;
            this.mnuToolsSeverityOverlay.MergeOrder = 100;
            this.mnuToolsSeverityOverlay.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuToolsSeverityOverlay, "mnuToolsSeverityOverlay");
            this.mnuToolsSeverityOverlay.Click += new EventHandler(this.mnuToolsSeverityOverlay_Click);
            // 
            // mnuReports
            // 
            this.mnuReports.Index = 5;
            this.mnuReports.MenuItems.AddRange(new MenuItem[] { mnuReportsWysiwyg, mnuReportsSeparator1 });
            this.mnuReports.MergeOrder = 112;
            this.mnuReports.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuReports, "mnuReports");
            this.mnuReports.Popup += mnuReports_Popup;
            // 
            // mnuReportsWysiwyg
            // 
            this.mnuReportsWysiwyg.Index = 0;
            this.mnuReportsWysiwyg.Tag = "WysiwygMenuItem";
            resources.ApplyResources(this.mnuReportsWysiwyg, "mnuReportsWysiwyg");
            this.mnuReportsWysiwyg.Click += mnuReportsUseWysiwyg_Click;
            // 
            // mnuReportsSeparator1
            // 
            this.mnuReportsSeparator1.Index = 1;
            resources.ApplyResources(this.mnuReportsSeparator1, "mnuReportsSeparator1");
            // 
            // mnuHelp
            // 
            var helpSubMenuItems = new List<MenuItem> {mnuHelpTopics, mnuHelpWhatsNew, menuItem9, mnuHelpShowSuppressed, menuItem2, mnuHelpAbout };
            this.mnuHelp.Index = 6;
            this.mnuHelp.MenuItems.AddRange(helpSubMenuItems.ToArray());
            _teamViewerFullPath = GetFullPathToTeamViewer();
            var hasRemoteSupport = _teamViewerFullPath != null;
            var hasRemoteSupportIndexHack = hasRemoteSupport ? 1 : 0; // Hack to allow two things at same index even though it is forbidden
            if (hasRemoteSupport) mnuHelp.MenuItems.Add(1, mnuHelpRemoteSupport); // put it in same 'class' as others

            this.mnuHelp.MergeOrder = 125;
            this.mnuHelp.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuHelp, "mnuHelp");

            // 
            // mnuHelpTopics
            // 
            this.mnuHelpTopics.Index = 0;
            this.mnuHelpTopics.MergeOrder = 25;
            this.mnuHelpTopics.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuHelpTopics, "mnuHelpTopics");
            this.mnuHelpTopics.Click += new EventHandler(this.mnuHelpTopics_Click);
            // 
            // mnuHelpRemoteSupport
            // 
            if (hasRemoteSupport)
            {
                mnuHelpRemoteSupport.Index = 1; // as you're not allowed to just 'try' if Index is taken
                mnuHelpRemoteSupport.MergeOrder = 30;
                mnuHelpRemoteSupport.MergeType = MenuMerge.MergeItems;
                resources.ApplyResources(mnuHelpRemoteSupport, "mnuHelpRemoteSupport");
                mnuHelpRemoteSupport.Click += mnuHelpRemoteSupport_Click;
            }
            // 
            // mnuHelpWhatsNew
            // 
            this.mnuHelpWhatsNew.Index = 1 + hasRemoteSupportIndexHack;
            this.mnuHelpWhatsNew.MergeOrder = 50;
            this.mnuHelpWhatsNew.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuHelpWhatsNew, "mnuHelpWhatsNew");
            this.mnuHelpWhatsNew.Click += new EventHandler(this.mnuHelpWhatsNew_Click);
            // 
            // menuItem9
            // 
            this.menuItem9.Index = 2 + hasRemoteSupportIndexHack;
            this.menuItem9.MergeOrder = 75;
            this.menuItem9.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.menuItem9, "menuItem9");
            // 
            // mnuHelpShowSuppressed
            // 
            this.mnuHelpShowSuppressed.Index = 3 + hasRemoteSupportIndexHack;
            this.mnuHelpShowSuppressed.MergeOrder = 100;
            this.mnuHelpShowSuppressed.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuHelpShowSuppressed, "mnuHelpShowSuppressed");
            this.mnuHelpShowSuppressed.Click += new EventHandler(this.mnuHelpShowSuppressed_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 4 + hasRemoteSupportIndexHack;
            this.menuItem2.MergeOrder = 125;
            this.menuItem2.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.menuItem2, "menuItem2");
            // 
            // mnuHelpAbout
            // 
            this.mnuHelpAbout.Index = 5 + hasRemoteSupportIndexHack;
            this.mnuHelpAbout.MergeOrder = 150;
            this.mnuHelpAbout.MergeType = MenuMerge.MergeItems;
            resources.ApplyResources(this.mnuHelpAbout, "mnuHelpAbout");
            this.mnuHelpAbout.Click += new EventHandler(this.mnuHelpAbout_Click);
            // 
            // mnuEarToggle
            // 
            this.mnuEarToggle.Index = -1;
            this.mnuEarToggle.MergeOrder = 25;
            resources.ApplyResources(this.mnuEarToggle, "mnuEarToggle");
            // 
            // menuItem7
            // 
            this.menuItem7.Index = -1;
            this.menuItem7.MergeOrder = 50;
            resources.ApplyResources(this.menuItem7, "menuItem7");
            // 
            // menuItem25
            // 
            this.menuItem25.Index = -1;
            resources.ApplyResources(this.menuItem25, "menuItem25");
            // 
            // MenuForm
            // 
            resources.ApplyResources(this, "$this");
            this.Menu = this.MainMenuPart;
            this.Name = "MenuForm";
            this.ResumeLayout(false);

        }
        #region Menu event handling
        private void mnuFileNewSession_Click(object sender, EventArgs e)
        {
            OnCommand(MenuCommand.NewSession);
        }

        private void mnuFileOpen_Click(object sender, EventArgs e)
        {
            OnCommand(MenuCommand.Open);
        }

        private void mnuFileSave_Click(object sender, EventArgs e)
        {
            OnCommand(MenuCommand.Save);
        }

        private void mnuFileSaveAs_Click(object sender, EventArgs e)
        {
            OnCommand(MenuCommand.SaveAs);
        }

        private void mnuFilePrintToPdf_Click(object sender, EventArgs e)
        {
            OnCommand(MenuCommand.PrintToPdf);
        }

        private void mnuFilePageSetup_Click(object sender, EventArgs e)
        {
            OnCommand(MenuCommand.PageSetup);
        }

        private void mnuFilePrintPreview_Click(object sender, EventArgs e)
        {
            OnCommand(MenuCommand.PrintPreview);
        }

        private void mnuFilePrint_Click(object sender, EventArgs e)
        {
            OnCommand(MenuCommand.Print);
        }

        private void mnuFileExportConfig_Click(object sender, EventArgs e)
        {
            OnCommand(MenuCommand.ExportConfig);
        }

        private void mnuFileImportConfig_Click(object sender, EventArgs e)
        {
            OnCommand(MenuCommand.ImportConfig);
        }

        private void mnuEditUndo_Click(object sender, EventArgs e)
        {
            OnCommand(MenuCommand.Undo);
        }

        private void mnuEditRedo_Click(object sender, EventArgs e)
        {
            OnCommand(MenuCommand.Redo);
        }

        private void mnuEditCopy_Click(object sender, EventArgs e)
        {
            OnCommand(MenuCommand.Copy);
        }

        private void mnuEditClientNotes_Click(object sender, EventArgs e)
        {
            OnCommand(MenuCommand.ClientNotes);
        }

        private void mnuViewNavigator_Click(object sender, EventArgs e)
        {
            OnCommand(MenuCommand.Navigator);
        }

        private void mnuViewControlPanel_Click(object sender, EventArgs e)
        {
            OnCommand(MenuCommand.ControlPanel);
        }

        private void mnuViewTestSelector_Click(object sender, EventArgs e)
        {
            OnCommand(MenuCommand.TestSelector);
        }

        private void mnuViewPrevious_Click(object sender, EventArgs e)
        {
            OnCommand(MenuCommand.Previous);
        }

        private void mnuViewNext_Click(object sender, EventArgs e)
        {
            OnCommand(MenuCommand.Next);
        }

        private void mnuToolsStop_Click(object sender, EventArgs e)
        {
            OnCommand(MenuCommand.Stop);
        }

        private void mnuToolsWizard_Click(object sender, EventArgs e)
        {
            OnCommand(MenuCommand.Wizard);
        }

        private void mnuToolsOptions_Click(object sender, EventArgs e)
        {
            OnCommand(MenuCommand.Options);
        }

        private void mnuToolsReportsSelector_Click(object sender, EventArgs e)
        {
            OnCommand(MenuCommand.ReportsSelector);
        }

        private void mnuToolsSeverityOverlay_Click(object sender, EventArgs e)
        {
            OnCommand(MenuCommand.SeverityOverlay);
        }

        private void mnuReportsUseWysiwyg_Click(object sender, EventArgs e)
        {
            var menuItem = ((MenuItem)sender);
            // The handler's result sets the check mark; no subscriber, or a result that is not a
            // bool, gives false.
            menuItem.Checked = (OnCommand(MenuCommand.ToogleWysiwygReports) as bool?) ?? false;
        }
        /// <summary>
        /// Asks for the WYSIWYG state each time the reports menu opens, so the check mark follows
        /// changes made elsewhere. The item is found by its Tag, not by position.
        /// </summary>
        private void mnuReports_Popup(object sender, EventArgs e)
        {
            var menuItem = ((MenuItem)sender).MenuItems.Cast<MenuItem>().FirstOrDefault(x => x.Tag is string && (string)x.Tag == "WysiwygMenuItem");
            menuItem.Checked = (OnCommand(MenuCommand.GetWysiwygFeatureState) as bool?) ?? false;
        }

        private void mnuHelpTopics_Click(object sender, EventArgs e)
        {
            OnCommand(MenuCommand.HelpTopics);
        }

        private void mnuHelpWhatsNew_Click(object sender, EventArgs e)
        {
            OnCommand(MenuCommand.WhatsNewForm);
        }

        private void mnuHelpRemoteSupport_Click(object sender, EventArgs e)
        {
            // The path was checked to exist only at construction.
            if (_teamViewerFullPath != null) Process.Start(_teamViewerFullPath);
        }

        private void mnuHelpAbout_Click(object sender, EventArgs e)
        {
            OnCommand(MenuCommand.AboutForm);
        }

        private void mnuHelpShowSuppressed_Click(object sender, EventArgs e)
        {
            OnCommand(MenuCommand.ShowSuppressed);
        }

        private void mnuMeasurementEarToggle_Click(object sender, EventArgs e)
        {
            OnCommand(MenuCommand.EarToggle);
        }

        #endregion

        /// <summary>
        /// Raised only by template entries, carrying the template from the clicked item's Tag, or
        /// null when the Tag is not an ITemplate.
        /// </summary>
        public event ReportCommandEventHandler ReportCommand;
        internal MenuItem mnuMeasurementEar;
        internal MenuItem mnuReports;
        private MenuItem mnuViewTestSelector;
        private MenuItem menuItem8;
        private MenuItem mnuReportsSelector;
        private MenuItem mnuToolsSeverityOverlay;
        private MenuItem menuItem4;
        private MenuItem mnuFileExportConfig;
        private MenuItem mnuFileImportConfig;

        private void mnuReports_Click(object sender, EventArgs e)
        {
            // Without subscribers the click is ignored.
            if (ReportCommand == null) return;
            var mi = sender as MenuItem;
            if (mi == null) return;
            var t = mi.Tag as ITemplate;
            var args = new ReportCommandEventArgs(t);
            ReportCommand(this, args);
        }

        /// <summary>
        /// Subscribers receive the command and can set Result on the shared args.
        /// </summary>
        public event CommandEventHandler Command;
        /// <summary>
        /// Runs the handlers synchronously and returns whatever they left in args.Result, or null
        /// when nothing is subscribed. The WYSIWYG handlers read this return value.
        /// </summary>
        protected object OnCommand(MenuCommand command)
        {
            if (Command != null)
            {
                var args = new CommandEventArgs(command);
                Command(this, args);
                return args.Result;
            }
            return null;
        }
    }
}
