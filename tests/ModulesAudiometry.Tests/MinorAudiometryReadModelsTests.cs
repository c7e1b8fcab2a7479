/*
 * Builds audiometry session files in memory, loads each into a ModuleSession that holds only the
 * action deserializer and the modules that file needs, and checks what the resolved repositories'
 * read models contain. Each test fills the XML session objects and hands them to
 * ModuleSession.File under a data-type key and the Measured time. It then reads them back through
 * Measurement, which finds the read model by that same time. Tone-type, DLI, SISI, Bekesy and MLD
 * levels stored in tenths of a dB come back in dB, channel outputs come back as ears, and the
 * file's enums come back as the read models' own values.
 */
using System;
using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;
using IxbeVel.Audiometry.AblbModel.Interface;
using IxbeVel.Audiometry.BekesyModel.Interface;
using IxbeVel.Audiometry.DliModel.Interface;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.LoudnessScalingModel.Interface;
using IxbeVel.Audiometry.MldModel.Interface;
using IxbeVel.Audiometry.QuickSinModel.Interface;
using IxbeVel.Audiometry.SiSiModel.Interface;
using NorsaVel.DataModel.Interface;
using NUnit.Framework;
using Tests.Shared;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using Aud200 = BriteMex.Data.Audiogram.Aud200;
using Aud200_4 = BriteMex.Data.Audiogram.Aud200_4;
using Aud200_7 = BriteMex.Data.Audiogram.Aud200_7;
using Aud200_8 = BriteMex.Data.Audiogram.Aud200_8;
using Aud200_12XML = BriteMex.Data.Audiogram.Aud200_12XML;
using LoudnessScaling_100 = BriteMex.Data.LoudnessScaling.LoudnessScaling_100;
using LoudnessScaling_110_1XML = BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1XML;
using LoudnessScalingSignal = IxbeVel.Audiometry.LoudnessScalingModel.Interface.SignalType;

namespace ModulesAudiometry.Tests
{
    /// <summary>
    /// The read models the report elements of the minor audiometry tests show (their current-measurement
    /// controllers take the repositories of 624-631), filled from a session file as the kernel saves it.
    /// </summary>
    [TestFixture]
    public class MinorAudiometryReadModelsTests
    {
        /// <summary>
        /// The session's own time; the descriptors are keyed by Measured, the time each action is
        /// given in the file, not by this one.
        /// </summary>
        static readonly DateTime SessionTime = new DateTime(2021, 3, 4, 9, 0, 0);
        static readonly DateTime Measured = new DateTime(2021, 3, 4, 10, 20, 0);

        /// <summary>
        /// Returns the read model of the measurement whose descriptor is keyed by Measured. Every
        /// test gives its action that time, so the lookup reaches the data the test has just
        /// loaded.
        /// </summary>
        static TReadModel Measurement<TId, TReadModel>(IModelRepository<TId, DateTime, TReadModel> repository) where TId : AggregateId
        {
            return repository.GetReadModel(repository.GetDescriptors()[Measured]);
        }

        /// <summary>
        /// Makes channel 1 a TDH39 tone weighted in HL on the given output. The output is what the
        /// read model turns into the ear, as the asserts show: ACCondA reads as the right ear and
        /// ACCondB as the left.
        /// </summary>
        static void Stimulus(Aud200.TMeasCond measCond, TSignalOutput output)
        {
            measCond.SignalType1 = TSignalType.Tone;
            measCond.SignalOutput1 = output;
            measCond.TransType1 = TTransType.TDH39;
            measCond.dBWeighting1 = TdBWeighting.Hl;
        }

        /// <summary>
        /// ABLB, DLI and SISI of the session file (the session-file viewer's stores 288, 289, 293): the ear,
        /// the balance, difference-limen and SISI points and the comments per ear.
        /// </summary>
        [Test]
        public void AblbDliAndSisiOfTheSessionReachTheirReadModels()
        {
            // A new session already holds an ABLB audiogram at index 0 and one DLI and one SISI
            // audiogram, which the test fills in rather than adds.
            var xml = new Aud200_12XML.TAudioSession();
            var ablb = xml.ABLBAudiogram[0];
            // Only channel 2's output is set here. With ACCondB the read model reports the left
            // ear, and the asserts expect channel 2's level as the left intensity.
            ablb.MeasCond.SignalOutput2 = TSignalOutput.ACCondB;
            ablb.MeasCond.TransType2 = TTransType.TDH39;
            // Levels are in tenths of a dB: 400 and 550 read back as 40 and 55, with channel 2's
            // 55 as the left intensity and channel 1's 40 as the right.
            ablb.Curve.Add(new TTonePoint { Freq1 = 1000, Intensity1 = 400, Intensity2 = 550 });
            var dli = xml.DLIAudiogram.Audiograms[0];
            Stimulus(dli.MeasCond, TSignalOutput.ACCondA);
            // ModSize is scaled like the level, so 15 reads back as 1.5 and 600 reads back as 60
            // dB.
            dli.Curve.Add(new TDLIPoint { Freq1 = 2000, Intensity1 = 600, ModSize = 15 });
            xml.DLIAudiogram.CommentRight = "steady";
            var sisi = xml.SiSiAudiogram.Audiograms[0];
            Stimulus(sisi.MeasCond, TSignalOutput.ACCondB);
            // The level 200 reads back as 20 dB, while the hit and increment counts 18 and 20 come
            // through unscaled.
            sisi.Curve.Add(new TSiSiPoint { Freq1 = 4000, Intensity1 = 200, ModSize = 10, NOFHits = 18, NOFIncrements = 20 });
            xml.SiSiAudiogram.CommentLeft = "cochlear";

            // Loads the action deserializer together with the ABLB, DLI and SISI stores and their
            // interface assemblies, which the three repositories resolved below come from.
            using (var session = new ModuleSession("IxbeVel.Audiometry.ActionDeserializer.dll",
                "IxbeVel.Audiometry.ZalsaTo.dll", "IxbeVel.Audiometry.ZalsaTo.Interface.dll",
                "IxbeVel.Audiometry.AlneNo.dll", "IxbeVel.Audiometry.AlneNo.Interface.dll",
                "IxbeVel.Audiometry.GndSiSiDataStore.dll", "IxbeVel.Audiometry.GndSiSiDataStore.Interface.dll"))
            {
                // A single audiogram action under the Audiogram key at Measured feeds all three
                // stores.
                session.Load(ModuleSession.File(SessionTime, Tuple.Create("Audiogram", Measured, (object)xml)));

                var ablbTest = Measurement(session.Container.Resolve<IAblbRepository>()).DataSet;
                Assert.AreEqual(Ear.Left, ablbTest.MeasurementConditions.Ear);
                Assert.AreEqual(Transducer.TransducerType.Air, ablbTest.MeasurementConditions.TransducerType);
                var balance = ablbTest.Measurements.Single();
                Assert.AreEqual(1000, balance.Frequency);
                // Flattening gives the left and then the right intensity for each point, so the
                // single point yields 55 then 40.
                Assert.AreEqual(new[] { 55.0, 40.0 }, balance.Points.SelectMany(p => new[] { p.LeftIntensity, p.RightIntensity }));

                var dliTest = Measurement(session.Container.Resolve<IDliRepository>()).DataSet;
                var dliMeasurement = dliTest.Measurements.Single();
                Assert.AreEqual(Ear.Right, dliMeasurement.Condition.TargetEar);
                Assert.AreEqual(new[] { 2000.0, 60.0, 1.5 }, dliMeasurement.Curve.SelectMany(p => new[] { p.Frequency, p.Intensity, p.ModSize }));
                Assert.AreEqual("steady", dliTest.CommentRight);

                var sisiTest = Measurement(session.Container.Resolve<ISiSiRepository>()).DataSet;
                var sisiMeasurement = sisiTest.Measurements.Single();
                Assert.AreEqual(Ear.Left, sisiMeasurement.Condition.TargetEar);
                var sisiPoint = sisiMeasurement.Curve.Single();
                Assert.AreEqual(new[] { 4000.0, 20.0 }, new[] { sisiPoint.Frequency, sisiPoint.Intensity.Level });
                Assert.AreEqual(new[] { 18, 20 }, new[] { sisiPoint.Hits, sisiPoint.Increments });
                Assert.AreEqual("cochlear", sisiTest.CommentLeft);
            }
        }

        /// <summary>
        /// Bekesy, MLD and QuickSIN of the session file (stores 533, 535, 292): the tracked threshold, the
        /// masking level difference point and the QuickSIN score with its SNR loss.
        /// </summary>
        [Test]
        public void BekesyMldAndQuickSinOfTheSessionReachTheirReadModels()
        {
            var xml = new Aud200_12XML.TAudioSession();
            // The file's Continuous update method is expected back as SemiContinuous in the read
            // model.
            var curve = new Aud200_8.BekesyCurve
            {
                SignalType1 = TSignalType.Tone, SignalOutput1 = TSignalOutput.ACCondB, TransType1 = TTransType.TDH39,
                SignalOutput2 = TSignalOutput.ACCondB, TransType2 = TTransType.TDH39,
                FrequencyUpdateMethod = Aud200_8.FrequencyUpdateMethod.Continuous,
            };
            // Intensity1 300 at 1000 Hz reads back as 30 dB; the second level is not checked in
            // this test.
            curve.Curve.Add(new Aud200_8.BekesyPoint { Freq = 1000, Intensity1 = 300, Intensity2 = -32767 });
            xml.Bekesy.Curves.Add(curve);
            Stimulus(xml.MLDAudiogram.MeasCond, TSignalOutput.ACCondA);
            // Signal 450 and masker 600 read back as 45 and 60 dB, and the presentation mode is
            // expected as the MLD model's value of the same name.
            xml.MLDAudiogram.Curve.Add(new Aud200_4.TMLDPoint { Freq1 = 500, Intensity1 = 450, Freq2 = 500, Intensity2 = 600, MldPresentationMode = BriteMex.Data.Audiogram.AudCommon.MldPresentationMode.SignalGreaterMasking });
            // One sentence at SNR 25 with five scoreable and five scored entries, in list 3. It is
            // the only scored data behind the SNR loss of 21 that the read model is expected to
            // report.
            var sentence = new Aud200_7.SentenceData { Sentence = "a large size in stockings is hard to sell", Snr = 25 };
            sentence.ScoreAbleWords.FromArray(new byte[] { 1, 2, 3, 4, 5 });
            sentence.ScoredWords.FromArray(new byte[] { 1, 2, 3, 4, 5 });
            var list = new Aud200_7.SentenceList { ListId = 3 };
            list.RawSentenceList.Add(sentence);
            // This level is not in tenths: 70 reads back as 70 dB, and ACCondA reads back as the
            // right ear.
            var quickSin = new Aud200_12XML.QuickSinExt { TestNumber = 1, SignalOutput1 = TSignalOutput.ACCondA, Intensity1 = 70 };
            quickSin.SentencesListList.Add(list);
            xml.QuickSinList.Add(quickSin);

            using (var session = new ModuleSession("IxbeVel.Audiometry.ActionDeserializer.dll",
                "IxbeVel.Audiometry.WeltaBex.dll", "IxbeVel.Audiometry.WeltaBex.Interface.dll",
                "IxbeVel.Audiometry.DorriRix.dll", "IxbeVel.Audiometry.DorriRix.Interface.dll",
                "IxbeVel.Audiometry.ZenriNo.dll", "IxbeVel.Audiometry.ZenriNo.Interface.dll"))
            {
                session.Load(ModuleSession.File(SessionTime, Tuple.Create("Audiogram", Measured, (object)xml)));

                var bekesy = Measurement(session.Container.Resolve<IBekesyRepository>()).DataSet.Measurements.Single();
                Assert.AreEqual(Ear.Left, bekesy.Condition.TargetEar);
                Assert.AreEqual(FrequencyUpdateMethod.SemiContinuous, bekesy.Condition.FrequencyUpdateMethod);
                Assert.AreEqual(new[] { 1000.0, 30.0 }, bekesy.Curve.SelectMany(p => new[] { p.Frequency, p.Intensity }));

                var mld = Measurement(session.Container.Resolve<IMldRepository>()).DataSet.Tests.Single();
                Assert.AreEqual(Transducer.TransducerType.Air, mld.Conditions.Transducer.Type);
                var mldPoint = mld.Points.Single();
                Assert.AreEqual(new[] { 500.0, 45.0, 60.0 }, new[] { mldPoint.Frequency, mldPoint.Intensity.Level, mldPoint.MaskingIntensity.Level });
                Assert.AreEqual(IxbeVel.Audiometry.MldModel.Interface.MldPresentationMode.SignalGreaterMasking, mldPoint.MldPresentationMode);

                var quickSinTest = Measurement(session.Container.Resolve<IQuickSinRepository>()).DataSet.QuickSinTests.Single();
                Assert.AreEqual(Ears.Right, quickSinTest.TargetEar);
                Assert.AreEqual(70.0, quickSinTest.Intensity.Level);
                Assert.AreEqual(21.0, quickSinTest.SnrLoss);
                Assert.AreEqual(3, quickSinTest.SentenceList.SentenceList.Single().ListId);
            }
        }

        /// <summary>
        /// The Bekesy point's second level (the other channel, stored in tenths of a dB as the first) reaches the read
        /// model in dB.
        /// </summary>
        [Test]
        public void TheBekesyMaskingLevelOfTheSessionIsReadInDecibels()
        {
            var xml = new Aud200_12XML.TAudioSession();
            // Unlike the previous test, this point sets a real second level, 450, which must come
            // back as 45 dB next to the first channel's 30.
            var curve = new Aud200_8.BekesyCurve { SignalType1 = TSignalType.Tone, SignalOutput1 = TSignalOutput.ACCondB, TransType1 = TTransType.TDH39 };
            curve.Curve.Add(new Aud200_8.BekesyPoint { Freq = 1000, Intensity1 = 300, Intensity2 = 450 });
            xml.Bekesy.Curves.Add(curve);

            // Only the Bekesy store is loaded for this check.
            using (var session = new ModuleSession("IxbeVel.Audiometry.ActionDeserializer.dll",
                "IxbeVel.Audiometry.WeltaBex.dll", "IxbeVel.Audiometry.WeltaBex.Interface.dll"))
            {
                session.Load(ModuleSession.File(SessionTime, Tuple.Create("Audiogram", Measured, (object)xml)));

                var point = Measurement(session.Container.Resolve<IBekesyRepository>()).DataSet.Measurements.Single().Curve.Single();
                Assert.AreEqual(new[] { 30.0, 45.0 }, new[] { point.Intensity, point.MaskingIntensity });
            }
        }

        /// <summary>
        /// A loudness scaling measured with pink noise (store 534, left ear), a signal the model does not name, is not
        /// reported as a warble tone but as unknown.
        /// </summary>
        [Test]
        public void ALoudnessScalingWithPinkNoiseIsNotReportedAsAWarbleTone()
        {
            var xml = new LoudnessScaling_110_1XML.LoudnessScalingSession();
            // The signal is what the test is about; the single data row at 1000 Hz gives the read
            // model a measurement to return.
            xml.LoudnessScaling[0].Signal = LoudnessScaling_100.TLSSignalType.fdbPinkNoise;
            xml.LoudnessScaling[0].SignalOutput = LoudnessScaling_100.TLSSignalOutput.fdbHeadphone;
            xml.LoudnessScaling[0].Data.Add(new LoudnessScaling_110_1XML.TLSMeasurementOneFreq { Frequency = 1000 });

            using (var session = new ModuleSession("IxbeVel.Audiometry.ActionDeserializer.dll",
                "IxbeVel.Audiometry.VelvoVia.dll", "IxbeVel.Audiometry.VelvoVia.Interface.dll", "IxbeVel.Audiometry.LoudnessScalingModel.dll"))
            {
                // The action goes in under the left-ear loudness scaling key, which is why the
                // left-ear repository resolved below holds it.
                session.Load(ModuleSession.File(SessionTime, Tuple.Create("LoudnessScaling_L", Measured, (object)xml)));

                // The repository is generic over the ear's id type, and the left-ear id matches
                // the key the action was stored under.
                var repository = session.Container.Resolve<ILoudnessScalingRepository<LoudnessScalingLId>>();
                var measurement = repository.GetReadModel(repository.GetDescriptors()[Measured]).DataSet.Measurements.First();
                Assert.AreEqual(LoudnessScalingSignal.Unknown, measurement.MeasurementConditions.SignalType);
            }
        }
    }
}
