/*
 * Lets a user edit a bootstrapper's install configuration: it loads the packages listed in a
 * config file into Modules, lets the user add, edit, reorder and remove them, writes them back as
 * XML, and builds an installer medium by copying files to a chosen folder. Loading goes through
 * ProductLoader, skips prerequisite packages, hooks INSTALL_ property events and pushes path
 * variables to the engine. Saving adds compiled packages missing from the list, plus description
 * and version elements, and reloads through Initialize when the target is the current file.
 * InstallConfigFilename is the shared state that decides which file is loaded and saved; null
 * means no file and sends Save to Save As.
 */
namespace Jaltatec.Bootstrapper.Configuration
{
    using GalaSoft.MvvmLight.Command;
    using Microsoft.Win32;
    using Jaltatec.Bootstrapper.BootStapConfiguration;
    using Jaltatec.Bootstrapper.Configuration.Editors;
    using Jaltatec.Bootstrapper.InstallerLayout;
    using Jaltatec.Bootstrapper.Mainview;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Xml.Linq;

    public class ConfigViewModel : ViewModelBase, IMainWindowModel
    {
        private readonly IApplicationDataProvider _applicationDataProvider;
        private readonly CreateReferencedMsiInstallModuleVMFactory _createReferencedMsiInstallModuleVMFactory;
        /// <summary>
        /// Used to check, read and write config and module files; CanCreateInstallerMedium also
        /// uses it for its existence checks.
        /// </summary>
        private readonly IConfigFileAccess _fileloader;
        /// <summary>
        /// Collects file copies with SetupBatchCopy and runs them together with Execute;
        /// CreateInstallerMediumHandler resets it at the start of each build.
        /// </summary>
        private readonly FileCopyHelper _copyHelper;
        private readonly ProductLoader _productLoader;
        private readonly IInstallerEngine _engine;
        private readonly InstallModuleVMFactory _installModuleVMFactory;
        private readonly InstallModuleVMSerializer _installModuleVMSerializer;
        private readonly IDialog<CreateReferencedMsiInstallModuleView, CreateReferencedMsiInstallModuleVM> _moduleSelectDialog;
        private readonly IDialog<PromptForNewConfigFileNameView, PromptForNewConfigFileNameVM> _newConfigDialog;
        private readonly MessageBoxFactory _messageBox;
        private readonly IFileDialogSerivce<OpenFileDialog> _openFileDialogSerivce;
        private readonly IFileDialogSerivce<SaveFileDialog> _saveFileDialogSerivce;
        private readonly IFolderDialogService _folderDialogService;
        private readonly ApplicationDataValidator _validator;

        public ConfigViewModel(
            IApplicationDataProvider applicationDataProvider,
            IFileDialogSerivce<OpenFileDialog> openFileDialogSerivce,
            IFileDialogSerivce<SaveFileDialog> saveFileDialogSerivce,
            IFolderDialogService folderDialogService,
            IDialog<CreateReferencedMsiInstallModuleView, CreateReferencedMsiInstallModuleVM> moduleSelectDialog,
            IDialog<PromptForNewConfigFileNameView, PromptForNewConfigFileNameVM> newConfigDialog,
            MessageBoxFactory messageBox,
            CreateReferencedMsiInstallModuleVMFactory createReferencedMsiInstallModuleVMFactory,
            PropertySerializer<CheckMarkPropertyVM, ComboboxPropertyVM, PathPropertyVM, RadioPropertyVM, SelectionPropertyVM, TextPropertyVM> propertySerializer,
            InstallModuleVMFactory installModuleVMFactory,
            ApplicationDataValidator validator,
            IConfigFileAccess fileloader,
            FileCopyHelper copyHelper,
            ProductLoader productLoader,
            IInstallerEngine engine)
        {
            this._applicationDataProvider = applicationDataProvider;

            this._openFileDialogSerivce = openFileDialogSerivce;
            this._saveFileDialogSerivce = saveFileDialogSerivce;
            this._folderDialogService = folderDialogService;
            this._moduleSelectDialog = moduleSelectDialog;
            this._newConfigDialog = newConfigDialog;
            this._messageBox = messageBox;
            this._createReferencedMsiInstallModuleVMFactory = createReferencedMsiInstallModuleVMFactory;
            // The module serializer is built here from the injected property serializer rather
            // than injected itself.
            this._installModuleVMSerializer = new InstallModuleVMSerializer(propertySerializer);
            this._installModuleVMFactory = installModuleVMFactory;
            this._validator = validator;
            this._fileloader = fileloader;
            this._copyHelper = copyHelper;
            this._productLoader = productLoader;
            this._engine = engine;

            this.ExitCommand = new GalaSoft.MvvmLight.Command.RelayCommand<Window>(w => w.Close());
            this.CreateinstallerMediumCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.CreateInstallerMediumHandler, this.CanCreateInstallerMedium);
            this.SaveAsConfigCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.SaveAsCommandHandler);
            // The null check runs first, so First and Last are only reached when something is
            // selected; the command is disabled for the first entry, and the one below it for the
            // last.
            this.MoveUpCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.MoveUpCommandHandler, () => this.SelectedModule != null && (this.SelectedModule != this.Modules.First()));
            this.MoveDownCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.MoveDownCommandHandler, () => this.SelectedModule != null && (this.SelectedModule != this.Modules.Last()));
            // Enabled only when the selection is a ReferencedPackageVM; other module types cannot
            // be removed from the list.
            this.RemoveModuleCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.RemoveModuleHandler, () => this.SelectedModule is ReferencedPackageVM);
            // Enabled only for CreateReferencedMsiInstallModuleVM selections, the type that
            // AddModuleHandler creates and the designer dialog edits.
            this.EditModuleCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.EditModuleHandler, () => this.SelectedModule is CreateReferencedMsiInstallModuleVM);
            this.AddModuleCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.AddModuleHandler);
            this.NewConfigCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.NewConfigHandler);
            this.OpenConfigCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.OpenConfigCommandHandler);
            // A lambda is used so both optional parameters stay null, which saves Modules to
            // InstallConfigFilename.
            this.SaveConfigCommand = new GalaSoft.MvvmLight.Command.RelayCommand(() => this.SaveConfigHandler());
            this.Modules = new ObservableCollection<InstallModuleVM>();
            // The starting file comes from the "[ConfigurationFile]" value that the application
            // data provider formats.
            this.InstallConfigFilename = _applicationDataProvider.FormatString("[ConfigurationFile]");
        }

        public void RestoreCurrentDir()
        {
        }

        /// <summary>
        /// Used as CanExecute for the medium command: true only when every included module file
        /// exists relative to the config's folder and every enabled postinstall action with an
        /// executable exists.
        /// </summary>
        private bool CanCreateInstallerMedium()
        {
            // A null filename gives null and falls back to "."; a bare file name gives an empty
            // string, and Path.Combine then leaves module paths relative to the current directory.
            var x = Path.GetDirectoryName(this.InstallConfigFilename) ?? ".";

            var missingModules =
                from module in Modules
                where module.IncludeInInstallation
                let path = Path.Combine(x, module.MsiModule)
                where !_fileloader.Exists(path)
                select module;

            // Flattens actions across all modules; an executable path is checked as given, so a
            // relative one resolves against the current directory and not against the config
            // folder.
            var missingPostinstallActions =
                from module in Modules.SelectMany(m => m.PostinstallActions, (m, a) => new { m, a })
                where module.a.IsEnabled && !string.IsNullOrEmpty(module.a.Executable)
                let postinstallExePath = Path.GetFullPath(module.a.Executable)
                where !_fileloader.Exists(module.a.Executable)
                select module.a;
            // Both queries are lazy and run here, so each CanExecute check goes to the file system
            // again.
            return !missingModules.Any() && !missingPostinstallActions.Any();
        }

        private void CreateInstallerMediumHandler()
        {
            // Clears copies queued by an earlier build so that they are not run again.
            _copyHelper.ResetFileCopyHelper();

            // if last save location is null/empty => current directory + .
            _folderDialogService.Description = StringResources.ConfigViewModel_CreateInstallerMediumHandler_Select_destination_for_image;
            _folderDialogService.RootFolder = Environment.SpecialFolder.MyComputer;
            // With no config file, "\." is appended so that GetDirectoryName returns the current
            // directory itself; for example, C:\work\. gives C:\work.
            _folderDialogService.SelectedPath = Path.GetDirectoryName(Path.GetFullPath(InstallConfigFilename ?? (Directory.GetCurrentDirectory() + "\\.")));

            if (_folderDialogService.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            var sourceDirectory = Path.GetDirectoryName(InstallConfigFilename) ?? ".";
            var destinationDirectory = _folderDialogService.SelectedPath;

            // Copying into the source folder would copy each file onto itself, so that choice is
            // refused.
            if (destinationDirectory == sourceDirectory)
            {
                _messageBox.Show(StringResources.ConfigViewModel_CreateInstallerMediumHandler_InvalidFolder);
                return;
            }

            // The destination config is named after the bootstrapper executable. This first save
            // writes the current Modules there; because the name differs from
            // InstallConfigFilename, no reload follows.
            var installConfigFileLocation = Path.Combine(destinationDirectory, this._applicationDataProvider.FormatString("[BootstrapperExecutableName]") + ".installconfig");
            this.SaveConfigHandler(installConfigFileLocation);

            // Reading the saved file back gives separate module objects whose paths can be
            // rewritten without touching the Modules being edited.
            XElement loadedPackageData = _fileloader.Load(installConfigFileLocation);
            var loadedModules = _installModuleVMFactory.Create<ReferencedPackageVM>(loadedPackageData).ToList();

            // Pairs each reloaded clone with its original by PackageId and UpgradeCode; a clone
            // without a match gets no pair, and its files are not copied by the loop below.
            var modulePairs = loadedModules.Join(
                Modules,
                clone => new { clone.PackageId, clone.UpgradeCode },
                original => new { original.PackageId, original.UpgradeCode },
                (clone, original) => new ModulePair(original, clone)).ToList();

            // Only included prerequisites are copied, to the same relative path; a prerequisite
            // whose source file is missing is skipped without a message.
            foreach (var preRequisites in
                from x in loadedModules
                where x.IncludeInInstallation && (x is CompiledPrereqPackageVM || x is ReferencedPrereqPackageVM)
                select x)
            {
                string src = Path.Combine(sourceDirectory, preRequisites.MsiModule);
                if (!File.Exists(src))
                {
                    continue;
                }
                var destinationFile = Path.Combine(destinationDirectory, preRequisites.MsiModule);
                _copyHelper.SetupBatchCopy(src, destinationFile);
            }

            foreach (var modulePair in modulePairs)
            {
                // Item1 is the edited original, which gives the source path; Item2 is the clone,
                // whose paths are rewritten for the medium.
                var module = modulePair.Item1;
                var referencedPackage = modulePair.Item2;

                // A path containing ".." or an absolute one (a package on another drive) lies
                // outside the source folder and cannot be copied to the same relative place. It is
                // flattened into ThirdParty under its file name, so two such packages with the same
                // file name would land on one target.
                if (module.MsiModule.Contains("..") || Path.IsPathRooted(module.MsiModule))
                {
                    if (!Directory.Exists(destinationDirectory + "\\ThirdParty"))
                    {
                        Directory.CreateDirectory(destinationDirectory + "\\ThirdParty");
                    }
                    referencedPackage.MsiModule = @"ThirdParty\" + Path.GetFileName(module.MsiModule);
                    referencedPackage.SetUpPath = @"ThirdParty\" + Path.GetFileName(module.MsiModule);
                }
                // Each action executable is flattened into PostInstallActions under its file name,
                // and the clone's path is made relative to it; for example, C:\tools\fix.exe
                // becomes PostInstallActions\fix.exe.
                foreach (PostinstallActionViewModel postinstallAction in referencedPackage.PostinstallActions)
                {
                    var postInstallActionFolderName = "PostInstallActions";
                    var postinstallActionsDestinationCopyFolder = Path.Combine(destinationDirectory, postInstallActionFolderName);
                    if (!Directory.Exists(postinstallActionsDestinationCopyFolder))
                    {
                        Directory.CreateDirectory(postinstallActionsDestinationCopyFolder);
                    }
                    var destinationPostExePath = Path.Combine(postinstallActionsDestinationCopyFolder, postinstallAction.Executable.Split('\\').Last());

                    _copyHelper.SetupBatchCopy(postinstallAction.Executable, destinationPostExePath);
                    postinstallAction.Executable = postInstallActionFolderName + "\\" + postinstallAction.Executable.Split('\\').Last();
                }
                // The source comes from the original's path and the target from the clone's
                // possibly rewritten path; for example, ..\pkg\a.msi is copied to ThirdParty\a.msi
                // in the destination.
                var fullOriginalModule = Path.Combine(sourceDirectory, module.MsiModule);
                var fullReferencedModule = Path.Combine(destinationDirectory, referencedPackage.MsiModule);

                _copyHelper.SetupBatchCopy(fullOriginalModule, fullReferencedModule);
            }

            // The bootstrapper executable is copied next to its config so that the medium can run
            // on its own.
            string bootstrapperSource = Path.Combine(sourceDirectory, this._applicationDataProvider.FormatString("[BootstrapperExecutableName]"));
            string bootstrapperDestination = Path.Combine(destinationDirectory, this._applicationDataProvider.FormatString("[BootstrapperExecutableName]"));

            _copyHelper.SetupBatchCopy(bootstrapperSource, bootstrapperDestination);
            // All queued copies run here, with the view's window handle passed along; nothing has
            // been copied before this call.
            _copyHelper.Execute(ViewWindowHandle);

            // Overwrites the config written earlier with the clones' rewritten paths; passing
            // modules makes compiled packages missing from that list be written as excluded.
            SaveConfigHandler(installConfigFileLocation, loadedModules);
        }

        public ICommand CreateinstallerMediumCommand { get; private set; }

        public ICommand EditModuleCommand { get; }

        /// <summary>
        /// The commands read this.Modules when they run, so replacing the collection changes what
        /// they act on.
        /// </summary>
        public ObservableCollection<InstallModuleVM> Modules { get; set; }

        private void AddModule(InstallModuleVM module)
        {
            Modules.Add(module);
        }

        private InstallModuleVM _selectedModule;

        public InstallModuleVM SelectedModule
        {
            get
            {
                return _selectedModule;
            }
            set
            {
                // Assigning the same module again raises no change notification.
                if (_selectedModule == value)
                {
                    return;
                }
                _selectedModule = value;
                this.OnPropertyChanged("SelectedModule");
            }
        }

        public GalaSoft.MvvmLight.Command.RelayCommand AddModuleCommand { get; }

        public GalaSoft.MvvmLight.Command.RelayCommand NewConfigCommand { get; }

        public GalaSoft.MvvmLight.Command.RelayCommand OpenConfigCommand { get; }

        public GalaSoft.MvvmLight.Command.RelayCommand SaveConfigCommand { get; }

        public ICommand RemoveModuleCommand { get; }

        public ICommand MoveUpCommand { get; }

        public ICommand MoveDownCommand { get; }

        public ICommand SaveAsConfigCommand { get; }

        private string _installConfigFilename;

        /// <summary>
        /// Null means no file is open; unlike the other setters, this one raises PropertyChanged
        /// even when the value is unchanged.
        /// </summary>
        public string InstallConfigFilename
        {
            get
            {
                return this._installConfigFilename;
            }
            set
            {
                this._installConfigFilename = value;
                this.OnPropertyChanged(nameof(this.InstallConfigFilename));
            }
        }

        /// <summary>
        /// Validates the application data, rebuilds Modules from InstallConfigFilename and selects
        /// the first module, or null when the list is empty. SaveConfigHandler calls it again after
        /// saving to the current file.
        /// </summary>
        public override void Initialize()
        {
            _validator.Validate(_applicationDataProvider.ApplicationData);
            LoadDataFromConfig();
            SelectedModule = Modules.FirstOrDefault();
            base.Initialize();
        }

        private void OpenConfigCommandHandler()
        {
            // no updating variables or validation pr. UX requirements
            var filename = _openFileDialogSerivce.OpenFileDialog(Directory.GetCurrentDirectory(), ".installconfig|*.installconfig");
            // A cancelled dialog leaves the current file and modules unchanged.
            if (string.IsNullOrEmpty(filename))
            {
                return;
            }
            InstallConfigFilename = filename;
            // Unlike Initialize, this reload neither validates the application data nor resets the
            // selection.
            LoadDataFromConfig();
        }

        private string _description;

        public string Description
        {
            get
            {
                return this._description;
            }
            set
            {
                if (this._description == value)
                {
                    return;
                }

                this._description = value;
                OnPropertyChanged(nameof(this.Description));
            }
        }

        /// <summary>
        /// Fixed value, written as the Number attribute of ConfigurationVersion on each save.
        /// </summary>
        public decimal Version => 1.0M;

        public ICommand ExitCommand { get; private set; }

        /// <summary>
        /// Empties Modules and rebuilds it from InstallConfigFilename, then reads the description
        /// element from the same file.
        /// </summary>
        private void LoadDataFromConfig()
        {
            Modules.Clear();
            // Standalone means the config is the file next to the running bundle that is named
            // after its executable; the paths are compared as exact strings.
            bool usingStandaloneBootstrapper = InstallConfigFilename == Path.Combine(_engine.FormatString("[WixBundleSourceProcessFolder]"), _engine.FormatString("[BootstrapperExecutableName]") + ".installconfig");

            IEnumerable<PackageVM> packages = null;
            try
            {
                // ToList forces loading inside the try block, so an ArgumentException raised
                // during enumeration is also caught; other exception types are not caught here.
                packages = _productLoader.Load(InstallConfigFilename, usingStandaloneBootstrapper).ToList();
            }
            catch (ArgumentException ex)
            {
                // After the warning, loading goes on with no packages, so Modules stays empty.
                System.Windows.MessageBox.Show(ex.Message, StringResources.WarningMissingConfigurationFileCaption);
            }

            foreach (var package in packages ?? Enumerable.Empty<PackageVM>())
            {
                // Prerequisites are left out of the editable list; when saving, compiled packages
                // that are missing from the list are added back from the application data.
                if (package is CompiledPrereqPackageVM || package is ReferencedPrereqPackageVM)
                {
                    continue;
                }
                this.AddModule(package);

                foreach (PropertyBaseVM directoryPropertyVM in package.Directories)
                {
                    AttatchInstallThisModuleEvent(directoryPropertyVM, package);
                    if (directoryPropertyVM is PathPropertyVM)
                    {
                        SyncEngine(directoryPropertyVM as PathPropertyVM);
                    }
                }
                // Module files are looked up in the bundle's source folder, not the config's
                // folder; a missing file marks the module as excluded and not installable.
                if (!_fileloader.Exists(Path.Combine(_applicationDataProvider.FormatString("[WixBundleSourceProcessFolder]"), package.MsiModule)))
                {
                    package.IncludeInInstallation = package.CanInstall = false;
                }
            }
            XElement configXElement = _fileloader.Load(InstallConfigFilename);
            var descriptor = configXElement?.Descendants(ZalriVioBA.ManifestNamespace + "ConfigurationDescription").FirstOrDefault();
            // If Load returns null or the element or attribute is absent, Description becomes
            // empty.
            Description = descriptor?.Attribute("Text")?.Value ?? string.Empty;
        }

        public void SyncEngine(PathPropertyVM vm)
        {
            // Only variables named with the upper-cased package id and "_" are pushed to the
            // engine; for example, id "app" gives the prefix "APP_", so APP_INSTALLDIR is set and
            // other names are skipped.
            string packageIdPathPropertyVariablePrefix = vm.PackageId.ToUpper() + "_";
            foreach (PathPropertyVariable pathPropertyVariable in vm.PathPropertyVariables.OfType<PathPropertyVariable>())
            {
                if (!pathPropertyVariable.Name.StartsWith(packageIdPathPropertyVariablePrefix))
                {
                    continue;
                }
                _engine.SetVariable(pathPropertyVariable.Name, GetBootStrapperParentValue(string.Empty, pathPropertyVariable));
            }
        }

        /// <summary>
        /// With no parent, the default directory is returned alone; otherwise, for example, parent
        /// "[PROGRAMFILES]" and default "App" give "[PROGRAMFILES]\App". The only call here passes
        /// an empty prefix.
        /// </summary>
        private static string GetBootStrapperParentValue(string prefix, PathPropertyVariable pathPropertyVariable)
        {
            if (string.IsNullOrEmpty(pathPropertyVariable.directory_parent))
            {
                return pathPropertyVariable.defaultDir;
            }

            // IH saves a directory as [DIRECTORY_NAME], we have to have it on the form [#directory.path][DIRECTORY_NAME]
            // Or as zalriVioProductDir => "[#directory.path]"
            var directoryName = pathPropertyVariable.directory_parent.Trim('[', ']', ' ');
            return "[" + prefix + directoryName + @"]\" + pathPropertyVariable.defaultDir;
        }

        /// <summary>
        /// Only properties whose name starts with INSTALL_ and the module's PackageId are hooked.
        /// After that, each change to Value sets InstallYesNo, true only for the exact string
        /// "true".
        /// </summary>
        private static void AttatchInstallThisModuleEvent(PropertyBaseVM propertyBaseVM, InstallModuleVM loadedModule)
        {
            if (!propertyBaseVM.PropertyName.StartsWith("INSTALL_" + loadedModule.PackageId))
            {
                return;
            }
            propertyBaseVM.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName != "Value")
                {
                    return;
                }
                loadedModule.InstallYesNo = propertyBaseVM.Value == "true";
            };
        }

        /// <summary>
        /// A null filename saves to InstallConfigFilename and null modules saves Modules; when no
        /// filename is known at all, the save goes through Save As instead.
        /// </summary>
        public void SaveConfigHandler(string filename = null, IEnumerable<InstallModuleVM> modules = null)
        {
            if ((filename ?? this.InstallConfigFilename) == null)
            {
                this.SaveAsCommandHandler();
                return;
            }

            // We need absolut paths to point to the config file
            string fullConfigfilePath = Path.GetFullPath(filename ?? InstallConfigFilename);

            // An explicit module list comes from a medium build; in that case, compiled packages
            // missing from the list are written as excluded.
            bool overrideIncludes = modules != null;
            modules = (modules ?? this.Modules).ToList();

            // Compiled packages from the application data whose PackageId is not in the list are
            // kept, so the file still names every compiled package.
            List<InstallModuleVM> unloadedCompiledPackages = _installModuleVMFactory
                .Create<CompiledPackageVM>(_applicationDataProvider.ApplicationData)
                .Cast<InstallModuleVM>()
                .Where(preRequisite => modules.All(m => m.PackageId != preRequisite.PackageId))
                .ToList();

            if (overrideIncludes)
            {
                foreach (var compiledPrerequsit in unloadedCompiledPackages.Where(p => p.IncludeInInstallation))
                {
                    compiledPrerequsit.IncludeInInstallation = false;
                }
            }
            // The added compiled packages are written before the listed modules, in that order.
            var allModules = unloadedCompiledPackages.Concat(modules);
            List<XElement> elements = _installModuleVMSerializer.ModuleDataElements(allModules).ToList();

            var descriptor = new XElement(ZalriVioBA.ManifestNamespace + "ConfigurationDescription", new XAttribute("Text", this.Description ?? ""));
            elements.Add(descriptor);
            var version = new XElement(ZalriVioBA.ManifestNamespace + "ConfigurationVersion", new XAttribute("Number", this.Version));
            elements.Add(version);

            // The root element holds the module elements, then the description and then the
            // version.
            var packageData = new XElement(ZalriVioBA.ManifestNamespace + "BootstrapperApplicationData", elements);
            try
            {
                _fileloader.Save(fullConfigfilePath, packageData);
                // Re-running Initialize after a save to the current config file validates the
                // application data again and reloads Modules from InstallConfigFilename. The
                // selection is reset to the first module. A save to another file leaves Modules as
                // they are.
                if (filename == null || filename == this.InstallConfigFilename)
                {
                    this.Initialize();
                }
            }
            catch (IOException xc)
            {
                _messageBox.Show(xc.Message);
            }
        }

        private void SaveAsCommandHandler()
        {
            // The dialog suggests a file named after the bootstrapper executable in the current
            // directory.
            var filename = _applicationDataProvider.FormatString("[BootstrapperExecutableName]");
            var filterText = StringResources.ConfigViewModel_SaveAsCommandHandler_Installer_configuration_files;
            var fullfilename = _saveFileDialogSerivce.OpenFileDialog(Directory.GetCurrentDirectory() + "\\" + filename, filterText + "(*.installconfig)|*.installconfig");

            // A name without the extension gets it appended; for example, "setup" becomes
            // "setup.installconfig". A cancelled dialog saves nothing.
            if (!string.IsNullOrEmpty(fullfilename) && Path.GetExtension(fullfilename) != ".installconfig")
            {
                fullfilename += ".installconfig";
            }

            if (!string.IsNullOrEmpty(fullfilename))
            {
                // The filename is set before saving, so the reload inside the save reads the new
                // file.
                InstallConfigFilename = fullfilename;
                this.SaveConfigHandler(fullfilename);
            }
        }

        private void MoveDownCommandHandler()
        {
            // Move keeps the same object; reassigning the selection only raises a change if
            // SelectedModule changed while the item moved.
            var selected = SelectedModule;
            var selectedIndex = Modules.IndexOf(SelectedModule);
            Modules.Move(selectedIndex, selectedIndex + 1);
            SelectedModule = selected;
        }

        private void MoveUpCommandHandler()
        {
            var selected = SelectedModule;
            int selectedIndex = Modules.IndexOf(SelectedModule);
            int previousIndex = selectedIndex - 1;
            // MoveUpCommand is disabled for the first entry, so previousIndex is never negative
            // here.
            Modules.Move(selectedIndex, previousIndex);
            SelectedModule = selected;
        }

        private void EditModuleHandler()
        {
            ShowModuleDesigner(this.SelectedModule as CreateReferencedMsiInstallModuleVM);
        }

        private void RemoveModuleHandler()
        {
            int index = Modules.IndexOf(SelectedModule);
            Modules.Remove(SelectedModule);
            // The item that moved into the removed slot is selected, or else the last one, or null
            // when the list is empty; for example, removing index 2 of 3 selects index 1.
            SelectedModule = Modules.Count > index ? Modules[index] : Modules.LastOrDefault();
        }

        private void AddModuleHandler()
        {
            var path = Directory.GetCurrentDirectory();
            var supportedExtensions = StringResources.ConfigViewModel_AddModuleHandler_Setup_files + "(*.msi;*.exe;*.cmd;*.bat)|*.msi;*.exe;*.cmd;*.bat;";
            var selectedfilename = _openFileDialogSerivce.OpenFileDialog(path, supportedExtensions);

            if (string.IsNullOrEmpty(selectedfilename))
            {
                return;
            }

            var referencedMsiInstallModuleViewModel = _createReferencedMsiInstallModuleVMFactory.Create(selectedfilename);
            ShowModuleDesigner(referencedMsiInstallModuleViewModel);
        }

        /// <summary>
        /// The dialog edits the view model in place, so edits to an existing module need no further
        /// step; only a confirmed module that is not already listed is added.
        /// </summary>
        private void ShowModuleDesigner(CreateReferencedMsiInstallModuleVM referencedMsiInstallModuleViewModel)
        {
            var dialogResult = _moduleSelectDialog.ShowDialog(referencedMsiInstallModuleViewModel, this.ViewWindowHandle);

            if (dialogResult == true && !this.Modules.Contains(referencedMsiInstallModuleViewModel))
            {
                if (referencedMsiInstallModuleViewModel.DetectedDirectories != null)
                {
                    // The bootstrapper overrides engine variables with the values from the properties table, we need to know this in advance.
                    var pathPropertyVariables =
                        from detectedDirectoryEditorDesignerVM in referencedMsiInstallModuleViewModel.DetectedDirectories
                        where detectedDirectoryEditorDesignerVM.IsOverrideSelected
                        let pathPropertyVariable =
                            from propertyVM in (detectedDirectoryEditorDesignerVM.GetProperty(detectedDirectoryEditorDesignerVM.PackageId) as PathPropertyVM).PathPropertyVariables.OfType<PathPropertyVariable>()
                            select new { detectedDirectoryEditorDesignerVM, propertyVM }
                        from propertSet in pathPropertyVariable
                        group propertSet by propertSet.propertyVM.Name into distinct
                        select distinct.FirstOrDefault().propertyVM;

                    foreach (var v in pathPropertyVariables)
                    {
                        this._engine.SetVariable(v.Name, v.TargetFolder);
                    }
                }
                AddModule(referencedMsiInstallModuleViewModel);
            }
        }

        private void NewConfigHandler()
        {
            // With no filename, the next Save goes through Save As.
            InstallConfigFilename = null;
            LoadDataFromConfig();
        }

        /// <summary>
        /// Returns true only when the user cancels the prompt. An unchanged list, Yes (after
        /// saving) and No all return false.
        /// </summary>
        public bool ConfirmExit()
        {
            var isUnchanged = true;

            // Modules is compared position by position with the loaded non-prerequisite packages,
            // so a reordered list or a different count counts as a change.
            var loadedPackages = ZalriVioBA.LoadedPackages.Where(m => !m.IsPrerequisite).ToList();
            if (Modules.Count == loadedPackages.Count)
            {
                for (var i = 0; i < Modules.Count; i++)
                {
                    if (Modules[i].Equals(loadedPackages[i]))
                    {
                        continue;
                    }
                    isUnchanged = false;
                    break;
                }
            }
            else
            {
                isUnchanged = false;
            }
            if (!isUnchanged)
            {
                var result = System.Windows.Forms.MessageBox.Show(StringResources.ConfigModule_SaveChangesMessage, StringResources.ConfigModule_SaveChangesHeader, System.Windows.Forms.MessageBoxButtons.YesNoCancel);
                switch (result)
                {
                    case System.Windows.Forms.DialogResult.Yes:
                        this.SaveConfigHandler();
                        return false;
                    case System.Windows.Forms.DialogResult.No:
                        return false;
                    default:
                        return true;
                }
            }
            return false;
        }
    }
}
