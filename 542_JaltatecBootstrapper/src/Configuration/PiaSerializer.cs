using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Jaltatec.Bootstrapper.Configuration
{
    /// <summary>
    /// Writes post-install actions as children of a single BootstrapperApplicationData element in
    /// the manifest namespace.
    /// </summary>
    internal sealed class PiaSerializer
    {
        internal PiaSerializer()
        {
        }

        public XElement Serialize(IEnumerable<IPostInstallAction> pias)
        {
            // Each action yields a list of elements, flattened here so that all of them sit
            // directly under the root.
            var elem = pias.Select(e => new {e = e, elemnts = Serialize(e)})
                .SelectMany(a => a.elemnts, (a, all) => all);

            return new XElement(XName.Get("BootstrapperApplicationData", ZalriVioBA.ManifestNamespace.NamespaceName), elem);
        }

        private IEnumerable<XElement> Serialize(IPostInstallAction pia)
        {
            // When writing out the application element for a package, we must truncate and change
            // any spaces to underscores or else we will generate Xml element names that are not valid
            // on serialization.
            var packageElementName = ZalriVioBA.PackageNameToValidXmlElementName(pia.PackageId, false);

            // The attribute names must match those read back by PiaCollectionBuilder, or a saved
            // action loses its values when loaded.
            var result = new XElement(
                ZalriVioBA.ManifestNamespace + ZalriVioBA.PostInstallActionElementName,
                new XAttribute("Id", pia.Id),
                new XAttribute("Package", packageElementName),
                new XAttribute("IsEnabled", pia.IsEnabled),
                new XAttribute("Executable", pia.Executable),
                new XAttribute("Arguments", pia.Arguments),
                new XAttribute("Index", pia.Index));

            return new List<XElement> { result };
        }
    }
}
