/*
 * Builds a throwaway folder tree for each test and runs the migration tool on it under Mono,
 * passing the ProgramData path. The tree holds a ProgramData folder for wizard.config, a shared
 * folder with two identical user test files (one at its root, one in Audiometry) and a home
 * folder. The tests check the tool's console output and the files it leaves. With two pinned
 * conditions in wizard.config, both user tests must gain them and wizard.config must lose them;
 * without any, no file may change.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using NUnit.Framework;

namespace Build.Tests
{
    /// <summary>
    /// Runs PostPinnedTestMigration.exe as its users do: given the folder that holds wizard.config.
    /// </summary>
    [TestFixture]
    public class PostPinnedTestMigrationTests
    {
        const string Pinned = "<SpeechMeasConds><Cond Name=\"Pinned1\"/><Cond Name=\"Pinned2\"/></SpeechMeasConds>";
        const string UserTest = "<UserTest><Test><TypeName>SpeechAudiogram</TypeName><Settings><MeasurementSettings><Level>40</Level></MeasurementSettings></Settings></Test></UserTest>";

        string root, programData, shared, home;

        [SetUp]
        public void MakeFolders()
        {
            // A new GUID per test keeps runs apart, and TearDown deletes the whole tree
            // recursively.
            root = Path.Combine(Path.GetTempPath(), "pinned-" + Guid.NewGuid().ToString("N"));
            programData = Path.Combine(root, "ProgramData");
            shared = Path.Combine(root, "Shared");
            home = Path.Combine(root, "home");
            Directory.CreateDirectory(programData);
            Directory.CreateDirectory(Path.Combine(shared, "Audiometry"));
            Directory.CreateDirectory(home);
            File.WriteAllText(Path.Combine(shared, "root.OTOset"), UserTest);
            File.WriteAllText(Path.Combine(shared, "Audiometry", "speech.OTOset"), UserTest);
        }

        [TearDown]
        public void RemoveFolders()
        {
            Directory.Delete(root, true);
        }

        string Run()
        {
            var exe = Path.Combine(TestContext.CurrentContext.TestDirectory, "PostPinnedTestMigration.exe");
            // Started through mono with both paths quoted, so a temp path containing spaces stays
            // one argument.
            var start = new ProcessStartInfo("mono", "\"" + exe + "\" \"" + programData + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            // Points the child's HOME at the temp tree, so anything the tool keeps under the
            // user's home stays inside the tree and is deleted with it.
            start.EnvironmentVariables["HOME"] = home;
            // Lets Mono match paths case-insensitively and with backslashes, as on Windows.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var process = Process.Start(start))
            {
                // All output is read before waiting, because waiting first could block once the
                // pipe's buffer fills.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        /// <summary>
        /// Counts Cond elements anywhere in the file. The user tests start with none, so 2 means
        /// both pinned conditions were copied.
        /// </summary>
        static int PinnedCount(string file)
        {
            var doc = new XmlDocument();
            doc.Load(file);
            return doc.GetElementsByTagName("Cond").Count;
        }

        [Test]
        public void CopiesPinnedTestsIntoEveryUserTestAndRemovesThemFromWizardConfig()
        {
            string wizard = Path.Combine(programData, "wizard.config");
            File.WriteAllText(wizard, "<WizardConfig><SharedFolderPath>" + shared + "</SharedFolderPath><Audiometry>" + Pinned + "</Audiometry></WizardConfig>");

            string output = Run();

            // Two files updated: the one at the shared root and the one in the Audiometry
            // subfolder.
            StringAssert.Contains("2 User Test updated", output);
            Assert.AreEqual(2, PinnedCount(Path.Combine(shared, "root.OTOset")));
            Assert.AreEqual(2, PinnedCount(Path.Combine(shared, "Audiometry", "speech.OTOset")));
            var doc = new XmlDocument();
            doc.Load(wizard);
            Assert.AreEqual(0, doc.GetElementsByTagName("SpeechMeasConds").Count);
            // The shared folder path must survive the removal of the pinned tests.
            Assert.AreEqual(shared, doc.GetElementsByTagName("SharedFolderPath")[0].InnerText);
        }

        [Test]
        public void WizardConfigWithoutPinnedTestsIsReportedAndNoFileChanges()
        {
            string wizard = Path.Combine(programData, "wizard.config");
            string content = "<WizardConfig><SharedFolderPath>" + shared + "</SharedFolderPath></WizardConfig>";
            File.WriteAllText(wizard, content);

            string output = Run();

            StringAssert.Contains("No pinned tests (SpeechMeasConds) found", output);
            // Exact text comparisons, so rewriting a file with the same content but other
            // formatting would fail them.
            Assert.AreEqual(content, File.ReadAllText(wizard));
            Assert.AreEqual(UserTest, File.ReadAllText(Path.Combine(shared, "root.OTOset")));
            Assert.AreEqual(UserTest, File.ReadAllText(Path.Combine(shared, "Audiometry", "speech.OTOset")));
        }
    }
}
