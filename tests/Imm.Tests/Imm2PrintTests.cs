using System;
using System.Collections.Generic;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Plugin;
using BriteMex.Plugin.Immittance2;
using IxbeVel.Immittance.DataController.Interface.Reflex;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.Reporting.ReflexThreshold;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.TestModel.Interface.Reflex;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using NUnit.Framework;
using Tests.Shared;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace Imm.Tests
{
    /// <summary>
    /// Job 2: the reflexes of a measurement reach the report's reflex threshold table (332) as the
    /// report builder makes it: the element's view model over the reflex controller (its views are
    /// WPF and are not made here). The modules are those of the kernel's DI scan; the kernel's side
    /// grants the plug-in's begin-editing request as it does.
    /// </summary>
    [TestFixture]
    public class Imm2PrintTests
    {
        [Test]
        public void TheMeasuredReflexThresholdsAndDecayAreInTheReportsReflexTable()
        {
            using (var session = new ModuleSession("BriteMex.Plugin.Immittance2.dll", "IxbeVel.Immittance.DataModel.dll", "IxbeVel.Immittance.DataController.Reflex.dll",
                "ValdaVan.Modules.Common.EventProcessingPresentation.dll", "ValdaVan.Modules.Common.GuiSyncContext.dll"))
            using (var plugin = new Immittance2Plugin())
            {
                session.Container.AddInstance(new WinFormSyncObject());
                plugin.SendNotification += (s, e) => (e.Notification as BeginEditingNotification)?.Response(true);

                // The measurement joined to a new active model as the immittance tool bar and measurement handler do.
                var controller = session.Container.Resolve<IReflexController>();
                var measurement = new MeasurementHandlerId();
                controller.ConnectToModels(measurement);
                Assert.IsTrue(controller.CreateNewActiveModel(new DateTime(2026, 12, 14, 9, 30, 0)));
                var table = new ReflexThresholdTableVm(controller, session.Container.Resolve<IReflexPresentationService>(), session.Container.Resolve<IGUIMessenger>());
                table.Initialize(new ReportElementSettingsVO());

                // The device's reflex tests as its data sink hands them on.
                var threshold = new ReflexTest(1, Ear.Right, ReflexType.Threshold) { StimulusType = ReflexSignalType.Freq1kHz, StimulusOutput = StimulusOutput.Ipsi, StimulusLevel = 85, ProbeToneFrequency = 226, ThresholdStatus = ThresholdStatus.ThresholdFound };
                var decay = new ReflexTest(2, Ear.Right, ReflexType.Decay) { StimulusType = ReflexSignalType.Freq500Hz, StimulusOutput = StimulusOutput.Ipsi, StimulusLevel = 95, ProbeToneFrequency = 226, HalfDeflectionTime = 3.46 };
                session.Container.Resolve<IMessenger>().Send(new ReflexCurvesTestReceivedEvent(measurement, new List<IReflexTest> { threshold, decay }, DateTime.Now));

                Assert.AreEqual("85", table.IpsiRight1000.ValueString);
                Assert.AreEqual("", table.IpsiLeft1000.ValueString);
                Assert.AreEqual("3.5", table.DecayIpsiRight500);
            }
        }
    }
}
