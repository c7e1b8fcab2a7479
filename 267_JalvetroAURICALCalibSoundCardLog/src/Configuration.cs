using System.IO;
using System.Xml.Serialization;
using BriteMex.Utility;

namespace Jalvetro.AURICALCalibSoundCard.Logic
{
    /// <summary>
    /// This module contains helper routines to manage
    /// confirguration files maintained by this component.
    /// </summary>
    public static class Configuration
    {
        //default filename 
        private static string configurationFilename;

        /// <summary>
        /// Save configuration to file
        /// </summary>
        public static void Save()
        {
            // FileMode.Create truncates any existing file, so every save replaces the whole
            // configuration.
            using (FileStream fsXml = File.Open(ConfigurationFilename, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                ConfigurationXmlSerializer.Serialize(fsXml, PersistedConfiguration);
            }
        }

        /// <summary>
        /// Configuration file name
        /// </summary>
        private static string ConfigurationFilename
        {
            get
            {
                // This test is true whenever the field is not "", including when it is still null,
                // so the path is rebuilt on every read and any value put in through the setter is
                // overwritten.
                if (configurationFilename != "")
                {
                    string programDataFolder = Path.Combine(InstalledInfo.CommonApplicationData, "Jaltatec",  "RoomTune" );
                    DirectoryInfo di = new DirectoryInfo(programDataFolder);
                    if (di.Exists == false)
                        di.Create();
                    // The folder is created before the path is returned, so Save can open the file
                    // without a missing directory error.
                    configurationFilename = programDataFolder + "\\RoomTune.xmlconfig";
                }
                return configurationFilename;
            }
            set
            {
                configurationFilename = value;
            }
        }

        // Used for serialization and deserialization of configuration
        static XmlSerializer configurationXmlSerializer;
        private static XmlSerializer ConfigurationXmlSerializer
        {
            get
            {
                if (configurationXmlSerializer == null)
                {
                    configurationXmlSerializer = new XmlSerializer(typeof(PersistedConfiguration));
                }
                return configurationXmlSerializer;
            }
        }

        // Private storage container for PersistedConfiguration
        static PersistedConfiguration persistedConfiguration;

        /// <summary>
        /// Contains all persisted configuration elements
        /// for this component and all sub components.
        /// </summary>
        public static PersistedConfiguration PersistedConfiguration
        {
            get
            {
                if (null != persistedConfiguration)
                    return persistedConfiguration;
                // Loads the file only on the first read and caches the result afterwards. Later
                // changes to the file on disk are not seen until the property is set again.
                if (File.Exists(ConfigurationFilename))
                {
                    // FileShare.None makes the read fail if another handle has the file open at
                    // the same moment.
                    FileStream fsXml = File.Open(ConfigurationFilename, FileMode.Open, FileAccess.Read, FileShare.None);

                    try
                    {
                        persistedConfiguration = (PersistedConfiguration)ConfigurationXmlSerializer.Deserialize(fsXml);
                    }
                    finally
                    {
                        fsXml.Close();
                    }
                }
                else
                {
                    // Default values now - constructor does not run on xml decode, only on new and when 
                    // decoding missing values
                    persistedConfiguration = new PersistedConfiguration();

                }

                return persistedConfiguration;
            }
            set
            {
                persistedConfiguration = value;
            }
        }
    }
}
