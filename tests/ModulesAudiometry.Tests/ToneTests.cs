/*
 * Converts a left-ear air conduction threshold audiogram through IFriendlyConverter and loads it
 * as an action of a module session built from the action deserializer, the LanmeLia assembly and
 * the tone model. It then reads the audiogram back from the tone repository. The asserts check
 * that the measurement condition becomes ear, transducer and level type, and that the curve's
 * points keep their frequencies, levels and response.
 */
using System;
using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.ToneModel.Interface;
using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using IxbeVel.XmlActionSerializer.Interface;
using NUnit.Framework;
using Tests.Shared;
using Aud200_13 = BriteMex.Data.Audiogram.Aud200_13;

namespace ModulesAudiometry.Tests
{
    [TestFixture]
    public class ToneTests
    {
        static readonly DateTime SessionTime = new DateTime(2021, 3, 4, 9, 0, 0);
        static readonly DateTime Measured = new DateTime(2021, 3, 4, 9, 15, 0);

        static TTonePoint Point(short freq, short level)
        {
            // Freq1 and Freq2 get the same value, so each point stands for a single frequency. A
            // point with no status is read back as heard.
            return new TTonePoint { Freq1 = freq, Freq2 = freq, Intensity1 = level, Status = TPointStatus.ps_NoStatus };
        }

        /// <summary>An air conduction threshold of the left ear, TDH-39, in dB HL.</summary>
        static Aud200_13.TAudioSession LeftAirThreshold()
        {
            var session = new Aud200_13.TAudioSession();
            // A new session already holds a threshold audiogram at index 0, so the test fills it
            // in place rather than adding one.
            var thr = session.ToneTHRAudiogram[0];
            thr.MeasCond.SignalType1 = TSignalType.st_Tone;
            thr.MeasCond.SignalOutput1 = TSignalOutput.so_ACL;
            thr.MeasCond.TransType1 = TTransType.tt_TDH39;
            thr.MeasCond.dBWeighting1 = TdBWeighting.dw_HTL;
            thr.Curve.Add(Point(1000, 250));
            thr.Curve.Add(Point(2000, 400));
            return session;
        }

        [Test]
        public void ToneAudiogramOfTheSessionReachesTheToneReadModel()
        {
            using (var session = new ModuleSession("IxbeVel.Audiometry.ActionDeserializer.dll", "IxbeVel.Audiometry.LanmeLia.dll", "IxbeVel.Audiometry.ToneModel.dll"))
            {
                session.Load(ModuleSession.File(SessionTime, Tuple.Create("Audiogram", Measured, ((IFriendlyConverter)LeftAirThreshold()).Convert())));

                var repository = session.Container.Resolve<IToneRepository>();
                var readModel = repository.GetReadModel(repository.GetDescriptors()[Measured]);

                Assert.AreEqual(Measured, readModel.DateOfMeasurement);
                Assert.IsTrue(readModel.IsReadOnly);
                var test = readModel.Audiogram.Tests.Single();
                Assert.AreEqual(Ears.Left, test.Conditions.TargetEar);
                Assert.AreEqual(Transducer.TransducerType.Air, test.Conditions.TransducerType);
                Assert.AreEqual(LevelType.THR, test.Conditions.LevelType);
                Assert.AreEqual(new[] { 1000.0, 2000.0 }, test.Points.Select(x => x.Frequency).ToArray());
                // Intensity1 is stored in tenths of a dB, so the 400 of the 2000 Hz point reads as
                // 40.0, and dw_HTL gives the HL unit.
                Assert.AreEqual(40.0, test.Points.Last().Intensity.Level);
                Assert.AreEqual(Intensity.IntensityUnit.HL, test.Points.Last().Intensity.Unit);
                Assert.AreEqual(Response.Heard, test.Points.First().Response);
                Assert.IsTrue(readModel.ContainsTest(Ears.Left, Transducer.TransducerType.Air, LevelType.THR, null));
            }
        }
    }
}
