/*
 * Builds a view model for a referenced install package from a file path, choosing what to read by
 * the file extension. For an .msi it opens the installer database, runs costing in a session to
 * resolve property values and directory paths, and turns them into editor view models. For an .exe
 * it reads the file's version resource, and any other file only gives its name. Every branch
 * stores the path relative to the bundle's source folder, then calls LoadParameterConfig(null) and
 * Initialize. BuildTree separately arranges directory records into parent-child nodes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Deployment.WindowsInstaller;
using Jaltatec.Bootstrapper.Configuration.Editors;
using Jaltatec.Bootstrapper.Mainview;

namespace Jaltatec.Bootstrapper.Configuration
{
    public class CreateReferencedMsiInstallModuleVMFactory
    {
        private readonly PropertyCollectionBuilder<CheckMarkPropertyVM, ComboboxPropertyVM, PathPropertyVM, RadioPropertyVM, SelectionPropertyVM, TextPropertyVM> _propertyBuilder;
        private readonly Func<CreateReferencedMsiInstallModuleVM> _factoryFunc;
        private readonly PropertySerializer<CheckMarkPropertyVM, ComboboxPropertyVM, PathPropertyVM, RadioPropertyVM, SelectionPropertyVM, TextPropertyVM> _serializer;
        private readonly PropertyDesignerVMFactory _propertyDesignerVMFactory;
        private readonly IApplicationDataProvider _applicationDataProvider;

        public CreateReferencedMsiInstallModuleVMFactory(Func<CreateReferencedMsiInstallModuleVM> factoryFunc,
            PropertySerializer<CheckMarkPropertyVM, ComboboxPropertyVM, PathPropertyVM, RadioPropertyVM, SelectionPropertyVM, TextPropertyVM> serializer, PropertyCollectionBuilder<CheckMarkPropertyVM, ComboboxPropertyVM, PathPropertyVM, RadioPropertyVM, SelectionPropertyVM, TextPropertyVM> propertyBuilder, PropertyDesignerVMFactory propertyDesignerVMFactory, IApplicationDataProvider applicationDataProvider)
        {
            _factoryFunc = factoryFunc;
            _serializer = serializer;
            _propertyBuilder = propertyBuilder;
            _propertyDesignerVMFactory = propertyDesignerVMFactory;
            _applicationDataProvider = applicationDataProvider;
        }

        /// <summary>
        /// Tree node over one directory record; Name reads Record.directory, so Record must be set
        /// before Name is used.
        /// </summary>
        public class DirectoryNode
        {
            public DirectoryNode Parent { get; set; }

            public DirectoryRecord Record { get; set; }

            public string Name { get { return Record.directory; } }

            public List<DirectoryNode> ChildDirectoryNodes = new List<DirectoryNode>();
        }

        /// <summary>
        /// The package id is the file name without extension, passed through
        /// PackageNameToValidXmlElementName with spaces removed; the install condition uppercases
        /// it, so an id of MyTool gives INSTALL_MYTOOL = "true".
        /// </summary>
        public CreateReferencedMsiInstallModuleVM Create(string msifilename)
        {
            var msiInstallModuleVM = _factoryFunc();

            var extension = Path.GetExtension(msifilename);
            string packageId = Path.GetFileNameWithoutExtension(msifilename);
            packageId = ZalriVioBA.PackageNameToValidXmlElementName(packageId, true).Replace(" ", string.Empty);
            msiInstallModuleVM.PackageId = packageId;

            msiInstallModuleVM.PackageId = packageId;
            msiInstallModuleVM.InstallCondition = string.Format("INSTALL_{0} = \"true\"", packageId.ToUpper());

            #region Microsoft Windows Installer Package (MSI)

            if (extension == ".msi")
            {
                try
                {
                    List<DirectoryRecord> directoryRecords;
                    Dictionary<string, string> properties;
                    using (var database = new Database(msifilename))
                    {
                        // OpenPackage's second argument makes the session ignore machine state, so
                        // the package is read without regard to what is installed on this machine.
                        using (var session = Microsoft.Deployment.WindowsInstaller.Installer.OpenPackage(database, true))
                        {
                            // Each public name from the Property table is formatted as [Name] in
                            // the session, which gives its resolved value; a duplicate name would
                            // make ToDictionary throw, and the catch below rewraps that.
                            properties =
                            Msihelper.GetPublicNames(database, "Property").ToList().ToDictionary(n => n, n => session.Format("[" + n + "]"));

                            // The standard costing actions run in this order so target directory
                            // paths are resolved before ScrubDirectories reads them.
                            session.DoAction("CostInitialize");
                            session.DoAction("FileCost");
                            session.DoAction("CostFinalize");
                            session.VerifyDiskSpace();
                            directoryRecords = Msihelper.ScrubDirectories(session, database).ToList();

                            session.Close();
                        }

                        // Product fields are read from the database after the session is closed
                        // but while the database is still open.
                        msiInstallModuleVM.Name = database.ExecutePropertyQuery("ProductName");
                        msiInstallModuleVM.ProductName = database.ExecutePropertyQuery("ProductName");

                        msiInstallModuleVM.Version = database.ExecutePropertyQuery("ProductVersion");
                        msiInstallModuleVM.UpgradeCode = database.ExecutePropertyQuery("UpgradeCode");
                        msiInstallModuleVM.ProductCode = database.ExecutePropertyQuery("ProductCode");
                    }

                    msiInstallModuleVM.DetectedProperties =
                        properties.Select(
                            p => _propertyDesignerVMFactory.CreatePropertyEditor(packageId, p.Key, p.Value, null))
                            .ToList();

                    msiInstallModuleVM.DetectedDirectories = directoryRecords.Select(p => _propertyDesignerVMFactory.CreateDirectoryEditor(packageId, p.directory, p.defaultValue, p.PathPropertyVariables, p.example)).ToList();
                    msiInstallModuleVM.SetUpPath = GetRelativePath(msifilename);
                    msiInstallModuleVM.MsiModule = GetRelativePath(msifilename);
                    msiInstallModuleVM.LoadParameterConfig(null);
                    msiInstallModuleVM.Initialize();
                }
                catch (Exception ex)
                {
                    // Any failure in this branch, including a missing or unreadable file, surfaces
                    // as InvalidDataException with the original exception kept as the inner
                    // exception.
                    throw new InvalidDataException("Could not open the MSI file", ex);
                }
            }

            #endregion Microsoft Windows Installer Package (MSI)

            else
            {
                #region Executable File (EXE)

                if (extension == ".exe")
                {
                    var fileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(msifilename);

                    msiInstallModuleVM.Name = fileVersionInfo.ProductName;
                    msiInstallModuleVM.ProductName = fileVersionInfo.ProductName;
                    msiInstallModuleVM.Version = fileVersionInfo.FileVersion;
                }

                #endregion Executable File (EXE)

                #region Unknown File

                else
                {
                    msiInstallModuleVM.Name = Path.GetFileNameWithoutExtension(msifilename);
                    msiInstallModuleVM.ProductName = Path.GetFileNameWithoutExtension(msifilename);
                }

                #endregion Unknown File

                // Non-MSI packages have no product code to read, so "0" is stored in its place.
                msiInstallModuleVM.ProductCode = "0";
                msiInstallModuleVM.SetUpPath = GetRelativePath(msifilename);
                msiInstallModuleVM.MsiModule = GetRelativePath(msifilename);
                msiInstallModuleVM.LoadParameterConfig(null);
                msiInstallModuleVM.Initialize();
            }

            return msiInstallModuleVM;
        }

        /// <summary>
        /// Each record becomes a node, and each node is attached under the first node whose Name
        /// equals its directory_parent; nodes with no match stay roots and are returned. For
        /// records A with no parent and B with parent A, the result is [A] with B as A's only
        /// child. The parent search is linear for each node, so the build is quadratic in the
        /// record count.
        /// </summary>
        public static IEnumerable<DirectoryNode> BuildTree(List<DirectoryRecord> records, List<DirectoryNode> roots = null)
        {
            var nodes = records.Select(directoryRecord => new DirectoryNode() { Record = directoryRecord }).ToList();

            foreach (var n in nodes)
            {
                var node = nodes.FirstOrDefault(
                    t => t.Name == n.Record.directory_parent);

                if (node != null)
                {
                    node.ChildDirectoryNodes.Add(n);
                    n.Parent = node;
                }
            }

            return nodes.Where(n => n.Parent == null).ToList();
        }

        private string GetRelativePath(string path)
        {
            // The root is the bundle's source process folder as formatted by the data provider;
            // when no relative form exists, such as a file on another drive, MakeRelativeUri
            // yields an absolute URI and the full local path is returned.
            Uri fullPath = new Uri(Path.GetFullPath(path));
            Uri relRoot = new Uri(_applicationDataProvider.FormatString("[WixBundleSourceProcessFolder]"));
            Uri relativeUri = relRoot.MakeRelativeUri(fullPath);
            if (relativeUri.IsAbsoluteUri)
                return fullPath.LocalPath;
            // URI separators become the platform separator and escapes are undone, so a relative
            // URI of sub/My%20App.msi becomes sub\My App.msi on Windows.
            return Uri.UnescapeDataString(relativeUri.ToString().Replace('/', Path.DirectorySeparatorChar));
        }
    }
}
