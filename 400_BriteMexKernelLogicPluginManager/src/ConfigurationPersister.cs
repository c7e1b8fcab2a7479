/*
 * Persists the program-wide configuration in wizard.config under the shared path supplied by
 * SerializerBase. On save it returns IGeneralConfiguration.Configuration, and on load it stores
 * the value back and raises a change notification. Values that belong to a single IConfigurable
 * element are neither saved nor loaded.
 */
namespace BriteMex.Kernel.Logic.PluginManager
{
    using System;
    using System.IO;
    using Data.Types;
    using Plugin;

    public class ConfigurationPersister : SerializerBase, IPersisterEx
    {
        private const string defaultConfigFile = "wizard.config";
        /// <summary>
        /// Built once when the type is initialized, from SerializerBase.DefaultSharedPath.
        /// </summary>
        private static readonly string defaultConfigPath =  Path.Combine(DefaultSharedPath, "wizard.config");

        public ConfigurationPersister(PluginCollection plugins, IGeneralConfiguration kernelOptions) : base(plugins, kernelOptions, true)
        {
        }

        /// <summary>
        /// Static, so callers can get the same path as DefaultFilePath without creating a
        /// persister.
        /// </summary>
        public static string DefaultLoadPath
        {
            get
            {
                return defaultConfigPath;
            }
        }

        /// <summary>
        /// Get the default path when serializing
        /// </summary>
        public override string DefaultFilePath
        {
            get
            {
                return defaultConfigPath;
            }
        }

        internal override object GetValue(IGeneralConfiguration generalConfiguration)
        {
            return generalConfiguration.Configuration;
        }

        internal override void SetValue(IGeneralConfiguration generalConfiguration, object val)
        {
            generalConfiguration.Configuration = val;
            // The key is the prefix "Config." followed by the configuration object's type name; a
            // type named KernelConfig gives "Config.KernelConfig".
            NotifyConfigurationItemChanged("Config." + generalConfiguration.GetType().Name , false);
        }

        /// <summary>
        /// Returning null means there is nothing to save for the element.
        /// </summary>
        internal override object GetValue(IConfigurable element)
        {
            // This persister doesn't save settings for a measurement.
            return null;
        }

        internal override void SetValue(IConfigurable element, object val)
        {
            // This persister does not need to set anything when loading settings: ignore.
        }

        public override string SharedFolderFilePath
        {
            get
            {
                throw new System.NotImplementedException();
            }
        }

        public override string BackUpSharedFolderFilePath
        {
            get
            {
                throw new System.NotImplementedException();
            }
        }
    }
}
