/*
 * Builds and stores the installer property settings for a referenced MSI package in a
 * configuration dialog. Initialize seeds one checkbox property that controls whether the package
 * is installed. LoadParameterConfig overlays settings from an XML config onto DetectedProperties.
 * Confirming through OkCommand gathers every designer row whose override flag is set, serializes
 * the resulting property view models, and splits them into Properties and Directories. PackageId
 * must be set before Initialize, and DetectedProperties must be non-null before
 * LoadParameterConfig, because LINQ's Join throws on a null inner sequence.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Microsoft.Deployment.WindowsInstaller;
using SolviVan;
using Jaltatec.Bootstrapper.Configuration.Editors;
using Jaltatec.Bootstrapper.Configuration.Interfaces;
using Jaltatec.Bootstrapper.Mainview;
using Directory = System.IO.Directory;

namespace Jaltatec.Bootstrapper.Configuration
{
    public sealed class CreateReferencedMsiInstallModuleVM : ReferencedPackageVM
    {
        private readonly PropertySerializer<CheckMarkPropertyVM, ComboboxPropertyVM, PathPropertyVM, RadioPropertyVM, SelectionPropertyVM, TextPropertyVM>
            _serializer;

        public CreateReferencedMsiInstallModuleVM(
            PropertySerializer<CheckMarkPropertyVM, ComboboxPropertyVM, PathPropertyVM, RadioPropertyVM, SelectionPropertyVM, TextPropertyVM> serializer,
            IFileHelper fileHelper,
            PostinstallActionViewModelFactroy postinstallActionViewModelFactroy,
            IApplicationDataProvider applicationDataProvider, InstallProcessHelper installProcessHelper)
            : base(Enumerable.Empty<PropertyBaseVM>(), fileHelper, postinstallActionViewModelFactroy,
                   applicationDataProvider, installProcessHelper)
        {
            _serializer = serializer;
            // With a window, the dialog result is set to true and the window closes before the
            // properties are gathered. Saving still runs when the command parameter is null.
            OkCommand = new RelayCommand<Window>(w =>
            {
                if (w != null)
                {
                    w.DialogResult = true;
                    w.Close();
                }
                SaveConfiguredParameterConfigs();
            });
        }

        public override void Initialize()
        {
            // Replaces any earlier defaults with a single row. For PackageId "app" the row is
            // named "INSTALL_APP", which GetScopedPropertyName keeps unprefixed. It starts
            // selected with a default of "true", so it is always saved unless the user clears it.
            DefaultProperties = new List<PropertyEditorDesignerVM>
            {
                new PropertyEditorDesignerVM()
                {
                    PackageId = PackageId,
                    PropertyName = "INSTALL_" + PackageId.ToUpper(),
                    IsOverrideSelected = true,
                    EditorType = EditorType.CheckmarkEditor,
                    DisplayText = string.Format("Install {0}", ProductName),
                    Description = "Install",
                    Default = "true",
                },
            };
        }

        public string Description => string.Empty;

        public string InstallPath { get; set; }
        public IList<DirectoryEditorDesignerVM> DetectedDirectories { get; set; }
        public IList<PropertyEditorDesignerVM> DefaultProperties { get; set; }
        public IList<PropertyEditorDesignerVM> DetectedProperties { get; set; }

        public ICommand OkCommand { get; }

        /// <summary>
        /// Yields rows lazily in a fixed order: directories, then defaults, then detected
        /// properties. A null list is skipped rather than throwing.
        /// </summary>
        private IEnumerable<EditorDesignerVM> Allproperties()
        {
            if (DetectedDirectories != null)
                foreach (var designervm in DetectedDirectories)
                {
                    yield return designervm;
                }
            if (DefaultProperties != null)
                foreach (var designervm in DefaultProperties)
                {
                    yield return designervm;
                }
            if (DetectedProperties != null)
                foreach (var designervm in DetectedProperties)
                {
                    yield return designervm;
                }
        }

        private void SaveConfiguredParameterConfigs()
        {
            // GetProperty builds a new view model on each call, so this query would produce fresh
            // objects every time it is enumerated.
            IEnumerable<IPropertyBase> propertyBases =
                Allproperties().Where(designervm => designervm.IsOverrideSelected)
                               .Select(designervm => designervm.GetProperty(PackageId));

            // Materializes the query once, so the serializer and both collections share the same
            // instances.
            var listofproperties = propertyBases as IPropertyBase[] ?? propertyBases.ToArray();
            _serializer.Serialize(listofproperties);
            // The exact-type test excludes PathPropertyVM itself. The Cast throws
            // InvalidCastException if any property is not a PropertyBaseVM.
            IEnumerable<PropertyBaseVM> propertyBaseVms =
                listofproperties.Where(p => p.GetType() != typeof(PathPropertyVM)).Cast<PropertyBaseVM>();
            Properties = new ObservableCollection<PropertyBaseVM>(propertyBaseVms);
            Directories = new ObservableCollection<PropertyBaseVM>(listofproperties.OfType<PathPropertyVM>().Cast<PropertyBaseVM>());
        }


        public void LoadParameterConfig(System.Xml.Linq.XElement loadedConfig = null)
        {
            // When no element is passed, the config is read from disk. This may still be null, in
            // which case nothing is changed.
            loadedConfig = loadedConfig ?? LoadedConfig();
            {
                // Elements are grouped by property name. Within a group, each element with an
                // option attribute becomes an option, and each with a selection attribute becomes
                // a selection. The first element with a default attribute supplies the default,
                // text, description and editor type. The Join drops groups with no matching
                // detected property and leaves unmatched detected properties untouched. For
                // example, three "FOO" elements, one with a default and two with options, give
                // detected property FOO that default and two options.
                if (loadedConfig != null)
                    foreach (var designervm in
                        loadedConfig.Descendants(ZalriVioBA.ManifestNamespace + "EditableProperties")
                                    .GroupBy(c => c.Attribute(PropertyAttributeNames.PropertyName)?.Value)
                                    .Select(p => new
                                    {
                                        p,
                                        options =
                                        p.Where(e => e.Attribute(PropertyAttributeNames.PropertyOption) != null),
                                        selections = p.Where(
                                            e => e.Attribute(PropertyAttributeNames.PropertySelection) != null),
                                        defaultproperty =
                                        p.FirstOrDefault(
                                            e => e.Attribute(PropertyAttributeNames.PropertyDefault) != null)
                                    }).Join(DetectedProperties, a => a.p.Key, dp => dp.PropertyName,
                                    (a, dp) => new
                                    {
                                        dp,
                                        a.options,
                                        a.selections,
                                        a.defaultproperty
                                    }))
                        if (designervm.defaultproperty != null)
                        {
                            designervm.dp.Default = designervm.defaultproperty?.Attribute(PropertyAttributeNames.PropertyDefault)?.Value;
                            designervm.dp.DisplayText =
                                designervm.defaultproperty?.Attribute(PropertyAttributeNames.DisplayValue)?.Value;
                            designervm.dp.Description = designervm.defaultproperty?.Attribute(PropertyAttributeNames.Description)?.Value;
                            // A missing editor type falls back to TextEditor. Enum.Parse throws
                            // ArgumentException for a name that is not an EditorType member.
                            designervm.dp.EditorType =
                                (EditorType)
                                Enum.Parse(typeof(EditorType),
                                           designervm.defaultproperty?.Attribute(PropertyAttributeNames.EditorType)?.Value ??
                                           EditorType.TextEditor.ToString());
                            designervm.dp.IsOverrideSelected = true;
                            // Clearing first prevents options from a previous load from piling up.
                            designervm.dp.Options.Clear();
                            foreach (var optionsvm in designervm.options.Select(o => new OptionsVM()
                            {
                                DisplayValue = o?.Attribute(PropertyAttributeNames.DisplayValue)?.Value,
                                Description = o?.Attribute(PropertyAttributeNames.Description)?.Value,
                                Value = o?.Attribute(PropertyAttributeNames.PropertyOption)?.Value,
                            }))
                            {
                                designervm.dp.Options.Add(optionsvm);
                            }

                            foreach (
                                var v in
                                designervm.selections.Select(o => o?.Attribute(PropertyAttributeNames.PropertySelection)?.Value)
                                )
                            {
                                // FirstOrDefault yields null when no option has the selected
                                // value, and that null is added to Selections.
                                designervm.dp.Selections.Add(
                                    designervm.dp.Options.FirstOrDefault(o => o.Value == v));
                            }
                        }
                        else
                        {
                            // A group that matches a detected property but has no element carrying
                            // a default stops the whole load.
                            throw new InvalidDataException(string.Format("Property {0} is missing required default value.",designervm.dp.PropertyName));
                        }
            }
        }

        private System.Xml.Linq.XElement LoadedConfig()
        {
            System.Xml.Linq.XElement loadedConfig = null;
            // The path is relative, so the file is looked up in the process's current directory.
            string configFileName = MsiModule + ".installconfig";
            if (File.Exists(configFileName))
            {
                using (StreamReader sr = new StreamReader(configFileName))
                {
                    // Malformed XML makes Parse throw. If the root element is not
                    // BootstrapperApplicationData in the manifest namespace, Element returns null
                    // and the caller treats it as no config.
                    loadedConfig = System.Xml.Linq.XDocument.Parse(sr.ReadToEnd())
                                         .Element(ZalriVioBA.ManifestNamespace +
                                                  "BootstrapperApplicationData");
                }
            }
            return loadedConfig;
        }
    }
}
