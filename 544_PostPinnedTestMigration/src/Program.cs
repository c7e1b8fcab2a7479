/*
 * Moves the pinned speech test settings from a wizard.config file into user test files. Main finds
 * the config folder, loads wizard.config, reads its SharedFolderPath, and takes the first
 * SpeechMeasConds element. It copies that element into .OTOset files in three folders: the shared
 * folder, its Audiometry subfolder and the user's My Suite\Audiometry folder. It then deletes the
 * element from wizard.config and saves the file. Each step has its own catch-all block, so a
 * failure in one step is silently skipped and the next step still runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;

// To update an existing component or application with pinned tests.
// Insert content of ProgramData/jaltatec/wizard.config into any user tests having nodes SpeechAudiogram(SpeechAudiogramFunction) or SpellOutAudiogram
namespace PostPinnedTestMigration
{
    class Program
    {
        /// <summary>
        /// Result of updating one user test file. Updatefiles writes the value to the console, so
        /// these names appear in the output.
        /// </summary>
        enum UserTestUpdateStatus
        {
            Undefined,
            UserTestUpdatedSuccessfully,
            TestAllreadyContainingPinnedTests,
            UserTestDoesNotContainSpeechMeasurementSettings
        }

        static void Main(string[] args)
        {
            string jaltatecProgramDataFolder = "";
            string sharedFolder = "";
            string audiometryUserTestsFolder = "";
            string wizardFileName = "";
            try
            {
                // The bool result is ignored. When no usable folder is found, the File.Exists
                // check below makes the program exit.
                GetFolder(args, ref jaltatecProgramDataFolder);
                wizardFileName = jaltatecProgramDataFolder + "\\wizard.config";
                if(!File.Exists(wizardFileName))
                {
                    Console.WriteLine(string.Format("Configuration file ({0}) not found", wizardFileName));
                    return;
                }
            }
            catch 
            {
               Console.WriteLine();
            }
            

            // If the read or parse fails, doc stays null. GetNodeByTagName then catches the null
            // access and returns null, so the program exits at the SpeechMeasConds check.
            XmlDocument doc = null;
            try
            {
                Console.WriteLine("Reading wizard.config content...");
                var xml = File.ReadAllText(wizardFileName);
                doc = new XmlDocument();
                doc.LoadXml(xml);
            }
            catch { }

            try
            {
                Console.WriteLine("Getting SharedFolder ...");
                // If SharedFolderPath is an empty element, reading FirstChild.Value throws. The
                // catch leaves both sharedFolder and audiometryUserTestsFolder as "", and
                // CheckFolderExist then rejects them.
                sharedFolder = GetSharedFolder(doc);

                Console.WriteLine("Getting Folder with Audiometry user tests ...");
                audiometryUserTestsFolder = sharedFolder + "\\Audiometry";

            }
            catch { }

            // node holding measurement conditions
            XmlNode meascondNode = null;
            try
            {
                Console.WriteLine("Reading existing pinned tests from wizard.config...");
                meascondNode = GetNodeByTagName(doc, "SpeechMeasConds");

                if (meascondNode == null)
                {
                    Console.WriteLine(string.Format("No pinned tests (SpeechMeasConds) found in {0}", wizardFileName));
                    return;
                }
            }
            catch { }

            // Sums the per-folder counts returned by Updatefiles. Each file attempted adds one,
            // whatever its status.
            int insertedPinnedTestNodesPartial = 0;
            try
            {
                Console.WriteLine("Getting startup settings...");
                if (CheckFolderExist(sharedFolder))
                {
                    insertedPinnedTestNodesPartial = Updatefiles(meascondNode, Directory.GetFiles(sharedFolder, "*.OTOset"));
                }
            }
            catch { }

            try
            {
                Console.WriteLine("Getting list of User Tests from Shared Folders...");
                if (CheckFolderExist(audiometryUserTestsFolder))
                {
                    insertedPinnedTestNodesPartial += Updatefiles(meascondNode, Directory.GetFiles(audiometryUserTestsFolder, "*.OTOset"));
                }
            }
            catch { }

            try
            {
                Console.WriteLine("Getting list of User Tests MySuite...");
                String otohome = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                otohome += "\\My Suite\\Audiometry";
                if (CheckFolderExist(otohome))
                {
                    insertedPinnedTestNodesPartial += Updatefiles(meascondNode, Directory.GetFiles(otohome, "*.OTOset"));
                }
            }
            catch { }

            try
            {
                Console.WriteLine("{0} User Test updated. Removing Pinned tests from wizard.config...", insertedPinnedTestNodesPartial);
                // The removal comes after all three folders are processed, so the same source node
                // is available to every file. ImportNode deep-copies it, so removing it here does
                // not change the copies already saved.
                meascondNode.ParentNode.RemoveChild(meascondNode);

                doc.Save(wizardFileName);
            }
            catch { }
        }

        /// <summary>
        /// Sets the folder through ref and returns false when it does not exist. With no arguments
        /// it tries two fixed subfolders of CommonApplicationData in turn. With one argument it
        /// uses that path. With more arguments it only prints usage.
        /// </summary>
        private static bool GetFolder(string[] args, ref string jaltatecProgramDataFolder)
        {
            // only wizard.config file is needed
            // wizard.config can be located anywhere , path can be passed as argument

            if (args.Length == 0)
            {
                // default is all users / common application data
                string paCommonApplicationData = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

                jaltatecProgramDataFolder = Path.Combine(paCommonApplicationData, "GN Jaltatec");

                if (!Directory.Exists(jaltatecProgramDataFolder))
                {
                    Console.WriteLine(string.Format("Directory ({0}) not found", jaltatecProgramDataFolder));

                    jaltatecProgramDataFolder = Path.Combine(paCommonApplicationData, "Jaltatec");
                    if (!Directory.Exists(jaltatecProgramDataFolder))
                    {
                        Console.WriteLine(string.Format("Directory ({0}) not found", jaltatecProgramDataFolder));
                        // No location
                        return false;
                    }
                }
            }
            else if (args.Length == 1)
            {
                jaltatecProgramDataFolder = args[0];
                if (!Directory.Exists(jaltatecProgramDataFolder))
                {
                    Console.WriteLine(string.Format("Directory ({0}) not found", jaltatecProgramDataFolder));

                    // Orher specified location
                    return false;
                }
            }
            else
            {
                Console.WriteLine("Valid arguments are none or path to location of wizard.config");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the text of the first SharedFolderPath element, or "" when that element is
        /// missing.
        /// </summary>
        private static string GetSharedFolder(XmlDocument doc)
        {
            Console.WriteLine("Reading location of SharedFolder...");

            XmlNode node = GetNodeByTagName(doc, "SharedFolderPath");
            if (node == null)
            {
                Console.WriteLine(string.Format("SharedFolderPath not found in wizard.config"));
                return "";
            }
           
            Console.WriteLine(string.Format("SharedFolderPath read from wizard.config: {0}", node.FirstChild.Value));
            return node.FirstChild.Value;
        }

        /// <summary>
        /// Directory.Exists returns false for "" or null, so an unread shared folder path is
        /// reported as not found.
        /// </summary>
        private static bool CheckFolderExist(string folder)
        {
            if (!Directory.Exists(folder))
            {
                Console.WriteLine(string.Format("Folder ({0}) not found", folder));
                return false;
            }

            Console.WriteLine(string.Format("Folder location: {0}", folder));
            return true;
        }

        /// <summary>
        /// Calls InsertPinnedTestNode with replace set to true for each file and prints its status.
        /// The count goes up for every file, whether it was updated or not.
        /// </summary>
        private static int Updatefiles(XmlNode pinnedTestNode, string[] fileList)
        {
            int nrOfNodesInserted = 0;
            Console.Write(string.Format("Updating {0} files...", fileList.Length));

            foreach (var fileName in fileList)
            {
                Console.Write(string.Format("Updating {0} ...", fileName));
                UserTestUpdateStatus status =  InsertPinnedTestNode(fileName, pinnedTestNode, true);
                Console.WriteLine(status);
                nrOfNodesInserted++;
            }

            return nrOfNodesInserted;
        }

        /// <summary>
        /// Returns the first element with this tag anywhere in the document, or null. A null doc
        /// throws inside the try, so it also yields null.
        /// </summary>
        private static XmlNode GetNodeByTagName(XmlDocument doc, string tagName)
        {
            try
            {
                XmlNodeList xmlNodes = doc.GetElementsByTagName(tagName);
                if (xmlNodes.Count >= 1)
                {
                    return xmlNodes[0];
                }
            }
            catch{}
            return null;
        }

        /// <summary>
        /// Updates only the first MeasurementSettings element whose grandparent's first child has
        /// "SpeechAudiogram" in its inner XML. That text also matches SpeechAudiogramFunction. The
        /// file is saved even when no element matches, and the result is then Undefined. Any
        /// exception is swallowed and the status set so far is returned.
        /// </summary>
        private static UserTestUpdateStatus InsertPinnedTestNode(string fileName, XmlNode pinnedTestNode, bool replace)
        {
            UserTestUpdateStatus returnValue = UserTestUpdateStatus.Undefined;
            try
            {
                var xml = File.ReadAllText(fileName);
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xml);

                bool userTestContainsPinnedTests = false;
                // Searches the whole user test for an existing SpeechMeasConds. This decides
                // whether the copy is appended or replaces the old node.
                XmlNode oldPinnedTestNode = GetNodeByTagName(doc, "SpeechMeasConds");
                if (oldPinnedTestNode != null)
                {
                    // Updatefiles always passes true, so in those calls this early return does not
                    // happen.
                    if (replace == false)
                        return UserTestUpdateStatus.TestAllreadyContainingPinnedTests;
                    userTestContainsPinnedTests = true;
                }

                // Attach content from wizard.config - pinned speech tests to existing User test
                XmlNodeList nodes = doc.GetElementsByTagName("MeasurementSettings");
                foreach (XmlNode node in nodes)
                {
                    if (node.ParentNode.ParentNode.FirstChild.InnerXml.Contains("SpeechAudiogram"))
                    {
                        if (userTestContainsPinnedTests)
                        {
                            // ImportNode is needed because pinnedTestNode belongs to the
                            // wizard.config document. A node cannot be inserted into another
                            // document without first being imported into it.
                            XmlNode newChild = doc.ImportNode(pinnedTestNode, true);
                            node.ReplaceChild(newChild, oldPinnedTestNode);
                        }
                        else
                        {
                            XmlNode newChild = doc.ImportNode(pinnedTestNode, true);
                            node.AppendChild(newChild);
                        }
                        returnValue = UserTestUpdateStatus.UserTestUpdatedSuccessfully;
                        break;
                    }
                }           
                // Overwrites the user test file even when nothing was inserted, as the save
                // happens after the loop either way.
                doc.Save(fileName);
            }
            catch { }
            return returnValue;
        }

        private static List<string> GetUserTestFileNames(List<string> folders)
        {
            // Ignores folders and returns a new empty list.
            return new List<string>();
        }
    }
}
