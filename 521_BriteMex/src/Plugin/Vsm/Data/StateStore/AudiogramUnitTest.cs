/*
 * NUnit tests that build an AudiogramData from the InstrumentSimulatorSetup of a new
 * ReadOnlyConfiguration and check the curves it exposes through IAudiogramData, indexed by test
 * modality, then ear state, then curve type. Each test builds its own AudiogramData, writes points
 * with ChangeAudiogramCurve, and reads counts and tone point levels back. Many reads go through
 * curve references taken before the writes, so the tests check that curves are updated in place
 * and that a write in one modality shows up in the others. MakeAudiogramCurves seeds one ear state
 * with HL and Test1 points, and the event handler stores the first AudiogramDataChanged argument
 * in a field that TestAudiogramDynamics then checks.
 */
using System;
using NUnit.Framework;
using BriteMex.Plugin;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Vsm.VsmTypes;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;

namespace BriteMex.Plugin.Vsm.Data.StateStore
{
    [TestFixture]
    public class AudiogramUnitTest
    {
        private const string XMLFileName = @"c:\aud200Test.xml";

        /// <summary>
        /// Holds the EventArgs of the first AudiogramDataChanged notification seen by
        /// iAudiogramData_AudiogramDataChanged; it stays null until that handler runs, which is how
        /// TestAudiogramDynamics tells that the event was raised.
        /// </summary>
        private System.EventArgs audiogramEvent;

        /// <summary>
        /// Checks a freshly built AudiogramData: no pending change, HL curves holding 2 starting
        /// points, and at 125 Hz on the InstrumentSimulator binaural curves an HL level of 0 and a
        /// His level of 1100, both not visible.
        /// </summary>
        [Test]
        public void TestAudiogramConstruction()
        {
            AudiogramData audiogramData = new AudiogramData(
                new ReadOnlyConfiguration().InstrumentSimulatorSetup);
            // DataChanged must start false; a ChangeAudiogramCurve call, as in
            // TestAudiogramDynamics, is what the tests expect to set it.
            Assert.IsFalse(((IAudiogramData)audiogramData).DataChanged);

            Assert.IsNotNull(audiogramData);

            // some random points to test
            IAudiogramCurveSet earAndProgrammingFreeAudiogram = ((IAudiogramData)audiogramData)[TestModality.EarAndProgramming][EarStates.EarAndProgrammingFree];
            Assert.IsNotNull(earAndProgrammingFreeAudiogram);

            // real HL hear curve
            IToneAudiogramCurve earAndProgrammingFreeAudiogramHlHearCurve = earAndProgrammingFreeAudiogram[AudiogramCurveType.Hl];
            Assert.IsNotNull(earAndProgrammingFreeAudiogramHlHearCurve);
            // A fresh curve already holds 2 points before anything is written; later tests count
            // up from this base, for example 3 after one new frequency and 8 after the six
            // frequencies of MakeAudiogramCurves.
            Assert.AreEqual(
                2, 
                earAndProgrammingFreeAudiogramHlHearCurve.Count);

            // A His curve exists for this ear state although nothing has been written to it.
            Assert.IsNotNull(earAndProgrammingFreeAudiogram[AudiogramCurveType.His]);

            // The same indexer chain reaches the TestPhones modality with the binaural ear state;
            // only non-null results are checked for it here.
            IAudiogramCurveSet earAndProgrammingBinaudFreeAudiogram =
                ((IAudiogramData)audiogramData)[TestModality.TestPhones][EarStates.EarAndProgrammingBinaudFree];
            Assert.IsNotNull(earAndProgrammingBinaudFreeAudiogram);

            IToneAudiogramCurve earAndProgrammingBinaudFreeAudiogramHisCurve =
                earAndProgrammingBinaudFreeAudiogram[AudiogramCurveType.His];

            // leftAudiogram is the InstrumentSimulator modality with the binaural ear state, the
            // set whose points are checked one by one below.
            IAudiogramCurveSet leftAudiogram =
                ((IAudiogramData)audiogramData)[TestModality.InstrumentSimulator][EarStates.EarAndProgrammingBinaudFree];
            Assert.IsNotNull(leftAudiogram);

            IToneAudiogramCurve leftHlCurve = leftAudiogram[AudiogramCurveType.Hl];
            // Same 2-point starting count as the EarAndProgramming HL curve above.
            Assert.AreEqual(
                2,
                leftHlCurve.Count);

            // test a few individual frequency values with the programming curve
            ITonePoint tonePoint = leftHlCurve.GetTonePoint(125);
            // GetTonePoint looks a point up by frequency in Hz; 125 is one of the starting points,
            // so a point is expected, with level 0 and Visible false: starting points are present
            // but not visible.
            Assert.IsNotNull(tonePoint);
            Assert.AreEqual(
                0,
                tonePoint.Level);
            Assert.IsFalse(tonePoint.Visible);

            // The His curve is cast to IToneAudiogramCurveEx, so the test also fails with an
            // InvalidCastException if that curve does not implement it; it is cast back to
            // IToneAudiogramCurve to call GetTonePoint.
            IToneAudiogramCurveEx leftHis = (IToneAudiogramCurveEx)leftAudiogram[AudiogramCurveType.His];
            Assert.IsNotNull(leftHis);

            tonePoint = ((IToneAudiogramCurve)leftHis).GetTonePoint(125);
            Assert.IsNotNull(tonePoint);
           
            // At the same 125 Hz starting point His reads 1100 while HL reads 0, the same pair the
            // normal audiogram shows at 8000 Hz in TestNormalAudiogram.
            Assert.AreEqual(
               1100, 
                tonePoint.Level);
            Assert.IsFalse(tonePoint.Visible);
        }

        /// <summary>
        /// Walks one AudiogramData through writes whose effects build on each other, so the order
        /// of the steps matters: add an HL point, check it in every modality, add a Test1 point
        /// with the change event hooked, overwrite HL from the InstrumentSimulator side, then
        /// delete a point and try to delete an undeletable one.
        /// </summary>
        [Test]
        public void TestAudiogramDynamics()
        {
            AudiogramData audiogramData = new AudiogramData(
                new ReadOnlyConfiguration().InstrumentSimulatorSetup);

            Assert.IsNotNull(audiogramData);
            // do a simple test
            audiogramData.ChangeAudiogramCurve(
                TestModality.EarAndProgramming,
                EarStates.EarAndProgrammingBinaudFree,
                AudiogramCurveType.Hl,
                250,
                500);

            // The five-argument ChangeAudiogramCurve call above writes 500 at 250 Hz into the
            // EarAndProgramming HL curve of the binaural ear state; 250 Hz is not yet on the
            // curve, so the call adds a point.
            IAudiogramData iAudiogramData = audiogramData;
            Assert.IsNotNull(iAudiogramData);
            // After that single write DataChanged reads true through the interface.
            Assert.IsTrue(iAudiogramData.DataChanged);

            IAudiogramCurveSet earAndProgrammingFreeAudiogram = iAudiogramData[TestModality.EarAndProgramming][EarStates.EarAndProgrammingBinaudFree];
            Assert.IsNotNull(earAndProgrammingFreeAudiogram);
            IToneAudiogramCurve earAndProgrammingFreeHlCurve = earAndProgrammingFreeAudiogram[AudiogramCurveType.Hl];
            Assert.IsNotNull(earAndProgrammingFreeHlCurve);
            // 2 starting points plus the new 250 Hz point give 3.
            Assert.AreEqual(3, earAndProgrammingFreeHlCurve.Count);

            ITonePoint checkTonePoint = earAndProgrammingFreeHlCurve.GetTonePoint(250);
            Assert.IsNotNull(checkTonePoint);
            Assert.AreEqual(
                500,
                checkTonePoint.Level);
            // A point created through ChangeAudiogramCurve is Deletable, which the Delete step
            // near the end of this test relies on.
            Assert.IsTrue(checkTonePoint.Deletable);

            IToneAudiogramCurve earAndProgrammingFreeHisCurve = earAndProgrammingFreeAudiogram[AudiogramCurveType.His];
            Assert.IsNotNull(earAndProgrammingFreeHisCurve);
            // The His curve also gains a point at 250 Hz though only HL was written, so His points
            // follow HL writes.
            Assert.AreEqual(3, earAndProgrammingFreeHisCurve.Count);

            // Index access is expected to follow frequency order: the new 250 Hz point sits at
            // index 1, so exactly one point comes before it.
            checkTonePoint = earAndProgrammingFreeHisCurve[1];
            Assert.IsNotNull(checkTonePoint);
            Assert.AreEqual(
                250,
                checkTonePoint.Frequency);
            // With HL at 500 the His level at 250 Hz is expected to be 1150; the UCL step below
            // lowers HL to 100 and then expects His 1100 at the same frequency.
            Assert.AreEqual(
                1150,
                checkTonePoint.Level);

            // see if empSimAudiogram stays updated
            IToneAudiogramCurve propogationTestEmpHl =
                iAudiogramData[TestModality.InstrumentSimulator][EarStates.EarAndProgrammingBinaudFree][AudiogramCurveType.Hl];
            // This curve belongs to InstrumentSimulator, a different modality from the one
            // written, so a count of 3 and a level of 500 show the HL write spreading across
            // modalities.
            Assert.IsNotNull(propogationTestEmpHl);
            Assert.AreEqual(
                3,
                propogationTestEmpHl.Count);

            checkTonePoint = propogationTestEmpHl.GetTonePoint(250);
            Assert.IsNotNull(checkTonePoint);
            Assert.AreEqual(
                500,
                checkTonePoint.Level);

            // see if empAudiogram propogates correctly
            IToneAudiogramCurve propogationTestEmpHis =
                iAudiogramData[TestModality.TestPhones][EarStates.EarAndProgrammingBinaudFree][AudiogramCurveType.His];
            // The TestPhones His curve is expected to match the written modality: 3 points, with
            // 250 Hz at index 1 and level 1150.
            Assert.IsNotNull(propogationTestEmpHis);
            Assert.AreEqual(
                3,
                propogationTestEmpHis.Count);

            checkTonePoint = propogationTestEmpHis[1];
            Assert.IsNotNull(checkTonePoint);
            Assert.AreEqual(250, checkTonePoint.Frequency);
            Assert.AreEqual(1150, checkTonePoint.Level);

            // see if leftAudiogram real HL hear curve stays updated
            IToneAudiogramCurve leftAudiogramHl =
                iAudiogramData[TestModality.TestPhones][EarStates.EarAndProgrammingBinaudFree][AudiogramCurveType.Hl];
            // leftAudiogramHl reads the TestPhones HL curve; this reference is kept and reused by
            // the Delete step at the end of the test, which expects its count to fall back to 2.
            Assert.IsNotNull(leftAudiogramHl);
            Assert.AreEqual(
                3,
                leftAudiogramHl.Count);

            checkTonePoint = leftAudiogramHl.GetTonePoint(250);
            Assert.IsNotNull(checkTonePoint);
            Assert.AreEqual(
                500,
                checkTonePoint.Level);

            // see if leftAudiogram HIS curve propogates correctly
            IToneAudiogramCurve leftAudiogramHis = iAudiogramData[TestModality.TestPhones][EarStates.EarAndProgrammingBinaudFree][AudiogramCurveType.His];
            // The same TestPhones His curve as propogationTestEmpHis, read through a fresh indexer
            // chain, with the same expected values.
            Assert.IsNotNull(leftAudiogramHis);
            Assert.AreEqual(
                3,
                leftAudiogramHis.Count);

            checkTonePoint = leftAudiogramHis[1];
            Assert.IsNotNull(checkTonePoint);
            Assert.AreEqual(
                250, 
                checkTonePoint.Frequency);
            Assert.AreEqual(
                1150, 
                checkTonePoint.Level);

            // check the wait propagation test curve
            IToneAudiogramCurve preWaitTestCurve =
                earAndProgrammingFreeAudiogram[AudiogramCurveType.Test1];
            // The three Test1 references are taken before the next write and never read again from
            // the indexer, so the 900 checks below pass only if the existing curve objects are
            // updated in place.
            Assert.IsNotNull(preWaitTestCurve);

            IToneAudiogramCurve preWaitTestLeftCurve =
                iAudiogramData[TestModality.InstrumentSimulator][EarStates.EarAndProgrammingBinaudFree][AudiogramCurveType.Test1];
            Assert.IsNotNull(preWaitTestLeftCurve);

            IToneAudiogramCurve preWaitTestRightCurve =
                iAudiogramData[TestModality.TestPhones][EarStates.EarAndProgrammingBinaudFree][AudiogramCurveType.Test1];
            Assert.IsNotNull(preWaitTestRightCurve);

            // The handler is attached before the Test1 write so that the notification for that
            // write reaches iAudiogramData_AudiogramDataChanged and fills audiogramEvent.
            iAudiogramData.AudiogramDataChanged += new EventHandler(iAudiogramData_AudiogramDataChanged);
            audiogramData.ChangeAudiogramCurve(
                TestModality.EarAndProgramming,
                EarStates.EarAndProgrammingBinaudFree,
                AudiogramCurveType.Test1,
                3000,
                900); // not waiting for Ucl so should be propagated
 
            // 900 at 3000 Hz written to EarAndProgramming is expected in all three held Test1
            // curves: EarAndProgramming, InstrumentSimulator and TestPhones.
            Assert.AreEqual(
                900,
                preWaitTestCurve.GetTonePoint(3000).Level);

            Assert.AreEqual(
                900,
                preWaitTestLeftCurve.GetTonePoint(3000).Level);

            Assert.AreEqual(
                900,
                preWaitTestRightCurve.GetTonePoint(3000).Level);

            // make sure the event has been raised
            Assert.IsNotNull(audiogramEvent);

            // do a UCL change test
            audiogramData.ChangeAudiogramCurve(
                TestModality.InstrumentSimulator,
                EarStates.EarAndProgrammingBinaudFree,
                AudiogramCurveType.Hl,
                250,
                100);

            // Writing 100 at 250 Hz into the InstrumentSimulator HL curve, where a point at that
            // frequency already exists, replaces its level instead of adding a point, so the count
            // stays 3.
            Assert.AreEqual(
                3,
                propogationTestEmpHl.Count);

            // The matching His point drops from 1150 to 1100 once HL goes from 500 to 100.
            Assert.AreEqual(
                1100,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.InstrumentSimulator][EarStates.EarAndProgrammingBinaudFree][AudiogramCurveType.His]).GetTonePoint(250).Level);

            // do a delete on the curve
            audiogramData.ChangeAudiogramCurve(
                TestModality.TestPhones,
                EarStates.EarAndProgrammingBinaudFree,
                AudiogramCurveType.Hl,
                250,
                0,
                null,
                AudiogramCurveOperation.Delete);

            // The Delete operation on TestPhones HL at 250 Hz removes the point added earlier,
            // bringing the count from 3 back to 2; the level 0 and the null argument passed with
            // it do not show in any check here.
            Assert.AreEqual(
                2,
                leftAudiogramHl.Count);

            // GetTonePoint returns null for a frequency that has no point.
            Assert.IsNull(leftAudiogramHl.GetTonePoint(250));

            // make sure it catches exception for undeletable tone point
            bool exceptionThrown = false;
            // Deleting at 500 Hz is expected to raise UndeletableException; any other exception
            // type is not caught and fails the test, and no exception at all leaves
            // exceptionThrown false so the assertion below fails.
            try
            {
                audiogramData.ChangeAudiogramCurve(
                    TestModality.TestPhones,
                    EarStates.EarAndProgrammingBinaudFree,
                    AudiogramCurveType.Hl,
                    500,
                    0,
                    null,
                    AudiogramCurveOperation.Delete);
            }
            catch (UndeletableException)
            {
                exceptionThrown = true;
            }

            Assert.IsTrue(exceptionThrown);
        }

        /// <summary>
        /// Checks that writes to InstrumentSimulator and TestPhones stay in those modalities, that
        /// Clear on an HL curve drops HL and His back to their 2 starting points while leaving
        /// Test1 alone, and that ReloadHlsCurve and ReloadHisCurve bring the Test1 values of those
        /// modalities back to the EarAndProgramming values.
        /// </summary>
        [Test]
        public void TestClearCurveReloadCurve()
        {
            AudiogramData audiogramData =
                new AudiogramData(new ReadOnlyConfiguration().InstrumentSimulatorSetup);

            // Seeds EarAndProgrammingFree with HL and Test1 points at 250 to 2000 Hz before the
            // InstrumentSimulator writes below replace two of them in that modality only.
            MakeAudiogramCurves(audiogramData, EarStates.EarAndProgrammingFree);

            // Make changes to hearing instrument Test1 and UCL
            audiogramData.ChangeAudiogramCurve(
                TestModality.InstrumentSimulator,
                EarStates.EarAndProgrammingFree,
                AudiogramCurveType.Hl,
                1500,
                600);

            audiogramData.ChangeAudiogramCurve(
                TestModality.InstrumentSimulator,
                EarStates.EarAndProgrammingFree,
                AudiogramCurveType.Hl,
                2000,
                700);

            // Test1 writes to InstrumentSimulator at the same two frequencies: 1200 at 1500 Hz and
            // 1300 at 2000 Hz.
            audiogramData.ChangeAudiogramCurve(
                TestModality.InstrumentSimulator,
                EarStates.EarAndProgrammingFree,
                AudiogramCurveType.Test1,
                1500,
                1200);

            audiogramData.ChangeAudiogramCurve(
                TestModality.InstrumentSimulator,
                EarStates.EarAndProgrammingFree,
                AudiogramCurveType.Test1,
                2000,
                1300);

            // The alias keeps the concrete type, so the reads below cast it to IAudiogramData to
            // use the indexer chain.
            AudiogramData iAudiogramData = audiogramData;

            IToneAudiogramCurve leftAudiogramHl = ((IAudiogramData)iAudiogramData)[TestModality.EarAndProgramming][EarStates.EarAndProgrammingFree][AudiogramCurveType.Hl];
            Assert.IsNotNull(leftAudiogramHl);
            // EarAndProgramming keeps the 400 written by MakeAudiogramCurves at 1500 Hz, so the
            // InstrumentSimulator write of 600 did not flow back to it.
            Assert.AreEqual(
                400,
                leftAudiogramHl.GetTonePoint(1500).Level);

            IToneAudiogramCurve leftAudiogramTest1 = ((IAudiogramData)iAudiogramData)[TestModality.EarAndProgramming][EarStates.EarAndProgrammingFree][AudiogramCurveType.Test1];
            Assert.IsNotNull(leftAudiogramTest1);
            Assert.AreEqual(
                1000,
                leftAudiogramTest1.GetTonePoint(1500).Level);

            IToneAudiogramCurve leftAudiogramHis = ((IAudiogramData)iAudiogramData)[TestModality.EarAndProgramming][EarStates.EarAndProgrammingFree][AudiogramCurveType.His];
            Assert.IsNotNull(leftAudiogramHis);
            // EarAndProgramming His at 1500 Hz reads 1100 with HL 400 and Test1 1000, against 1200
            // on InstrumentSimulator below where HL and Test1 were raised to 600 and 1200.
            Assert.AreEqual(
                1100,
                leftAudiogramHis.GetTonePoint(1500).Level);

            IToneAudiogramCurve binaudLeftAudiogramHl = ((IAudiogramData)iAudiogramData)[TestModality.InstrumentSimulator][EarStates.EarAndProgrammingFree][AudiogramCurveType.Hl];
            Assert.IsNotNull(binaudLeftAudiogramHl);
            // InstrumentSimulator holds its own writes at 1500 Hz: HL 600, Test1 1200 and His
            // 1200.
            Assert.AreEqual(
                600,
                binaudLeftAudiogramHl.GetTonePoint(1500).Level);

            IToneAudiogramCurve binaudLeftAudiogramTest1 = ((IAudiogramData)iAudiogramData)[TestModality.InstrumentSimulator][EarStates.EarAndProgrammingFree][AudiogramCurveType.Test1];
            Assert.IsNotNull(binaudLeftAudiogramTest1);
            Assert.AreEqual(
                1200,
                binaudLeftAudiogramTest1.GetTonePoint(1500).Level);

            IToneAudiogramCurve binaudLeftAudiogramHis = ((IAudiogramData)iAudiogramData)[TestModality.InstrumentSimulator][EarStates.EarAndProgrammingFree][AudiogramCurveType.His];
            Assert.IsNotNull(binaudLeftAudiogramHis);
            Assert.AreEqual(
                1200,
                binaudLeftAudiogramHis.GetTonePoint(1500).Level);

            // Clear the curve and reload the curve
            audiogramData.ChangeAudiogramCurve(
                TestModality.EarAndProgramming,
                EarStates.EarAndProgrammingFree,
                AudiogramCurveType.Hl,
                1500,
                1200,
                null,
                AudiogramCurveOperation.Clear);

            // Clear on EarAndProgramming HL returns HL and His to 2 points in both
            // EarAndProgramming and InstrumentSimulator, so it also reaches a modality that had
            // its own values; the 1500 and 1200 passed with it do not show in these counts.
            Assert.AreEqual(
                2,
                leftAudiogramHl.Count);
            Assert.AreEqual(
                2,
                leftAudiogramHis.Count);
            Assert.AreEqual(
                2,
                binaudLeftAudiogramHl.Count);
            Assert.AreEqual(
                2,
                binaudLeftAudiogramHis.Count);
            // The first remaining His point reads 1100 in both modalities after the clear.
            Assert.AreEqual(
                1100,
                leftAudiogramHis[0].Level);
            Assert.AreEqual(
                1100,
                binaudLeftAudiogramHis[0].Level);

            // Clear on HL leaves Test1 untouched: EarAndProgramming still 1000 and
            // InstrumentSimulator still its own 1200 at 1500 Hz.
            Assert.AreEqual(
                1000,
                leftAudiogramTest1.GetTonePoint(1500).Level);
            Assert.AreEqual(
                1200,
                binaudLeftAudiogramTest1.GetTonePoint(1500).Level);

            // ReloadHlsCurve moves InstrumentSimulator Test1 at 1500 Hz from 1200 to 1000, the
            // EarAndProgramming value.
            audiogramData.ReloadHlsCurve();
            Assert.AreEqual(
                1000,
                binaudLeftAudiogramTest1.GetTonePoint(1500).Level);

            // Make changes to hearing instrument Test1 and UCL
            MakeAudiogramCurves(audiogramData, EarStates.EarAndProgrammingFree);

            // The same pattern repeated on TestPhones after reseeding EarAndProgramming: HL 800
            // and 900, Test1 1400 and 1500, at 1500 and 2000 Hz.
            audiogramData.ChangeAudiogramCurve(
                TestModality.TestPhones,
                EarStates.EarAndProgrammingFree,
                AudiogramCurveType.Hl,
                1500,
                800);

            audiogramData.ChangeAudiogramCurve(
                TestModality.TestPhones,
                EarStates.EarAndProgrammingFree,
                AudiogramCurveType.Hl,
                2000,
                900);

            audiogramData.ChangeAudiogramCurve(
                TestModality.TestPhones,
                EarStates.EarAndProgrammingFree,
                AudiogramCurveType.Test1,
                1500,
                1400);

            audiogramData.ChangeAudiogramCurve(
                TestModality.TestPhones,
                EarStates.EarAndProgrammingFree,
                AudiogramCurveType.Test1,
                2000,
                1500);

            IToneAudiogramCurve rightAudiogramHl = ((IAudiogramData)iAudiogramData)[TestModality.TestPhones][EarStates.EarAndProgrammingFree][AudiogramCurveType.Hl];
            Assert.IsNotNull(rightAudiogramHl);
            Assert.AreEqual(
                800,
                rightAudiogramHl.GetTonePoint(1500).Level);

            IToneAudiogramCurve rightAudiogramTest1 = ((IAudiogramData)iAudiogramData)[TestModality.TestPhones][EarStates.EarAndProgrammingFree][AudiogramCurveType.Test1];
            Assert.IsNotNull(rightAudiogramTest1);
            Assert.AreEqual(
                1400,
                rightAudiogramTest1.GetTonePoint(1500).Level);

            IToneAudiogramCurve rightAudiogramHis = ((IAudiogramData)iAudiogramData)[TestModality.TestPhones][EarStates.EarAndProgrammingFree][AudiogramCurveType.His];
            Assert.IsNotNull(rightAudiogramHis);
            // TestPhones His at 1500 Hz expects 1300 with HL 800 and Test1 1400.
            Assert.AreEqual(
                1300,
                rightAudiogramHis.GetTonePoint(1500).Level);

            audiogramData.ChangeAudiogramCurve(
                TestModality.TestPhones,
                EarStates.EarAndProgrammingFree,
                AudiogramCurveType.Hl,
                1500,
                1200,
                null,
                AudiogramCurveOperation.Clear);

            // Clear on TestPhones HL returns TestPhones HL and His to 2 points, with His[0] at
            // 1100, and leaves TestPhones Test1 at 1400.
            Assert.AreEqual(
                2,
                rightAudiogramHl.Count);
            Assert.AreEqual(
                2,
                rightAudiogramHis.Count);
            Assert.AreEqual(
                1100,
                rightAudiogramHis[0].Level);
            Assert.AreEqual(
                1400,
                rightAudiogramTest1.GetTonePoint(1500).Level);

            // ReloadHisCurve moves TestPhones Test1 at 1500 Hz from 1400 to 1000, the
            // EarAndProgramming value, as ReloadHlsCurve did for InstrumentSimulator.
            audiogramData.ReloadHisCurve();
            Assert.AreEqual(
                1000,
                rightAudiogramTest1.GetTonePoint(1500).Level);
        }

        /// <summary>
        /// Seeds both ear states, then checks all 18 curves, 3 modalities by 2 ear states by 3
        /// curve types, at 8 points before ClearAllCurves and 2 points after it.
        /// </summary>
        [Test]
        public void TestClearAllCurves()
        {
            AudiogramData audiogramData =
                new AudiogramData(new ReadOnlyConfiguration().InstrumentSimulatorSetup);

            IAudiogramData iAudiogramData = audiogramData;

            // Make changes to the audiogram Test1
            MakeAudiogramCurves(
                audiogramData,
                EarStates.EarAndProgrammingFree);

            // Both ear states are seeded, so the clear below must reset curves under each of them.
            MakeAudiogramCurves(
                audiogramData,
                EarStates.EarAndProgrammingBinaudFree);

            // Check Audiogram cruves Test1
            Assert.AreEqual(
                8,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.EarAndProgramming][EarStates.EarAndProgrammingFree][AudiogramCurveType.Hl]).Count);
            // 8 is the 2 starting points plus the six frequencies written by MakeAudiogramCurves;
            // the His curves reach 8 too although only HL and Test1 were written.
            Assert.AreEqual(
                8,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.EarAndProgramming][EarStates.EarAndProgrammingFree][AudiogramCurveType.Test1]).Count);
            Assert.AreEqual(
                8,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.EarAndProgramming][EarStates.EarAndProgrammingFree][AudiogramCurveType.His]).Count);
            // InstrumentSimulator and TestPhones also reach 8 though MakeAudiogramCurves writes
            // only to EarAndProgramming.
            Assert.AreEqual(
                8,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.InstrumentSimulator][EarStates.EarAndProgrammingFree][AudiogramCurveType.Hl]).Count);
            Assert.AreEqual(
                8,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.InstrumentSimulator][EarStates.EarAndProgrammingFree][AudiogramCurveType.Test1]).Count);
            Assert.AreEqual(
                8,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.InstrumentSimulator][EarStates.EarAndProgrammingFree][AudiogramCurveType.His]).Count);
            Assert.AreEqual(
                8,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.TestPhones][EarStates.EarAndProgrammingFree][AudiogramCurveType.Hl]).Count);
            Assert.AreEqual(
                8,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.TestPhones][EarStates.EarAndProgrammingFree][AudiogramCurveType.Test1]).Count);
            Assert.AreEqual(
                8,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.TestPhones][EarStates.EarAndProgrammingFree][AudiogramCurveType.His]).Count);
            Assert.AreEqual(
                8,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.EarAndProgramming][EarStates.EarAndProgrammingBinaudFree][AudiogramCurveType.Hl]).Count);
            Assert.AreEqual(
                8,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.EarAndProgramming][EarStates.EarAndProgrammingBinaudFree][AudiogramCurveType.Test1]).Count);
            Assert.AreEqual(
                8,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.EarAndProgramming][EarStates.EarAndProgrammingBinaudFree][AudiogramCurveType.His]).Count);
            Assert.AreEqual(
                8,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.InstrumentSimulator][EarStates.EarAndProgrammingBinaudFree][AudiogramCurveType.Hl]).Count);
            Assert.AreEqual(
                8,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.InstrumentSimulator][EarStates.EarAndProgrammingBinaudFree][AudiogramCurveType.Test1]).Count);
            Assert.AreEqual(
                8,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.InstrumentSimulator][EarStates.EarAndProgrammingBinaudFree][AudiogramCurveType.His]).Count);
            Assert.AreEqual(
                8,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.TestPhones][EarStates.EarAndProgrammingBinaudFree][AudiogramCurveType.Hl]).Count);
            Assert.AreEqual(
                8,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.TestPhones][EarStates.EarAndProgrammingBinaudFree][AudiogramCurveType.Test1]).Count);
            Assert.AreEqual(
                8,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.TestPhones][EarStates.EarAndProgrammingBinaudFree][AudiogramCurveType.His]).Count);

            // Clean all the curves.
            audiogramData.ClearAllCurves();

            // Check Audiogram cruves Test1 is reset to 2
            Assert.AreEqual(
                2,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.EarAndProgramming][EarStates.EarAndProgrammingFree][AudiogramCurveType.Hl]).Count);
            // After ClearAllCurves every curve is back to its 2 starting points, Test1 included,
            // unlike the single-curve Clear in TestClearCurveReloadCurve, which left Test1 alone.
            Assert.AreEqual(
                2,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.EarAndProgramming][EarStates.EarAndProgrammingFree][AudiogramCurveType.Test1]).Count);
            Assert.AreEqual(
                2,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.EarAndProgramming][EarStates.EarAndProgrammingFree][AudiogramCurveType.His]).Count);
            Assert.AreEqual(
                2,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.InstrumentSimulator][EarStates.EarAndProgrammingFree][AudiogramCurveType.Hl]).Count);
            Assert.AreEqual(
                2,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.InstrumentSimulator][EarStates.EarAndProgrammingFree][AudiogramCurveType.Test1]).Count);
            Assert.AreEqual(
                2,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.InstrumentSimulator][EarStates.EarAndProgrammingFree][AudiogramCurveType.His]).Count);
            Assert.AreEqual(
                2,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.TestPhones][EarStates.EarAndProgrammingFree][AudiogramCurveType.Hl]).Count);
            Assert.AreEqual(
                2,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.TestPhones][EarStates.EarAndProgrammingFree][AudiogramCurveType.Test1]).Count);
            Assert.AreEqual(
                2,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.TestPhones][EarStates.EarAndProgrammingFree][AudiogramCurveType.His]).Count);
            Assert.AreEqual(
                2,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.EarAndProgramming][EarStates.EarAndProgrammingBinaudFree][AudiogramCurveType.Hl]).Count);
            Assert.AreEqual(
                2,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.EarAndProgramming][EarStates.EarAndProgrammingBinaudFree][AudiogramCurveType.Test1]).Count);
            Assert.AreEqual(
                2,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.EarAndProgramming][EarStates.EarAndProgrammingBinaudFree][AudiogramCurveType.His]).Count);
            Assert.AreEqual(
                2,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.InstrumentSimulator][EarStates.EarAndProgrammingBinaudFree][AudiogramCurveType.Hl]).Count);
            Assert.AreEqual(
                2,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.InstrumentSimulator][EarStates.EarAndProgrammingBinaudFree][AudiogramCurveType.Test1]).Count);
            Assert.AreEqual(
                2,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.InstrumentSimulator][EarStates.EarAndProgrammingBinaudFree][AudiogramCurveType.His]).Count);
            Assert.AreEqual(
                2,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.TestPhones][EarStates.EarAndProgrammingBinaudFree][AudiogramCurveType.Hl]).Count);
            Assert.AreEqual(
                2,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.TestPhones][EarStates.EarAndProgrammingBinaudFree][AudiogramCurveType.Test1]).Count);
            Assert.AreEqual(
                2,
                ((IToneAudiogramCurve)iAudiogramData[TestModality.TestPhones][EarStates.EarAndProgrammingBinaudFree][AudiogramCurveType.His]).Count);
        }

        /// <summary>
        /// Checks the fixed NormalAudiogram, indexed by curve type alone: HL, Test1 and His each
        /// hold 11 points, include 8000 Hz and not 400 Hz, and at 8000 Hz read 0 for HL and 1100
        /// for Test1 and His.
        /// </summary>
        [Test]
        public void TestNormalAudiogram()
        {
            AudiogramData audiogramData =
                new AudiogramData(new ReadOnlyConfiguration().InstrumentSimulatorSetup);
            // test that the normal audiogram only has the right junk in it
            IToneAudiogramCurve normalHl = ((IAudiogramData)audiogramData).NormalAudiogram[AudiogramCurveType.Hl];
            Assert.IsNotNull(normalHl);
            Assert.AreEqual(
                11,
                normalHl.Count);
            // 400 Hz is a frequency absent from the normal audiogram, so GetTonePoint must return
            // null there rather than a point between its neighbours.
            Assert.IsNotNull(normalHl.GetTonePoint(8000));
            Assert.IsNull(normalHl.GetTonePoint(400));
            Assert.AreEqual(
                0,
                normalHl.GetTonePoint(8000).Level);

            IToneAudiogramCurve normalTest = ((IAudiogramData)audiogramData).NormalAudiogram[AudiogramCurveType.Test1];
            Assert.IsNotNull(normalTest);
            Assert.AreEqual(
                11,
                normalTest.Count);
            Assert.IsNotNull(normalTest.GetTonePoint(8000));
            Assert.IsNull(normalTest.GetTonePoint(400));
            Assert.AreEqual(
                1100,
                normalTest.GetTonePoint(8000).Level);

            IToneAudiogramCurve normalHis = ((IAudiogramData)audiogramData).NormalAudiogram[AudiogramCurveType.His];
            Assert.IsNotNull(normalHis);
            Assert.AreEqual(
                11,
                normalHis.Count);
            Assert.IsNotNull(normalHis.GetTonePoint(8000));
            Assert.IsNull(normalHis.GetTonePoint(400));
            Assert.AreEqual(
                1100,
                normalHis.GetTonePoint(8000).Level);
        }

        #region Auxiliary Methods
        /// <summary>
        /// Writes six points into both the HL and Test1 curves of EarAndProgramming for the given
        /// ear state, at 250, 500, 750, 1000, 1500 and 2000 Hz, with HL levels 0 to 500 and Test1
        /// levels 600 to 1100 in steps of 100; other tests rely on these exact values, such as HL
        /// 400 and Test1 1000 at 1500 Hz, and on the count of six.
        /// </summary>
        private void MakeAudiogramCurves(
            AudiogramData audiogramData,
            EarStates ear)
        {
            audiogramData.ChangeAudiogramCurve(
                TestModality.EarAndProgramming,
                ear,
                AudiogramCurveType.Hl,
                250,
                0);

            audiogramData.ChangeAudiogramCurve(
               TestModality.EarAndProgramming,
                ear,
                AudiogramCurveType.Hl,
                500,
                100);

            audiogramData.ChangeAudiogramCurve(
                TestModality.EarAndProgramming,
                ear,
                AudiogramCurveType.Hl,
                750,
                200);

            audiogramData.ChangeAudiogramCurve(
                TestModality.EarAndProgramming,
                ear,
                AudiogramCurveType.Hl,
                1000,
                300);

            audiogramData.ChangeAudiogramCurve(
                TestModality.EarAndProgramming,
                ear,
                AudiogramCurveType.Hl,
                1500,
                400);

            audiogramData.ChangeAudiogramCurve(
                TestModality.EarAndProgramming,
                ear,
                AudiogramCurveType.Hl,
                2000,
                500);

            // Test1 uses the same six frequencies as HL, so each of them ends up with both an HL
            // and a Test1 value.
            audiogramData.ChangeAudiogramCurve(
                TestModality.EarAndProgramming,
                ear,
                AudiogramCurveType.Test1,
                250,
                600);

            audiogramData.ChangeAudiogramCurve(
                TestModality.EarAndProgramming,
                ear,
                AudiogramCurveType.Test1,
                500,
                700);

            audiogramData.ChangeAudiogramCurve(
                TestModality.EarAndProgramming,
                ear,
                AudiogramCurveType.Test1,
                750,
                800);

            audiogramData.ChangeAudiogramCurve(
                TestModality.EarAndProgramming,
                ear,
                AudiogramCurveType.Test1,
                1000,
                900);

            audiogramData.ChangeAudiogramCurve(
                TestModality.EarAndProgramming,
                ear,
                AudiogramCurveType.Test1,
                1500,
                1000);

            audiogramData.ChangeAudiogramCurve(
                TestModality.EarAndProgramming,
                ear,
                AudiogramCurveType.Test1,
                2000,
                1100);

        }

        /// <summary>
        /// Handler for AudiogramDataChanged that keeps only the first EventArgs received; the field
        /// is set only while it is null, so later notifications leave it unchanged.
        /// </summary>
        private void iAudiogramData_AudiogramDataChanged(object sender, System.EventArgs e)
        {
            if (audiogramEvent == null)
            {
                audiogramEvent = e;
            }
        }
        #endregion Auxiliary Methods
    }
}
