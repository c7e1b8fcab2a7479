using System;
using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.SpeechModel.Interface;
using NUnit.Framework;
using Tests.Shared;
using Aud200_9 = BriteMex.Data.Audiogram.Aud200_9;
using Aud200_11XML = BriteMex.Data.Audiogram.Aud200_11XML;
using Aud200_12XML = BriteMex.Data.Audiogram.Aud200_12XML;

namespace ModulesAudiometry.Tests
{
    [TestFixture]
    public class SpeechTests
    {
        static readonly DateTime SessionTime = new DateTime(2021, 3, 4, 9, 0, 0);
        static readonly DateTime Measured = new DateTime(2021, 3, 4, 9, 40, 0);

        /// <summary>A speech reception threshold of the right ear: 50 % of 25 words at 35 dB HL.</summary>
        static Aud200_12XML.TAudioSession RightSrt()
        {
            var session = new Aud200_12XML.TAudioSession();
            var srt = new Aud200_11XML.TSpeechAudiogram();
            srt.MeasCond = new Aud200_9.TSpeechMeasCond
            {
                SpeechMeasurementType = SpeechMeasurementType.SpeechRecognisionThreshold,
                SignalType1 = TSignalType.st_MIC,
                SignalOutput1 = TSignalOutput.so_ACR,
                TransType1 = TTransType.tt_TDH39,
                dBWeighting1 = TdBWeighting.dw_HTL,
                Index = 1,
            };
            srt.Curve.Add(new Aud200_11XML.TSpeechStatusPoint { Intensity1 = 350, ScorePct = 5000, Words = 25, Status = TPointStatus.ps_NoStatus });
            session.SpeechSRTAudiogram.Add(srt);
            return session;
        }

        [Test]
        public void SpeechAudiogramOfTheSessionReachesTheSpeechReadModel()
        {
            using (var session = new ModuleSession("IxbeVel.Audiometry.ActionDeserializer.dll", "IxbeVel.Audiometry.TorviLin.dll", "IxbeVel.Audiometry.SpeechModel.dll"))
            {
                session.Load(ModuleSession.File(SessionTime, Tuple.Create("Audiogram", Measured, (object)RightSrt())));

                var repository = session.Container.Resolve<ISpeechRepository>();
                var readModel = repository.GetReadModel(repository.GetDescriptors()[Measured]);

                var test = readModel.DataSet.Tests.Single();
                Assert.AreEqual(SpeechTestType.SRT, test.Conditions.SpeechTestType);
                Assert.AreEqual(Ears.Right, test.Conditions.TargetEar);
                var point = test.Points.Single();
                Assert.AreEqual(35.0, point.Intensity.Level);
                Assert.AreEqual(50.0, point.ScorePct);
                Assert.AreEqual(25, point.Words);
            }
        }
    }
}
