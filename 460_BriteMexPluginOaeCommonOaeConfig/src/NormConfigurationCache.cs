/*
 * Reads normative data XML files from one directory into a dictionary keyed by file name without
 * extension, with case ignored, and serves them from memory. SetDirectory switches to an existing
 * directory and marks the cache stale. GetAllNormData then reloads through CheckCache on its next
 * call. CheckDirectory turns a relative path into one under the install base directory before any
 * load. GetNormativeData reads the dictionary without triggering a load, so it finds entries only
 * after Load or GetAllNormData has run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Utility;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{

    [DataContract]
    public class NormConfigurationCache 
    {

        public NormConfigurationCache(string defaultNormativeDataPath, string fileExtension)
        {
            fileDirectoryPath = defaultNormativeDataPath;
            this.fileExtension = fileExtension;
        }

        /// <summary>
        /// A directory that does not exist is rejected with false, and the previous path and cache
        /// state stay unchanged.
        /// </summary>
        public bool SetDirectory(string directoryPath)
        {
            if (Directory.Exists(directoryPath))
            {
                fileDirectoryPath = directoryPath;
                cacheLoaded = false;
                return true;
            }
            return false;
        }

        public bool CheckDirectory()
        {
            // A relative path is rewritten once to an absolute one, so later calls see a rooted
            // path. For example, "NormData" with base directory "Base" becomes "Base\NormData".
            if (Path.IsPathRooted(fileDirectoryPath) == false)
            {
                string appPath = InstalledInfo.BaseDirectory;
                fileDirectoryPath = Path.Combine(appPath, fileDirectoryPath);
            }
            if (Directory.Exists(fileDirectoryPath))
            {
                return true;
            }
            return false;
        }

        public bool Load()
        {
            if (CheckDirectory() == false)
            {
                return false;
            }

            // The dictionary is cleared before reading, and cacheLoaded is set only after every
            // file parses. A failure returns false with only the files read so far present, and
            // cacheLoaded keeps its previous value.
            normativeDataDictionary.Clear();

            try
            {
                // fileExtension is used as the GetFiles search pattern, so it needs wildcard form
                // such as "*.xml". GetFiles returns paths that already contain the rooted
                // directory, so the Path.Combine below yields fileItem unchanged.
                string[] fileItemArray = Directory.GetFiles(fileDirectoryPath, fileExtension);
                foreach (string fileItem in fileItemArray)
                {
                    NormativeData newNorm;
                    using (Stream readStream = new FileStream(Path.Combine(fileDirectoryPath, fileItem), FileMode.Open, FileAccess.Read))
                    {
                        using (StreamReader reader = new StreamReader(readStream))
                        {
                            try
                            {
                                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(NormativeData));
                                newNorm = new NormativeData();
                                newNorm = (NormativeData)serializer.Deserialize(reader);
                                // An empty name is replaced with a message that includes the file
                                // path, so the entry still has a distinct visible name.
                                if (newNorm.Name == "")
                                {
                                    newNorm.Name = "Norm data file format invalid ( " + fileItem + " ) ";   // Maybe user have dublicated old XML files in folder
                                }
                                // The indexer overwrites any entry with the same key. Keys ignore
                                // case under the dictionary's comparer.
                                normativeDataDictionary[Path.GetFileNameWithoutExtension(fileItem)] = newNorm;
                            }
                            catch (Exception ex)
                            {
                                OdsTrace.Instance.WriteError("Error reading normdata files from normdata directory: " + ex.ToString());
                                // One unreadable file aborts the whole load instead of skipping
                                // that file.
                                return false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                OdsTrace.Instance.WriteError("Error norm data files from directory: " + ex.ToString());
                return false;
            }

            cacheLoaded = true;
            return true;
        }

        private static int SortByNormDataName(NormativeData x, NormativeData y)
        {
            return x.Name.CompareTo(y.Name);
        }

        /// <summary>
        /// A failed Load leaves cacheLoaded false, so every later GetAllNormData call tries to load
        /// again.
        /// </summary>
        private void CheckCache()
        {
            if (cacheLoaded == false)
            {
                Load();
            }
        }

        public Dictionary<string, NormativeData> GetAllNormData()
        {
            CheckCache();
            return normativeDataDictionary;
        }

        /// <summary>
        /// The lookup ignores case and returns null for an unknown key or when nothing has been
        /// loaded yet.
        /// </summary>
        public NormativeData GetNormativeData(string path)
        {
            NormativeData normativeData = null;
            if (normativeDataDictionary.TryGetValue(path, out normativeData))
            {
                return normativeData;
            }
            else
            {
                return null;
            }
        }

        private string fileDirectoryPath;
        private bool cacheLoaded;
        private string fileExtension = string.Empty;
        private Dictionary<string, NormativeData> normativeDataDictionary = new Dictionary<string, NormativeData>(StringComparer.CurrentCultureIgnoreCase);
    }
}
