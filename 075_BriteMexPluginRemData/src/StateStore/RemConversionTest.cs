/*
 * Round-trips REM measurement records through the Noah conversion and checks that nothing is lost.
 * For each ear, a Storage is filled with record entries for five test types, each holding
 * conditions and curves with distinct values. Each record is then converted with
 * RemConverters.ToNoah, its session XML is rewrapped as public data, and it is read back with
 * RemConverters.FromNoah. The setup methods and the Test methods mirror each other: they use the
 * same test types, entry counts and curve types for each test type. The checks require a new
 * object graph at every level, with equal values.
 */
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Modules.FftCurve.Interface.CurveType;
using static BriteMex.Plugin.Rem.Data.Storage;
using BriteMex.Plugin.Rem.DataTypes;
using static BriteMex.Plugin.Rem.Types;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using BriteMex.Data.Common;
using BriteMex.Data.RemHit;
using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Data.RemHit.Rem200_8;
using System;

namespace BriteMex.Plugin.Rem.Data.StateStore
{
    [TestClass]
    public class RemConversionTest
    {
        /// <summary>
        /// Both start values are 0. The left and right ears get different fitting rules, so a
        /// record converted with the wrong ear's details would fail the FittingRule assertion.
        /// </summary>
        private const int leftStartValue = 0;
        private const int rightStartValue = 0;
        private const TFittingRule leftTargetRule = TFittingRule.Courtois2_1Sweep_Plus45Deg;
        private const TFittingRule rightTargetRule = TFittingRule.Courtois2_1Sweep_Min45Deg;

        [TestMethod]
        public void ToFromNoah()
        {
            Storage storage = new Storage();
            // Both ears live in one Storage, but each ear's Record is converted and compared on
            // its own in TestOneEar.
            SetupOneEar(storage, Ear.Left, leftStartValue);
            SetupOneEar(storage, Ear.Right, rightStartValue);

            TestOneEar(storage, Ear.Left, leftStartValue);
            TestOneEar(storage, Ear.Right, rightStartValue);
        }

        static private void SetupOneEar(Storage storage, Ear ear, int StartValue)
        {
            // Each test type starts 500 above the previous one, so their value ranges differ. The
            // counts here (1, 1, 5, 6, 6) must match the ones passed to TestOnetestType in
            // TestOneEar.
            SetupOnetestType(storage, ear, TestType.p50Poc, 1, StartValue);
            SetupOnetestType(storage, ear, TestType.p50Pos, 1, StartValue + 500);
            SetupOnetestType(storage, ear, TestType.p65Poc50Dps, 5, StartValue + 1000);
            SetupOnetestType(storage, ear, TestType.TisN, 6, StartValue + 1500);
            SetupOnetestType(storage, ear, TestType.p80Poc50Pos, 6, StartValue + 2000);

        }

        /// <summary>
        /// Adds entries keyed 0..maxCount-1 and fills each one's conditions and curves. Each curve
        /// starts at StartValue + i*50 + a fixed offset per curve type. For example, p65Poc50Dps
        /// with i = 2 and StartValue 1000 gives Unbdy 1100, AbsBone 1105 and AC 1110.
        /// </summary>
        static private void SetupOnetestType(Storage storage, Ear ear, TestType testType, int maxCount, int StartValue)
        {
            for (int i = 0; i < maxCount; i++)
            {
                // The key passed to Add is the loop index, and every later [i] lookup in setup and
                // test relies on that key.
                storage[ear].Record[testType].Add(i, new RecordEntry(i, CurveTypes.Resolution.Eighth, CurveTypes.Resolution.Twelfth, DateTime.Now, FittingMode.FemaleSpk));
                // unbdy
                SetupConditions(storage, ear, testType, i, StorageCurveType.Unbdy, StartValue + i * 50);
                SetupOneCurve(storage, ear, testType, i, StorageCurveType.Unbdy, StartValue + i * 50);
                SetupOneCurve(storage, ear, testType, i, StorageCurveType.AbsBone, StartValue + i * 50 + 5);

                // TisN entries get only Unbdy and AbsBone. TestOnetestType skips the same curve
                // types for TisN.
                if (testType != TestType.TisN)
                {
                    SetupOneCurve(storage, ear, testType, i, StorageCurveType.AC, StartValue + i * 50 + 10);
                    SetupOneCurve(storage, ear, testType, i, StorageCurveType.Bone, StartValue + i * 50 + 15);
                    SetupOneCurve(storage, ear, testType, i, StorageCurveType.RealhearExtern, StartValue + i * 50 + 20);
                }
                // Only p65Poc50Dps entries get the weighted, own-voice and controller curves and
                // non-default fitting details. For the other types, the FittingRule comparison in
                // TestOneCurve compares whatever value the entry starts with.
                if (testType == TestType.p65Poc50Dps)
                {
                    SetupOneCurve(storage, ear, testType, i, StorageCurveType.OwnvoiceLevel, StartValue + i * 50 + 25);
                    SetupOneCurve(storage, ear, testType, i, StorageCurveType.WeightedAC1Freq, StartValue + i * 50 + 30);
                    SetupOneCurve(storage, ear, testType, i, StorageCurveType.WeightedAC2Freq, StartValue + i * 50 + 35);
                    SetupOneCurve(storage, ear, testType, i, StorageCurveType.WeightedRealhearExtern1Freq, StartValue + i * 50 + 40);
                    SetupOneCurve(storage, ear, testType, i, StorageCurveType.NV_REMController, StartValue + i * 50 + 45);
                    SetupOneCurve(storage, ear, testType, i, StorageCurveType.VE_REMController, StartValue + i * 50 + 50);

                    storage[ear].Record[testType][i].FittingDetailsPublic.FittingRule = (ear == Ear.Left ? leftTargetRule : rightTargetRule);
                    storage[ear].Record[testType][i].FittingDetailsPublic.ManufCode = TManufCode.NonSpecified;
                    storage[ear].Record[testType][i].FittingDetailsPublic.DevTypeCode = (short)TDevType.HA3;
                }
                if(testType == TestType.p80Poc50Pos)
                {
                    SetupOneCurve(storage, ear, testType, i, StorageCurveType.NV_REMController, StartValue + i * 50 + 45);
                    SetupOneCurve(storage, ear, testType, i, StorageCurveType.VE_REMController, StartValue + i * 50 + 50);
                }
            }
        }

        /// <summary>
        /// Sets the condition fields from the index and start value. For TisN, left ear, i = 3:
        /// File is "LeftTisN3", MeasuredLevel is 1650, PresentedLevel is 1651, and SignalType is
        /// Noise because i is odd. SII is 1650 + 2 = 1652, integer-divided by 1000, which gives 1.
        /// SnapShot is false.
        /// </summary>
        static private void SetupConditions(Storage storage, Ear ear, TestType testType, int i, StorageCurveType storageCurveType, int startValue)
        {
            RecordEntry entry = storage[ear].Record[testType][i];
            entry.File = ear.ToString() + testType.ToString() + i.ToString();
            entry.MeasuredLevel = startValue;
            entry.PresentedLevel = startValue + 1;
            entry.SignalType = (i % 2 == 0 ? IxbeVel.MediaConfiguration.SignalType.Warble : IxbeVel.MediaConfiguration.SignalType.Noise);
            // Both operands are int, so this is integer division and any remainder is dropped.
            entry.SII = (startValue + 2) / 1000;
            entry.SnapShot = (i % 2 == 0);
            entry.UserComment = "Comment" + testType.ToString() + i.ToString(); ;


        }



        /// <summary>
        /// The three weighted curve types are written only at the R161 slots that match the
        /// frequencies of a coarser scale, counting up from startvalue; their other slots are left
        /// as they are. Every other curve type fills all cB elements with startvalue + element
        /// index, e.g. startvalue 1000 gives 1000, 1001, 1002 and so on.
        /// </summary>
        static private void SetupOneCurve(Storage storage, Ear ear, TestType testType, int index, StorageCurveType curvetype, int startvalue)
        {
            if (curvetype == StorageCurveType.WeightedAC2Freq || curvetype == StorageCurveType.WeightedRealhearExtern1Freq || curvetype == StorageCurveType.WeightedAC1Freq)
            {
                int i = 0;
                // Even-indexed entries use the R21 frequency set and odd-indexed ones use R11, so
                // the round trip covers both sets.
                if (index % 2 == 0)
                {
                    foreach (CurveTypes.R21 r21 in Enum.GetValues(typeof(CurveTypes.R21)))
                    {
                        // Undefined is skipped, so only the defined R21 members are mapped to an
                        // R161 slot.
                        if (r21 != CurveTypes.R21.Undefined)
                        {
                            // Each R21 member is turned into a frequency and then into the
                            // matching R161 slot that is written.
                            CurveTypes.R161 r161 = CurveTypes.FrequencytoR161(CurveTypes.R21toFrequency(r21));
                            storage[ear].Record[testType][index].Measurement[curvetype].cB[r161] = startvalue + i++;
                        }
                    }
                }
                else
                {
                    foreach (CurveTypes.R11 r11 in Enum.GetValues(typeof(CurveTypes.R11)))
                    {
                        CurveTypes.R161 r161 = CurveTypes.FrequencytoR161(CurveTypes.R11toFrequency(r11)); ;
                        storage[ear].Record[testType][index].Measurement[curvetype].cB[r161] = startvalue + i++;
                    }
                }

            }
            else
            {
                for (int i = 0; i < storage[ear].Record[testType][index].Measurement[curvetype].cB.Length; i++)
                {
                    storage[ear].Record[testType][index].Measurement[curvetype].cB[i] = startvalue + i;
                }
            }
        }

        static private void TestOneEar(Storage storage, Ear ear, int startValue)
        {
            // Wraps the ear's Record in an Action and converts it. The ActionId data type is
            // THRSHLDL for the left ear and THRSHLDR for the right.
            NoahAction noahtoconvert = BriteMex.Plugin.Rem.Data.RemConverters.ToNoah(
                new Action(
                    new IxbeVel.MeasurementMetaData.Interface.ActionData(new IxbeVel.MeasurementMetaData.Interface.ActionId(ear == Ear.Left ? NorsaVel.NoahDataTypeCodes.DataType.THRSHLDL : NorsaVel.NoahDataTypeCodes.DataType.THRSHLDR, DateTime.Now),
                                                    DateTime.MinValue,
                                                    200,//clientrevision
                                                    8,//actionRevision
                                                    9651,//facility
                                                    4,//partEnvironment
                                                    DateTime.Now,
                                                    "test",
                                                    null),
                storage[ear].Record));
            // Replaces the RemSession that ToNoah put in PublicData with XmlMeasurementData built
            // from its XML. FromNoah then gets the data in XML form rather than the in-memory
            // session object.
            noahtoconvert.PublicData = new IxbeVel.XmlActionSerializer.Interface.XmlMeasurementData(((RemSession)noahtoconvert.PublicData).XmlData);
            IAction reconverted = RemConverters.FromNoah(noahtoconvert);

            Record originalRecord = storage[ear].Record;
            Record convertedRecord = (Record)reconverted.MeasurementData;

            // Requires FromNoah to build a new Record rather than hand back the original
            // reference.
            Assert.AreNotSame(originalRecord, convertedRecord);

            // These counts must match those used in SetupOneEar. TestOnetestType reads entries
            // 0..maxCount-1 on both sides.
            TestOnetestType(originalRecord, convertedRecord, TestType.p50Poc, 1);
            TestOnetestType(originalRecord, convertedRecord, TestType.p50Pos, 1);
            TestOnetestType(originalRecord, convertedRecord, TestType.p65Poc50Dps, 5);
            TestOnetestType(originalRecord, convertedRecord, TestType.TisN, 6);
            TestOnetestType(originalRecord, convertedRecord, TestType.p80Poc50Pos, 6);
        }

        /// <summary>
        /// Checks that the converted entry list is a separate object with the same count, then
        /// compares, for each index, the same curve types the setup wrote for that test type.
        /// </summary>
        static private void TestOnetestType(Record original, Record converted, TestType testType, int maxCount)
        {
            RecordEntries originalRecord = original[testType];
            RecordEntries convertedRecord = converted[testType];

            Assert.AreNotSame(originalRecord, convertedRecord);
            Assert.AreEqual(originalRecord.Count, convertedRecord.Count);

            for (int i = 0; i < maxCount; i++)
            {
                TestOneCurve(originalRecord, convertedRecord, i, StorageCurveType.Unbdy);
                TestOneCurve(originalRecord, convertedRecord, i, StorageCurveType.AbsBone);
                if (testType != TestType.TisN)
                {
                    TestOneCurve(originalRecord, convertedRecord, i, StorageCurveType.AC);
                    TestOneCurve(originalRecord, convertedRecord, i, StorageCurveType.Bone);
                    TestOneCurve(originalRecord, convertedRecord, i, StorageCurveType.RealhearExtern);
                }
                if (testType == TestType.p65Poc50Dps)
                {
                    TestOneCurve(originalRecord, convertedRecord, i, StorageCurveType.OwnvoiceLevel);
                    TestOneCurve(originalRecord, convertedRecord, i, StorageCurveType.WeightedAC2Freq);
                    TestOneCurve(originalRecord, convertedRecord, i, StorageCurveType.WeightedAC1Freq);
                    TestOneCurve(originalRecord, convertedRecord, i, StorageCurveType.WeightedRealhearExtern1Freq);
                    TestOneCurve(originalRecord, convertedRecord, i, StorageCurveType.NV_REMController);
                    TestOneCurve(originalRecord, convertedRecord, i, StorageCurveType.VE_REMController);
                }
                if (testType == TestType.p80Poc50Pos)
                {
                    TestOneCurve(originalRecord, convertedRecord, i, StorageCurveType.NV_REMController);
                    TestOneCurve(originalRecord, convertedRecord, i, StorageCurveType.VE_REMController);
                }
            }

        }

        /// <summary>
        /// Runs once per curve type, so each entry's conditions and FittingRule are rechecked on
        /// every call for that entry.
        /// </summary>
        static private void TestOneCurve(RecordEntries originalList, RecordEntries convertedList, int index, StorageCurveType curveType)
        {
            RecordEntry original = originalList[index];
            RecordEntry converted = convertedList[index];

            TestConditions(original, converted);

            Assert.AreNotSame(original, converted);

            MeasurementTable originalTable = original.Measurement;
            MeasurementTable convertedTable = converted.Measurement;

            Assert.AreNotSame(originalTable, convertedTable);

            Assert.AreEqual(original.FittingDetailsPublic.FittingRule, converted.FittingDetailsPublic.FittingRule);

            Curve originalcurve = originalTable[curveType];

            Curve convertedcurve = convertedTable[curveType];

            Assert.AreNotSame(originalcurve, convertedcurve);
            // The cB arrays must be distinct too. The element-by-element loop covers every slot,
            // including slots the setup never wrote.
            Assert.AreNotSame(originalcurve.cB, convertedcurve.cB);
            Assert.AreEqual(originalcurve.cB.Length, convertedcurve.cB.Length);

            for (int i = 0; i < originalcurve.cB.Length; i++)
            {
                Assert.AreEqual(originalcurve.cB[i], convertedcurve.cB[i]);
            }
        }

        /// <summary>
        /// Compares the seven fields set by SetupConditions. The resolutions, date and fitting mode
        /// given to the RecordEntry constructor are not compared.
        /// </summary>
        private static void TestConditions(RecordEntry originalEntry, RecordEntry convertedEntry)
        {
            Assert.AreEqual(originalEntry.File, convertedEntry.File);
            Assert.AreEqual(originalEntry.MeasuredLevel, convertedEntry.MeasuredLevel);
            Assert.AreEqual(originalEntry.PresentedLevel, convertedEntry.PresentedLevel);
            Assert.AreEqual(originalEntry.SignalType, convertedEntry.SignalType);
            Assert.AreEqual(originalEntry.SII, convertedEntry.SII);
            Assert.AreEqual(originalEntry.SnapShot, convertedEntry.SnapShot);
            Assert.AreEqual(originalEntry.UserComment, convertedEntry.UserComment);
        }

    }
}
