/*
 * Converts a deserialized hit session into a FreeStyleTestSet. The set holds one FreeStyleTest per
 * free-style measurement, the instrument type name and serial, the box and coupler-mic serial
 * numbers as strings, and the battery and coupler types. Each measurement setup carries an int
 * parameter list whose positions mean different things per test type. The Convert helpers read
 * those positions through SafeGet, which gives null for a missing index, and turn null into NaN or
 * a default enum value. Levels are stored as tenths of a dB and divided by 10, with -32767 marking
 * a missing level.
 */
using System.Collections.Generic;
using System.Windows.Media;
using NorsaVel.BinarySerializer;
using IxbeVel.Hit.FreeStyleModel.Interface;
using IxbeVel.Hit.Interface;
using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Data.RemHit.Hit200_2;

namespace IxbeVel.Hit.CynoNo
{
    /// <summary>
    /// This class is used to parse from hitsession data from GND to FreeStyleTestSet.
    /// </summary>
    public class FreeStyleParser
    {
        /// <summary>
        /// Set only by the constructor and may be null, which ParseFreeStyleTestSet checks before
        /// any member access.
        /// </summary>
        private HitSession _hitSession;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="hitSession"></param>
        public FreeStyleParser(HitSession hitSession)
        {
            _hitSession = hitSession;
        }

        public FreeStyleTestSet ParseFreeStyleTestSet()
        {
            // A null session gives a null test set, which CynoNo.ExtractData returns unchanged.
            if (_hitSession == null)
            {
                return null;
            }

            // The coupler type is converted here from the session and again for each test from its
            // own measurement setup.
            return new FreeStyleTestSet(ParseFreeStyleTests(_hitSession), 
                                        ParseHearingInstrumentData(_hitSession), 
                                        _hitSession.HitBoxSerialNumber.ToString(), 
                                        _hitSession.HitBoxCouplerMicSerialNumber.ToString(), 
                                        ConvertToBatteryType(_hitSession.BatteryType, _hitSession.BatteryPill),
                                        ConvertToCouplertype(_hitSession.CouplerType));
        }
        /// <summary>
        /// Tests keep the order of the session's measurements, and an empty measurement list gives
        /// an empty list, not null.
        /// </summary>
        private List<FreeStyleTest> ParseFreeStyleTests(HitSession hitSession)
        {
            List<FreeStyleTest> set = new List<FreeStyleTest>();
            foreach (TFreeStyleMeasurement measurement in hitSession.FreeStyleMeasurements)
            {
                List<MeasurementPoint> curve = null;
                // Only Tone tests read the IO curve, with parameter 0 as the frequency shared by
                // every point. Every other type, HiTestIOCurve included, is read from the
                // frequency curve.
                if (measurement.Setup.HiTestType == THiTestType.Tone)
                {
                    curve = ParseIoCurve(SafeGet(measurement.Setup.Parameters, 0), measurement.IoCurve);
                }
                else
                {
                    curve = ParseFrequencyCurve(measurement.FrequencyCurve);
                }

                FreeStyleTest freestyleTest = new FreeStyleTest(
                    new FreeStyleTestSetup(
                            ConvertTestType(measurement.Setup.HiTestType), 
                            ConvertToCouplertype(measurement.Setup.CouplerType),
                            ConvertToHitboxTransducer(measurement.Setup.HiTestType, measurement.Setup.Parameters),
                            ConvertToStimulusFileName(measurement.Setup.HiTestType, measurement.Setup.Attributes),
                            string.Empty,
                            ConvertToDuration(measurement.Setup.HiTestType, measurement.Setup.Parameters),
                            ConvertToColor(measurement.Setup.CurveColor)), 
                        ConvertToSignalLevel(measurement.Setup.HiTestType, measurement.Setup.Parameters),
                        ConvertToStimulusFrequency(measurement.Setup.HiTestType, measurement.Setup.Parameters),
                        ConvertIsIsGainMeasurement(measurement.Setup.HiTestType, measurement.Setup.ViewAsGain),
                        curve,
                        measurement.Setup.Comment);

                set.Add(freestyleTest);
            }

            return set;
        }

        private HearingInstrumentData ParseHearingInstrumentData(HitSession hitSession)
        {
            return new HearingInstrumentData(hitSession.HiDataTypeName, hitSession.HiDataSerialNo);
        }

        /// <summary>
        /// Each frequency-curve point carries its own frequency, unlike the IO curve.
        /// </summary>
        private List<MeasurementPoint> ParseFrequencyCurve(NorsaVel.BinarySerializer.VarList<TFreqMeasPoint> freqCurve)
        {
            List<MeasurementPoint> curve = new List<MeasurementPoint>();
            foreach(TFreqMeasPoint point in freqCurve)
            {
                curve.Add(GetMeasurementPoint(point.Freq, point.Input, point.Output));
            }
            return curve;
        }

        private List<MeasurementPoint> ParseIoCurve(int? freq, NorsaVel.BinarySerializer.VarList<TIOMeasPoint> ioCurve)
        {
            List<MeasurementPoint> curve = new List<MeasurementPoint>();

            // With no parameter 0 the frequency falls back to -32767, the value ParseLevel treats
            // as missing. The frequency is stored as is rather than as NaN. For example,
            // parameters [1000] give every point frequency 1000.
            var freqVal = freq ?? -32767;

            foreach (TIOMeasPoint point in ioCurve)
            {
                curve.Add(GetMeasurementPoint(freqVal, point.Input, point.Output));
            }
            return curve;
        }

        private CouplerType ConvertToCouplertype(TCouplerType couplerType)
        {
            // Only Cobra6Hc maps to Coupler, and only Cobra6Cc or Cobra42Cc map to Earmold. The
            // unknown type, the four types that break out of the switch and any unlisted value all
            // end at None.
            if (couplerType != TCouplerType.HiCouplerTypeUnknown)
            {
                switch (couplerType)
                {
                    case TCouplerType.HcoupA5: break;
                    case TCouplerType.FreedomLenze: break;
                    case TCouplerType.GenericCoupler: break;
                    case TCouplerType.Plexmold: break;
                    case TCouplerType.Cobra6Hc: return Hit.Interface.CouplerType.Coupler;
                    case TCouplerType.Cobra6Cc:
                    case TCouplerType.Cobra42Cc: return Hit.Interface.CouplerType.Earmold;
                }
            }

            return Hit.Interface.CouplerType.None;
        }

        private Battery ConvertToBatteryType(TBattType hitSessionBatteryType, TBattPill hitSessionBatteryPill)
        {
            if (hitSessionBatteryType != TBattType.HiBattUndef)
            {
                // Main, external and Bit7 pill batteries, HiBattUndef and any unlisted type end at
                // Unknown. For HiBattPill the pill size picks the result, so HiPiln312 gives
                // Battery312, while an unlisted pill size breaks out and also gives Unknown.
                switch (hitSessionBatteryType)
                {
                    case TBattType.HiBattMain:
                    case TBattType.HiBattExt:
                    case TBattType.HiBit7Pill:
                        break;
                    case TBattType.HiBattUsb:
                        return Battery.USBPower;
                    case TBattType.HiBattExternalPower:
                        return Battery.UsbCharger;
                    case TBattType.HiBattPill:
                        switch (hitSessionBatteryPill)
                        {
                            case TBattPill.HiPiln10:
                                return Battery.Battery10;
                            case TBattPill.HiPiln13:
                                return Battery.Battery13;
                            case TBattPill.HiPiln312:
                                return Battery.Battery312;
                            case TBattPill.HiPiln5:
                                return Battery.Battery5;
                            case TBattPill.HiPiln675:
                                return Battery.Battery675;
                        }
                        break;
                    case TBattType.HiBattBoxJack:
                        return Battery.BoxJack;
                }
            }

            return Battery.Unknown;
        }

        /// <summary>
        /// Returns true if the curve viewed by user is a gain curve. 
        /// For frequency sweep curves, the HitBox always calculates a gain curve, so showAsGain will always need to be false.
        /// </summary>
        /// <param name="hiTestType"></param>
        /// <param name="viewAsGain"></param>
        private bool ConvertIsIsGainMeasurement(THiTestType hiTestType, bool viewAsGain)
        {
            if(hiTestType == THiTestType.HiTestFrCurve)
            {
                return false;
            }

            return viewAsGain;
        }

        /// <summary>
        /// For IO-curves, the threshold level is saved and retrieved from the HitSession. 
        /// For Frequency sweeps the level is set to the speech spectrum level which was set by the measurement sender.
        /// </summary>
        /// <param name="hiTestType"></param>
        /// <param name="parameters"></param>
        private double ConvertToSignalLevel(THiTestType hiTestType, VarListByValue<int> parameters)
        {
            // Parameter 0 holds the level for IO-curve, frequency-curve and speech tests, and
            // parameter 1 holds it for MPO. Tone, NTR and any other type give NaN.
            switch (hiTestType)
            {
                case THiTestType.HiTestIOCurve: return ConvertToSignalLevel(SafeGet(parameters, 0));
                case THiTestType.HiTestFrCurve: return ConvertToSignalLevel(SafeGet(parameters, 0));
                case THiTestType.Speech: return ConvertToSignalLevel(SafeGet(parameters, 0));
                case THiTestType.HiTestMpo: return ConvertToSignalLevel(SafeGet(parameters, 1));
                default: return double.NaN;
            }
        }

        private double ConvertToSignalLevel(int? value)
        {
            // A stored 650 becomes 65.0, and a missing parameter becomes NaN.
            return value.HasValue ? value.Value / 10.0 : double.NaN;
        }

        /// <summary>
        /// For PureTones the gnd actionXML only contains an OptionString value for stimulus. 
        /// We need to save the curve with the specific stimulus so it is easy to draw it again in standard.
        /// </summary>
        /// <param name="hiTestType"></param>
        /// <param name="parameters"></param>
        private double ConvertToStimulusFrequency(THiTestType hiTestType, VarListByValue<int> parameters)
        {
            // Tone and MPO both take the frequency from parameter 0, so for MPO index 0 is the
            // frequency and index 1 the level.
            if (hiTestType == THiTestType.Tone)
            {
                return ConvertToStimulusFrequency(SafeGet(parameters, 0));
            }
            if (hiTestType == THiTestType.HiTestMpo)
            {
                return ConvertToStimulusFrequency(SafeGet(parameters, 0));
            }

            return double.NaN;
        }

        private double ConvertToStimulusFrequency(int? value)
        {
            // Frequencies are not scaled like levels: a stored 1000 stays 1000.0.
            return value.HasValue ? value.Value : double.NaN;
        }

        /// <summary>
        /// For a Speech, NTR or MPO measurement the duration is a parameter.
        /// </summary>
        /// <param name="hiTestType"></param>
        /// <param name="parameters"></param>
        private double ConvertToDuration(THiTestType hiTestType, VarListByValue<int> parameters)
        {
            // Speech and MPO keep the duration at index 2 and NTR at index 0. For speech this
            // gives index 0 the level, index 1 the transducer and index 2 the duration.
            if (hiTestType == THiTestType.Speech)
            {
                return ConvertToDuration(SafeGet(parameters, 2));
            }
            if (hiTestType == THiTestType.HiTestMpo)
            {
                return ConvertToDuration(SafeGet(parameters, 2));
            }
            if (hiTestType == THiTestType.HiTestNtr)
            {
                return ConvertToDuration(SafeGet(parameters, 0));
            }

            return double.NaN;
        }

        private double ConvertToDuration(int? value)
        {
            // Durations are passed through unscaled, and a missing parameter gives NaN.
            return value.HasValue ? value.Value : double.NaN;
        }

        private string ConvertToStimulusFileName(THiTestType hiTestType, VarListByValue<string> attributes)
        {
            // Only speech tests have a stimulus file name, taken from the first attribute. Other
            // types, or a null or empty attribute list, give null.
            if (hiTestType == THiTestType.Speech)
            {
                if(attributes != null && attributes.Count > 0)
                {
                    return attributes[0];
                }
            }

            return null;
        }

        private HitBoxTransducer ConvertToHitboxTransducer(THiTestType hiTestType, VarListByValue<int> parameters)
        {
            // Only speech tests read the transducer from parameter 1. Frequency curves are fixed
            // to Headphone and all other types to Receiver.
            if (hiTestType == THiTestType.Speech)
            {
                return ConvertToHitboxTransducer(SafeGet(parameters, 1));
            }
            else if(hiTestType == THiTestType.HiTestFrCurve)
            {
                return HitBoxTransducer.Headphone;
            }
            else
            {
                return HitBoxTransducer.Receiver;
            }
        }
        private HitBoxTransducer ConvertToHitboxTransducer(int? transducerValue)
        {
            // Values 0, 1 and 2 select Receiver, ComTest and Headphone. A missing parameter or any
            // other value falls back to Receiver, the same as the non-speech default.
            if(transducerValue.HasValue)
            {
                switch (transducerValue.Value)
                {
                    case 0: return HitBoxTransducer.Receiver;
                    case 1: return HitBoxTransducer.ComTest;
                    case 2: return HitBoxTransducer.Headphone;
                }
            }

            return HitBoxTransducer.Receiver;
        }

        private int? SafeGet(VarListByValue<int> parameters, int ix)
        {
            // Guards against a null list and an index past the end. For example, a two-entry list
            // with ix 2 gives null. All callers here pass 0, 1 or 2.
            if (parameters != null && parameters.Count > ix)
            {
                return parameters[ix];
            }
            return null;
        }

        private Color ConvertToColor(TColor setupCurveColor)
        {
            // Alpha and the three colour channels are copied unchanged into a WPF Color.
            return Color.FromArgb(setupCurveColor.A, setupCurveColor.R, setupCurveColor.G, setupCurveColor.B);
        }

        private FreeStyleTestType ConvertTestType(THiTestType setupHiTestType)
        {
            // IO, frequency and gain curves all become Curve, and any unlisted type defaults to
            // Curve as well.
            switch (setupHiTestType)
            {
                case THiTestType.HiTestIOCurve:
                case THiTestType.HiTestFrCurve:
                case THiTestType.GainCurve:
                    return FreeStyleTestType.Curve;
                case THiTestType.Tone:
                    return FreeStyleTestType.Tone;
                case THiTestType.Speech:
                    return FreeStyleTestType.Speech;
                case THiTestType.HiTestNtr:
                    return FreeStyleTestType.Ntr;
                case THiTestType.HiTestMpo:
                    return FreeStyleTestType.Mpo;
                default:
                    return FreeStyleTestType.Curve;
            }
        }

        private MeasurementPoint GetMeasurementPoint(int freq, short input, short output)
        {
            // The frequency is kept as is, while input and output go through ParseLevel.
            return new MeasurementPoint(freq, ParseLevel(input), ParseLevel(output));
        }

        private double ParseLevel(short levelDb10)
        {
            // -32767 marks a missing level and gives NaN. Any other value is in tenths of a dB, so
            // -125 becomes -12.5.
            if (levelDb10 == -32767)
            {
                return double.NaN;
            }

            return levelDb10 / 10.0;
        }

    }
}
