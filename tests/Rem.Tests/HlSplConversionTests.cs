using System;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using NUnit.Framework;
using Resolution = BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution;
using TestModality = BriteMex.Plugin.Rem.Types.TestModality;

namespace Rem.Tests
{
    [TestFixture]
    public class HlSplConversionTests
    {
        // HL to SPL (484 through 377's converter): an audiogram taken with the TDH headphone (the
        // NAL-NL1 transducer of the fitting details) converts with the TDH correction plus the
        // real-ear-to-6cc transform, at 1000 Hz 7.5 + 2.8 dB, stored in tenths.
        [Test]
        public void HearingLevelTakenWithTheTdhHeadphoneConvertsToSpl()
        {
            var fittingDetails = new Configuration().RemMeasurementSettings.FittingDetails;
            fittingDetails.TargetRule = new TargetRuleType(TargetRule.NAL1);
            fittingDetails.NalNl1Transducer = NalNl1Transducer.Tdh;
            fittingDetails.NalNl1BirthDate = DateTime.Today.AddYears(-40);
            var noReug = new Curve(Resolution.R21, -32767);

            HlSplConversion.Instance.UpdateHl2SplConversion(new AudiogramCurveSetPair(), fittingDetails,
                noReug, noReug, TestModality.Reur);

            Assert.AreEqual(400 + 103, HlSplConversion.Instance.HL2SPL(1000, 400, Ear.Left));
        }
    }
}
