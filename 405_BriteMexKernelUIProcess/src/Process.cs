/*
 * Hosts the kernel's main window and links it to a ServiceInterface that holds all kernel state.
 * The constructor builds the service and queues plugin loading on a pool thread, using two static
 * reset events to fix the order. It then shows the splash and creates the KernelForm, whose
 * LateInitialize event starts Initialize. Initialize pumps messages until plugins are loaded, then
 * handles shared settings, the navigator, backups and the startup test modality. Menu and service
 * events become command objects that run on the form's thread; templates become printable reports.
 * Dispose saves settings and tears everything down.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using System.Diagnostics;
using System.Threading;
using System.Security;
using System.Globalization;

using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;

using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;
using BriteMex.Kernel.UI.Forms;
using BriteMex.Kernel.Logic.PluginManager;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Utility;
using BriteMex.Kernel.UI.Reporting;
using BriteMex.Kernel.UI.WpfControls;
using BriteMex.License;
using BriteMex.Kernel.Logic.ActionHandler;
using BriteMex.Kernel.Data.Noah3;

using BriteMex.Kernel.Data.Noah;
using static BriteMex.Kernel.Data.Noah.Ark;


namespace BriteMex.Kernel.UI.Process
{
    using Plugin = BriteMex.Kernel.Data.Types.Plugin;

    /// <summary>
    /// Derives from MarshalByRefObject, so callers in another application domain reach it through a
    /// proxy. The constructor stores each new object in the static Instance, so the most recently
    /// constructed object is the one static members and handlers reach.
    /// </summary>
    internal class Process : MarshalByRefObject, IKernelMain, IDisposable
    {
        /// <summary>
        /// Main window. It stays null when constructed with runningUnitTest and is set to null in
        /// Dispose. Most handlers below dereference it without a null check.
        /// </summary>
        private KernelForm _frmKernel;

        /// <summary>
        /// Data types the kernel was launched for. The constructor argument is replaced by the
        /// running-mode result when that is non-empty, Initialize may fill it from an opened file's
        /// actions, and InitStartupTM uses it to choose the first test modality.
        /// </summary>
        List<DataType> launchingDataTypes;
        /// <summary>
        /// Static so that static handlers such as Options_LogLevelChanged and
        /// GetBestAssociatedTMByType can reach it. Dispose sets it to null, after which
        /// ExecuteCommand is already blocked by _disposing.
        /// </summary>
        private static ServiceInterface _service;
        private static Process _inst;
        /// <summary>
        /// Set in the finally block of AsyncInitPlugins, so Initialize's wait loop is released even
        /// when plugin loading fails.
        /// </summary>
        private static readonly ManualResetEvent pluginLoadComplete = new ManualResetEvent(false);
        /// <summary>
        /// Set by the constructor only after the running mode and launching data types are settled;
        /// AsyncInitPlugins blocks on it before touching the service.
        /// </summary>
        private static readonly ManualResetEvent serviceLoadComplete = new ManualResetEvent(false);

        /// <summary>
        /// Cleared at the start of Dispose.
        /// </summary>
        internal string UserSaveFileName = null;
        internal bool SharedBackUpFolderUsed = false;
        private Printing _printing;
        private IReportingCore _reporting;
        /// <summary>
        /// Shared between template processing and report creation, so elements built while
        /// processing the XML are reused when the report is created. Dispose disposes every value
        /// that implements IDisposable.
        /// </summary>
        private IDictionary<string, object> _printElementCache = new Dictionary<string, object>();
        /// <summary>
        /// Holds the PreliminaryPrint flag. ActionResolver hands this object to templates as the
        /// third kernel data container, so a report can tell whether it is printing unsaved data.
        /// </summary>
        private readonly PrintRuntimeOptions _printRuntimeOptions = new PrintRuntimeOptions();

        /// <summary>
        /// Null under a debugger, in unit tests, and after the splash has closed itself through
        /// frmSplash_FormClosed.
        /// </summary>
        private PerPixelAlphaSplashForm frmSplash;
        /// <summary>
        /// Makes the automatic opening of the control panel in InitControlPanel happen at most once
        /// per run.
        /// </summary>
        internal bool InitialCpOpened;
        /// <summary>
        /// True while an OptionsCommand is running; ExecuteCommand uses it to drop
        /// RefreshOptionsDialogCommand requests during that time.
        /// </summary>
        private bool runningOptionsCommand;
        /// <summary>
        /// Plugin whose test modality tabs are currently on the form. ChangeActiveTestModality
        /// rebuilds the tabs only when the parent plugin changes or a refresh is requested.
        /// </summary>
        private Plugin _currentPlugin;
        /// <summary>
        /// Class name of the last activated test modality, compared in ChangeActiveTestModality to
        /// decide whether usage tracking must stop and restart.
        /// </summary>
        private string _currentTmClasstypeName;
        /// <summary>
        /// Re-entrancy guard for ChangeActiveTestModality; a request that arrives while one is in
        /// progress is ignored.
        /// </summary>
        private bool _insideTmChange;
        /// <summary>
        /// Device whose BatteryLevelChanged event is currently subscribed.
        /// frmKernel_ControlPanelVisibilityChanged unsubscribes the old device before replacing it.
        /// </summary>
        internal Device Device;
        /// <summary>
        /// Last device name shown, so ShowDeviceName is called only when the name changes.
        /// </summary>
        private string _deviceName;
        /// <summary>
        /// Ensures Activate and Deactivate are each raised once per transition rather than on every
        /// call.
        /// </summary>
        private bool _activated;
        /// <summary>
        /// Set once by Dispose. ExecuteCommand and LateInitialize return early after that, so no
        /// command runs against a torn-down service or form.
        /// </summary>
        private bool _disposing;
        /// <summary>
        /// Once true, CanExit returns true without asking again. It is set either by a successful
        /// CanExit or by a close-without-verification notification.
        /// </summary>
        private bool exitIsAlreadyGranted;
        /// <summary>
        /// Records the task pane content after each change.
        /// </summary>
        private TaskPaneContent _oldContent;
        /// <summary>
        /// File given to Open before startup. Initialize opens it, and InitControlPanel and the
        /// client-details prompt skip their automatic actions when it is set.
        /// </summary>
        private string _fileName;

        public event EventHandler<EventArgs<string, bool>> ImportSettings;

        /// <summary>
        /// Raises ImportSettings with the file name and the optional-values flag; nothing happens
        /// when no handler is attached.
        /// </summary>
        public void OnImportSettings(string fileName, bool importOptionalValues)
        {
            if (ImportSettings != null)
            {
                var evtArgs = new EventArgs<string, bool>(fileName, importOptionalValues);
                ImportSettings(this, evtArgs);
            }
        }

        /// <summary>
        /// Returns the static service, so it is null after Dispose.
        /// </summary>
        internal ServiceInterface Service
        {
            get
            {
                return _service;
            }
        }

        internal static Process Instance
        {
            get
            {
                return _inst;
            }
        }

        /// <summary>
        /// Created on first use and kept for the life of the object.
        /// </summary>
        internal Printing printing
        {
            get { return _printing ?? (_printing = new Printing()); }
        }

        /// <summary>
        /// On first use, builds a ReportingCore whose only folder is the custom report folder from
        /// the all-users configuration; later calls return the same instance. Service must be
        /// non-null on that first call.
        /// </summary>
        internal IReportingCore Reporting
        {
            get
            {
                return _reporting = _reporting ?? new ReportingCore(new List<string> { Service.AllUsersKernelConfiguration.CustomReportFolderPath }, true);
            }
        }

        /// <summary>
        /// Rebuilds the cache if the field is null; it is initialised at declaration, so normally
        /// the existing dictionary is returned.
        /// </summary>
        internal IDictionary<string, object> PrintElementCache { get { return _printElementCache ?? (_printElementCache = new Dictionary<string, object>()); } }

        /// <summary>
        /// Decides whether a report must be marked preliminary. It cancels when the service is
        /// executing or the user refuses to end editing. Otherwise the result is whether unsaved
        /// data exists. Example: no execution, editing ends, unsaved data present gives canceled
        /// false and a return of true, so the report prints as preliminary.
        /// </summary>
        private bool UsePreliminaryReport(ref bool canceled)
        {
            canceled = false;

            // The || short-circuits, so CanEndEditing, which may prompt the user, is only called
            // when nothing is executing.
            if (_service.Executing || !_service.CanEndEditing(false, true, ""))
            {
                canceled = true;
                return false;
            }

            return Service.HasUnsavedData;
        }

        /// <summary>
        /// Creates a report either using an external reporting provider or the full template processing.
        /// Uses the supplied control as owner of the preview dialog.
        /// </summary>
        /// <returns>An IReport or null if the report could not be created.</returns>
        internal IReport CreateReport(ITemplate template, Control ownerwindow = null)
        {
            // Falls back to the kernel form as the owner of the preview dialog.
            ownerwindow = ownerwindow ?? _frmKernel;
            // A template with its own ReportingProvider skips the kernel's XML processing; all
            // other templates go through CreateReportFull.
            return template.ReportingProvider != null ? CreateReportExternal(template) : CreateReportFull(template, ownerwindow);
        }

        /// <summary>
        /// Creates a report using a specific provider
        /// </summary>
        /// <returns>IReport or null on invalid provider or invalid file</returns>
        private IReport CreateReportExternal(ITemplate template)
        {
            // Needed to refresh cached view options, does not seem to find language
            // information..
            var viewOptions = _service.UserSettings ?? _service.LegacyViewOptions;
            // Prefers UserSettings and falls back to LegacyViewOptions; when both are null no
            // refresh happens.
            if (viewOptions != null) viewOptions.RefreshCache();

            // The template is wrapped as it is; report work for it is left to
            // ReportExternalHelper.
            return new ReportExternalHelper(template);
        }

        /// <summary>
        /// Creates a report from the template data.
        /// Uses the supplied control as owner of the preview dialog.
        /// </summary>
        /// <returns>An IReport or null if the report could not be created.</returns>
        internal IReport CreateReportFull(ITemplate template, Control ownerwindow)
        {
            //Clear the current report document to make sure we don't get old expired data
            template.ClearDocument();
            // Records a feature named "Report." plus the template's file name without its
            // directory, for example "Report.Summary.xml" for a file at any path named
            // Summary.xml.
            var name = Path.GetFileName(template.TemplateFile);
            TrackingAnalyst.Instance.TrackFeature("Report." + name);

            // One timer measures four phases in turn. Each Start/Stop pair surrounds one step and
            // its duration is logged right after.
            var timer = new HiPerfTimer();
            timer.Start();
            // May be null; it is replaced by LegacyViewOptions before use, so later steps see
            // either source.
            var viewOptions = _service.UserSettings;
            timer.Stop();
            OdsTrace.Instance.WriteInfo(string.Format("Print - Provide ViewOptions took {0} mS", timer.DurationMs));

            timer.Start();
            var configuration = _service.Configuration;
            timer.Stop();
            OdsTrace.Instance.WriteInfo(string.Format("Print - Provide Configuration took {0} mS", timer.DurationMs));

            // Needed to refresh cached view options, does not seem to find language
            // information..
            if (viewOptions == null) viewOptions = _service.LegacyViewOptions;
            if (viewOptions != null) viewOptions.RefreshCache();

            timer.Start();
            // Filled lazily by ActionResolver during ProcessXMLFile and then passed to
            // CreateReport, so each plugin type's print data is collected at most once per report.
            var actionCache = new Dictionary<string, IAction[]>(); // collected data
            // Builds the report contents from the template XML. It shares the element cache and
            // action cache with the CreateReport call below, so the two calls must keep this
            // order.
            template.ProcessXMLFile(_printElementCache, actionCache, viewOptions, configuration, ActionResolver);
            timer.Stop();
            OdsTrace.Instance.WriteInfo(string.Format("Print - Provide Print data took {0} mS", timer.DurationMs));

            timer.Start();
            // The previous cursor is kept so it can be restored once report creation returns.
            var currentCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;// show the cursor while processing
            var report = template.CreateReport(_printElementCache, actionCache, viewOptions, configuration, ownerwindow, ActionResolver);
            Cursor.Current = currentCursor;
            timer.Stop();
            OdsTrace.Instance.WriteInfo(string.Format("Print - Create report took {0} mS", timer.DurationMs));

            return report;
        }

        /// <summary>
        /// Prints the specified report template. Nothing is printed if the template is null.
        /// </summary>
        /// <param name="template">The report.</param>
        /// <returns>True on print, false if user canceled</returns>
        internal bool PrintReportTemplate(ITemplate template)
        {
            // The flag is cleared first, so an early return for a null template or a cancel leaves
            // no stale preliminary state for the next report.
            _printRuntimeOptions.PreliminaryPrint = false; // Print reset
            if (template == null) return false;

            var cancelPrint = false;
            // May prompt the user to end editing. A cancel skips printing entirely and the method
            // returns false.
            var prelimReport = UsePreliminaryReport(ref cancelPrint);
            if (!cancelPrint)
            {
                // Set before the report is built, so the template sees it through ActionResolver's
                // runtime-options container.
                _printRuntimeOptions.PreliminaryPrint = prelimReport;
                if (template.ReportingProvider != null)
                {
                    // An external provider prints its own file. On failure the provider's last
                    // error is shown in a message box and the method reports false.
                    if (!template.ReportingProvider.Print(template.TemplateFile))
                    {
                        MessageBox.Show(string.Format(ResourceStrings.PrintingNotSuccessfull, template.ReportingProvider.GetLastError));
                        return false;
                    }
                }
                else
                {
                    // Uses the kernel form as the owner window. A null report is treated as not
                    // printed.
                    var report = CreateReport(template);
                    if (report == null) return false;

                    report.Print();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows report templates preview (optional) allowing selection of a specified ITemplate.
        /// Subsequent calls to Print will use this report.
        /// </summary>
        /// <param name="showDialog">Parameter for opening a selection dialog</param>
        /// <returns>True = user selected report</returns>
        internal bool SelectReport(bool showDialog, ref IReport currentReport)
        {
            // Reset like in PrintReportTemplate, so a dialog cancel leaves PreliminaryPrint false.
            _printRuntimeOptions.PreliminaryPrint = false; // Print reset
            var result = false;
            SelectReportTemplateForm frm = null;
            //since the frmReports is created in TestSelectorControl.cs (for backward compability) we need to call FromHandle()

            Control receiver = null;
            // The form and the owner window exist only in dialog mode; every later use of frm is
            // guarded by showDialog.
            if (showDialog)
            {
                // Moved InitReports to SelectReport since static templates might change
                var selectedReportTemplates = Reporting.SelectedTemplates;
                // The dialog lists the user's selected templates. When none are selected, the
                // default template is added to that same list so the dialog still has an entry.
                if (selectedReportTemplates.Count > 0)
                    frm = new SelectReportTemplateForm(selectedReportTemplates);
                else
                {
                    if (Reporting.DefaultTemplate != null)
                        selectedReportTemplates.Add(Reporting.DefaultTemplate as ICustomTemplate);
                    frm = new SelectReportTemplateForm(selectedReportTemplates);

                }
                //load in the stored report print settings
                frm.ShowConfidential = Instance.Service.Options.ShowConfidential;
                frm.UseWysiwygSettings = Instance.Service.Options.UseWysiwygSettings;
                frm.PrintBackgroundColorsAndImages = Instance.Service.Options.PrintBackgroundColorsAndImages;
                // Looks up the process's main window as a WinForms control. FromHandle returns
                // null when that handle does not belong to a control of this process, and
                // ShowDialog then picks its own owner.
                receiver = Control.FromHandle(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
            }

            //if user selected OK, generate the report
            if (showDialog && frm.ShowDialog(receiver) == DialogResult.OK || !showDialog)
            {
                result = true;
                ITemplate selectedPrintTemplate = null;
                // The default template is the starting choice in both modes.
                if (Reporting.DefaultTemplate != null)
                {
                    selectedPrintTemplate = Reporting.DefaultTemplate.Template;
                }
                // The dialog's choice and settings are applied only when a default template
                // exists; otherwise selectedPrintTemplate stays null and the missing-template
                // warning below is shown.
                if (showDialog && selectedPrintTemplate != null)
                {
                    selectedPrintTemplate = frm.CurrentTemplate;
                    //save report print settings and update the UI
                    Instance.Service.Options.ShowConfidential = frm.ShowConfidential;
                    Instance.Service.Options.UseWysiwygSettings = frm.UseWysiwygSettings;
                    Instance.Service.Options.PrintBackgroundColorsAndImages = frm.PrintBackgroundColorsAndImages;
                    Instance.Service.SaveKernelOptions();
                }
                if (selectedPrintTemplate != null)
                {
                    // The caller's previous report is disposed and cleared before a new one is
                    // built, so after a cancel the ref parameter is null rather than a disposed
                    // object.
                    if (currentReport != null)
                    {
                        currentReport.Dispose();
                        currentReport = null;
                    }
                    var cancelPrint = false;
                    // A cancel here turns the result false even though a template was chosen.
                    var prelimReport = UsePreliminaryReport(ref cancelPrint);
                    _printRuntimeOptions.PreliminaryPrint = prelimReport;
                    if( cancelPrint )
                    {
                        result = false;
                    }
                    else
                    {
                        currentReport = CreateReport(selectedPrintTemplate);
                    }
                }
                else
                {
                    result = false;
                    ExceptionHandler.ShowWarningDialog(ResourceStrings.MissingTemplate, MessageBoxButtons.OK);
                }
            }

            // frm was only created in dialog mode, so it is only disposed then.
            if (showDialog)
                frm.Dispose();

            return result;
        }

        /// <summary>
        /// Combines and reads template from different entry points
        /// </summary>
        /// <param name="templates">Enumerator for available templates</param>
        /// <returns>Pointer to template object</returns>
        private ITemplate getDefaultTemplate(IEnumerator<ITemplate> templates)
        {
            // Returns the template whose file matches the first selected print template's path,
            // comparing both in lower case. Example: a selected path ending "\Reports\A.XML"
            // matches a template file ending "\reports\a.xml". The enumerator is read from its
            // current position and not reset, and the result is null when nothing is selected or
            // nothing matches.
            ITemplate defaultTemplate = null;
            if (BriteMex.Kernel.Logic.Service.ServiceInterface.Instance.Options.SelectedPrintTemplates.Count > 0)
            {
                var selectedPrintTemplate = BriteMex.Kernel.Logic.Service.ServiceInterface.Instance.Options.SelectedPrintTemplates[0];
                while (templates.MoveNext())
                {
                    if( selectedPrintTemplate.Path.ToLower() == templates.Current.TemplateFile.ToLower())
                    {
                        defaultTemplate = templates.Current;
                        break;
                    }
                }
            }
            return defaultTemplate;
        }

        private ITemplate GetTemplateFromName(IEnumerator<ITemplate> templates, string templateName)
        {
            // The enumerator is reset and copied into a list first, then titles are compared
            // against templateName with its default marker removed; the first equal title wins and
            // null means no match.
            var templateCollection = new TemplateCollection();

            templates.Reset();
            while (templates.MoveNext())
                templateCollection.Add(templates.Current);

            foreach (ITemplate t in templateCollection)
            {
                if (t.Title == templateName.RemoveDefaultMarker())
                {
                    return t;
                }
            }
            return null;
        }

        /// <summary>
        /// Private List&lt;ITemplate&gt; with no members of its own, used only as the copy target
        /// in GetTemplateFromName.
        /// </summary>
        private class TemplateCollection : List<ITemplate>
        {
        }

        /// <summary>
        /// Supplies print data for one plugin type name. Results are cached per name, so a repeated
        /// request within one report returns the same array.
        /// </summary>
        public IAction[] ActionResolver(string pluginTypeName, IDictionary<string, IAction[]> actionCache)
        {
            IAction[] result;
            if (actionCache.TryGetValue(pluginTypeName, out result))
                return result;

            // GetType().ToString() gives this class's full type name. A template asking for it
            // receives three kernel containers: the actors as Report data, the options as
            // ReportConfig, and the print runtime options as Unspecified.
            if (GetType().ToString() == pluginTypeName)
            {
                result = new IAction[] {
                    new PrintDataContainer(Service.Actors, DataType.Report, null),
                    new PrintDataContainer(Service.Options, DataType.ReportConfig, null),
                    new PrintDataContainer(_printRuntimeOptions, DataType.Unspecified, null)
                };
            }
            else
            {
                // Any other name is passed to the service, which collects the print data for that
                // single plugin type.
                result = _service.CollectPrintDataInArray(new List<string> { pluginTypeName });
            }
            // Empty results are not cached, so a later request for the same type asks the service
            // again.
            if (result.Length != 0)
            {
                actionCache.Add(pluginTypeName, result);
            }
            return result;
        }

        public string strDirBackup = string.Empty;
        /// <summary>
        /// Suffix chosen by VerifyStartupFile, ".delete" or ".moved", and consumed by
        /// RenameDefaultFileToDeleteOrToMoved; any other value means no file action.
        /// </summary>
        public string strFileAction = string.Empty;

        #region Constructor
        public Process(Launcher launcher, int moduleId, bool trayEnable, TrayModeType trayModeType, List<DataType> argLaunchingDataTypes, IRunningMode runningMode = null, bool runningUnitTest = false)
        {
            // Sets an early UI culture from the operating system language matched against the
            // supported languages, so messages shown before the settings load are localised.
            // SetCulture replaces it further down.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(GetCurrentLocalLanguageId());
            launchingDataTypes = argLaunchingDataTypes;
            // Stored before anything else, so static handlers and Instance work during the rest of
            // construction.
            _inst = this;
            InPlaceMenuCreated = false;

            OdsTrace.Instance.WriteVerbose("Process.ctor() queueing splash/plugin-load threads");

            using (OdsTrace.Instance.GetIndent())
            {
                // Both events are reset, so a second construction in the same process waits for
                // its own service and plugin load instead of seeing old signals.
                OdsTrace.Instance.WriteVerboseWithCallingMethod("Process.ctor() 1"); serviceLoadComplete.Reset();
                OdsTrace.Instance.WriteVerboseWithCallingMethod("Process.ctor() 2"); pluginLoadComplete.Reset();
                OdsTrace.Instance.WriteVerboseWithCallingMethod("Process.ctor() 3");
                OdsTrace.Instance.WriteVerboseWithCallingMethod("Process.ctor() 4");
                OdsTrace.Instance.WriteVerboseWithCallingMethod("Process.ctor() 5");
                // A hidden helper form handed to ServiceInterface. Show followed by Hide creates
                // its window handle on this thread while it stays minimised, invisible and out of
                // the taskbar.
                Form synchronizingWindow = new Form() { Name = "syncForm" };
                OdsTrace.Instance.WriteVerboseWithCallingMethod("Process.ctor() 6");
                synchronizingWindow.WindowState = FormWindowState.Minimized;
                OdsTrace.Instance.WriteVerboseWithCallingMethod("Process.ctor() 7");
                synchronizingWindow.ShowInTaskbar = false;
                synchronizingWindow.Show();
                synchronizingWindow.Hide();
                OdsTrace.Instance.WriteVerboseWithCallingMethod("Process.ctor() 8");
                _service = new ServiceInterface(synchronizingWindow, runningUnitTest);
                // Holds the launching data types returned by DetermineRunningMode; it stays null
                // when a running mode is injected.
                List<DataType> jyustuff = null;
                if (runningMode == null)
                {
                    jyustuff = _service.DetermineRunningMode(launcher, moduleId, trayEnable, trayModeType, TrayControlSingleton.Instance);
                }
                else
                {
                    // An injected running mode skips detection, so the launching data types from
                    // the argument are kept.
                    _service.RunningMode = runningMode;
                }

                // The service's culture wins; SetCulture falls back to Options.Language when the
                // service returns null.
                SetCulture(_service.GetCulture());
                // Plugin loading starts now but blocks on serviceLoadComplete, which is set only
                // after launchingDataTypes has its final value below.
                ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncInitPlugins), null);
                OdsTrace.Instance.WriteVerboseWithCallingMethod("Process.ctor() 9");
                OdsTrace.Instance.WriteVerboseWithCallingMethod("Process.ctor() 10");
                // The detected data types replace the constructor argument only when there is at
                // least one.
                if (!IsNullOrEmpty(jyustuff))
                {
                    launchingDataTypes = jyustuff;
                }
                OdsTrace.Instance.WriteVerboseWithCallingMethod("Process.ctor() 11");
                serviceLoadComplete.Set();
                OdsTrace.Instance.WriteVerboseWithCallingMethod("Process.ctor() 12");
                // Keeps the form's user-test caption in step with the options. The handler
                // dereferences the form, which is null in unit tests.
                _service.Options.OptionsNameChanged += Options_OptionsNameChanged;
                OdsTrace.Instance.WriteVerboseWithCallingMethod("Process.ctor() 13");

                // No splash in unit tests; ShowSplash itself also skips it under a debugger.
                if (!runningUnitTest)
                {
                    ShowSplash();
                }

                OdsTrace.Instance.WriteVerbose("register noah");

                OdsTrace.Instance.WriteVerbose("create kernelform");
                ClientProvider.AlternativeClient = _service.Options.AlternativeClientName;
                // Tracking is enabled or disabled from the stored option before any startup
                // feature is recorded below.
                TrackingAnalyst.Instance.Enable = _service.Options.AllowDataCollection;

                // Records one startup feature per run mode. Under NOAH 3 or 4, version parts 4, 1
                // and 2 give "Startup.NOAH4.1.2", or "Startup.IMC.NOAH4.1.2" when running as IMC
                // server.
                if (_service.RunningMode.Standalone)
                {
                    if( _service.RunningMode.TrayModeType == TrayModeType.AuditBase )
                    {
                        TrackingAnalyst.Instance.TrackFeature("Startup.AuditBaseTray");
                    }
                    else
                    {
                        TrackingAnalyst.Instance.TrackFeature("Startup.Standalone");
                    }
                }
                else if (_service.RunningMode.NoahMainVersion == NoahMainVersion.Noah4 || _service.RunningMode.NoahMainVersion == NoahMainVersion.Noah3)
                {
                    var noahVersion = Handler.NOAHVersion;
                    var noahVersionString = noahVersion.FirstMsClientNumber + "." + noahVersion.SecondMsClientNumber + "." + noahVersion.FirstLsClientNumber;

                    var trackingString = "Startup." + (_service.RunningMode.ImcServer ? "IMC." : "") + "NOAH" + noahVersionString;
                    TrackingAnalyst.Instance.TrackFeature(trackingString);
                }
                else
                {
                    //For example Startup.Noah2 or Startup.Noah1
                    var trackingString = "Startup." + _service.RunningMode.NoahMainVersion.ToString();
                    TrackingAnalyst.Instance.TrackFeature(trackingString);
                }
                // Tracks the UI culture's English name, for example "Language.German (Germany)"
                // for de-DE.
                var language = System.Threading.Thread.CurrentThread.CurrentUICulture.EnglishName;
                TrackingAnalyst.Instance.TrackFeature("Language." + language);

                UserFolderHealth.Verify();

                if (!runningUnitTest)
                {
                    // The form exists only outside unit tests; its LateInitialize event is what
                    // starts Initialize.
                    _frmKernel = new KernelForm(_service.RunningMode, _service.AllUsersKernelConfiguration);
                    _frmKernel.LateInitialize += frmKernel_LateInitialize;
                    _frmKernel.EarMenuOpened += new EventHandler(frmKernel_EarMenuOpened);
                    _frmKernel.EarChangeRequest += frmKernel_EarChangeRequest;
                }
                // Subscribed to the NOAH notification event outside unit-test mode as well, so
                // close requests are answered even without a form.
                _service.NoahNotification += service_NoahNotification;
                _service.Options.LogLevelChanged += Options_LogLevelChanged;

                RemotingWrapper.Init();

                TrayControlSingleton.Instance.ChangeTestModality += Instance_ChangeTestModality;
            }
            OdsTrace.Instance.WriteVerbose("Process.ctor() complete");
        }

        /// <summary>
        /// Works for any IList and is true for null or a list with Count zero.
        /// </summary>
        private bool IsNullOrEmpty<T>(T list) where T : IList
        {
            return (list == null || list.Count == 0);
        }

        private void Instance_ChangeTestModality(object sender, EventArgs<string> e)
        {
            // A modality change from the tray goes through the same path as a request from the
            // form.
            ChangeActiveTestModality(new TestModalityTypeRequestedEventArgs(e.Value));
        }

        /// <summary>
        /// Gets current windows language and match these with available language files.
        /// </summary>
        /// <returns>LocalId of current locale</returns>
        private int GetCurrentLocalLanguageId()
        {
            // Looks for an exact culture-name match first and returns its LCID at once. Otherwise
            // any supported culture whose name starts with the first two letters of the system
            // name is taken, and the last such match wins. Example: system "en-GB" with supported
            // "de" and "en" gives the LCID of "en". When nothing matches, 9 is returned.
            int language = 9; // default if langugae does not exsits
            string systemLanguageCulture = CultureInfo.CurrentUICulture.Name;
            var supportedCultures = new List<CultureInfo>(RuntimeInfo.GetSupportedLanguages(Assembly.GetExecutingAssembly()));
            foreach (var supportedCulture in supportedCultures)
            {
                if (systemLanguageCulture == supportedCulture.Name)
                {
                    return supportedCulture.LCID;
                }
            }
            // synkronize en-US/En-GB to avalile en
            foreach (var supportedCulture in supportedCultures)
            {
                // For an empty system culture name the prefix is empty, every supported name
                // starts with it, and the last supported culture is chosen.
                if (supportedCulture.Name.StartsWith(systemLanguageCulture.Substring(0, Math.Min(2, systemLanguageCulture.Length))))
                {
                    language = supportedCulture.LCID;
                }
            }
            return language;
        }

        private static void Options_LogLevelChanged(object sender, EventArgs e)
        {
            // Copies the new log level from the options to the trace writer at once.
            OdsTrace.Instance.JalvetroLevel = _service.Options.LogLevel;
        }

        private void Options_OptionsNameChanged(object sender, EventArgs e)
        {
            // The sender must be the Options object. Only the file name without extension is
            // shown, so "MyTest.xml" appears as "MyTest".
            var options = (Options)sender;
            _frmKernel.CurrentUserTest = Path.GetFileNameWithoutExtension(options.UsertestName);
        }

        private void service_UIRequest(object sender, CommandEventArgs e)
        {
            // UI requests from the service use the same menu-command dispatch as the form.
            frmKernel_Command(sender, e);
        }

        public event EventHandler DoClose;

        /// <summary>
        /// Answers NOAH host notifications. For the close variants, e.Cancel tells the host whether
        /// the kernel refused.
        /// </summary>
        private void service_NoahNotification(object sender, NoahNotificationEventArgs e)
        {
            var n = e.Notification;

            switch (n)
            {
                case NoahNotification.WMCloseAppl:
                    bool noPrompt;

                    // The option skips the confirmation. Otherwise the user must answer Yes, and
                    // even then CanExit may still refuse, for example while a measurement is
                    // executing.
                    if (Service.Options.CloseWithoutPromptingWhenAnotherNoahModuleIsLaunched)
                    {
                        noPrompt = true;
                    }
                    else
                    {
                        noPrompt = ExceptionHandler.ShowWarningDialog(ResourceStrings.AcceptToClose, null, MessageBoxButtons.YesNo) == DialogResult.Yes;
                    }
                    if (noPrompt) noPrompt = CanExit(e.CanCancel);
                    e.Cancel = !noPrompt;

                    break;

                case NoahNotification.CloseToCS:
                    // Only ending the current edit is checked here; exit permission is not
                    // requested.
                    e.Cancel = !_service.CanEndEditing(false, e.CanCancel, "");
                    break;

                case NoahNotification.CloseApplSO:
                    e.Cancel = !CanExit(e.CanCancel);
                    break;

                case NoahNotification.CloseAppl:
                    // DoClose is raised after the check whether or not the exit was refused.
                    e.Cancel = !CanExit(e.CanCancel);

                    if (DoClose != null)
                    {
                        DoClose(this, EventArgs.Empty);
                    }

                    break;

                case NoahNotification.CloseApplWithoutVerification:
                    // Grants exit without asking, so later CanExit calls return true at once.
                    exitIsAlreadyGranted = true;

                    if (DoClose != null)
                    {
                        DoClose(this, EventArgs.Empty);
                    }
                    break;
                case NoahNotification.NoahNewSession:
                    // ClientHasChanged is set because the host started a new session; the command
                    // receives null as its argument.
                    ExecuteCommand(new NewSessionCommand { ClientHasChanged = true }, null);
                    break;
                case NoahNotification.NoahClientChanged:
                    // Remember to set ACTORS to let export/import know ACTORS has changed.
                    _service.Actors = _service.Actors;
                    ExecuteCommand(new ActorsUpdatedCommand());
                    break;
            }
        }

        #endregion

        #region Initialization
        private void ShowSplash()
        {
            // The splash is skipped while a debugger is attached, so frmSplash stays null and
            // later splash steps do nothing.
            if (!Debugger.IsAttached)
            {
                frmSplash = new PerPixelAlphaSplashForm();
                frmSplash.TopLevel = true;
                // The CD image version is shown only when the service provides one.
                if (_service.VersionInfo.CDImage != null)
                {
                    frmSplash.SetCDImageVersion(_service.VersionInfo.CDImage.ToString());
                }
                frmSplash.Show();
                // MinimumSplashTime is set to 1000 after Show, and FormClosed clears the field
                // when the splash closes itself.
                frmSplash.MinimumSplashTime = 1000;
                frmSplash.FormClosed += new FormClosedEventHandler(frmSplash_FormClosed);
            }
        }

        private void frmSplash_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Clearing the field lets later code treat the splash as gone and choose the kernel
            // form as dialog parent instead.
            frmSplash = null;
        }

        private void CloseSplash()
        {
            // Clears the hold that CheckAvailableMemory may have placed while its warning was
            // shown, so the timed close below can complete.
            if (frmSplash != null)
                frmSplash.PreventFormClose = false;

            // Can't use frmSplash.Close()
            // due to this it will never close on slow systems.
            // can't use Thread.Sleep either since this is the form's mainthread
            // is BlockingWaitQueue() slowing down this the handle is created too late.
            // solution: Wait for the splash to close itself
            // using timeout function.
            if (frmSplash != null)
                frmSplash.CloseOnTimeOut();
        }
        #endregion

        #region Properties
        internal string ActiveTestModalityTypeName
        {
            get
            {
                // Null when no modality is active, even if a type name is stored.
                if (_service.ActiveTestModality == null)
                    return null;

                return _service.ActiveTestModalityType;
            }
            set
            {
                // Goes through the request handler, so assigning null only refreshes the current
                // modality and any other value may be replaced by the best visible match.
                frmKernel_TestModalityTypeRequested(this, new TestModalityTypeRequestedEventArgs(value));
            }
        }
        #endregion

        #region Private helper methods

        private static void SetCulture(string cultureName)
        {
            if (cultureName == null)
            {
                // Options.Language is used when the service reports no culture.
                cultureName = _service.Options.Language;
            }
            var ci = new CultureInfo(cultureName);
            Thread.CurrentThread.CurrentUICulture = ci;
            // Setting the default as well means threads that have not set their own UI culture,
            // such as the pool thread queued just after this call, use the same culture.
            CultureInfo.DefaultThreadCurrentUICulture = ci;

            OdsTrace.Instance.WriteInfo("Culture is " + cultureName);
        }

        private void InitTrialCounter()
        {
            // Writes the trial state to the console; when the trial count is exactly 30, the
            // license functions' validity is combined into a local flag.
            Console.WriteLine("Trial: " + TrialCounter.IsTrialPeriod);
            if (TrialCounter.Count == 30)
            {
                bool valid = true;
                if (FunctionLicense.Functions == null) return;
                foreach (Function f in FunctionLicense.Functions)
                {
                    valid &= f.IsValid;
                }
            }

        }

        private static bool EnoughAvailableMemory()
        {
            // With 160 MB available the check fails (160 < 165); with 165 MB it passes.
            const int minimumAvailableMemory = 165; // 150MB for framework and 15MA for own application.
            if (SystemInfo.AvailableMemoryMB < minimumAvailableMemory)
            {
                return false;
            }
            else
                return true;
        }

        private void CheckAvailableMemory(IWin32Window parent)
        {
            if (!EnoughAvailableMemory())
            {
                // Keeps the splash open while the warning is shown on top of it; CloseSplash
                // clears this again.
                if (frmSplash != null)
                    frmSplash.PreventFormClose = true;

                // The warning is identified by a fixed Guid and parented to the splash or the
                // kernel form chosen by Initialize.
                ExceptionHandler.ShowWarningDialog(new Guid("84bd5163-f6b0-4b97-8acf-38dbb9a83a5d"), ResourceStrings.MinimumAvailableMemory, parent);
            }
        }

        private void InitNoahControls()
        {
            // Fills the NOAH-related form fields from the service: the session date always, the
            // client name only when not standalone.
            _frmKernel.UpdateNoahControls();
            this._frmKernel.SessionDate = _service.SessionDate;

            if (!_service.RunningMode.Standalone)
                _frmKernel.ClientName = _service.Actors.Client.ToString();

            // Marks the in-place menu as ready for every mode except NOAH 4 without IMC. In that
            // mode the public setter must set the flag, because Initialize waits for it.
            if (_service.RunningMode.NoahMainVersion != NoahMainVersion.Noah4 || _service.RunningMode.ImcServer)
                InPlaceMenuCreated = true;
        }

        public bool InPlaceMenuCreated
        {
            get
            {
                return inPlaceMenuCreated;
            }
            set
            {
                inPlaceMenuCreated = value;
            }
        }

        /// <summary>
        /// Read by Initialize's wait loop together with the plugin-load event.
        /// </summary>
        private bool inPlaceMenuCreated = false;

        // When Kernel.ini does not exist on the shared folder, here we copy "UserSetting.ini" from the default folder to shared folder.
        // Which means other workstations can use exsiting User Setting from shared folder setup by the first Station.
        // When both sharedFolder an BackUp folder does not exist, such as Kernel.ini and UserSetting.ini.
        // The copying process should be done all here.
        // The first opening NOAHLINK can copy the UserSetting.ini to default folder. In this way, the default folder and the shared folder will be 
        // not empty. Therefore null folder can not be copied to NOAHLINK Backup folder. To solve this problem
        // Backup folder should be created at first. 
        // Leave this to the startup of NOAHLINK, other user does not need to do the same things again. 
        // The next action for this case is SaveCommand.cs to copy the changing data in BackUp folder to SharedFolder. 
        public void VerifyStartupFile(int useSelectSharedDialog)
        {
            // Only a value of 1 copies anything. In priority order: an existing shared config is
            // copied to the backup folder and marked ".delete"; else an existing backup is copied
            // to the shared folder; else the default settings file is copied to both places and
            // marked ".moved". The rename step then runs for any argument. Every exception,
            // including one rethrown by that step, is logged and swallowed here.
            try
            {
                // Code executed based on a specified usage of the Select_Shared_Path dialog.
                // Sets the shared path and copies the backup file to the shared folder.
                if (useSelectSharedDialog == 1)
                {

                    var sharedKernelFilePath = _service.UserSettingSharedConfigPath;

                    if (File.Exists(sharedKernelFilePath))
                    {
                        try
                        {
                            // File.Copy does not create folders, so the backup folder is created
                            // first.
                            if (!Directory.Exists(_service.UserSettingBackupSharedPath))
                            {
                                Directory.CreateDirectory(_service.UserSettingBackupSharedPath);
                            }

                            // Overwrite is true, so a backup from an earlier run is replaced.
                            File.Copy(sharedKernelFilePath, _service.UserSettingBackupConfigFile, true);
                            OdsTrace.Instance.WriteVerbose("BriteMex.Kernel.UI.Process.Process.VerifyStartupFile says: Fileaccess - copying from " + sharedKernelFilePath + " to " + _service.UserSettingBackupConfigFile);
                        }
                        catch (DirectoryNotFoundException de)
                        {
                            // A missing folder is only logged; strFileAction is still set to
                            // ".delete" below.
                            OdsTrace.Instance.WriteError("BriteMex.Kernel.UI.Process.Process.VerifyStartupFile (FAIL)" + de.Message);
                        }
                        strFileAction = ".delete";
                    }
                    else if (File.Exists(_service.UserSettingBackupConfigFile))
                    {
                        // The destination folder is the shared config path when it is not empty,
                        // otherwise the general shared settings path; the shared config file name
                        // is added to it.
                        var destFileName = Path.Combine(_service.UserSettingSharedConfigPath != "" ? _service.UserSettingSharedConfigPath : _service.UserSettingsSharedPath, _service.UserSettingSharedConfigFile);
                        File.Copy(_service.UserSettingBackupConfigFile, destFileName, true);
                        OdsTrace.Instance.WriteVerbose("BriteMex.Kernel.UI.Process.Process.VerifyStartupFile says: Fileaccess - copying from " + _service.UserSettingBackupConfigFile + " to " + destFileName);
                    }
                    else if (File.Exists(_service.UserSettings.DefaultFilePath))
                    {
                        var destFileName = Path.Combine(_service.UserSettingSharedConfigPath != "" ? _service.UserSettingSharedConfigPath : _service.UserSettingsSharedPath, _service.UserSettingSharedConfigFile);
                        File.Copy(_service.UserSettings.DefaultFilePath, destFileName, true);
                        OdsTrace.Instance.WriteVerbose("BriteMex.Kernel.UI.Process.Process.VerifyStartupFile says: Fileaccess - copying from " + _service.UserSettings.DefaultFilePath + " to " + destFileName);

                        // The backup folder is created before the second copy, which needs it to
                        // exist.
                        if (!Directory.Exists(_service.UserSettingBackupSharedPath))
                        {
                            Directory.CreateDirectory(_service.UserSettingBackupSharedPath);
                        }

                        File.Copy(_service.UserSettings.DefaultFilePath, _service.UserSettingBackupConfigFile, true);
                        OdsTrace.Instance.WriteVerbose("BriteMex.Kernel.UI.Process.Process.VerifyStartupFile says: Fileaccess - copying from " + _service.UserSettings.DefaultFilePath + " to " + _service.UserSettingBackupConfigFile);
                        strFileAction = ".moved";
                    }
                }
                RenameDefaultFileToDeleteOrToMoved();
            }
            catch (Exception e)
            {
                OdsTrace.Instance.WriteError("BriteMex.Kernel.UI.Process.Process.VerifyStartupFile FAIL - " + e.Message + " - \n" + e.StackTrace);
            }
        }

        public void AcceptChanges()
        {
            try
            {
                // cfg is the same object as AllUsersKernelConfiguration, so the next line writes
                // back the value just read before the configuration is saved to its default file.
                var cfg = _service.AllUsersKernelConfiguration;
                _service.AllUsersKernelConfiguration.SharedFolderPath = cfg.SharedFolderPath;
                Service.Configuration.Save(Service.Configuration.DefaultFilePath);
                OdsTrace.Instance.WriteVerbose("BriteMex.Kernel.UI.Process.Process.AcceptChanges END (Success)");
            }
            catch (Exception e)
            {
                OdsTrace.Instance.WriteError("BriteMex.Kernel.UI.Process.Process.AcceptChanges END (FAIL)" + e.Message + "\n" + e.StackTrace);
                // Rethrown after logging, so Initialize's caller sees a failed save.
                throw;
            }
        }

        public void RenameDefaultFileToDeleteOrToMoved()
        {
            // Without a ".moved" or ".delete" suffix nothing is touched.
            if (strFileAction != ".moved" && strFileAction != ".delete")
                return;
            try
            {
                // The method copies rather than renames: any old "<default file><suffix>" is
                // deleted, then the default file is copied to that name and the original stays.
                // Example: "UserSetting.ini" with ".moved" leaves both "UserSetting.ini" and
                // "UserSetting.ini.moved".
                if (File.Exists(_service.UserSettings.DefaultFilePath + strFileAction))
                {
                    File.Delete(_service.UserSettings.DefaultFilePath + strFileAction);
                }
                OdsTrace.Instance.WriteVerbose("BriteMex.Kernel.UI.Process.Process.RenameDefaultFileToDeleteOrToMoved Delete - " + _service.UserSettings.DefaultFilePath + strFileAction);

                if (File.Exists(_service.UserSettings.DefaultFilePath))
                {
                    File.Copy(_service.UserSettings.DefaultFilePath, _service.UserSettings.DefaultFilePath + strFileAction);
                }

                OdsTrace.Instance.WriteVerbose("BriteMex.Kernel.UI.Process.Process.RenameDefaultFileToDeleteOrToMoved Copy - " + _service.UserSettings.DefaultFilePath + " to " + _service.UserSettings.DefaultFilePath + strFileAction);
            }
            catch (IOException ie)
            {
                OdsTrace.Instance.WriteError("BriteMex.Kernel.UI.Process.Process.RenameDefaultFileToDeleteOrToMoved says: Fileaccess - rename " + _service.UserSettings.DefaultFilePath + " to " + _service.UserSettings.DefaultFilePath + strFileAction + "\n" + ie.Message);
                // IO errors are logged and rethrown; VerifyStartupFile catches them.
                throw;
            }
        }

        private void Initialize()
        {
            // An IMC server under NOAH 3 hides the kernel form before any setup is shown.
            if (_service.RunningMode.ImcServer && _service.RunningMode.NoahMainVersion == NoahMainVersion.Noah3)
            {
                ExecuteCommand(new SetKernelFormVisibilityCommand(false));
            }

            var sharedKernelFile = string.Empty;

            try
            {
                // The memory warning is parented to the splash while it is visible, otherwise to
                // the kernel form.
                var parent = frmSplash == null ? (IWin32Window)_frmKernel : frmSplash;
                CheckAvailableMemory(parent);

                // Form listeners are attached before the wait, so form commands issued while
                // messages are pumped below are already routed here.
                SetupKernelFormListeners();

                InitTrialCounter();

                InitNoahControls();

                OdsTrace.Instance.WriteVerbose("pluginLoadComplete - Wait");
                // Polls the plugin-load event every 50 ms and pumps Windows messages between
                // polls, so the UI stays responsive and calls marshalled from the loader thread
                // can run. The loop ends only when plugins are loaded and the in-place menu
                // exists.
                while (!pluginLoadComplete.WaitOne(50, false) || !InPlaceMenuCreated)
                {
                    OdsTrace.Instance.WriteVerbose("pluginLoadComplete - DoEvents() - BEGIN");
                    Application.DoEvents();
                    OdsTrace.Instance.WriteVerbose("pluginLoadComplete - DoEvents() - END");
                }
                OdsTrace.Instance.WriteVerbose("pluginLoadComplete - Proceed");

                // Wait for the UI to possibly set the SharedFolderPath smartcopied from the default one.
                OdsTrace.Instance.WriteVerbose("startup with shared setting  - Wait");
                bool proceedWithShared = false;
                // Without a network drive the shared-folder prompt is skipped entirely.
                if (!_service.AvailableNetworkDriver)
                {
                    proceedWithShared = true;
                }

                int useSelectSharedDialog = 0;
                // The prompt appears only when the shared folder is missing, no backup exists and
                // the default settings file does exist. The dialog returns the string "false" for
                // a folder without write permission, and the loop then warns and asks again. Any
                // other result is taken as the new shared config path and settings path.
                while (!proceedWithShared)
                {
                    if (!Directory.Exists(_service.AllUsersKernelConfiguration.SharedFolderPath) && !File.Exists(_service.UserSettingBackupConfigFile) && File.Exists(_service.UserSettings.DefaultFilePath))
                    {
                        sharedKernelFile = CommonFileDialogs.OpenSharedDialog(_frmKernel, _service.UserSettingSharedConfigFile);
                        useSelectSharedDialog = 1;

                        if (sharedKernelFile == "false")
                        {
                            proceedWithShared = false;
                            ExceptionHandler.ShowWarningDialog("You have not permission to write to selected folder because of an UnauthorizedAccessException.\nSelect another folder", MessageBoxButtons.OK);
                            OdsTrace.Instance.WriteVerbose("BriteMex.Kernel.UI.Process.Process.Initialize says - Fileaccess - You have not permission to write to selected folder because of an UnauthorizedAccessException");
                        }
                        else
                        {
                            proceedWithShared = true;
                            _service.UserSettingSharedConfigPath = sharedKernelFile;
                            _service.UserSettingsPath = Service.UserSettingSharedConfigPath;
                            OdsTrace.Instance.WriteVerbose("BriteMex.Kernel.UI.Process.Process.Initialize says - changed the shared folder to - " + _service.UserSettingSharedConfigPath);
                        }
                    }
                    else
                    {
                        proceedWithShared = true;
                    }
                }
                // Files are copied only when the user actually picked a shared folder.
                if (useSelectSharedDialog == 1)
                {
                    VerifyStartupFile(useSelectSharedDialog);
                }
                OdsTrace.Instance.WriteVerbose("startup with shared setting  - Proceed");


                // Visibility is recalculated from the stored configuration before the navigator is
                // filled, so hidden plugins are left out.
                _service.CalculateVisibility();
                PopulateNavigator();

            }
            catch (LicenseException)
            {
                // A license failure replaces the view with the no-license control instead of
                // showing an error dialog.
                ShowLicenseExpired();
            }
            catch (Exception e)
            {
                ExceptionHandler.ShowExceptionDialog(e);
            }
            finally
            {
                // The finally block runs even after a setup failure, so the splash always closes
                // and the startup file and test modality are still handled.
                new GetGlobalValueNotification(GlobalValue.AlignUnitActive, null); // Get Align settings
                OdsTrace.Instance.WriteVerbose("pluginLoadComplete Finally - DoEvents() - BEGIN");
                Application.DoEvents();
                OdsTrace.Instance.WriteVerbose("pluginLoadComplete Finally - DoEvents() - END");

                // The splash is closed after the last message pump, so it can time out and close
                // itself.
                CloseSplash();

                // A leftover backup is offered only in standalone mode. On Yes it is opened as an
                // initial measurement backup and Save As follows at once, so the user stores it
                // under a new name.
                var fileName = _service.ExistingBackup;
                if (fileName != null)
                {
                    // HACK - This if-statement simply mimics OnDeactivate().
                    if (_service.RunningMode.Standalone)
                    {
                        // OnDeactivate()

                        // Suggest to user what to do next
                        if (ExceptionHandler.ShowWarningDialog(ResourceStrings.BackupExists, MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            ExecuteCommand(new OpenCommand(fileName, OpenCommand.FileOpenType.InitialMeasurementBackup));
                            ExecuteCommand(new SaveAsCommand());
                        }
                        // OnDeactivate() END
                    }
                }

                // A file given to Open is loaded here. When no launching data types were supplied,
                // the data type of each action in the file is added, one entry per action, so
                // InitStartupTM can pick a matching modality.
                if (!string.IsNullOrEmpty(_fileName))
                {
                    ExecuteCommand(new OpenCommand(_fileName, OpenCommand.FileOpenType.InitialFile));
                    _service.ActionData.GetActionData(out Actors tmp_Actors, out DateTime tmp_SessionDate, out NoahAction[] actions);

                    // It will be released after the click of Landcape or Fitting button (5.3 auto switch).
                    // OpenCommand() set _service.LaunchingDataTypes = launchingDataTypes;
                    // we need tp keep this _service.LaunchingDataTypes value
                    // then the opened file can be shown directly after arking opening     
                    if (this.launchingDataTypes == null)
                    {
                        foreach (NoahAction tmp_NoahAction in actions)
                        {
                            if (this.launchingDataTypes == null)
                                this.launchingDataTypes = new List<DataType>();
                            this.launchingDataTypes.Add(tmp_NoahAction.ActionData.ActionId.DataType);
                        }
                    }
                }

                try
                {
                    // Setting the TestModality based on data launched.
                    if (!_service.RunningMode.ImcServer)
                    {
                        // Outside IMC server mode the startup modality follows the launching data
                        // types.
                        InitStartupTM(this.launchingDataTypes);
                    }
                    else
                    {
                        // If IMC initialisation fails the user is told, and Environment.Exit(1)
                        // ends the whole process at once.
                        if (!ImcServerForm.SafeInitialization())
                        {
                            System.Windows.Forms.MessageBox.Show("The NOAH installation you have does not support IMC communication (Intermodule communication between Fitting software and REM software).\nPlease upgrade to a newer version of NOAH.");
                            Environment.Exit(1);
                        }
                        _service.ImcServerReady();
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.ShowExceptionDialog(ex);
                }
            }

            // In unit tests, or if disposal happened during startup, the remaining UI steps are
            // skipped.
            if (_frmKernel == null || _service == null)
            {
                return;
            }

            _frmKernel.FocusTabControl();

            var isConfigurationPresent = File.Exists(_service.Configuration.DefaultFilePath);
            // No configuration file starts the wizard, except for an IMC server, which only logs;
            // the three branches cover missing with wizard, present, and missing as IMC server.
            if (!isConfigurationPresent && !_service.RunningMode.ImcServer)
            {
                OdsTrace.Instance.WriteInfo("Init(main): No config found, let's run wizard.");
                ExecuteCommand(new ConfigurationWizardCommand());
            }
            else if (isConfigurationPresent)
            {
                OdsTrace.Instance.WriteInfo("Init(main): Config found.");
            }
            else
            {
                OdsTrace.Instance.WriteInfo("Init(main): ZalriVio is running as an IMC server.");
            }

            // Client details are asked for only when no file was opened at startup.
            if (String.IsNullOrEmpty(_fileName) && _service.ShowClientDetailsOnNewSession)
            {
                ExecuteCommand(new ClientDetailsCommand());
            }

            // InitializeComplete is raised before the form is flagged as initialised, so handlers
            // still see it as initialising.
            OnInitializeComplete();
            _frmKernel.Initialized = true;

            // Accept changes if success
            if (sharedKernelFile != String.Empty && _service.AvailableNetworkDriver)
            {
                AcceptChanges();
            }
        }

        // Selects the startup test modality based on the launching data types.
        internal void InitStartupTM(List<DataType> launchingDataTypesParam)
        {
            // Picks the type, activates its best visible match, and then always issues the
            // MoveBackUpShared open command, even when no modality was found.
            var startupTmType = GetStartupTMType(launchingDataTypesParam);
            SelectTmByType(startupTmType);
            ExecuteCommand(new OpenCommand(OpenCommand.FileOpenType.MoveBackUpShared));
        }

        private void SelectTmByType(string startupTmType)
        {
            // The requested type is replaced by its best visible match, and nothing is activated
            // when no match exists.
            var tm = GetBestAssociatedTMByType(startupTmType);
            startupTmType = tm != null ? tm.TypeName : null;

            if (startupTmType != null)
            {
                OdsTrace.Instance.WriteVerbose("Init(main) display the initial tm" + startupTmType);
                frmKernel_TestModalityTypeRequested(this, new TestModalityTypeRequestedEventArgs(startupTmType, true));

            }
        }

        private static TestModality GetBestAssociatedTMByType(string startupTmType)
        {
            // Fallback chain: the requested modality if visible; else the first visible sibling in
            // its plugin; else the first visible modality in any instantiated plugin; else the
            // first visible modality in any plugin. Example: a hidden type X whose sibling Y is
            // visible gives Y. With nothing visible, the hidden requested modality is returned, or
            // null when the type is unknown.
            var tm = _service.Plugins.FindTestModalityByType(startupTmType);
            if (tm != null && tm.Visible)
                return tm;

            var found = false;
            if (tm != null)
            {
                // The collections are cast to List types, so the plugin manager must provide them
                // as lists.
                foreach (var testModality in (List<TestModality>)tm.Parent.TestModalities)
                {
                    if (testModality.Visible)
                    {
                        tm = testModality;
                        found = true;
                        break;
                    }
                }
            }

            if (!found)
            {
                // Attempt to find visible TM in all _instansiated_ plugins.
                foreach (var testModality in (List<Plugin>)_service.Plugins)
                {
                    // Instantiated plugins are searched before all plugins, so a plugin that is
                    // already loaded is preferred to one that would have to be created.
                    if (testModality.IsInstansiated)
                    {
                        foreach (var testMod in (List<TestModality>)testModality.TestModalities)
                        {
                            if (testMod.Visible)
                            {
                                tm = testMod;
                                found = true;
                                break;
                            }
                        }
                        if (found)
                            break;
                    }
                }
            }

            if (!found)
            {
                // Attempt to find visible TM in all plugins.
                foreach (var testModality in (List<Plugin>)_service.Plugins)
                {
                    foreach (var testMod in (List<TestModality>)testModality.TestModalities)
                    {
                        if (testMod.Visible)
                        {
                            tm = testMod;
                            found = true;
                            break;
                        }
                    }
                    if (found)
                        break;
                }
            }
            return tm;
        }

        private string GetStartupTMType(List<DataType> launchingDataTypesParam)
        {
            // No service gives an empty string rather than null.
            if (_service == null)
                return string.Empty;

            string defaultTM = null;

            // Start in Imc mode if ImcServer launched.
            if (_service.RunningMode.ImcServer)
            {
                // An IMC server always starts on the first modality of the plugin marked as IMC
                // server.
                defaultTM = FindImcServerPlugin().TestModalities[0].TypeName;
            }
            // If NOAHLink is not run in ImcServer mode then the best TM for the measurement is found based on the launchingDataTypes
            else if (launchingDataTypesParam != null && launchingDataTypesParam.Count > 0)
            {
                // Among enabled, visible plugins, and pseudo plugins, that can create any
                // launching data type, the lowest Priority wins; on a tie the first one found
                // stays. Example: P1 with priority 5 and P2 with priority 2 can both create the
                // type, so P2 is chosen.
                Plugin bestPlugin = null;
                foreach (var dataTypeToCreate in launchingDataTypesParam)
                {
                    foreach (var plugin in (List<Plugin>)_service.Plugins)
                    {
                        if (plugin.CanCreate.Contains(dataTypeToCreate))
                        {
                            bool isPseudoPlugin = plugin.Implements<IPseudoPlugin>();
                            bool testModalityViewable = (plugin.Disabled == false && plugin.Visible) || isPseudoPlugin;
                            if (testModalityViewable)
                            {
                                if (bestPlugin == null || plugin.Priority < bestPlugin.Priority)
                                {
                                    bestPlugin = plugin;
                                }
                            }
                        }
                    }
                }
                if (bestPlugin != null)
                {
                    // A pseudo plugin chooses its own startup modality; other plugins start on
                    // their first modality.
                    if (bestPlugin.Implements<IPseudoPlugin>())
                    {
                        defaultTM = ((IPseudoPlugin)bestPlugin.Instance).GetStartupTm();
                    }
                    else
                    {
                        defaultTM = bestPlugin.TestModalities[0].TypeName;
                    }
                }
            }
            if (defaultTM != null)
            {
                return defaultTM;
            }

            // If nothing else go back to previous selected TM.
            defaultTM = ((BriteMex.Kernel.Logic.PluginManager.ViewOptions)_service.OptionsDialogConfiguration.ViewOptions).SelectedTM;
            // Otherwise the modality saved in the view options is reused.
            if (defaultTM != null)
            {
                return defaultTM;
            }

            // If nothing else go back to first plugin
            foreach (var plugin in (List<Plugin>)_service.Plugins)
            {
                // As a last step the first enabled plugin with modalities supplies one, which is
                // also saved as the selected modality. The result can still be null when no plugin
                // qualifies.
                if (plugin.Disabled == false && plugin.TestModalities.Count > 0)
                {
                    defaultTM = ((BriteMex.Kernel.Logic.PluginManager.ViewOptions)_service.OptionsDialogConfiguration.ViewOptions).SelectedTM = plugin.TestModalities[0].TypeName;
                    break;
                }
            }
            return defaultTM;
        }

        private static Plugin FindImcServerPlugin()
        {
            // Returns the first plugin whose property marks it as IMC server, or null when none
            // does.
            foreach (Plugin plugin in _service.Plugins)
            {
                if (plugin.Property != null && plugin.Property.IsImcServer)
                {
                    return plugin;
                }
            }
            return null;
        }

        protected void OnInitializeComplete()
        {
            // Raised at the end of Initialize for any subscriber.
            if (InitializeComplete != null)
            {
                InitializeComplete(this, EventArgs.Empty);
            }
        }

        internal event EventHandler InitializeComplete;

        internal void InitControlPanel()
        {
            // While the PT content is shown nothing changes, not even the view state.
            if (_frmKernel.TaskPaneContent == TaskPaneContent.PT)
                return;

            // The control panel opens automatically only once per run, only when no file was
            // opened at startup, only outside IMC server mode (or in standalone mode), only with
            // the option on, and only when the active modality's valid connection states include
            // Connected. Example: states with the Connected bit set pass the mask test; states
            // without it give zero.
            if (string.IsNullOrEmpty(_fileName))
            {
                if (_service.RunningMode.Standalone || !_service.RunningMode.ImcServer)
                {
                    if (!InitialCpOpened && _service.Options.OpenControlPanel && _service.ActiveTestModality != null && (_service.ActiveTestModality.ValidConnectionStates & ConnectionStates.Connected) != 0)
                    {
                        _frmKernel.TaskPaneContent = TaskPaneContent.CP;
                        InitialCpOpened = true;
                    }
                }
            }
            // All other cases leave the content unchanged and set the view to normal.
            _frmKernel.ViewState = ViewState.Normal;
        }

        private void AsyncInitPlugins(object empty)
        {
            try
            {
                OdsTrace.Instance.WriteVerbose("AsyncInitPlugins BEGIN");
                // Runs on a pool thread and waits until the constructor has settled the running
                // mode and launching data types.
                serviceLoadComplete.WaitOne();
                OdsTrace.Instance.WriteVerboseWithCallingMethod("AsyncInitPlugins 1");
                _service.InitializePlugins();
                OdsTrace.Instance.WriteVerboseWithCallingMethod("AsyncInitPlugins 2");
                // Service listeners are attached only after plugins are initialised and before
                // plugin options load, so events raised while options load already reach this
                // object.
                SetupServiceListeners();
                OdsTrace.Instance.WriteVerboseWithCallingMethod("AsyncInitPlugins 3");
                _service.LoadPluginOptions(true);
                OdsTrace.Instance.WriteVerboseWithCallingMethod("AsyncInitPlugins 4");
                OdsTrace.Instance.WriteVerbose("AsyncInitPlugins SUCCESS");
            }
            catch (TargetInvocationException te)
            {
                // Reflection-wrapped failures log only the inner message; other failures are also
                // shown to the user from this pool thread.
                OdsTrace.Instance.WriteError(te.InnerException.Message);
            }
            catch (Exception e)
            {
                OdsTrace.Instance.WriteVerbose("AsyncInitPlugins FAIL - don't know why.");
                ExceptionHandler.ShowExceptionDialog(e);
            }
            finally
            {
                // Always signalled, so Initialize's wait loop ends even after a failure.
                pluginLoadComplete.Set();
            }
        }

        private void SetupServiceListeners()
        {
            // Each subscription here has a matching removal in FreeServiceListeners; the two lists
            // must be kept in step.
            _service.ProcessCommand += frmKernel_Command;
            _service.Reconfigure += service_Reconfigure;
            _service.ConnectionStateChanged += service_ConnectionStateChanged;
            _service.EarStateChanged += service_EarStateChanged;
            _service.ExecutionStateChanged += service_ExecutionStateChanged;
            _service.EndEditing += service_EndEditing;
            _service.MinimizeFormState += service_MinimizeFormState;
            _service.RestoreFormState += service_RestoreFormState;
            _service.MeasurementDataChanged += service_MeasurementDataChanged;
            _service.SessionDateChanged += service_SessionDateChanged;
            _service.ActorsChanged += service_ActorsChanged;
            _service.ChangeTestmodality += service_ChangeTestmodality;
            _service.ChangeControlPanel += service_ChangeControlPanel;
            _service.PrintRequest += service_PrintRequest;
            _service.VisibilityChanged += service_VisibilityChanged;
            _service.OptionsDialogRefreshRequest += service_OptionsDialogRefreshRequest;
            _service.UIRequest += service_UIRequest;
            _service.RequestKernelFormWindow += service_RequestKernelFormWindow;
            _service.SetTrayMode += service_SetTrayMode;
            _service.GiveFocusToKernel += _service_GiveFocusToKernel;
        }

        private void FreeServiceListeners()
        {
            // Called by Dispose after the service is disposed, removing every handler added in
            // SetupServiceListeners.
            _service.ProcessCommand -= frmKernel_Command;
            _service.Reconfigure -= service_Reconfigure;
            _service.ConnectionStateChanged -= service_ConnectionStateChanged;
            _service.EarStateChanged -= service_EarStateChanged;
            _service.ExecutionStateChanged -= service_ExecutionStateChanged;
            _service.EndEditing -= service_EndEditing;
            _service.MinimizeFormState -= service_MinimizeFormState;
            _service.RestoreFormState -= service_RestoreFormState;
            _service.MeasurementDataChanged -= service_MeasurementDataChanged;
            _service.SessionDateChanged -= service_SessionDateChanged;
            _service.ActorsChanged -= service_ActorsChanged;
            _service.ChangeTestmodality -= service_ChangeTestmodality;
            _service.ChangeControlPanel -= service_ChangeControlPanel;
            _service.PrintRequest -= service_PrintRequest;
            _service.VisibilityChanged -= service_VisibilityChanged;
            _service.OptionsDialogRefreshRequest -= service_OptionsDialogRefreshRequest;
            _service.UIRequest -= service_UIRequest;
            _service.RequestKernelFormWindow -= service_RequestKernelFormWindow;
            _service.SetTrayMode -= service_SetTrayMode;
            _service.GiveFocusToKernel -= _service_GiveFocusToKernel;
        }

        // this method is used when NOAHLINK is in tray mode.
        private static void service_SetTrayMode(object sender, EventArgs<bool> e)
        {
            // Static, so it does not depend on which Process instance is current.
            ProcessUtil.SetTrayMode(e.Value);
        }

        private static void service_RequestKernelFormWindow(object sender, EventArgs<RequestKernelFormWindow> e)
        {
            // Answers by filling the request object with the current instance's form.
            e.Value.Window = Instance.Form;
        }

        private void service_VisibilityChanged(object sender, EventArgs e)
        {
            // Reload stored configuration and re-populate navigator.
            _service.CalculateVisibility();
            // The navigator is rebuilt from the recalculated visibility before a modality is
            // chosen.
            PopulateNavigator();
            // GetStartupTMType is called without launching types, so only the IMC plugin, the
            // saved selection or the first enabled plugin decide; its best visible match becomes
            // the saved selection, and then the currently active type is selected again through
            // the same best-match logic.
            var bestTm = GetBestAssociatedTMByType(GetStartupTMType(null));
            ((BriteMex.Kernel.Logic.PluginManager.ViewOptions)Service.OptionsDialogConfiguration.ViewOptions).SelectedTM = bestTm.TypeName;
            SelectTmByType(_service.ActiveTestModalityType);
        }

        private void service_OptionsDialogRefreshRequest(object sender, EventArgs e)
        {
            // Like any RefreshOptionsDialogCommand, it is dropped by ExecuteCommand while an
            // OptionsCommand is running.
            ExecuteCommand(new RefreshOptionsDialogCommand());
        }

        private void service_PrintRequest(object sender, EventArgs<Tuple<string, IExternalReportingProvider>> e)
        {
            // The tuple holds the template file and its external provider; printing then follows
            // the external-provider path.
            PrintReportTemplate(new Template(e.Value.Item1, e.Value.Item2));
        }


        private void service_ChangeTestmodality(object sender, EventArgs<string> e)
        {
            // Goes through the property setter, so null only refreshes the current modality.
            ActiveTestModalityTypeName = e.Value;
        }

        private void service_ChangeControlPanel(object sender, EventArgs e)
        {
            // Requires _currentPlugin, which ChangeActiveTestModality sets; without an active
            // modality nothing changes.
            if (_currentPlugin.Instance.ActiveTestModality == null) return;

            _frmKernel.ControlPanel = ((ITestModalityUI)_currentPlugin.Instance.ActiveTestModality).ControlPanel;
            _frmKernel.TaskPaneContent = _frmKernel.TaskPaneContent; // Re-assign to refresh the task pane
        }

        private void service_ActorsChanged(object sender, EventArgs e)
        {
            // The client's string form is shown as the name.
            _frmKernel.ClientName = _service.Actors.Client.ToString();
        }

        // Calling Focus() does not change focus, it only makes the form selected by making the window flash.
        private void _service_GiveFocusToKernel(object sender, EventArgs e)
        {
            _frmKernel.FocusTabControl();
        }

        private void service_SessionDateChanged(object sender, EventArgs e)
        {
            // Keeps the form's date in step with the service.
            _frmKernel.SessionDate = _service.SessionDate;
        }

        #endregion

        #region Kernel event handlers
        private void SetupKernelFormListeners()
        {
            // Attached once by Initialize and removed in Dispose through FreeKernelFormListeners;
            // both lists must be kept in step.
            _frmKernel.Command += frmKernel_Command;
            _frmKernel.ReportCommand += frmKernel_ReportCommand;
            _frmKernel.HandleDestroyed += frmKernel_HandleDestroyed;
            _frmKernel.TestModalityTypeRequested += new TestModalityTypeRequestedEventHandler(frmKernel_TestModalityTypeRequested);
            _frmKernel.ControlPanelVisibilityChanged += frmKernel_ControlPanelVisibilityChanged;
            _frmKernel.TaskPaneContentChanged += new EventHandler(frmKernel_TaskPaneContentChanged);

            _frmKernel.KeyDown += frmKernel_KeyDown;
            _frmKernel.KeyUp += frmKernel_KeyUp;
        }


        private void FreeKernelFormListeners()
        {
            // Removes exactly the handlers that SetupKernelFormListeners added.
            _frmKernel.Command -= frmKernel_Command;
            _frmKernel.ReportCommand -= frmKernel_ReportCommand;
            _frmKernel.HandleDestroyed -= frmKernel_HandleDestroyed;
            _frmKernel.TestModalityTypeRequested -= frmKernel_TestModalityTypeRequested;
            _frmKernel.ControlPanelVisibilityChanged -= frmKernel_ControlPanelVisibilityChanged;
            _frmKernel.TaskPaneContentChanged -= frmKernel_TaskPaneContentChanged;

            _frmKernel.KeyDown -= frmKernel_KeyDown;
            _frmKernel.KeyUp -= frmKernel_KeyUp;
        }

        private void frmKernel_KeyUp(object sender, ExtKeyEventArgs e)
        {
            // The event args are passed by reference, so the active modality may replace them;
            // nothing happens when no modality is active.
            if (Service.ActiveTestModality != null)
                Service.ActiveTestModality.KeyUp(ref e);
        }

        private void frmKernel_KeyDown(object sender, ExtKeyEventArgs e)
        {
            if (Service.ActiveTestModality != null)
                Service.ActiveTestModality.KeyDown(ref e);
        }

        private void frmKernel_ReportCommand(object sender, ReportCommandEventArgs e)
        {
            // Report requests from the form go through the same checks as any other print request.
            PrintReportTemplate(e.Template);
        }

        private void frmKernel_HandleDestroyed(object sender, EventArgs e)
        {
            // Kernel form destroyed, dispose the kernel
            Dispose();
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Runs a command on the form's thread and shows any failure in a dialog instead of
        /// throwing. Nothing runs once disposal has begun.
        /// </summary>
        public void ExecuteCommand(ICommand command)
        {
            if (_disposing)
                return;

            var ownsOptionsFlag = false;
            try
            {
                var typeName = command.GetType().Name;

                if (typeName == ReflectedCommandNames.OptionsCommand)
                {
                    // Only the call that first raised the flag owns it. Example: an OptionsCommand
                    // started from inside another OptionsCommand gets false here, so its finally
                    // leaves the flag set for the outer command.
                    ownsOptionsFlag = !runningOptionsCommand;
                    runningOptionsCommand = true;
                }
                // If we are currently executing OptionsCommand, we must not S.A.R.I.
                else if (runningOptionsCommand && typeName == ReflectedCommandNames.RefreshOptionsDialogCommand)
                {
                    OdsTrace.Instance.WriteVerbose("ExecuteCommand(ICommand) says: I've been asked to run a RefreshOptionsDialogCommand while I'm already running an OptionsCommand. I think this will freeze ZalriVio so I'm skipping the RefreshOptionsDialogCommand.");
                    return;
                }

                OdsTrace.Instance.WriteVerbose("ExecuteCommand(ICommand): Executing " + typeName + " BEGIN");

                using (OdsTrace.Instance.GetIndent())
                {
                    // Calls from another thread are marshalled with Invoke, which blocks until the
                    // command finishes and rethrows its exception here; calls already on the
                    // form's thread run directly.
                    var mainThread = _frmKernel;
                    if (mainThread.InvokeRequired)
                    {
                        var invoker = new SimpleDelegate(command.Invoke);
                        mainThread.Invoke(invoker, null);
                    }
                    else
                    {
                        command.Invoke();
                    }
                }

                OdsTrace.Instance.WriteInfo("ExecuteCommand(ICommand): Execution of " + command.Text + " END (Success)");
            }
            catch (Exception e)
            {
                OdsTrace.Instance.WriteError("ExecuteCommand(ICommand): - Execution failed: " + e.Message);
                ExceptionHandler.ShowExceptionDialog(e);
            }
            finally
            {
                // Cleared only by the call that set it, so nested commands leave it in place.
                if (ownsOptionsFlag)
                    runningOptionsCommand = false;
            }
        }

        public void ExecuteCommand(ICommandEx commandEx, object args)
        {
            // Same dispatch as the plain variant but with an argument, and without the
            // OptionsCommand guard.
            if (_disposing)
                return;

            try
            {
                OdsTrace.Instance.WriteVerbose("ExecuteCommand(ICommandEx, object): Executing " + commandEx.GetType().Name + " BEGIN");

                using (OdsTrace.Instance.GetIndent())
                {
                    var mainThread = _frmKernel;
                    if (mainThread.InvokeRequired)
                    {
                        // The argument is passed as the Invoke argument when marshalling, or
                        // directly to Invoke on the form's thread.
                        var invoker = new DelegateWithArgs(commandEx.Invoke);
                        mainThread.Invoke(invoker, args);
                    }
                    else
                    {
                        commandEx.Invoke(args);
                    }
                }
                OdsTrace.Instance.WriteInfo("ExecuteCommand(ICommandEx, object): Execution of" + commandEx.Text + " END (Success)");
            }
            catch (Exception e)
            {
                OdsTrace.Instance.WriteError("ExecuteCommand(ICommandEx, object) - execution failed: " + e.Message);
                ExceptionHandler.ShowExceptionDialog(e);
            }
        }

        internal bool SwitchTMByType(string newTMType)
        {
            bool retval = false;
            // Switching to the type already active counts as success without a prompt. Otherwise
            // the user confirms in a box captioned with the target's display text, and Cancel
            // returns false.
            if (_service.ActiveTestModalityType != newTMType)
            {
                var toTM = _service.Plugins.FindTestModalityByType(newTMType);
                var caption = toTM.Meta.Text;
                if (MessageBox.Show(_frmKernel, ResourceStrings.QuerySwitchTMText, string.Format(CultureInfo.InvariantCulture, ResourceStrings.QuerySwitchTMCaptionFormat, caption),
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.OK)
                {
                    frmKernel_TestModalityTypeRequested(this, new TestModalityTypeRequestedEventArgs(newTMType));
                    retval = true;
                }
            }
            else
            {
                retval = true;
            }
            return retval;
        }

        internal void UpdatePrintingDetails()
        {
            // The header joins plugin and modality text with a space, for example "PluginText
            // ModalityText".
            printing.PrintableView = _frmKernel.FormView;
            printing.Header = String.Format(CultureInfo.InvariantCulture, "{0} {1}", _service.ActivePluginText, _service.ActiveTestModalityText);
            printing.SessionDate = _service.SessionDate;
        }

        internal void ShowLicenseExpired()
        {
            // Replaces the whole view; an open control panel is hidden, while other task pane
            // contents stay.
            _frmKernel.FormView = new NoLicenseCtrl();
            if (_frmKernel.TaskPaneContent == TaskPaneContent.CP)
                _frmKernel.TaskPaneContent = TaskPaneContent.None;
        }

        //Function to configure the options tree.
        //The kernel options are added first, followed by each visible plugin
        //with its general node and its visible test modalities.
        internal static TreeNode[] GetTreeNodes(PluginCollection plugins, object kernelOptions)
        {
            // Builds one root for the kernel options, with a General child tagged with
            // kernelOptions, then one root per visible plugin, with a General child and one child
            // per visible modality that has no SettingsReference. Plugin nodes are tagged with the
            // plugin, modality nodes with the modality, and the kernel root has a null tag.
            int tmCount = 0;
            var tn = new List<TreeNode>();

            //Add Kernel Options
            TreeNode concreteRoot = new TreeNode(KernelOptions.Caption) { Tag = null };
            tn.Add(concreteRoot);
            TreeNode node = new TreeNode(KernelOptions.CaptionGeneral) { Tag = kernelOptions };
            concreteRoot.Nodes.Add(node);

            //Add Plugin TMs
            foreach (Plugin p in plugins)
            {
                if (p.Visible)
                {
                    concreteRoot = new TreeNode(p.Meta.Text) { Tag = p };
                    tn.Add(concreteRoot);
                    node = new TreeNode(ResourceStrings.General) { Tag = p };
                    concreteRoot.Nodes.Add(node);

                    foreach (TestModality tm in p.TestModalities)
                    {
                        if (tm.Visible && tm.SettingsReference == null)
                        {
                            node = new TreeNode(tm.Meta.Text) { Tag = tm };
                            concreteRoot.Nodes.Add(node);
                        }
                    }

                    tmCount++;
                }
            }
            return tn.ToArray();
        }

        private void frmKernel_TestModalityTypeRequested(object sender, TestModalityTypeRequestedEventArgs ea)
        {
            // A request without a type only refreshes the current modality.
            if (ea.TestModalityType == null)
            {
                // Just refresh
                _frmKernel.RefreshActiveTestModality();
                return;
            }
            ChangeActiveTestModality(ea);
        }

        // Extract best friendly name of the requested TM type.
        string GetRequestedTMFriendlyName(TestModalityTypeRequestedEventArgs ea)
        {
            // A known type gives its display text. An unknown type gives the part after the last
            // dot, so "A.B.Audiogram" becomes "Audiogram", and a name without dots is returned
            // whole because LastIndexOf gives -1.
            var trTmTypeName = string.Empty;
            var trTm = _service.Plugins.FindTestModalityByType(ea.TestModalityType);
            if (trTm != null)
            {
                // "Safe" (valid) TM type found, this is the best name firstly.
                trTmTypeName = trTm.Meta.Text;
            }
            else
            {
                // Invalid TM type, output something.
                trTmTypeName = ea.TestModalityType;
                // Clean up the string.
                return trTmTypeName.Substring(trTmTypeName.LastIndexOf('.') + 1);
            }
            return trTmTypeName;
        }

        public void ChangeActiveTestModality(TestModalityTypeRequestedEventArgs ea)
        {
            // Requests that arrive before the service exists or after Dispose are only logged.
            if (_service == null)
            {
                OdsTrace.Instance.WriteVerbose("ChangeActiveTestModality(" + ea.TestModalityType + ") - _service == null");
                return;
            }

            // Prevent nested calls
            if (_insideTmChange) return;

            try
            {
                _insideTmChange = true;
                // The requested type may be replaced by a visible one; the user is told when the
                // chosen modality differs from the request.
                var tm = GetBestAssociatedTMByType(ea.TestModalityType);

                if (ea.TestModalityType != tm.TypeName)
                {
                    var trTmTypeName = GetRequestedTMFriendlyName(ea);
                    string info = String.Format(ResourceStrings.TMNotAvailable, trTmTypeName, tm.Meta.Text);
                    OdsTrace.Instance.WriteVerbose("ChangeActiveTestModality says: " + info);
                    ExceptionHandler.ShowWarningDialog(info, MessageBoxButtons.OK);
                }

                // Changing to another plugin may prompt to save first. A refusal returns before
                // any state changes, and the finally block still clears the re-entrancy guard.
                if (_currentPlugin == null || _currentPlugin != tm.Parent)
                {
                    if (_service.Options.PromptForSaveOnPluginChange && _service.RunningMode.TrayModeType != TrayModeType.AuditBase)
                    {
                        if (!_service.CanEndEditing(false, true, ""))
                        {
                            return;
                        }
                    }
                }
                // Tabs are rebuilt only on a plugin change or when the request asks for a refresh.
                if (_currentPlugin == null || _currentPlugin != tm.Parent || ea.RefreshPlugin)
                {
                    var currentTestModalities = tm.Parent.TestModalities;
                    _frmKernel.SetTestModalityTabs(currentTestModalities);
                    _currentPlugin = tm.Parent;
                }

                _frmKernel.ActiveTestModalityType = tm.TypeName;

                // Bug: Plugins might alter their control panel instance/plugin instance on the fly which causes
                // problems when changing TM. Check that current (visible) control panel is consistent with the current TM.
                var activeInstance = tm.IsInstansiated ? (ITestModalityUI)tm.Instance : null;
                if (activeInstance != null)
                {
                    if (_frmKernel.ControlPanel != activeInstance.ControlPanel)
                    {
                        // Inconsistent, re-create/refresh TMs etc.
                        _frmKernel.SetTestModalityTabs(_currentPlugin.TestModalities);
                        _frmKernel.ActiveTestModalityType = tm.TypeName;
                    }
                }

                // The control panel may open automatically at this point, after the new modality
                // is on the form.
                InitControlPanel();
                _frmKernel.FocusTabControl();

                // Tracking stops and restarts only when the modality class changes; the first
                // activation only starts it.
                if (!string.IsNullOrEmpty(_currentTmClasstypeName))
                {
                    if (_currentTmClasstypeName != tm.ClassType.Name)
                    {
                        _frmKernel.TrackTmStop();
                        _frmKernel.TrackTmStart(_currentPlugin.ClassType.Name, tm.ClassType.Name);
                    }
                }
                else
                {
                    _frmKernel.TrackTmStart(_currentPlugin.ClassType.Name, tm.ClassType.Name);
                }

                // Stored last, so an exception earlier leaves the previous name for the next
                // comparison.
                _currentTmClasstypeName = tm.ClassType.Name;
            }
            finally
            {
                _insideTmChange = false;
            }

        }

        private void frmKernel_ControlPanelVisibilityChanged(object sender, EventArgs e)
        {
            if (_service == null)
                return;

            // Both the MO and the CP contents count as an active control panel; the plugin is
            // connected or disconnected to match.
            var controlPanelActive = _frmKernel.TaskPaneContent == TaskPaneContent.MO || _frmKernel.TaskPaneContent == TaskPaneContent.CP;

            if (_service.ActivePlugin != null)
            {
                try
                {
                    _service.ActivePlugin.ConnectionState = controlPanelActive ? ConnectionStates.Connected : ConnectionStates.NotConnected;
                }
                catch (Exception ex)
                {
                    // License exceptions of that type are only logged; any other failure is shown
                    // to the user.
                    if (ex is JalvetroLicenseException)
                    {
                        // skip this error
                        OdsTrace.Instance.WriteInfo(ex.ToString());
                    }
                    else
                    {
                        ExceptionHandler.ShowExceptionDialog(ex);
                    }
                }
            }

            // The previous device's battery display is cleared and its event unsubscribed before
            // Device is replaced, so only one device is listened to at a time.
            if (Device != null)
            {
                _frmKernel.SetBatteryLevel(0, null);
                Device.BatteryLevelChanged -= device_BatteryLevelChanged;
            }

            Device = _service.ActivePlugin != null ? _service.ActivePlugin.MeasurementDevice : null;

            // The new device is shown and listened to only while the panel is active.
            if (controlPanelActive && Device != null)
            {
                if (Device.Name != _deviceName)
                {
                    _frmKernel.ShowDeviceName(Device.Name);
                    _deviceName = Device.Name;
                }
                _frmKernel.SetBatteryLevel(Device.BatteryLevel, Device.Name);
                Device.BatteryLevelChanged += device_BatteryLevelChanged;
            }
        }

        void device_BatteryLevelChanged(object sender, EventArgs e)
        {
            // Ignores late events after Device has been cleared.
            if (Device == null) return;
            _frmKernel.SetBatteryLevel(Device.BatteryLevel, Device.Name);
        }

        private void PopulateNavigator()
        {
            // Plugins are removed before the service check, so without a service the navigator is
            // left empty.
            _frmKernel.RemovePlugins();

            if (_service == null)
                return;

            foreach (Plugin p in _service.Plugins)
            {
                if (p.Visible)
                {
                    try
                    {
                        // A plugin whose assembly is missing is logged and skipped; the remaining
                        // plugins are still added.
                        _frmKernel.AddPlugin(p, p.TestModalities);
                    }
                    catch (FileNotFoundException e)
                    {
                        OdsTrace.Instance.WriteWarning("Configured plugin assembly not found: " + e.Message);
                    }
                }
            }
        }

        public Control Form
        {
            get
            {
                // The kernel form, or null in unit tests and after Dispose.
                return _frmKernel;
            }
        }

        protected internal void OnActivate()
        {
            // Only fires when not already active and a handler exists; without a handler the state
            // stays inactive, so a later call can still fire the event.
            if (!_activated && Activate != null)
            {
                var menuEnabled = _frmKernel.UpdateMenu();
                OdsTrace.Instance.WriteInfo("Activate Menu, enabled state=" + menuEnabled);
                Activate(this, EventArgs.Empty);
                _activated = true;
            }
        }

        public event EventHandler Activate;

        protected internal void OnDeactivate()
        {
            // Only fires when active and a handler exists, and only then clears the state.
            if (_activated && Deactivate != null)
            {
                Deactivate(this, EventArgs.Empty);
                _activated = false;
            }
        }

        public event EventHandler Deactivate;

        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs its body only once, since _disposing is set inside. Each teardown step has its own
        /// try block, so a failure is logged and the later steps still run. The order matters:
        /// settings are saved while the service still exists, the service is torn down before the
        /// print cache, and the form is disposed last.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing && !_disposing)
            {
                // No progress window is shown for an IMC server. _service is read here before its
                // null check further down.
                var showProgress = !_service.RunningMode.ImcServer;

                var complete = new ManualResetEvent(false);
                var progressEnded = new ManualResetEvent(false);
                _disposing = true;
                UserSaveFileName = null;
                try
                {
                    SaveSettings(showProgress);
                }
                catch (Exception e)
                {
                    OdsTrace.Instance.WriteError("Dispose - step 1" + ServiceInterface.CreateExceptionString(e, false));
                }

                try
                {
                    SafeDispose(frmSplash);
                    frmSplash = null;
                }
                catch (Exception e)
                {
                    OdsTrace.Instance.WriteError("Dispose - step 2" + ServiceInterface.CreateExceptionString(e, false));
                }

                try
                {
                    OnDeactivate();
                }
                catch (Exception e)
                {
                    OdsTrace.Instance.WriteError("Dispose - step 3" + ServiceInterface.CreateExceptionString(e, false));
                }

                // A pool thread advances a progress bar up to 160 times, one step per 0.25 s, so
                // it runs at most 40 s. It ends early once complete is signalled and then signals
                // progressEnded. Its exceptions are swallowed.
                if (showProgress)
                {
                    // Display some progress
                    ThreadPool.QueueUserWorkItem((e) =>
                    {
                        // Names the thread only if it has no name yet, since a thread name can be
                        // set only once.
                        if (System.Threading.Thread.CurrentThread.Name == null)
                            System.Threading.Thread.CurrentThread.Name = "Kernel.UI.Process.Process.progress";

                        try
                        {
                            const int count = 160;
                            var time = TimeSpan.FromSeconds(0.25);
                            using (var p = new ShowProgress(count, true))
                            {
                                for (int i = 0; i < count; i++)
                                {
                                    if (complete.WaitOne(time, false))
                                        break;
                                    p.Progress();
                                }
                            }
                            progressEnded.Set();
                        }
                        catch
                        {
                        }
                    });
                }

                try
                {
                    if (_service != null)
                    {
                        // A leftover backup file is deleted on a normal shutdown.
                        var existingBackup = Service.ExistingBackup;
                        if (existingBackup != null)
                        {
                            File.Delete(existingBackup);
                        }

                        // The NOAH handler is removed and plugins are freed before the service is
                        // disposed, and the static field is cleared last.
                        _service.NoahNotification -= service_NoahNotification;
                        _service.FreePlugins();
                        _service.Dispose();
                        FreeServiceListeners();
                        _service = null;
                    }
                }
                catch (Exception e)
                {
                    OdsTrace.Instance.WriteError("Dispose - step 4" + ServiceInterface.CreateExceptionString(e, false));
                }

                try
                {
                    // Only cached values that implement IDisposable are disposed; the dictionary
                    // itself is not cleared.
                    foreach (var value in _printElementCache.Values)
                    {
                        if (value is IDisposable)
                            ((IDisposable)value).Dispose();
                    }
                }
                catch (Exception e)
                {
                    OdsTrace.Instance.WriteError("Dispose - step 5" + ServiceInterface.CreateExceptionString(e, false));
                }

                try
                {
                    // The form is disposed on its own thread, then its handlers are removed. The
                    // trace log is closed here, as the last step of this block.
                    SafeDispose(_frmKernel);
                    OdsTrace.Instance.WriteInfo("SafeDispose(frmKernel) succeeded");
                    _frmKernel.LateInitialize -= frmKernel_LateInitialize;
                    _frmKernel.EarMenuOpened -= frmKernel_EarMenuOpened;
                    _frmKernel.EarChangeRequest -= frmKernel_EarChangeRequest;
                    FreeKernelFormListeners();
                    _frmKernel = null;
                    OdsTrace.Instance.WriteInfo("Last Log statment. Log is closed");
                    OdsTrace.Instance.Close();
                }
                catch (Exception e)
                {
                    OdsTrace.Instance.WriteError("Dispose - step 6" + ServiceInterface.CreateExceptionString(e, false));
                }

                // Stops the progress thread and waits at most 500 ms for it, so a stuck progress
                // window cannot hold up shutdown.
                complete.Set();
                progressEnded.WaitOne(500, false);
            }
        }

        static void SafeDispose(IDisposable o)
        {
            // Null is ignored. Objects that need marshalling are disposed on their owning thread
            // through Invoke, others directly on the calling thread.
            if (o == null)
            {
                return;
            }

            var invoker = o as ISynchronizeInvoke;

            if (invoker != null && invoker.InvokeRequired)
                // Dispose from owning thread
                invoker.Invoke(new SimpleMethod(o.Dispose), null);
            else
                // Free resources from calling thread
                o.Dispose();
        }

        private void service_Reconfigure(object sender, EventArgs e)
        {
            // The service asks for the configuration wizard in the same way as the menu item does.
            ExecuteCommand(new ConfigurationWizardCommand());
        }

        private void service_ConnectionStateChanged(object sender, EventArgs e)
        {
            ExecuteCommand(new ConnectionStateChangedCommand());
        }

        private void service_EarStateChanged(object sender, EventArgs e)
        {
            ExecuteCommand(new EarStateChangedCommand());
        }

        private void service_ExecutionStateChanged(object sender, EventArgs e)
        {
            ExecuteCommand(new ExecutionStateChangedCommand());
        }

        private void service_EndEditing(object sender, NotificationEngine.EndEditingEventArgs e)
        {
            // The command runs synchronously through ExecuteCommand, and its Canceled flag is
            // copied back so the service's end-editing request can be refused.
            var endEditingCommand = new EndEditingCommand(e.UserRequest, true, e.MeasurementDescription);

            ExecuteCommand(endEditingCommand);
            if (endEditingCommand.Canceled) e.Cancel = true;
        }

        internal void SaveSettings(bool showProgress = true)
        {
            // Each of the three saves is tried even if an earlier one fails. The variable ends up
            // holding the exception from the last failing step, which is rethrown after the
            // progress display is disposed. The progress is sized for four steps but moves at most
            // three times.
            Exception firstException = null;
            using (var progress = new ShowProgress(4, showProgress))
            {
                try
                {
                    Service.Configuration.Save(Service.Configuration.DefaultFilePath);
                    progress.Progress();
                }
                catch (Exception e)
                {
                    firstException = e;
                }

                try
                {
                    // Kernel options are written only when they have changed.
                    if (_service.Options.OptionsDirty)
                    {
                        _service.SaveKernelOptions();
                        progress.Progress();
                    }
                }
                catch (Exception e)
                {
                    firstException = e;
                }

                try
                {
                    _service.PersonalSettings.Save(_service.PersonalSettings.DefaultFilePath);
                    progress.Progress();
                }
                catch (Exception e)
                {
                    firstException = e;
                }
            }
            if (firstException != null) throw firstException;
        }

        public bool CanExit(bool canCancel)
        {
            // A granted exit stays granted: later calls do not ask again.
            if (exitIsAlreadyGranted) return true;

            // Requires that nothing is executing; the user may then be asked to end editing, and
            // canCancel controls whether that can be refused.
            exitIsAlreadyGranted = !_service.Executing && _service.CanEndEditing(false, canCancel, "");
            return exitIsAlreadyGranted;
        }

        bool IKernelMain.CanExit()
        {
            // Called through the interface, the check is always cancellable.
            return CanExit(true);
        }

        private void service_MinimizeFormState(object sender, EventArgs e)
        {
            ExecuteCommand(new SetKernelFormVisibilityCommand(false));
        }

        /// <summary>
        /// Shows the control panel again when the active plugin is still connected, makes the
        /// current view visible, and then shows the kernel form.
        /// </summary>
        private void service_RestoreFormState(object sender, EventArgs e)
        {
            // When a modal dialog is closed, the focus may go to another process.
            // When the Kernel window is re-opened (e.g. OPTIONS cog wheel) we should make sure it is given the focus.
            if (_service.ActivePlugin.ConnectionState == ConnectionStates.Connected)
            {
                _frmKernel.TaskPaneContent = TaskPaneContent.CP;
            }

            if (_frmKernel.FormView != null)
            {
                _frmKernel.FormView.Visible = true;
            }

            ExecuteCommand(new SetKernelFormVisibilityCommand(true));
        }

        private void frmKernel_TaskPaneContentChanged(object sender, EventArgs e)
        {
            // Only the mapped contents send a notification, using the fixed code 9653; MO and
            // unmapped values send nothing.
            _oldContent = _frmKernel.TaskPaneContent;

            var id = GetNotificationId(_frmKernel.TaskPaneContent);
            if (id != null && Service != null)
                Service.SendNotification(9653, id.Value);
        }

        private static NotificationId? GetNotificationId(TaskPaneContent tpc)
        {
            // None maps to hidden; CP, RT and PT map to visible; MO and any other value map to
            // null.
            switch (tpc)
            {
                case TaskPaneContent.None:

                    return NotificationId.TaskPaneContentHidden;

                case TaskPaneContent.CP:

                    return NotificationId.TaskPaneContentVisible;

                case TaskPaneContent.MO:

                    return null;

                case TaskPaneContent.RT:
                case TaskPaneContent.PT:

                    return NotificationId.TaskPaneContentVisible;

                default:
                    return null;
            }
        }

        private void frmKernel_LateInitialize(object sender, EventArgs e)
        {
            // A late initialisation after disposal has begun is ignored.
            if (_disposing) return;
            Initialize();
        }

        private void frmKernel_EarMenuOpened(object sender, EventArgs e)
        {
            // Fills the ear menu from the active modality's valid ear states; an active modality
            // must exist when the menu opens.
            _frmKernel.SetValidEarStates(Service.ActiveTestModality.ValidEarStates);
        }

        private void frmKernel_EarChangeRequest(object sender, EventArgs e)
        {
            // Ear changes are allowed unless the active modality answers otherwise.
            var allow = GetPluginAnswer() == YesNo.Yes;
            _frmKernel.SetAllowEarChange(allow);
        }

        YesNo GetPluginAnswer()
        {
            // With no service or no active modality the ear change is allowed.
            if (Service == null || Service.ActiveTestModality == null)
                return YesNo.Yes;

            // Ask plugin
            return Service.ActiveTestModality.AnswerQuestion(Question.IsEarChangeAllowed);
        }

        /// <summary>
        /// Both window handle members throw; callers must use KernelControl and KernelMenu instead.
        /// </summary>
        public IntPtr Handle { get { throw new NotSupportedException(); } }
        IntPtr IKernelMain.KernelMenu { get { throw new NotSupportedException(); } }

        public Control KernelControl { get { return Form; } }
        public Menu KernelMenu { get { return _frmKernel.MainMenu; } }
        public Menu KernelMenuDeactive { get { return _frmKernel.DeactiveMenu; } }

        public Menu Menu { get { return _frmKernel.MainMenu; } }

        public void Open(string fileName)
        {
            // Only stores the name; the file is opened by Initialize and also suppresses the
            // automatic control panel and client-details prompts.
            _fileName = fileName;
        }

        private void service_MeasurementDataChanged(object sender, EventArgs e)
        {
            ExecuteCommand(new MeasurementDataChangedCommand());
        }
        #endregion

        #region Core Command Execution
        void frmKernel_Command(object sender, CommandEventArgs e)
        {
            // Commands from the form, the service and UI requests all arrive here.
            ExecuteMenuCommand(e);
        }

        /// <summary>
        /// Maps each MenuCommand to the command type that handles it; it is built on first
        /// dispatch.
        /// </summary>
        Hashtable htCommand = null;
        void initializeHashtable()
        {
            // A Hashtable raises an error on duplicate keys, so each MenuCommand may appear only
            // once in this list.
            htCommand = new Hashtable();
            htCommand.Add(MenuCommand.NewSession, typeof(NewSessionCommand));
            htCommand.Add(MenuCommand.Open, typeof(OpenCommand));
            htCommand.Add(MenuCommand.Save, typeof(SaveCommand));
            htCommand.Add(MenuCommand.SaveAs, typeof(SaveAsCommand));
            htCommand.Add(MenuCommand.PrintToPDF, typeof(PrintToPdfCommand));
            htCommand.Add(MenuCommand.PageSetup, typeof(PageSetupCommand));
            htCommand.Add(MenuCommand.PrintPreview, typeof(PrintPreviewCommand));
            htCommand.Add(MenuCommand.Print, typeof(PrintCommand));
            htCommand.Add(MenuCommand.PrintSetup, typeof(PrintSetupCommand));
            htCommand.Add(MenuCommand.ExportSettings, typeof(ExportSettingsCommand));
            htCommand.Add(MenuCommand.ImportSettings, typeof(ImportSettingsCommand));
            htCommand.Add(MenuCommand.Client, typeof(ClientDetailsCommand));
            htCommand.Add(MenuCommand.Copy, typeof(CopyCommand));
            htCommand.Add(MenuCommand.Redo, typeof(RedoCommand));
            htCommand.Add(MenuCommand.Undo, typeof(UndoCommand));
            htCommand.Add(MenuCommand.TestSelector, typeof(TestSelectorCommand));

            htCommand.Add(MenuCommand.ActiveTestModality, typeof(ActiveTestModalityCommand));
            htCommand.Add(MenuCommand.ToggleEar, typeof(ToggleEarCommand));
            htCommand.Add(MenuCommand.SetEar, typeof(SetEarCommand));
            htCommand.Add(MenuCommand.Stop, typeof(StopCommand));
            htCommand.Add(MenuCommand.Options, typeof(OptionsCommand));
            htCommand.Add(MenuCommand.ReportsSelector, typeof(ReportsSelectorCommand));
            htCommand.Add(MenuCommand.CloseOptions, typeof(CloseOptionsCommand));
            htCommand.Add(MenuCommand.ToolsSeverityOverlay, typeof(ToolsSeverityOverlayCommand));
            htCommand.Add(MenuCommand.Configuration, typeof(ConfigurationWizardCommand));
            htCommand.Add(MenuCommand.Reports, typeof(ReportsCommand));
            htCommand.Add(MenuCommand.PrintUsingWysiwyg, typeof(TogglePrintUsingWysiwyg));
            htCommand.Add(MenuCommand.UpdatePrintUsingWysiwygFromReportPreview, typeof(UpdatePrintUsingWysiwyg));
            htCommand.Add(MenuCommand.Help, typeof(WhatsNewCommand));
            htCommand.Add(MenuCommand.ShowHiddenDialogs, typeof(ShowHiddenDialogsCommand));
            htCommand.Add(MenuCommand.AboutDialog, typeof(AboutBoxCommand));
            htCommand.Add(MenuCommand.Remerge, typeof(RemergeCommand));
            htCommand.Add(MenuCommand.Tray, typeof(TrayModeCommand));
        }

        internal void ExecuteMenuCommand(CommandEventArgs e)
        {
            if (htCommand == null)
                initializeHashtable();

            // Unknown commands are ignored and e.Result is left unchanged.
            if (!htCommand.ContainsKey(e.Command))
                return;

            Type currentType = (Type)htCommand[e.Command];
            // A new command object is created for each dispatch, so commands keep no state between
            // menu clicks.
            var command = GetCommand(currentType);

            // The argument is passed only when both the event args and the command support it;
            // otherwise the plain variant runs and any argument is dropped.
            if (e is CommandEventArgsEx && command is ICommandEx)
            {
                var data = ((CommandEventArgsEx)e).Args;
                ExecuteCommand((ICommandEx)command, data);
            }
            else
            {
                ExecuteCommand(command);
            }

            // Only commands with a result report one; all others set e.Result to null.
            e.Result = ((command is ICommandWithResult) ? ((ICommandWithResult) command).Result : null);
        }

        internal ICommand GetCommand(Type commandType)
        {
            // GetConstructor with an empty type list finds only a public parameterless
            // constructor; a command type without one causes the NullReferenceException below.
            var ci = commandType.GetConstructor(Type.EmptyTypes);
            if (ci == null)
                throw new NullReferenceException("constructorinfo is null");

            return (ICommand)ci.Invoke(null);
        }

        internal void ShowPageSetupDialog()
        {
            // In order to use the PageSetup dialog we need to create an
            // Internet Explorer Control. Expect problems when using the
            // WebBrowserExtended (SecurityOption.None). This is because IE will
            // try to ask the user _in_ the control box too...
            // WORKAROUND: create invisible IE control.
            var ie = BrowserHandler.GetInstance(_frmKernel).WebBrowser;
            // The browser is parented to the kernel form and loads about:blank; the dialog opens
            // only once that page has loaded.
            ie.Parent = _frmKernel;
            ie.DocumentCompleted += ShowPageSetup_DocumentCompleted;
            ie.Url = new Uri("about:blank");
        }

        private static void ShowPageSetup_DocumentCompleted( object sender, WebBrowserDocumentCompletedEventArgs e )
        {
            WebBrowser ie = (WebBrowser)sender;
            // Unsubscribes first, so the dialog opens only once for this navigation.
            ie.DocumentCompleted -= ShowPageSetup_DocumentCompleted;

            // The IEPageSetupSafer is created before the dialog opens and persists its options
            // after the dialog closes, then it is disposed.
            IEPageSetupSafer pss = new IEPageSetupSafer();
            ((WebBrowser)sender).ShowPageSetupDialog();
            pss.PersistOptions();
            pss.Dispose();
        }

        #endregion

        #region Delegate for thread synchronization

        /// <summary>
        /// Delegate shapes used with Invoke when commands or disposal must be marshalled to the
        /// form's thread.
        /// </summary>
        private delegate void SimpleDelegate();
        private delegate void DelegateWithArgs(object args);
        private delegate void SimpleMethod();
        #endregion
    }
}
