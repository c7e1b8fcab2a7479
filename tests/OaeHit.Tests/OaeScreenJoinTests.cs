using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Logic.PluginManager;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.Configuration;
using BriteMex.Plugin.Oae.Logic.DeviceControl;
using BriteMex.Plugin.Oae.UI.DpOae;
using BriteMex.Plugin.Oae.UI.KernelAdapter;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Plugin.Oae.WcfUtility;
using BriteMex.Utility;
using NUnit.Framework;
using ValdaVan.Modules.Common.GuiSyncContext.Interface;

namespace OaeHit.Tests
{
    /// <summary>
    /// The OAE screens as the kernel and their controls reach them (the screens themselves are WPF,
    /// which Mono cannot create).
    /// </summary>
    [TestFixture, RequiresSTA]
    public class OaeScreenJoinTests
    {
        string options;
        byte[] savedOptions;

        [TearDown]
        public void ClearKernelAndResolver()
        {
            PluginLoader.ClearPlugins();
            PluginCollection.ClearPlugincollectionInstanse();
            DiContainerClass.SetResolver(null);
            if (savedOptions != null)
                File.WriteAllBytes(options, savedOptions);
            else if (options != null)
                File.Delete(options);
            options = null;
            savedOptions = null;
        }

        /// <summary>
        /// Job: the kernel starts and creates the OAE plug-in of plugins.config; the plug-in hands the
        /// kernel's resolver to the OAE screens, whose processes and service clients resolve their
        /// synchronizer through it first (473 ProcessBase, 474 ClientBase).
        /// </summary>
        [Test]
        public void TheKernelsStartHandsThePluginItsResolver()
        {
            using (var host = new Form())
            using (var kernel = new ServiceInterface(host))
            {
                // the kernel saves its options when it loads the plug-ins: the user's file is put back
                options = new OptionsPersister().DefaultFilePath;
                savedOptions = File.Exists(options) ? File.ReadAllBytes(options) : null;
                kernel.InitializePlugins();

                // The kernel then hands the plug-in its options, which it keeps in the OAE
                // configuration service, a named-pipe WCF host Mono cannot reach: the kernel shows
                // that error, closed here as the user would.
                using (var closer = new System.Windows.Forms.Timer { Interval = 200 })
                {
                    closer.Tick += (s, e) => Array.ForEach(Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray(), f => f.Close());
                    closer.Start();
                    Assert.IsInstanceOf<PluginAdapter>(kernel.Plugins.FindPluginByType(typeof(PluginAdapter).FullName).Instance);
                }
                Assert.IsNotNull(DiContainerClass.Instance.Resolve<ISynchronizer>());
            }
        }

        /// <summary>
        /// Job: the DP-gram control panel's measure button sends its start id with the button's index
        /// and a probe fit; the screen's command factory (468 DpOaeCommands) gives the start command
        /// of that button, whose setup (the button's options from the configuration server, here
        /// in-process) the test device measures. The command's Execute shows WPF's new-data-set
        /// dialog, which Mono cannot compile: the test hands the device the setup and probe fit the
        /// command hands the logic (463 BusinessLogic passes both to the device control).
        /// </summary>
        [Test]
        public void TheDpGramControlPanelsStartIdMeasuresTheButtonOnTheTestDevice()
        {
            var file = Path.Combine(InstalledInfo.BaseDirectory, "OaeTestDevice.xml");
            using (var stream = File.Create(file))
                new XmlSerializer(typeof(TestDeviceConfig)).Serialize(stream, new TestDeviceConfig { DpGramPointMeasureTime = 20 });
            try
            {
                using (var server = new ConfigurationServer())
                using (var device = new UsbLiteDeviceControl(new UsbLiteDeviceHandler()))
                {
                    var ended = new ManualResetEvent(false);
                    device.MeasurementEnded += (s, e) => ended.Set();
                    var until = DateTime.Now.AddSeconds(20);
                    while (device.DeviceState != DeviceState.Idle && DateTime.Now < until)
                        Thread.Sleep(50);
                    var buttons = new DpOaeMeasurementOptions(server, ClientType.Client, null, null);
                    buttons.DpOaeButtonCollection[2].L1 = 60;
                    var commands = new DpOaeCommands(null, null, buttons, new OaeMeasurementOptions(server, ClientType.Client, null, null));

                    object start = typeof(Commands).GetMethod("ProvideCommand", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(commands, new object[] { new CommandDescriptor(CommandId.StartMeasurementById, 2, true) });
                    Assert.IsNotNull(start, "no command for the start id");
                    var setup = (DpGramMeasurementSetup)start.GetType().GetMethod("GetMeasurementSetup", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(start, new[] { Field(start, "measureCurveId") });
                    Assert.AreEqual(0, device.StartDpGramMeasurement(setup, (bool)Field(start, "doProbeFit")));
                    Assert.IsTrue(ended.WaitOne(60000), "measurement did not end");

                    Assert.AreEqual(60, setup.L1);
                    DpCurve curve = device.GetDpCurve();
                    Assert.IsNotEmpty(curve.DpPoints);
                    Assert.AreEqual(buttons.DpOaeButtonCollection[2].MinimumFrequency, curve.DpPoints.Min(p => p.F2), 100);
                }
            }
            finally
            {
                File.Delete(file);
                // A handler finds the file gone, which drops the simulator's cached config.
                using (new UsbLiteDeviceHandler()) { }
            }
        }

        static object Field(object command, string name)
        {
            return command.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(command);
        }
    }
}
