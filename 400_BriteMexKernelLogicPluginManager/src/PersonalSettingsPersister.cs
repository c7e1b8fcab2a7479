/*
 * Persists personal settings in personal.config under SerializerBase.DefaultPrivatePath. It reads
 * and writes IGeneralConfiguration.PersonalSettings. Values for a single IConfigurable element are
 * neither saved nor loaded.
 */
namespace BriteMex.Kernel.Logic.PluginManager
{
    using System.IO;
    using Data.Types;
    using Plugin;

    public class PersonalSettingsPersister : SerializerBase
    {
        private const string defaultConfigFile = "personal.config";
        /// <summary>
        /// Built once when the type is initialized, from the base class's private path.
        /// </summary>
        private static readonly string defaultConfigPath =  Path.Combine(DefaultPrivatePath, "personal.config");

        public PersonalSettingsPersister(PluginCollection plugins, IGeneralConfiguration kernelOptions) : base(plugins, kernelOptions, true)
        {
        }
   
        /// <summary>
        /// Static, so callers can get the load path without creating a persister.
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
            return generalConfiguration.PersonalSettings;
        }

        internal override void SetValue(IGeneralConfiguration generalConfiguration, object val)
        {
            // Unlike ConfigurationPersister, storing the value raises no change notification.
            generalConfiguration.PersonalSettings = val;
        }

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
