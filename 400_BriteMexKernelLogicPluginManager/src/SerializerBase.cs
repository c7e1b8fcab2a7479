/*
 * Keeps an in-memory cache of configuration objects, keyed by name, between a plug-in collection
 * and an XML settings file. RefreshCache pulls current values from the kernel options, every
 * instantiated plug-in and its instantiated test modalities through the abstract GetValue
 * overloads. Save then writes the cache, optionally filtered, as a DictionaryEntry array inside a
 * ZalriVioInfo root that records version, user and machine. Load reads such a file back, replaces
 * all or part of the cache, pushes each entry into matching objects through SetValue, and resets
 * objects the file did not cover. Subclasses choose file paths and the stored value's shape, while
 * one static serializer is shared by all of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using BriteMex.Kernel.Data.Types;
using BriteMex.Plugin;
using System.Xml.Serialization;
using BriteMex.Utility;
using System.Reflection;
using BriteMex.Diagnostics;
using System.IO;
using System.Xml;


namespace BriteMex.Kernel.Logic.PluginManager
{
    /// <summary>
    /// Derived classes supply the three file paths and the GetValue/SetValue pairs that turn a live
    /// plug-in or general configuration into a storable value and back.
    /// </summary>
    public abstract class SerializerBase : IPersisterEx, IPersister, IPersisterExport
    {
        #region "Local data"
        /// <summary>
        /// Load skips every plug-in and test modality update when this is null and applies only the
        /// kernel options.
        /// </summary>
        private readonly Data.Types.PluginCollection _plugins;
        /// <summary>
        /// Cached and applied under the fixed key "ZalriVio"; RefreshCache skips it when null.
        /// </summary>
        private readonly object _kernelOptions;
        /// <summary>
        /// Keys are "ZalriVio", plug-in type names, test modality settings references (or type
        /// names) and the load-complete marker; values are what GetValue returned or what Load
        /// deserialized.
        /// </summary>
        private readonly Dictionary<string, object> _configCache = new Dictionary<string, object>();
        private const string NameSpace = "";
        /// <summary>
        /// Envelope names: WriteXml writes the root and its four attributes, and ReadXml recognises
        /// the envelope by ZalriVioTag and reads VersionTag from it.
        /// </summary>
        private const string ZalriVioTag = "ZalriVioInfo";
        private const string VersionTag = "Version";
        private const string UserDomainNameTag = "UserDomainName";
        private const string UserNameTag = "UserName";
        private const string MachineNameTag = "MachineName";
        /// <summary>
        /// ReadXml reads forward to this element inside the envelope before handing the reader to
        /// the deserializer.
        /// </summary>
        private const string ElementArrayOfDictionaryEntry = "ArrayOfDictionaryEntry";
        private const string JalvetroPath = "Jaltatec";

        // A very hard coded value to identify whether the serializer should be smart and detect whether
        // the wizard config file have been loaded (for V12)
        private const string loadCompleteMarker = "";

        /// <summary>
        /// The prefix of view options keys in the settings cache and for the configuration
        /// consumers (empty: a plug-in's view options go under its bare type name, beside
        /// "MeasSettings" + type name for its measurement settings).
        /// </summary>
        public const string ViewOptionsPrefix = BriteMex.Plugin.OptionsTypePrefix.ViewOptions;

        /// <summary>
        /// Static roots for the settings files, the machine-wide and the per-user application data
        /// folders with JalvetroPath appended; the derived persisters build their file paths from
        /// these.
        /// </summary>
        public static readonly string DefaultSharedPath = Path.Combine(InstalledInfo.CommonApplicationData, JalvetroPath);
        public static readonly string DefaultPrivatePath = Path.Combine(InstalledInfo.LocalApplicationData, JalvetroPath);

        /// <summary>
        /// One instance serves every SerializerBase subclass; the first constructor run creates it
        /// with no XML attribute overrides, and later instances reuse it.
        /// </summary>
        internal static CachingSerializer CachingSerializer;

        #endregion
        #region "virtual methods"
        /// <summary>
        /// Locations where a subclass keeps its default, shared and backup files.
        /// </summary>
        public abstract string DefaultFilePath { get; }
        public abstract string SharedFolderFilePath { get; }
        public abstract string BackUpSharedFolderFilePath { get; }
        /// <summary>
        /// GetValue turns a live object into the value stored in the cache, where a null result
        /// means nothing is stored; SetValue applies a cached value back onto the object.
        /// </summary>
        internal abstract object GetValue(IGeneralConfiguration generalConfiguration);
        internal abstract void SetValue(IGeneralConfiguration generalConfiguration, object val);
        internal abstract object GetValue(IConfigurable element);
        internal abstract void SetValue(IConfigurable element, object val);
        #endregion
        #region "Events"
        /// <summary>
        /// The string is the affected key or type name; the bool is true when raised by an addition
        /// to the cache and false when a subclass applied a value to an object.
        /// </summary>
        public event EventHandler<BriteMex.Plugin.EventArgs<string, bool>> ObjectAddedToConfigCache;

        #endregion

        #region "State methods"
        /// <summary>
        /// Protected internal so subclasses can raise the event from their SetValue overrides.
        /// </summary>
        protected internal void NotifyConfigurationItemChanged(string itemType, bool cacheIsUpdated)
        {
            if (ObjectAddedToConfigCache != null) ObjectAddedToConfigCache(this, new EventArgs<string, bool>(itemType, cacheIsUpdated));
        }

        #endregion

        #region "Private configCache methods"

        /// <summary>
        /// Dictionary.Add throws on an existing key, so callers test ContainsKey or prune first.
        /// Only additions raise ObjectAddedToConfigCache; UpdateConfigCache replaces silently.
        /// </summary>
        void AddToConfigCache(string key, object value)
        {
            _configCache.Add(key, value);
            NotifyConfigurationItemChanged(key, true);
        }

        void ClearConfigCache()
        {
            _configCache.Clear();
        }

        void RemoveFromConfigCache(string key)
        {
            _configCache.Remove(key);
        }

        void UpdateConfigCache(string key, object value)
        {
            _configCache[key] = value;
        }

        bool TryGetFromConfigCache(string typeName, out object value)
        {
            return _configCache.TryGetValue(typeName, out value);
        }

        /// <summary>
        /// clear true empties the whole cache; otherwise only the keys of pruneList are removed,
        /// each key cast to string.
        /// </summary>
        void PruneConfigCache(bool clear, IEnumerable<DictionaryEntry> pruneList)
        {
            if (clear) ClearConfigCache();
            else
            {
                foreach (var dictionaryEntry in pruneList)
                {
                    RemoveFromConfigCache((string) dictionaryEntry.Key);
                }
            }
        }

        /// <summary>
        /// When true, Save refuses to write until a Load has put the load-complete marker into the
        /// cache.
        /// </summary>
        public bool UseLoadCompleteMarker { get; set; }
        #endregion

        #region "Constructors"

        protected SerializerBase(Data.Types.PluginCollection plugins, object kernelOptions, bool useLoadCompleteMarker)
        {
            UseLoadCompleteMarker = useLoadCompleteMarker;
            _plugins = plugins;
            _kernelOptions = kernelOptions;
            // The null check runs under the lock, so instances constructed on several threads at
            // once create CachingSerializer only once.
            lock (typeof(SerializerBase))
            {
                if (CachingSerializer == null)
                {
                    CachingSerializer = CreateSerializer(null);
                }
            }
        }

        /// <summary>
        /// Unlike the other constructor, this one leaves UseLoadCompleteMarker at its default of
        /// false.
        /// </summary>
        protected SerializerBase(Data.Types.PluginCollection plugins, object kernelOptions)
        {
            _plugins = plugins;
            _kernelOptions = kernelOptions;

            lock (typeof(SerializerBase))
            {
                if (CachingSerializer == null)
                {
                    CachingSerializer = CreateSerializer(null);
                }
            }
        }


        #endregion

        /// <summary>
        /// Sets VersionInfoFromSetting before any instance exists; each Load later replaces it with
        /// the version read from the file.
        /// </summary>
        static SerializerBase()
        {
            SetVersionInfo(string.Empty);
        }

        /// <summary>
        /// Builds a new PluginConfigurationTypeCache per call and passes its types to the
        /// serializer beside the root type DictionaryEntry[], so plug-in configuration values can
        /// travel inside the entries.
        /// </summary>
        static CachingSerializer CreateSerializer(XmlAttributeOverrides xmlAttributeOverrides)
        {
            var pluginConfigurationTypeCache = new PluginConfigurationTypeCache();
            var types = pluginConfigurationTypeCache.GetCachedTypes();

            return new CachingSerializer(typeof(DictionaryEntry[]),
                types,
                xmlAttributeOverrides);
        }

        /// <summary>
        /// Returns null when typeName is absent, after tracing a warning; a key stored with a null
        /// value also returns null, without the warning.
        /// </summary>
        public object GetCachedValue(string typeName)
        {
            object obj;
            if (!TryGetFromConfigCache(typeName, out obj))
            {
                OdsTrace.Instance.WriteWarning("SerializerBase.GetCachedValue says: The value " + typeName + " was not found!");
            }
            return obj;
        }

        /// <summary>
        /// typeName wins when present, even if its value is null; only otherwise is
        /// settingsReference tried, and a null reference skips that second lookup.
        /// </summary>
        public object GetCachedValue(string typeName, string settingsReference)
        {
            object obj;
            if (TryGetFromConfigCache(typeName, out obj)) return obj;

            if (settingsReference != null)
                TryGetFromConfigCache(settingsReference, out obj);

            if (obj == null)
            {
                OdsTrace.Instance.WriteWarning("SerializerBase.GetCachedValue says: Returning null");
            }

            return obj;
        }

        public void Save(string fileName)
        {
            Save(fileName, (List<string>)null);
        }

        public void Backup(string filename)
        {
            throw new NotImplementedException();
        }

        public void Restore(string filename)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// A null filter saves every cached entry; refreshCache false writes the cache exactly as
        /// the last Load or RefreshCache left it.
        /// </summary>
        public void Save(string fileName, List<string> filter, bool refreshCache = true)
        {
            OdsTrace.Instance.WriteVerbose("SerializerBase.Save says hello");

            var hiPerfTimer = new BriteMex.LowLevelUtility.HiPerfTimer();
            hiPerfTimer.Start();

            if (refreshCache)
            {
                RefreshCache();
            }


            // RefreshCache never adds the marker, so with the flag on, Save writes nothing until a
            // Load has run on this instance.
            if (UseLoadCompleteMarker && !_configCache.ContainsKey(loadCompleteMarker))
            {
                OdsTrace.Instance.WriteVerbose(
                        "SerializerBase.Save says: The wizard.config does not seem to be loaded. I'm out of here.");
                return;
            }


            var configList = GetConfigList(filter);

            var version = GetVersion();
            WriteXml(fileName, configList, CachingSerializer.Serialize, version);



            hiPerfTimer.Stop();
            // Duration is in seconds, so 0.25 is logged as 250 mS.
            OdsTrace.Instance.WriteInfo(string.Format("SerializerBase.Save says: Saving {0} (took {1}mS)", fileName, Convert.ToInt32(hiPerfTimer.Duration * 1000)));
        }



        /// <summary>
        /// Generic so that IPersisterExport.Save can wrap any object; xmlSerialize writes the body
        /// between the root start and end tags.
        /// </summary>
        public static void WriteXml<T>(string fileName, T obj, Action<XmlTextWriter, T> xmlSerialize, string version)
        {
            OdsTrace.Instance.WriteVerbose("WriteXml says hello. fileName = " + fileName + ". version = " + version);

            using (var writer = new XmlTextWriter(fileName, null))
            {
                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument();
                writer.WriteStartElement(ZalriVioTag, NameSpace);
                writer.WriteAttributeString(VersionTag, version);
                writer.WriteAttributeString(UserDomainNameTag, Environment.UserDomainName);
                writer.WriteAttributeString(UserNameTag, Environment.UserName);
                writer.WriteAttributeString(MachineNameTag, Environment.MachineName);
                xmlSerialize(writer, obj);
                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Flush();
                writer.Close();
            }
        }

        /// <summary>
        /// Copies cache entries into an array sized exactly, always excluding the marker key; with
        /// a filter only listed keys and "ZalriVio" are kept.
        /// </summary>
        private DictionaryEntry[] GetConfigList(List<string> filter)
        {
            int count;
            if (filter != null)
            {
                // Counts exactly the entries the loop below will copy, so the array has no gaps:
                // the marker key is never written, and "ZalriVio" is always kept even when the
                // filter omits it. Change one condition and the other must change with it, or the
                // loop overruns or leaves default slots.
                count = _configCache.Keys.Count(key => key != loadCompleteMarker && ((key == "ZalriVio") || filter.Contains(key)));
            }
            else
            {
                // Without a filter every key except the marker is copied, e.g. five keys with the
                // marker present give an array of four.
                count = _configCache.ContainsKey(loadCompleteMarker) ? _configCache.Count - 1 : _configCache.Count;
            }
            var configList = new DictionaryEntry[count];
            int index = 0;
            foreach (var cacheObjKey in _configCache.Keys)
            {
                if (filter == null)
                {
                    if (cacheObjKey != loadCompleteMarker)
                        configList[index++] = new DictionaryEntry(cacheObjKey, _configCache[cacheObjKey]);
                }
                else
                {
                    if (cacheObjKey != loadCompleteMarker)
                    {
                        if ((cacheObjKey.Equals("ZalriVio")) || filter.Contains(cacheObjKey))
                        {
                            configList[index++] = new DictionaryEntry(cacheObjKey, _configCache[cacheObjKey]);
                        }
                    }
                }
            }
            return configList;
        }

        static string GetVersion()
        {
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            var versionInfo = String.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", version.Major, version.Minor,
                                            version.Build, version.Revision);
            return versionInfo;
        }

        /// <summary>
        /// Advances the reader element by element; reaching end of input without a match throws a
        /// plain Exception naming the element.
        /// </summary>
        static void MoveTo(XmlReader reader, string elementName)
        {
            while (reader.Read())
            {
                if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == elementName)) return;
            }
            throw new Exception(elementName + " element not found");
        }

        /// <summary>
        /// Static, so it is shared by all persisters and holds the version from whichever Load ran
        /// last.
        /// </summary>
        public static string VersionInfoFromSetting { get; set;}

        public static void SetVersionInfo(string value)
        {
            VersionInfoFromSetting = value;
        }

        /// <summary>
        /// Test modalities are stored under SettingsReference when set, so modalities sharing a
        /// reference collapse into one entry and the last one visited wins.
        /// </summary>
        public void RefreshCache()
        {
            if (_kernelOptions != null) AddObjectToConfigCache(_kernelOptions, "ZalriVio");

            foreach (Data.Types.Plugin plugin in _plugins)
            {
                if (plugin.IsInstansiated)
                {
                    AddObjectToConfigCache(plugin.Instance, plugin.TypeName);

                    foreach (TestModality testModality in plugin.TestModalities)
                    {
                        if (testModality.IsInstansiated)
                        {
                            string settingsReference = testModality.SettingsReference ?? testModality.TypeName;
                            AddObjectToConfigCache(testModality.Instance, settingsReference);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The kernel options are always refreshed; plug-ins are filtered by TypeName, and test
        /// modalities are filtered by TypeName yet stored under their settings reference.
        /// </summary>
        public void RefreshCache(IEnumerable<string> typesToUpdate)
        {
            if (_kernelOptions != null) AddObjectToConfigCache(_kernelOptions, "ZalriVio");

            foreach (Data.Types.Plugin plugin in _plugins)
            {
                if (plugin.IsInstansiated)
                {
                    if (typesToUpdate.Contains(plugin.TypeName)) AddObjectToConfigCache(plugin.Instance, plugin.TypeName);

                    foreach (TestModality testModality in plugin.TestModalities)
                    {
                        if (testModality.IsInstansiated && (typesToUpdate.Contains(testModality.TypeName)))
                        {
                            string settingsReference = testModality.SettingsReference ?? testModality.TypeName;
                            AddObjectToConfigCache(testModality.Instance, settingsReference);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An object implementing both interfaces runs both branches, and the IConfigurable value
        /// then replaces the general one under the same key. A null from GetValue leaves any
        /// existing entry untouched.
        /// </summary>
        private void AddObjectToConfigCache(object objectToPersist, string key)
        {
            object obj;
            if (objectToPersist is IGeneralConfiguration)
            {
                obj = GetValue((IGeneralConfiguration)objectToPersist);
                if (obj != null)
                {
                    if (_configCache.ContainsKey(key)) UpdateConfigCache(key, obj);
                    else AddToConfigCache(key, obj);
                }
            }

            if (objectToPersist is IConfigurable)
            {
                obj = GetValue((IConfigurable)objectToPersist);
                if (obj != null)
                {
                    if (_configCache.ContainsKey(key)) UpdateConfigCache(key, obj);
                    else AddToConfigCache(key, obj);
                }
            }
        }

        /// <summary>
        /// Full load: the whole cache is replaced, and the value type for resetting uncovered
        /// objects is taken from the file.
        /// </summary>
        public void Load(string fileName)
        {
            Load(fileName, false, null);
        }

        /// <summary>
        /// specificPlugin true merges the file into the cache and resets only test modalities, and
        /// their parent plug-ins, that belong to updated plug-ins' groups; a null valueType is
        /// taken from the first applied entry's value.
        /// </summary>
        public void Load(string fileName, bool specificPlugin, Type valueType)
        {
            var hiPerfTimer = new BriteMex.LowLevelUtility.HiPerfTimer();
            hiPerfTimer.Start();

            string version;
            DictionaryEntry[] newConfig = ReadXml(fileName, CachingSerializer.Deserialize, out version);

            // Remember the version setting that was loaded
            SetVersionInfo(version);

            OdsTrace.Instance.WriteVerbose("Deserializing END");

            // A full load clears the cache, marker included; a partial load removes only the keys
            // the file brings, so the Add below does not collide.
            PruneConfigCache(!specificPlugin, newConfig);

            List<Data.Types.Plugin> pluginsAlreadyUpdated = new List<Data.Types.Plugin>();
            List<TestModality> tmsAlreadyUpdated = new List<TestModality>();

            try
            {
                foreach (DictionaryEntry dictionaryEntry in newConfig)
                {
                    // Two entries with the same key in the file make Add throw; the catch below
                    // traces it and the rest of the load is skipped.
                    AddToConfigCache((string)dictionaryEntry.Key, dictionaryEntry.Value);
                }

                // The kernel options are applied from the cache, not from the file, so in a
                // partial load they come from the earlier state whenever the file has no
                // "ZalriVio" entry.
                if (_configCache.ContainsKey("ZalriVio"))
                {
                    SetValuesOnObject(_kernelOptions, _configCache["ZalriVio"]);
                }

                if (_plugins != null)
                {

                    foreach (var dictionaryEntry in newConfig)
                    {
                        if (dictionaryEntry.Key.Equals("ZalriVio")) continue;

                        // One key can match several objects, as when plug-ins or test modalities
                        // share a settings reference, and each receives the same value.
                        var pluginBaseList = _plugins.FindObjectsByFullNameOrSettingsReference((string)dictionaryEntry.Key);
                        foreach (var targetPlugin in pluginBaseList)
                        {
                            if (targetPlugin == null || !targetPlugin.IsInstansiated) continue;

                            var plugin = targetPlugin as Data.Types.Plugin;
                            if (plugin != null)
                            {
                                SetValuesOnObject(plugin.Instance, dictionaryEntry.Value);
                                pluginsAlreadyUpdated.Add(plugin);
                                // Only the first applied entry decides valueType, e.g. a ValuePair
                                // entry makes every later reset go through the ValuePair branch of
                                // SetDefaultValue.
                                valueType = valueType ?? dictionaryEntry.Value.GetType();
                            }
                            else
                            {
                                var tm = targetPlugin as TestModality;
                                // Any target that is not a Plugin is treated as a TestModality.
                                SetValuesOnObject(tm.Instance, dictionaryEntry.Value);
                                tmsAlreadyUpdated.Add(tm);
                                valueType = valueType ?? dictionaryEntry.Value.GetType();
                            }
                        }
                    }

                    UpdatePlugins(specificPlugin, pluginsAlreadyUpdated, tmsAlreadyUpdated, valueType);
                }
            }
            catch (Exception ex)
            {
                // Failures while applying values are only traced, so Load returns normally with
                // whatever was applied up to that point.
                OdsTrace.Instance.TraceException(ex);
            }
            finally
            {
                // Runs in finally so the marker is added even when applying the loaded values
                // throws. A partial prune may leave the marker from an earlier Load, in which
                // case it is updated in place instead of added again.
                if (UseLoadCompleteMarker)
                {
                    if (_configCache.ContainsKey(loadCompleteMarker)) UpdateConfigCache(loadCompleteMarker, null);
                    else AddToConfigCache(loadCompleteMarker, null);
                }
            }

            hiPerfTimer.Stop();
            OdsTrace.Instance.WriteInfo(string.Format("SerializerBase.Load says: Loading {0} took {1}mS", fileName, Convert.ToInt32(hiPerfTimer.Duration * 1000)));
        }

        /// <summary>
        /// Full load visits every plug-in; a partial load visits only the distinct parents of
        /// updated test modalities, so their untouched siblings get defaults.
        /// </summary>
        private void UpdatePlugins(bool specificPlugin, List<Data.Types.Plugin> pluginsAlreadyUpdated, List<TestModality> tmsAlreadyUpdated, Type valueType)
        {
            if (!specificPlugin)
            {
                UpdateInstantiatedPlugins(_plugins, pluginsAlreadyUpdated, tmsAlreadyUpdated, valueType);
            }
            else
            {
                var plugins = new List<Data.Types.Plugin>();

                foreach (TestModality tm in tmsAlreadyUpdated)
                {
                    var parent = tm.Parent;
                    if (!plugins.Contains(parent)) plugins.Add(parent);
                }

                UpdateInstantiatedPlugins(plugins, pluginsAlreadyUpdated, tmsAlreadyUpdated, valueType);
            }
        }
        
        /// <summary>
        /// Returns an empty array for a missing file, which a full Load turns into an emptied cache
        /// and defaults for every instantiated object.
        /// </summary>
        public static DictionaryEntry[] ReadXml(string fileName, Func<XmlTextReader, object> xmlDeserialize, out string version)
        {
            version = string.Empty;

            if (! File.Exists(fileName))
            {
                OdsTrace.Instance.WriteInfo("ReadXml Deserializing. File does not exists: " + fileName);
                return new DictionaryEntry[0];
            }

            bool oldFormat = false;
            XmlTextReader reader;

            using (reader = new XmlTextReader(fileName))
            {
                try
                {
                    // With no resolver, external DTDs or entities referenced by the file are not
                    // fetched.
                    reader.XmlResolver = null;

                    OdsTrace.Instance.WriteVerbose("ReadXml: Deserializing BEGIN");

                    // Check XmlElement to see if this is an old or new format based on the name
                    // of the root element.
                    if (reader.IsStartElement() && ((reader.Name).Equals(ZalriVioTag)))
                    {
                        oldFormat = true;
                        // version is only set when the root is ZalriVioInfo; a file without that
                        // root keeps the initial value.
                        reader.MoveToAttribute(VersionTag);
                        if (reader.ReadAttributeValue())
                        {
                            OdsTrace.Instance.WriteVerbose("Reading data version: " + reader.Value);
                            version = reader.Value.ToString();
                        }
                    }

                    if (reader.IsEmptyElement) reader.Skip();

                    // Inside the envelope, the reader is positioned on ArrayOfDictionaryEntry;
                    // without it, the deserializer starts at the document's first element.
                    if (oldFormat) MoveTo(reader, ElementArrayOfDictionaryEntry);

                    // A result that is not a DictionaryEntry[] makes the cast throw
                    // InvalidCastException.
                    return (DictionaryEntry[])xmlDeserialize(reader);
                }
                finally
                {
                    reader.Close();
                    OdsTrace.Instance.WriteVerbose("ReadXml: Deserializing END");
                }
            }
        }

        private void UpdateInstantiatedPlugins(IEnumerable<Data.Types.Plugin> plugins, List<Data.Types.Plugin> pluginsUpdated , List<TestModality> tmsUpdated, Type valueType)
        {
            foreach (var plugin in plugins.Where(plugin => plugin.IsInstansiated))
            {
                UpdatePlugin(plugin, pluginsUpdated, tmsUpdated, valueType);
            }
        }

        /// <summary>
        /// Test modalities are checked on their own, so a plug-in updated from the file can still
        /// have its modalities reset, and the reverse.
        /// </summary>
        private void UpdatePlugin(Data.Types.Plugin plugin, List<Data.Types.Plugin> pluginsUpdated, List<TestModality> tmsUpdated, Type valueType)
        {
            // Perform lazy configuration of this plugin, if we have not already updated it
            if (plugin.IsInstansiated && !pluginsUpdated.Contains(plugin))
                SetDefaultValue(plugin.Instance, valueType);

            foreach (TestModality tm in plugin.TestModalities)
            {
                if (tm.IsInstansiated && !tmsUpdated.Contains(tm))
                    SetDefaultValue(tm.Instance, valueType);
            }
        }

        /// <summary>
        /// For ValuePair, each non-null part is replaced by a new instance of its own type, e.g. a
        /// loaded FooOptions becomes new FooOptions(); Activator.CreateInstance needs a public
        /// parameterless constructor.
        /// </summary>
        private void SetDefaultValue(object target, Type valueType)
        {
            if (valueType == typeof(ValuePair))
            {
                var val = (ValuePair)GetValue((IConfigurable)target);
                if (val == null) return;

                // Reset options and settings to their defaults
                if (val.MeasurementSettings != null)
                    val.MeasurementSettings = Activator.CreateInstance(val.MeasurementSettings.GetType());
                if (val.ViewOptions != null)
                    val.ViewOptions = Activator.CreateInstance(val.ViewOptions.GetType());

                SetValue((IConfigurable)target, val);
            }
            else if (target is IGeneralConfiguration)
            {
                object val = GetValue((IGeneralConfiguration)target);
                if (val != null)
                {
                    SetValue((IGeneralConfiguration)target, Activator.CreateInstance(val.GetType()));
                }
            }
        }

        /// <summary>
        /// Chosen by the value's runtime type: all-users kernel settings copy five fields onto the
        /// target's TheConfiguration, a ValuePair goes through the IConfigurable SetValue, and
        /// anything else through the general one.
        /// </summary>
        private void SetValuesOnObject(object objectToBeSet, object val)
        {
            if (val is TheAllUsersKernelConfiguration)
            {
                AllUsersKernelConfiguration configuration = (AllUsersKernelConfiguration)objectToBeSet;
                TheAllUsersKernelConfiguration allUsersKernelConfiguration = (TheAllUsersKernelConfiguration)val;
                configuration.TheConfiguration.SharedFolderPath = allUsersKernelConfiguration.SharedFolderPath;
                configuration.TheConfiguration.CustomReportFolderPath = allUsersKernelConfiguration.CustomReportFolderPath;
                configuration.TheConfiguration.SeverityOverlay.SeverityBands = allUsersKernelConfiguration.SeverityOverlay.SeverityBands;
                configuration.TheConfiguration.UseAllUserBackupMeasurementDataFolder = allUsersKernelConfiguration.UseAllUserBackupMeasurementDataFolder;
                configuration.TheConfiguration.UseSharedPath = allUsersKernelConfiguration.UseSharedPath;
            }
            else if (val is ValuePair)
            {
                SetValue((IConfigurable)objectToBeSet, val);
            }
            else
            {
                // A target that is not an IGeneralConfiguration makes this cast throw, which
                // Load's catch traces.
                SetValue((IGeneralConfiguration)objectToBeSet, val);
            }
        }
        #region IPersisterEx Members

        public string DefaultSharedFolderFilePath { get { throw new NotImplementedException(); } }

        /// <summary>
        /// Returns a deserialized copy of the freshly refreshed cache by writing it to a new
        /// temporary file with a new serializer and reading it back.
        /// </summary>
        object IPersisterExport.Load()
        {
            var serializer = CreateSerializer(null);
            RefreshCache();
            string tempFile = Path.GetTempFileName();
            DictionaryEntry[] configList = GetConfigList(null);
            serializer.Serialize(tempFile, configList);
            return serializer.Deserialize(tempFile);
        }

        /// <summary>
        /// Uses a new serializer because the shared CachingSerializer is built without attribute
        /// overrides.
        /// </summary>
        void IPersisterExport.Save(object obj, string fileName, XmlAttributeOverrides xmlAttributeOverrides)
        {
            var serializer = CreateSerializer(xmlAttributeOverrides);
            var version = GetVersion();
            WriteXml(fileName, obj, serializer.Serialize, version);
        }

        #endregion IPersisterEx Members

        #region IPersister Members

        /// <summary>
        /// Deserializes the file with a new serializer directly, without ReadXml's envelope
        /// handling.
        /// </summary>
        public static object ImportFile(string fileName, BriteMex.Kernel.Data.Types.PluginCollection plugins)
        {
            var serializer = CreateSerializer(null);
            return serializer.Deserialize(fileName);

        }

        public void LoadXML(string xml)
        {
            throw new NotImplementedException();
        }

        #endregion IPersister Members

    }
}
