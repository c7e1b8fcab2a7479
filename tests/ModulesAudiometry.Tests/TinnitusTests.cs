using System;
using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;
using IxbeVel.Audiometry.TinnitusConfigurationModel.Interface;
using IxbeVel.Audiometry.TinnitusConfigurationModel.Interface.Commands;
using IxbeVel.Audiometry.TinnitusModel.Interface;
using NUnit.Framework;
using Tests.Shared;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using Aud200_9 = BriteMex.Data.Audiogram.Aud200_9;
using Aud200_12XML = BriteMex.Data.Audiogram.Aud200_12XML;

namespace ModulesAudiometry.Tests
{
    /// <summary>
    /// What the tinnitus evaluation table (307) and the tone graph's tinnitus overlay (311) read: the tinnitus
    /// repository's read models (219, filled by 295 from the session) and the tinnitus configuration model (085)
    /// that holds the evaluation chosen for the report.
    /// </summary>
    [TestFixture]
    public class TinnitusTests
    {
        static readonly DateTime SessionTime = new DateTime(2021, 3, 4, 9, 0, 0);
        static readonly DateTime Measured = new DateTime(2021, 3, 4, 10, 5, 0);
        static readonly DateTime Evaluated = new DateTime(2021, 3, 4, 10, 0, 0);

        /// <summary>One evaluation: the right ear's tinnitus matched to a 4 kHz pure tone at 45 dB, maskable. The tone is
        /// stored as the plug-in's tinnitus converter (423, through 427 EnumUtil.GetSignalType) stores it: TSignalType.Tone.</summary>
        static Aud200_12XML.TAudioSession RightTinnitus()
        {
            var evaluation = new Aud200_9.TinnitusEvalData { DateTime = Evaluated, Note = "constant ringing" };
            evaluation.Right.PitchMatching = new Aud200_9.TinnitusMeasCond { Frequency = 4000, Level_dB = 45, Signal = TSignalType.Tone };
            evaluation.Right.Maskability = Aud200_9.TinnitusMaskability.BeyondLimitHighAndPlausible;
            var session = new Aud200_12XML.TAudioSession();
            session.Tinnitus.EvaluationList.Add(evaluation);
            return session;
        }

        [Test]
        public void TinnitusEvaluationOfTheSessionReachesTheReportElementsModels()
        {
            using (var session = new ModuleSession("IxbeVel.Audiometry.ActionDeserializer.dll", "IxbeVel.Audiometry.LorvaLor.dll", "IxbeVel.Audiometry.LorvaLor.Interface.dll",
                "IxbeVel.Audiometry.TinnitusConfigurationModel.Interface.dll", "ValdaVan.Modules.Common.ConfigurationRepository.dll", "ValdaVan.Modules.Common.EnvironmentServices.dll"))
            {
                session.Load(ModuleSession.File(SessionTime, Tuple.Create("Audiogram", Measured, (object)RightTinnitus())));

                var repository = session.Container.Resolve<ITinnitusRepository>();
                var evaluation = repository.GetReadModel(repository.GetDescriptors()[Measured]).DataSet.TinnitusTest.EvaluationList.Single();
                Assert.AreEqual(Evaluated, evaluation.testdate);
                Assert.AreEqual("constant ringing", evaluation.Note);
                Assert.AreEqual(4000.0, evaluation.Right.PitchMatching.Frequency);
                Assert.AreEqual(45.0, evaluation.Right.PitchMatching.Level);
                Assert.AreEqual(SignalType.PureTone, evaluation.Right.PitchMatching.Single);
                Assert.AreEqual(TinnitusMaskability.Complete, evaluation.Right.Maskability);

                // The evaluation picked for the report, as the external reporting's provider (286) sends it.
                var configuration = (ITinnitusConfigurationModel)session.Container.Resolve<IConfigurationRepository<ViewSettingsCategory>>().GetConfigurationModel(TinnitusConfigurationId.UniqueId);
                Assert.IsNull(configuration.TinnitusConfiguration.SelectedTinnitusTestTimeStamp);
                session.Container.Resolve<IMessenger>().Send(new SelectedTinnitusTestCommand(new TransactionId(Guid.NewGuid()), TinnitusConfigurationId.UniqueId, Evaluated));
                Assert.AreEqual(Evaluated, configuration.TinnitusConfiguration.SelectedTinnitusTestTimeStamp);
            }
        }
    }
}
