// The engine's BootstrapperApplicationFactory creates the bootstrapper application named here.
[assembly: Microsoft.Tools.WindowsInstallerXml.Bootstrapper.BootstrapperApplication(typeof(Jaltatec.Bootstrapper.ZalriVioBA))]

namespace Jaltatec.Bootstrapper
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Configuration;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Security;
    using System.Security.Principal;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Windows;
    using System.Windows.Threading;
    using System.Xml.Linq;

    using GalaSoft.MvvmLight.Threading;

    using Unity;
    using Unity.Configuration;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
    using Microsoft.Win32;

    using Jaltatec.Bootstrapper.Configuration;
    using Jaltatec.Bootstrapper.InstallerLayout;
    using Jaltatec.Bootstrapper.Mainview;

    /// <summary>
    /// Custom JaltatecInstaller bootstrapper application.
    /// </summary>
    public class ZalriVioBA : BootstrapperApplication, IInstallerEngine, IApplicationDataProvider, IBootstrapperEvents
    {
        /// <summary>
        /// Name of the license agreement payload variable.
        /// </summary>
        public const string LicenseAgreement = "LicenseAgreement";

        /// <summary>
        /// Name of the SpeechMaterial payload variable.
        /// </summary>
        public const string SpeechMaterial = "SpeechMaterial";

        /// <summary>
        /// Suffix of payload variables that hold payload properties.
        /// </summary>
        public const string WixPayloadProperties = "WixPayloadProperties";

        /// <summary>
        /// Suffix of payload variables that hold package properties.
        /// </summary>  
        public const string WixPackageProperties = "WixPackageProperties";

        /// <summary>
        /// Namespace of the xml elements in the Application data of the bootstrapper application.
        /// </summary>
        public static readonly XNamespace ManifestNamespace = "http://schemas.microsoft.com/wix/2010/BootstrapperApplicationData";

        /// <summary>
        /// Name of the xml element in the Package properties in the Application data that holds post install action.
        /// </summary>
        public static string PostInstallActionElementName = "PostInstallAction";

        /// <summary>
        /// Name of the xml element in the Package properties in the Application data that holds visibility state of the package.
        /// </summary>
        public static string PackageVisibility = "PackageVisibility";

        /// <summary>
        /// Name of the xml element in the Package properties in the Application data that holds names of editable properties.
        /// </summary>  
        public static string EditableProperties = "EditableProperties";

        /// <summary>
        /// Name of the xml element in the Package properties in the Application data that holds directories user can select for installing to.
        /// </summary>  
        public static string EditableDirectories = "EditableDirectories";

        /// <summary>
        /// List of loaded packages
        /// </summary>
        public static List<PackageVM> LoadedPackages = new List<PackageVM>();

        /// <summary>
        /// The dependency injection container.
        /// </summary>
        protected IUnityContainer UnityContainer;

        private TimeSpan _timeAwaited = TimeSpan.Zero;

        private string[] _secureVariableNames;

        private EngineLogWrapper _engineLogWrapper;

        private DateTime _workerStartTimeStamp;

        private BackgroundWorker _uacbackgroundWorker;
        private bool _isElevated;

        /// <summary>
        /// Initializes a new instance of the <see cref="ZalriVioBA"/> class.
        /// </summary>
        public ZalriVioBA()
            : this(null)
        {
        }
        
        internal ZalriVioBA(IUnityContainer container = null)
        {
            // The pause happens only when no debugger is attached and the BREAKONLAUNCH
            // environment variable equals "TRUE" exactly, case included; the message box blocks
            // construction so a debugger can be attached before anything else runs.
            if (!Debugger.IsAttached && Environment.GetEnvironmentVariable("BREAKONLAUNCH") == "TRUE")
            {
                System.Windows.MessageBox.Show("Now is a good time to attach Visual Studio 2017..");
            }

            // A container passed in is used as given; otherwise a new one is built and filled by
            // UnityConfig before the custom action configuration is loaded into it.
            this.UnityContainer = container ?? UnityConfig.SetupContainer(new UnityContainer());

            // This must run before BuildUp so that registrations from customactions.unity.config
            // exist when this instance's dependencies are injected.
            this.LoadCustumActionsConfig();

            // BuildUp injects into this already-created instance, because the engine, not the
            // container, constructed it.
            this.UnityContainer.BuildUp(this);

            // The custom actions follow the engine's events from here on: the engine raises
            // Startup (the start actions, e.g. DetectNoah) before Run checks the install conditions.
            this.UnityContainer.Resolve<BootStrapperCustomActions>();

            // The engine is set only after construction, so the wrapper asks for it when it logs.
            this._engineLogWrapper = new EngineLogWrapper(() => this.Engine);
        }

        /// <summary>
        /// Registers this instance in the container, then adds any unity section from
        /// customactions.unity.config beside the assembly. If the file has no such section,
        /// GetSection gives null and only the instance registration is added.
        /// </summary>
        private void LoadCustumActionsConfig()
        {
            // AssemblyDirectory comes from the assembly's CodeBase, so the file is looked for next
            // to this assembly, not in the process's working directory.
            var customActionsConfigPath = AssemblyDirectory + "\\customactions.unity.config";

            var fileMap = new ExeConfigurationFileMap() { ExeConfigFilename = customActionsConfigPath };
            System.Configuration.Configuration customActionConfig = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);

            var unidataConfigSection = (UnityConfigurationSection)customActionConfig.GetSection(UnityConfigurationSection.SectionName);
            // The generic RegisterInstance infers ZalriVioBA here, so types resolved from the
            // container that ask for this class receive this same object.
            this.UnityContainer.RegisterInstance(this);

            if (unidataConfigSection != null)
            {
                this.UnityContainer.LoadConfiguration(unidataConfigSection);
            }
        }

        /// <summary>
        /// Gets the directory of the executing assembly.
        /// </summary>
        public static string AssemblyDirectory
        {
            // CodeBase is a file URI whose path is escaped, so it is unescaped (for example %20
            // back to a space) before the directory part is taken.
            get
            {
                var uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                return Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            }
        }

        /// <inheritdoc/>
        public Dictionary<string, string> OverrideableVariablesList { get; private set; }

        /// <inheritdoc/>
        public string BundleDisplayName { get; private set; }

        /// <summary>
        /// Gets a instance of bootstrapper dispatcher.
        /// </summary>
        public static Dispatcher BootstrapperDispatcher { get; private set; }

        /// <inheritdoc/>
        public InstallationState InstallState { get; set; }

        /// <inheritdoc/>
        public bool Canceled { get; set; }

        /// <inheritdoc/>
        public IConfigFileAccess ConfigFileAccess { get; set; }

        /// <inheritdoc/>
        public virtual XElement ApplicationData
        {
            get
            {
                // Unlike AssemblyDirectory, this uses the assembly's Location. The XML is read
                // again through ConfigFileAccess on every access to this property, and the engine
                // must already be set because the result is logged through it.
                string pathFile = Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), "BootstrapperApplicationData.xml");
                string message = File.Exists(pathFile) ? $"ZALRORIO. ApplicationData. Loading from file {pathFile}" : $"ZALRORIO. ApplicationData. The file {pathFile} does not exist.";
                this.Engine.Log(LogLevel.Standard, message);
                Trace.WriteLine(message);
                return this.ConfigFileAccess.Load(pathFile);
            }
        }

        /// <inheritdoc/>
        public string FormatString(string fmtString)
        {
            // Hands the string to the engine, which expands [Variable] references against its
            // current variables.
            return this.Engine.FormatString(fmtString);
        }

        /// <inheritdoc/>
        public string EscapeString(string stringToEscape)
        {
            return this.Engine.EscapeString(stringToEscape);
        }

        /// <inheritdoc/>
        public bool EvaluateCondition(string stringToEvaluate)
        {
            // The condition is logged before and after evaluation, so a failing evaluation still
            // leaves the input in the log.
            this._engineLogWrapper.LogAndTrace($"ZALRORIO. EvaluateCondition: {stringToEvaluate}");
            bool result = this.Engine.EvaluateCondition(stringToEvaluate);
            this._engineLogWrapper.LogAndTrace($"ZALRORIO. EvaluateCondition: {stringToEvaluate} returned {result}");
            return result;
        }

        /// <inheritdoc/>
        public void SetVariable(string variableName, long value)
        {
            // Numeric variables are written straight to the engine with no logging or secure
            // handling.
            this.Engine.NumericVariables[variableName] = value;
        }

        /// <inheritdoc/>
        public void SetVariable(string variableName, string value)
        {
            // Names listed in SecureCustomProperties go into the engine as a SecureString; every
            // other name goes through SetEngineStringVariable, which logs the value in plain text
            // at Verbose level.
            if (this.IsSecureVariableName(variableName))
            {
                SecureString securePassword = new SecureString();

                // The SecureString is filled one character at a time; the plain value is never
                // written to the log on this path.
                value.ToList().ForEach(c => securePassword.AppendChar(c));
                this.Engine.SecureStringVariables[variableName] = securePassword;
            }
            else
            {
                SetEngineStringVariable(variableName, value);
            }
        }

        /// <summary>
        /// Logs name and value at Verbose level before storing, so it should only be reached for
        /// names that are not secure, as SetVariable ensures.
        /// </summary>
        private void SetEngineStringVariable(string variableName, string value)
        {
            this.Engine.Log(LogLevel.Verbose, $"ZALRORIO. String variable = {variableName}, value = {value}");
            this.Engine.StringVariables[variableName] = value;
        }

        /// <inheritdoc/>
        public void SetVariable(string variableName, Version value)
        {
            // Version variables are written directly, like numeric ones.
            this.Engine.VersionVariables[variableName] = value;
        }

        /// <inheritdoc/>
        public void Detect(IntPtr hwndParent)
        {
            // Logs, then starts engine detection; results arrive through the Detect* events
            // forwarded below.
            this.Engine.Log(LogLevel.Verbose, "ZALRORIO. Detect.");
            this.Engine.Detect(hwndParent);
        }

        /// <inheritdoc/>
        public void Plan(LaunchAction action)
        {
            // The requested action is logged before the engine plans it, so the log shows which
            // action was planned.
            this.Engine.Log(LogLevel.Verbose, $"ZALRORIO. Plan. action = {action}.");
            this.Engine.Plan(action);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user has administrator privileges on the system.
        /// </summary>
        public bool IsElevated
        {
            get
            {
                // && binds tighter than ||, so this is true when the flag was set, or when the
                // engine reports WixBundleElevated as 1 and the process token is also in the
                // Administrators role.
                return this._isElevated || this.Engine.NumericVariables["WixBundleElevated"] == 1L && DoesTheUserHaveAdministratorPrivileges();
            }
            // Once set to true, the getter returns true without rechecking the engine variable.
            set => this._isElevated = value;
        }

        /// <inheritdoc/>
        public void Apply(IntPtr hwndParent)
        {
            // Logs, then lets the engine carry out the current plan.
            this.Engine.Log(LogLevel.Verbose, "ZALRORIO. Apply.");
            this.Engine.Apply(hwndParent);
        }

        /// <inheritdoc/>
        public int SendEmbeddedProgress(int dwProgressPercentage, int dwOverallProgressPercentage)
        {
            // The engine's return code is passed back unchanged, so callers can act on it.
            string message = $"ZALRORIO. Progress. Percentage = {dwProgressPercentage}. Overall = {dwOverallProgressPercentage}";
            this.Engine.Log(LogLevel.Verbose, message);
            return this.Engine.SendEmbeddedProgress(dwProgressPercentage, dwOverallProgressPercentage);
        }

        /// <inheritdoc/>
        protected override void Run()
        {
            // The resume type is logged first, because a reboot resume changes the install path
            // taken further down.
            this.Engine.Log(LogLevel.Standard, "ZalriVioBA ResumeType:" + this.Command.Resume.ToString());

            Application app = Application.Current;
            if (app != null)
            {
                // Only IOException is handled: its full text is shown in a message dialog and the
                // exception is marked handled so the dispatcher keeps running. Every other
                // unhandled exception is left to the default handling.
                app.DispatcherUnhandledException += (sender, args) =>
                {
                    if (args.Exception is IOException)
                    {
                        string exceptionString = args.Exception.ToString();

                        var msgVM = new MessageBoxWindowVM
                        {
                            Text = exceptionString
                        };

                        var okdialog = this.UnityContainer.Resolve<IDialog<MessageBoxWindow, MessageBoxWindowVM>>();
                        okdialog.ShowDialog(msgVM, IntPtr.Zero);

                        args.Handled = true;
                    }
                };
            }

            // Captures the current dispatcher for the MvvmLight helper, which OnElevate uses
            // through CheckBeginInvokeOnUI to raise ElevationSuccedded on this thread.
            DispatcherHelper.Initialize();

            // Stored for WorkerOnDoWork, which marshals elevation checks onto this thread, and for
            // StartRunning, which shuts it down.
            BootstrapperDispatcher = Dispatcher.CurrentDispatcher;

            SplashScreenWithConditionCheck splashScreen = this.UnityContainer.Resolve<SplashScreenWithConditionCheck>();
            var splashScreenVM = splashScreen.DataContext as SplashScreenWithConditionCheckVM;
            // A non-null Message means the splash screen's install condition check failed. The
            // dialog is shown only outside embedded mode, and the bundle then quits with -1 before
            // any other UI is created.
            if (splashScreenVM.Message != null)
            {
                this.Engine.Log(LogLevel.Error, "Install condition net met: " + splashScreenVM.Message);
                if (this.Command.Display != Display.Embedded)
                {
                    splashScreen.ShowDialog();
                }

                this.Engine.Quit(-1);
                return;
            }

            this._engineLogWrapper.LogAndTrace("ZALRORIO. Launching custom ZalriVioBA UX");

            Window window = null;
            // The Command is registered before any view is resolved, so views built from the
            // container can receive it.
            this.UnityContainer.RegisterInstance(this.Command);
            // Initialize runs before ParseCommandLine, so OverrideableVariablesList holds values
            // from before any NAME=value command-line argument is applied.
            this.Initialize();
            var launchType = this.ParseCommandLine();
            // Only logged here; the reboot case is acted on later, in the model flag and in the
            // auto-install branch.
            if (this.Command.Resume == ResumeType.Reboot)
            {
                this.Engine.Log(LogLevel.Standard, "ZalriVioBA was started with ResumeType.Reboot.");
            }

            // If we dont wait eveything breaks.
            Thread.Sleep(7000);
            // Help quits with 0, Configure shows the configuration view, and both uninstall kinds
            // are refused. Unknown falls through into the install path together with Install and
            // InstallSilent.
            switch (launchType)
            {
                case LaunchType.Help:
                    this.Engine.Quit(0);
                    return;
                case LaunchType.Configure:
                    window = this.UnityContainer.Resolve<ConfigView>().Initialize();
                    break;
                case LaunchType.Uninstall:
                case LaunchType.UninstallSilent:
                    this.HandleAttemptToUninstall();
                    return;
                case LaunchType.Unknown:

                    // NOBREAK
                case LaunchType.Install:
                case LaunchType.InstallSilent:
                    {
                        // When the bundle is not running elevated, the install path relaunches the
                        // executable with the runas verb and this process stops here.
                        if (this.Engine.NumericVariables["WixBundleElevated"] != 1L)
                        {
                            this.RelaunchElevated();
                            return;
                        }

                        // The view model is read from the window's DataContext; the flags set
                        // below must be in place before model.Initialize runs.
                        window = this.UnityContainer.Resolve<MainView>();
                        var model = window.DataContext as MainViewModel;

                        if (this.Command.Resume == ResumeType.Reboot)
                        {
                            model.LaunchedFromReboot = true;
                        }

                        // Embedded display and an install launched with /qb or /qn both make the
                        // model install silently.
                        if (this.Command.Display == Display.Embedded || launchType == LaunchType.InstallSilent)
                        {
                            model.IsInstallSilent = true;
                        }

                        model?.Initialize();

                        // If the model asks to quit during initialization, Run returns before the
                        // splash screen is closed and before the dispatcher is started.
                        if (model != null && model.ForceQuit)
                        {
                            return;
                        }

                        // Detection is started now and again once the window has loaded, so a
                        // second set of detect results arrives after the view is live.
                        window.Loaded += (sender, args) =>
                            {
                                this.Engine.Detect();
                            };
                        this.Engine.Detect();
                        break;
                        
                    }
            }

            // Reached by Configure and by the install path; every other branch has already
            // returned.
            this.Engine.CloseSplashScreen();

            // A null window, possible here only when ConfigView.Initialize returns null, ends the
            // bundle with exit code 0.
            if (window == null)
            {
                this.Engine.Quit(0);
                return;
            }
            
            // Overwrites the flag with the role check alone, so from here on an administrator
            // process is reported as elevated without consulting WixBundleElevated.
            this.IsElevated = DoesTheUserHaveAdministratorPrivileges();

            if (this.IsElevated)
            {
                // The reboot handling and the cache cleanup below apply only to interactive
                // installs (Install or Unknown), never to InstallSilent or Configure.
                if (launchType == LaunchType.Install || launchType == LaunchType.Unknown)
                {
                    // After a reboot resume, the EULA is marked accepted and the install starts at
                    // once, without waiting for the user.
                    if (this.Command.Resume == ResumeType.Reboot)
                    {
                        var viewModel = window.DataContext as MainViewModel;
                        viewModel.IsEulaAccepted = true;
                        viewModel.InstallExecute();
                    }
                    else
                    {
                        // On a fresh interactive install, stale cached copies of other bundles are
                        // removed before the window appears.
                        this.CleanupPackageCache();
                    }
                }
            }

            // Interactive runs show the window. Embedded or /qb, /qn runs detect again and start
            // the install directly, with no window shown.
            if (this.Command.Display != Display.Embedded && launchType != LaunchType.InstallSilent)
            {
                this.StartRunning(window);
            }
            else
            {
                this.Engine.Detect();

                (window.DataContext as MainViewModel)?.InstallExecute();
            }

            // When the dispatcher shuts down, cancellation is requested on the elevation poller if
            // OnElevate started one.
            Dispatcher.CurrentDispatcher.ShutdownStarted += (sender, args) =>
                {
                    this._uacbackgroundWorker?.CancelAsync();
                };
            // Blocks this thread until the dispatcher shuts down, for example when StartRunning's
            // Closed handler calls InvokeShutdown.
            Dispatcher.Run();

            // The exit code comes from the main view model's ActionResult. A window without a
            // MainViewModel, such as ConfigView, exits with 0.
            var mainView = window.DataContext as MainViewModel;

            if (mainView != null)
            {
                this.Engine.Quit((int)mainView.ActionResult);
            }
            else
            {
                this.Engine.Quit(0);
            }
        }

        /// <summary>
        /// Deletes every folder under ProgramData\Package Cache, except this bundle's own, that
        /// directly holds a file whose path contains "ZalriVioInstaller". The check is
        /// case-sensitive and does not look in subfolders.
        /// </summary>
        private void CleanupPackageCache()
        {
            // The existing summary gives the rule; the steps below first collect the matching
            // folders, then delete them.
            this.Engine.Log(LogLevel.Verbose, "Cleaning up package cahce for Jaltatec Installer");

            // The search root is the machine-wide application data folder plus "Package Cache",
            // for example C:\ProgramData\Package Cache on a default system.
            string executingBundleCachePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Package Cache");

            if (Directory.Exists(executingBundleCachePath))
            {
                // Each folder's last path segment is compared with this bundle's
                // WixBundleProviderKey, so the running bundle's own cache folder is always kept.
                var directories = from package in Directory.GetDirectories(executingBundleCachePath)
                    let directory = package.Split('\\').Last()
                    where directory != this.Engine.StringVariables["WixBundleProviderKey"]
                    select package;

                // Matching folders are gathered first, so the scan finishes before anything is
                // deleted.
                var directoriesToRemove = new List<string>();
                foreach (string dir in directories)
                {
                    // Contains is an ordinal, case-sensitive check on the full file path, and
                    // GetFiles lists only files directly in the folder.
                    var msiFile = Directory.GetFiles(dir).FirstOrDefault(f => f.Contains("ZalriVioInstaller"));
                    if (msiFile != null)
                    {
                        directoriesToRemove.Add(dir);
                    }
                }

                foreach (string dir in directoriesToRemove)
                {
                    // A failed delete is logged at Verbose level and skipped; the remaining
                    // folders are still tried.
                    try
                    {
                        Directory.Delete(dir, true);
                        this.Engine.Log(LogLevel.Verbose, $"Directory {dir} has been deleted.");
                    }
                    catch (Exception e)
                    {
                        this.Engine.Log(LogLevel.Verbose, $"Error deleting directory: {dir}. Errormessage: {e.Message}");
                    }
                }
            }
        }

        /// <summary>
        /// Relaunches this bundle through the runas verb and waits for the child to finish. The
        /// /RelaunchedElevated marker makes a second unelevated start stop with a message instead
        /// of launching again.
        /// </summary>
        private void RelaunchElevated()
        {
            // Both parts are read from engine variables: the folder the bundle was started from
            // and the executable name.
            string executablePath = Path.Combine(this.Engine.FormatString("[WixBundleSourceProcessFolder]"), this.Engine.FormatString("[BootstrapperExecutableName]"));
            // The marker found here means this process is already the relaunched copy and still is
            // not elevated, so it tells the user and quits with 0 instead of relaunching again.
            if (this.Command.GetCommandLineArgs().Any(c => c.Contains("RelaunchedElevated")))
            {
                System.Windows.Forms.MessageBox.Show(StringResources.YouMuseHaveAdminstratorPrivileges);
                this.Engine.Log(LogLevel.Error, "Installer executed without administrator privileges.");
                this.Engine.CloseSplashScreen();
                this.Engine.Quit(0);
                return;
            }

            // The runas verb asks Windows to start the process elevated, which brings up the UAC
            // prompt.
            var startInfo = new ProcessStartInfo() { Verb = "runas", FileName = executablePath };
            // Embedded runs get a leading /s; every original argument is re-quoted with
            // QuoteArgument, and the marker is appended last. For example, the args
            // INSTALLDIR=C:\My App and /passive give: "INSTALLDIR=C:\My App" /passive
            // /RelaunchedElevated.
            startInfo.Arguments = (this.Command.Display == Display.Embedded ? "/s " : string.Empty) + string.Join(" ", this.Command.GetCommandLineArgs().Select(QuoteArgument)) + " /RelaunchedElevated";

            try
            {
                // This process closes its splash screen, blocks until the elevated copy exits, and
                // then quits with 0 whatever the child's exit code was.
                var process = System.Diagnostics.Process.Start(startInfo);
                this.Engine.CloseSplashScreen();
                process.WaitForExit();
                this.Engine.Quit(0);
            }
            catch (Win32Exception)
            {
                // Process.Start throws Win32Exception when the elevated start is refused, and the
                // bundle then quits with -1.
                this.Engine.Log(LogLevel.Error, "Error: User didn't accept UAC dialog, or the dialog timed out (2 min timeout). Shutting down installer.");
                this.Engine.Quit(-1);
            }
        }

        /// <summary>
        /// Quotes one argument by the usual Windows command-line rules. A non-empty argument with
        /// no space, tab or quote is returned unchanged; an empty one becomes "".
        /// </summary>
        private static string QuoteArgument(string argument)
        {
            if (argument.Length > 0 && argument.IndexOfAny(new[] { ' ', '\t', '"' }) < 0)
            {
                return argument;
            }

            // Backslashes directly before a quote are doubled and the quote is escaped, so the
            // text say "hi" becomes say \"hi\" inside the quotes.
            string escaped = Regex.Replace(argument, @"(\\*)""", @"$1$1\""");
            // Trailing backslashes are doubled so they do not escape the closing quote added next;
            // for example C:\My Dir\ comes out as "C:\My Dir\\".
            escaped = Regex.Replace(escaped, @"(\\+)$", "$1$1");
            return "\"" + escaped + "\"";
        }

        /// <summary>
        /// Event is fired when elevatio did succeeded.
        /// </summary>
        public event EventHandler<ElevateEventArgs> ElevationSuccedded;

        /// <summary>
        /// Event is fired when elevation failed.
        /// </summary>
        public event EventHandler<ElevateEventArgs> ElevationFailed;

        /// <inheritdoc/>
        protected override void OnElevate(ElevateEventArgs args)
        {
            // The base class raises Elevate to its subscribers before the elevation check below.
            base.OnElevate(args);

            // If already elevated, success is raised at once on the UI thread and no poller is
            // started.
            if (IsElevated)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() => this.ElevationSuccedded?.Invoke(this, new ElevateEventArgs() { Result = Result.Ok }));

                return;
            }

            // The worker only polls; cancellation support lets the ShutdownStarted handler in Run
            // request a stop.
            this._uacbackgroundWorker = new BackgroundWorker
                                            {
                                                WorkerSupportsCancellation = true
                                            };

            this._uacbackgroundWorker.DoWork += this.WorkerOnDoWork;

            // The start time is recorded before the worker starts, so the first elapsed-time check
            // already measures from the elevation request.
            this._workerStartTimeStamp = DateTime.Now;
            this._uacbackgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a worker thread. Each pass reads IsElevated on the bootstrapper dispatcher at
        /// ApplicationIdle priority, so the engine is only touched from that thread and each pass
        /// waits for the UI to go idle.
        /// </summary>
        private void WorkerOnDoWork(object o, DoWorkEventArgs doWorkEventArgs)
        {
            var isElevated = false;
            var currentDispatcher = BootstrapperDispatcher;
            do
            {
                currentDispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() => isElevated = IsElevated));

                // The elapsed time is stored in a field and checked against the two-minute limit
                // in the loop condition.
                this._timeAwaited = DateTime.Now.Subtract(this._workerStartTimeStamp);

                if (isElevated)
                {
                    // On success the event is raised on the dispatcher thread and the worker ends
                    // without raising ElevationFailed.
                    currentDispatcher.Invoke(() => this.ElevationSuccedded?.Invoke(this, new ElevateEventArgs() { Result = Result.Ok }));
                    return;
                }
            }
            while (this._timeAwaited < TimeSpan.FromMinutes(2d) && doWorkEventArgs.Cancel == false);

            // Reached once two minutes have passed or the loop was told to cancel; failure is
            // reported with Result.Cancel.
            currentDispatcher.Invoke(() => this.ElevationFailed?.Invoke(this, new ElevateEventArgs() { Result = Result.Cancel }));
        }

        private void TimerOnTick(object o, EventArgs eventArgs)
        {
            try
            {
                long isElevatedValue = 0L;
                var dt = o as DispatcherTimer;
                this._timeAwaited += dt.Interval;
                dt.Dispatcher.Invoke(() => isElevatedValue = this.Engine.NumericVariables["WixBundleElevated"]);
                if (isElevatedValue == 1)
                {
                    dt.Dispatcher.Invoke(() => this.ElevationSuccedded?.Invoke(this, new ElevateEventArgs() { Result = Result.Ok }));
                    dt.Stop();
                    dt.Tick -= this.TimerOnTick;
                }
                else
                {
                    if (this._timeAwaited >= TimeSpan.FromMinutes(2d))
                    {
                        dt.Dispatcher.Invoke(() => this.ElevationFailed?.Invoke(this, new ElevateEventArgs() { Result = Result.Cancel }));
                        dt.Stop();
                        dt.Tick -= this.TimerOnTick;
                        return;
                    }

                    dt.IsEnabled = true;
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                throw;
            }
        }

        /// <summary>
        /// Closing the window shuts down the bootstrapper dispatcher, which ends Dispatcher.Run in
        /// Run so the exit code can be reported.
        /// </summary>
        private void StartRunning(Window view)
        {
            view.Closed += (sender, e) => { BootstrapperDispatcher.InvokeShutdown(); };
            view.Show();
        }

        /// <summary>
        /// Uninstall requests, silent or not, are logged and answered with exit code 0; nothing is
        /// removed.
        /// </summary>
        private void HandleAttemptToUninstall()
        {
            var message = "ZALRORIO. Suppressing attempt to uninstall. You cannot use this bootstrapper to uninstall software.";
            this._engineLogWrapper.LogAndTrace(message);
            this.Engine.Quit(0);
        }

        /// <summary>
        /// Checks the current process token. With UAC, an administrator's unelevated token is not
        /// in the Administrators role, so this is false until the process has been elevated.
        /// </summary>
        private static bool DoesTheUserHaveAdministratorPrivileges()
        {
            var windowsIdentity = WindowsIdentity.GetCurrent();
            var windowsPrincipal = new WindowsPrincipal(windowsIdentity);

            return windowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Every argument is logged with secure values masked, then each NAME=value argument is
        /// stored as an engine variable. Finally the launch type is decided from the switches or
        /// from the engine's action.
        /// </summary>
        private LaunchType ParseCommandLine()
        {
            var commandLineArgs = this.Command.GetCommandLineArgs();

            // Unanchored, so the first word characters followed by = anywhere in an argument
            // count; for example INSTALLDIR=C:\x gives Name INSTALLDIR and Value C:\x.
            var regex = new Regex(@"(?<! )(?<Name>\w+\d*)+=(?<Value>.*)");

            // The log is built from masked copies, so secure values are never logged; the real
            // values are used further down.
            var log = GetCommandLineLog(commandLineArgs.Select(argument => this.MaskSecureArgument(regex.Match(argument), argument)).ToArray());

            this._engineLogWrapper.LogAndTrace(log);

            foreach (var argument in commandLineArgs)
            {
                var match = regex.Match(argument);
                if (match.Success)
                {
                    // Goes through SetVariable, so names listed in SecureCustomProperties are
                    // stored as SecureString.
                    this.SetVariable(match.Groups["Name"].Value, match.Groups["Value"].Value);
                }
            }

            // quiet and uninstall may appear in any argument and in any order, and each match is
            // case-insensitive.
            var quietCommand = commandLineArgs.Any(cla => IsMatch(cla, @"[/-]+quiet"));
            var uninstallCommand = commandLineArgs.Any(cla => IsMatch(cla, @"[/-]+uninstall"));
            if (quietCommand & uninstallCommand)
            {
                return LaunchType.UninstallSilent;
            }

            // Configure, help and /qb or /qn are recognized only in the first argument; the same
            // switch in a later position is ignored here.
            if (commandLineArgs.Length > 0)
            {
                if (new Regex(@"[/-]+configure", RegexOptions.IgnoreCase).IsMatch(commandLineArgs[0]))
                {
                    return LaunchType.Configure;
                }

                if (new Regex(@"[/-]+help", RegexOptions.IgnoreCase).IsMatch(commandLineArgs[0]))
                {
                    return LaunchType.Help;
                }

                if (new Regex(@"[/-]+q[bn]", RegexOptions.IgnoreCase).IsMatch(commandLineArgs[0]))
                {
                    return LaunchType.InstallSilent;
                }
            }

            // Falls back to the engine's action, cast by numeric value. The first ten LaunchType
            // members must keep their order so that, for example, Install maps to the engine's
            // Install.
            return (LaunchType)this.Command.Action;
        }

        /// <summary>
        /// When the argument is a secure NAME=value, everything from the value on is replaced; for
        /// example PASSWORD=abc is logged as PASSWORD=*****.
        /// </summary>
        private string MaskSecureArgument(Match match, string argument)
        {
            return match.Success && this.IsSecureVariableName(match.Groups["Name"].Value) ? argument.Substring(0, match.Groups["Value"].Index) + "*****" : argument;
        }

        private bool IsSecureVariableName(string variableName)
        {
            // The list of secure names is read once, the first time it is needed after
            // SecureCustomProperties exists, and then cached.
            if (this._secureVariableNames == null && this.Engine.StringVariables.Contains("SecureCustomProperties"))
            {
                // The list is split on commas with no trimming, so "A,B" gives A and B, while "A,
                // B" gives A and " B". Names are compared exactly and case-sensitively.
                this._secureVariableNames = this.Engine.FormatString("[SecureCustomProperties]").Split(',');
            }

            return this._secureVariableNames != null && this._secureVariableNames.Contains(variableName);
        }

        /// <summary>
        /// Writes one argument per line between BEGINS and ENDS marker lines; ParseCommandLine
        /// passes copies with secure values masked.
        /// </summary>
        private static string GetCommandLineLog(string[] commandLineArgs)
        {
            StringBuilder log = new StringBuilder();
            log.AppendLine("ZALRORIO. Command line dump BEGINS.");
            for (int i = 0; i < commandLineArgs.Length; i++)
            {
                log.AppendLine($"{commandLineArgs[i]}");
            }

            log.AppendLine("ZALRORIO. Command line dump ENDS.");

            return log.ToString();
        }

        /// <summary>
        /// The pattern is case-insensitive and unanchored, so [/-]+quiet matches /quiet, --QUIET
        /// and any argument that contains them.
        /// </summary>
        private static bool IsMatch(string commandParameter, string queryString)
        {
            var regex = new Regex(queryString, RegexOptions.IgnoreCase);
            return regex.IsMatch(commandParameter);
        }

        /// <summary>
        /// Looks in string, then version, then numeric variables and takes the first that holds the
        /// name; a name found in none gives "". The value is then passed through FormatString, so
        /// [Other] references in it are expanded.
        /// </summary>
        private string GetVariableValue(string name)
        {
            string value = this.Engine.StringVariables.Contains(name) ? this.Engine.StringVariables[name]
                                : this.Engine.VersionVariables.Contains(name) ? this.Engine.VersionVariables[name].ToString()
                                : this.Engine.NumericVariables.Contains(name) ? this.Engine.NumericVariables[name].ToString()
                                : "";

            return this.Engine.FormatString(value);
        }

        /// <inheritdoc/>
        public void Initialize()
        {
            // ApplicationData reads the XML file again on each access, so it is read once here and
            // reused for both values below.
            var xElement = this.ApplicationData;

            // Keyed by each element's Name attribute. A repeated name makes ToDictionary throw,
            // and an element without Name throws too.
            this.OverrideableVariablesList = xElement.Descendants(ManifestNamespace + "WixStdbaOverridableVariable")
                .ToDictionary(e => e.Attribute("Name").Value, e => this.GetVariableValue(e.Attribute("Name").Value));

            // Stays null when WixBundleProperties or its DisplayName attribute is absent.
            this.BundleDisplayName = xElement?.Element(ManifestNamespace + "WixBundleProperties")?.Attribute("DisplayName")?.Value;
        }

        /// <summary>
        /// Converts a string to valid xml element name.
        /// </summary>
        /// <param name="packageName">string that represents a package. Must be non empty.</param>
        /// <param name="strict">Determines if the method replaces invalid characters.</param>
        /// <returns>a valid xml element name falt from the provided packageName.</returns>
        public static string PackageNameToValidXmlElementName(string packageName, bool strict = false) 
        {
            // start of element can not start with 'xml' or a number. See https://www.w3schools.com/xml/xml_elements.asp
            string name = Regex.Replace(packageName, "(?<xml>^[Xx][Mm][Ll])|(^[0-9])", "_$1");
            
            // Add more characters that are invalid in xml element names.
            name = Regex.Replace(name, @"[ \:<>']", @"_");

            // The steps above have already replaced a leading xml (any case) with "_", put "_"
            // before a leading digit, and turned space, colon, angle brackets and apostrophe into
            // "_". So "xmlData" becomes "_Data" and "9 lives" becomes "_9_lives".
            if (strict)
            {
                // Strict mode removes every character other than ASCII letters, digits, backslash
                // and underscore; for example "my_pkg-1.0" becomes "my_pkg10".
                name = Regex.Replace(name, @"[^a-zA-Z0-9\\_]", string.Empty, RegexOptions.None);
            }

            return name;
        }

        /// <summary>
        /// Gives IInstallerEngine users the base class's protected Command; Engine below is exposed
        /// the same way.
        /// </summary>
        Command IInstallerEngine.Command => base.Command;

        Engine IInstallerEngine.Engine => base.Engine;

        /// <summary>
        /// Each IBootstrapperEvents event forwards add and remove straight to the base class event
        /// of the same name, so a subscriber attached through the interface receives the engine's
        /// callbacks directly.
        /// </summary>
        event EventHandler<Microsoft.Tools.WindowsInstallerXml.Bootstrapper.StartupEventArgs> IBootstrapperEvents.Startup
        {
            add { base.Startup += value; }
            remove { base.Startup -= value; }
        }

        event EventHandler<ShutdownEventArgs> IBootstrapperEvents.Shutdown
        {
            add { base.Shutdown += value; }
            remove { base.Shutdown -= value; }
        }

        event EventHandler<SystemShutdownEventArgs> IBootstrapperEvents.SystemShutdown
        {
            add { base.SystemShutdown += value; }
            remove { base.SystemShutdown -= value; }
        }

        event EventHandler<DetectBeginEventArgs> IBootstrapperEvents.DetectBegin
        {
            add { base.DetectBegin += value; }
            remove { base.DetectBegin -= value; }
        }

        event EventHandler<DetectForwardCompatibleBundleEventArgs> IBootstrapperEvents.DetectForwardCompatibleBundle
        {
            add { base.DetectForwardCompatibleBundle += value; }
            remove { base.DetectForwardCompatibleBundle -= value; }
        }

        event EventHandler<DetectUpdateBeginEventArgs> IBootstrapperEvents.DetectUpdateBegin
        {
            add { base.DetectUpdateBegin += value; }
            remove { base.DetectUpdateBegin -= value; }
        }

        event EventHandler<DetectUpdateEventArgs> IBootstrapperEvents.DetectUpdate
        {
            add { base.DetectUpdate += value; }
            remove { base.DetectUpdate -= value; }
        }

        event EventHandler<DetectUpdateCompleteEventArgs> IBootstrapperEvents.DetectUpdateComplete
        {
            add { base.DetectUpdateComplete += value; }
            remove { base.DetectUpdateComplete -= value; }
        }

        event EventHandler<DetectPriorBundleEventArgs> IBootstrapperEvents.DetectPriorBundle
        {
            add { base.DetectPriorBundle += value; }
            remove { base.DetectPriorBundle -= value; }
        }

        event EventHandler<DetectRelatedBundleEventArgs> IBootstrapperEvents.DetectRelatedBundle
        {
            add { base.DetectRelatedBundle += value; }
            remove { base.DetectRelatedBundle -= value; }
        }

        event EventHandler<DetectPackageBeginEventArgs> IBootstrapperEvents.DetectPackageBegin
        {
            add { base.DetectPackageBegin += value; }
            remove { base.DetectPackageBegin -= value; }
        }

        event EventHandler<DetectCompatiblePackageEventArgs> IBootstrapperEvents.DetectCompatiblePackage
        {
            add { base.DetectCompatiblePackage += value; }
            remove { base.DetectCompatiblePackage -= value; }
        }

        event EventHandler<DetectRelatedMsiPackageEventArgs> IBootstrapperEvents.DetectRelatedMsiPackage
        {
            add { base.DetectRelatedMsiPackage += value; }
            remove { base.DetectRelatedMsiPackage -= value; }
        }

        event EventHandler<DetectTargetMsiPackageEventArgs> IBootstrapperEvents.DetectTargetMsiPackage
        {
            add { base.DetectTargetMsiPackage += value; }
            remove { base.DetectTargetMsiPackage -= value; }
        }

        event EventHandler<DetectMsiFeatureEventArgs> IBootstrapperEvents.DetectMsiFeature
        {
            add { base.DetectMsiFeature += value; }
            remove { base.DetectMsiFeature -= value; }
        }

        event EventHandler<DetectPackageCompleteEventArgs> IBootstrapperEvents.DetectPackageComplete
        {
            add { base.DetectPackageComplete += value; }
            remove { base.DetectPackageComplete -= value; }
        }

        event EventHandler<DetectCompleteEventArgs> IBootstrapperEvents.DetectComplete
        {
            add { base.DetectComplete += value; }
            remove { base.DetectComplete -= value; }
        }

        event EventHandler<PlanBeginEventArgs> IBootstrapperEvents.PlanBegin
        {
            add { base.PlanBegin += value; }
            remove { base.PlanBegin -= value; }
        }

        event EventHandler<PlanRelatedBundleEventArgs> IBootstrapperEvents.PlanRelatedBundle
        {
            add { base.PlanRelatedBundle += value; }
            remove { base.PlanRelatedBundle -= value; }
        }

        event EventHandler<PlanPackageBeginEventArgs> IBootstrapperEvents.PlanPackageBegin
        {
            add { base.PlanPackageBegin += value; }
            remove { base.PlanPackageBegin -= value; }
        }

        event EventHandler<PlanCompatiblePackageEventArgs> IBootstrapperEvents.PlanCompatiblePackage
        {
            add { base.PlanCompatiblePackage += value; }
            remove { base.PlanCompatiblePackage -= value; }
        } 

        event EventHandler<PlanTargetMsiPackageEventArgs> IBootstrapperEvents.PlanTargetMsiPackage
        {
            add { base.PlanTargetMsiPackage += value; }
            remove { base.PlanTargetMsiPackage -= value; }
        }

        event EventHandler<PlanMsiFeatureEventArgs> IBootstrapperEvents.PlanMsiFeature
        {
            add { base.PlanMsiFeature += value; }
            remove { base.PlanMsiFeature -= value; }
        }

        event EventHandler<PlanPackageCompleteEventArgs> IBootstrapperEvents.PlanPackageComplete
        {
            add { base.PlanPackageComplete += value; }
            remove { base.PlanPackageComplete -= value; }
        }

        event EventHandler<PlanCompleteEventArgs> IBootstrapperEvents.PlanComplete
        {
            add { base.PlanComplete += value; }
            remove { base.PlanComplete -= value; }
        }

        event EventHandler<ApplyBeginEventArgs> IBootstrapperEvents.ApplyBegin
        {
            add { base.ApplyBegin += value; }
            remove { base.ApplyBegin -= value; }
        }

        event EventHandler<ApplyPhaseCountArgs> IBootstrapperEvents.ApplyPhaseCount
        {
            add { base.ApplyPhaseCount += value; }
            remove { base.ApplyPhaseCount -= value; }
        }

        /// <summary>
        /// Subscribers added here are the ones raised by base.OnElevate inside the OnElevate
        /// override, before that override checks elevation.
        /// </summary>
        event EventHandler<ElevateEventArgs> IBootstrapperEvents.Elevate
        {
            add { base.Elevate += value; }
            remove { base.Elevate -= value; }
        }

        event EventHandler<RegisterBeginEventArgs> IBootstrapperEvents.RegisterBegin
        {
            add { base.RegisterBegin += value; }
            remove { base.RegisterBegin -= value; }
        }

        event EventHandler<RegisterCompleteEventArgs> IBootstrapperEvents.RegisterComplete
        {
            add { base.RegisterComplete += value; }
            remove { base.RegisterComplete -= value; }
        }

        event EventHandler<UnregisterBeginEventArgs> IBootstrapperEvents.UnregisterBegin
        {
            add { base.UnregisterBegin += value; }
            remove { base.UnregisterBegin -= value; }
        }

        event EventHandler<UnregisterCompleteEventArgs> IBootstrapperEvents.UnregisterComplete
        {
            add { base.UnregisterComplete += value; }
            remove { base.UnregisterComplete -= value; }
        }

        event EventHandler<CacheBeginEventArgs> IBootstrapperEvents.CacheBegin
        {
            add { base.CacheBegin += value; }
            remove { base.CacheBegin -= value; }
        }

        event EventHandler<CachePackageBeginEventArgs> IBootstrapperEvents.CachePackageBegin
        {
            add { base.CachePackageBegin += value; }
            remove { base.CachePackageBegin -= value; }
        }

        event EventHandler<CacheAcquireBeginEventArgs> IBootstrapperEvents.CacheAcquireBegin
        {
            add { base.CacheAcquireBegin += value; }
            remove { base.CacheAcquireBegin -= value; }
        }

        event EventHandler<CacheAcquireProgressEventArgs> IBootstrapperEvents.CacheAcquireProgress
        {
            add { base.CacheAcquireProgress += value; }
            remove { base.CacheAcquireProgress -= value; }
        }

        event EventHandler<ResolveSourceEventArgs> IBootstrapperEvents.ResolveSource
        {
            add { base.ResolveSource += value; }
            remove { base.ResolveSource -= value; }
        }

        event EventHandler<CacheAcquireCompleteEventArgs> IBootstrapperEvents.CacheAcquireComplete
        {
            add { base.CacheAcquireComplete += value; }
            remove { base.CacheAcquireComplete -= value; }
        }

        event EventHandler<CacheVerifyBeginEventArgs> IBootstrapperEvents.CacheVerifyBegin
        {
            add { base.CacheVerifyBegin += value; }
            remove { base.CacheVerifyBegin -= value; }
        }

        event EventHandler<CacheVerifyCompleteEventArgs> IBootstrapperEvents.CacheVerifyComplete
        {
            add { base.CacheVerifyComplete += value; }
            remove { base.CacheVerifyComplete -= value; }
        }

        event EventHandler<CachePackageCompleteEventArgs> IBootstrapperEvents.CachePackageComplete
        {
            add { base.CachePackageComplete += value; }
            remove { base.CachePackageComplete -= value; }
        }

        event EventHandler<CacheCompleteEventArgs> IBootstrapperEvents.CacheComplete
        {
            add { base.CacheComplete += value; }
            remove { base.CacheComplete -= value; }
        }

        event EventHandler<ExecuteBeginEventArgs> IBootstrapperEvents.ExecuteBegin
        {
            add { base.ExecuteBegin += value; }
            remove { base.ExecuteBegin -= value; }
        }

        event EventHandler<ExecutePackageBeginEventArgs> IBootstrapperEvents.ExecutePackageBegin
        {
            add { base.ExecutePackageBegin += value; }
            remove { base.ExecutePackageBegin -= value; }
        }

        event EventHandler<ExecutePatchTargetEventArgs> IBootstrapperEvents.ExecutePatchTarget
        {
            add { base.ExecutePatchTarget += value; }
            remove { base.ExecutePatchTarget -= value; }
        }

        event EventHandler<Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs> IBootstrapperEvents.Error
        {
            add { base.Error += value; }
            remove { base.Error -= value; }
        }

        /// <summary>
        /// Same pass-through as the other events: the handler is attached to the base Progress
        /// event itself.
        /// </summary>
        event EventHandler<ProgressEventArgs> IBootstrapperEvents.Progress
        {
            add { base.Progress += value; }
            remove { base.Progress -= value; }
        }

        event EventHandler<ExecuteMsiMessageEventArgs> IBootstrapperEvents.ExecuteMsiMessage
        {
            add { base.ExecuteMsiMessage += value; }
            remove { base.ExecuteMsiMessage -= value; }
        }

        event EventHandler<ExecuteFilesInUseEventArgs> IBootstrapperEvents.ExecuteFilesInUse
        {
            add { base.ExecuteFilesInUse += value; }
            remove { base.ExecuteFilesInUse -= value; }
        }

        event EventHandler<ExecutePackageCompleteEventArgs> IBootstrapperEvents.ExecutePackageComplete
        {
            add { base.ExecutePackageComplete += value; }
            remove { base.ExecutePackageComplete -= value; }
        }

        event EventHandler<ExecuteCompleteEventArgs> IBootstrapperEvents.ExecuteComplete
        {
            add { base.ExecuteComplete += value; }
            remove { base.ExecuteComplete -= value; }
        }

        event EventHandler<RestartRequiredEventArgs> IBootstrapperEvents.RestartRequired
        {
            add { base.RestartRequired += value; }
            remove { base.RestartRequired -= value; }
        }

        event EventHandler<ApplyCompleteEventArgs> IBootstrapperEvents.ApplyComplete
        {
            add { base.ApplyComplete += value; }
            remove { base.ApplyComplete -= value; }
        }

        event EventHandler<ExecuteProgressEventArgs> IBootstrapperEvents.ExecuteProgress
        {
            add { base.ExecuteProgress += value; }
            remove { base.ExecuteProgress -= value; }
        }

        event EventHandler<LaunchApprovedExeBeginArgs> IBootstrapperEvents.LaunchApprovedExeBegin
        {
            add { base.LaunchApprovedExeBegin += value; }
            remove { base.LaunchApprovedExeBegin -= value; }
        }

        event EventHandler<LaunchApprovedExeCompleteArgs> IBootstrapperEvents.LaunchApprovedExeComplete
        {
            add { base.LaunchApprovedExeComplete += value; }
            remove { base.LaunchApprovedExeComplete -= value; }
        }

        /// <summary>
        /// Members from Unknown through UpdateReplaceEmbedded take the values 0 to 9 that
        /// ParseCommandLine's cast relies on. The custom members start at 109 so they cannot clash
        /// with those values.
        /// </summary>
        private enum LaunchType
        {
            // Extending existing enum with custom actions.
            Unknown,
            Help,
            Layout,
            Uninstall,
            Cache,
            Install,
            Modify,
            Repair,
            UpdateReplace,
            UpdateReplaceEmbedded,
            Configure = 109,
            /// <summary>
            /// Implicitly 110, and UninstallSilent follows as 111.
            /// </summary>
            InstallSilent,
            UninstallSilent
        }
    }
}
