using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Serialization;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;

namespace BriteMex.Kernel.Data.Types
{
    /// <summary>
    /// The collection of all plugins (assemblies).
    /// </summary>
    /// <remarks>
    /// This class is implemented as a singleton.
    /// /////////////////////////////////////////////
    ///  Note to Noah programmers: 
    ///  Remember instansiations of this class are DECLARED IN XML. Make sure singleton instances are kept sane!
    ///  NEVER use e.g. like this:
    ///   'PluginCollection instance = new PluginCollection();'
    ///  Make sure the instansiation is called via something like this:
    ///   'PluginCollection.CreateAsSingleton();'
    /// /////////////////////////////////////////////
    /// </remarks>
    /// <see cref="Plugins"/>
    [XmlType("Plugins")]
    public sealed class PluginCollection : PluginCollectionBase, IDisposable
    {
        /// <summary>
        /// The type of exception that is thrown if something goes wrong with a Macro Step during client application startup.
        /// </summary>
        [Serializable]
        public class MacroStepLoadException : ApplicationException
        {
            /// <summary>
            /// Instantiates a new instance of MacroStepLoadException.
            /// </summary>
            /// <param name="message">The message to call (inject) the ApplicationException ctor.</param>
            internal MacroStepLoadException(string message) : base(message)
            {
            }         
        }
        /// <summary>
        /// The collection that FindParent and OnInstansiated use. Only the first collection created
        /// while it is null is stored here.
        /// </summary>
        static PluginCollection instance;

        /// <summary>
        /// Holds all the TMs for several plug-ins.
        /// </summary>
        PluginCollection()
        {
        }

        /// <summary>
        /// Factory class for construction of a new Plugins class.
        /// </summary>
        public static PluginCollection CreateAsSingleton()
        {
            // A new collection is always returned. After the first, the returned object is not the
            // stored instance, so its Dispose does nothing.
            PluginCollection pluginCollection = new PluginCollection();
            if (instance == null)
            {
                instance = pluginCollection;
            }
            return pluginCollection;
        }


        /// <summary>
        /// Clear the singleton PluginCollection instance object if any exist.
        /// </summary>
        public static void ClearPlugincollectionInstanse()
        {
            // Must dispose before nulling. Dispose acts only while instance still refers to the
            // same object.
            if (instance != null)
            {
                instance.Dispose();
                instance = null;
            }
        }


        /// <summary>
        /// Gets the number of test modalities over all plugins in the configuration.
        /// </summary>
        public int NumberOfTms { get { return this.Aggregate(0, (current, plugin) => current + plugin.TestModalities.Count); } }

        /// <summary>
        /// Built on the first read and never rebuilt, so plugins added later are not included.
        /// </summary>
        private Type[] allPluginMacroStepTypes;
        /// <summary>
        /// Gets the macros steps types for all plugins
        /// </summary>
        public Type[] AllPluginMacroStepTypes
        {
            get
            {
                if (allPluginMacroStepTypes == null)
                {
                    List<Type> types = new List<Type>();
                    foreach (Plugin plugin in this)
                    {
                        foreach (MacroStepType macroStepType in plugin.MacroStepTypes)
                        {
                            Type t = macroStepType.ClassType;
                            if (t == null)
                            {
                                // An unresolved type aborts the build and leaves the cache null,
                                // so the next read tries again.
                                throw new MacroStepLoadException("Macro step type " + macroStepType.TypeName + " was not found");
                            }
                            types.Add(t);
                        }
                    }
                    allPluginMacroStepTypes = types.ToArray();
                }
                return allPluginMacroStepTypes;
            }
        }

        /// <summary>
        /// Searches th plugin for a test modality with the full name specified.
        /// If they custom attribute PluginTypeAttribute is defined, that is also checked .
        /// </summary>
        /// <param name="typeName">The fully qualified name of the type to search for.</param>
        /// <returns>The instance of the test modality that represents the test modality, if found.</returns>
        public TestModality FindTestModalityByType(string typeName)
        {
            foreach (Plugin plugin in this)
            {
                foreach (TestModality tm in plugin.TestModalities)
                {
                    // A FileNotFoundException while reading TypeName is logged and that modality
                    // is skipped. The method returns null when nothing matches.
                    try
                    {
                        if (tm.TypeName == typeName)
                        {
                            return tm;
                        }
                    }
                    catch (System.IO.FileNotFoundException ex)
                    {
                        OdsTrace.Instance.WriteWarning("Couldn't load tm " + ex.Message);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Searches in the configuration for a plugin with exact matching by the given type name.
        /// </summary>
        /// <param name="typeName">The fully qualified type name of a plugin.</param>
        /// <returns></returns>
        public Plugin FindPluginByType(string typeName)
        {
            foreach (Plugin plugin in this)
            {
                try
                {
                    if (plugin.TypeName == typeName)
                    {
                        return plugin;
                    }
                }
                catch (System.IO.FileNotFoundException ex)
                {
                    OdsTrace.Instance.WriteWarning("Couldn't load plugin " + ex.Message);
                }
            }
            // Unlike the modality search, a miss here throws ArgumentException instead of
            // returning null.
            throw new ArgumentException("typeName");
        }

        /// <summary>
        /// Finds the parent plugin of a specified test modality instance.
        /// </summary>
        /// <param name="tm">The instance to search its parent for.</param>
        /// <returns>The parent plugin assembly instance.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public Plugin FindParentPlugin(ITestModality tm)
        {
            // Matches only the exact runtime type; a subclass of the declared modality type does
            // not match.
            Type tmTypeToFind = tm.GetType();
            foreach (Plugin pm in this)
            {
                if (pm.TestModalities.Any(testModality =>
                {
                    try
                    {
                        return testModality.ClassType == tmTypeToFind;
                    }
                    catch
                    {
                        // Any failure to resolve ClassType counts as no match.
                        return false;
                    }
                }))
                    return pm;
            }
            throw new ArgumentException();
        }

        internal static Plugin FindParent(PluginBase child)
        {
            TestModality testModality = child as TestModality;

            // Searches the static singleton, not a given collection, so the singleton must exist.
            // A child that is not a TestModality never matches and ends in ArgumentException.
            foreach (Plugin pm in instance)
            {
                if (testModality != null && pm.TestModalities.Contains(testModality))
                {
                    return pm;
                }
            }
            throw new ArgumentException("Plugins.Config error no parent found");
        }

        /// <summary>
        /// Finds a object by its Meta.Text (display name).
        /// </summary>
        /// <param name="metaText">The text to search for.</param>
        /// <returns>
        /// The resulting object. If the match is found within a test modality, the test modality instance is returned.
        /// Else, if it is found within a plugin, the plugin instance is returned. Otherwise, null is returned.
        /// </returns>
        /// <remarks>Note that this method of search probably is misleading as Meta.Text is not warranted to be unique.
        /// </remarks>
        /// <example>FindObject("Venaudio testapparat") would return an instance of type Jalvetro.Tm.OtoFitting.FittingPluginWrapper.
        /// </example>
        /// <seealso cref="FindObjectByFullName"/>
        public object FindObject(string metaText)
        {
            // The first match wins, and a plugin is tested before its own modalities. The Instance
            // is returned, not the Plugin or TestModality object.
            foreach (Plugin pm in this)
            {
                if (pm.Meta.Text == metaText)
                    return pm.Instance;
                foreach (TestModality tm in pm.TestModalities)
                {
                    if (tm.Meta.Text == metaText)
                        return tm.Instance;
                }
            }
            return null;
        }

        
        /// <summary>
        /// Returns a PluginBase object of the fully qualified name.
        /// If it is a type of a plugin the plugin class is returned.
        /// If it is a type of a testmodality the testmodality class is returned.
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns>null if not found</returns>
        public PluginBase FindObjectByFullName(string typeName)
        {
            // Returns the Plugin or TestModality object itself, unlike FindObject, which returns
            // Instance.
            foreach (Plugin plugin in this)
            {
                if (plugin.TypeName == typeName)
                {
                    return plugin;
                }

                foreach (TestModality tm in plugin.TestModalities)
                {
                    if (tm.TypeName == typeName)
                    {
                        return tm;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Searches all plugin TM´s for a match of full name or settings reference.
        /// </summary>
        /// <param name="typeName">The type name of the TM to search for.</param>
        /// <returns>A list of test modality instances that were found.</returns>
        /// <remarks>This is generaly not the prefered method of finding a match.</remarks>
        public IList<PluginBase> FindObjectsByFullNameOrSettingsReference(string typeName)
        {
            var retVals = new List<PluginBase>();
            foreach (Plugin plugin in this)
            {
                if (plugin.TypeName == typeName)
                {
                    retVals.Add(plugin);
                    // A plugin match returns only that plugin and discards modality matches
                    // gathered from earlier plugins.
                    return retVals;
                }
                foreach (TestModality tm in plugin.TestModalities)
                {
                    if (tm.TypeName == typeName)
                    {
                        retVals.Add(tm);
                    }

                    // A modality matching both TypeName and SettingsReference is added twice.
                    if (tm.SettingsReference == typeName)
                    {
                        retVals.Add(tm);
                    }
                }
            }

            return retVals;
        }

        public Plugin FindPluginBySubModuleId(int subModuleId)
        {
            // Returns null when no plugin has the id.
            return this.FirstOrDefault(plugin => plugin.SubModuleId == subModuleId);
        }

        /// <summary>
        /// Occurs when the singleton instance has been created. Used by child instances (plugins and TM´s) that might
        /// occur without the main class being instansiated.
        /// </summary>
        public event EventHandler Instansiated;
        internal static void OnInstansiated(PluginBase sender)
        {
            if (instance == null)
            {
                // Creates the singleton on demand. Handlers attached to any other collection are
                // never raised here.
                CreateAsSingleton();
            }

            if (instance.Instansiated != null)
            {
                // The sender is the child plugin or modality, not the collection.
                instance.Instansiated(sender, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~PluginCollection()
        {
            // The disposing flag is not consulted, so the finalizer path also disposes plugins.
            Dispose(false);
        }

        /// <summary>
        /// IDispose implementation.
        /// </summary>
        public void Dispose()
        {
            // Make sure no-one is dereferencing the now-disposed instance. Only a best-effort mechanism.
            if (!ReferenceEquals(instance, this))
            {
                // Collections other than the singleton are left untouched and stay registered for
                // finalization.
                return;
            }

			Dispose(true);
            // Finalization is suppressed only after cleanup has finished.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Main dispose implementation.
        /// </summary>
		private void Dispose(bool disposing)
        {
            // Make sure no-one is dereferencing the now-disposed instance. Only a best-effort mechanism.
            if (!ReferenceEquals(instance, this))
            {
                return;
            }

            // Cleanup the plugins.
            foreach (Plugin plugin in this)
            {
                // Plugins that were never instantiated have nothing to release.
                if (!plugin.IsInstansiated)
                    continue;

                OdsTrace.Instance.WriteInfo("Disposing plugin - " + plugin.TypeName + " BEGIN");
                try
                {
                    plugin.Dispose();
                    OdsTrace.Instance.WriteInfo("Disposing plugin - " + plugin.TypeName + " END");
                }
                catch (Exception ex)
                {
                    // The exception is logged and swallowed so the remaining plugins are still
                    // disposed.
                    OdsTrace.Instance.WriteError("Exception occurred during disposing of " + plugin.TypeName + ". Exception: " + ex.Message);

                    // Just eat exception.
                }
            }

            // Afterwards Dispose on this object does nothing, and the next CreateAsSingleton
            // installs a fresh singleton.
            instance = null;
        }
    }
}
