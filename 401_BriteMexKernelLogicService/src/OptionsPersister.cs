/*
 * Keeps one Options object in memory and moves it to and from XML files, an XML string and a
 * backup copy. The Options getter loads lazily on first access through Load, which picks between a
 * shared file, a per-user file and a backup according to the all-users UseSharedPath setting and
 * which files exist. Save writes the current object, refreshes the backup that Load falls back to,
 * and may also write the language to the current user's registry. Load, LoadXML and Save lock on
 * the instance, so on one persister they run one at a time.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

using Microsoft.Win32;

using BriteMex.Kernel.Logic.PluginManager;
using BriteMex.Kernel.Data.Types;
using BriteMex.Diagnostics;

namespace BriteMex.Kernel.Logic.Service
{
    /// <summary>
    /// Service that provides functionality for reading and writing the
    /// configuration file.
    /// </summary>
    public class OptionsPersister : IPersister
    {

        #region fields
        /// <summary>
        /// File name used for the shared path, the private path and the file that
        /// PeekLoggingTraceLevel reads.
        /// </summary>
        private const string DefaultFile = "kernel.config";
        /// <summary>
        /// Backup copy refreshed by every successful Save and read by Load only when neither the
        /// requested file nor the per-user file exists.
        /// </summary>
        private string lastestUsedKernelConfigPath = Path.Combine(BriteMex.Utility.InstalledInfo.CommonApplicationData,
                                                                  "Jaltatec", "Backup\\latestUsedKernel.config");
        
        private String _sharedPath = Path.Combine(SerializerBase.DefaultSharedPath, DefaultFile);
        private String _userPath = Path.Combine(SerializerBase.DefaultPrivatePath, DefaultFile);
        /// <summary>
        /// Stays null until the getter loads it, LoadXML fills it or the setter assigns it;
        /// GetCachedValue reads this field directly and so never starts a load.
        /// </summary>
        private Options _options;
        /// <summary>
        /// Starts true, so Save writes the language to the registry until SaveOtoLanguageToRegDb is
        /// called with false.
        /// </summary>
        private bool standalone = true;
        #endregion

        #region properties

        /// <summary>
        /// All options are kept here.
        /// </summary>
        public Options Options
        {
            get
            {
                // The first read triggers a load; if Load throws, for example because the backup
                // file is missing too, the error is logged and a fresh default Options is used
                // instead.
                if (_options == null)
                {
                    try
                    {
                        Load(DefaultFilePath);
                    }
                    catch (Exception e)
                    {
                        OdsTrace.Instance.WriteWarning("Bad kernel.config file: " + e.Message);
                        _options = new Options();
                    }
                }
                // The default client name is filled in on every read, which undoes the blanking
                // done by Save before it serializes.
                if (string.IsNullOrEmpty(_options.AlternativeClientName))
                {
                    _options.AlternativeClientName = OdsResourceManager.Instance.GetString("DefaultClient");
                }
                return _options;
            }

            set
            {
                _options = value;
            }
        }
        #endregion

        #region IPersister Members

        /// <summary>
        /// Loads the options from a xml file.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public void Load(string fileName)
        {
            OdsTrace.Instance.WriteInfo("Load " + fileName + " BEGIN (OptionsPersister)");
            try
            {
                // Holding the instance lock keeps a concurrent Save from writing a file while it
                // is being read here.
                lock (this)
                {
                    bool sharedExists = File.Exists(_sharedPath);
                    // With UseSharedPath on and the shared file present, the fileName argument is
                    // ignored and replaced, so the end log line shows the shared path.
                    if (ServiceInterface.Instance.AllUsersKernelConfiguration.UseSharedPath && sharedExists)
                    {
                        fileName = _sharedPath;
                        using (Stream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                        {
                            XmlSerializer xserializer = new XmlSerializer(typeof(Options));
                            _options = (Options)xserializer.Deserialize(stream);
                            OdsTrace.Instance.WriteInfo("using shared settings (OptionsPersister)");
                        }
                    }
                    else if (!ServiceInterface.Instance.AllUsersKernelConfiguration.UseSharedPath &&
                             File.Exists(fileName))
                    {
                        // A shared file newer than the requested file overwrites it before
                        // reading. For example, a shared file written at 10:05 replaces a
                        // requested file written at 09:00.
                        if (sharedExists)
                        {
                            FileInfo fiShared = new FileInfo(_sharedPath);
                            FileInfo fi = new FileInfo(fileName);
                            if (fiShared.LastWriteTime > fi.LastWriteTime)
                            {
                                File.Copy(_sharedPath, fileName, true);
                                OdsTrace.Instance.WriteInfo("using previously shared settings (OptionsPersister)");
                            }
                        }
                        using (Stream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                        {
                            XmlSerializer xserializer = new XmlSerializer(typeof(Options));
                            _options = (Options)xserializer.Deserialize(stream);
                            OdsTrace.Instance.WriteInfo("using individual settings (OptionsPersister)");
                        }
                    }
                    else if (File.Exists(_userPath))
                    {
                        using (Stream stream = new FileStream(_userPath, FileMode.Open, FileAccess.Read))
                        {
                            XmlSerializer xserializer = new XmlSerializer(typeof(Options));
                            _options = (Options)xserializer.Deserialize(stream);
                            OdsTrace.Instance.WriteInfo("using individual settings,  mismatch between the UseSharedPath setting in the wizard.config (OptionsPersister)");
                        }
                    }
                    else
                    {
                        // Last resort; if the backup is also absent, FileStream throws, and the
                        // catch below logs the error and rethrows.
                        using (Stream stream = new FileStream(lastestUsedKernelConfigPath, FileMode.Open, FileAccess.Read))
                        {
                            XmlSerializer xserializer = new XmlSerializer(typeof(Options));
                            _options = (Options)xserializer.Deserialize(stream);
                            OdsTrace.Instance.WriteInfo("using backed up settings (OptionsPersister)");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                OdsTrace.Instance.WriteError("Load END (OptionsPersister) (FAIL) : " + e.Message);
                throw;
            }
            OdsTrace.Instance.WriteInfo("Load " + fileName + " END (OptionsPersister)");
        }

        /// <summary>
        /// Loads the options from a XML string.
        /// </summary>
        public void LoadXML(string xml)
        {
            OdsTrace.Instance.WriteInfo("Load xml BEGIN (OptionsPersister)");
            try
            {
                lock (this)
                {
                    // Disposing the StreamWriter also disposes the MemoryStream it wraps, so the
                    // outer using only acts if the writer fails to construct.
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (StreamWriter sw = new StreamWriter(ms))
                        {
                            // The writer encodes the text into the memory stream, Flush pushes its
                            // buffer out, and Seek rewinds so that Deserialize reads from the
                            // first byte and not from the end.
                            sw.Write(xml);
                            sw.Flush();
                            ms.Seek(0, SeekOrigin.Begin);
                            XmlSerializer xserializer = new XmlSerializer(typeof(Options));
                            _options = (Options)xserializer.Deserialize(ms);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                OdsTrace.Instance.WriteError("Load END (OptionsPersister) (FAIL) : " + e.Message);
                throw;
            }
            OdsTrace.Instance.WriteInfo("Load xml END (OptionsPersister)");
        }

        /// <summary/>
        public static JalvetroTraceLevel PeekLoggingTraceLevel()
        {
            try
            {
                // Always reads the private path, whatever UseSharedPath says, and needs no loaded
                // Options, so the trace level can be found before the full configuration is read.
                StreamReader sr = new StreamReader(Path.Combine(SerializerBase.DefaultPrivatePath, DefaultFile), Encoding.UTF8);
                // The first line is skipped and the LogLevel attribute is expected on the second
                // line of the file.
                sr.ReadLine();
                string options = sr.ReadLine();
                sr.Dispose();

                // A file with fewer than two lines yields Verbose.
                if (options == null)
                {
                    return JalvetroTraceLevel.Verbose;
                }

                // The value sits between the opening quote in the symbol and the next quote. For
                // `<Options LogLevel="Warning">`, start is the index of L, the search resumes 10
                // characters later, and the substring of length end minus start minus 10 is
                // "Warning".
                string symbol = "LogLevel=\"";
                int start = options.IndexOf( symbol );
                int end = options.IndexOf( '"', start + symbol.Length );

                return ToJalvetroTraceLevel( options.Substring( start + symbol.Length, end - start - symbol.Length ) );
            }
            catch
            {
                // Any failure, including a missing file, falls back to Verbose.
                return JalvetroTraceLevel.Verbose;
            }
        }

        private static JalvetroTraceLevel ToJalvetroTraceLevel( string s )
        {
            // Matching is exact and case-sensitive, so "warning" or any unknown text maps to
            // Verbose.
            switch( s )
            {
                case "Off":
                    return JalvetroTraceLevel.Off;
                case "Error":
                    return JalvetroTraceLevel.Error;
                case "Warning":
                    return JalvetroTraceLevel.Warning;
                case "Info":
                    return JalvetroTraceLevel.Info;
                case "Verbose":
                    return JalvetroTraceLevel.Verbose;
                case "InstantVerbose":
                    return JalvetroTraceLevel.InstantVerbose;
                default:
                    return JalvetroTraceLevel.Verbose;
            }
        }

        /// <summary/>
        public string DefaultFilePath
        {
            // UseSharedPath is read on every call, so a change to the all-users setting changes
            // the path without recreating the persister.
            get
            {
                if (ServiceInterface.Instance.AllUsersKernelConfiguration.UseSharedPath)
                {
                    return _sharedPath;
                }
                return _userPath;
            }
        }

        internal bool DoesDefaultFileExist
        {
            get { return File.Exists( DefaultFilePath ); }
        }
        /// <summary>
        /// Saves the options as an xml file.
        /// </summary>
        public void Save(string fileName)
        {
            Save(fileName, null);
        }

        /// <summary>
        /// Saves the options as an xml file, with the given xml attribute overrides.
        /// </summary>
        public void Save(string fileName, XmlAttributeOverrides xmlAttributeOverrides)
        {
            OdsTrace.Instance.WriteInfo("Save " + fileName + " BEGIN (OptionsPersister)");
            try
            {
                // A client name equal to the default resource string is stored as null, so the
                // file keeps only a non-default name; the Options getter restores the default on
                // the next read.
                if (String.CompareOrdinal(_options.AlternativeClientName, OdsResourceManager.Instance.GetString("DefaultClient")) == 0)
                {
                    _options.AlternativeClientName = null;
                }

                lock (this)
                {
                    // FileStream with FileMode.Create cannot create missing folders, so the
                    // directory is made first; an existing file is truncated and overwritten.
                    EnsureDirectoryExists(fileName);
                    using (Stream stream = new FileStream(fileName, FileMode.Create))
                    {
                        // A null overrides argument gives the serializer's default XML mapping.
                        XmlSerializer xserializer = new XmlSerializer(typeof(Options), xmlAttributeOverrides as XmlAttributeOverrides);
                        xserializer.Serialize(stream, _options);
                    }

                    #region Added for persisting OTO Software level
                    // A failed backup copy only logs a warning and does not fail the save that has
                    // already been written.
                    try
                    {
                        File.Copy(fileName, lastestUsedKernelConfigPath, true);
                    }
                    catch (Exception e)
                    {
                        OdsTrace.Instance.WriteWarning("Copying of kernel.config to alluser location failed: " + e.Message);
                    } 
                    #endregion

                    //Make language level saved globaly in the registry
                    if (standalone)
                        SaveOtoLanguageToRegDb(_options.Language, standalone);
                }
            }
            catch (Exception e)
            {
                OdsTrace.Instance.WriteError("Save END (FAIL) (OptionsPersister): " + e.Message);
                throw;
            }
            OdsTrace.Instance.WriteInfo("Save " + fileName + " END (OptionsPersister)");
        }

        private void EnsureDirectoryExists(string fileName)
        {
            String dir = Path.GetDirectoryName(fileName);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }

        /// <summary>
        /// This method is not supported.
        /// </summary>
        public void Backup(string fileName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This method is not supported.
        /// </summary>
        public void Restore(string filename)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the cached options when the type name matches, otherwise null.
        /// </summary>
        public object GetCachedValue(string typeName)
        {
            // Type.ToString returns the namespace-qualified name, so the caller must pass the full
            // type name, not the short class name.
            if (typeName != _options.GetType().ToString()) return null;
            return _options;
        }

        /// <summary>
        /// Returns the cached options when the type name matches, otherwise null.
        /// </summary>
        public object GetCachedValue(string typeName, string settingsReference)
        {
            // The settings reference is ignored; one cached Options object serves every reference.
            return GetCachedValue(typeName);
        }

        /// <summary>
        /// Overwrite onto the registry to update latest language.
        /// </summary>
        /// <param name="language">The relevant current product's language</param>
        public void SaveOtoLanguageToRegDb(string language, bool standaloneMode)
        {
            // Save standalone info
            standalone = standaloneMode;

            String subKeyPath = @"Software\GN Jaltatec\ZalriVio";

            try
            {
                // Opens the key writable so SetValue can succeed; when it does not exist under the
                // current user it is created, and CreateSubKey also returns it writable.
                RegistryKey userKey = Registry.CurrentUser.OpenSubKey(subKeyPath, true);
                if (null == userKey)
                {
                    userKey = Registry.CurrentUser.CreateSubKey(subKeyPath);
                }

                if (userKey != null)
                {
                    userKey.SetValue("Language", language, RegistryValueKind.String);
                }
            }
            catch (Exception)
            {
                // Log to ODS
                OdsTrace.Instance.WriteError("Not able to save Language key to registry.");
            }
        }

        #endregion

        #region Participant in Everest wizard implementation
        public string SharedFolderFilePath
        {
            get { return ServiceInterface.Instance.AllUsersKernelConfiguration.SharedFolderPath; }
        }

        /// <summary>
        /// Returns the same SharedFolderPath as SharedFolderFilePath; no separate backup location
        /// is kept.
        /// </summary>
        public string BackUpSharedFolderFilePath
        {
            get { return ServiceInterface.Instance.AllUsersKernelConfiguration.SharedFolderPath; }
        }

        /// <summary>
        /// This property and UseLoadCompleteMarker throw NotImplementedException on every access,
        /// so callers must not read or set them.
        /// </summary>
        public string DefaultSharedFolderFilePath
        {
            get { throw new NotImplementedException(); }
        }

        public bool UseLoadCompleteMarker
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        #endregion
    }
}
