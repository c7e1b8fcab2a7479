using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Logic.PluginManager;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using NUnit.Framework;
using CurveTypes = BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes;
using RemLogic = BriteMex.Plugin.Rem.UI.Process.LogicSingleton;
using VsmLogic = BriteMex.Plugin.Vsm.UI.Process.LogicSingleton;

namespace Rem.Tests
{
    /// <summary>
    /// The REM and VSM joins as the kernel (401 over plugins.config, standalone, as ImcTargetTests starts it) and the
    /// IMC link (the kernel's Noah 4 IMC connector, protocol 1: 486; IMC2: 487) drive the plug-ins (joins.md, REM and VSM).
    /// The REM screens themselves (WPF control panels) are not made under Mono.
    /// </summary>
    [TestFixture, RequiresSTA]
    public class RemVsmJoinTests
    {
        ServiceInterface kernel;
        Form host;
        string options;
        byte[] savedOptions;

        [SetUp]
        public void StartKernel()
        {
            host = new Form();
            kernel = new ServiceInterface(host) { RunningMode = new RunningMode(true, null) { ImcServer = true } };
            options = new OptionsPersister().DefaultFilePath;
            savedOptions = File.Exists(options) ? File.ReadAllBytes(options) : null;
            kernel.InitializePlugins();
            kernel.Plugins.FindPluginByType(typeof(RemPlugin).FullName).Instance.ToString();
        }

        [TearDown]
        public void StopKernel()
        {
            kernel.Dispose();
            host.Dispose();
            PluginLoader.ClearPlugins();
            PluginCollection.ClearPlugincollectionInstanse();
            if (savedOptions != null)
                File.WriteAllBytes(options, savedOptions);
            else
                File.Delete(options);
        }

        int Imc(TIGCmdNo command, int info)
        {
            object data = null;
            int result = 0;
            kernel.ActionHandler.Noah4ImcConnector.CommandEx((int)command, info, ref data, ref result);
            return result;
        }

        static void Pump(Func<bool> until)
        {
            var watch = Stopwatch.StartNew();
            while (!until() && watch.ElapsedMilliseconds < 5000)
                Application.DoEvents();
        }

        // Item 3: the probe-tube parking check plays the library's white noise (489 StartParkingSensor asks for it by
        // name; with none shipped the lookup fell back to the library's first sound, the silent ISTS placeholder).
        [Test]
        public void ParkingCheckFindsItsWhiteNoise()
        {
            var sound = RemLogic.ServiceInterface.MediaConfigurations.GetSound("White Noise.wav");

            Assert.AreEqual("White Noise.wav", sound.McfId);
            FileAssert.Exists(sound.SoundFilename);
        }

        // Item 5: the IMC client selects a REAR (aided SPL) curve: it is offered the REAR sounds, and the service
        // asks for the REAR screen, whose name the REM screens hand the kernel (as the shown screen's TM_Changed
        // listener does; REIR, a value of its own, had no name: KeyNotFoundException, and no sounds).
        [Test]
        public void ImcRearCurveHasTheRearSoundsAndAsksForTheRearScreen()
        {
            Imc((TIGCmdNo)TOCmdNo.SetTOCProtocol, (int)TOCProtocol.protocol_1);
            string asked = null;
            kernel.ChangeTestmodality += (sender, e) => asked = e.Value;
            RemLogic.ServiceInterface.TM_Changed += (sender, e) => RemLogic.RequestTestmodalityChange(e.Value);

            // bit 0 alone: no signal (no sound carried the REIR flag)
            Assert.AreNotEqual(1, Imc(TIGCmdNo.tocs_GetSoundSignalBitPatternForTestType, (int)TIGCurveTypeCode.lrec));
            Assert.AreEqual((int)TIGCurveTypeCode.lrec, Imc(TIGCmdNo.tocs_SelectTIGCurveType, (int)TIGCurveTypeCode.lrec));
            Pump(() => asked != null);
            Assert.AreEqual("BriteMex.Plugin.Rem.Rear", asked);
        }

        // The IMC client selects the binaural RECD coupler curve while the module is hidden (as the one-ear coupler
        // curves and the binaural real-ear one): it is taken (it fell back to the left REUR).
        [Test]
        public void ImcClientSelectsTheBinauralRecdCouplerCurve()
        {
            Imc((TIGCmdNo)TOCmdNo.SetTOCProtocol, (int)TOCProtocol.protocol_1);
            Assert.AreEqual((int)TIGCurveTypeCode.binRecdCoupler, Imc(TIGCmdNo.tocs_SelectTIGCurveType, (int)TIGCurveTypeCode.binRecdCoupler));
        }

        // The IMC2 client's signal list gives each signal's spectrum band by band, at the bands' frequencies (each
        // band was put at 125 Hz).
        [Test]
        public void Imc2SignalSpectrumIsSpreadOverItsBands()
        {
            Imc((TIGCmdNo)TOCmdNo.SetTOCProtocol, (int)TOCProtocol.IMC2);
            object data = null;
            int result = 0;
            kernel.ActionHandler.Noah4ImcConnector.CommandEx((int)Himsa.IMC2.DataDefinitions.IMCCommandEnum.GetSignalMeasurementList, 0, ref data, ref result);

            var spectrum = ((Himsa.IMC2.DataDefinitions.SignalProperties)data).Properties.First().FrequencySpectrum;
            CollectionAssert.AreEqual(CurveTypes.GetFrequencies(CurveTypes.Resolution.R21), spectrum.Select(p => (int)p.Frequency));
        }

        // Item 7: a device the REM plug-in finds (the stand-in FreeFit unit, named Eagle) is known to the VSM plug-in, and
        // a device the VSM plug-in removes is dropped by REM too (each sent to an id no plug-in had, or to a
        // plug-in that ignored it).
        [Test]
        public void DeviceFoundByRemAndRemovedByVsmIsSoForBoth()
        {
            kernel.Plugins.FindPluginByType("BriteMex.Plugin.Vsm.VsmPlugin").Instance.ToString();
            var remDevices = RemLogic.ServiceInterface.Configuration.PersistedConfiguration.KnownDevices;
            var vsmDevices = VsmLogic.ServiceInterface.Configuration.PersistedConfiguration.KnownDevices;

            RemLogic.ServiceInterface.StartDeviceScanning(false);
            Pump(() => vsmDevices.Count > 0);
            Assert.AreEqual(new[] { "Eagle" }, vsmDevices.Cast<DeviceInfo>().Select(d => d.Name));

            VsmLogic.ServiceInterface.RemoveDevice(vsmDevices[0]);
            Assert.AreEqual(0, remDevices.Count);
        }

        // The IMC client sets the stimulus level by the protocol's number (ic_SetSignalLevel; the handler's
        // name for it had the level capabilities' number), and a signal's properties carry its title in an encoding
        // the IMC strings know (Windows1252, a value of its own, left the title empty and reading it threw).
        [Test]
        public void ImcClientSetsTheLevelAndReadsASignalsTitle()
        {
            Imc((TIGCmdNo)TOCmdNo.SetTOCProtocol, (int)TOCProtocol.protocol_1);
            Assert.AreEqual(650, Imc(TIGCmdNo.ic_SetSignalLevel, 650));

            object data = null;
            int result = 0;
            kernel.ActionHandler.Noah4ImcConnector.CommandEx((int)TIGCmdNo.ic_GetSignalProperties, (int)TIGSignalType.ist_Patient, ref data, ref result);
            var properties = BriteMex.Plugin.Rem.Logic.IMC.IMCCommandHandler.DeSerializeObject<SignalProperties>((byte[])data);
            Assert.AreEqual("Patient Stimulus", properties.Title.GetString());
        }
    }
}
