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

        // NAL-NL1 in the sound field: the fitting details take the loudspeaker as SoundField (as
        // their transducer setter does), which the REM configuration reads as LsCcIec: the
        // sound-field correction, not the TDH one.
        [Test]
        public void NalNl1AudiogramTakenInTheSoundFieldConvertsWithTheSoundFieldCorrection()
        {
            var fittingDetails = new Configuration().RemMeasurementSettings.FittingDetails;
            fittingDetails.TargetRule = new TargetRuleType(TargetRule.NAL1);
            fittingDetails.NalNl1Transducer = NalNl1Transducer.SoundField;
            fittingDetails.NalNl1BirthDate = DateTime.Today.AddYears(-40);
            var noReug = new Curve(Resolution.R21, -32767);

            HlSplConversion.Instance.UpdateHl2SplConversion(new AudiogramCurveSetPair(), fittingDetails,
                noReug, noReug, TestModality.Reur);

            Assert.AreEqual(400 + 40, HlSplConversion.Instance.HL2SPL(1000, 400, Ear.Left));
        }

        // The DSL v4 rule reads its own transducer (the REM configuration named the rule Target5).
        [Test]
        public void Dsl4AudiogramTakenInTheSoundFieldConvertsWithTheSoundFieldCorrection()
        {
            var fittingDetails = new Configuration().RemMeasurementSettings.FittingDetails;
            fittingDetails.TargetRule = new TargetRuleType(TargetRule.DSL4);
            fittingDetails.Dsl4Transducer = Dsl4Transducer.Ls0;
            fittingDetails.Dsl4BirthDate = DateTime.Today.AddYears(-40);
            var noReug = new Curve(Resolution.R21, -32767);

            HlSplConversion.Instance.UpdateHl2SplConversion(new AudiogramCurveSetPair(), fittingDetails,
                noReug, noReug, TestModality.Reur);

            Assert.AreEqual(400 + 40, HlSplConversion.Instance.HL2SPL(1000, 400, Ear.Left));
        }
    }
}
