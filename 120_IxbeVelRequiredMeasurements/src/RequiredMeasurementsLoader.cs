/*
 * Loads and caches measurement-requirement configurations from XML files with the extension
 * ".rmconfig" that sit directly in a "RequiredMeasurements" folder under the application's base
 * directory. On the first call, GetRequiredMeasurements lists that folder through the injected
 * directory service, deserializes each file, and stores the results keyed by the listed path.
 * Later calls return the same dictionary without reading the disk again. Static helpers resolve
 * the base directory, an install directory taken from the registry, and a shared application-data
 * folder.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.RequiredMeasurements.Interface;
using BriteMex.Kernel.RequiredMeasurements.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace IxbeVel.RequiredMeasurements
{
    [RegisterType(typeof(IRequiredMeasurementsLoader))]
    public class RequiredMeasurementsLoader : IRequiredMeasurementsLoader, ISingletonInScopeDependency
    {
        private const string requiredMeasurementsFoldername = "RequiredMeasurements";
        IFileService _fileService;
        IDirectoryService _directoryService;
        /// <summary>
        /// Stays null until the first load. GetRequiredMeasurements returns this same instance, so
        /// a caller that changes the dictionary changes what every later call sees.
        /// </summary>
        Dictionary<string, ZalrivioRequiredMeasurements> _requiredMeasurements = null;

        public RequiredMeasurementsLoader(IFileService fileService, IDirectoryService directoryService)
        {
            _fileService = fileService;
            _directoryService = directoryService;
        }
        public Dictionary<string, ZalrivioRequiredMeasurements> GetRequiredMeasurements()
        {
            if (_requiredMeasurements == null)
            {
                var configurationFolder = Path.Combine(RequiredMeasurementsLoader.BaseDirectory, requiredMeasurementsFoldername);
                // The dictionary is assigned before scanning, so a missing or empty folder yields
                // an empty result that is cached and never rescanned.
                _requiredMeasurements = new Dictionary<string, ZalrivioRequiredMeasurements>();
                List<string> rmConfigPaths = new List<string>();
                if (_directoryService.Exists(configurationFolder))
                {
                    rmConfigPaths.AddRange(_directoryService.GetFiles(configurationFolder, "*.rmconfig", SearchOption.TopDirectoryOnly));
                }
                if (rmConfigPaths.Count > 0)
                {
                    foreach (string key in rmConfigPaths)
                    {
                        // A null result means the file was missing or could not be read or parsed,
                        // and that file gets no entry.
                        ZalrivioRequiredMeasurements rm = DeserializeRequiredMeasurementsConfiguration(key);
                        if (rm != null)
                        {
                            _requiredMeasurements.Add(key, rm);
                        }
                    }
                }
            }
            return _requiredMeasurements;
        }
        private ZalrivioRequiredMeasurements DeserializeRequiredMeasurementsConfiguration(string fileName)
        {
            // Checked again because a file can disappear between listing and reading; a missing
            // file gives null instead of an exception.
            if (!_fileService.Exists(fileName))
            {
                return null;
            }
            Stream s = null;
            ZalrivioRequiredMeasurements config = null;

            // Any failure while creating the serializer, opening the file or parsing the XML is
            // swallowed, so config stays null for that file.
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(ZalrivioRequiredMeasurements));
                using (FileStream inputStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    s = inputStream;
                    config = (ZalrivioRequiredMeasurements)xs.Deserialize(s);
                }
            }
            catch
            {
            }
            return config;
        }

        #region DependOnRelease
        static private string releaseDir;
        /// <summary>
        /// The value is cached in a static field after the first call and shared by all instances.
        /// A trailing backslash is added, so "C:\app" becomes "C:\app\", before the existence
        /// check.
        /// </summary>
        static public string BaseDirectory
        {
            get
            {
                if (releaseDir != null)
                {
                    return releaseDir;
                }
                releaseDir = AppDomain.CurrentDomain.BaseDirectory;
                if (!releaseDir.EndsWith("\\"))
                {
                    releaseDir = releaseDir + "\\";
                }
                if (!Directory.Exists(releaseDir))
                {
                    throw new DirectoryNotFoundException(string.Format("The directory {0} was not found", releaseDir));
                }
                return releaseDir;
            }
        }

        /// <summary>
        /// "NCrunch" anywhere in the path yields the registry install directory. Otherwise, the
        /// path is cut at the first "\BriteMex" and "bin\Release\" is appended, so
        /// "C:\src\BriteMex\x" becomes "C:\src\bin\Release\". Any other path is returned unchanged.
        /// </summary>
        static private string GetCorrectedPath(string orgPath)
        {
            if (orgPath.Contains("NCrunch"))
            {
                return GetStringForNCrunch(String.Empty);
            }
            if (orgPath.Contains("\\BriteMex"))
            {
                return Path.Combine(orgPath.Remove(orgPath.IndexOf("\\BriteMex")), @"bin\Release\");
            }
            return orgPath;
        }

        /// <summary>
        /// The argument is ignored.
        /// </summary>
        static private string GetStringForNCrunch(string orgPath)
        {
            return ZalriVioInstallDir;
        }
        static private string zalriVioInstallDir;
        static public string ZalriVioInstallDir
        {
            get
            {
                // If the registry key is absent, Registry.GetValue gives null and so does
                // Path.GetDirectoryName, which leaves the field null and makes the next access
                // read the registry again. The stored server path is reduced to its folder.
                if (zalriVioInstallDir == null)
                {
                    string dataOTO4OMS = "";
                    zalriVioInstallDir = Path.GetDirectoryName((string)Registry.GetValue(
                        "HKEY_CLASSES_ROOT\\OTO4OMS2.Document\\protocol\\StdFileEditing\\server", "", dataOTO4OMS));
                }
                return zalriVioInstallDir;
            }
        }
        /// <summary>
        /// Recomputed on every access. Any exception from resolving the special folder is rethrown
        /// as a general Exception with the original as its inner exception.
        /// </summary>
        static public string JaltatecCommonApplicationData
        {
            get
            {
                try
                {
                    return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Jaltatec");
                }
                catch (Exception e)
                {
                    throw new Exception("All Users Application Data is missing or not available.", e);
                }

            }
        }
        #endregion
    }
}
