using System.Diagnostics;
using System.IO;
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
            using (var process = Process.Start(start))
            {
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.AreEqual(0, process.ExitCode, output);
            }
            Assert.IsTrue(File.Exists(TypeCache));
        }
    }
}
