/*
 * Package view model that keeps its constructor arguments so that Clone can build a new instance
 * of the same type through the protected copy constructor. In the copy constructor, the source
 * goes to PackageVM, which copies its state and clones its collections. The stored properties
 * argument is not used to fill the copy.
 */
using System;
using System.Collections.Generic;
using Jaltatec.Bootstrapper.Configuration;

namespace Jaltatec.Bootstrapper.Mainview
{
    public class CompiledPackageVM : PackageVM, ICloneable
    {
        private readonly IEnumerable<PropertyBaseVM> _properties;
        private readonly IFileHelper _fileHelper;
        private readonly Configuration.PostinstallActionViewModelFactroy _postinstallActionViewModelFactroy;

        /// <summary>
        /// The base constructor copies properties into a new Properties collection. The three
        /// fields are kept only so Clone can pass them on.
        /// </summary>
        public CompiledPackageVM(IEnumerable<PropertyBaseVM> properties, IFileHelper fileHelper, Configuration.PostinstallActionViewModelFactroy postinstallActionViewModelFactroy) : base(properties, fileHelper, postinstallActionViewModelFactroy)
        {
            this._properties = properties;
            this._fileHelper = fileHelper;
            this._postinstallActionViewModelFactroy = postinstallActionViewModelFactroy;
        }

        protected CompiledPackageVM(CompiledPackageVM copy, IEnumerable<PropertyBaseVM> properties, IFileHelper fileHelper, Configuration.PostinstallActionViewModelFactroy postinstallActionViewModelFactroy) : base(copy, fileHelper, postinstallActionViewModelFactroy)
        {
            this._properties = properties;
            this._fileHelper = fileHelper;
            this._postinstallActionViewModelFactroy = postinstallActionViewModelFactroy;
        }
        #region Clone

        /// <summary>
        /// Return a copy of this instance.
        /// </summary>
        /// <returns> New instance of object. </returns>
        public override object Clone()
        {
            // This override makes a clone of a CompiledPackageVM stay a CompiledPackageVM instead
            // of becoming a plain PackageVM.
            return new CompiledPackageVM(this, _properties, _fileHelper, _postinstallActionViewModelFactroy);
        }
        #endregion Clone

    }
}
