/*
 * Holds the view model for one post-install action of a package, plus a factory that creates it
 * through the Unity container. Each action has an enabled flag, arguments, and an executable path
 * picked through a file dialog limited to the allowed action types. Identity rests on a random
 * hash code fixed at construction and copied by Clone. Equals therefore treats an action as equal
 * only to itself or its clones, and only while their enabled flag, executable and arguments match.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Unity;
using Unity.Resolution;
using System.Windows.Forms;
using Jaltatec.Bootstrapper.Configuration.Editors;
using SolviVan;

namespace Jaltatec.Bootstrapper.Configuration
{
    public class PostinstallActionViewModelFactroy
    {
        private readonly IUnityContainer _container;

        public PostinstallActionViewModelFactroy(IUnityContainer container)
        {
            _container = container;
        }

        public PostinstallActionViewModel Create(string packageId, int index)
        {
            // ParameterOverride matches constructor parameters by name, so the strings "packageId"
            // and "index" must stay equal to the parameter names of the PostinstallActionViewModel
            // constructor.
            return _container.Resolve<PostinstallActionViewModel>(new ParameterOverride("packageId", packageId),new ParameterOverride("index", index));
        }
    }

    [System.Diagnostics.DebuggerDisplay("{DebugString}")]
    public class PostinstallActionViewModel : ViewModelBase, IPostInstallAction, ICloneable
    {
        private string _packageId;
        private int _index;
        private int _hashCode;

        private string _executable;
        private string _arguments;
        private bool _isEnabled;

	    public PostinstallActionViewModel(string packageId, int index)
        {
            _packageId = packageId;
            _index = index;
            SetExecutableCommand = new RelayCommand(SetExecutableHandler);
            // Random per instance and never recomputed, so the hash code stays the same when the
            // editable fields change.
            _hashCode = Guid.NewGuid().GetHashCode();
        }

        /// <summary>
        /// Assigns through the properties, so IsEnabled and Executable raise change notifications.
        /// It also takes the source's hash code so the copy can compare equal to it.
        /// </summary>
        protected PostinstallActionViewModel(PostinstallActionViewModel clone)
        {
            this.PackageId = clone.PackageId;
            Index = clone.Index;
            IsEnabled = clone.IsEnabled;
            Executable = clone.Executable;
            Arguments = clone.Arguments;
            SetExecutableCommand = new RelayCommand(SetExecutableHandler);
            _hashCode = clone.GetHashCode();
        }

        public string PackageId
        {
            get { return _packageId; }
            private set { _packageId = value; }
        }
        public int Index
        {
            get { return _index; }
            private set { _index = value; }
        }
        /// <summary>
        /// Joins the package id, as converted by ZalriVioBA.PackageNameToValidXmlElementName, with
        /// the index: index 2 gives the converted name followed by "_2".
        /// </summary>
        public string Id { get { return $"{ZalriVioBA.PackageNameToValidXmlElementName(_packageId,false)}_{Index}"; } }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public string Executable
        {
            get { return _executable ?? ""; }
            set
            {
                _executable = value;
                OnPropertyChanged("Executable");
            }
        }

        public string Arguments
        {
            get { return _arguments ?? ""; }
            set { _arguments = value; }
        }

        public string DebugString
        {
            get
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append(IsEnabled ? "Turned on." : "TURNED OFF.");
                sb.Append(" Executable: ");
                sb.Append(Executable);
                sb.Append(". Arguments: ");
                sb.Append(Arguments);
                return sb.ToString();
            }
        }

        public bool IsSystemCommand { get; set; }

        public RelayCommand SetExecutableCommand { get; }

        private void SetExecutableHandler()
        {
            // For entries ".a" and ".b" the filter becomes "Allowed actions|*.a;*.b;". If the
            // dialog is cancelled, Executable keeps its old value.
            var filter = "Allowed actions|";

            foreach (var action in PostinstallActionHelper.AllowedPostActions)
            {
                filter += $"*{action};";
            }
            var dialog = new OpenFileDialog()
            {
                Filter = filter
            };
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                Executable = dialog.FileName;
            }
        }

        public virtual object Clone()
        {
            return new PostinstallActionViewModel(this);
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is PostinstallActionViewModel))
                return false;

            var other = (obj as PostinstallActionViewModel);

            // Instances from the public constructor differ here apart from a chance collision, so
            // two separately created actions with identical fields are still unequal.
            if (other.GetHashCode() != GetHashCode())
                return false;

            return IsEnabled == other.IsEnabled &&
                Executable == other.Executable &&
                Arguments == other.Arguments;
        }

        public override int GetHashCode()
        {
            return _hashCode;
        }
    }
}
