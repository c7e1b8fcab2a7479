using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Diagnostics;
using BriteMex.Plugin;

namespace BriteMex.Kernel.Data.Types
{
    /// <summary>
    /// Represents a plugin assembly, a container for other the test modalities.
    /// </summary>
	public sealed class Plugin : PluginBase, IPluginKernel
    {
        /// <summary>
        /// Gets the instance of the assembly. Instances extend the BriteMex.Plugin.IPlugin, 
        /// BriteMex.Plugin.IoTestModality or System.String.
        /// Note: Instance might be __ComObject if plugin is scripted.
        /// </summary>
        [XmlIgnore]
        public IPlugin Instance
        {
            // A direct cast. It throws InvalidCastException if base.Instance does not implement
            // IPlugin, and passes null through.
            get { return (IPlugin) base.Instance; }
        }

        /// <summary>
        /// Gets or sets the test modalities for this plugin.
        /// </summary>
        public TestModalityCollection TestModalities { get; set; }

        /// <summary>
        /// Gets the plugin properties (attributes/custom) for a class.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [CLSCompliant(false)]
        public PluginPropertyAttribute Property
        {
            get
            {
                // Once a fetch has been attempted, the cached value is returned, including null.
                if (_propertyFetched)
                {
                    return _propertyCache;
                }

                try
                {
                    // The flag is set before the lookup. If the lookup throws, later reads return
                    // the null cache and never retry.
                    _propertyFetched = true;
                    _propertyCache = GetPluginPropertyAttribute();

                    return _propertyCache;
                }
                catch (IndexOutOfRangeException)
                {
                    return null;
                }
            }
        }


        /// <summary>
        /// Gets or sets the MacroStepTypes for this plugin.
        /// </summary>
        public MacroStepTypeCollection MacroStepTypes { get; set; }

        private PluginPropertyAttribute _propertyCache;
        private bool _propertyFetched;

        /// <summary>
        /// If can create stuff.
        /// </summary>
        public DataTypeCollection CanCreate { get; set; }

        /// <summary>
        /// Gets or sets the priority of this plugin.
        /// </summary>
        public int Priority { get; set; }

        private int _subModuleId;


        /// <summary>
        /// The submodule id this plugin represents is stored as a attribute in config.xml
        /// </summary>
        [XmlAttribute]
        public int SubModuleId
        {
            get { return _subModuleId; }
            set { _subModuleId = value; }
        }

        /// <summary>
        /// Checks if this plugin is valid for a merge with another plugin (`anotherPlugin`).
        /// </summary>
        /// <remarks>Verifies that the two plugins represent (`represent`) the same submodule id, 
        /// but nothing more.</remarks>
        /// <param name="anotherPlugin"></param>
        /// <returns></returns>
        private bool validateWith(Plugin anotherPlugin)
        {
            // Groups the pair by SubModuleId. Different ids always pass; equal ids pass only if
            // AssemblyFile and TypeName also match.
            return PluginUtil.Validate(new List<Plugin> {this, anotherPlugin});
        }

        /// <summary>
        /// Merges this plugin (instance) with another one (`other`).
        /// </summary>
        /// <param name="otherPlugin"></param>
        /// <returns>The test modalities of both plugins, without duplicates.</returns>
        internal IEnumerable<TestModality> MergeWith(Plugin otherPlugin)
        {
            // Throws when both plugins share a SubModuleId but differ in AssemblyFile or TypeName.
            if (!validateWith(otherPlugin))
            {
                throw new ArgumentException("Plugin.MergeWith says: Validation error");
            }

            // The result is a deferred query, so nothing runs until it is enumerated. Distinct
            // keeps the first of equal modalities, so entries of this plugin win over those of
            // otherPlugin.
            var tms = otherPlugin.TestModalities;

            // Create a new collection of TMs combining those in 'this' and 'other', without duplicates. 
            return TestModalities.Concat(tms).Distinct(new TestModalityComparer());
        }

        /// <summary>
        /// Gets (and, if necessary, fetches) the custom attribute for the plugin.
        /// </summary>
        /// <returns>The attribute, otherwise null.</returns>
        private PluginPropertyAttribute GetPluginPropertyAttribute()
        {
            // inherit is false, so an attribute declared only on a base class is not found. If
            // several are present, the first is taken.
            object[] attributes = ClassType.GetCustomAttributes(typeof(PluginPropertyAttribute), false);
            return (attributes.Length != 0) ? (PluginPropertyAttribute) attributes[0] : null;
        }

        /// <summary>
        /// Checks if a plugin contains a test modality (based on type name).
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public bool ContainsType(string typeName)
        {
            // Exact, case-sensitive comparison. TestModalities must not be null.
            return TestModalities.Any(tm => tm.TypeName == typeName);
        }

        // Fetches supported languages from the file system (i.e. checking for culture name directories in which there is
        // a corresponding satellite assembly.
        public CultureInfo[] GetSupportedLanguages()
        {
            return GetSupportedLanguages(GetAssembly());
        }

        private static CultureInfo[] GetSupportedLanguages(Assembly asm)
        {
            var cultures = new List<CultureInfo>();

            // Satellite folders are looked for next to the plugin assembly file.
            var pluginDir = new DirectoryInfo(Path.GetDirectoryName(asm.Location));

            // Accepts names shaped like "de" or "de-DE". Longer tags such as "zh-Hans" never match
            // and are not considered.
            var regEx = new Regex(@"(^\w{2}\-\w{2}$)|(^\w{2}$)");

            bool isEnSupported = false;

            // Iterate satellite assembly directories on the file system. If the assembly can be
            // loaded via Assembly.GetSatelliteAssembly, the language is considered as supported.
            foreach (DirectoryInfo directoryInfo in pluginDir.GetDirectories())
            {
                if (regEx.IsMatch(directoryInfo.Name))
                {
                    var cultureInfo = new CultureInfo(directoryInfo.Name);
                    // For Foo.dll, the file looked for is e.g. de\Foo.resources.dll.
                    string resourceDllFileName = string.Format(CultureInfo.InvariantCulture, "{0}.resources.dll", 
                        Path.GetFileNameWithoutExtension(asm.Location));

                    if (File.Exists(Path.Combine(directoryInfo.FullName, resourceDllFileName)))
                    {
                        try
                        {
                            // The loaded assembly is discarded; the call only proves the satellite
                            // loads. Load and image-format failures skip the culture with a
                            // warning, and other exceptions reach the caller.
                            asm.GetSatelliteAssembly(cultureInfo);
                            OdsTrace.Instance.WriteInfo("GetSatelliteAssembly success: " + resourceDllFileName);
                            cultures.Add(cultureInfo);
                            // Only an exact en-US folder counts. A neutral "en" folder still leads
                            // to en-US being appended below.
                            if (cultureInfo.LCID == 1033)
                            {
                                isEnSupported = true;
                            }
                        }
                        catch (FileLoadException e)
                        {
                            OdsTrace.Instance.WriteWarning("GetSatelliteAssembly " + e + ": " + resourceDllFileName);
                        }
                        catch (BadImageFormatException e)
                        {
                            OdsTrace.Instance.WriteWarning("GetSatelliteAssembly " + e + ": " + resourceDllFileName);
                        }
                    }
                }
            }

            // en-US is always in the result, so the array is never empty.
            if (!isEnSupported)
            {
                cultures.Add(new CultureInfo(1033));
            }
            return cultures.ToArray();
        }

        /// <summary>
        /// Performs clean-up on test modalities.
        /// </summary>
        public override void Dispose()
        {
            // If disposing the modalities throws, the trace line and base.Dispose are skipped.
            TestModalities.Dispose();
			OdsTrace.Instance.WriteInfo("TestModalities.Dispose() succeeded");
            base.Dispose();
        }

        public override string ToString()
        {
            // Requires ClassType and TestModalities to be non-null.
            return ClassType.ToString() + " - TM count = " + TestModalities.Count;
        }
    }

}
