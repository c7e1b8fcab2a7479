/*
 * Each test gets a unique temporary root containing "Shared Folder/User Settings" and writes
 * UTF-16 settings files there. ConfigExport.Export packs them into an .OTOconfig package with the
 * shared folder as base, and the test then changes or deletes the local files before calling
 * Import or GetVersion. The package is opened with System.IO.Packaging to check that the path
 * dictionary and the packaged files hold placeholders instead of real paths. The tests pass the
 * same final flag to Export and Import: with true, optional elements come from the package, and
 * with false the local values are kept. TearDown removes the root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Utility;
using NorsaVel.BinarySerializer;
using NUnit.Framework;

namespace KernelBase.Tests
{
    /// <summary>
    /// Job 3: settings exported to an .OTOconfig file (a zip of the settings files with a path
    /// dictionary) come back on import; paths in the files and the files' own locations travel as
    /// placeholders (#SharedFolder#, #ZalriVio InstallDir#, ...) and are mapped back on import.
    /// </summary>
    [TestFixture]
    public class ConfigExportTests
    {
        private string _root;
        private string _shared;

        [SetUp]
        public void SetUp()
        {
            _root = Path.Combine(Path.GetTempPath(), "kb-configexport-" + Guid.NewGuid().ToString("N"));
            _shared = Path.Combine(_root, "Shared Folder");
            Directory.CreateDirectory(Path.Combine(_shared, "User Settings"));
        }

        [TearDown]
        public void TearDown()
        {
            if (Directory.Exists(_root))
                Directory.Delete(_root, true);
        }

        /// <summary>
        /// Two paths go into the settings, one as element text and one as an attribute, so both
        /// forms get mapped.
        /// </summary>
        private static string SettingsXml(string reportPath, string templatePath)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-16\"?>\n<Settings>\n  <Report>" + reportPath + "</Report>\n  <Template path=\""
                   + templatePath + "\" />\n  <Name>Kernel Settings</Name>\n</Settings>";
        }

        /// <summary>A file of the package, read with System.IO.Packaging as the import does.</summary>
        private static string ReadZipPart(string zip, string partName)
        {
            using (var package = System.IO.Packaging.Package.Open(zip, FileMode.Open, FileAccess.Read))
            {
                foreach (var part in package.GetParts())
                {
                    // Backslashes are turned into slashes, and a part matches by a
                    // case-insensitive suffix after a slash, whatever folder it sits in. The first
                    // match wins, and FileNotFoundException is thrown when none matches.
                    string name = part.Uri.OriginalString.Replace('\\', '/');
                    if (!name.EndsWith("/" + partName, StringComparison.OrdinalIgnoreCase))
                        continue;
                    // The reader detects the byte order mark, so the UTF-16 settings files decode
                    // correctly.
                    using (var reader = new StreamReader(part.GetStream(FileMode.Open, FileAccess.Read), true))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }

            throw new FileNotFoundException(partName + " is not in " + zip);
        }

        [Test]
        public void ExportedSettingsComeBackOnImportWithPathsMapped()
        {
            string settingsFile = Path.Combine(Path.Combine(_shared, "User Settings"), "Kernel.OTOset");
            string reportPath = Path.Combine(Path.Combine(_shared, "Reports"), "Standard Report.xml");
            // The template lies under InstalledInfo.BaseDirectory, so it travels as the install
            // directory placeholder, while the report path becomes #SharedFolder#.
            string templatePath = Path.Combine(Path.Combine(InstalledInfo.BaseDirectory, "Templates"), "Audiogram.xml");
            string original = SettingsXml(reportPath, templatePath);
            // Encoding.Unicode writes UTF-16 with a byte order mark, matching the declaration in
            // the XML.
            File.WriteAllText(settingsFile, original, Encoding.Unicode);

            string package = Path.Combine(_root, "export.OTOconfig");
            ConfigExport.Export(package, _shared, new List<ExportElement> { new SimpleFilePersist(settingsFile) }, new Version(4, 80, 1, 7), true);
            Assert.IsTrue(File.Exists(package));

            // In the package the file's location and the paths inside it are placeholders.
            string dictionary = ReadZipPart(package, "PathDictionary.xml");
            StringAssert.Contains("#SharedFolder#", dictionary);
            StringAssert.DoesNotContain(Path.Combine(_shared, "User Settings"), dictionary);
            // Splitting on <Key> and </Key> leaves the first key's text at index 1; for example
            // "a<Key>b</Key>c" gives ["a", "b", "c"]. With one exported file, that key is the
            // settings file's part name.
            string partName = dictionary.Split(new[] { "<Key>", "</Key>" }, StringSplitOptions.None)[1];
            string exported = ReadZipPart(package, partName);
            StringAssert.Contains("#SharedFolder#", exported);
            StringAssert.Contains("#ZalriVio InstallDir#", exported);
            StringAssert.DoesNotContain(_shared, exported);

            // The settings are lost, then imported: the file is back where it was, paths mapped back.
            File.Delete(settingsFile);
            // Import maps the placeholders back, both in the file's location and in its content.
            ConfigExport.Import(package, true);
            Assert.IsTrue(File.Exists(settingsFile), "imported to " + settingsFile);
            string imported = File.ReadAllText(settingsFile);
            StringAssert.Contains("<Report>" + reportPath + "</Report>", imported);
            StringAssert.Contains("path=\"" + templatePath + "\"", imported);
            StringAssert.Contains("<Name>Kernel Settings</Name>", imported);
        }

        [Test]
        public void ImportWithoutOptionalValuesKeepsTheLocalOnes()
        {
            // An element marked optional (machine-specific) in the package takes the value of the
            // settings file already on this computer; without a local file it is dropped.
            string settingsFile = Path.Combine(_shared, "Device.OTOset");
            // The _OptionalValue_ prefix marks ComPort as optional, while Gain is an ordinary
            // value.
            File.WriteAllText(settingsFile, "<?xml version=\"1.0\" encoding=\"utf-16\"?><Settings><_OptionalValue_ComPort>COM7</_OptionalValue_ComPort><Gain>3</Gain></Settings>", Encoding.Unicode);
            string package = Path.Combine(_root, "device.OTOconfig");
            ConfigExport.Export(package, _shared, new List<ExportElement> { new SimpleFilePersist(settingsFile) }, new Version(4, 80), false);

            // The local file now has ComPort COM3 and Gain 1. After import ComPort keeps its local
            // value without the prefix, and Gain takes the packaged 3.
            File.WriteAllText(settingsFile, "<?xml version=\"1.0\" encoding=\"utf-16\"?><Settings><ComPort>COM3</ComPort><Gain>1</Gain></Settings>", Encoding.Unicode);
            ConfigExport.Import(package, false);
            string merged = File.ReadAllText(settingsFile);
            StringAssert.Contains("<ComPort>COM3</ComPort>", merged);
            StringAssert.Contains("<Gain>3</Gain>", merged);

            // With no local file, the optional ComPort is dropped entirely and Gain still comes
            // from the package.
            File.Delete(settingsFile);
            ConfigExport.Import(package, false);
            merged = File.ReadAllText(settingsFile);
            StringAssert.DoesNotContain("ComPort", merged);
            StringAssert.Contains("<Gain>3</Gain>", merged);
        }

        [Test]
        public void ImportWithOptionalValuesTakesThePackagedOnes()
        {
            string settingsFile = Path.Combine(_shared, "Device.OTOset");
            File.WriteAllText(settingsFile, "<?xml version=\"1.0\" encoding=\"utf-16\"?><Settings><_OptionalValue_ComPort>COM7</_OptionalValue_ComPort></Settings>", Encoding.Unicode);
            string package = Path.Combine(_root, "device.OTOconfig");
            ConfigExport.Export(package, _shared, new List<ExportElement> { new SimpleFilePersist(settingsFile) }, new Version(4, 80), true);
            File.Delete(settingsFile);

            // With true, the packaged COM7 is written back with the _OptionalValue_ prefix
            // removed.
            ConfigExport.Import(package, true);
            StringAssert.Contains("<ComPort>COM7</ComPort>", File.ReadAllText(settingsFile));
        }

        [Test]
        public void PackageCarriesTheProgramVersion()
        {
            string settingsFile = Path.Combine(_shared, "Any.OTOset");
            File.WriteAllText(settingsFile, "<?xml version=\"1.0\" encoding=\"utf-16\"?><Settings />", Encoding.Unicode);
            string package = Path.Combine(_root, "version.OTOconfig");
            ConfigExport.Export(package, _shared, new List<ExportElement> { new SimpleFilePersist(settingsFile) }, new Version(4, 80, 1, 7), true);
            // GetVersion reads the stored program version without importing anything.
            Assert.AreEqual(new Version(4, 80, 1, 7), ConfigExport.GetVersion(package));
        }

        [Test]
        public void NotAPackageHasNoVersion()
        {
            string notZip = Path.Combine(_root, "broken.OTOconfig");
            File.WriteAllText(notZip, "not a zip");
            // A file that is not a zip gives null rather than an exception.
            Assert.IsNull(ConfigExport.GetVersion(notZip));
        }
    }
}
