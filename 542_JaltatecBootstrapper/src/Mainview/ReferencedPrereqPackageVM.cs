using System.Collections.Generic;
using Jaltatec.Bootstrapper.Configuration;

namespace Jaltatec.Bootstrapper.Mainview
{
    // ReSharper disable once CheckNamespace
    public class ReferencedPrereqPackageVM : PackageVM
    {
        private readonly IEnumerable<PropertyBaseVM> _properties;
        private readonly IFileHelper _fileHelper;
        private readonly PostinstallActionViewModelFactroy _postinstallActionViewModelFactroy;

        /// <summary>
        /// A referenced package that counts as a prerequisite. Its constructor arguments are stored
        /// for Clone.
        /// </summary>
        public ReferencedPrereqPackageVM(
            IEnumerable<PropertyBaseVM> properties,
            IFileHelper fileHelper, 
            Configuration.PostinstallActionViewModelFactroy postinstallActionViewModelFactroy) 
            : base(properties, fileHelper, postinstallActionViewModelFactroy)
        {
            this._properties = properties;
            this._fileHelper = fileHelper;
            this._postinstallActionViewModelFactroy = postinstallActionViewModelFactroy;
        }

        public override bool IsPrerequisite => true;

        #region Clone

        /// <summary>
        /// The properties argument is only stored for Clone. The copy takes its collections from the source by
        /// cloning them.
        /// </summary>
        protected ReferencedPrereqPackageVM(
            ReferencedPrereqPackageVM copy, 
            IEnumerable<PropertyBaseVM> properties, 
            IFileHelper fileHelper, 
            Configuration.PostinstallActionViewModelFactroy postinstallActionViewModelFactroy) 
            : base(copy, fileHelper, postinstallActionViewModelFactroy)
        {
            this._properties = properties;
            this._fileHelper = fileHelper;
            this._postinstallActionViewModelFactroy = postinstallActionViewModelFactroy;
        }

        /// <summary>
        /// Return a copy of this instance.
        /// </summary>
        /// <returns> New instance of object. </returns>
        public override object Clone()
        {
            return new ReferencedPrereqPackageVM(this, 
                this._properties, 
                _fileHelper,
                _postinstallActionViewModelFactroy);
        }
        #endregion Clone
    }
}
