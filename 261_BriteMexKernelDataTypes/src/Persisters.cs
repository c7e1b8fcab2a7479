namespace BriteMex.Kernel.Data.Types
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using BriteMex.Plugin;
    using IxbeVel.MeasurementMetaData.Interface;

    /// <summary>
    /// Loads and saves a settings or data file of the kernel.
    /// </summary>
    public interface IPersister
    {
        string DefaultFilePath { get; }
        string SharedFolderFilePath { get; }
        string BackUpSharedFolderFilePath { get; }
        string DefaultSharedFolderFilePath { get; }
        bool UseLoadCompleteMarker { get; set; }
        void Load(string fileName);
        void LoadXML(string xml);
        void Save(string fileName);
        void Backup(string fileName);
        void Restore(string fileName);
        object GetCachedValue(string typeName);
        object GetCachedValue(string typeName, string settingsReference);
    }

    /// <summary>
    /// Export and import of the whole settings object.
    /// </summary>
    public interface IPersisterExport
    {
        object Load();
        void Save(object obj, string fileName, XmlAttributeOverrides xmlAttributeOverrides);
    }

    /// <summary>
    /// A settings file that holds the settings of the kernel and of every plugin.
    /// </summary>
    public interface IPersisterEx : IPersister, IPersisterExport
    {
        void RefreshCache();
        void RefreshCache(IEnumerable<string> typesToUpdate);
        void Save(string fileName, List<string> filter, bool refreshCache = true);

        /// <summary>
        /// Loads a settings file. With <paramref name="specificPlugin"/> only the entries of the
        /// modules in the file are replaced (a user test of one plug-in); <paramref name="valueType"/>
        /// is the kind of the entries (ValuePair for view options with measurement settings).
        /// </summary>
        void Load(string fileName, bool specificPlugin, Type valueType);
    }

    /// <summary>
    /// The session (measurement data) file.
    /// </summary>
    public interface IDataPersister : IPersister
    {
        void Save(string fileName, string actionDescriptionPrefix);
        void LoadActionData(Actors actors, DateTime sessionDate, NoahAction[] naList);
    }

    /// <summary>
    /// Where the session files are kept.
    /// </summary>
    public enum SaveFolder
    {
        Private,
        Shared,
        MySuite
    }

    /// <summary>
    /// Print options the reports read.
    /// </summary>
    public interface IPrintOptions
    {
        bool ShowConfidential { get; }
        bool UseWysiwygSettings { get; }
    }

    /// <summary>
    /// The tray (ChargeIt) mode control of the kernel.
    /// </summary>
    public interface ITrayControl
    {
        bool CurrentTrayMode { get; }
    }

    /// <summary>
    /// A plugin or test modality as the kernel manages it (see PluginBase).
    /// </summary>
    public interface IPluginBase
    {
    }

    /// <summary>
    /// A plugin as the kernel manages it (see Plugin).
    /// </summary>
    public interface IPluginKernel : IPluginBase
    {
    }
}
