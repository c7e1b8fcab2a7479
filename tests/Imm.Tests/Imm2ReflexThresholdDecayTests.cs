/*
 * Measures a reflex threshold run and a reflex decay run on the demo device, then round-trips each
 * resulting test through a session file. After reopening, the type, signal, output, level and
 * point count must be unchanged. Measure is the shared path. It connects the reflex controller to
 * a fresh measurement id and creates an active model. It then lets the caller send settings
 * commands and build ReflexDeviceSettings, and joins the internal reflex sink to a demo device by
 * reflection. Finally it starts the run and waits both for the last curve's stop event and for a
 * finished test in the model. SavedAndOpened wraps that test in ImmittanceData, converts it with
 * ToNoah, serializes and deserializes it through a memory stream, and restores it with FromNoah. A
 * last test checks that the latency result table drops an ear's result once its test is gone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Threading;
using System.Xml;
using BriteMex.Diagnostics;
using BriteMex.Kernel.Logic.ActionSerializer;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Plugin;
using BriteMex.Plugin.Immittance2;
using IxbeVel.Immittance.DataController.Interface.Reflex;
using IxbeVel.Immittance.DataModel.Interface.ETFP;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.DemoDevices;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.Presentation.Reflex;
using IxbeVel.Immittance.TestModel;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.TestModel.Interface.Reflex;
using IxbeVel.Immittance.TestModel.Reflex;
using IxbeVel.Immittance.Utility;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.DataModel.Interface;
using NorsaVel.NoahDataTypeCodes;
using NUnit.Framework;
using Tests.Shared;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace Imm.Tests
{
    /// <summary>
    /// The reflex threshold and reflex decay screens' runs on the OTOflex demo (325): 333 builds the
    /// device settings from the settings repository as its GetReflexSettings does for the screen's
    /// modality (the OTOflex has no sequence device, so threshold runs with the manual search on the
    /// reflex device, as decay does), and 333's reflex sink carries the curve into the active model,
    /// from which it is saved as a session file and opened again.
    /// </summary>
    [TestFixture]
    public class Imm2ReflexThresholdDecayTests
    {
        /// <summary>
        /// These are the assembly names handed to ModuleSession by both measuring tests, so that
        /// the reflex controller, the settings repository and the messenger resolve from one
        /// container.
        /// </summary>
        static readonly string[] Modules = { "BriteMex.Plugin.Immittance2.dll", "IxbeVel.Immittance.DataModel.dll", "IxbeVel.Immittance.DataController.Reflex.dll",
            "ValdaVan.Modules.Common.EventProcessingPresentation.dll", "ValdaVan.Modules.Common.GuiSyncContext.dll", "IxbeVel.Immittance.MeasurementSettings.dll",
            "IxbeVel.Immittance.DeviceValues.dll", "IxbeVel.Immittance.TestModel.dll", "IxbeVel.Immittance.ConfigurationSettings.dll" };

        /// <summary>
        /// The callback runs after the active model exists. It can therefore send settings commands
        /// through the messenger and read them back from the repository, and whatever it returns is
        /// exactly what the device runs with.
        /// </summary>
        static IReflexTest Measure(ModuleSession session, Func<ISettingsRepository, IMessenger, ReflexDeviceSettings> settingsOfTheScreen)
        {
            var messenger = session.Container.Resolve<IMessenger>();
            var controller = session.Container.Resolve<IReflexController>();
            var measurement = new MeasurementHandlerId();
            controller.ConnectToModels(measurement);
            Assert.IsTrue(controller.CreateNewActiveModel(DateTime.Now));
            var settings = settingsOfTheScreen(session.Container.Resolve<ISettingsRepository>(), messenger);

            // The flag is on only while the device is constructed and is switched off immediately,
            // so that no device created later sees it.
            DevelopmentTweaks.FastDemoDevice = true;
            var device = new OtoFlexDemoDevice(OdsTrace.Instance.Logger);
            DevelopmentTweaks.FastDemoDevice = false;
            var done = new ManualResetEvent(false);
            // Only the stop event flagged LastCurveInSequence releases the wait, so a run that
            // stops several curves is waited out in full. The handler is registered under the
            // static token object because Measure has no instance.
            messenger.Register<ReflexCurveStoppedEvent>(this_, e => { if (e.LastCurveInSequence) done.Set(); });
            // 333's reflex sink, as its measurement handler makes it and joins it to the device.
            var sinkType = typeof(MeasurementHandler).Assembly.GetType("IxbeVel.Immittance.TestModel.Reflex.ReflexDataSink");
            var sink = Activator.CreateInstance(sinkType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { measurement, messenger, OdsTrace.Instance.Logger }, null);
            sinkType.GetMethod("AssociateDevice").Invoke(sink, new object[] { device });

            device.StartReflexMeasurement(settings);
            // The 60-second limit turns a run that never finishes into a failed assertion instead
            // of a hang.
            Assert.IsTrue(done.WaitOne(TimeSpan.FromSeconds(60)), "the run did not complete");
            var model = controller.GetCurrentModel();
            // The stop event can precede the model marking its test as finished, so this polls for
            // up to ten seconds. Single then requires that exactly one test exists.
            Assert.IsTrue(SpinWait.SpinUntil(() => model.Tests.Any(t => !t.IsRunning), 10000), "the curve did not reach the model");
            return model.Tests.Single();
        }

        /// <summary>
        /// This serves as the subscriber token for messenger registrations made from the static
        /// Measure.
        /// </summary>
        static readonly object this_ = new object();

        /// <summary>
        /// The right ear's test saved to a session file and opened again, as Imm2SessionFileTests does.
        /// </summary>
        static IReflexTest SavedAndOpened(Immittance2Plugin plugin, IReflexTest test)
        {
            // The measurement start is reused for every timestamp of the action and of the data,
            // so they all agree.
            var measured = test.MeasurementStart;
            // Only the reflex test is carried; the tymp and ETFP lists are empty.
            var data = new ImmittanceData(new ITympTest[0], new[] { test }, new IETFPTest[0], DataOrigin.FreshDataForRecording, measured, measured);
            // The action is typed as right-ear data to match the test's ear; the numeric arguments
            // and the empty string are passed as given.
            var saved = plugin.ToNoah(new BriteMex.Plugin.Action(new ActionData(new ActionId(DataType.DataTypeImmOtoflexRight, measured), measured, 100, 3, PluginNumber.Immittance2, 0, measured, ""), data));
            NoahAction[] read;
            using (var file = new MemoryStream())
            {
                // Serialized with fixed actor and client records, which this test never checks.
                ActionListSerializer.Serialize(new[] { saved }, new Actors("AB", new Client("17", "Doe", "Jane", "1970-01-01", Gender.Female)), measured, file);
                var document = new XmlDocument();
                // The stream is rewound twice: first for XmlDocument.Load, and then so that
                // Deserialize reads the same bytes again alongside the document's OuterXml.
                file.Position = 0;
                document.Load(file);
                file.Position = 0;
                Actors actors;
                DateTime created;
                ActionListSerializer.Deserialize(file, document.OuterXml, out actors, out created, out read);
            }
            // Single requires that the file yields exactly one action, and that this action holds
            // exactly one reflex test.
            return ((ImmittanceData)plugin.FromNoah(read.Single()).MeasurementData).ReflexTests.Single();
        }

        [Test]
        public void AThresholdRunAtOneKilohertzIsMeasuredOnTheDemoAndSavedInTheSessionFile()
        {
            using (var session = new ModuleSession(Modules))
            using (var plugin = new Immittance2Plugin())
            {
                session.Container.AddInstance(new WinFormSyncObject());
                plugin.SendNotification += (s, e) => (e.Notification as BeginEditingNotification)?.Response(true);
                var test = Measure(session, (repository, messenger) =>
                {
                    // The screen's manual search at its level, 90 dB (1 kHz, the default signal).
                    messenger.Send(new SetReflexThresholdMeasurementSettingsCommand(new TransactionId(), new Dictionary<ReflexThresholdMeasurementSettingId, object>
                        { { ReflexThresholdMeasurementSettingId.ThresholdSearch, ThresholdSearch.Manual }, { ReflexThresholdMeasurementSettingId.ManualStimulusLevel, 90.0 } }));
                    var threshold = (IReflexThresholdMeasurementSettings)repository.GetSettings(ReflexThresholdMeasurementSettingsModelId.UniqueId);
                    // Reading back 90 shows that the command reached the repository before the
                    // device settings are built from it.
                    Assert.AreEqual(90.0, threshold.GetStimulusStartLevel(true, false));
                    // Only the manual stimulus output is listed, and the type is Threshold; 50 and
                    // the remaining flags are passed as given.
                    return new ReflexDeviceSettings(threshold, (IGeneralMeasurementSettings)repository.GetSettings(GeneralMeasurementSettingModelId.UniqueId), null, null,
                        true, new[] { threshold.ManualStimulusOutput }, 50, ReflexType.Threshold, excludeTppWhenCaluculatingTargetPressure: true);
                });

                // The expected real deflection of -0.05 is what this demo run must give, compared
                // within 1e-9.
                Assert.AreEqual(-0.05, test.Deflection.Real, 1e-9);
                Assert.IsNotEmpty(test.Curve);
                // The remaining checks apply to the reopened test: its type, its default 1 kHz
                // signal, its ipsi output, the 90 dB level, and a point count equal to the
                // measured curve's.
                var back = SavedAndOpened(plugin, test);
                Assert.AreEqual(ReflexType.Threshold, back.ReflexType);
                Assert.AreEqual(ReflexSignalType.Freq1kHz, back.StimulusType);
                Assert.AreEqual(StimulusOutput.Ipsi, back.StimulusOutput);
                Assert.AreEqual(90.0, back.StimulusLevel);
                Assert.AreEqual(test.Curve.Count(), back.Curve.Count());
            }
        }

        [Test]
        public void ADecayRunAtFiveHundredHertzIsMeasuredOnTheDemoAndSavedInTheSessionFile()
        {
            using (var session = new ModuleSession(Modules))
            using (var plugin = new Immittance2Plugin())
            {
                session.Container.AddInstance(new WinFormSyncObject());
                plugin.SendNotification += (s, e) => (e.Notification as BeginEditingNotification)?.Response(true);
                var test = Measure(session, (repository, messenger) =>
                {
                    // The screen's decay level, 90 dB (a multiple of the default 3 dB step; 500 Hz, the default signal).
                    messenger.Send(new SetReflexDecayMeasurementSettingsCommand(new TransactionId(), new Dictionary<ReflexDecayMeasurementSettingId, object>
                        { { ReflexDecayMeasurementSettingId.ManualStimulusLevel, 90.0 } }));
                    var decay = (IReflexDecayMeasurementSettings)repository.GetSettings(ReflexDecayMeasurementSettingsModelId.UniqueId);
                    // Confirms the level was stored before the decay device settings are built.
                    Assert.AreEqual(90.0, decay.ManualStimulusLevel);
                    // This mirrors the threshold case except for the decay settings and
                    // ReflexType.Decay.
                    return new ReflexDeviceSettings(decay, (IGeneralMeasurementSettings)repository.GetSettings(GeneralMeasurementSettingModelId.UniqueId), null, null,
                        true, new[] { decay.ManualStimulusOutput }, 50, ReflexType.Decay, excludeTppWhenCaluculatingTargetPressure: true);
                });

                Assert.IsNotEmpty(test.Curve);
                var back = SavedAndOpened(plugin, test);
                Assert.AreEqual(ReflexType.Decay, back.ReflexType);
                // The 500 Hz signal comes from the decay settings' default, because no command
                // changed it.
                Assert.AreEqual(ReflexSignalType.Freq500Hz, back.StimulusType);
                Assert.AreEqual(StimulusOutput.Ipsi, back.StimulusOutput);
                Assert.AreEqual(90.0, back.StimulusLevel);
                Assert.AreEqual(test.Curve.Count(), back.Curve.Count());
            }
        }

        /// <summary>
        /// The reflex latency screen's result table (331 LatencyResultUpdater, as LatencyVM hands it
        /// the model's tests): when the right ear's test at a probe tone is deleted while the left ear
        /// keeps its own there, the right ear's sub-table no longer shows the deleted result.
        /// </summary>
        [Test]
        public void TheLatencyTableDropsTheResultOfAnEarWhoseTestIsDeleted()
        {
            // The two tests share the probe tone, stimulus and output, and differ only in ear and
            // half-deflection time. Each ear's sub-table therefore gets exactly one ipsi result.
            var right = new ReflexTest(1, Ear.Right, ReflexType.Latency) { StimulusType = ReflexSignalType.Freq1kHz, StimulusOutput = StimulusOutput.Ipsi, ProbeToneFrequency = 226, HalfDeflectionTime = 0.2 };
            var left = new ReflexTest(2, Ear.Left, ReflexType.Latency) { StimulusType = ReflexSignalType.Freq1kHz, StimulusOutput = StimulusOutput.Ipsi, ProbeToneFrequency = 226, HalfDeflectionTime = 0.3 };
            var updater = new LatencyResultUpdater();
            updater.UpdateReflexResults(new List<IReflexTest> { right, left });
            // Here the sub-table with IsRed set holds the right ear's result.
            Assert.IsTrue(updater.ResultsTable.ProbeSignalResults.Single(t => t.IsRed).Results.Single().IsIpsiMeasured);

            // Passing the list again without the right ear's test stands for its deletion; the
            // updater is reused, so the results of the previous call must not linger.
            updater.UpdateReflexResults(new List<IReflexTest> { left });

            // The right ear's sub-table must now show no ipsi result, while the left ear's still
            // shows its single one.
            Assert.IsFalse(updater.ResultsTable.ProbeSignalResults.Single(t => t.IsRed).Results.Any(r => r.IsIpsiMeasured));
            Assert.IsTrue(updater.ResultsTable.ProbeSignalResults.Single(t => !t.IsRed).Results.Single().IsIpsiMeasured);
        }
    }
}
