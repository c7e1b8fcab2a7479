using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BriteMex.Utility;
using NUnit.Framework;

namespace Kernel.Tests
{
    /// <summary>
    /// 394 BuildTypeCache, the build step that loads the plug-ins of plugins.config and writes the type
    /// names of their settings to typecache.bin in the program's folder.
    /// </summary>
    [TestFixture]
    public class BuildTypeCacheTests
    {
        static readonly string TypeCache = Path.Combine(InstalledInfo.BaseDirectory, "typecache.bin");

        [Test]
        public void WritesTypeCacheFromThePluginsInTheOutputFolder()
        {
            File.Delete(TypeCache);
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(InstalledInfo.BaseDirectory, "BriteMex.Kernel.BuildTypeCache.exe") + "\" NoHaltOnError")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            string output;
            int exitCode;
            using (var process = Process.Start(start))
            {
                output = process.StandardOutput.ReadToEnd();
                // NoHaltOnError: neither the key wait nor the evaluation build's exception dialog.
                if (!process.WaitForExit(120000))
                {
                    process.Kill();
                    Assert.Fail("BuildTypeCache did not end");
                }
                exitCode = process.ExitCode;
            }

            XNamespace ns = "urn:schemas-jaldera-com:plugins";
            var missing = XDocument.Load(Path.Combine(InstalledInfo.BaseDirectory, "plugins.config"))
                .Descendants(ns + "Plugin").Select(p => (string)p.Attribute("AssemblyFile"))
                .Where(file => !File.Exists(Path.Combine(InstalledInfo.BaseDirectory, file))).ToList();
            // A plug-in the list names that is not built ends the step with its error.
            if (exitCode == 1 && missing.Any(output.Contains))
                Assert.Inconclusive("plugins.config names plug-ins that are not built: " + string.Join(", ", missing));
            Assert.AreEqual(0, exitCode, output);
            Assert.IsTrue(File.Exists(TypeCache));
        }
    }
}
