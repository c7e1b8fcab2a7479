/*
 * Finds and reads XML configuration files kept under a named folder beneath the install base
 * directory, and picks a language subfolder from the calling thread's UI culture. GetConfiguration
 * gets a file path from GetConfigurationFilePath and then deserializes that file with
 * XmlSerializer. GetConfigurationFilePath tries the two-letter language folder, then the full
 * culture folder, then "en", and finally the named folder itself. GetConfigurationOptions lists
 * file names instead. It prefers files placed directly in the named folder, and otherwise tries
 * the full culture name, the two-letter name and then "en".
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Common.ApplicationConfiguration.Interface;
using System.IO;
using System.Xml.Serialization;
using System.Threading;
using BriteMex.Utility;

namespace BriteMex.Kernel.ApplicationConfiguration
{
    /// <summary>
    /// The class keeps no state, so each call reads the thread culture and the file system again,
    /// and its results follow changes to either.
    /// </summary>
    [RegisterTypeAttribute(typeof(IApplicationDataConfiguration))]
    public class ApplicationDataConfiguration : IApplicationDataConfiguration, IGlobalSingletonDependency
    {
        public ApplicationDataConfiguration()
        {
        }

        /// <summary>
        /// Returns default(T), which is null for reference types, when no file is found. When file
        /// is null, the first file listed in the chosen folder is read. If the file is not valid
        /// XML for T, XmlSerializer throws, and the exception is not caught here.
        /// </summary>
        public T GetConfiguration<T>(string configuration, string file = null)
        {
            var filePath = GetConfigurationFilePath(configuration, file);

            if (File.Exists(filePath))
            {
                return Deserialize<T>(filePath);
            }

            return default(T);
        }

        public string[] GetConfigurationOptions(string configuration)
        {
            var rootFolder = Path.Combine(InstalledInfo.BaseDirectory, configuration);
            string[] rootFiles;
            // Only files directly inside the folder count, so a folder holding nothing but
            // language subfolders falls through to the culture lookup.
            if (GetFilesFromRootDirectoryIfPresent(rootFolder, out rootFiles))
            {
                return rootFiles;
            }
            var languageFolderPath = string.Empty;
            // Tries the full culture name first, such as "de-DE", then the two-letter name, such
            // as "de", then falls back to "en".
            if (!TryFindExactLanguageFolder(rootFolder, false, out languageFolderPath))
            {
                TryFindLanguageFolder(rootFolder, true, out languageFolderPath);
            }
            if (!string.IsNullOrEmpty(languageFolderPath) && Directory.Exists(languageFolderPath))
            {
                var folderWithFiles = new DirectoryInfo(languageFolderPath);
                return GetFileNameStrings(folderWithFiles.GetFiles());
            }
            return new string[0];
        }

        #region Private methods

        private bool TryFindExactLanguageFolder(string path, bool shortPath, out string folderPath)
        {
            folderPath = Path.Combine(path, GetCurrentCultureLanguage(shortPath));
            return Directory.Exists(folderPath);
        }

        private T Deserialize<T>(string filePath)
        {
            XmlSerializer ser = new XmlSerializer(typeof(T));
            T config;

            using (TextReader reader = new StreamReader(filePath))
            {
                config = (T)ser.Deserialize(reader);
                reader.Close();
            }

            return config;
        }

        private string GetConfigurationFilePath(string configuration, string fileName = null)
        {
            var rootFolder = string.Empty;
            var localizedFolder = Path.Combine(InstalledInfo.BaseDirectory, configuration);
            // The order here differs from GetConfigurationOptions: for "de-DE" it tries "de", then
            // "de-DE", then "en". If none of these exists, the configuration folder itself is
            // used.
            if (TryFindExactLanguageFolder(localizedFolder, true, out rootFolder) || TryFindLanguageFolder(localizedFolder, false, out rootFolder))
            {
                return GetFilePath(rootFolder, fileName);
            }
            return GetFilePath(localizedFolder, fileName);
        }

        private string GetFilePath(string folderPath, string fileName)
        {
            if (!string.IsNullOrEmpty(folderPath))
            {
                // A file name from the caller is combined as given, even if no such file exists,
                // and GetConfiguration's File.Exists check then returns default(T).
                string absoluteFileName = !string.IsNullOrEmpty(fileName) ? fileName : GetFileName(folderPath);
                if (!string.IsNullOrEmpty(absoluteFileName))
                {
                    return Path.Combine(folderPath, absoluteFileName);
                }
            }
            // An empty result makes File.Exists false, so GetConfiguration returns default(T).
            return string.Empty;
        }

        private string GetFileName(string folderPath)
        {
            if (Directory.Exists(folderPath))
            {
                var folderWithFiles = new DirectoryInfo(folderPath);
                // GetFiles gives no guaranteed order, so when the folder holds several files,
                // which one is chosen is not fixed.
                var firstFileInFolder = folderWithFiles.GetFiles();

                if (firstFileInFolder.Length > 0)
                {
                    return Path.GetFileName(firstFileInFolder[0].FullName);
                }
            }
            return string.Empty;
        }

        private bool GetFilesFromRootDirectoryIfPresent(string rootFolderPath, out string[] fileNames)
        {
            fileNames = null;
            if (!string.IsNullOrEmpty(rootFolderPath) && Directory.Exists(rootFolderPath))
            {
                var folderWithFiles = new DirectoryInfo(rootFolderPath);
                fileNames = GetFileNameStrings(folderWithFiles.GetFiles());
                return fileNames.Length > 0;
            }
            return false;
        }

        private string[] GetFileNameStrings(FileInfo[] fileInfo)
        {
            var fileNames = new string[fileInfo.Length];

            for (int i = 0; i < fileInfo.Length; i++)
            {
                fileNames[i] = Path.GetFileName(fileInfo[i].FullName);
            }
            return fileNames;
        }

        private bool TryFindLanguageFolder(string path, bool shortPath, out string folderPath)
        {
            // With shortPath true and the culture "fr-CA", this tries path\fr and then path\en.
            // When false is returned, the out value is left at the "en" path.
            var currentLanguage = GetCurrentCultureLanguage(shortPath);
            folderPath = Path.Combine(path, currentLanguage);
            if (Directory.Exists(folderPath))
            {
                return true;
            }

            // if the target culture doesn't exist, default back to English
            currentLanguage = "en";
            folderPath = Path.Combine(path, currentLanguage);
            if (Directory.Exists(folderPath))
            {
                return true;
            }

            return false;
        }

        private string GetCurrentCultureLanguage(bool shortName)
        {
            if (!shortName)
            {
                return Thread.CurrentThread.CurrentUICulture.Name;
            }
            return Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
        }
        
        #endregion
    }
}
