/*
 * Runs the installer under mono in a private copy of its folder and checks its log. With only
 * OTOair.inf present, the first driver package installs, the DFU package fails, and the log ends
 * with completion. SetUp copies the program and its libraries into a fresh folder, and TearDown
 * deletes that folder with everything the run wrote.
 */
using System;
using System.Diagnostics;
using System.IO;
using NUnit.Framework;

namespace Drivers.Tests
{
    /// <summary>
    /// Runs OTOairInstall.exe as an installer does: from the folder that holds btslib.dll and the
    /// driver packages, logging to OTOairInstallLog.txt in the temp folder.
    /// </summary>
    [TestFixture]
    public class OTOairInstallTests
    {
        string folder, temp;

        [SetUp]
        public void CopyProgram()
        {
            // A new Guid per test keeps runs apart; the temp subfolder is where the program writes
            // its log.
            folder = Path.Combine(Path.GetTempPath(), "otoair-" + Guid.NewGuid().ToString("N"));
            temp = Path.Combine(folder, "temp");
            Directory.CreateDirectory(temp);
            string bin = TestContext.CurrentContext.TestDirectory;
            foreach (var file in new[] { "OTOairInstall.exe", "OTOairInstall.exe.config", "btslib.dll", "libkernel32.so" })
                File.Copy(Path.Combine(bin, file), Path.Combine(folder, file));
        }

        [TearDown]
        public void RemoveFolder()
        {
            Directory.Delete(folder, true);
        }

        [Test]
        public void InstallsEachDriverPackageFoundAndLogsTheOneMissing()
        {
            // Only this package is written; OTOairDFU.inf is left out so that its install fails.
            File.WriteAllText(Path.Combine(folder, "OTOair.inf"), "[Version]\r\nSignature=\"$Windows NT$\"\r\n");

            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(folder, "OTOairInstall.exe") + "\"") { UseShellExecute = false };
            // TMPDIR points the program's temp folder at the test's own, where the log is read
            // below. MONO_IOMAP=all lets mono resolve the program's paths regardless of case and
            // separator style.
            start.EnvironmentVariables["TMPDIR"] = temp;
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            // Waits for the installer to exit before reading the log, so the log is complete.
            using (var process = Process.Start(start))
                process.WaitForExit();

            string[] log = File.ReadAllLines(Path.Combine(temp, "OTOairInstallLog.txt"));
            string text = string.Join("\n", log);
            StringAssert.Contains("Installing OTOair dongle", text);
            StringAssert.Contains("install driver OTOair.inf for USB VID_0C23&PID_0025", text);
            StringAssert.Contains("Install successfull", text);
            StringAssert.Contains("install driver OTOairDFU.inf for USB VID_0C23&PID_0026", text);
            StringAssert.Contains("Install failed. Return code =  BTSLIB_ERROR_USB_INSTALL_FAILED", text);
            // The run must have gone through all its steps: the log's last line ends with the
            // completion message.
            StringAssert.EndsWith("Install completed", log[log.Length - 1]);
        }
    }
}
