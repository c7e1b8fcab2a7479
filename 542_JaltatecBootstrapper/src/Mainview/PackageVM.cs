/*
 * View model for one installable package during bootstrapper planning and install. It tracks the
 * package state, the requested and action states, install flags and progress, and raises change
 * notifications that drive visibility and tooltip bindings. Each new instance gets a random
 * identity hash. The copy constructor carries that hash over and deep-clones the Properties,
 * Directories and PostinstallActions collections. Equals then treats only a package and its clones
 * as candidates, and reports whether their collections and IncludeInInstallation still match.
 * UpdateProperties sets the two phase flags from which OverallPropertyVisibility and
 * CanChangeRequestedState are computed.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Jaltatec.Bootstrapper;
using Jaltatec.Bootstrapper.Configuration;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Media;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using Visibility = System.Windows.Visibility;

namespace Jaltatec.Bootstrapper.Mainview
{
    /// <summary>
    /// Immutable pair holding two package view models, one under Compiled and one under Referenced;
    /// it has no logic of its own.
    /// </summary>
    internal sealed class PackageVmInfo
    {
        public PackageVmInfo(PackageVM compiled, PackageVM referenced)
        {
            Compiled = compiled;
            Referenced = referenced;
        }

        internal PackageVM Compiled { get; }
        internal PackageVM Referenced { get; }
    }

    public class PackageVM : InstallModuleVM, ICloneable
    {
        private readonly Configuration.PostinstallActionViewModelFactroy _postinstallActionViewModelFactroy;
        IFileHelper _fileHelper;
        /// <summary>
        /// Identity value that GetHashCode returns. It is set once at construction and never
        /// recomputed from mutable state.
        /// </summary>
        private int _hashCode;

        public PackageVM(IEnumerable<PropertyBaseVM> properties, IFileHelper fileHelper, Configuration.PostinstallActionViewModelFactroy postinstallActionViewModelFactroy) : base(postinstallActionViewModelFactroy)
        {
            // Takes a copy of the given sequence into a new observable collection, so later
            // changes to the argument do not reach Properties.
            Properties = new ObservableCollection<PropertyBaseVM>(properties);
            this._postinstallActionViewModelFactroy = postinstallActionViewModelFactroy;
            this._fileHelper = fileHelper;
            // A hash of a fresh Guid gives two independently built packages different hash codes,
            // barring collision, so Equals treats them as unequal.
            _hashCode = Guid.NewGuid().GetHashCode();
        }

       

        public enum InstallationStatusEnum
        {
            NotInstalled,
            Installing,
            Installed,
            NotAvailable
        }

        #region Overrides

        /// <summary>
        /// Stores both phase flags. Only the IsAfterInstallPhase setter raises a change
        /// notification, and only for OverallPropertyVisibility.
        /// </summary>
        internal override void UpdateProperties(bool isAfterInstallPhase, bool isInstallPhase)
        {
            IsAfterInstallPhase = isAfterInstallPhase;
            IsInInstallPhase = isInstallPhase;
        }

        #endregion

        #region Properties

        private RelatedOperation _relatedOperation;

        public RelatedOperation RelatedOperation
        {
            get { return _relatedOperation; }
            set
            {
                // The equality guard suppresses PropertyChanged when the same value is assigned
                // again; State, RequestedState, ActionState and IsInstalled use the same pattern.
                if (_relatedOperation == value)
                {
                    return;
                }
                _relatedOperation = value;
                OnPropertyChanged(nameof(RelatedOperation));
            }

        }

        public Version InstalledVersionNumber { get; set; }

        public virtual bool IsPrerequisite => false;

        /// <summary>
        /// Visible only when all three hold. For example, a package that is not yet installed and
        /// that CanInstall allows shows its properties before the after-install phase, and hides
        /// them once IsAfterInstallPhase becomes true.
        /// </summary>
        public Visibility OverallPropertyVisibility =>
            (IsAfterInstallPhase == false && IsInstalled == false && CanInstall) ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Collapsed only when all four flags are false. Any one of them being true, for example
        /// WillBeUpgraded alone, keeps the package visible.
        /// </summary>
        public Visibility RuntimeVisibilityMainView =>
                (CanChangeRequestedState == false && WillBeInstalled == false && WillBeUpgraded == false && IsInstalled == false)
                                        ? Visibility.Collapsed : Visibility.Visible;


        /// <summary>
        /// Outside both phases the result is always true. During the install phase, a package that
        /// will be installed and is not yet installed returns true. In every other phased case the
        /// result is IsInstalled &amp;&amp; WillBeInstalled. For example, in the after-install
        /// phase a package with IsInstalled true and WillBeInstalled true returns true, while one
        /// with IsInstalled false returns false.
        /// </summary>
        public bool CanChangeRequestedState
        {
            get
            {
                if (IsInInstallPhase || IsAfterInstallPhase)
                {
                    if ((IsInInstallPhase && WillBeInstalled && (IsInstalled == false)) == false)
                    {
                        return IsInstalled && WillBeInstalled;
                    }
                }
                return true;
            }
        }

        private PackageState? _state;

        public PackageState? State
        {
            get { return _state; }
            set
            {
                if (_state == value)
                {
                    return;
                }
                _state = value;
                OnPropertyChanged(nameof(State));

            }
        }

        private RequestState? _requestedState;

        public RequestState? RequestedState
        {
            get { return _requestedState; }
            set
            {
                if (_requestedState == value)
                {
                    return;
                }
                _requestedState = value;
                OnPropertyChanged(nameof(RequestedState));
            }
        }

        private ActionState _actionState;

        public ActionState ActionState
        {
            get { return _actionState; }
            set
            {
                if (_actionState == value)
                {
                    return;
                }
                _actionState = value;
                OnPropertyChanged(nameof(ActionState));
            }
        }

        private bool _isInstalled;

        /// <summary>
        /// Packages currently installed or not
        /// </summary>
        public bool IsInstalled
        {
            get { return _isInstalled; }
            set
            {
                if (_isInstalled == value)
                {
                    return;
                }
                _isInstalled = value;

                // OverallPropertyVisibility reads IsInstalled, so it is notified here as well so
                // that its binding re-evaluates.
                OnPropertyChanged(nameof(IsInstalled));
                OnPropertyChanged(nameof(OverallPropertyVisibility));
            }
        
        }

        private bool _willBeInstalled;

        public bool WillBeInstalled
        {
            get { return _willBeInstalled; }
            set
            {
                // There is no equality guard here, so each assignment raises PropertyChanged, even
                // with an unchanged value; WillBeUpgraded behaves the same way.
                _willBeInstalled = value;
                OnPropertyChanged(nameof(WillBeInstalled));
            }
        }

        private bool _willBeUpgraded;

        /// <summary>
        /// True if Products will be upgraded after the planning phase.
        /// </summary>
        public bool WillBeUpgraded
        {
            get { return _willBeUpgraded; }
            set
            {
                _willBeUpgraded = value;
                OnPropertyChanged(nameof(WillBeUpgraded));
            }
        }

        /// <summary>
        /// Picks one of four formatted messages from RequestedState and IsInstalled. When
        /// RequestedState is null or any value other than Absent or Present, it returns null.
        /// </summary>
        public string ResultingInstallStateToolTip
        {
            get
            {
                if (RequestedState == RequestState.Absent && (IsInstalled == false))
                {
                    return
                        string.Format(StringResources.PackageVM_ResultingInstallStateToolTip__0__will_be_not_installed, ProductName);
                }

                if (RequestedState == RequestState.Absent && IsInstalled)
                {
                    return
                        string.Format(StringResources.PackageVM_ResultingInstallStateToolTip__0__will_be_removed,
                            ProductName);
                }

                if (RequestedState == RequestState.Present && (IsInstalled == false))
                {
                    return
                        string.Format(StringResources.PackageVM_ResultingInstallStateToolTip__0__will_be_installed,
                            ProductName);
                }
                if (RequestedState == RequestState.Present && IsInstalled)
                {
                    return
                        string.Format(StringResources.PackageVM_ResultingInstallStateToolTip__0__will_remain_installed,
                            ProductName);
                }

                return null;
            }
        }

        private bool _isAfterInstallPhase;

        /// <summary>
        /// Private, and set only through UpdateProperties and the copy constructor. Its setter
        /// notifies only OverallPropertyVisibility, which depends on it.
        /// </summary>
        private bool IsAfterInstallPhase
        {
            get { return _isAfterInstallPhase; }
            set
            {
                if (_isAfterInstallPhase == value)
                {
                    return;
                }
                _isAfterInstallPhase = value;
                OnPropertyChanged(nameof(OverallPropertyVisibility));
            }
        }

        /// <summary>
        /// Plain auto-property with no notification. It is read by CanChangeRequestedState.
        /// </summary>
        private bool IsInInstallPhase { get; set; }


        #region InstallationStatus

        private InstallationStatusEnum _installationStatus = InstallationStatusEnum.NotInstalled;

        public InstallationStatusEnum InstallationStatus
        {
            get { return _installationStatus; }
            set
            {
                if (_installationStatus == value)
                {
                    return;
                }

                // Each real change of status is written to the trace with the product name and the
                // old and new values; repeated assignments are not logged.
                string prolog = $"ZALRORIO. InstallationStatus setter. Product = {ProductName}. ";
                var rest = $"Value change from {_installationStatus} to {value}.";
                Trace.WriteLine(prolog + rest);
                _installationStatus = value;
                OnPropertyChanged(nameof(InstallationStatus));
            }
        }

        #endregion

        #region ProgressValue
       /// <summary>
       /// Auto-property that raises no PropertyChanged, so bindings see a new value only after some
       /// other notification makes them re-read it.
       /// </summary>
       public int ProgressValue { get; set; }
        #endregion ProgressValue

        #endregion Properties

        /// <summary>
        /// Raises a fixed set of notifications, including the computed RuntimeVisibilityMainView.
        /// It lets callers refresh bindings in bulk after changing state through paths that do not
        /// notify, such as IsInInstallPhase or the item contents of Properties.
        /// </summary>
        public void NotifyChanged()
        {
            OnPropertyChanged(nameof(IsInstalled));
            OnPropertyChanged(nameof(WillBeInstalled));
            OnPropertyChanged(nameof(State));
            OnPropertyChanged(nameof(RuntimeVisibilityMainView));
            OnPropertyChanged(nameof(InstallationStatus));
            OnPropertyChanged(nameof(OverallPropertyVisibility));
            OnPropertyChanged(nameof(Properties));
        }


        #region Clone

        /// <summary>
        /// Copies each scalar value through its setter, which may raise PropertyChanged on the new
        /// instance during construction. It then rebuilds the three collections from clones of the
        /// source items, so editing the copy's items leaves the source untouched.
        /// </summary>
        protected PackageVM(PackageVM clone, IFileHelper fileHelper, Configuration.PostinstallActionViewModelFactroy postinstallActionViewModelFactroy) : base(postinstallActionViewModelFactroy)
        {
            this._postinstallActionViewModelFactroy = postinstallActionViewModelFactroy;
            this._fileHelper = fileHelper;
            RelatedOperation = clone.RelatedOperation;
            InstalledVersionNumber = clone.InstalledVersionNumber;
            State = clone.State;
            RequestedState = clone.RequestedState;
            ActionState = clone.ActionState;
            IsInstalled = clone.IsInstalled;
            WillBeInstalled = clone.WillBeInstalled;
            WillBeUpgraded = clone.WillBeUpgraded;
            IsAfterInstallPhase = clone.IsAfterInstallPhase;
            IsInInstallPhase = clone.IsInInstallPhase;
            InstallationStatus = clone.InstallationStatus;
            ProgressValue = clone.ProgressValue;
            SelectedPostInstallAction = clone.SelectedPostInstallAction;
            SetUpPath = clone.SetUpPath;
            Name = clone.Name;
            CanCopyLocal = clone.CanCopyLocal;
            CopyLocal = clone.CopyLocal;
            InstallCondition = clone.InstallCondition;
            IncludeInInstallation = clone.IncludeInInstallation;
            PackageSize = clone.PackageSize;
            EulaText = clone.EulaText;
            DownloadSize = clone.DownloadSize;
            InstalledSize = clone.InstalledSize;

            // A null collection on the source skips its rebuild, leaving whatever value the base
            // constructors assigned.
            if (clone.Properties != null)
            {
                Properties = new ObservableCollection<PropertyBaseVM>();
                // Each item is matched against six known property view model types in a fixed
                // order, and its clone is added. An item of any other type throws and aborts the
                // copy.
                foreach (var p in clone.Properties)
                {
                    if (p is Configuration.CheckMarkPropertyVM)
                    {
                        Properties.  Add(p.Clone() as Configuration.CheckMarkPropertyVM);
                    }
                    else if (p is Configuration.ComboboxPropertyVM)
                    {
                        Properties.  Add(p.Clone() as Configuration.ComboboxPropertyVM);
                    }
                    else if (p is Configuration.SelectionPropertyVM)
                    {
                        Properties.  Add(p.Clone() as Configuration.SelectionPropertyVM);
                    }
                    else if (p is Configuration.RadioPropertyVM)
                    {
                        Properties.  Add(p.Clone() as Configuration.RadioPropertyVM);
                    }
                    else if (p is Configuration.PathPropertyVM)
                    {
                        Properties.  Add(p.Clone() as Configuration.PathPropertyVM);
                    }
                    else if (p is Configuration.TextPropertyVM)
                    {
                        Properties.  Add(p.Clone() as Configuration.TextPropertyVM);
                    }
                    else
                    {
                        throw new Exception("Invalid property type for Properties.");
                    }
                }
            }
            if (clone.Directories != null)
            {
                Directories = new ObservableCollection<PropertyBaseVM>();
                foreach (var d in clone.Directories)
                {
                    // Directories may hold only PathPropertyVM items; any other type throws.
                    if (d is Configuration.PathPropertyVM)
                    {
                        Directories.  Add(d.Clone() as Configuration.PathPropertyVM);
                    }
                    else
                    {
                        throw new Exception("Invalid property type for Directories.");
                    }
                }
            }

            if (clone.PostinstallActions != null)
            {
                PostinstallActions = new ObservableCollection<Configuration.PostinstallActionViewModel>();
                foreach (var postinstall in clone.PostinstallActions)
                {
                    PostinstallActions.  Add(postinstall.Clone() as Configuration.PostinstallActionViewModel);
                }
            }

            InstallYesNo = clone.InstallYesNo;
            MsiModule = clone.MsiModule;
            CanInstall = clone.CanInstall;
            ProductName = clone.ProductName;
            PackageId = clone.PackageId;
            Version = clone.Version;
            this.ProductCode = clone.ProductCode;
            this.UpgradeCode = clone.UpgradeCode;
            this.GroupByDescription = clone.GroupByDescription;
            // The copy takes over the source's identity hash, so the hash check in Equals passes
            // between a package and its clones, and between clones of clones.
            this._hashCode = clone.GetHashCode();
        }

        /// <summary>
        /// Equals works in three steps. It first rejects anything that is not a PackageVM or a
        /// subclass. It then rejects objects with a different identity hash, which in practice
        /// means objects not derived by cloning from the same original. Finally it compares the
        /// three collections item by item, in order, together with IncludeInInstallation. A clone
        /// with one edited property therefore compares unequal with its source.
        /// </summary>
        public override bool Equals(object obj)
        {            // Check for null values and compare run-time types.
            if (obj == null || !(obj is PackageVM))
                return false;

            PackageVM p = obj as PackageVM;
            if (p.GetHashCode() != GetHashCode())
            {
                return false;
            }

            // because above test, we can presume equality
            bool areEqual = true;
            // A count mismatch alone is enough to make the result false. Otherwise the first
            // unequal pair at the same index ends the loop.
            if (Properties.Count == p.Properties.Count)
            {
                for(int i = 0; i < Properties.Count; i++)
                {
                    if (Properties[i].Equals(p.Properties[i]) == false)
                    {
                        areEqual = false;
                        break;
                    }
                }
            }
            else
            {
                areEqual = false;
            }
            // This check and the PostinstallActions check below still run after an earlier
            // mismatch; areEqual only ever moves from true to false.
            if (Directories.Count == p.Directories.Count)
            {
                for (int i = 0; i < Directories.Count; i++)
                {
                    if (Directories[i].Equals(p.Directories[i]) == false)
                    {
                        areEqual = false;
                        break;
                    }
                }
            }
            else
            {
                areEqual = false;
            }
            if (PostinstallActions.Count == p.PostinstallActions.Count)
            {
                for (int i = 0; i < PostinstallActions.Count; i++)
                {
                    if (PostinstallActions[i].Equals(p.PostinstallActions[i]) == false)
                    {
                        areEqual = false;
                        break;
                    }
                }
            }
            else
            {
                areEqual = false;
            }

            return areEqual && IncludeInInstallation == p.IncludeInInstallation;


        }

        /// <summary>
        /// Subclasses override Clone so that the copy keeps their runtime type; a subclass that
        /// does not override it gets a plain PackageVM.
        /// </summary>
        public virtual object Clone()
        {
            return new PackageVM(this, _fileHelper, _postinstallActionViewModelFactroy);
        }
        #endregion Clone

        /// <summary>
        /// The value is fixed per identity and does not change when the package is mutated. Because
        /// Equals returns true only when these values match, equal objects always report equal hash
        /// codes.
        /// </summary>
        public override int GetHashCode()
        {
            return _hashCode;
        }

    } // PackageVM
}
