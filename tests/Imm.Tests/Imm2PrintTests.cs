using System;
using System.Collections.Generic;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Plugin;
using BriteMex.Plugin.Immittance2;
using IxbeVel.Immittance.DataController.Interface.Reflex;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.Reporting.ReflexThreshold;
using IxbeVel.Immittance.Reporting.TympTable;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.TestModel.Interface.Reflex;
using IxbeVel.Immittance.TestModel.Interface.Tymp;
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

        [Test]
        public void TheMeasuredTympanogramIsInTheReportsTympTable()
        {
            using (var session = new ModuleSession("BriteMex.Plugin.Immittance2.dll", "IxbeVel.Immittance.DataModel.dll", "IxbeVel.Immittance.DataController.Tymp.dll",
                "ValdaVan.Modules.Common.EventProcessingPresentation.dll", "ValdaVan.Modules.Common.GuiSyncContext.dll", "IxbeVel.Immittance.MeasurementSettings.dll", "IxbeVel.Immittance.DeviceValues.dll", "IxbeVel.Immittance.TestModel.dll",
                "IxbeVel.Immittance.ConfigurationSettings.dll", "IxbeVel.Immittance.ViewOptions.General.dll"))
            using (var plugin = new Immittance2Plugin())
            {
                session.Container.AddInstance(new WinFormSyncObject());
                plugin.SendNotification += (s, e) => (e.Notification as BeginEditingNotification)?.Response(true);

                var controller = session.Container.Resolve<ITympController>();
                var measurement = new MeasurementHandlerId();
                controller.ConnectToModels(measurement);
                Assert.IsTrue(controller.CreateNewActiveModel(new DateTime(2026, 12, 14, 9, 30, 0)));
                // The report's tymp table of the right ear, with the general view options (unit) of the settings repository.
                var table = new TympTableReportVM(controller, session.Container.Resolve<IGUIMessenger>(), session.Container.Resolve<ISettingsRepository>());
                table.Initialize(new ReportElementSettingsVO().SetStringSetting("SideKey", "Right"));

                // The device's tympanogram as its data sink hands it on.
                var tymp = new TympTest(1, Ear.Right);
                tymp.AddPointsToCurve(new[] { new AdmittancePressurePoint(-200, 0.4, 0), new AdmittancePressurePoint(-20, 1.2, 0), new AdmittancePressurePoint(200, 0.5, 0) });
                session.Container.Resolve<IMessenger>().Send(new TympCurvesTestReceivedEvent(measurement, new List<ITympTest> { tymp }, DateTime.Now));

                Assert.AreEqual("-20", table.TppString);
                Assert.AreEqual("0.8", table.SaString);
            }
        }
    }
}
