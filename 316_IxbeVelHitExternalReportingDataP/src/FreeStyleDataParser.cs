/*
 * Turns a stored free-style HIT record into a FreeStyleTestSet. Each measurement becomes a
 * FreeStyleTest built from its setup, signal level, signal frequency, view-as-gain flag, curve and
 * comment. The instrument, serial numbers, battery and coupler come from HitDataParser. Most
 * helpers switch on the setup's HiTestType and return double.NaN for fields that the test type has
 * no value for. Unexpected enum values are reported through debug.Fail and then replaced by a
 * fallback (NaN, Hac or null), so parsing carries on. Curves are handed to CommonParser, which
 * builds either the frequency-based form or the I/O form.
 */
using System.Collections.Generic;
using IxbeVel.Hit.FreeStyleModel.Interface;
using IxbeVel.Hit.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using BriteMex.Drivers.AuricalHit;
using BriteMex.Plugin.Hit.Common;
using BriteMex.Plugin.Hit.Logic.Configuration;
using BriteMex.Plugin.Hit.Logic.Data;
using HitBoxTransducer = IxbeVel.Hit.Interface.HitBoxTransducer;

namespace IxbeVel.Hit.ExternalReportingDataProvider
{
    public static class FreeStyleDataParser
    {
        // A free-style I/O setup holds HiTestTypes.FreeStyleInputOutput (442), not the
        // standard test's InputOutput that these switches named, so its curve was never read.
        public static FreeStyleTestSet ParseFreeStyleData(HitData source,Ear ear, IDebug debug)
        {
            // The hit-box and coupler-mic serial numbers come back as null strings when the source
            // leaves them unset, because HitDataParser uses a null-propagating ToString.
            return new FreeStyleTestSet(ParseMeasurements(source.FreeStyleData.Measurements, debug),
                HitDataParser.ParseHearingInstrumentData(source.HiData),
                HitDataParser.ParseHitBoxSerialNumber(source.HitBoxSerialNumber),
                HitDataParser.ParseHitBoxCouplerMicSerialNumber(source.HitBoxCouplerMicSerialNumber),
                HitDataParser.ParseBattery(source.Battery, debug),
                HitDataParser.ParseCouplerType(source.Coupler, debug));
        }

        private static IEnumerable<FreeStyleTest> ParseMeasurements(IEnumerable<FreeStyleMeasurement> freeStylemeasurements, IDebug debug)
        {
            var parseData = new List<FreeStyleTest>();
            // The order of the source sequence is kept, giving one FreeStyleTest per measurement.
            foreach (var item in freeStylemeasurements)
            {
                parseData.Add(ParseMeasurement(item,debug));
            }
            return parseData;
        }
        private static FreeStyleTest ParseMeasurement(FreeStyleMeasurement item, IDebug debug)
        {
            // Level, frequency and setup each read item.Setup on their own. ViewAsGain and Comment
            // are copied as they are.
            return new FreeStyleTest(
                ParseMeasurementSetup(item.Setup, debug),
                ParseSignalLevel(item.Setup, debug),
                ParseSignalFrequency(item.Setup, debug),
                item.Setup.ViewAsGain,
                ParseCurve(item, debug),
                item.Setup.Comment);
        }

        private static double ParseSignalLevel(FreeStyleMeasSetup setup, IDebug debug)
        {
            // Each test type reads its level from a different settings block: the sweep signal
            // level, the telecoil magnetic input level, or the RMS level of the FFT-average or
            // single-tone settings. I/O and live tests have no single level and give NaN without a
            // failure report. Any other type also gives NaN, but only after debug.Fail.
            switch (setup.HiTestType)
            {
                case HiTestTypes.FreeResponse:
                    return setup.StdSweep.SignalLevel;
                case HiTestTypes.Tcm:
                    return setup.TeleSweep.MagneticInputLevel;
                case HiTestTypes.FftAvg:
                    return setup.FftAvg.LevelRms_dB;
                case HiTestTypes.SingleTone:
                    return setup.SingleTone.LevelRms_dB;
                case HiTestTypes.FreeStyleInputOutput:
                    return double.NaN;
                case HiTestTypes.Live:
                    return double.NaN;
                default:
                    debug.Fail("Unexpected value of HiTestType");
                    return double.NaN;
            }
        }
        private static double ParseSignalFrequency(FreeStyleMeasSetup setup, IDebug debug)
        {
            // Only single-tone and free-style I/O tests have one stimulus frequency. Every other
            // type yields NaN without reporting a failure.
            if (setup.HiTestType == HiTestTypes.SingleTone)
                return setup.SingleTone.Frequency;
            if (setup.HiTestType == HiTestTypes.FreeStyleInputOutput)
                return ParseIoFrequency(setup.InputOutput.Frequency, debug);
            return double.NaN;
        }
        private static double ParseIoFrequency(StandardIoFrequency frequency, IDebug debug)
        {
            // Maps the five standard I/O frequency choices to hertz, so F2000Hz gives 2000.0. Any
            // other value is reported through debug.Fail and yields NaN.
            switch (frequency)
            {
                case StandardIoFrequency.F250Hz:
                    return 250.0;
                case StandardIoFrequency.F500Hz:
                    return 500.0;
                case StandardIoFrequency.F1000Hz:
                    return 1000.0;
                case StandardIoFrequency.F2000Hz:
                    return 2000.0;
                case StandardIoFrequency.F4000Hz:
                    return 4000.0;
                default:
                    debug.Fail("Unexpected value of frequency");
                    return double.NaN;
            }
        }
        private static IEnumerable<MeasurementPoint> ParseCurve( FreeStyleMeasurement freeStyleMeasurement,IDebug debug)
        {
           
            // Sweep, telecoil, FFT-average, single-tone and live tests all store a frequency
            // curve, and only the free-style I/O type reads IoCurve. Unknown types are reported
            // through debug.Fail and return null rather than an empty list.
            switch (freeStyleMeasurement.Setup.HiTestType)
            {
                case HiTestTypes.FreeResponse:
                case HiTestTypes.Tcm:
                case HiTestTypes.FftAvg:
                case HiTestTypes.SingleTone:
                    return CommonParser.ParceFrequencyMeasurementCurve(freeStyleMeasurement.FrequencyCurve);
                case HiTestTypes.FreeStyleInputOutput:
                    // The I/O frequency is converted to hertz and cast to int so that every point
                    // carries it. For F500Hz, each MeasurementPoint gets frequency 500.
                    return
                        CommonParser.ParceIoMeasurementCurve(freeStyleMeasurement.IoCurve,
                            (int)
                            ParseIoFrequency(freeStyleMeasurement.Setup.InputOutput.Frequency, debug));
                case HiTestTypes.Live:
                    return CommonParser.ParceFrequencyMeasurementCurve(freeStyleMeasurement.FrequencyCurve);
                default:
                    debug.Fail($"Unexpected value of FreeStyle test type : {freeStyleMeasurement.Setup.HiTestType}");
                    return null;
            }
        }
        private static FreeStyleTestSetup ParseMeasurementSetup(FreeStyleMeasSetup setup, IDebug debug)
        {
            // The transducer and the sound file and title are read from the FftAvg settings
            // whatever the test type is, while the duration and test type follow HiTestType.
            // GetSound is called twice, once for each field.
            return new FreeStyleTestSetup(ParseTestType(setup.HiTestType),
                ParseCouplerType(setup.CouplerType, debug),
                ParseTransducer(setup.HiTestType, setup.FftAvg.Transducer),
                setup.FftAvg.GetSound().File,
                setup.FftAvg.GetSound().Title,
                ParseDuration(setup, debug),
                setup.CurveColor);
        }
        private static FreeStyleTestType ParseTestType(HiTestTypes hiTestType)
        {
            // The real, imaginary and Zs variants have no free-style counterpart and map to None,
            // as does any unlisted value, with no failure report. FreeResponse and Tcm both count
            // as Sweep.
            switch (hiTestType)
            {
                case HiTestTypes.Real:
                case HiTestTypes.RealEyeA:
                case HiTestTypes.RealEyeB:
                case HiTestTypes.RealFmm:
                case HiTestTypes.RealGain:
                case HiTestTypes.RealGainFmm:
                case HiTestTypes.RealGainLoaded:
                case HiTestTypes.RealPhase:
                case HiTestTypes.RealVc:
                case HiTestTypes.Imag:
                case HiTestTypes.ImagEyeA:
                case HiTestTypes.ImagEyeB:
                case HiTestTypes.Zs:
                case HiTestTypes.ZsEyeA:
                case HiTestTypes.ZsEyeB:
                    return FreeStyleTestType.None;
                case HiTestTypes.FreeResponse:
                case HiTestTypes.Tcm:
                    return FreeStyleTestType.Sweep;
                case HiTestTypes.FftAvg:
                    return FreeStyleTestType.Tone;
                case HiTestTypes.SingleTone:
                    return FreeStyleTestType.PureTone;
                case HiTestTypes.FreeStyleInputOutput:
                    return FreeStyleTestType.InputOutput;
                case HiTestTypes.Live:
                    return FreeStyleTestType.Speech;
                default:
                    return FreeStyleTestType.None;
            }
        }
        private static CouplerType ParseCouplerType(Coupler couplerType, IDebug debug)
        {
            // Uses the same mapping as HitDataParser.ParseCouplerType: Cic becomes Zeq and Occ
            // becomes Oeq. Any other value is reported through debug.Fail and falls back to Hac.
            switch (couplerType)
            {
                case Coupler.Hac:
                    return CouplerType.Hac;
                case Coupler.Cic:
                    return CouplerType.Zeq;
                case Coupler.Occ:
                    return CouplerType.Oeq;
                default:
                    debug.Fail("Unexpected value of couplerType");
                    return CouplerType.Hac;
            }
        }
        private static HitBoxTransducer ParseTransducer(HiTestTypes hiTestType,
            BriteMex.Drivers.AuricalHit.HitBoxTransducer transducer)
        {
            // The Fmm and telecoil test types use the external transducer, whatever transducer is
            // configured.
            if (hiTestType == HiTestTypes.RealGainFmm || hiTestType == HiTestTypes.RealFmm || hiTestType == HiTestTypes.Tcm)
            {
                return HitBoxTransducer.External;
            }

            if (transducer == BriteMex.Drivers.AuricalHit.HitBoxTransducer.Receiver)
            {
                return HitBoxTransducer.Receiver;
            }

            if (transducer == BriteMex.Drivers.AuricalHit.HitBoxTransducer.Speaker)
            {
                return HitBoxTransducer.Speaker;
            }
            // Any transducer value other than Speaker, including values not listed, ends up as
            // Receiver.
            return HitBoxTransducer.Receiver;
        }
        private static double ParseDuration(FreeStyleMeasSetup setup, IDebug debug)
        {
            // Only FFT-average, single-tone and live tests have a duration, each read from its own
            // settings block. The listed types without a duration give NaN silently. Any other
            // type, such as one not listed here, gives NaN after debug.Fail.
            switch (setup.HiTestType)
            {
                case HiTestTypes.Real:
                case HiTestTypes.RealEyeA:
                case HiTestTypes.RealEyeB:
                case HiTestTypes.RealFmm:
                case HiTestTypes.RealGain:
                case HiTestTypes.RealGainFmm:
                case HiTestTypes.RealGainLoaded:
                case HiTestTypes.RealPhase:
                case HiTestTypes.RealVc:
                case HiTestTypes.Imag:
                case HiTestTypes.ImagEyeA:
                case HiTestTypes.ImagEyeB:
                case HiTestTypes.Zs:
                case HiTestTypes.ZsEyeA:
                case HiTestTypes.ZsEyeB:
                case HiTestTypes.FreeResponse:
                case HiTestTypes.Tcm:
                case HiTestTypes.FreeStyleInputOutput:
                case HiTestTypes.PredictGain:
                    return double.NaN;
                case HiTestTypes.FftAvg:
                    return setup.FftAvg.Duration;
                case HiTestTypes.SingleTone:
                    return setup.SingleTone.Duration;
                case HiTestTypes.Live:
                    return setup.Live.Duration;
                default:
                    debug.Fail("Unexpected value of Test Type");
                    return double.NaN;
            }
        }
    }
}
