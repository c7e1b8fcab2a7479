using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using BriteMex.Diagnostics;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Plugin;
using BriteMex.Plugin.Immittance2;
using IxbeVel.Immittance.DataController.Interface.Reflex;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.DemoDevices;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.TestModel;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.TestModel.Interface.Reflex;
using IxbeVel.Immittance.TestModel.Reflex;
using IxbeVel.Immittance.Utility;
using NUnit.Framework;
using Tests.Shared;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace Imm.Tests
{
    /// <summary>
    /// The reflex screening of the tymp screening screen (R1): 333 builds the device settings from the
    /// screening and general settings as its measurement handler does, the demo device (325) plays
    /// each chosen signal from its start level, and 333's reflex sink carries the curves into the
    /// active reflex model (the demo Zodiac's sequence worker hands the same settings to the same
    /// reflex run; its window is WPF, so the OTOflex demo on the same base runs it here).
    /// </summary>
    [TestFixture]
    public class Imm2ReflexScreeningTests
    {
        [Test]
        public void TheScreeningFindsTheToneReflexAtItsStartLevelAndNoneForTheNoise()
        {
            using (var session = new ModuleSession("BriteMex.Plugin.Immittance2.dll", "IxbeVel.Immittance.DataModel.dll", "IxbeVel.Immittance.DataController.Reflex.dll",
                "ValdaVan.Modules.Common.EventProcessingPresentation.dll", "ValdaVan.Modules.Common.GuiSyncContext.dll", "IxbeVel.Immittance.MeasurementSettings.dll",
                "IxbeVel.Immittance.DeviceValues.dll", "IxbeVel.Immittance.TestModel.dll", "IxbeVel.Immittance.ConfigurationSettings.dll"))
            using (var plugin = new Immittance2Plugin())
            {
                session.Container.AddInstance(new WinFormSyncObject());
                plugin.SendNotification += (s, e) => (e.Notification as BeginEditingNotification)?.Response(true);
                var messenger = session.Container.Resolve<IMessenger>();
                var controller = session.Container.Resolve<IReflexController>();
                var measurement = new MeasurementHandlerId();
                controller.ConnectToModels(measurement);
                Assert.IsTrue(controller.CreateNewActiveModel(DateTime.Now));

                // The screen's noise toggle switched on; 1000 Hz is on by default (start levels 85 and 60 dB).
                messenger.Send(new SetReflexScreeningMeasurementSettingsCommand(new TransactionId(),
                    new Dictionary<ReflexScreeningMeasurementSettingId, object> { { MeasEnumUtil.ConvertToScreeningId(ReflexSignalType.Noise), true } }));
                var repository = session.Container.Resolve<ISettingsRepository>();
                var screening = (IReflexScreeningMeasurementSettings)repository.GetSettings(ReflexScreeningMeasurementSettingsModelId.UniqueId);
                // As 333's GetReflexSettings builds R1 on the tymp screening screen: no triggered input, the screening's output, no TPP.
                var settings = new ReflexDeviceSettings(screening, (IGeneralMeasurementSettings)repository.GetSettings(GeneralMeasurementSettingModelId.UniqueId), null, null,
                    false, new[] { screening.ManualStimulusOutput }, 50, ReflexType.Screening, excludeTppWhenCaluculatingTargetPressure: true);

                DevelopmentTweaks.FastDemoDevice = true;
                var device = new OtoFlexDemoDevice(OdsTrace.Instance.Logger);
                DevelopmentTweaks.FastDemoDevice = false;
                var done = new ManualResetEvent(false);
                messenger.Register<ReflexCurveStoppedEvent>(this, e => { if (e.LastCurveInSequence) done.Set(); });
                // 333's reflex sink, as its measurement handler makes it and joins it to the device.
                var sinkType = typeof(MeasurementHandler).Assembly.GetType("IxbeVel.Immittance.TestModel.Reflex.ReflexDataSink");
                var sink = Activator.CreateInstance(sinkType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                    new object[] { measurement, messenger, OdsTrace.Instance.Logger }, null);
                sinkType.GetMethod("AssociateDevice").Invoke(sink, new object[] { device });

                device.StartReflexMeasurement(settings);
                Assert.IsTrue(done.WaitOne(TimeSpan.FromSeconds(60)), "the screening did not complete");

                // The curves' commands reach the model through the command queue.
                var model = controller.GetCurrentModel();
                Assert.IsTrue(SpinWait.SpinUntil(() => model.Tests.Count(t => !t.IsRunning) == 4, 10000), "the curves did not reach the model");
                var tone = model.Tests.Where(t => t.ReflexType == ReflexType.Screening && t.StimulusType == ReflexSignalType.Freq1kHz).ToList();
                var noise = model.Tests.Where(t => t.ReflexType == ReflexType.Screening && t.StimulusType == ReflexSignalType.BBN).ToList();
                Assert.AreEqual(new[] { 85.0 }, tone.Select(t => t.StimulusLevel).ToArray());
                Assert.AreEqual(ThresholdStatus.Found, tone[0].ThresholdStatus);
                Assert.AreEqual(new[] { 60.0, 63.0, 66.0 }, noise.Select(t => t.StimulusLevel).ToArray());
                Assert.IsFalse(noise.Any(t => t.ThresholdStatus == ThresholdStatus.Found));
            }
        }
    }
}
