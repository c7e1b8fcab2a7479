using System;
using System.IO;
using System.Linq;
using System.Threading;
using BriteMex.Kernel.Logic.ActionSerializer;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
using BriteMex.Plugin.Vsm.Logic.DeviceManager;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Vsm.UI.Process;
using BriteMex.Plugin.Vsm.VsmTypes;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.NoahDataTypeCodes;
using NUnit.Framework;

namespace Vsm.Tests
{
    [TestFixture]
    public class SpeechMappingMeasurementTests
    {
        // Job: speech mapping on the device stand-in, which measures the sound at its probes: a
        // 1 kHz tone at 70 dB SPL. The plug-in's service keeps its data handler and configuration;
        // its device manager (made here as the service makes it: the service starts it from its
        // player, which needs the sound card and the simulator DLLs, not under Mono) puts the
        // spectrum in the live data, the service's Store keeps it as the left ear's speech-mapping
        // curve, and the session written with the kernel's serializer (*.gnd) from the plug-in's
        // ToNoah gives the same curve back through its FromNoah.
        [Test]
        public void MeasuredSpectrumIsStoredSavedAndReadBack()
        {
            var plugin = (IPlugin)Activator.CreateInstanceFrom(AppDomain.CurrentDomain.BaseDirectory + "/BriteMex.Plugin.Vsm.TestModalities.dll",
                "BriteMex.Plugin.Vsm.VsmPlugin").Unwrap();
            try
            {
                // The kernel's answers to the plug-in: editing granted, a command run on the edited action's data.
                IAction edited = null;
                bool commanded = false;
                plugin.SendNotification += delegate(object sender, NotificationEventArgs e)
                {
                    var begin = e.Notification as BeginEditingNotification;
                    if (begin != null)
                    {
                        edited = begin.Actions[0];
                        begin.Response(true);
                    }
                    var command = e.Notification as ICommandNotification;
                    if (command != null)
                    {
                        command.Invoke(new[] { (ICloneable)((ICloneable)edited.MeasurementData).Clone() });
                        commanded = true;
                    }
                };
                var service = LogicSingleton.ServiceInterface;
                plugin.MakeNewSession(false);
                service.RuntimeState.CurrentTestModality = TestModality.SpeechMapping;
                service.RuntimeState.CurrentEarSelection = EarStates.Left;
                var data = (DataHandler)service.IDataHandler;
                var settings = service.Configuration.SpeechMappingMeasurementSettings;
                var persisted = service.Configuration.PersistedConfiguration;
                var tone = new double[DeviceControl.SampleRate];
                for (int i = 0; i < tone.Length; i++)
                    tone[i] = 20e-6 * Math.Pow(10, 70 / 20.0) * Math.Sqrt(2) * Math.Sin(2 * Math.PI * 1000 * i / DeviceControl.SampleRate);
                DeviceControl.SoundAtProbes = tone;
                using (var device = new DeviceManager(data.VsmData, data.VsmData, persisted.TubeCalibration.TubeCalibrationLeft, persisted.TubeCalibration.TubeCalibrationRight, persisted))
                {
                    var connected = new ManualResetEvent(false);
                    device.OnConnected += delegate { connected.Set(); };
                    device.SelectedDevice = new DeviceInfo { Name = "SpeechLink100", BluetoothAddress = "000000000001", SerialNumber = "1" };
                    device.Connect(false);
                    Assert.IsTrue(connected.WaitOne(5000), "not connected");
                    int spectra = 0;
                    var measured = new ManualResetEvent(false);
                    device.OnDataReady += delegate { if (++spectra == 4) measured.Set(); };
                    device.StartMeasurementFFT(new FftParameters(EarStates.Left, settings.FftRate, settings.FftAverage, Microphones.One, Microphones.Two,
                        settings.PeakHoldTimeMs, settings.PeakFallTimeMS, settings.PeakFallStepdB10, MeasurementPacketStyle.WithPeakCurve));
                    Assert.IsTrue(measured.WaitOne(10000), "no spectra");
                    service.SaveMeasurement();
                    device.StopMeasurement();
                }
                Assert.IsTrue(commanded, "the store did not reach the kernel");

                var stored = (BaseFftCurve)data.VsmData[MeasurementType.SpeechMapping][0][EarStates.Left].AverageCurve;
                int at1k = Enumerable.Range(0, stored.Length).First(i => stored.Frequency(i) >= 1000);
                Assert.AreEqual(700, stored[at1k], 10);
                Assert.Less(stored[at1k - 8], 300);

                // File, Save: editing ends, then the plug-in's actions go to the session file.
                plugin.EditingEnded(new[] { DataType.FftUncalibrated });
                var file = Path.Combine(Path.GetTempPath(), "SpeechMapping.gnd");
                using (var s = File.Create(file))
                    ActionListSerializer.Serialize(plugin.GetActionsForExport().Select(plugin.ToNoah).ToArray(),
                        new Actors("AB", new Client("1", "Demo", "Client", "", Gender.Unknown)), DateTime.Now, s);
                Actors actors;
                DateTime date;
                NoahAction[] actions;
                using (var s = File.OpenRead(file))
                    ActionListSerializer.Deserialize(s, File.ReadAllText(file), out actors, out date, out actions);
                var read = RecordedFftDataOneEar.FromPluginMeasurementData(plugin.FromNoah(actions.Single()).MeasurementData);
                CollectionAssert.AreEqual(stored.FftPoints, read[MeasurementType.SpeechMapping][0].AverageCurve.FftPoints);
            }
            finally
            {
                DeviceControl.SoundAtProbes = null;
                plugin.Dispose();
            }
        }
    }
}
