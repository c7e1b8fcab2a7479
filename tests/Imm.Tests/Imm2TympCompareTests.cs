/*
 * Checks that the tymp compare controller returns each ear's curves latest first, each paired with
 * its tymp model. Three curves are measured into one active model through tymp commands sent on
 * the messenger. The compare controller then gathers both ears before their lists are read.
 */
using System;
using System.Linq;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Plugin;
using BriteMex.Plugin.Immittance2;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using NUnit.Framework;
using Tests.Shared;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace Imm.Tests
{
    /// <summary>
    /// The tymp compare report element on its own (no compare screen picking curves) asks the
    /// compare controller (736) for every included curve of each ear: the session's left curves,
    /// the latest first, each with its tymp model.
    /// </summary>
    [TestFixture]
    public class Imm2TympCompareTests
    {
        [Test]
        public void TheCompareControllerGivesAnEarsIncludedCurvesLatestFirst()
        {
            // The plug-in, data model, tymp controller and presentation-support assemblies are
            // enough to resolve both controllers.
            using (var session = new ModuleSession("BriteMex.Plugin.Immittance2.dll", "IxbeVel.Immittance.DataModel.dll", "IxbeVel.Immittance.DataController.Tymp.dll",
                "ValdaVan.Modules.Common.EventProcessingPresentation.dll", "ValdaVan.Modules.Common.GuiSyncContext.dll"))
            using (var plugin = new Immittance2Plugin())
            {
                session.Container.AddInstance(new WinFormSyncObject());
                // Edit requests are granted automatically, so that the commands below can change
                // the model.
                plugin.SendNotification += (s, e) => (e.Notification as BeginEditingNotification)?.Response(true);
                var messenger = session.Container.Resolve<IMessenger>();
                var controller = session.Container.Resolve<ITympController>();
                Assert.IsTrue(controller.CreateNewActiveModel(DateTime.Now));
                // The id is read only after the model has been created, and every curve command
                // targets it.
                var id = controller.GetCurrentModelId();
                // Three curves measured into the session's model: left at 226 Hz, right, left at 1 kHz.
                foreach (var curve in new[] { Tuple.Create(Ear.Left, 226), Tuple.Create(Ear.Right, 226), Tuple.Create(Ear.Left, 1000) })
                {
                    var transaction = new TransactionId();
                    messenger.Send(new InitializeTympCurveCommand(transaction, id, new TestBaseData(curve.Item1), curve.Item2, TympSweepSpeed.Speed600, SweepDirection.Positive, true));
                    messenger.Send(new AddTympPointsCommand(transaction, id, new[] { new AdmittancePressurePoint(-100, 0.3, 0), new AdmittancePressurePoint(0, 0.9, 0) }.ToList()));
                    messenger.Send(new CompleteTympCurveCommand(transaction, id));
                }

                var compare = session.Container.Resolve<ITympCompareController>();
                // Both ears are added before reading; the assertions show that true selects the
                // left ear.
                compare.AddTymps(true);
                compare.AddTymps(false);
                var left = compare.GetTympsAndModels(true);

                // The left curves were measured at 226 Hz and then at 1000 Hz, so latest first
                // gives 1000 and then 226.
                Assert.AreEqual(new[] { 1000, 226 }, left.Select(x => x.Item1.ProbeToneFrequency).ToArray());
                // Every left entry must belong to the left ear and be paired with the session's
                // single model.
                Assert.IsTrue(left.All(x => x.Item1.Ear == Ear.Left && x.Item2.ModelId == id));
                // The right ear has exactly one curve.
                Assert.AreEqual(Ear.Right, compare.GetTympsAndModels(false).Single().Item1.Ear);
            }
        }
    }
}
