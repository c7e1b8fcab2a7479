/*
 * Holds the view model for a path-type install property, plus two kinds of named path variable
 * that the user can pick. PathPropertyVariable works out its target folder from a parent directory
 * and a default folder name unless one is set explicitly. PathPropertyVM keeps a single
 * SelectedPath, set either through a folder browser dialog or by clicking a variable, which stores
 * a bracketed reference to it. Value always mirrors SelectedPath.
 */
using SolviVan;
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;

namespace Jaltatec.Bootstrapper.Configuration
{
    using Interfaces;

    /// <summary>
    /// Path variable whose Name and directory both hold the given name and whose target folder is
    /// kept as passed in.
    /// </summary>
    public class WixPathVariable : IPathPropertyVariable
    {
        public WixPathVariable(string name, string targetFolder)
        {
            Name = directory = name;
            TargetFolder = targetFolder;
        }

        public string directory { get; }
        public string TargetFolder { get; }
        public string Name { get; }
    }
    public class PathPropertyVariable : IPathPropertyVariable
    {
        public PathPropertyVariable(string directory, string directoryParent, string defaultDir)
        {
            this.directory = directory;
            this.directory_parent = directoryParent;
            this.defaultDir = defaultDir;
        }

        public string directory { get; }

        public string directory_parent { get; }

        public string defaultDir { get; set; }

        public string Name
        {
            get { return directory; }
        }

        private string _targetFolder;

        public string TargetFolder
        {
            get
            {
                // An explicitly set folder wins, and setting it back to null restores the derived
                // form. Example: parent "[INSTALLDIR]\" trims to INSTALLDIR and, with defaultDir
                // "Data", gives "[INSTALLDIR]\Data". With an empty or null parent, defaultDir is
                // returned as it is.
                return this._targetFolder ?? (!String.IsNullOrEmpty(directory_parent) ? "[" + directory_parent.Trim('[', ']', ' ', '\\') + "]" + "\\" + defaultDir : defaultDir);
            }
            set
            {
                _targetFolder = value;
            }
        }
    }

    public class PathPropertyVM : PropertyBaseVM, IPathProperty
    {
        #region Fields

        private string _selectedPath = String.Empty;

        private ObservableCollection<IPathPropertyVariable> _pathPropertyVariables;

        #endregion

        #region Constructors

        public PathPropertyVM()
        {
            EditorType = EditorType.BrowseDialog;
            _pathPropertyVariables = new ObservableCollection<IPathPropertyVariable>();
            BrowseCommand = new RelayCommand(BrowseCommandHandler);
            // Clicking a variable stores a reference such as "[INSTALLDIR]" rather than a concrete
            // folder. A null parameter would throw.
            ClickPathpropertyCommand = new RelayCommand<IPathPropertyVariable>(p => SelectedPath = "[" + p.Name + "]"); 
        }

        #endregion

        #region Methods

        private void BrowseCommandHandler()
        {
            var folderDialog = new FolderBrowserDialog()
            {
                ShowNewFolderButton = true,
                Description = StringResources.PathPropertyVM_BrowseCommandHandler_Select_ + DisplayValue,
                RootFolder = Environment.SpecialFolder.MyComputer,
                SelectedPath = SelectedPath
            };

            // If the dialog is cancelled, SelectedPath stays unchanged.
            if (folderDialog.ShowDialog() == DialogResult.OK)
            {
                SelectedPath = folderDialog.SelectedPath;
            }
        }
        #endregion

        #region Properties

        public string SelectedPath
        {
            get { return _selectedPath; }
            set
            {
                _selectedPath = value;
                OnPropertyChanged(nameof(SelectedPath));
                // Value reads SelectedPath, so bindings to Value must also be told that it
                // changed.
                OnPropertyChanged(nameof(Value));
            }
        }

        public ObservableCollection<IPathPropertyVariable> PathPropertyVariables
        {
            get { return _pathPropertyVariables; }
            set
            {
                _pathPropertyVariables = value;
            }
        }

        public override string Value
        {
            get { return SelectedPath; }
        }

        public ICommand BrowseCommand { get; private set; }

        public ICommand ClickPathpropertyCommand { get; private set; }

        #endregion

        public override bool Equals(Object obj)
        {
            // Equality combines the base state with SelectedPath.
            if (obj == null || !(obj is PathPropertyVM))
            {
                return false;
            }

            PathPropertyVM ppvmObj = (PathPropertyVM)obj;
            return base.Equals(obj) &&
                   SelectedPath == ppvmObj.SelectedPath;
        }

        #region cloning

        protected PathPropertyVM(PathPropertyVM clone)
            : base(clone)
        {
            SelectedPath = clone.SelectedPath;
            // The setter only assigns the field, so the clone and the original share one variables
            // collection, and additions to one show up in the other.
            PathPropertyVariables = clone.PathPropertyVariables;
            // The commands are rebuilt because their handlers capture this. Reusing the source's
            // commands would change the original's SelectedPath.
            BrowseCommand = new RelayCommand(BrowseCommandHandler);
            ClickPathpropertyCommand = new RelayCommand<IPathPropertyVariable>(p => SelectedPath = "[" + p.Name + "]"); 
        }

        public override Object Clone()
        {
            return new PathPropertyVM(this);
        }

        #endregion
    }
}
