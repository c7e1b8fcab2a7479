/*
 * Builds the list of package view models shown to the user. Load always creates packages from the
 * engine's application data. If a configuration file loads, it also creates packages from that
 * file, merges both lists with configured entries taking precedence, and returns one clone per
 * visibility element. Without a configuration it returns the application-data packages, or throws
 * when an explicit file was asked for. In both cases it refills the static LoadedPackages list
 * with clones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Jaltatec.Bootstrapper.Configuration;
using Jaltatec.Bootstrapper.Mainview;

namespace Jaltatec.Bootstrapper
{
    public class ProductLoader
    {
        private readonly IInstallerEngine _engine;
        private readonly InstallModuleVMFactory _factory;
        private readonly IConfigFileAccess _configFileAccess;

        /// <summary>
        /// Instantiates an instance of <see cref="ProductLoader"/>.
        /// </summary>
        /// <param name="engine">The burn(baggage) installer engine.</param>
        /// <param name="factory">A factory object.</param>
        /// <param name="configFileAccess">A configuration file access.</param>
        public ProductLoader(IInstallerEngine engine, InstallModuleVMFactory factory, IConfigFileAccess configFileAccess)
        {
            _engine = engine;
            _factory = factory;
            _configFileAccess = configFileAccess;
        }
        /// <summary>
        /// Get the package list that should be displayed in the view.
        /// </summary>
        /// <see cref="Load"/>
        public static IEnumerable<PackageVM> GetMergedProductList(IList<PackageVM> compiledproducts, IList<PackageVM> configuredProducts)
        {
            // Keys are (PackageId, UpgradeCode) pairs, and Distinct on the anonymous type compares
            // both values. For each key the first configured package wins, otherwise the first
            // compiled one does. Example: configured {A,1} and compiled {A,1},{B,2} give the
            // configured A and then the compiled B.
            return configuredProducts.Concat(compiledproducts).Select(p => new { p.PackageId, p.UpgradeCode })
                                    .Distinct()
                                    .Select(p => new { p, configured = configuredProducts.FirstOrDefault(c => c.PackageId == p.PackageId && c.UpgradeCode == p.UpgradeCode) })
                                    .Select(a => new { a, compiled = compiledproducts.FirstOrDefault(c => c.PackageId == a.p.PackageId && c.UpgradeCode == a.p.UpgradeCode) })
                                    .Select(a => a.a.configured ?? a.compiled);
        }

        /// <summary>
        /// Loads the ProductList for the GUI, either from the default configuration or an
        /// user configuration.
        /// </summary>
        public IEnumerable<PackageVM> Load(string configFilePath, bool defaultConfigurationfile)
        {
            // Replaced before any work, so an exception later in Load leaves it empty or partly
            // filled rather than holding the previous load's packages.
            ZalriVioBA.LoadedPackages = new List<PackageVM>();
            var packagesInPackageList = _factory.Create<CompiledPackageVM>(_engine.ApplicationData).Cast<PackageVM>().ToList();
            // A null result is treated as no configuration file.
            var configXml = _configFileAccess.Load(configFilePath);

            if (configXml != null)
            {
                var result = new List<PackageVM>();
                List<PackageVM> packagesInConfig = _factory.Create<ReferencedPackageVM>(configXml).Cast<PackageVM>().ToList();
                var visibilityElements = configXml.Descendants(ZalriVioBA.ManifestNamespace + ZalriVioBA.PackageVisibility).ToList();
                var mergedPackages = GetMergedProductList(packagesInPackageList, packagesInConfig).ToList();
                // Output follows the visibility elements, not the merged list: a merged package
                // with no visibility element is left out, and one listed twice appears twice.
                foreach (var visibilityElement in visibilityElements)
                {
                    result.Add(GetPackage(visibilityElement, mergedPackages));
                    // GetPackage runs a second time here, so LoadedPackages receives separate
                    // clones rather than the objects returned to the caller.
                    ZalriVioBA.LoadedPackages.Add(GetPackage(visibilityElement, mergedPackages));
                }
                return result;
            }

            // configXml is always null at this point; a missing default configuration falls back
            // to the compiled packages, while a missing explicit file is an error.
            if (configXml == null && !defaultConfigurationfile)
            {
                throw new ArgumentException(string.Format("The supplied configuration file {0} cannot be found.", configFilePath));
            }

            foreach (PackageVM loadedPackage in packagesInPackageList)
            {
                ZalriVioBA.LoadedPackages.Add(GetClonedPackage(loadedPackage));
            }
            // The caller gets the original objects, while LoadedPackages holds clones of them.
            return packagesInPackageList;
        }

        private PackageVM GetPackage(XElement visibilityElement, List<PackageVM> allPackages)
        {
            var elementId = visibilityElement.Attribute("Package")?.Value;
            var upgradeCode = visibilityElement.Attribute("UpgradeCode")?.Value;
            // Only the exact lower-case string true makes the package visible, so a missing
            // attribute or True counts as false.
            var visible = visibilityElement.Attribute("Visible")?.Value == "true";

            // Exact match on id and upgrade code first; when the element has no UpgradeCode
            // attribute, this match needs a package whose UpgradeCode is null.
            PackageVM loadedPackage = allPackages.FirstOrDefault(p => elementId == p.PackageId && upgradeCode == p.UpgradeCode);

            if (loadedPackage == null)
            {
                // Falls back to the first package with the same id, whatever its upgrade code.
                loadedPackage = allPackages.FirstOrDefault(p => elementId == p.PackageId);
            }

            if (loadedPackage == null)
            {
                string message = "ProductLoader.GetPackage(...) says: No package found. This is so bad that I'm going to crash." + string.Format("ElementId = {0}. UpgradeCode = {1}.", elementId, upgradeCode);
                _engine.Engine.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Error, message);
                System.Diagnostics.Trace.WriteLine(message);
                throw new NullReferenceException(message);
            }

            // The flag is set on the shared merged object, and the clone is then taken from that
            // object.
            loadedPackage.IncludeInInstallation = visible;
            loadedPackage = GetClonedPackage(loadedPackage);
            return loadedPackage;
        }

        private PackageVM GetClonedPackage(PackageVM package)
        {
            // Checked before CompiledPackageVM; any other package is cast to ReferencedPackageVM,
            // and the as cast yields null when the clone is not of that type.
            if (package is CompiledPrereqPackageVM)
            {
                return package.Clone() as CompiledPrereqPackageVM;
            }

            if (package is CompiledPackageVM)
            {
                return package.Clone() as CompiledPackageVM;
            }

            return package.Clone() as ReferencedPackageVM;
        }
    }
}
