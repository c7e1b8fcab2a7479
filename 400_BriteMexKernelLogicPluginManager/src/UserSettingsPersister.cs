/*
 * Stores each plug-in's and test modality's view options and measurement settings together as a
 * ValuePair in .OTOset files, relying on SerializerBase for caching and file handling. GetValue
 * packs the element's current pair, and SetValue unpacks a loaded pair back onto the element.
 * General configurations are neither collected nor applied. The file locations are static fields,
 * so SetPath and SharedSelectedConfigPath change them for every instance.
 */
using BriteMex.Kernel.Data.Types;
using BriteMex.Utility;
using BriteMex.Plugin;
using System.Xml.Serialization;
using System;
using System.IO;


namespace BriteMex.Kernel.Logic.PluginManager
{
    public class UserSettingsPersister: SerializerBase
    {
        /// <summary>
        /// defaultConfigFile is declared below but is a const, so this initialiser already sees it;
        /// the result is the per-user folder plus default.OTOset.
        /// </summary>
        private static readonly string defaultConfigPath = Path.Combine(SerializerBase.DefaultPrivatePath, defaultConfigFile);
        private const string defaultConfigFile = "default.OTOset";
        /// <summary>
        /// Starts as the shared folder's Shared subfolder plus startup.OTOset, until SetPath
        /// replaces it.
        /// </summary>
        private static string sharedConfigPath = Path.Combine(Path.Combine(SerializerBase.DefaultSharedPath, "Shared"), sharedConfigFile);
        private const string sharedConfigFile = "startup.OTOset";
        /// <summary>
        /// Backup copy lives in the shared folder's Backup subfolder as startup.OTOset.bak, the
        /// same folder BackupSharedPath reports.
        /// </summary>
        private static string backupSharedConfigPath = Path.Combine(Path.Combine(SerializerBase.DefaultSharedPath, "Backup"), backupSharedConfigFile);
        private static string backupSharedPath = Path.Combine(SerializerBase.DefaultSharedPath, "Backup");
        private const string backupSharedConfigFile = "startup.OTOset.bak";
        private static string sharedSelectedConfigPath = string.Empty;
        /// <summary>
        /// Uses the base constructor that leaves UseLoadCompleteMarker false, so Save does not wait
        /// for a Load unless the property is set.
        /// </summary>
        public UserSettingsPersister(Data.Types.PluginCollection plugins, IConfigurable kernelOptions)
            : base(plugins, kernelOptions)
        {
        }

        public static string SharedSelectedConfigPath
        {
            get
            {
                return sharedSelectedConfigPath;
            }
            set
            {
                sharedSelectedConfigPath = value;
            }
        }

        /// <summary>
        /// Writes a static field from an instance method, so every instance sees the new path; an
        /// empty value also leaves SharedFolderFilePath empty.
        /// </summary>
        public void SetPath(string value)
        {
            if (value != String.Empty)
                sharedConfigPath = Path.Combine(value, sharedConfigFile);
            else
                sharedConfigPath = String.Empty;
        }

        public static string BackupSharedPath
        {
            get
            {
                return backupSharedPath;
            }
        }

        public static string SharedConfigFile
        {
            get
            {
                return sharedConfigFile;
            }
        }

        public override string DefaultFilePath
        { 
            get { return defaultConfigPath; }
        }
        
        /// <summary>
        /// Returning null keeps general configurations out of the cache, since
        /// AddObjectToConfigCache stores nothing for a null value.
        /// </summary>
        internal override object GetValue(IGeneralConfiguration generalConfig)
        {
            return null;
        }
        internal override void SetValue(IGeneralConfiguration generalConfig, object val)
        {
        }

        internal override object GetValue(IConfigurable element)
        {
            return new ValuePair(element.ViewOptions, element.MeasurementSettings);
        }

        /// <summary>
        /// A null part leaves the element's current value in place, so a pair with only view
        /// options does not clear measurement settings.
        /// </summary>
        internal override void SetValue(IConfigurable element, object val)
        {
            object vo = ((ValuePair)val).ViewOptions;
            if (vo != null)
            {
                element.ViewOptions = vo;
            }

            object ms = ((ValuePair)val).MeasurementSettings;
            if (ms != null)
            {
                // Elements implementing IForceMeasurementSettings receive the settings through
                // ForceMeasurementSettings instead of MeasurementSettings.
                if (element is IForceMeasurementSettings)
                    ((IForceMeasurementSettings)element).ForceMeasurementSettings = ms;
                else
                    element.MeasurementSettings = ms;
            }

            // Passes false because this applies a value to an object rather than adding to the
            // cache; the ?? guards a null FullName.
            NotifyConfigurationItemChanged(element.GetType().FullName ?? "", false);
        }

        public override string SharedFolderFilePath
        {
            get { return sharedConfigPath; }
        }

        public override string BackUpSharedFolderFilePath
        {
            get { return backupSharedConfigPath; }
        }
    }
}
