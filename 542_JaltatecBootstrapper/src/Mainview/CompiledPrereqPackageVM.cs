using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Jaltatec.Bootstrapper.Configuration;

// ReSharper disable once CheckNamespace
namespace Jaltatec.Bootstrapper.Mainview
{
    /// <summary>
    /// A compiled package that counts as a prerequisite, so ProductTemplateSelector gives it the
    /// prereq template.
    /// </summary>
    public class CompiledPrereqPackageVM : CompiledPackageVM, ICloneable
    {
        private readonly IEnumerable<PropertyBaseVM> _properties;
        private readonly IFileHelper _fileHelper;
        private readonly PostinstallActionViewModelFactroy _postinstallActionViewModelFactroy;

        public override bool IsPrerequisite => true;

        public CompiledPrereqPackageVM(IEnumerable<PropertyBaseVM> properties, IFileHelper fileHelper, Configuration.PostinstallActionViewModelFactroy postinstallActionViewModelFactroy) : base(properties, fileHelper, postinstallActionViewModelFactroy)
        {
            this._properties = properties;
            this._fileHelper = fileHelper;
            this._postinstallActionViewModelFactroy = postinstallActionViewModelFactroy;
        }

        /// <summary>
        /// The properties argument is passed on to CompiledPackageVM, which only keeps it for Clone.
        /// The clone's lists come from copying the source.
        /// </summary>
        protected CompiledPrereqPackageVM(CompiledPrereqPackageVM copy, IEnumerable<PropertyBaseVM> properties, IFileHelper fileHelper, Configuration.PostinstallActionViewModelFactroy postinstallActionViewModelFactroy) : base(copy, properties, fileHelper, postinstallActionViewModelFactroy)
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
            // Passes the stored constructor arguments along, so the clone can clone itself again.
            return new CompiledPrereqPackageVM(this, _properties, _fileHelper, _postinstallActionViewModelFactroy);
        }
        #endregion Clone


    }
}
