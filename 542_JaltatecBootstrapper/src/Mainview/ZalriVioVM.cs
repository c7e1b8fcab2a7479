/*
 * Package view model type with no members of its own. Cloning it yields a plain PackageVM, because
 * Clone is not overridden.
 */
using System.Collections.Generic;

namespace Jaltatec.Bootstrapper.Mainview
{
    public sealed class ZalriVioVM : PackageVM
    {
        public ZalriVioVM(IEnumerable<Configuration.PropertyBaseVM> properties, IFileHelper fileHelper, Configuration.PostinstallActionViewModelFactroy postinstallActionViewModelFactroy) : base(properties, fileHelper, postinstallActionViewModelFactroy)
        {
        }
    }
}
