/*
 * Loads a speech audiogram into a module session built from the action deserializer, the TorviLin
 * assembly and the speech model, then reads it back from the speech repository. RightSrt builds
 * the audiogram both tests start from. The first test checks the stored conditions and point. The
 * second replaces the curve with two points and checks the SRT calculated from the read model.
 * Descriptors are looked up by the measurement time given to the action.
 */
using System;
using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;
using IxbeVel.Audiometry.Calculations;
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
        /// <summary>
        /// SessionTime stamps the session file. Measured stamps the audiogram action and is the key
        /// the speech descriptors are found under.
        /// </summary>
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
            // Intensity1 is in tenths of a dB and ScorePct in hundredths of a percent: the asserts
            // below read 350 as 35.0 dB and 5000 as 50.0 %.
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
                // The right ear follows from the so_ACR output of the measurement condition, and
                // SRT follows from its speech measurement type.
                Assert.AreEqual(Ears.Right, test.Conditions.TargetEar);
                var point = test.Points.Single();
                Assert.AreEqual(35.0, point.Intensity.Level);
                Assert.AreEqual(50.0, point.ScorePct);
                Assert.AreEqual(25, point.Words);
            }
        }

        /// <summary>
        /// The SRT the speech presentation (306) shows for a test of the session: 640's SrtCalculation
        /// interpolates the level of 50 % between the scores around it (30 dB: 20 %, 40 dB: 80 %).
        /// </summary>
        [Test]
        public void SrtOfASpeechTestOfTheSessionIsTheLevelOfHalfTheWords()
        {
            var audioSession = RightSrt();
            var curve = audioSession.SpeechSRTAudiogram[0].Curve;
            // Clearing the curve drops the 35 dB point that RightSrt added, so only the two points
            // on either side of 50 % remain.
            curve.Clear();
            curve.Add(new Aud200_11XML.TSpeechStatusPoint { Intensity1 = 300, ScorePct = 2000, Words = 25, Status = TPointStatus.ps_NoStatus });
            curve.Add(new Aud200_11XML.TSpeechStatusPoint { Intensity1 = 400, ScorePct = 8000, Words = 25, Status = TPointStatus.ps_NoStatus });
            using (var session = new ModuleSession("IxbeVel.Audiometry.ActionDeserializer.dll", "IxbeVel.Audiometry.TorviLin.dll", "IxbeVel.Audiometry.SpeechModel.dll"))
            {
                session.Load(ModuleSession.File(SessionTime, Tuple.Create("Audiogram", Measured, (object)audioSession)));
                var repository = session.Container.Resolve<ISpeechRepository>();
                var test = repository.GetReadModel(repository.GetDescriptors()[Measured]).DataSet.Tests.Single();

                // 50 % lies 30 of the 60 percentage points from 20 % to 80 %, so the level is 30 +
                // 10 × 30 / 60 = 35 dB.
                Assert.AreEqual(35.0, SrtCalculation.Calculate(test, false).Intensity.Level);
                // With only the first point, 30 dB at 20 %, no pair of scores brackets 50 %, and
                // the calculation returns null.
                Assert.IsNull(SrtCalculation.Calculate(new SpeechTest(test.Conditions, test.Points.Take(1), null), false));
            }
        }
    }
}
