/*
 * Abstract base for product view models. It holds the Properties and Directories collections, an
 * install toggle, a CanInstall flag and the identifying strings. Both collections start out empty,
 * and DisplayedProperties returns them filtered into a new list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Jaltatec.Bootstrapper.Configuration;

namespace Jaltatec.Bootstrapper.Mainview
{
    public abstract class ProductBaseVM : ViewModelBase, IWindowsInstallerProduct
    {
        private bool _installYesNo;
        private string _productName;
        /// <summary>
        /// Products are installable by default until CanInstall is set to false.
        /// </summary>
        private bool _canInstall = true;

        protected ProductBaseVM()
        {
            Properties = new ObservableCollection<PropertyBaseVM>();
            Directories = new ObservableCollection<PropertyBaseVM>();
        }

        public ObservableCollection<PropertyBaseVM> Properties { get; protected set; }

        public IEnumerable<PropertyBaseVM> DisplayedProperties
        {
            get
            {
                // Directories come before Properties, and an item is dropped only when IsVisible
                // is exactly the string "false". A value such as "False" or null stays visible.
                // Each read builds a new list.
                return (from o in Directories.Concat(Properties) where o.IsVisible != "false" select o).ToList();
            }
        }

        public ObservableCollection<PropertyBaseVM> Directories { get; protected set; }


 

        public bool InstallYesNo
        {
            get { return _installYesNo; }
            // Logs every real change to the trace with the product name. It raises no
            // PropertyChanged, so a bound view does not refresh from this setter.
            set
            {
                if (value == _installYesNo)
                {
                    return;
                }

                string prolog = $"ZALRORIO. InstallYesNo setter. Product = {ProductName}. ";
                string rest = value ? "Value change from false to true." : "Value change from true to false";
                Trace.WriteLine(prolog + rest);
                _installYesNo = value;
            }
        }

        public string MsiModule { get; set; }

        /// <summary>
        /// Trim removes any leading and trailing 'v' and space characters, then "v " is prefixed.
        /// For example, "v1.2 " becomes "1.2" and then "v 1.2". A null Version gives null.
        /// </summary>
        public string VersionFormatted => Version?.Trim('v', ' ').Insert(0, "v ");

        public bool CanInstall
        {
            get { return _canInstall; }
            set
            {
                _canInstall = value;
                OnPropertyChanged(nameof(CanInstall));
            }
        }

        public string ProductName
        {
            get { return _productName; }
            set { _productName = value; }
        }

        public string PackageId { get; set; }

        public string Version { get; set; }
        public string ProductCode { get; set; }
        public string UpgradeCode { get; set; }
        public string GroupByDescription { get; set; }


        /// <summary>
        /// The default does nothing; PackageVM overrides it to store the phase flags.
        /// </summary>
        internal virtual void UpdateProperties(bool isAfterInstallPhase, bool isInstallPhase)
        { }


    }
}
