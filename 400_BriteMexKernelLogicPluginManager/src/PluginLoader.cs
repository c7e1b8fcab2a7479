/*
 * Builds the application's plugin set from the XML file plugins.config in the installation base
 * directory. GetPlugins reads and merges the config files once, then caches the result until
 * ClearPlugins resets it. LoadPlugins copies the cached plugins into a new PluginConfig and
 * resolves data types that more than one plugin can create. It then marks plugins disabled, either
 * because they appear in the caller's disabled list or because they have no test modalities.
 * LoadPlugins also adds the type names of losing plugins to the caller's StringCollection, so the
 * list passed in can grow.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BriteMex.Diagnostics;
using BriteMex.Kernel.Data.Types;
using BriteMex.Utility;
using System.Collections.Specialized;
using NorsaVel.NoahDataTypeCodes;
using System.Xml.Serialization;

namespace BriteMex.Kernel.Logic.PluginManager
{
    using Plugin = BriteMex.Kernel.Data.Types.Plugin;

    public static class PluginLoader
    {
        private const string MainPluginsConfigFile = "plugins.config";
        private static readonly string MainPluginsConfigFilePath = Path.Combine(InstalledInfo.BaseDirectory, MainPluginsConfigFile);

        /// <summary>
        /// Cached merged plugin list; null means the config has not been read yet or was cleared.
        /// Guarded by getPluginsLock.
        /// </summary>
        private static IEnumerable<Plugin> plugins;

        /// <summary>
        /// disabledPluginsTypeNames is read and also appended to, so callers see any plugins
        /// disabled by the conflict check. Any exception is logged and rethrown unchanged.
        /// </summary>
        public static PluginConfig LoadPlugins(
            StringCollection disabledPluginsTypeNames
        )
        {
            OdsTrace.Instance.WriteInfo(
                "LoadPlugins BEGIN Using " + MainPluginsConfigFilePath
            );
            OdsTrace.Instance.WriteInfo(
                "(And maybe also some other paths)"
            );
            // Serializes concurrent LoadPlugins calls, because the conflict check and the
            // disabling steps both mutate shared state.
            lock (MainPluginsConfigFilePath)
            {
                try
                {
                    var loadedPlugins = GetPlugins();
                    var pluginConfig =
                        new PluginConfig
                        {
                            Plugins = PluginCollection.CreateAsSingleton()
                        }
                        ;
                    pluginConfig.Plugins.AddRange(loadedPlugins);

                    // Must run before ModifyPluginCollection, because that step only disables
                    // names that are already in the list at the time it runs.
                    EnsureOnlyOneCreatorOfEachDataType(pluginConfig, disabledPluginsTypeNames);

                    ModifyPluginCollection(disabledPluginsTypeNames, pluginConfig.Plugins);

                    OdsTrace.Instance.WriteVerbose("LoadPlugins SUCCESS.");
                    Log(pluginConfig.Plugins);
                    return pluginConfig;
                }
                catch (Exception exception)
                {
                    OdsTrace.Instance.WriteError(
                        "LoadPlugins FAIL : " + exception.Message
                    );
                    throw;
                }
            }
        }

        /// <summary>
        /// Groups every plugin not already disabled by each DataType in its CanCreate. For each
        /// type claimed by more than one plugin, it keeps the plugin with the lowest Priority and
        /// adds the others' type names to disabledPluginsTypeNames without duplicates. A plugin
        /// that wins one type can still be disabled for losing another.
        /// </summary>
        private static void EnsureOnlyOneCreatorOfEachDataType(
            PluginConfig pluginConfig, 
            StringCollection disabledPluginsTypeNames
        )
        {
            var plugins = new Dictionary<DataType, List<Plugin>>();
            foreach (Plugin plugin in pluginConfig.Plugins)
            {
                if (disabledPluginsTypeNames.Contains(plugin.TypeName))
                {
                    continue;
                }

                foreach (DataType dataType in plugin.CanCreate)
                {
                    if (!plugins.ContainsKey(dataType))
                    {
                        plugins[dataType] = new List<Plugin>();
                    }
                    plugins[dataType].Add(plugin);
                }
            }
            foreach (List<Plugin> pluginList in plugins.Values)
            {
                if (pluginList.Count > 1)
                {
                    // The comparison is a strict less-than, so on a tie the earliest plugin in the
                    // list wins. For example, priorities 3, 1, 1 select the second plugin and
                    // disable the first and third.
                    Plugin bestPlugin = pluginList[0];
                    foreach (Plugin plugin in pluginList)
                    {
                        if (plugin.Priority < bestPlugin.Priority)
                        {
                            bestPlugin = plugin;
                        }
                    }
                    foreach (Plugin plugin in pluginList)
                    {
                        if (plugin != bestPlugin)
                        {
                            if (
                                !disabledPluginsTypeNames.Contains(plugin.TypeName)
                            )
                            {
                                disabledPluginsTypeNames.Add(plugin.TypeName);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes a verbose trace of each plugin with " (disabled)" and " (invisible)" suffixes as
        /// they apply. Each plugin's test modalities are listed one level deeper, each line
        /// prefixed with "- ".
        /// </summary>
        private static void Log(IEnumerable<Plugin> pluginsParam)
        {
            OdsTrace.Instance.WriteVerbose(
                "Plugin dump says hello"
            );

            // GetIndent returns a disposable, so the indentation ends when the using block exits,
            // even if logging throws.
            using (OdsTrace.Instance.GetIndent())
            {
                foreach (Plugin plugin in pluginsParam)
                {
                    OdsTrace.Instance.WriteVerbose(
                        plugin.TypeName +
                        (plugin.Disabled ? " (disabled)" : string.Empty) +
                        (!plugin.Visible ? " (invisible)" : string.Empty)
                    );

                    using (OdsTrace.Instance.GetIndent())
                    {
                        foreach (TestModality testModality
                            in plugin.TestModalities)
                        {
                            OdsTrace.Instance.WriteVerbose(
                                "- " +
                                testModality.TypeName +
                                (testModality.Disabled ? " (disabled)" : string.Empty) +
                                (!testModality.Visible ? " (invisible)" : string.Empty)
                            );
                        }
                    }
                }
            }

            OdsTrace.Instance.WriteVerbose(
                "Plugin dump says goodbye"
            );
        }

        public static void ClearPlugins()
        {
            // Taken under getPluginsLock; the next GetPlugins call rereads the config files.
            lock (getPluginsLock)
            {
                plugins = null;
            }
        }

        private static readonly object getPluginsLock = new object();
        /// <summary>
        /// The config is loaded lazily under getPluginsLock, so only one thread reads the files. If
        /// reading throws, plugins stays null and the next call tries again.
        /// </summary>
        public static IEnumerable<Plugin> GetPlugins()
        {
            lock (getPluginsLock)
            {
                if (plugins == null)
                {
                    // Select is lazy, but MergePluginConfigs enumerates it at once into a List, so
                    // every file is read and deserialized while the lock is held.
                    plugins = MergePluginConfigs(
                        GetConfigFilePaths().Select(GetPluginConfig)
                    );
                }

                // Returned inside the lock, so a concurrent ClearPlugins cannot change the reference
                // before it is read.
                return plugins;
            }
        }

        private static IEnumerable<Plugin> MergePluginConfigs(
            IEnumerable<PluginConfig> pluginConfigs
        )
        {
            /*
            Start with the plugins specified in the file higher up in
            the hierarchy.  Then override each of these with the entries
            found lower in the hierarchy.
            */
            var mergedPlugins = new List<Plugin>();
            // Configs are merged in the order GetConfigFilePaths returns them. With only the main
            // file, the result is the merge of an empty list with that file's plugins.
            foreach (List<Plugin> pluginList in
                pluginConfigs.Select(
                    pluginConfig => pluginConfig.Plugins.ToList())
            )
            {
                mergedPlugins = PluginUtil.Merge(mergedPlugins, pluginList);
            }
            return mergedPlugins;
        }

        /// <summary>
        /// Runs after the conflict check, so names added by that check are disabled here as well.
        /// Names that match no plugin are ignored. A null list skips only the name-based step, and
        /// plugins with no test modalities are disabled regardless.
        /// </summary>
        private static void ModifyPluginCollection(
            StringCollection disabledPluginsTypeNames,
            PluginCollection pluginCollection
        )
        {
            if (disabledPluginsTypeNames != null)
            {
                // set plugins disabled via options menu if any
                foreach (string disabledPluginTypeName in
                    disabledPluginsTypeNames)
                {
                    var disabledPlugin =
                        pluginCollection.FindObjectByFullName(disabledPluginTypeName)
                        as Plugin;
                    if (disabledPlugin != null)
                    {
                        OdsTrace.Instance.WriteVerbose(
                            "Disabling " + disabledPlugin.TypeName +
                            " (included in disabledPluginsTypeNames)"
                        );

                        disabledPlugin.Disabled = true;
                    }
                }
            }

            // disable plugins that have not any testmodalities
            foreach (Plugin plugin in pluginCollection)
            {
                if (plugin.TestModalities.Count == 0)
                {
                    OdsTrace.Instance.WriteVerbose(
                        "Disabling " + plugin.TypeName +
                        " (TM count = 0)"
                    );
                    plugin.Disabled = true;
                }
            }
        }

        /// <summary>
        /// The returned list currently holds only the main config path, built the same way as
        /// MainPluginsConfigFilePath.
        /// </summary>
        private static IEnumerable<string> GetConfigFilePaths()
        {
            var configFilePaths = new List<string>();

            string mainConfigFilePath =
                Path.Combine(InstalledInfo.BaseDirectory, MainPluginsConfigFile);

            configFilePaths.Add(mainConfigFilePath);

            return configFilePaths;
        }

        /// <summary>
        /// FileMode.Open throws if the file does not exist, and that exception propagates up
        /// through GetPlugins to LoadPlugins. The stream is disposed once deserialization ends.
        /// </summary>
        private static PluginConfig GetPluginConfig(string fullFilePath)
        {
            using (
                Stream stream =
                    new FileStream(fullFilePath, FileMode.Open, FileAccess.Read)
            )
            {
                var serializer = new XmlSerializer(typeof(PluginConfig));
                return (PluginConfig)serializer.Deserialize(stream);
            }
        }
    }
}
