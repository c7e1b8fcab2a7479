/*
 * Drives a WiX bootstrapper installer UI. It loads the product list from an install configuration
 * file and copies every product property into engine variables. It then tracks the engine's
 * detect, plan, elevate, apply and execute callbacks to keep each PackageVM's installed,
 * will-install and status values current. Control flows from Initialize to engine detection, whose
 * DetectComplete calls Plan; any later edit of a watched property Value calls Plan again.
 * InstallExecute sets DoApplyInstall, so the next PlanComplete elevates or applies instead of only
 * refreshing the view. ReferencedPackageVM entries are detected, planned and executed by this
 * class, chained after the package that precedes them in Products.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Input;
using System.Windows.Forms;
using System.Xml.Linq;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Jaltatec.Bootstrapper.Configuration;
using Jaltatec.Bootstrapper.EulaView;
using Jaltatec.Installer;
using System.Configuration;
using System.Windows;
using System.Xml.Serialization;
using Unity;
using Jaltatec.Bootstrapper;
using Path = System.IO.Path;
using File = System.IO.File;
using Directory = System.IO.Directory;

namespace Jaltatec.Bootstrapper.Mainview
{
    // MainViewModel is created when the application is initialized
    // It is a ViewModel that is a continuous presentation of the application data to the user
    // It is a container of a collection of products that can be installed
    public class MainViewModel : ViewModelBase, IMainWindowModel
    {

        /// <summary>
        /// Win32 invalid-parameter code passed to Engine.Quit in Initialize when the product loader
        /// rejects the configuration file with an ArgumentException.
        /// </summary>
        private const int ERROR_INVALID_PARAMETER = 87;
        private readonly IDialog<AnonStatInfoWindow, AnonStatInfoVm> _asiDialog;
        private readonly IInstallerEngine _bootstrapperEngine;
        private readonly IDialog<EulaView.EulaView, EulaViewModel> _eulaDialog;
        private readonly ProductLoader _productLoader;
        private readonly InstallModuleVMFactory _installModuleVMFactory;
        private readonly InstallProcessHelper _installProcessHelper;
        private readonly ILog _log;
        private readonly ApplicationDataValidator _validator;
        private readonly IApplicationDataProvider _applicationDataProvider;
        private readonly InstallModuleVMSerializer _installModuleVMSerializer;
        private readonly IConfigFileAccess _fileloader;
        private double _horisontalScrollPosition;
        private bool _installEnabled;
        private bool _isThinking;
        /// <summary>
        /// Computed once in the constructor by DetectNoahCustomAction and read only by the OTObase
        /// check in OnPlanPackageBegin, so it reflects the machine state at startup.
        /// </summary>
        private bool _isNoahInstalled;
        private bool _isEulaAccepted;
        private bool _showInstallationSuccesful;
        private bool _isRebootRequired;
        private bool _insufficientDiskSpace = false;
        private string _insufficientDiskSpaceString;
        private bool _presentError;
        private string _errorMessage;
        private ActionResult _actionResult;
        /// <summary>
        /// Keyed by engine error code. OnError adds only the first message seen for a code, so a
        /// repeated error is shown once while distinct errors accumulate into one combined message.
        /// </summary>
        private Dictionary<int, string> _errorMessages = new Dictionary<int, string>();
        private ObservableCollection<PackageVM> _products;
        private bool _isInInstallPhase;
        private bool _isAfterInstallPhase;
        private bool _noahShouldBeUninstalled;
        private bool _presentTerms = true;
        /// <summary>
        /// System menu handle obtained by DisableCloseButton and reused by EnableCloseButton and
        /// DestroyMenu. It stays IntPtr.Zero in silent mode or until an install has started.
        /// </summary>
        private IntPtr _menuHandle;
        private IFileHelper _fileHelper;
        private readonly BootStrapperCustomActions _custActions;

        /// <summary>
        /// Win32 EnableMenuItem flags. MF_BYCOMMAND is zero and means the item is identified by its
        /// command id (SC_CLOSE), not by its position.
        /// </summary>
        const uint MF_BYCOMMAND = 0x00000000;
        const uint MF_GRAYED = 0x00000001;

        /// <summary>
        /// System command id of the window menu's Close item, which also controls the title-bar
        /// close button.
        /// </summary>
        const uint SC_CLOSE = 0xF060;

        /// <summary>
        /// MF_ENABLED is also zero, so passing it alone re-enables an item previously grayed with
        /// MF_GRAYED.
        /// </summary>
        const uint MF_ENABLED = 0x00000000;
        /// <summary>
        /// Read by the post-install polling loop in OnExecutePackageComplete as a second condition
        /// for ending the wait.
        /// </summary>
        private bool _isCanceling;
        /// <summary>
        /// Starts true. TellMeThatTheUserDoesNotHaveAdministratorPrivileges clears it, and from
        /// then on UpdateInstallEnabled can no longer switch InstallEnabled on.
        /// </summary>
        private bool _doesTheUserHaveAdministratorPrivileges = true;
        private bool _presentEula = true;
        /// <summary>
        /// Set in Initialize from GetConfigFolder. MSI file paths are checked against this folder,
        /// it is the post-install working directory, and referenced packages execute from it.
        /// </summary>
        private string _executingFolder;
        private string _buttonExitContent = StringResources.ButtonExit;

        /// <summary>
        /// user32 imports used only to gray out and restore the window's Close command while an
        /// install is running.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        static extern bool EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);

        [DllImport("user32.dll")]
        static extern IntPtr DestroyMenu(IntPtr hWnd);

        public MainViewModel(InstallModuleVMFactory installModuleVMFactory,
            ProgressViewModel progressViewModel,
            ILog log,
            ApplicationDataValidator validator,
            IBootstrapperEvents bootstrapperApplication,
            IInstallerEngine bootstrapperEngine,
            InstallProcessHelper installProcessHelper,
            IDialog<AnonStatInfoWindow, AnonStatInfoVm> asiDialog,
            IDialog<EulaView.EulaView, EulaViewModel> eulaDialog, ProductLoader productLoader,
            IFileHelper fileHelper,
            BootStrapperCustomActions custActions,
            IApplicationDataProvider applicationDataProvider,
            PropertySerializer<CheckMarkPropertyVM, ComboboxPropertyVM, PathPropertyVM, RadioPropertyVM, SelectionPropertyVM, TextPropertyVM> propertySerializer,
            IConfigFileAccess fileloader)
        {
            // The excluded list must exist before Initialize and the detect callbacks fill or read
            // it.
            this.Excludedproducts = new List<PackageVM>();
            this._eulaDialog = eulaDialog;
            this._productLoader = productLoader;
            this._fileHelper = fileHelper;
            this._custActions = custActions;
            // Custom actions are initialized before any engine event is subscribed, so they are
            // ready when the first callback arrives.
            this._custActions.Initialize();

            this._applicationDataProvider = applicationDataProvider;
            this._installModuleVMSerializer = new InstallModuleVMSerializer(propertySerializer);
            this._fileloader = fileloader;

            this.Bootstrapper = bootstrapperEngine;

            this.ViewWindowHandle = IntPtr.Zero;
            this.IsThinking = false;

            // The CanExecute delegates read live state each time the command is requeried. The
            // Install button therefore follows EULA acceptance, planning results and disk space
            // without explicit notifications.
            this.InstallCommand = new RelayCommand(this.InstallExecute, this.InstallCanExecute);
            this.ExitCommand = new RelayCommand(this.ExitExecute);
            this.ShowAnonStatInfoCommand = new RelayCommand(this.ShowAnonStatInfoExecute);
            this.ViewEulaCommand = new RelayCommand(this.ViewEulaExecute, this.ViewEulaCanExecute);
            this.Products = new ObservableCollection<PackageVM>();
            // Attached before Initialize adds any product, so every package added to Products is
            // wired for property changes and, if referenced, for its own lifecycle events.
            this.Products.CollectionChanged += (sender, args) =>
            {
                if (args.Action == NotifyCollectionChangedAction.Add)
                {
                    // Only the first new item is read. ObservableCollection.Add raises one event
                    // per added item, which is how Initialize fills the list.
                    var vm = args.NewItems[0] as PackageVM;
                    HookUpChangeEvents(vm);
                    // Referenced packages report detect, plan and execute completions through the
                    // same handlers as the engine's own packages. Each completion therefore
                    // continues the chain to the next referenced package after it.
                    if (vm is ReferencedPackageVM)
                    {
                        var referencedPackageVM = vm as ReferencedPackageVM;
                        referencedPackageVM.DetectPackageComplete += OnDetectPackageComplete;
                        referencedPackageVM.PlanPackageComplete += OnPlanPackageComplete;
                        referencedPackageVM.ExecutePackageBegin += OnExecutePackageBegin;
                        referencedPackageVM.ExecutePackageComplete += OnExecutePackageComplete;
                    }
                }
                if (args.Action == NotifyCollectionChangedAction.Remove)
                {
                    // Removal undoes exactly the subscriptions made on Add, so a removed package
                    // no longer triggers replanning or chained execution.
                    var vm = args.OldItems[0] as PackageVM;
                    UnHookChangeEvents(vm);
                    if (vm is ReferencedPackageVM)
                    {
                        var referencedPackageVM = vm as ReferencedPackageVM;
                        referencedPackageVM.DetectPackageComplete -= OnDetectPackageComplete;
                        referencedPackageVM.PlanPackageComplete -= OnPlanPackageComplete;
                        referencedPackageVM.ExecutePackageBegin -= OnExecutePackageBegin;
                        referencedPackageVM.ExecutePackageComplete -= OnExecutePackageComplete;
                    }
                }
            };

            LaunchedFromReboot = false;

            this.ProgressViewModel = progressViewModel;
            this._installModuleVMFactory = installModuleVMFactory;
            this._log = log;
            this._asiDialog = asiDialog;
            this._validator = validator;
            this._bootstrapperEngine = bootstrapperEngine;
            this._installProcessHelper = installProcessHelper;

            // Engine callbacks arrive on the engine's thread. Handlers that touch bound state
            // marshal that work through ZalriVioBA.BootstrapperDispatcher.Invoke, which blocks
            // until the UI update is done.
            bootstrapperApplication.ExecutePackageBegin += OnExecutePackageBegin;
            bootstrapperApplication.ExecutePackageComplete += OnExecutePackageComplete;

            bootstrapperApplication.ExecuteBegin += OnExecuteBegin;
            bootstrapperApplication.ExecuteComplete += OnExecuteComplete;

            bootstrapperApplication.ResolveSource += OnResolveSource;

            // Every detection pass starts with no product marked for install.
            // OnPlanPackageComplete sets WillBeInstalled again from the new plan.
            bootstrapperApplication.DetectBegin += (sender, args) =>
            {
                foreach (var product in this.Products)
                {
                    product.WillBeInstalled = false;
                }
            };

            bootstrapperApplication.DetectPackageComplete += OnDetectPackageComplete;
            bootstrapperApplication.DetectRelatedMsiPackage += OnDetectRelatedMsiPackage;
            bootstrapperApplication.DetectTargetMsiPackage += (sender, args) => _log.Trace("DetectTargetMsiPackage", args);
            bootstrapperApplication.DetectRelatedBundle += (sender, args) => _log.Trace("DetectRelatedBundle", args);
            bootstrapperApplication.DetectTargetMsiPackage += (sender, args) => _log.Trace("DetectTargetMsiPackage", args);
            bootstrapperApplication.DetectUpdate += (sender, args) => _log.Trace("DetectUpdate", args);
            // Detection flows straight into planning, so WillBeInstalled, InstallEnabled and the
            // disk-space check are populated without any user action.
            bootstrapperApplication.DetectComplete += (sender, args) =>
            {
                _log.Trace("DetectUpdate", args);
                Plan();
            };

            bootstrapperApplication.Elevate += (sender, args) => { var result = args.Result; };

            // OnPlanPackageBegin adjusts each requested state before planning;
            // OnPlanPackageComplete then copies the final plan into the matching PackageVM.
            bootstrapperApplication.PlanPackageComplete += OnPlanPackageComplete;
            bootstrapperApplication.PlanPackageBegin += OnPlanPackageBegin;

            bootstrapperApplication.PlanBegin += OnPlanBegin;
            bootstrapperApplication.PlanComplete += OnPlanComplete;

            bootstrapperApplication.CachePackageComplete += (sender, args) => _log.Trace("CachePackageComplete", args);
            bootstrapperApplication.CacheAcquireBegin += (sender, args) => _log.Trace("CacheAcquireBegin", args);

            bootstrapperApplication.PlanTargetMsiPackage += (sender, args) => _log.Trace("PlanTargetMsiPackage", args);

            bootstrapperApplication.ApplyComplete += OnApplyComplete;

            // Progress values are written straight into the progress view model from the engine
            // thread on every progress callback.
            bootstrapperApplication.Progress += (sender, args) =>
            {
                this.ProgressViewModel.OverallPercentage = args.OverallPercentage;
                this.ProgressViewModel.PackageProgress = args.ProgressPercentage;
            };

            bootstrapperApplication.Error += OnError;

            // Null is passed as the custom-action session argument because this check runs outside
            // any MSI session.
            this._isNoahInstalled = DetectNoahCustomAction.IsNoahSystemAvailable(null);
        }

        private void OnDetectRelatedMsiPackage(object sender, DetectRelatedMsiPackageEventArgs args)
        {
            // Packages are matched by PackageId. A related-package report for an id not in
            // Products (for example an excluded product) is ignored.
            var product = Products.FirstOrDefault(e => e.PackageId == args.PackageId);
            if (product == null)
            {
                return;
            }

            product.InstalledVersionNumber = args.Version;
            product.RelatedOperation = args.Operation;
        }

        /// <summary>
        /// The name of the config file. This value is transferred from the Command line variables
        /// </summary>
        public string InstallConfigFilename { get; set; }

        /// <summary>
        /// This method only ever switches InstallEnabled on; OnApplyComplete switches it off again.
        /// Example: with admin rights, a non-prerequisite product with IsInstalled false and
        /// WillBeInstalled true enables the button. An already installed or deselected product
        /// leaves the flag as it was.
        /// </summary>
        private void UpdateInstallEnabled(PackageVM product)
        {
            if (_doesTheUserHaveAdministratorPrivileges && !product.IsPrerequisite && product.IsInstalled == false && product.WillBeInstalled == true)
            {
                InstallEnabled = true;
            }
        }

        public bool InstallEnabled
        {
            get { return _installEnabled; }
            set { _installEnabled = value; OnPropertyChanged("InstallEnabled"); }
        }

        /// <summary>
        /// The bootstrapper engine deliheberately made public
        /// </summary>
        public IInstallerEngine Bootstrapper { get; }

        /// <summary>
        /// Command of install button
        /// </summary>
        public ICommand InstallCommand { get; }

        /// <summary>
        /// This command has no implementation at the moment
        /// </summary>
        public ICommand RepairCommand { get; }

        /// <summary>
        /// Command of exit button
        /// </summary>
        public ICommand ExitCommand { get; }

        /// <summary>
        /// Command of Info button
        /// </summary>
        public ICommand ShowAnonStatInfoCommand { get; }

        /// <summary>
        /// Command of EULA button
        /// </summary>
        public ICommand ViewEulaCommand { get; }


        public List<string> Variables { get; set; }

        public bool IsThinking
        {
            get { return _isThinking; }
            set
            {
                _isThinking = value;
                OnPropertyChanged("IsThinking");
            }
        }

        public bool IsEulaAccepted
        {
            get { return _isEulaAccepted; }
            set
            {
                _isEulaAccepted = value;
                OnPropertyChanged("IsEulaAccepted");
            }
        }

        public bool ShowInstallationSuccesful
        {
            get { return _showInstallationSuccesful; }
            set
            {
                _showInstallationSuccesful = value;
                OnPropertyChanged("ShowInstallationSuccesful");
            }
        }

        public bool IsRebootRequired
        {
            get { return _isRebootRequired; }
            set
            {
                _isRebootRequired = value;
                OnPropertyChanged("IsRebootRequired");
            }
        }

        public bool InsufficientDiskSpace
        {
            get { return _insufficientDiskSpace; }
            set
            {
                _insufficientDiskSpace = value;
                OnPropertyChanged("InsufficientDiskSpace");
            }
        }

        public string InsufficientDiskSpaceString
        {
            get { return _insufficientDiskSpaceString; }
            set
            {
                _insufficientDiskSpaceString = value;
                OnPropertyChanged("InsufficientDiskSpaceString");
            }
        }

        public bool PresentError
        {
            get { return _presentError; }
            set
            {
                _presentError = value;
                OnPropertyChanged("PresentError");
            }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                _errorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }

        public bool PresentTerms
        {
            get { return _presentTerms; }
            set
            {
                _presentTerms = value; OnPropertyChanged("PresentTerms");
            }

        }

        public bool ForceQuit { get; set; }

        public bool IsInstallSilent { get; set; }

        public ActionResult ActionResult
        {
            get { return _actionResult; }
            set { _actionResult = value; OnPropertyChanged("ActionResult"); }
        }

        private List<PackageVM> Excludedproducts { get; set; }
        public ObservableCollection<PackageVM> Products
        {
            get { return _products; }
            protected set { _products = value; }
        }

        public ProgressViewModel ProgressViewModel { get; }

        public double HorisontalScrollPosition
        {
            get { return (_horisontalScrollPosition); }
            set
            {
                _horisontalScrollPosition = (value);
                this.OnPropertyChanged("HorisontalScrollPosition");
            }
        }

        private bool DoApplyInstall { get; set; }

        private void ShowAnonStatInfoExecute()
        {
            AnonStatInfoVm asvm = new AnonStatInfoVm();
            _asiDialog.ShowDialog(asvm, ViewWindowHandle);
        }

        private void OnResolveSource(object sender, ResolveSourceEventArgs e)
        {
            _log.Trace("OnResolveSource:", e);
        }

        /// <summary>
        /// when upgrading the directory path for product files can change. Get the path for products that require a source folder
        /// </summary>
        private string GetConfigFolder()
        {
            // Normally products are found next to the running bundle. After a reboot the bundle
            // runs from elsewhere, so the last used source is tried, and when that is empty the
            // original source folder is used instead.
            var executionFolder = _bootstrapperEngine.FormatString("[WixBundleSourceProcessFolder]");
            if (LaunchedFromReboot)
            {
                executionFolder = _bootstrapperEngine.FormatString("[WixBundleLastUsedSource]");
                if (String.IsNullOrEmpty(executionFolder))
                {
                    executionFolder = _bootstrapperEngine.FormatString("[WixBundleOriginalSourceFolder]");
                }
            }

            _log.Log(LogLevel.Standard, "Execution folder: " + executionFolder);
            return executionFolder;
        }

        public bool LaunchedFromReboot { get; set; }

        /// <summary>
        /// This method is called from Window.XAML Initialize="Window_Initialize". 
        /// It reads the products.xml, representing the application data serialized.
        /// The MainViewModel (which is the context of Window.XAML) is initialized with  collection of products
        /// After that progress to Idle is announced to the ProgressViewModel.
        /// </summary>
        public override void Initialize()
        {
            // The order of steps matters. The application data is validated, the folder and config
            // file are resolved, products are loaded and split, excluded products' INSTALL_
            // variables are forced to false, and only then are the products synced to the engine
            // and progress initialized.
            var initStart = "ZALRORIO. MainViewModel.Initialize() begins.";
            _log.Log(LogLevel.Standard, initStart);
            System.Diagnostics.Trace.WriteLine(initStart);

            _validator.Validate(Bootstrapper.ApplicationData);

            ///This information is transferred from Main method in the wixstdba dll.
            _executingFolder = GetConfigFolder();
            this.InstallConfigFilename = _bootstrapperEngine.FormatString("[ConfigurationFile]");
            _log.Log(LogLevel.Standard, "Config file loaded from: " + InstallConfigFilename);
            _log.Log(LogLevel.Standard, "Executing folder: " + _executingFolder);

            // Exact, case-sensitive string comparison. Example: source folder C:\Setup and
            // executable name Setup mark the config as built in only when InstallConfigFilename is
            // exactly C:\Setup\Setup.installconfig.
            var isConfigBuiltIn = this.InstallConfigFilename == Path.Combine(_bootstrapperEngine.FormatString("[WixBundleSourceProcessFolder]"), _bootstrapperEngine.FormatString("[BootstrapperExecutableName]") + ".installconfig");
            IEnumerable<PackageVM> products = null;

            try
            {
                // Only an ArgumentException from the loader is handled here as a missing or
                // invalid config file. Any other exception propagates out of Initialize.
                products = _productLoader.Load(this.InstallConfigFilename, isConfigBuiltIn);
            }
            catch (ArgumentException e)
            {
                _log.Log(LogLevel.Error, string.Format("The supplied configuration file ConfigurationFile={0} could not be found. Aborting installation.", InstallConfigFilename));

                if (!IsInstallSilent)
                {
                    System.Windows.Forms.MessageBox.Show(e.Message, StringResources.WarningMissingConfigurationFileCaption);
                }

                // ForceQuit is set before quitting so that other code can tell a deliberate abort
                // apart from a user exit. The method returns because products is still null.
                ForceQuit = true;
                this._bootstrapperEngine.Engine.Quit(ERROR_INVALID_PARAMETER);
                return;
            }

            // ToList takes a snapshot, so the sequence returned by the loader is enumerated only
            // once while products are added to the two lists.
            foreach (var product in products.ToList())
            {
                var msiFileName = Path.Combine(_executingFolder, product.MsiModule);
                // Prerequisites are exempt because they are not expected as separate MSI files in
                // the executing folder. Any other product whose MsiModule file is absent stays
                // listed but cannot be installed.
                if (!File.Exists(msiFileName) && !product.IsPrerequisite)
                {
                    var message = string.Format("Setting CanInstall=false for product {0} because file {1} was not found. ", product.ProductName, product.MsiModule);
                    var currentDirectoryName = Path.GetDirectoryName(msiFileName);
                    var currentDirectory = string.Format("Current directory is {0}", currentDirectoryName);
                    _log.Log(LogLevel.Standard, message + currentDirectory);

                    System.Diagnostics.Trace.WriteLine(message + currentDirectory);
                    product.CanInstall = false;

                    // The first checkmark property is treated as the product's install checkbox
                    // and unchecked, so the product is not selected by default. Products without
                    // one keep their properties unchanged.
                    var installCheckboxVariable = (CheckMarkPropertyVM)product.Properties.FirstOrDefault(p => p is CheckMarkPropertyVM);
                    if (installCheckboxVariable != null)
                        installCheckboxVariable.IsSelected = false;
                }
                TracePackageOnAddition(product);

                // Excluded products never appear in the UI list. They are still tracked so that
                // their INSTALL_ variable can be forced to false whenever the engine plans.
                if (product.IncludeInInstallation)
                {
                    Products.Add(product);
                }
                else
                {
                    Excludedproducts.Add(product);
                }
            }
            SyncExcluded();

            // Runs after SyncExcluded, so the engine already holds false for every excluded
            // product's install variable before it sees the visible products.
            InstallModuleVMFactory.SyncBootStrapper(Products, _bootstrapperEngine, this._executingFolder);

            this.ProgressViewModel.Initialize();

            var initEnd = "ZALRORIO. MainViewModel.Initialize() ends.";
            _log.Log(LogLevel.Standard, initEnd);
            System.Diagnostics.Trace.WriteLine(initEnd);
        }

        private void TracePackageOnAddition(PackageVM package)
        {
        }

        /// <summary>
        /// Products without an INSTALL_&lt;ID&gt; property are skipped. This runs in Initialize and
        /// again after elevation succeeds, so the forced false survives a restarted elevated plan.
        /// </summary>
        private void SyncExcluded()
        {
            foreach (var product in Excludedproducts)
            {
                // This is to have the excluded products keeping their values for its chain of Variables, when sending the message Plan
                var vmInstalledVariable = GetInstallConditionVariable(product);
                if (vmInstalledVariable == null) continue;

                this.Bootstrapper.SetVariable(vmInstalledVariable.PropertyName, "false");
            }
        }
        
        static PropertyBaseVM GetInstallConditionVariable(PackageVM package)
        {
            // Example: PackageId "OTObase" gives "INSTALL_OTOBASE". Property names are upper-cased
            // before comparing, so "Install_OTObase" also matches. Null is returned when no
            // property matches.
            var installThisProductPropertyName = "INSTALL_" + package.PackageId.ToUpper();
            return package.Properties.FirstOrDefault(p => p.PropertyName.ToUpper() == installThisProductPropertyName);
        }
        
        static PropertyBaseVM GetInstallPathVariable(PackageVM package)
        {
            // Install directory convention: PackageId "OTObase" gives "OTOBASE_INSTALLDIR", looked
            // up case-insensitively among the package's Directories, not its Properties.
            var installPathPropertyName = package.PackageId.ToUpper() + "_INSTALLDIR";
            return package.Directories.FirstOrDefault(p => p.PropertyName.ToUpper() == installPathPropertyName);
        }

        static PropertyBaseVM GetSpeechMaterialsInstallPathVariable(PackageVM package)
        {
            // Same lookup with the "_TARGETDIR" suffix, for example "OTOBASE_TARGETDIR", which
            // IsInstallDirVariable also treats as an install directory.
            var installPathPropertyName = package.PackageId.ToUpper() + "_TARGETDIR";
            return package.Directories.FirstOrDefault(p => p.PropertyName.ToUpper() == installPathPropertyName);
        }

        private void HookUpChangeEvents(PackageVM vm)
        {
            // The watched set is the install-condition property, every visible editable property,
            // and the install or target directory entries. UnHookChangeEvents recomputes the same
            // filter, so the two methods must keep identical conditions.
            foreach (var prop in vm.Properties.Where(prop => ShouldWeListen(prop, vm)).Concat(vm.Directories.Where(prop => IsInstallDirVariable(prop, vm))).ToList())
            {
                prop.PropertyChanged += OnRelevantPropertyChanged;
            }
        }

        private void UnHookChangeEvents(PackageVM vm)
        {
            foreach (var prop in vm.Properties.Where(prop => ShouldWeListen(prop, vm)).Concat(vm.Directories.Where(prop => IsInstallDirVariable(prop, vm))).ToList())
            {
                prop.PropertyChanged -= OnRelevantPropertyChanged;
            }
        }

        private static bool ShouldWeListen(PropertyBaseVM property, PackageVM package)
        {

            // The install-condition property is always watched, even when it is hidden or
            // read-only, because toggling it changes what the engine plans.
            var installThisProductVariable = GetInstallConditionVariable(package);
            if (installThisProductVariable != null &&
                installThisProductVariable.PropertyName == property.PropertyName)
            {
                return true;
            }

            // all properties with IsVisible == true must be listend to,to avoid elevation
            return property.IsVisibleTrue == true && property.IsReadonlyTrue == false;
        }

        private static bool IsInstallDirVariable(PropertyBaseVM property, PackageVM package)
        {
            // Null when the package defines no such directory. A property then matches only by
            // exact, case-sensitive name equality with one of the two directory entries.
            var installDirVariable = GetInstallPathVariable(package);
            var speechMaterialsInstallDirVariable = GetSpeechMaterialsInstallPathVariable(package);
            if ((installDirVariable != null && installDirVariable.PropertyName == property.PropertyName) ||
                 (speechMaterialsInstallDirVariable != null && speechMaterialsInstallDirVariable.PropertyName == property.PropertyName))
            {
                return true;
            }

            return false;
        }

        private void OnRelevantPropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs args)
        {
            // Only changes to Value replan. Other notifications, such as visibility changes raised
            // during InstallExecute, are ignored, so they do not start a new plan.
            if (args.PropertyName != "Value")
                return;

            Plan();

        }

        private void Plan()
        {
            // IsThinking stays true until OnPlanComplete clears it on the dispatcher, covering the
            // whole asynchronous plan.
            IsThinking = true;
            foreach (var product in Products)
            {
                product.State = null; // to indicate changes coming
                foreach (var vm in product.Properties)
                {
                    // Every property of every product is pushed, whether or not it is watched, so
                    // the engine evaluates install conditions against the current UI values.
                    this.Bootstrapper.SetVariable(vm.PropertyName, vm.Value);
                }

                // Compiled prerequisites are skipped here. Only install and target directory
                // entries are pushed.
                if (product is CompiledPrereqPackageVM == false && product.Directories != null)
                {
                    foreach (var prop in product.Directories.Where(prop => IsInstallDirVariable(prop, product)).ToList())
                    {
                        // we don't want this into the variables: Installation=[Installation], this will cause a recursive problem, but we want it in the productvm for binding purpose 
                        if (prop != null && prop.Value != string.Format("[{0}]", prop.PropertyName.ToUpper()))
                            this.Bootstrapper.SetVariable(prop.PropertyName, prop.Value);
                    }
                }
            }
            // Planning runs asynchronously in the engine. The results come back through
            // OnPlanBegin, OnPlanPackageBegin, OnPlanPackageComplete and OnPlanComplete.
            this.Bootstrapper.Plan(LaunchAction.Install);
        }
        
        private bool InstallCanExecute()
        {
            // All msipackages must be visible and canInstall everything else should be in orden also!
            if (IsEulaAccepted == false || Products.Any(p => p.IsPrerequisite == false && p.WillBeInstalled) == false || InsufficientDiskSpace || NoahShouldBeUninstalled)
            {
                return false;
            }
            // Reaching this point means the EULA is accepted, at least one non-prerequisite
            // product is planned, disk space is sufficient and no Noah conflict exists. A
            // referenced package that is planned but cannot install still blocks the button, and
            // the names of all such packages are logged on every evaluation.
            var referencePackages = Products.OfType<ReferencedPackageVM>().Where(p => p.WillBeInstalled && p.CanInstall == false).ToList();
            if (referencePackages.Count == 0)
            {
                return true;
            }
            _log.Log(LogLevel.Error, "ZALRORIO. Dump of problematic products BEGINS.");

            foreach (var product in referencePackages)
            {
                _log.Log(LogLevel.Error, product.ProductName);
            }
            _log.Log(LogLevel.Error, "ZALRORIO. Dump of problematic products ENDS.");
            return false;
        }

        public void InstallExecute()
        {
            IsThinking = true; // to use SetVariable()
            // Makes the next OnPlanComplete elevate or apply instead of only refreshing the view.
            // OnApplyComplete and OnElevationFailed clear it.
            DoApplyInstall = true;
            // Graying the Close command happens before planning starts. It is restored only in
            // OnApplyComplete.
            DisableCloseButton();

            // The engine's Plan is called directly, without re-copying variables. It relies on the
            // values pushed by the last Plan() run from detection or a property edit.
            this.Bootstrapper.Plan(LaunchAction.Install);

            // Switches every product's properties into the install-phase presentation before the
            // uninstallable choices are hidden below.
            UpdateProperties(false, true);

            // Pairs each product with its INSTALL_<ID> property, matched case-insensitively.
            // Products the user deselected have their checkbox hidden, and their view is refreshed
            // so the list shows only what is being installed.
            var orpahnedProperties = Products
                .SelectMany(prod => prod.Properties, (prod, prop) => new { prod, prop })
                .Where(a => a.prop.PropertyName.ToUpper() == "INSTALL_" + a.prod.PackageId.ToUpper())
                .Select(a => new { a.prod, prop = a.prop as CheckMarkPropertyVM });

            foreach (var tupleInvisible in orpahnedProperties.Where(a => a.prop.IsSelected == false))
            {
                tupleInvisible.prop.IsVisible = "false";
                tupleInvisible.prod.NotifyChanged();
            }
        }

        private void SaveConfigurationForReboot()
        {
            // Example: with provider key K, the folder is <CommonApplicationData>\Package Cache\K.
            // If that folder does not exist, nothing is saved and only a log line is written.
            var oldPath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "Package Cache"),
                _bootstrapperEngine.Engine.StringVariables["WixBundleProviderKey"]);
            if (!Directory.Exists(oldPath))
            {
                _log.Log(LogLevel.Standard, "Package cache not found: " + oldPath);
                return;
            }

            var packageCacheConfigFile = Path.Combine(oldPath, _bootstrapperEngine.FormatString("[BootstrapperExecutableName]") + ".installconfig");
            // With this value set to 1, the branch below always runs, so saved prerequisites are
            // marked as not included.
            int configVersionNumber = 1;
        
            var modules = Products.Cast<InstallModuleVM>().ToList();

            // Prerequisites come from the application data rather than from Products. Any
            // prerequisite whose PackageId already appears in Products is left out, so no module
            // is written twice.
            var prerequisites = _installModuleVMFactory.Create<CompiledPackageVM>(_applicationDataProvider.ApplicationData)
                .Cast<InstallModuleVM>()
                .Where(preRequisite => modules.All(m => m.PackageId != preRequisite.PackageId))
                .ToList();

            if (configVersionNumber != 0)
            {
                foreach (var module in prerequisites.Where(p => p.IncludeInInstallation))
                {
                    module.IncludeInInstallation = false;
                }
            }

            // Prerequisites are written before the visible modules. The description and version
            // elements are appended after both, all under one BootstrapperApplicationData root in
            // the manifest namespace.
            var toBeSaved = prerequisites.Concat(modules);
            var moduleDataList = _installModuleVMSerializer.ModuleDataElements(toBeSaved).ToList();

            var conf = new XElement(ZalriVioBA.ManifestNamespace + "ConfigurationDescription",
                new XAttribute("Text", ""));
            moduleDataList.Add(conf);

            var configVersion = new XElement(ZalriVioBA.ManifestNamespace + "ConfigurationVersion",
                new XAttribute("Number", 1));
            moduleDataList.Add(configVersion);

            var element = new XElement(ZalriVioBA.ManifestNamespace + "BootstrapperApplicationData", moduleDataList);
            // Only an IOException is caught and logged, so a failed save does not break apply
            // completion. Other exceptions propagate to the caller.
            try
            {
                _fileloader.Save(packageCacheConfigFile, element);
                _log.Log(LogLevel.Standard, "Config for continuing the installation after reboot. Path: " + packageCacheConfigFile);
            }
            catch (IOException)
            {
                _log.Log(LogLevel.Standard, "Saving configuration for restart failed: " + packageCacheConfigFile);
            }

        }

        private void ExitExecute()
        {
            // Shutting down the bootstrapper dispatcher ends its message loop. Both the Exit
            // button and silent completion leave through this call.
            ZalriVioBA.BootstrapperDispatcher.InvokeShutdown();
        }

        private bool ViewEulaCanExecute()
        {
            // Cannot show eula if no product is going to be installed
            return Products.Any(x => x.WillBeInstalled || x.IsInstalled);
        }

        private void ViewEulaExecute()
        {
            // Only products being installed or already installed get a EULA entry. A product with
            // no EulaText gets the default text formatted with its name.
            var eulaItemVm = new List<EulaItemVm>();
            foreach (var prod in Products)
            {
                if (prod.WillBeInstalled || prod.IsInstalled)
                {
                    var text = string.IsNullOrEmpty(prod.EulaText) ? string.Format(StringResources.EulaDefaultText, prod.ProductName) : prod.EulaText;
                    eulaItemVm.Add(new EulaItemVm(prod.ProductName, text));
                }
            }

            var evm = new EulaViewModel(eulaItemVm);

            this._eulaDialog.ShowDialog(evm, ViewWindowHandle);
        }


        /// <summary>
        /// If the attempt at installation succeeds, the button will have content "Finish" which will execute exit (and restart etc.)
        /// otherwise the this commands CanExecute, will result in greyed out button content "Exit"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            // The whole update is done on the dispatcher so that every bound property changes on
            // the UI thread. Invoke blocks, so the silent-mode exit below runs only after the
            // flags are set.
            ZalriVioBA.BootstrapperDispatcher.Invoke(() =>
            {
                // A non-negative status counts as success, a negative status as failure. This
                // matches the HRESULT convention used by the engine.
                if (e.Status >= 0)
                {
                    // success
                    this.ActionResult = ActionResult.Success;
                }
                else
                {
                    // failure
                    ActionResult = ActionResult.Failure;
                }

                // The success view is shown only for status exactly 0 with Result.None and no
                // reboot pending. When a restart is required or initiated, the reboot view is
                // shown instead.
                if (e.Result == Result.None && e.Status == 0)
                {
                    if (e.Restart != ApplyRestart.RestartRequired && e.Restart != ApplyRestart.RestartInitiated)
                    {
                        ShowInstallationSuccesful = true;
                    }
                }
                // Before the machine restarts, the current selection is written next to the cached
                // bundle. After the reboot, GetConfigFolder and the product loader can pick it up
                // again.
                if (e.Restart == ApplyRestart.RestartRequired || e.Restart == ApplyRestart.RestartInitiated)
                {
                    IsRebootRequired = true;
                    SaveConfigurationForReboot(); // to be able to start the installer again after reboot, and continue the install wiith same settings
                }

                _log.Log(LogLevel.Verbose, "ZALRORIO. OnApplyComplete");

                // Resetting these returns the UI to an idle state. The EULA link is hidden because
                // the install attempt is over, and the Close command is restored.
                DoApplyInstall = false;
                IsThinking = false;
                InstallEnabled = false;
                this.PresentEula = false;
                EnableCloseButton();
            });

            // In silent mode the installer exits as soon as apply completes, whatever the result.
            if (IsInstallSilent)
            {
                ExitExecute();
            }
        }

        /// <summary>
        /// A lazy sequence of every ReferencedPackageVM after the given package in Products order.
        /// Example: for the list A, R1, B, R2 and the id A, it yields R1 then R2. An unknown id
        /// yields nothing.
        /// </summary>
        private IEnumerable<ReferencedPackageVM> GetReferencedPackagesFollowing(string preceedingPackageId)
        {
            var preceedingPackageVM = Products.FirstOrDefault(p => p.PackageId == preceedingPackageId);
            if (preceedingPackageVM == null)
            {
                yield break;
            }

            for (var i = Products.IndexOf(preceedingPackageVM) + 1; i < Products.Count; i++)
            {
                if (Products[i] is ReferencedPackageVM)
                {
                    yield return Products[i] as ReferencedPackageVM;
                }
            }
            yield break;
        }

        private void OnDetectPackageComplete(object sender, DetectPackageCompleteEventArgs e)
        {
            _log.Log(LogLevel.Verbose, "ZALRORIO. OnDetectPackageComplete");
            // On the dispatcher, the detected state is copied to both visible and excluded
            // products with this id. Then every referenced package after it is asked to detect.
            ZalriVioBA.BootstrapperDispatcher.Invoke(() =>
            {
                foreach (var product in Products.Where(p => p.PackageId == e.PackageId).ToList())
                {
                    product.IsInstalled = (e.State == PackageState.Present);
                    UpdateInstallEnabled(product);
                }

                // Excluded products get their install variable forced to false on every detection.
                // A later Plan will therefore never schedule them.
                foreach (var product in Excludedproducts.Where(p => p.PackageId == e.PackageId).ToList())
                {
                    product.IsInstalled = (e.State == PackageState.Present);

                    var vmInstalledVariable = GetInstallConditionVariable(product);
                    if (vmInstalledVariable == null) continue;

                    // for elevation to be avoided -> making sure SetVariable is done before Plan in: SyncXM... Otherwise elevation will be invoked
                    Bootstrapper.SetVariable(vmInstalledVariable.PropertyName, "false");
                }

                // Each referenced package's own DetectPackageComplete returns to this handler,
                // which then detects the referenced packages after it.
                foreach (var referencedPackageVM in GetReferencedPackagesFollowing(e.PackageId))
                {
                    referencedPackageVM.Detect();
                }

            });

        }

        /// <summary>
        /// OnPlanPackageBegin is called before the plan is done for each package.
        /// After deciding that a product is found already installed in the system 
        /// the second call to this function will turned off the request for installing or repairing this product
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPlanPackageBegin(object sender, PlanPackageBeginEventArgs e)
        {
            // This code prevents the reinstall, or repair of a product already installed
            var package = Products.FirstOrDefault(p => p.PackageId == e.PackageId);

            // A package not found in Products, including an excluded or engine-only one, is never
            // requested. An installed package is held at None, so the engine neither repairs nor
            // removes it.
            if (package == null || package.IsInstalled)
            {
                if (package != null && package.IsInstalled && e.State != RequestState.Present)
                {
                    _log.Log(LogLevel.Standard, string.Format("Package: {0} is already installed, but e.State is not RequestState.Present (is {1}). Is set to RequestState.None otherwise Wix may or may not determine to uninstall it.", e.PackageId, e.State.ToString()));
                }
                //Wix will not only skip re-install but also skip the InstallCondition, which causes problem for skipping items and for rebooting scenario
                e.State = RequestState.None;
            }

            // OTObase check: the first checkmark property's selection is read as the choice to
            // terminate silently. If it is checked, Noah is installed and OTObase is not,
            // NoahShouldBeUninstalled is set, which makes InstallCanExecute false.
            if (package != null && package.PackageId == "OTObase")
            {
                var installedOTObase = _applicationDataProvider.FormatString("[OTObaseInstalledVersion]");
                var otobaseIsInstalled = !(string.IsNullOrEmpty(installedOTObase) || installedOTObase == "0.0.0.0");
                var terminateSilently = ((CheckMarkPropertyVM)package.Properties.FirstOrDefault(p => p is CheckMarkPropertyVM)).IsSelected;
                if (terminateSilently && _isNoahInstalled && !otobaseIsInstalled)
                {
                    PresentEula = false;
                    NoahShouldBeUninstalled = true;
                }
                else
                {
                    PresentEula = true;
                    NoahShouldBeUninstalled = false;
                }
            }

        }

        /// <summary>
        /// The planned state, request and action are copied into the matching PackageVM on the
        /// dispatcher. From them, WillBeInstalled, IsInstalled and the status shown in the list are
        /// derived.
        /// </summary>
        private void OnPlanPackageComplete(object sender, PlanPackageCompleteEventArgs e)
        {
            var package = Products.FirstOrDefault(p => p.PackageId == e.PackageId);
            if (package != null)
            {
                ZalriVioBA.BootstrapperDispatcher.Invoke(() =>
                {
                    var logString = GetLogString(e, package);
                    _log.Log(LogLevel.Verbose, logString);
                    System.Diagnostics.Trace.WriteLine(logString);

                    package.State = e.State;
                    package.RequestedState = e.Requested;
                    package.ActionState = e.Execute;

                    // Worked example for an .msi module that can install: Requested Present and
                    // State Absent gives true, and State Cached or Obsolete also gives true. State
                    // Present gives false, as does any other requested state.
                    if (Path.GetExtension(package.MsiModule) == ".msi" || package.IsPrerequisite)
                    {
                        // could be located in an msi file (ZalriVio, OTObase)
                        // Installed is not relevant when a reference file (an .exe not containing an Msi) it is eigther installed or not, without any consequence due to Install condition
                        package.WillBeInstalled = package.RequestedState == RequestState.Present && ((package.CanInstall && package.State == PackageState.Absent) || package.State == PackageState.Cached || package.State == PackageState.Obsolete);
                    }
                    else if (package.CanInstall) // if not .msi or prerequisit and it can install, which it does by default?!? - there are now setups avilable yet
                    {
                        package.WillBeInstalled = true;
                    }

                    //Installed if the package state is Present or Obsolete.
                    package.IsInstalled = e.State == PackageState.Present || e.State == PackageState.Obsolete;

                    package.InstallationStatus = package.CanInstall
                        ? (package.IsInstalled ? PackageVM.InstallationStatusEnum.Installed : PackageVM.InstallationStatusEnum.NotInstalled)
                        : PackageVM.InstallationStatusEnum.NotAvailable;

                    // This runs after WillBeInstalled and IsInstalled are recomputed, so the
                    // Install button reflects the new plan.
                    UpdateInstallEnabled(package);
                    
                    package.NotifyChanged();
                });
            }

            // Only the nearest following referenced package is planned here, because the loop
            // returns after the first one. Its own PlanPackageComplete comes back to this handler
            // and plans the next.
            foreach (var referencedPackageVM in GetReferencedPackagesFollowing(e.PackageId))
            {
                referencedPackageVM.Plan();
                return;
            }
        }

        /// <summary>
        /// Builds a multi-line log block with begin and end markers around the state, requested and
        /// execute values of one package.
        /// </summary>
        private string GetLogString(PlanPackageCompleteEventArgs e, PackageVM package)
        {
            var logString = new StringBuilder();
            logString.AppendLine(String.Format("ZALRORIO. OnPlanPackageComplete. Package = {0}. Dump BEGINS.", package.ProductName));
            logString.AppendLine(String.Format("e.State = {0}", e.State));
            logString.AppendLine(String.Format("e.Requested = {0}", e.Requested));
            logString.AppendLine(String.Format("e.Execute = {0}", e.Execute));
            logString.AppendLine(String.Format("ZALRORIO. OnPlanPackageComplete. Package = {0}. Dump ENDS.", package.ProductName));
            return logString.ToString();
        }

        private void OnExecutePackageBegin(object sender, ExecutePackageBeginEventArgs e)
        {
            var begin = String.Format("ZALRORIO. OnExecutePackageBegin begins. Product = {0}.", e.PackageId);
            _log.Log(LogLevel.Standard, begin);
            System.Diagnostics.Trace.WriteLine(begin);

            // Execution of a package that is not in Products is only logged. Otherwise its status
            // becomes Installing on the dispatcher.
            var product = Products.FirstOrDefault(p => p.PackageId == e.PackageId);

            if (product == null)
            {
                var end = String.Format("ZALRORIO. OnExecutePackageBegin ends. Product = {0}, but I could not find it!", e.PackageId);
                _log.Log(LogLevel.Standard, end);
                System.Diagnostics.Trace.WriteLine(end);
                return;
            }

            ZalriVioBA.BootstrapperDispatcher.Invoke(() =>
            {
                product.InstallationStatus = PackageVM.InstallationStatusEnum.Installing;
            });

            var end2 = String.Format("ZALRORIO. OnExecutePackageBegin ends. Product = {0}.", e.PackageId);
            _log.Log(LogLevel.Standard, end2);
            System.Diagnostics.Trace.WriteLine(end2);
        }

        // When an action was completed, with the result.
        private void OnExecutePackageComplete(object sender, ExecutePackageCompleteEventArgs e)
        {
            // Marks the product finished, runs its enabled post-install actions one after another,
            // then starts the next referenced package if one is due. The callback returns to the
            // engine only after all of this has finished.
            var completedproduct = Products.FirstOrDefault(p => p.PackageId == e.PackageId);
            if (completedproduct == null)
            {
                var end = "ZALRORIO. OnExecutePackageComplete returns early. ";
                var product = String.Format("This product was not found: {0}", e.PackageId);
                _log.Log(LogLevel.Error, end + product);
                System.Diagnostics.Trace.WriteLine(end + product);
                return;
            }

            var begin = String.Format("ZALRORIO. OnExecutePackageComplete begins. Product = {0}. ", completedproduct.ProductName);
            var result = String.Format("Result = {0}", e.Result);
            _log.Log(LogLevel.Standard, begin + result);
            System.Diagnostics.Trace.WriteLine(begin + result);

            ZalriVioBA.BootstrapperDispatcher.Invoke(() =>
            {
                // Ok and None count as success. IsInstalled then follows WillBeInstalled, so a
                // product that executed without being planned for install is not marked installed.
                // Any other result marks it not installed and not available.
                if (e.Result == Result.Ok || e.Result == Result.None)
                {
                    completedproduct.IsInstalled = completedproduct.WillBeInstalled;
                    completedproduct.InstallationStatus = PackageVM.InstallationStatusEnum.Installed;
                }
                else
                {
                    completedproduct.IsInstalled = false;
                    completedproduct.InstallationStatus = PackageVM.InstallationStatusEnum.NotAvailable;
                }
            });

            foreach (var pia in completedproduct.PostinstallActions)
            {
                if (pia.IsEnabled)
                {
                    var executable = pia.Executable;
                    // Executables starting with "PostInstallActions" are resolved against the
                    // process's current directory. Other values are used as given.
                    if (executable.StartsWith("PostInstallActions", StringComparison.OrdinalIgnoreCase))
                    {
                        executable = Path.Combine(Directory.GetCurrentDirectory(), pia.Executable);
                    }
                    var fileInfo = new FileInfo(executable);
                    var fileExt = fileInfo.Extension.ToLower();

                    // An .msi is launched through the shell with no output redirection, because
                    // redirection requires UseShellExecute false. Any other file runs directly
                    // with stdout and stderr captured to the log.
                    Process process = new Process
                    {
                        StartInfo = new ProcessStartInfo
                        {
                            WindowStyle = ProcessWindowStyle.Hidden,
                            FileName = executable,
                            Arguments = pia.Arguments ?? "",
                            
                            RedirectStandardOutput = fileExt.Equals(@".msi", StringComparison.OrdinalIgnoreCase) ? false : true,
                            RedirectStandardError = fileExt.Equals(@".msi", StringComparison.OrdinalIgnoreCase) ? false : true,
                            UseShellExecute = fileExt.Equals(@".msi", StringComparison.OrdinalIgnoreCase) ? true : false, // redirect is only possible with applications not when running msi files
                            WorkingDirectory = _executingFolder // setting to required directory ( as mentioned above this directory can be different during an upgrade, and the default is %WINDIR%
                        }
                    };

                    process.OutputDataReceived += (o, args) =>
                    {
                        _log.Log(LogLevel.Standard, string.Format("{0} postinstallaction output:", completedproduct.PackageId) + args.Data);
                    };
                    process.ErrorDataReceived += (o, args) =>
                    {
                        _log.Log(LogLevel.Error, string.Format("{0} postinstallaction connsole ERROR output:", completedproduct.PackageId) + args.Data);
                    };
                    try
                    {
                        // Only extensions in PostinstallActionHelper.AllowedPostActions are
                        // started. Others are logged as rejected. Any exception while starting or
                        // waiting is logged, and processing moves on to the next action.
                        if (PostinstallActionHelper.AllowedPostActions.Contains(fileExt))
                        {
                            process.Start();
                            // Asynchronous reading starts only for redirected processes. Calling
                            // BeginOutputReadLine on a shell-executed .msi would throw.
                            if (process.StartInfo.RedirectStandardOutput)
                            {
                                process.BeginOutputReadLine();
                                process.BeginErrorReadLine();
                            }
                            this.ProgressViewModel.Message = executable;

                            // The polling loop runs as a DispatcherHelper operation, and Wait
                            // blocks this engine callback until the process exits or _isCanceling
                            // becomes true.
                            DispatcherHelper.RunAsync(() =>
                            {
                                int i = 0;
                                // The process is polled every 500 ms, and the message ends with a
                                // spinner character cycling through -, \, | and /. Example: i
                                // values 0, 1, 2, 3, 4 pick -, \, |, /, -.
                                while (process.WaitForExit(500) == false && _isCanceling == false)
                                {
                                    this.ProgressViewModel.Message = executable + " " + pia.Arguments + @"-\|/".ToCharArray()[i++ % 4];
                                }
                            }).Wait();
                        }
                        else
                        {
                            _log.Log(LogLevel.Error, string.Format("File extension for PostInstallAction: {0}, related to: {1} is not accepted.", pia.Executable, completedproduct.PackageId));
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Log(LogLevel.Error, string.Format("Executing PostInstallAction failed for {0}, error message: {1}, Executable: {2}", completedproduct.PackageId, ex.Message, process.StartInfo.FileName));
                    }
                }
            }

            // The product's view is refreshed once, after all post-install actions, so the list
            // shows its final status.
            ZalriVioBA.BootstrapperDispatcher.Invoke(() =>
            {
                completedproduct.NotifyChanged();
            });

            // First choice: the nearest following referenced package whose InstallCondition the
            // engine evaluates as true is executed, and the search stops there.
            bool doWeBreak = false;
            // Now comes the part about executing ReferenceProducts
            foreach (var referencedPackageVM in GetReferencedPackagesFollowing(completedproduct.PackageId))
            {

                if (_bootstrapperEngine.EvaluateCondition(referencedPackageVM.InstallCondition))
                {
                    DispatcherHelper.RunAsync(() =>
                    {
                        referencedPackageVM.Execute(_executingFolder);
                    }).Wait();

                    doWeBreak = true;
                    break;
                }
            }

            // Fallback: the scan goes forward to the first product planned for install. It stops
            // there if that product is an engine package, and executes it if it is referenced.
            if (!doWeBreak)
            {
                for (int i = Products.IndexOf(completedproduct) + 1; i < Products.Count; i++)
                {
                    if (Products[i].WillBeInstalled)
                    {
                        if (!(Products[i] is ReferencedPackageVM))
                        {
                            break;
                        }
                        var referencedPackage = Products[i] as ReferencedPackageVM;
                        DispatcherHelper.RunAsync(() =>
                        {
                            referencedPackage.Execute(_executingFolder);
                        }).Wait();

                        break;
                    }
                }
            }

            var endMessage = String.Format("ZALRORIO. OnExecutePackageComplete ends. Product = {0}.", completedproduct.ProductName);
            _log.Log(LogLevel.Standard, endMessage);
            System.Diagnostics.Trace.WriteLine(endMessage);
        }

        /// <summary>
        /// Planning resets the disk-space warning and shows the EULA again. OnPlanComplete rechecks
        /// disk space and may hide the EULA again.
        /// </summary>
        private void OnPlanBegin(object o, PlanBeginEventArgs planBeginEventArgs)
        {
            _log.Log(LogLevel.Verbose, "ZALRORIO. OnPlanBegin");
            ZalriVioBA.BootstrapperDispatcher.Invoke(() =>
            {
                IsInInstallPhase = true;
                InsufficientDiskSpace = false;
                this.PresentEula = true;
            });
        }

        private void OnPlanComplete(object sender, PlanCompleteEventArgs e)
        {
            _log.Log(LogLevel.Verbose, "ZALRORIO. OnPlanComplete");
            // Only a plan started with DoApplyInstall set, and finishing with a non-negative
            // status, proceeds to install. Every other plan only refreshes the view.
            if (DoApplyInstall == true && e.Status >= 0) // run after plan
            {
                // When not yet elevated, both elevation outcomes are subscribed first. Each
                // handler removes its own subscription when it runs.
                if (this.Bootstrapper.IsElevated == false)
                {
                    // elevate, and if succeeds apply, otherwise (if a fail) go back plan running without install ( avoid elevation)- mark accordingly ...
                    ((IBootstrapperEvents)this.Bootstrapper).ElevationSuccedded += OnElevationSuccedded;
                    ((IBootstrapperEvents)this.Bootstrapper).ElevationFailed += OnElevationFailed;
                    this.Bootstrapper.Engine.Elevate(ViewWindowHandle);
                }
                else
                {
                    // Already elevated, so the planned actions are applied immediately, parented
                    // to the main window.
                    this.Bootstrapper.Apply(ViewWindowHandle);
                }
            }
            else
            {
                // A plan that does not lead to installing ends the install phase.
                ZalriVioBA.BootstrapperDispatcher.Invoke(() =>
                {
                    IsInInstallPhase = false;
                });

            }
            // This always runs, whatever the branch above, and clears the busy state set by Plan.
            // PresentPreRequisites is raised by hand because it is computed. When free space is
            // short, the warning is shown and the EULA is hidden, which also makes
            // InstallCanExecute false.
            ZalriVioBA.BootstrapperDispatcher.Invoke(() =>
            {
                IsThinking = false;
                OnPropertyChanged("PresentPreRequisites");
                if (CheckFreeDiskSpace() == false)
                {
                    InsufficientDiskSpace = true;
                    this.PresentEula = false;
                }
            });
        }

        /// <summary>
        /// When elevation fails, the install request is dropped and the plan is refreshed without
        /// applying, so the UI returns to its editable state.
        /// </summary>
        private void OnElevationFailed(object o, ElevateEventArgs elevateEventArgs)
        {
            var ibe = this.Bootstrapper as IBootstrapperEvents;
            if (ibe != null)
            {
                ibe.ElevationFailed -= OnElevationFailed;
            }
            ZalriVioBA.BootstrapperDispatcher.Invoke(() =>
            {
                DoApplyInstall = false;
            });
            Plan();
        }

        /// <summary>
        /// After elevation succeeds, SyncExcluded re-forces the excluded products' install
        /// variables before replanning. DoApplyInstall is still set, so the resulting
        /// OnPlanComplete now sees an elevated engine and applies.
        /// </summary>
        private void OnElevationSuccedded(object o, ElevateEventArgs elevateEventArgs)
        {
            var ibe = this.Bootstrapper as IBootstrapperEvents;
            if (ibe != null)
            {
                ibe.ElevationSuccedded -= OnElevationSuccedded;
            }

            SyncExcluded();
            Plan();
        }

        private void OnExecuteBegin(object sender, ExecuteBeginEventArgs e)
        {
            _log.Log(LogLevel.Verbose, "ZALRORIO. OnExecuteBegin");

            // To ensure that we present this only during install execute
            ZalriVioBA.BootstrapperDispatcher.Invoke(() => { IsInInstallPhase = true; });

            // A referenced package at the head of the install list has no preceding package whose
            // completion would start it, so it is executed here. When the first planned product is
            // an engine package, nothing is done.
            var execute = Products.FirstOrDefault(p => p.WillBeInstalled) as ReferencedPackageVM;
            if (execute != null)
            {
                execute.Execute(_executingFolder);
            }
        }

        /// <summary>
        /// Ends the install phase and enters the after-install phase, which updates every product's
        /// properties. Only a zero status relabels the exit button as finish.
        /// </summary>
        private void OnExecuteComplete(object sender, ExecuteCompleteEventArgs e)
        {
            _log.Log(LogLevel.Verbose, "ZALRORIO. OnExecuteComplete");
            ZalriVioBA.BootstrapperDispatcher.Invoke(() =>
                {
                    IsInInstallPhase = false;
                    IsAfterInstallPhase = true;
                    if (e.Status == 0)
                    {
                        ButtonExitContent = StringResources.ButtonFinish;
                    }
                });


        }

        private void OnError(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs e)
        {
            // Errors that mention "performancecounters" from a package whose id contains
            // "zalrivio" are ignored and never shown. Both strings are compared in lower case.
            if (e.ErrorMessage.ToLower().Contains("performancecounters") && e.PackageId.ToLower().Contains("zalrivio"))
            {
                return;
            }
            // Errors are deduplicated by code. The dialog always shows every stored message,
            // joined by blank lines, so later errors add to earlier ones instead of replacing
            // them.
            if (!_errorMessages.ContainsKey(e.ErrorCode))
            {
                _errorMessages.Add(e.ErrorCode, e.ErrorMessage);
            }
            ZalriVioBA.BootstrapperDispatcher.Invoke(() =>
                {
                    PresentErrorMessage(string.Join("\n\n", _errorMessages.Values.ToArray()));
                });
            return;
        }

        /// <summary>
        /// Hides the terms and the EULA and shows the error panel. Unless addTextToMessage is
        /// false, the standard heading is prepended followed by a blank line, for example
        /// "&lt;heading&gt;\n\n&lt;message&gt;". The final text is also logged as an error.
        /// </summary>
        internal void PresentErrorMessage(string errorMessage, bool addTextToMessage = true)
        {
            PresentTerms = false;
            PresentError = true;
            var beginning = addTextToMessage ? string.Format("{0}\n\n", StringResources.BeginningOfErrorMessage) : "";
            ErrorMessage = string.Format("{0}{1}", beginning, errorMessage);
            _log.Log(LogLevel.Error, "ZALRORIO: " + ErrorMessage);
            this.PresentEula = false;
        }

        internal void TellMeThatTheUserDoesNotHaveAdministratorPrivileges()
        {
            // Hides the EULA and permanently blocks UpdateInstallEnabled from enabling the Install
            // button.
            _doesTheUserHaveAdministratorPrivileges = false;
            this.PresentEula = false;
        }

        // this property tell us that it is allowed to present the speech material switcher in the ui template ,changes the heigth of the view
        public bool IsInInstallPhase
        {
            get
            {
                return _isInInstallPhase;
            }

            set
            {
                _isInInstallPhase = value;
                OnPropertyChanged("IsInInstallPhase");
            }
        }

        public bool IsAfterInstallPhase
        {
            get
            {
                return _isAfterInstallPhase;
            }

            set
            {
                // Setting the same value does nothing. A change does not raise PropertyChanged; it
                // updates every product's properties instead.
                if (value == _isAfterInstallPhase)
                    return;
                _isAfterInstallPhase = value;

                UpdateProperties(value, false);
            }
        }

        /// <summary>
        /// Each product receives the _isAfterInstallPhase field together with isInstallPhase. The
        /// setter above assigns the field before calling here, so the new value is the one used.
        /// </summary>
        private void UpdateProperties(bool isAfterInstallPhase, bool isInstallPhase)
        {
            foreach (var product in Products)
            {
                product.UpdateProperties(_isAfterInstallPhase, isInstallPhase);
            }
        }

        public bool PresentEula
        {
            get
            {
                return _presentEula;
            }

            set
            {
                _presentEula = value;
                OnPropertyChanged("PresentEula");
            }
        }

        public bool NoahShouldBeUninstalled
        {
            get
            {
                return _noahShouldBeUninstalled;
            }

            set
            {
                _noahShouldBeUninstalled = value;
                OnPropertyChanged("NoahShouldBeUninstalled");
            }
        }

        /// <summary>
        /// Computed on each read, with no backing field. OnPlanComplete raises its change
        /// notification after every plan.
        /// </summary>
        public bool PresentPreRequisites
        {
            get
            {
                return Products.Any(p => p.IsPrerequisite && p.WillBeInstalled);
            }
        }

        public string ButtonExitContent
        {
            get
            {
                return _buttonExitContent;
            }
            set
            {
                _buttonExitContent = value;
                OnPropertyChanged("ButtonExitContent");
            }
        }

        /// <summary>
        /// This function will disable the File>Close command so the user cannot just terminate the program
        /// EnableCloseButton will enable this again
        /// </summary>
        private void DisableCloseButton()
        {
            // Silent installs have no visible window, so neither this method nor EnableCloseButton
            // touches a menu.
            if (IsInstallSilent)
            {
                return;
            }
            // Passing false returns the window's own system menu, without resetting it. The handle
            // is stored so the same menu can be re-enabled later.
            _menuHandle = GetSystemMenu(ViewWindowHandle, false);
            if (_menuHandle != IntPtr.Zero)
            {
                EnableMenuItem(_menuHandle, SC_CLOSE, MF_GRAYED);
            }
        }

        /// <summary>
        /// This function will enable the File>Close command so the user now can terminate the application
        /// </summary>
        private void EnableCloseButton()
        {
            if (IsInstallSilent)
            {
                return;
            }
            // Works only if DisableCloseButton obtained a menu handle. Otherwise there is nothing
            // to restore.
            if (_menuHandle != IntPtr.Zero)
            {
                EnableMenuItem(_menuHandle, SC_CLOSE, MF_ENABLED);
            }
        }

        /// <summary>
        /// Releases the stored system menu handle, if one was obtained. It is called from outside
        /// this class.
        /// </summary>
        public void DestroyMenu()
        {
            if (_menuHandle != IntPtr.Zero)
                DestroyMenu(_menuHandle);
        }

        /// <summary>
        /// The system drive is the drive holding the Windows system directory. The required space
        /// is five times the total PackageSize of products planned for install, compared directly
        /// with the drive's free bytes.
        /// </summary>
        public bool CheckFreeDiskSpace()
        {
            var systemRoot = System.Environment.SystemDirectory;
            var rootDirectory = new DirectoryInfo(Directory.GetDirectoryRoot(systemRoot));

            //get free space
            double? freeSpacePossible = GetFreeSpace(rootDirectory);

            //Calculate
            var desiredFreeSpaceLeftOnDrive = 5L * Products.Where(p => p.WillBeInstalled).Sum(p => p.PackageSize);

            // Bytes per GiB, used only to format the warning. Example: package sizes of 209715200
            // and 314572800 sum to 524288000, and times five give 2621440000. With 2147483648
            // bytes free, the check fails and the message shows 2.44 required and 2 available.
            int gb = 1024 * 1024 * 1024;
            // An unknown free space also fails the check, and the warning then shows 0 available,
            // because GetValueOrDefault returns 0 for null.
            if (freeSpacePossible == null || freeSpacePossible.Value < desiredFreeSpaceLeftOnDrive)
            {
                InsufficientDiskSpaceString = String.Format(StringResources.InsufficientDiskSpace,
                    Math.Round((double)desiredFreeSpaceLeftOnDrive / gb, 2),
                    Math.Round(freeSpacePossible.GetValueOrDefault() / gb, 2));
                return false;
            }

            return true;
        }

        private double? GetFreeSpace(DirectoryInfo rootDirectory)
        {
            // The drive is found by comparing drive letters, not full paths. It is null when no
            // drive's root letter matches.
            var driveInfo = DriveInfo.GetDrives().FirstOrDefault(drive => MainViewModel.Equality(rootDirectory, drive.RootDirectory));
            if (driveInfo == null)
            {
                return null;
            }

            return Convert.ToDouble(driveInfo.AvailableFreeSpace);
        }

        /// <summary>
        /// Two directories are equal only when both roots have a letter and the letters match,
        /// compared in lower case. Example: "C:\" and "c:\" are equal. A root with no letter never
        /// matches anything.
        /// </summary>
        internal static bool Equality(DirectoryInfo d1, DirectoryInfo d2)
        {
            var driveLetter = GetFirstLetter(d1);
            if (driveLetter == '\0')
            {
                return false;
            }
            var driveLetter2 = GetFirstLetter(d2);
            if (driveLetter2 == '\0')
            {
                return false;
            }

            return driveLetter.Equals(driveLetter2);
        }

        internal static char GetFirstLetter(DirectoryInfo d)
        {
            // Returns the first letter of the root path, lower-cased. Example: "C:\" gives 'c'. A
            // root with no letter gives '\0', the default char returned by FirstOrDefault.
            return d.Root.ToString().ToLowerInvariant().ToCharArray().FirstOrDefault(char.IsLetter);
        }

    }
}
