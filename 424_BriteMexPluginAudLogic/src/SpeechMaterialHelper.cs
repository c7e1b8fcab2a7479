/*
 * Finds word-list and speech-level files next to a selected sound file or folder, or by CD disc
 * id, and deserializes them. GetSelectedSpeechPath picks the lookup from the sound source in the
 * measurement settings. For a file source it runs a folder search that can descend into
 * subfolders. Both deserializers return null for an empty or missing path, and on a parse failure
 * they show a corrupted-word-list warning dialog instead of throwing.
 */
using System;
using System.IO;
using System.Windows.Forms;

using Microsoft.Xml.Serialization.GeneratedAssembly;

using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.SoundUtility;
using BriteMex.Utility;
using NorsaVel.GenericXmlSerializer;

namespace BriteMex.Plugin.Aud.Logic
{
    public static class SpeechMaterialHelper
    {
        public const string WordListExtension = ".wordlistdefinition";
        public const string SpeechLevelExtension = ".speechlevel";

        /// <summary>
        /// Returns the first file listed by GetFiles whose extension equals wordListExtension (a
        /// case-sensitive match). Otherwise it returns the directory itself, or null when the
        /// selection is blank or its directory does not exist. The directory comes from
        /// Path.GetDirectoryName, so a folder selection needs a trailing separator: C:\Lists\ gives
        /// C:\Lists, while C:\Lists gives C:\.
        /// </summary>
        public static string GetSpeechPath(string fileSelection, string wordListExtension)
        {
            string directory = Path.GetDirectoryName(fileSelection);
            bool directoryExists = directory != null ? Directory.Exists(directory) : false;

            if (!string.IsNullOrWhiteSpace(fileSelection) && directoryExists)
            {
                string[] filesInFolder = Directory.GetFiles(directory);

                foreach (string file in filesInFolder)
                {
                    string extension = Path.GetExtension(file);
                    if (extension != null && extension.Equals(wordListExtension))
                    {
                        return file;
                    }
                }
                // When no file matches, the directory path is returned, and callers tell it apart
                // from a match by its extension.
                return directory;
            }

            return null;
        }

        // recursive version
        public static string GetSpeechPath_RecursiveVersion(string fileOrFolderSelection, string wordListExtension, int recursionDepth)
        {
            // Depth starts at 0 from GetSelectedSpeechPath, and the call at depth 3 returns
            // without descending, so the selection plus three levels of subfolders are searched.
            string listPath = GetSpeechPath(fileOrFolderSelection, wordListExtension);

            // stop recursion over certain depth
            if (recursionDepth == 3)
            {
                return listPath;
            }

            // check if the selected word-list is found, else search subfolders
            if (Path.GetExtension(listPath) == wordListExtension)
            {
                return listPath;
            }
            
            if (PathUtility.IsDirectoryPath(fileOrFolderSelection) != true)
            {
                return listPath;
            }

            // recurse over all subfolders
            string[] folders = Directory.GetDirectories(fileOrFolderSelection);
            foreach (string subfolder in folders)
            {
                // The appended separator makes GetDirectoryName yield the subfolder itself rather
                // than its parent.
                string newSubfolder = GetSpeechPath_RecursiveVersion(subfolder + @"\", wordListExtension, recursionDepth + 1);
                // Only a result with the word-list extension ends the loop, so the first matching
                // subfolder in GetDirectories order wins.
                if (Path.GetExtension(newSubfolder) == wordListExtension)
                {
                    return newSubfolder;
                }
            }

            return listPath;
        }

        /// <summary>
        /// True only when a word-list file in the selection's own folder parses. A directory result
        /// fails the File.Exists check in DeserializeFromFile, and subfolders are not searched.
        /// </summary>
        public static bool IsFileSelectionInWordlist(string fileSelection)
        {
            if (string.IsNullOrWhiteSpace(fileSelection))
                return false;

            string speechPath = GetSpeechPath(fileSelection, SpeechMaterialHelper.WordListExtension);
            return DeserializeFromFile(speechPath) != null;
        }

        public static string GetSelectedSpeechPath(IMeasurementSettings measSettings, IAudSoundControl audSoundControl)
        {
            string folder = InstalledInfo.BaseDirectory + @"WordLists\";
            SoundSource soundSource = measSettings.MeasCond.SoundSourceSelection;
            
            switch (soundSource)
            {
                case SoundSource.File:
                    // match extension in folder
                    string fileOrFolder = measSettings.MeasCond.FileSelection;
                    return GetSpeechPath_RecursiveVersion(fileOrFolder, WordListExtension, 0);

                case SoundSource.Cd:

                    // For a CD, the word list is looked up as the disc id plus WordListExtension
                    // in the WordLists folder. If there is no CD content or no such file, the
                    // result is null.
                    ICdContent watchDevice = audSoundControl.GetCDContent();
                    if (watchDevice != null)
                    {
                        string discID = watchDevice.DiscId.ToString();
                        string fileName = discID + WordListExtension;

                        if (File.Exists(Path.Combine(folder, fileName)))
                        {
                            return Path.Combine(folder, fileName);
                        }
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// Deserializes the XML content from a file into a SpeechMaterial
        /// </summary>
        public static SpeechMaterial DeserializeFromFile(string fileName)
        {
            SpeechMaterial speechMaterial;

            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            if (!File.Exists(fileName))
            {
                return null;
            }

            try
            {
                // Uses the pregenerated SpeechMaterial serializer, and FixupCalibrationValueR is
                // called on the result before it is returned.
                SpeechMaterialSerializer serializer = new Microsoft.Xml.Serialization.GeneratedAssembly.SpeechMaterialSerializer();
                Stream fs = File.Open(fileName, FileMode.Open, FileAccess.Read);
                speechMaterial = (SpeechMaterial) serializer.Deserialize(fs);
                speechMaterial.FixupCalibrationValueR();
                fs.Close();
            }
            catch
            {
                // Any failure in opening, parsing or the fixup becomes a warning dialog and a null
                // result, the same as for a missing file.
                ExceptionHandler.ShowWarningDialog(AudStringResources.CorruptedWordList, MessageBoxButtons.OK);
                return null;
            }

            return speechMaterial;
        }

        /// <summary>
        /// Only file sources have a speech-level file, and it is searched in the selection's folder
        /// alone, without the subfolder descent used for word lists.
        /// </summary>
        public static string GetSelectedSpeechLevelPath(IMeasurementSettings measSettings)
        {
            SoundSource soundSource = measSettings.MeasCond.SoundSourceSelection;

            switch (soundSource)
            {
                case SoundSource.File:
                    string fileOrFolder = measSettings.MeasCond.FileSelection;
                    return GetSpeechPath(fileOrFolder, SpeechLevelExtension);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Same null-returning contract as DeserializeFromFile, using GenericXmlSerializer.
        /// </summary>
        public static SpeechFilesLevel DeserializeSpeechFilesLevel(string fileName)
        {
            SpeechFilesLevel speechFilesLevel;

            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            if (!File.Exists(fileName))
            {
                return null;
            }

            try
            {
                speechFilesLevel = GenericXmlSerializer.XmlFileToObject<SpeechFilesLevel>(fileName);
            }
            catch
            {
                ExceptionHandler.ShowWarningDialog(AudStringResources.CorruptedWordList, MessageBoxButtons.OK);
                return null;
            }

            return speechFilesLevel;
        }

    }
}
