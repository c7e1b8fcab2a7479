/*
 * Turns a bundle manifest into package view models, and separately fills unset bundle variables
 * from defaults stored inside each package's MSI. Create joins each WixPackageProperties element
 * to its WixPayloadProperties by the Package attribute. It then gathers that package's editable
 * properties, directories, post-install actions, visibility and licence text, and yields one
 * PackageVM per joined pair. Path properties are split out of the property list, and each one is
 * given the directory chain that GetDirectories walks. SyncBootStrapper is static and works on
 * packages that are already built, together with the installer engine, writing values back into
 * engine variables.
 */
using Microsoft.Deployment.WindowsInstaller;
using CommonServiceLocator;
using Jaltatec.Bootstrapper.Mainview;
using Jaltatec.Bootstrapper.Configuration.Interfaces;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Jaltatec.Bootstrapper.Configuration
{
    /// <summary>
    /// Only holds the collaborators handed to the package view models it builds; no other state is
    /// kept between calls.
    /// </summary>
    public class InstallModuleVMFactory
    {
        PropertyCollectionBuilder<CheckMarkPropertyVM, ComboboxPropertyVM, PathPropertyVM, RadioPropertyVM, SelectionPropertyVM, TextPropertyVM> _builder;
        IFileHelper _fileHelper;
        PostinstallActionViewModelFactroy _postinstallActionViewModelFactroy;
        IApplicationDataProvider _applicationDataProvider;
        InstallProcessHelper _installProcessHelper;
        public InstallModuleVMFactory(PropertyCollectionBuilder<CheckMarkPropertyVM, ComboboxPropertyVM, PathPropertyVM, RadioPropertyVM, SelectionPropertyVM, TextPropertyVM> builder, IFileHelper fileHelper,
             PostinstallActionViewModelFactroy postinstallActionViewModelFactroy, IApplicationDataProvider applicationDataProvider, InstallProcessHelper installProcessHelper)
        {
            _builder = builder;
            _fileHelper = fileHelper;
            _postinstallActionViewModelFactroy = postinstallActionViewModelFactroy;
            _applicationDataProvider = applicationDataProvider;
            _installProcessHelper = installProcessHelper;
        }

        /// <summary>
        /// Results come lazily through yield return, so nothing is read or built until the caller
        /// enumerates, and a second enumeration builds a fresh set of view models.
        /// </summary>
        public IEnumerable<InstallModuleVM> Create<T>(XElement rootElement) where T : InstallModuleVM
        {
            // Descendants is used for every element kind, so matching elements anywhere below the
            // root count, not only direct children.
            List<XElement> packages = rootElement.Descendants(ZalriVioBA.ManifestNamespace + "WixPackageProperties").ToList();
            List<XElement> payloads = rootElement.Descendants(ZalriVioBA.ManifestNamespace + "WixPayloadProperties").ToList();
            var props = rootElement.Descendants(ZalriVioBA.ManifestNamespace + ZalriVioBA.EditableProperties).ToList();
            var dirs = rootElement.Descendants(ZalriVioBA.ManifestNamespace + ZalriVioBA.EditableDirectories).ToList();
            var pias = rootElement.Descendants(ZalriVioBA.ManifestNamespace + ZalriVioBA.PostInstallActionElementName).ToList();
            var eulaContents = rootElement.Descendants(ZalriVioBA.ManifestNamespace + "LicenseAgreement").ToList();
            var visibilities = rootElement.Descendants(ZalriVioBA.ManifestNamespace + ZalriVioBA.PackageVisibility).ToList();

            // This is an inner join: a package with no payload of the same Package value is
            // dropped, and a package with several payloads yields one entry per payload.
            // Properties, directories, actions and visibility are matched against the name
            // returned by PackageNameToValidXmlElementName, not the raw Package attribute.
            var joinedPackageAndPayloads = packages.Join(payloads, package => package.Attribute("Package")?.Value, payload => payload.Attribute("Package")?.Value, (package, payload) => new
            { package, payload }).Select(a => new { join = a, packageName = ZalriVioBA.PackageNameToValidXmlElementName(a.package.Attribute("Package")?.Value, false) }).Select(a => new
            {
                p = a,
                custProps = props.Where(x => x.Attribute("Package")?.Value == a.packageName)
            }).Select(a => new
            {
                p1 = a,
                custDirs = dirs.Where(x => x.Attribute("Package")?.Value == a.p.packageName)
            }).Select(a => new
            {
                p2 = a,
                postInstallActions = pias.Where(x => x.Attribute("Package")?.Value == a.p1.p.packageName)
            }).Select(a => new
            {
                p3 = a,
                packageVisibility = visibilities.Where(x => x.Attribute("Package")?.Value == a.p2.p1.p.packageName)
            }).Select(a => new
            {
                packageName = a.p3.p2.p1.p.packageName,
                package = a.p3.p2.p1.p.join.package,
                payload = a.p3.p2.p1.p.join.payload,
                customProperties = a.p3.p2.p1.custProps,
                customDirectories = a.p3.p2.custDirs,
                postInstallActions = a.p3.postInstallActions,
                visibility = a.packageVisibility
            });

            foreach (var p in joinedPackageAndPayloads)
            {
                var packageId = p.packageName;
                var properties = _builder.Build(packageId, p.customProperties.AsQueryable()).ToList();
                // Path properties are split off because they receive directory chains and go into
                // package.Directories; Except also leaves each remaining property in the list only
                // once.
                var pathProperties = properties.OfType<PathPropertyVM>().Cast<IPropertyBase>();
                var remainingProperties = properties.Except(pathProperties).AsQueryable();

                var postInstallActions = new PiaCollectionBuilder(_postinstallActionViewModelFactroy).Build(packageId, p.postInstallActions.AsQueryable()).ToList();

                foreach (var pia in postInstallActions)
                {
                    // Executables given relative to a "PostInstallActions" folder are made
                    // absolute against the bundle folder, so the result does not depend on where
                    // the process was started.
                    if (pia.Executable.StartsWith("PostInstallActions", System.StringComparison.OrdinalIgnoreCase))
                    {
                        pia.Executable = System.IO.Path.Combine(_applicationDataProvider.FormatString("[WixBundleSourceProcessFolder]"), pia.Executable);
                    }
                }

                // Built from this package's directory elements only, so GetDirectories below
                // searches just this package's entries.
                var customDirectories = DirectoryCollectionBuilder.Build(packageId, p.customDirectories);

                // A flag counts only when its attribute is exactly the lowercase string "true";
                // when both flags are set, the referenced branch wins.
                bool isPrerequisite = p.visibility.Any(e => e.Attribute("IsPrerequisite")?.Value == "true");
                bool isReferencedPackage = p.visibility.Any(e => e.Attribute("IsReferencedPackage")?.Value == "true");

                PackageVM package;
                if(isReferencedPackage)
                {
                    package = new ReferencedPackageVM(remainingProperties.Cast<PropertyBaseVM>(), _fileHelper, _postinstallActionViewModelFactroy, _applicationDataProvider, _installProcessHelper);
                }
                else if (isPrerequisite)
                {
                    package = new CompiledPrereqPackageVM(remainingProperties.Cast<PropertyBaseVM>(), _fileHelper, _postinstallActionViewModelFactroy);
                } else
                {
                    package = new CompiledPackageVM(remainingProperties.Cast<PropertyBaseVM>(), _fileHelper, _postinstallActionViewModelFactroy);
                }

                // Each path property gets its directory chain, nearest first, with each entry's
                // default dir groomed before it is added; entries that are not a
                // PathPropertyVariable reach GroomDefautlDir as null and are left unchanged.
                foreach (IPropertyBase directory in pathProperties)
                {
                    var productDirectory = directory as PathPropertyVM;
                    var combinedPath = GetDirectories(customDirectories, productDirectory.PropertyName);
                    foreach (var combinedpath in combinedPath)
                    {
                        GroomDefautlDir(combinedpath as PathPropertyVariable);
                        productDirectory.PathPropertyVariables.Add(combinedpath);
                    }
                    package.Directories.Add(directory as PropertyBaseVM);
                }

                package.PackageId = p.packageName;
                package.MsiModule = p.payload.Attribute("Name")?.Value;
                package.SetUpPath = p.payload.Attribute("Name")?.Value;
                package.DownloadUrl = p.payload.Attribute("DownloadUrl")?.Value;
                package.ProductName = p.package.Attribute("DisplayName")?.Value;
                package.ProductCode = p.package.Attribute("ProductCode")?.Value;
                package.UpgradeCode = p.package.Attribute("UpgradeCode")?.Value;
                package.Version = p.package.Attribute("Version")?.Value;
                package.InstallCondition = p.package.Attribute("InstallCondition")?.Value;
                package.IncludeInInstallation = GetVisibility(rootElement, packageId) == "true";
                
                package.EulaText = eulaContents.FirstOrDefault(x => x.Attribute("Package")?.Value == packageId)?.Attribute("Content")?.Value;
                // PackageSize is optional, but when present it must parse as a long, otherwise
                // long.Parse throws and enumeration stops at this package.
                string packageSize = p.package.Attribute("PackageSize")?.Value;
                if (!string.IsNullOrEmpty(packageSize))
                {
                    package.PackageSize = long.Parse(packageSize);
                }

                package.SetPostInstallActions(postInstallActions.Cast<PostinstallActionViewModel>());
            
                // MsiModule and SetUpPath both carry the payload's Name. IncludeInInstallation is
                // true only when the first visibility element for this package, found again by
                // GetVisibility, has Visible="true".
                yield return package;

            }
        }

        /// <summary>
        /// Clears a default dir whose whole value is "." or "\." (anchored by ^ and $), so both
        /// become an empty string while "sub\." stays as it is; a null variable is ignored.
        /// </summary>
        void GroomDefautlDir(PathPropertyVariable variable)
        {
            if (variable == null)
            {
                return;
            }
            string fleshedOutDefaultDir = variable.defaultDir;
            Regex regExp = new Regex(@"^\\?\.$");

            variable.defaultDir = regExp.Replace(fleshedOutDefaultDir, string.Empty);
        }

        /// <summary>
        /// Yields the entry whose Name equals directoryName, then its parents, found by their
        /// directory value after trimming brackets, spaces and backslashes from directory_parent. A
        /// final parent with no entry of its own is yielded as a WixPathVariable referring to
        /// "[name]". Example: APPDIR with parent "[COMPANYDIR]", and COMPANYDIR with parent
        /// "[ProgramFilesFolder]\", yield APPDIR, COMPANYDIR, then
        /// WixPathVariable("ProgramFilesFolder", "[ProgramFilesFolder]"). Nothing is yielded if no
        /// Name matches.
        /// </summary>
        IEnumerable<IPathPropertyVariable> GetDirectories(IEnumerable<PathPropertyVariable> all, string directoryName)
        {
            var firstDirectory = all.FirstOrDefault(e => e.Name == directoryName);
            if (firstDirectory != null)
            {
                yield return firstDirectory;
                var lastparentName = firstDirectory.directory_parent?.Trim('[', ']', ' ','\\');
                var nextDirectory = all.FirstOrDefault(e => e.directory == lastparentName);

                while(nextDirectory != null)
                {
                    yield return nextDirectory;
                    lastparentName = nextDirectory?.directory_parent?.Trim('[', ']', ' ', '\\');
                    nextDirectory = all.FirstOrDefault(e => e.directory == lastparentName);
                }

                // An empty or missing parent name means the chain ended at a root, so no extra
                // variable is added.
                if(!string.IsNullOrEmpty(lastparentName))
                {
                    yield return new WixPathVariable(lastparentName, "[" + lastparentName + "]");
                }
               
            }
        }

        /// <summary>
        /// Rescans the whole document on each call and returns the Visible attribute of the first
        /// visibility element for packageId, or null when there is no such element or it lacks the
        /// attribute.
        /// </summary>
        public string GetVisibility(XElement rootElement, string packageId)
        {
            return rootElement.Descendants(ZalriVioBA.ManifestNamespace + ZalriVioBA.PackageVisibility).ToList().FirstOrDefault(v => v.Attribute("Package")?.Value == packageId)?.Attribute("Visible")?.Value;
        }

        /// <summary>
        /// Picks the view model by T and isPrerequisite. ReferencedPackageVM maps to
        /// ReferencedPackageVM or ReferencedPrereqPackageVM, CompiledPackageVM maps to
        /// CompiledPackageVM or CompiledPrereqPackageVM, and any other T gives null. Only the
        /// prerequisite variants are marked for inclusion here.
        /// </summary>
        protected PackageVM CreatePackageVM<T>(string packageId, IQueryable<IPropertyBase> properties, bool isPrerequisite) where T : InstallModuleVM
        {
            PackageVM package = null;
            if (!isPrerequisite)
            {
                if (typeof(T) == typeof(ReferencedPackageVM))
                {
                    package = new ReferencedPackageVM(properties.Cast<PropertyBaseVM>(), _fileHelper, _postinstallActionViewModelFactroy, _applicationDataProvider, _installProcessHelper);
                }
                if (typeof(T) == typeof(CompiledPackageVM))
                {
                    package = new CompiledPackageVM(properties.Cast<PropertyBaseVM>(), _fileHelper, _postinstallActionViewModelFactroy);
                }
                return package;
            }

            if (typeof(T) == typeof(ReferencedPackageVM))
            {
                package = new ReferencedPrereqPackageVM(properties.Cast<PropertyBaseVM>(), _fileHelper, _postinstallActionViewModelFactroy);
            }

            if (typeof(T) == typeof(CompiledPackageVM))
            {
                package = new CompiledPrereqPackageVM(properties.Cast<PropertyBaseVM>(), _fileHelper, _postinstallActionViewModelFactroy);
            }

            if (package != null)
            {
                package.IncludeInInstallation = true;
            }

            return package;
        }

        /// <summary>
        /// For each package whose MSI sits in executingFolder, finds overridable bundle variables
        /// named PACKAGEID_NAME. Where the bundle still reports "msidefault" for one, it replaces
        /// it with the value the MSI computes for NAME as a directory or as a property.
        /// </summary>
        public static void SyncBootStrapper(IEnumerable<PackageVM> products, IInstallerEngine engine, string executingFolder)
        {
            foreach (var productBaseVM in products)
            {
                var msi_fullPath = System.IO.Path.Combine(executingFolder, productBaseVM.MsiModule);
                // The extension check is case-sensitive, so a file ending in ".MSI" is skipped
                // along with exe payloads.
                if (System.IO.File.Exists(msi_fullPath) && System.IO.Path.GetExtension(msi_fullPath) == ".msi")// skip exe files, for now
                {
                    using ( var msi = new Database(msi_fullPath))
                    {
                        // The query is lazy, so it runs inside the using block while the database
                        // is open, and the Msihelper name lookups repeat for each variable.
                        // Example: for PackageId "app", the variable "APP_INSTALLDIR" gives the
                        // local name "INSTALLDIR", which is then looked up in both the Directory
                        // and Property tables.
                        var scopedVariableNames_to_PropertyNames_to_LocalPropertyNames = engine.ApplicationData
                            .Descendants(ZalriVioBA.ManifestNamespace + "WixStdbaOverridableVariable")
                            .Select(e => e.Attribute("Name")?.Value)
                            .Where(scopedVariableName => scopedVariableName.StartsWith(productBaseVM.PackageId.ToUpper() + "_"))
                            .Select(scopedVariableName => new { scopedVariableName, localVarName = scopedVariableName.Replace(productBaseVM.PackageId.ToUpper() + "_", string.Empty) })
                            .Select(a => new { hd = a, publicMsiDirectoryName = Msihelper.GetPublicNames(msi, "Directory").FirstOrDefault(n => n == a.localVarName) })
                            .Select(a => new { hg = a, publicPropertyName = Msihelper.GetPublicNames(msi, "Property").FirstOrDefault(n => n == a.hd.localVarName) })
                            .Select(a => new { a.hg.hd.scopedVariableName, a.hg.hd.localVarName, dirname = a.hg.publicMsiDirectoryName, propertyname = a.publicPropertyName });

                        foreach (var scopedVariableName_to_PropertyName_to_LocalPropertyName in scopedVariableNames_to_PropertyNames_to_LocalPropertyNames)
                        {
                            // Bootstrapper treats "msidefault" as indicataor that eventual overridde hasn't been made, in which case it'll replace the property with the Default-attribute value
                            if (engine.FormatString("[" + scopedVariableName_to_PropertyName_to_LocalPropertyName.scopedVariableName + "]") == "msidefault")
                            {
                                // A new session is opened for each variable that still needs a
                                // default, with machine state ignored.
                                using (var session = Microsoft.Deployment.WindowsInstaller.Installer.OpenPackage(msi, true))
                                {
                                    if (!string.IsNullOrEmpty(scopedVariableName_to_PropertyName_to_LocalPropertyName.dirname))
                                    {
                                        //calculated directory property values need to be reexecuted before they can be retrieved!
                                        session.DoAction("CostInitialize");
                                        session.DoAction("FileCost");
                                        session.DoAction("CostFinalize");

                                        // GetTargetPath returns the resolved folder for the local
                                        // directory name, and that path replaces the "msidefault"
                                        // marker.
                                        engine.SetVariable(scopedVariableName_to_PropertyName_to_LocalPropertyName.scopedVariableName, session.GetTargetPath(scopedVariableName_to_PropertyName_to_LocalPropertyName.localVarName));
                                    }

                                    // If a name is both a directory and a property, this
                                    // assignment runs second, so the variable keeps the property's
                                    // formatted value.
                                    if (!string.IsNullOrEmpty(scopedVariableName_to_PropertyName_to_LocalPropertyName.propertyname))
                                    {
                                        engine.SetVariable(scopedVariableName_to_PropertyName_to_LocalPropertyName.scopedVariableName, session.Format("[" + scopedVariableName_to_PropertyName_to_LocalPropertyName.localVarName + "]"));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
