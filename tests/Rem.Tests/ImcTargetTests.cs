using System.Collections.Generic;
using BriteMex.Modules.FftCurve.Interface.CurveType;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic;
using Himsa.IMC2.DataDefinitions;
using NUnit.Framework;

namespace Rem.Tests
{
    /// <summary>
    /// Job 4: a target a fitting module hands in over IMC2 (the stand-in's TargetCurve) becomes the
    /// REM target, as the IMC2 handler (487 SetTargetCurve -> 486 SetTargetCurve) passes it to the
    /// manual target rule and the service then calculates the targets into the record.
    /// </summary>
    [TestFixture]
    public class ImcTargetTests
    {
        [Test]
        public void ImcInsertionGainTargetReachesTheRemTarget()
        {
            var storage = new Storage();
            storage.InitLiveStorage(CurveTypes.Resolution.R161, CurveTypes.Resolution.R161);
            var targetRules = new TargetRules(storage);
            var fittingDetails = new FittingDetailsSettings();
            var targetCurve = new TargetCurve { TargetConditions = { CalculationRule = "NAL-NL2", Side = TSide.Left } };
            targetCurve.TargetPoints = new List<TargetPoint> { new TargetPoint { Frequency = 1000, InsertionGain = 25 }, new TargetPoint { Frequency = 2000, InsertionGain = 30 } };
            var imcTargetCurve = new ImcTargetCurve(targetCurve, TIGCurveTypeCode.ReirLeft);

            // what the IMC command handler's SetTargetCurve does with a left insertion-gain target
            fittingDetails.TargetRule = new TargetRuleType(BriteMex.Plugin.Rem.DataTypes.TargetRule.Manual, imcTargetCurve.RuleName);
            targetRules.SetCurrentTargetRule(fittingDetails.TargetRule);
            ((ManualTargetRule)targetRules.GetCurrentTargetRule()).SetInsertionGainTarget(Ear.Left, imcTargetCurve, fittingDetails);

            Storage.RecordEntry live = storage[Ear.Left].Record[TestType.Live][0];
            targetRules.Calculate(Types.TestModality.Rear, null, live, null, null, null, 0, fittingDetails, EarStates.Left,
                new Dictionary<Ear, int> { { Ear.Left, 65 }, { Ear.Right, 65 } }, null, null);

            int[] target = live.Measurement[StorageCurveType.InsertionGain].cB.FftPoints;
            Assert.AreEqual(250, target[(int)CurveTypes.FrequencytoR161(1000)]);
            Assert.AreEqual(300, target[(int)CurveTypes.FrequencytoR161(2000)]);
            Assert.AreEqual("NAL-NL2", live.FittingDetailsPublic.RuleName);
        }
    }
}
