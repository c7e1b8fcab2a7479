using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Logic.PluginManager;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Utility;
using NUnit.Framework;

namespace Kernel.Tests
{
    /// <summary>
    /// File > Export configuration writes an .OTOconfig through the kernel service (401 ConfigExport);
    /// the tool 232 `ImportZalrivioConfiguration file [/a]` puts it back.
    /// </summary>
    [TestFixture, RequiresSTA]
    public class ConfigurationImportTests
    {
        [SetUp]
        public void MonoOptions()
        {
            // The export instantiates every plug-in the kernel loads: here those that Mono can create (the user's
            // options as README's Mono start writes them turn off those whose screens are WPF or ActiveX).
            StartTests.WriteMonoOptions("");
        }

        /// <summary>The loader's plug-ins are static: the next start loads its own.</summary>
        [TearDown]
        public void ClearLoadedPlugins()
        {
            PluginLoader.ClearPlugins();
            PluginCollection.ClearPlugincollectionInstanse();
        }

        static int Import(string arguments, out string output)
        {
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(InstalledInfo.BaseDirectory, "ImportZalrivioConfiguration.exe") + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var process = Process.Start(start))
            {
                output = process.StandardOutput.ReadToEnd();
                Assert.IsTrue(process.WaitForExit(60000), "ImportZalrivioConfiguration did not end");
                return process.ExitCode;
            }
        }

        [Test]
        public void ExportedConfigurationIsImportedByTheTool()
        {
            string package = Path.Combine(Path.GetTempPath(), "kernel-export.otoconfig");
            string kernelConfig;
            // As the process starts it: the DI container over the output folder, then the plug-ins; disposed as the
            // kernel is on closing, which stops its remote-call buses.
            using (var host = new Form())
            using (var service = new ServiceInterface(host))
            {
                service.InitializePlugins();
                service.LoadPluginOptions(true);
                service.ExportSettings(package, true);
                kernelConfig = new OptionsPersister().DefaultFilePath;
            }
            File.Delete(kernelConfig);

            string output;
            Assert.AreEqual(0, Import("\"" + package + "\" /a", out output), output);
            StringAssert.Contains("imported successfully", output);
            StringAssert.Contains("ImportAll=True", output);
            Assert.IsTrue(File.Exists(kernelConfig), kernelConfig);
            File.Delete(package);
        }

        [Test]
        public void AMissingFileIsReported()
        {
            string output;
            Assert.AreEqual(255, Import("\"" + Path.Combine(Path.GetTempPath(), "no-such.otoconfig") + "\"", out output));
            StringAssert.Contains("ZalriVio configuration file not found!", output);
        }
    }
}
