/*
 * A session with the plug-in and the tymp data model, controller and reporting modules builds the
 * tymp controller and the dynamic tymp table's view model over it. The table is initialized with
 * the ear setting, and then a curves event is sent for the controller's measurement. The
 * controller must be connected and hold an active model before the event arrives. The asserts read
 * the table right after sending, with nothing awaited, so the rows are in place by the time Send
 * returns.
 */
using System;
using System.Collections.Generic;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Plugin;
using BriteMex.Plugin.Immittance2;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Reporting.TympTable;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.TestModel.Interface.Tymp;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using NUnit.Framework;
using Tests.Shared;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace Imm.Tests
{
    /// <summary>
    /// The report's dynamic tymp table (332) with the side its definition provider stores by
    /// default and its side editor stores for both ears (Ear.None), over the tymp controller as
    /// Imm2PrintTests makes it.
    /// </summary>
    [TestFixture]
    public class Imm328TympTableTests
    {
        [Test]
        public void TheDynamicTympTableOfBothEarsListsTheMeasuredTympanograms()
        {
            using (var session = new ModuleSession("BriteMex.Plugin.Immittance2.dll", "IxbeVel.Immittance.DataModel.dll", "IxbeVel.Immittance.DataController.Tymp.dll",
                "ValdaVan.Modules.Common.EventProcessingPresentation.dll", "ValdaVan.Modules.Common.GuiSyncContext.dll", "IxbeVel.Immittance.MeasurementSettings.dll", "IxbeVel.Immittance.DeviceValues.dll", "IxbeVel.Immittance.TestModel.dll",
                "IxbeVel.Immittance.ConfigurationSettings.dll", "IxbeVel.Immittance.ViewOptions.General.dll"))
            using (var plugin = new Immittance2Plugin())
            {
                // The sync object is put in the container before the controller and the GUI
                // messenger are resolved.
                session.Container.AddInstance(new WinFormSyncObject());
                // Only begin-editing notifications are answered, always with true; any other
                // notification is ignored by the null-conditional call.
                plugin.SendNotification += (s, e) => (e.Notification as BeginEditingNotification)?.Response(true);

                var controller = session.Container.Resolve<ITympController>();
                var measurement = new MeasurementHandlerId();
                // The event sent at the end carries this same measurement id.
                controller.ConnectToModels(measurement);
                // The active model is what the received curves are stored into; the test stops
                // here if it cannot be made.
                Assert.IsTrue(controller.CreateNewActiveModel(new DateTime(2026, 12, 14, 9, 30, 0)));
                var table = new TympTableDynamicReportVm(controller, session.Container.Resolve<IGUIMessenger>(), session.Container.Resolve<ISettingsRepository>());
                // The ear is stored as the enum's name; Ear.None stands for both ears.
                table.Initialize(new ReportElementSettingsVO().SetStringSetting(TympTableDynamicDefinitionProvider.EAR_SETTING_KEY, Ear.None.ToString()));

                // Each curve has three points from -200 to 200, with its peak between them: -20
                // for the right ear, 0 for the left.
                var right = new TympTest(1, Ear.Right);
                right.AddPointsToCurve(new[] { new AdmittancePressurePoint(-200, 0.4, 0), new AdmittancePressurePoint(-20, 1.2, 0), new AdmittancePressurePoint(200, 0.5, 0) });
                var left = new TympTest(2, Ear.Left);
                left.AddPointsToCurve(new[] { new AdmittancePressurePoint(-200, 0.3, 0), new AdmittancePressurePoint(0, 0.9, 0), new AdmittancePressurePoint(200, 0.4, 0) });
                session.Container.Resolve<IMessenger>().Send(new TympCurvesTestReceivedEvent(measurement, new List<ITympTest> { right, left }, DateTime.Now));

                // With both ears shown, each of the two tympanograms gives one row: one for the
                // right ear and one for the left.
                Assert.AreEqual(2, table.DataRows.Count);
                Assert.IsTrue(table.IsMeasurementRowVisible);
            }
        }
    }
}
