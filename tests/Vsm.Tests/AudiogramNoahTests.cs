using System;
using BriteMex.Plugin;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.NoahDataTypeCodes;
using NUnit.Framework;

namespace Vsm.Tests
{
    [TestFixture]
    public class AudiogramNoahTests
    {
        // The simulators work on the client's audiogram: the VSM writes its audiogram to Noah as a
        // format 200 session and reads it back, each ear's air threshold found by its signal output.
        [Test]
        public void AudiogramWrittenToNoahIsReadBackPerEar()
        {
            var pair = new AudiogramCurveSetPair();
            pair[EarStates.Right][AudiogramCurveType.Htl].SetPoint(1000, 400);
            pair[EarStates.Right][AudiogramCurveType.Htl].SetPoint(2000, 550);
            pair[EarStates.Left][AudiogramCurveType.Htl].SetPoint(1000, 200);

            var actionData = new ActionData(new ActionId(DataType.None, new DateTime(2026, 1, 2)), DateTime.MinValue,
                AudConverters.CurrentFormat, AudConverters.CurrentFormatExtension, 9651, 0, DateTime.MinValue, null, null);
            NoahAction noah = AudConverters.AudiogramToNoah(new AudConverters.Action(actionData, pair));
            Assert.IsNotNull(noah.PublicData);

            var read = (AudiogramCurveSetPair)AudConverters.AudiogramFromNoah(noah).MeasurementData;
            var right = read[EarStates.Right][AudiogramCurveType.Htl];
            Assert.AreEqual(400, right.GetTonePoint(1000).Level);
            Assert.AreEqual(550, right.GetTonePoint(2000).Level);
            var left = read[EarStates.Left][AudiogramCurveType.Htl];
            Assert.AreEqual(200, left.GetTonePoint(1000).Level);
            Assert.IsNull(left.GetTonePoint(2000));
            Assert.IsFalse(read[EarStates.Left][AudiogramCurveType.Ucl].AnyVisiblePoints);
        }

        // Edits work on a copy of the audiogram (the kernel's command runs on a clone of the edited
        // data): a threshold set on the copy updates the copy's predicted discomfort level and is
        // reported by the copy, not by the original.
        [Test]
        public void ThresholdSetOnACopyIsPredictedAndReportedByTheCopy()
        {
            var pair = new AudiogramCurveSetPair();
            var copy = (AudiogramCurveSetPair)pair.Clone();
            int pairEvents = 0, copyEvents = 0;
            pair.AudiogramCurveSetPairChanged += delegate { pairEvents++; };
            copy.AudiogramCurveSetPairChanged += delegate { copyEvents++; };

            copy[EarStates.Left][AudiogramCurveType.Htl].SetPoint(1000, 600);

            ITonePoint predicted = copy[EarStates.Left][AudiogramCurveType.PredictedUcl].GetTonePoint(1000);
            Assert.IsNotNull(predicted);
            Assert.AreEqual(1200, predicted.Level);
            Assert.AreEqual(0, pairEvents);
            Assert.That(copyEvents, Is.GreaterThan(0));
        }
    }
}
