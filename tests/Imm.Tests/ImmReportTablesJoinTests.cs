using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Plugin;
using BriteMex.Plugin.Immittance2;
using IxbeVel.Immittance.DataController.Interface.Reflex;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.Reporting.ReflexScreening;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.MeasurementMetaData.Interface;
using IxbeVel.Immittance.TestModel.Interface.Reflex;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.XmlActionSerializer.Interface;
using NorsaVel.GenericXmlSerializer;
using NorsaVel.NoahDataTypeCodes;
using NUnit.Framework;
using Tests.Shared;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using Noah = BriteMex.Data.Impedance100_3;

namespace Imm.Tests
{
    /// <summary>
    /// The reflexes of a stored immittance-2 session, opened by the plug-in (457 FromNoah), reach the
    /// report's reflex tables (332) as they ask for them: the elements' view models over the reflex
    /// controller, as Imm2PrintTests makes them (the deflection table's view model is WPF: its
    /// questions to the presentation service are asked here as it asks them).
    /// </summary>
    [TestFixture]
    public class ImmReportTablesJoinTests
    {
        static readonly DateTime Measured = new DateTime(2026, 12, 14, 9, 30, 0);

        static Noah.ReflexTest Reflex(Noah.ReflexType type, Noah.ReflexSignalType signal, Noah.StimulusOutput output, Noah.ThresholdStatus status)
        {
            return new Noah.ReflexTest { ReflexType = type, SignalType = signal, StimulusOutput = output, ThresholdStatus = status, ProbeToneFrequency = 226, StimulusLevel = 95,
                Probe = Noah.ProbeType.Probe226Hz, Curve = new List<Noah.DeflectionTimePoint>() };
        }

        /// <summary>The ear's stored action (the stimulus ear's reflexes) opened by the plug-in.</summary>
        static IEnumerable<IReflexTest> Opened(Immittance2Plugin plugin, DataType ear, params Noah.ReflexTest[] reflexes)
        {
            var session = new Noah.ImpedanceSession { DateOfMeasurement = Measured };
            session.ReflexTests.AddRange(reflexes);
            var action = new NoahAction(new ActionData(new ActionId(ear, Measured), Measured, 100, 3, PluginNumber.Immittance2, 0, Measured, ""),
                new XmlMeasurementData(session.ObjectToXmlString()));
            return ((ImmittanceData)plugin.FromNoah(action).MeasurementData).ReflexTests;
        }

        /// <summary>
        /// Jobs: the reflex deflection table (332 ReflexThresholdDeflectionTableVm) of the right ear finds
        /// its ipsilateral (Initiating) and contralateral (TerminatingOpposite) broadband-noise thresholds
        /// (Initiating, TerminatingOpposite and BroadBandNoise had values of their own: the table stayed
        /// empty); the screening table marks an absent reflex (NoDeflectionNoResponse, a value of its own,
        /// while the stored status is ReflexAbsent: it was not marked).
        /// </summary>
        [Test]
        public void StoredReflexesFillTheDeflectionTableAndTheScreeningTableMarksTheAbsentOne()
        {
            using (var session = new ModuleSession("BriteMex.Plugin.Immittance2.dll", "IxbeVel.Immittance.DataModel.dll", "IxbeVel.Immittance.DataController.Reflex.dll",
                "ValdaVan.Modules.Common.EventProcessingPresentation.dll", "ValdaVan.Modules.Common.GuiSyncContext.dll"))
            using (var plugin = new Immittance2Plugin())
            {
                session.Container.AddInstance(new WinFormSyncObject());
                plugin.SendNotification += (s, e) => (e.Notification as BeginEditingNotification)?.Response(true);
                var controller = session.Container.Resolve<IReflexController>();
                var measurement = new MeasurementHandlerId();
                controller.ConnectToModels(measurement);
                Assert.IsTrue(controller.CreateNewActiveModel(Measured));
                var presentation = session.Container.Resolve<IReflexPresentationService>();
                var screening = new ScreeningTableVm(controller, presentation, session.Container.Resolve<IGUIMessenger>());
                screening.Initialize(new ReportElementSettingsVO());

                // The right ear's ipsilateral reflexes, and the contralateral one stimulated on the left
                // ear with the probe in the right.
                var tests = Opened(plugin, DataType.ImpedanceSessionRightEar,
                        Reflex(Noah.ReflexType.Screening, Noah.ReflexSignalType.Freq1kHz, Noah.StimulusOutput.Ipsi, Noah.ThresholdStatus.ReflexAbsent),
                        Reflex(Noah.ReflexType.Threshold, Noah.ReflexSignalType.BBN, Noah.StimulusOutput.Ipsi, Noah.ThresholdStatus.ReflexPresent))
                    .Concat(Opened(plugin, DataType.DataTypeImmOtoflexLeft,
                        Reflex(Noah.ReflexType.Threshold, Noah.ReflexSignalType.BBN, Noah.StimulusOutput.Contra, Noah.ThresholdStatus.ReflexPresent)));
                session.Container.Resolve<IMessenger>().Send(new ReflexCurvesTestReceivedEvent(measurement, tests.ToList(), DateTime.Now));

                Assert.IsTrue(screening.IpsiRight1000.IsNoResponse);
                var reflexes = controller.GetCurrentModel().Tests;
                Assert.IsNotNull(presentation.GetThresholdForPresentation(reflexes, Ear.Right, ReflexType.Threshold, ReflexSignalType.BBN, 226, StimulusOutput.Initiating));
                Assert.IsNotNull(presentation.GetThresholdForPresentation(reflexes, Ear.Right, ReflexType.Threshold, ReflexSignalType.BBN, 226, StimulusOutput.TerminatingOpposite));
            }
        }
    }
}
