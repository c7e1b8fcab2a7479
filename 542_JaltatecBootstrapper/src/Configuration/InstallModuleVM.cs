/*
 * View model of one package in the install configuration, built on ProductBaseVM. It carries the
 * setup location, download and copy settings, install condition, sizes, licence text and
 * post-install actions. Only IncludeInInstallation, SelectedPostInstallAction and a replaced
 * PostinstallActions raise change notifications, so changing any other property does not refresh
 * bound views.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Jaltatec.Bootstrapper.Mainview;

namespace Jaltatec.Bootstrapper.Configuration
{
    /// <summary>
    /// A package of the install configuration: where its setup lies, when it installs, whether the
    /// configuration includes it, its licence text and sizes, and the programs run after it.
    /// </summary>
    public class InstallModuleVM : ProductBaseVM
    {
        private readonly PostinstallActionViewModelFactroy _postinstallActionViewModelFactroy;
        private bool _includeInInstallation;
        private PostinstallActionViewModel _selectedPostInstallAction;

        public InstallModuleVM(PostinstallActionViewModelFactroy postinstallActionViewModelFactroy)
        {
            _postinstallActionViewModelFactroy = postinstallActionViewModelFactroy;
            // Starts with an empty collection, so PostinstallActions is not null unless a subclass
            // sets it through the protected setter.
            PostinstallActions = new ObservableCollection<PostinstallActionViewModel>();
        }

        public string Name { get; set; }

        public string SetUpPath { get; set; }

        public string DownloadUrl { get; set; }

        public bool CanCopyLocal { get; set; }

        public bool CopyLocal { get; set; }

        /// <summary>
        /// Engine condition under which the package installs, e.g. INSTALL_APP = "true".
        /// </summary>
        public string InstallCondition { get; set; }

        /// <summary>
        /// Raises the notification on every set, even when the value does not change.
        /// </summary>
        public bool IncludeInInstallation
        {
            get { return _includeInInstallation; }
            set
            {
                _includeInInstallation = value;
                OnPropertyChanged(nameof(IncludeInInstallation));
            }
        }

        public long PackageSize { get; set; }

        public long DownloadSize { get; set; }

        public long InstalledSize { get; set; }

        public string EulaText { get; set; }

        public ObservableCollection<PostinstallActionViewModel> PostinstallActions { get; protected set; }

        public PostinstallActionViewModel SelectedPostInstallAction
        {
            get { return _selectedPostInstallAction; }
            set
            {
                _selectedPostInstallAction = value;
                OnPropertyChanged(nameof(SelectedPostInstallAction));
            }
        }

        public void SetPostInstallActions(IEnumerable<PostinstallActionViewModel> postinstallActions)
        {
            // Assigns a new collection rather than refilling the old one. The explicit
            // notification is what makes bindings move from the old collection to the new one.
            PostinstallActions = new ObservableCollection<PostinstallActionViewModel>(postinstallActions);
            OnPropertyChanged(nameof(PostinstallActions));
        }
    }
}
