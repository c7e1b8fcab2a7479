/*
 * Turns install modules into a flat sequence of configuration elements. Each element carries a
 * Package attribute that ties it to its module. Per module, it writes package properties, payload,
 * the elements that PropertySerializer produces for properties and directories, editable
 * directories, post-install actions, the licence and finally visibility.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Jaltatec.Bootstrapper.Configuration.Interfaces;
using Jaltatec.Bootstrapper.Mainview;

namespace Jaltatec.Bootstrapper.Configuration
{
    /// <summary>
    /// Writes modules as the elements of an install configuration, the same elements that
    /// InstallModuleVMFactory reads back: package, payload, settings, folders, after-install steps,
    /// licence and visibility.
    /// </summary>
    public class InstallModuleVMSerializer
    {
        private readonly PropertySerializer<CheckMarkPropertyVM, ComboboxPropertyVM, PathPropertyVM, RadioPropertyVM, SelectionPropertyVM, TextPropertyVM> _propertySerializer;

        public InstallModuleVMSerializer(PropertySerializer<CheckMarkPropertyVM, ComboboxPropertyVM, PathPropertyVM, RadioPropertyVM, SelectionPropertyVM, TextPropertyVM> propertySerializer)
        {
            _propertySerializer = propertySerializer;
        }

        /// <summary>
        /// The visibility elements keep the modules' order, which is the order the installer shows.
        /// </summary>
        public IEnumerable<XElement> ModuleDataElements(IEnumerable<InstallModuleVM> modules)
        {
            // The method is an iterator, so no element is built and modules is not copied until
            // the caller starts to enumerate.
            var ns = ZalriVioBA.ManifestNamespace;
            foreach (var module in modules.ToList())
            {
                // The converted name is the key shared by every element of this module.
                var package = ZalriVioBA.PackageNameToValidXmlElementName(module.PackageId, false);

                // Null values such as a missing ProductCode leave their attribute out, because
                // XElement ignores null content. PackageSize, being a long, is always written.
                yield return new XElement(ns + ZalriVioBA.WixPackageProperties,
                    Attribute("Package", package),
                    Attribute("DisplayName", module.ProductName),
                    Attribute("ProductCode", module.ProductCode),
                    Attribute("UpgradeCode", module.UpgradeCode),
                    Attribute("Version", module.Version),
                    Attribute("InstallCondition", module.InstallCondition),
                    Attribute("PackageSize", module.PackageSize));

                yield return new XElement(ns + ZalriVioBA.WixPayloadProperties,
                    Attribute("Package", package),
                    Attribute("Name", module.MsiModule),
                    Attribute("DownloadUrl", module.DownloadUrl));

                // Properties and directories are serialized together, and only the children of the
                // returned wrapper are yielded.
                foreach (var element in _propertySerializer.Serialize(module.Properties.Concat(module.Directories).Cast<IPropertyBase>()).Elements())
                {
                    yield return element;
                }

                // Gathers the variables of all path properties and keeps one per directory id, the
                // first one seen. For example, two path properties that both reference the same
                // directory produce a single element, using the first one's parent and default
                // dir.
                var directories = module.Directories.OfType<PathPropertyVM>()
                    .SelectMany(p => p.PathPropertyVariables.OfType<PathPropertyVariable>())
                    .GroupBy(d => d.directory)
                    .Select(g => g.First());
                foreach (var directory in directories)
                {
                    yield return new XElement(ns + ZalriVioBA.EditableDirectories,
                        Attribute("Package", package),
                        Attribute("Directory", directory.directory),
                        Attribute("Parent_Directory", directory.directory_parent ?? string.Empty),
                        Attribute(PropertyAttributeNames.DefaultDir, directory.defaultDir ?? string.Empty));
                }

                foreach (var element in new PiaSerializer().Serialize(module.PostinstallActions).Elements())
                {
                    yield return element;
                }

                // A null licence writes no element, but an empty string still writes one with
                // empty Content.
                if (module.EulaText != null)
                {
                    yield return new XElement(ns + ZalriVioBA.LicenseAgreement,
                        Attribute("Package", package),
                        Attribute("Content", module.EulaText));
                }

                var packageVM = module as PackageVM;
                // Written for every module, always as its last element. Visible is always present,
                // while IsPrerequisite and IsReferencedPackage appear only when true and are
                // omitted rather than written as "false".
                yield return new XElement(ns + ZalriVioBA.PackageVisibility,
                    Attribute("Package", package),
                    Attribute("UpgradeCode", module.UpgradeCode),
                    Attribute("Visible", module.IncludeInInstallation ? "true" : "false"),
                    Attribute("IsPrerequisite", packageVM != null && packageVM.IsPrerequisite ? "true" : null),
                    Attribute("IsReferencedPackage", module is ReferencedPackageVM || module is ReferencedPrereqPackageVM ? "true" : null));
            }
        }

        /// <summary>
        /// A missing value leaves the attribute out.
        /// </summary>
        private static XAttribute Attribute(string name, object value)
        {
            // Returning null lets callers pass optional values straight into XElement
            // constructors, which skip null content.
            return value == null ? null : new XAttribute(name, value);
        }
    }
}
