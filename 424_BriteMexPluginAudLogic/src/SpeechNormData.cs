/*
 * A list of SpeechNormPoint values that XmlSerializer reads from and writes to a file. If the
 * requested path does not exist, Load looks for the same file name in the normdata folder under
 * the install base directory, then in that folder's direct subfolders. It returns null when
 * nothing is found or deserialization fails. Save writes the whole list. Both methods catch every
 * exception and show an exception dialog instead of rethrowing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using BriteMex.Diagnostics;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Logic
{

    public class SpeechNormData : List<SpeechNormPoint>, ISpeechNormData
    {
        public static SpeechNormData Load(string fileName)
        {
            SpeechNormData instance = null;

            if (!File.Exists(fileName))
            {
                // attempt loading from normdata, also search subdirectories
                string file = Path.GetFileName(fileName);
                // Only the file name is kept, so the directories in the requested path play no
                // part in the fallback search.
                string shortfile = Path.Combine(InstalledInfo.BaseDirectory, "normdata", file);

                if (File.Exists(shortfile))
                {
                    fileName = shortfile;
                }
                else
                {
                    // search subdirectories if the file wasn't found
                    bool found = false;

                    // Only direct subfolders are checked, in GetDirectories order, and the first
                    // hit wins.
                    string[] dirs = Directory.GetDirectories(Path.Combine(InstalledInfo.BaseDirectory, "normdata"));
                    foreach (string dir in dirs)
                    {
                        string dirFile = Path.Combine(dir, file);
                        if (File.Exists(dirFile))
                        {
                            fileName = dirFile;
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        return null;
                    }
                }
            }

            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(SpeechNormData));
                FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                instance = (SpeechNormData)serializer.Deserialize(stream);
                stream.Close();
            }
            catch (Exception e)
            {
                // After a read failure, instance is still null, so the caller gets null just as
                // for a missing file.
                ExceptionHandler.ShowExceptionDialog(e);
            }

            return instance;
        }

        /// <summary>
        /// Serializes current instance to the specified XML file.
        /// </summary>
        /// <param name="fileName"></param>
        public void Save(string fileName)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(SpeechNormData));
                // StreamWriter overwrites any existing file at this path.
                StreamWriter stream = new StreamWriter(fileName);
                serializer.Serialize(stream, this);
                stream.Close();
            }
            catch (Exception e)
            {
                ExceptionHandler.ShowExceptionDialog(e);
            }
        }
    }
}
