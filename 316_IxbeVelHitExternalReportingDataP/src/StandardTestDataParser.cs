/*
 * Converts one raw HitData test-box record into a StandardTestSet. ParseStandardTestData is the
 * entry point: it hands header fields to HitDataParser and builds each measurement block with the
 * private helpers below. It passes the IDebug sink down so that unexpected enum values are
 * reported through debug.Fail and then replaced by a fallback, and parsing carries on. Negative or
 * sentinel numeric readings become double.NaN, or 0 for frequencies, so consumers see missing
 * values as NaN. Frequency sweeps and input/output sweeps are merged into one list of
 * StandardSweepMeasurement.
 */
using System.Collections.Generic;
using System.Linq;
using BriteMex.Drivers.AuricalHit;
using BriteMex.Plugin;
using BriteMex.Plugin.Hit.Common;
using BriteMex.Plugin.Hit.Logic.Data;
using IxbeVel.Hit.Interface;
using IxbeVel.Hit.StandardTestModel.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using DistortionPoint = IxbeVel.Hit.StandardTestModel.Interface.DistortionPoint;

namespace IxbeVel.Hit.ExternalReportingDataProvider
{
    public static class StandardTestDataParser
    {
        /// <summary>
        /// The ear argument only chooses which harmonic distortion record is kept, after
        /// CommonParser converts it to EarStates. Source is dereferenced with no null check, so a
        /// null source throws.
        /// </summary>
        public static StandardTestSet ParseStandardTestData(HitData source, Ear ear, IDebug debug)
        {
            // Equivalent input noise treats any negative value as missing. Reference test gain
            // treats only the exact value -32767 as missing, so -5 passes through unchanged while
            // -32767 becomes NaN.
            return new StandardTestSet(
                HitDataParser.ParseHearingInstrumentData(source.HiData),
                hitBoxSerialNumber: HitDataParser.ParseHitBoxSerialNumber(source.HitBoxSerialNumber),
                hitBoxCouplerMicSerialNumber: HitDataParser.ParseHitBoxCouplerMicSerialNumber(source.HitBoxCouplerMicSerialNumber),
                battery: HitDataParser.ParseBattery(source.Battery, debug),
                couplerType: HitDataParser.ParseCouplerType(source.Coupler, debug),
                testStandard: ParseTestStandard(source.HitStandard, debug),
                measurementCurves: ParseMeasurementCurves(source, debug),
                distortionMeasurement: ParseDistortionMeasurement(source.HarmonicDistortionMeasurements, CommonParser.ConvertToEarStates(ear, debug)),
                attackReleaseMeasurement: ParseAttackReleaseMeasurement(source),
                currentComptionMeasurement: ParseCurrentConsumption(source, debug),
                equivalentInputNoise: source.EquivalentInputNoise >= 0 ? source.EquivalentInputNoise : double.NaN,
                referenceTestGain: source.ReferenceTestGain != -32767 ? source.ReferenceTestGain : double.NaN,
                teleCoilMasl: ParseTeleCoilMasl(source.TelecoilMasl),
                directionalityAdaptationTime: source.DirectionalityAdaptation
                );
        }

        /// <summary>
        /// Maps each HitStandard member to the TestStandard member of the same name. Any other
        /// value is reported through debug.Fail and falls back to ANSI, so the result is never left
        /// unset.
        /// </summary>
        private static TestStandard ParseTestStandard(HitStandard hitStandard, IDebug debug)
        {
            switch (hitStandard)
            {
                case HitStandard.EN45032: return TestStandard.EN45032;
                case HitStandard.ASA3214: return TestStandard.ASA3214;
                case HitStandard.Proprietary: return TestStandard.Proprietary;
                case HitStandard.Free: return TestStandard.Free;
                case HitStandard.IEC60118_0: return TestStandard.IEC60118_0;
                case HitStandard.IEC60118_7: return TestStandard.IEC60118_7;
                case HitStandard.ANSI: return TestStandard.ANSI;
                default:
                    debug.Fail("Unexpected value of hitStandard");
                    return TestStandard.ANSI;
            }

        }

        /// <summary>
        /// All frequency measurements are added first, then all input/output measurements, each
        /// group in source order. When both source lists are empty, the result is an empty list.
        /// </summary>
        private static IEnumerable<StandardSweepMeasurement> ParseMeasurementCurves(HitData source, IDebug debug)
        {
            var curves = new List<StandardSweepMeasurement>();
            foreach (FrequencyMeasurement freqMeasurement in source.FrequencyMeasurements)
            {
                curves.Add(ParseFrequencyMeasurements(freqMeasurement,debug));
            }
            foreach (InputOutputMeasurement ioMeasurement in source.InputOutputMeasurements)
            {
                curves.Add(ParseIoMeasurements(ioMeasurement));
            }

            return curves;
        }

        /// <summary>
        /// Keeps only the first record whose Side equals earStates and ignores any later match.
        /// When no record matches, it returns null, so the test set then has no distortion
        /// measurement.
        /// </summary>
        private static DistortionMeasurement ParseDistortionMeasurement(List<HarmonicDistortionMeasurement> harmonicDistortionMeasurements, EarStates earStates)
        {
            HarmonicDistortionMeasurement distortionMeasurement =
                harmonicDistortionMeasurements.FirstOrDefault(x => x.Side == earStates);
            if (distortionMeasurement != null)
            {
                List<DistortionPoint> distortionPoints = new List<DistortionPoint>();
                foreach (BriteMex.Drivers.AuricalHit.DistortionPoint distortionPoint in distortionMeasurement.Curve)
                {
                    distortionPoints.Add(ParseDistortionPoints(distortionPoint));
                }

                return new DistortionMeasurement(distortionMeasurement.SignalLevel, distortionPoints);
            }
            return null;
        }

        /// <summary>
        /// A frequency that is zero or negative becomes 0; a positive one is truncated by the int
        /// cast, so 1000.7 becomes 1000. A negative attack or release time becomes NaN, while zero
        /// is kept.
        /// </summary>
        private static AttackReleaseMeasurement ParseAttackReleaseMeasurement(HitData source)
        {
            return new AttackReleaseMeasurement(source.AttackReleaseFrequency > 0 ? (int)source.AttackReleaseFrequency: 0,
                source.AttackTime >= 0 ? source.AttackTime : double.NaN,
                source.ReleaseTime >= 0 ? source.ReleaseTime : double.NaN);
        }

        /// <summary>
        /// The second constructor value is always NaN. A negative battery current becomes NaN. A
        /// negative frequency becomes 0 and a positive one is truncated to int.
        /// </summary>
        private static CurrentComptionMeasurement ParseCurrentConsumption(HitData source, IDebug _debug)
        {
            return new CurrentComptionMeasurement(source.BatteryCurrent   >= 0 ? source.BatteryCurrent   : double.NaN,
                                                  double.NaN,
                                                  source.BatteryCurrentFrequency   >= 0 ? (int)source.BatteryCurrentFrequency   : 0
                                                 );
        }

        /// <summary>
        /// Both branches use -1 as the first argument. A null point gives NaN input and output
        /// instead of a null result.
        /// </summary>
        private static MeasurementPoint ParseTeleCoilMasl(InputOutputPoint telecoilMasl)
        {
            if (telecoilMasl != null)
            {
                return new MeasurementPoint(-1, telecoilMasl.Input, telecoilMasl.Output);
            }
            return new MeasurementPoint(-1, double.NaN, double.NaN);
        }

        /// <summary>
        /// Uses the measurement's signal level with NaN as the second value. The gain flag and the
        /// sweep type both come from the HitDataType, and CommonParser converts the curve.
        /// </summary>
        private static StandardSweepMeasurement ParseFrequencyMeasurements(FrequencyMeasurement freqMeasurement, IDebug debug)
        {
            return new StandardSweepMeasurement(freqMeasurement.SignalLevel, double.NaN, GainFromMeasType(freqMeasurement.HitDataType),
                                                CommonParser.ParceFrequencyMeasurementCurve(freqMeasurement.Curve),
                                                SweepTypeFromMeasType(freqMeasurement.HitDataType, debug));
        }

        /// <summary>
        /// The counterpart of the frequency case: the level is NaN, the signal frequency fills the
        /// second value, and gain is always false. The frequency is truncated to int for curve
        /// conversion. The type is always SwitchPointTest, whatever the record's HitDataType.
        /// </summary>
        private static StandardSweepMeasurement ParseIoMeasurements(InputOutputMeasurement ioMeasurement)
        {
            return new StandardSweepMeasurement(double.NaN, ioMeasurement.SignalFreq, false,
                                                CommonParser.ParceIoMeasurementCurve(ioMeasurement.Curve, (int)ioMeasurement.SignalFreq),
                                                StandardSweepTestType.SwitchPointTest);
        }

        private static DistortionPoint ParseDistortionPoints(BriteMex.Drivers.AuricalHit.DistortionPoint item)
        {
            return new DistortionPoint(item.Freq, item.Input, item.Output1Harm, item.Output2Harm, item.Output3Harm, item.DistortionPct);
        }

        /// <summary>
        /// True only for Gain and GainFar; every other data type is treated as a non-gain sweep.
        /// </summary>
        private static bool GainFromMeasType(HitDataTypes hitDataType)
        {
            return hitDataType == HitDataTypes.Gain || hitDataType == HitDataTypes.GainFar;
        }

        /// <summary>
        /// VcTmf and FarRear both map to InputOutputCurve, while InputOutput maps to
        /// SwitchPointTest. Any unlisted value is reported through debug.Fail and yields Unknown.
        /// </summary>
        private static StandardSweepTestType SweepTypeFromMeasType(HitDataTypes hitDataType, IDebug debug)
        {
            switch (hitDataType)
            {
                case HitDataTypes.Tmf:
                    return StandardSweepTestType.FrontMicrophoneFrequencyResponse;
                case HitDataTypes.Gain:
                    return StandardSweepTestType.MultiPurpositTestSystemFrequencyResponse;
                case HitDataTypes.GainFar:
                    return StandardSweepTestType.BackMicrophoneFrequencyResponse;
                case HitDataTypes.VcTmf:
                    return StandardSweepTestType.InputOutputCurve;
                case HitDataTypes.InputOutput:
                    return StandardSweepTestType.SwitchPointTest;
                case HitDataTypes.AcCurve:
                    return StandardSweepTestType.AVCurve;
                case HitDataTypes.Telecoil:
                    return StandardSweepTestType.TelecoilFrequencyResponse;
                case HitDataTypes.FarRear:
                    return StandardSweepTestType.InputOutputCurve;
            }
            debug.Fail("Unexpected value of hitDataType");
            return StandardSweepTestType.Unknown;
        }
    }
}
