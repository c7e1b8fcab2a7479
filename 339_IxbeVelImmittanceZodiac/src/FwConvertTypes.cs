/*
 * Converts the codes the device firmware sends and expects, as integers or as decimal strings,
 * into the application's enums and model objects, and back again. Most methods are one switch in
 * one direction, and several form pairs, for example ToProbeType and ToFwInt, or
 * ReflexSignalToAudiometerCalIndex and AudiometerCalIndexToReflexSignal. Unknown input is handled
 * differently per method: some fall back to an ordinary member, some to an Invalid, None or "-1"
 * value, and some throw. The class holds no fields, so calls can come in any order. ToHardwareInfo
 * at the end builds the hardware model from a raw DeviceInformation by running its probes and
 * contraphone through ToProbe and ToContraPhone, which in turn use the integer converters above
 * them.
 */
namespace IxbeVel.Immittance.Zodiac
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    using NorsaVel.Devices.ZodiacRaw.Types;
    using NorsaVel.FeatureLicense.Util;
    using IxbeVel.Immittance.DataModel.Interface.Reflex;
    using IxbeVel.Immittance.Interface;
    using IxbeVel.Immittance.Interface.Reflex;
    using IxbeVel.Immittance.Interface.Tymp;
    using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
    using IxbeVel.Immittance.TestModel.Interface;
    using IxbeVel.Immittance.Zodiac.Interface;
    using IxbeVel.Immittance.Zodiac.Interface.Calibration;

    using ContraPhone = IxbeVel.Immittance.TestModel.Interface.ContraPhone;
    using Probe = IxbeVel.Immittance.TestModel.Interface.Probe;

    /// <summary>
    /// Extension methods on int, string, bool and the enums, so call sites read like
    /// rawprobe.ProbeType.ToProbeType(); a few plain static methods take the firmware string
    /// explicitly instead.
    /// </summary>
    internal static class FwConvertTypes
    {
        #region ---------- Public Methods ----------

        /// <summary>
        /// Firmware probe code 0 is the HC probe and 1 the LC probe; any other value, negative ones
        /// included, yields ProbeType.Invalid rather than throwing.
        /// </summary>
        public static ProbeType ToProbeType(this int fwvalue)
        {
            switch (fwvalue)
            {
                case 0:
                    return ProbeType.ProbeHC;

                case 1:
                    return ProbeType.ProbeLC;

                default:
                    return ProbeType.Invalid;
            }
        }

        public static ContraPhoneType ToContraPhoneType(this int fwvalue)
        {
            // * Note - device does not define None in ContraPhone_t
            switch (fwvalue)
            {
                case 0:
                    return ContraPhoneType.HCContraphone;

                case 1:
                    return ContraPhoneType.LCContraphone;

                default:
                    return ContraPhoneType.NoContraphone;
            }
        }

        /// <summary>
        /// String form of the integer overload above, matched exactly, so " 0" or "00" give
        /// ProbeType.Invalid; a null string also reaches the default branch.
        /// </summary>
        public static ProbeType ToProbeType(this string fwvalue)
        {
            switch (fwvalue)
            {
                case "0":
                    return ProbeType.ProbeHC;

                case "1":
                    return ProbeType.ProbeLC;

                default:
                    return ProbeType.Invalid;
            }
        }

        /// <summary>
        /// Builds on ToFwInt, so ProbeHC gives "0", ProbeLC gives "1" and any other value gives
        /// "-1".
        /// </summary>
        public static string ToFwString(this ProbeType probetype)
        {
            return ToFwInt(probetype).ToString();
        }

        /// <summary>
        /// Inverse of ToProbeType: -1 marks a probe type the firmware has no code for.
        /// </summary>
        public static int ToFwInt(this ProbeType probetype)
        {
            switch (probetype)
            {
                case ProbeType.ProbeHC:
                    return 0;

                case ProbeType.ProbeLC:
                    return 1;

                default:
                    return -1;
            }
        }

        /// <summary>
        /// ANSI, IEC and DIN get codes "0" to "2"; Invalid, None and any unlisted value all
        /// collapse to "3". Reading back with ToCalibrationStandard turns 2 and 3 into IEC.
        /// </summary>
        public static string ToFwString(this CalibrationStandard std)
        {
            switch (std)
            {
                case CalibrationStandard.ANSI:
                    return "0";

                case CalibrationStandard.IEC:
                    return "1";

                case CalibrationStandard.DIN:
                    return "2";

                case CalibrationStandard.Invalid:
                case CalibrationStandard.None:
                default:
                    return "3";
            }
        }

        /// <summary>
        /// Trims the input before matching, so " 3\r" still gives TympType.B; a null string throws
        /// on Trim. Any code other than "-1" to "7" falls back to TympType.A.
        /// </summary>
        public static TympType? ToTympType(string fwstring)
        {
            switch (fwstring.Trim())
            {
                case "-1":
                    return null; // We shouldn't fail here, because something wrong has been measured. Check stabilization criteria instead.

                case "0":
                    return TympType.A;

                case "1":
                    return TympType.Ac;

                case "2":
                    return TympType.As;

                case "3":
                    return TympType.B;

                case "4":
                    return TympType.Ba;

                case "5":
                    return TympType.C;

                case "6":
                    return TympType.D;

                case "7":
                    return TympType.E;

                default:
                    return TympType.A;
            }
        }

        /// <summary>
        /// Unlike most converters here, an unknown or null code throws ArgumentException instead of
        /// falling back to a default.
        /// </summary>
        public static CalibrationCavity ToCalibrationCavity(this string fwstring)
        {
            switch (fwstring)
            {
                case "0":
                    return CalibrationCavity.Cavity_0_4ml;

                case "1":
                    return CalibrationCavity.Cavity_2_0ml;

                case "2":
                    return CalibrationCavity.Cavity_2_0ml_variant2;

                case "3":
                    return CalibrationCavity.Cavity_0_4ml_variant2;

                default:
                    throw new ArgumentException("Unknown CalibrationCavity = " + fwstring);
            }
        }

        /// <summary>
        /// Only "0", "1" and "2" are accepted; everything else throws ArgumentException with the
        /// offending code in the message.
        /// </summary>
        public static CalibrationCavityStatus ToCalibrationCavityStatus(this string fwstring)
        {
            switch (fwstring)
            {
                case "0":
                    return CalibrationCavityStatus.NotInSchedule;

                case "1":
                    return CalibrationCavityStatus.OverDue;

                case "2":
                    return CalibrationCavityStatus.DueSoon;

                default:
                    throw new ArgumentException("Unknown CalibrationCavityStatus = " + fwstring);
            }
        }

        /// <summary>
        /// Codes "1" and "2" share a result, so callers cannot tell a saved admittance from an
        /// unsaved one; only "0" counts as OK.
        /// </summary>
        public static CalibrationInfo ToAdmittanceCalibrationInfo(this string fwstring)
        {
            switch (fwstring)
            {
                case "0": // AdmittanceCalibrationBasic = 0,         //Always OK - all basic definitions saved
                    return CalibrationInfo.AdmittanceOk;

                case "1": // AdmittanceCalibrationSaved = 1,         //Admittance was saved, reboot needed  
                    return CalibrationInfo.ProbeAdmittanceNeedsToBeSaved;

                case "2": // AdmittanceCalibrationReady = 2,         //Admittance was not saved, reboot needed  
                    return CalibrationInfo.ProbeAdmittanceNeedsToBeSaved;

                case "3": // AdmittanceCalibrationError = 3,         //Something wrong with volumeCalibrator  
                    return CalibrationInfo.AdmittanceCalibrationError;

                default:
                    throw new ArgumentException("Unknown AdmittanceCalibrationInfo = " + fwstring);
            }
        }

        /// <summary>
        /// Encodes pure tones by their frequency in hertz and the three noises as 11, 12 and 13.
        /// None, Wideband and unlisted members such as F250 or F6000 yield -1.
        /// </summary>
        public static int ToFwValue(this ReflexSignalType type)
        {
            switch (type)
            {
                case ReflexSignalType.None:
                case ReflexSignalType.Wideband:
                    return -1;

                case ReflexSignalType.F500:
                    return 500;

                case ReflexSignalType.F1000:
                    return 1000;

                case ReflexSignalType.F2000:
                    return 2000;

                case ReflexSignalType.F3000:
                    return 3000;

                case ReflexSignalType.F4000:
                    return 4000;

                case ReflexSignalType.NBN:
                    return 11;

                case ReflexSignalType.NBnoise:
                    return 12;

                case ReflexSignalType.SpeechNoise:
                    return 13;

                default:
                    return -1;
            }
        }

        /// <summary>
        /// Parses the encoding produced by ToFwValue, for example "2000" gives F2000 and "12" gives
        /// NBnoise; "250", "6000", "-1" and any other string give ReflexSignalType.None.
        /// </summary>
        public static ReflexSignalType ToReflexSignalType(string fwstring)
        {
            switch (fwstring)
            {
                case "500":
                    return ReflexSignalType.F500;

                case "1000":
                    return ReflexSignalType.F1000;

                case "2000":
                    return ReflexSignalType.F2000;
                case "3000":
                    return ReflexSignalType.F3000;

                case "4000":
                    return ReflexSignalType.F4000;

                case "11":
                    return ReflexSignalType.NBN;

                case "12":
                    return ReflexSignalType.NBnoise;

                case "13":
                    return ReflexSignalType.SpeechNoise;

                default:
                    return ReflexSignalType.None;
            }
        }

        /// <summary>
        /// Scales, then converts with Convert.ToInt32, which rounds to the nearest integer with
        /// halves going to the even neighbour and throws OverflowException outside the int range.
        /// For example 12.345 with factor 100 gives 1234.5, which becomes "1234", and 2.5 with
        /// factor 1 gives "2".
        /// </summary>
        public static string ToIntFwString(this double t, double factor = 1)
        {
            return Convert.ToInt32(t * factor).ToString();
        }

        /// <summary>
        /// Converts the device Device Information Segment into one of the following values:
        ///     "Quick Check" or "Clinical" or "Diagnostic" or "Errorstate".
        /// </summary>
        /// <param name="fwstring">The possible range for the input is { "0", "1", "2" }.</param>
        /// <returns></returns>
        public static string ToZodiacDeviceSegment(string fwstring)
        {
            // A null or unlisted code takes the default branch, so the method never throws.
            switch (fwstring)
            {
                case "0":
                    return "Quick Check";

                case "1":
                    return "Clinical";

                case "2":
                    return "Diagnostic";

                default:
                    return "Errorstate";
            }
        }

        /// <summary>
        /// Codes "1" and "2" select the two shortcut-wheel keyboards; "0", null and any other code
        /// give the membrane keyboard.
        /// </summary>
        public static ZodiacDeviceKeyboard ToZodiacDeviceKeyboard(string fwstring)
        {
            switch (fwstring)
            {
                case "1":
                    return ZodiacDeviceKeyboard.ZODIAC_DEVICE_KEYBOARD_SHORTCUT_WHEEL_TOUCHPAD;

                case "2":
                    return ZodiacDeviceKeyboard.ZODIAC_DEVICE_KEYBOARD_SHORTCUT_ROTARY_WHEEL;

                default:
                    return ZodiacDeviceKeyboard.DEVICE_KEYBOARD_MEMBRANE_NEW;
            }
        }

        /// <summary>
        /// Code "1" has no case of its own, so it, like any unknown or null code, is reported as
        /// ProbeStatus.Idle.
        /// </summary>
        public static ProbeStatus ToProbeStatus(string fwstring)
        {
            switch (fwstring)
            {
                case "0": // IdleRemoved = 0,
                    return ProbeStatus.IdleRemoved;

                case "2": // EarCanalEmpty  = 2,
                    return ProbeStatus.EarCanalEmpty;

                case "3": // Leaking = 3
                    return ProbeStatus.Leaking;

                case "4": // GoodSeal = 4
                    return ProbeStatus.GoodSeal;

                case "10": // Invalid = 10
                    return ProbeStatus.Invalid;

                default:
                    return ProbeStatus.Idle;
            }
        }

        /// <summary>
        /// Left is "0" and Right is "1"; Ear.None and unlisted values are also sent as "0", the
        /// same code as Left.
        /// </summary>
        public static string ToFwString(this Ear ear)
        {
            switch (ear)
            {
                case Ear.Left:
                    return "0";

                case Ear.Right:
                    return "1";

                default:
                    return "0";
            }
        }

        /// <summary>
        /// Gets the other ear.
        /// </summary>
        /// <param name="ear">
        /// The ear.
        /// </param>
        /// <returns>
        /// The other ear.
        /// </returns>
        public static Ear ToTheOtherEar(this Ear ear)
        {
            // None maps to itself, so the call is only a true swap for Left and Right.
            switch (ear)
            {
                case Ear.Left:
                    return Ear.Right;

                case Ear.Right:
                    return Ear.Left;

                case Ear.None:
                default:
                    return Ear.None;
            }
        }

        /// <summary>
        /// Every value other than DownwardSweep is sent as "0", UpwardSweep included; this matches
        /// ToSweepDirection, where true means downward.
        /// </summary>
        public static string ToFwString(this SweepDirection sweepDirection)
        {
            return sweepDirection != SweepDirection.DownwardSweep ? "0" : "1";
        }

        /// <summary>
        /// Same convention as ToFwString(Ear): true corresponds to code "1" and the right ear,
        /// false to the left ear.
        /// </summary>
        public static Ear ToEar(this bool earAsBoolean)
        {
            return earAsBoolean ? Ear.Right : Ear.Left;
        }

        public static SweepDirection ToSweepDirection(this bool sweepDirectionAsBoolean)
        {
            return sweepDirectionAsBoolean ? SweepDirection.DownwardSweep : SweepDirection.UpwardSweep;
        }

        /// <summary>
        /// True selects the contralateral output, which ToFwString(StimulusOutput) then sends as
        /// "1".
        /// </summary>
        public static StimulusOutput ToStimulusOutput(this bool isContra)
        {
            return isContra ? StimulusOutput.ContraPhone : StimulusOutput.Phone;
        }

        /// <summary>
        /// Any output other than the two listed is sent as "-1".
        /// </summary>
        public static string ToFwString(this StimulusOutput stimulusOutput)
        {
            switch (stimulusOutput)
            {
                case StimulusOutput.Phone:
                    return "0";

                case StimulusOutput.ContraPhone:
                    return "1";

                default:
                    return "-1";
            }
        }

        /// <summary>
        /// Only an exact "0" counts as success; null, padded or any other string yields
        /// invalidstates.
        /// </summary>
        public static AdmittanceError ToAdmittanceError(this string fwstring)
        {
            return (fwstring == "0") ? AdmittanceError.ok : AdmittanceError.invalidstates;
        }

        /// <summary>
        /// Same rule as ToAdmittanceError: anything but an exact "0" is reported as a disturbance.
        /// </summary>
        public static IpsiCheckResult ToIpsiCheckResult(this string fwstring)
        {
            return (fwstring == "0") ? IpsiCheckResult.ok : IpsiCheckResult.disturbance;
        }

        /// <summary>
        /// Same rule again: anything but an exact "0" is reported as leaking.
        /// </summary>
        public static LeakCheckResult ToLeakCheckResult(this string fwstring)
        {
            return (fwstring == "0") ? LeakCheckResult.ok : LeakCheckResult.leaking;
        }

        /// <summary>
        /// Unlisted values fall back to 0, the same code as ProductiveItemError, so the firmware
        /// cannot tell them apart.
        /// </summary>
        public static int ToFwInt(this ThresholdVerification thresholdVerification)
        {
            switch (thresholdVerification)
            {
                case ThresholdVerification.ProductiveItemError:
                    return 0;

                case ThresholdVerification.AbsoluteThreshold:
                    return 1;

                case ThresholdVerification.UCL:
                    return 2;

                case ThresholdVerification.AbsoluteUCL:
                    return 3;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Converts the firmware reflex threshold status response.
        /// </summary>
        /// <param name="fwstring">
        /// The fw string.
        /// </param>
        /// <returns>
        /// The converted type.
        /// </returns>
        public static ThresholdStatus ToThresholdStatus_REFLEXTRANSFER(string fwstring)
        {
            // "5" and "6" are both Undefined; "0" and any unknown or null code give
            // ThresholdStatus.None.
            switch (fwstring)
            {
                case "0":
                    return ThresholdStatus.None;

                case "1":
                    return ThresholdStatus.OK;

                case "2":
                    return ThresholdStatus.MissingAutomaticDetection;

                case "3":
                    return ThresholdStatus.ThresholdExceeded;

                case "4":
                    return ThresholdStatus.MissingProbeDisplacement;

                case "5":
                case "6":
                    return ThresholdStatus.Undefined;

                default:
                    return ThresholdStatus.None;
            }
        }

        /// <summary>
        /// Converts the fw string to a threshold status code.
        /// </summary>
        /// <param name="fwstring">
        /// The fw status.
        /// </param>
        /// <param name="reflexType">
        /// The reflex Type.
        /// </param>
        /// <returns>
        /// The threshold status.
        /// </returns>
        public static ThresholdStatus ToThresholdStatus_REFEND(string fwstring, ReflexType reflexType)
        {
            // Codes "2" to "6" depend on the reflex type: for a Wideband reflex they give None,
            // for every other reflex type Undefined. For example "4" with Ipsilateral gives
            // Undefined, while "4" with Wideband gives None.
            switch (fwstring)
            {
                case "0": // ok - verification of threshold according to the guideline
                    return ThresholdStatus.OK;

                case "1":
                    return ThresholdStatus.ThresholdExceeded;

                case "2":
                case "3":
                case "4":
                case "5":
                case "6":
                    if (reflexType == ReflexType.Wideband)
                    {
                        return ThresholdStatus.None;
                    }

                    return ThresholdStatus.Undefined;

                default:
                    return ThresholdStatus.None;
            }
        }

        /// <summary>
        /// To reflex type.
        /// </summary>
        /// <param name="fwstring">The fw string.</param>
        /// <returns>
        /// The converted type.
        /// </returns>
        public static ReflexType ToReflexType(string fwstring)
        {
            // "1" and "2" both give Contralateral. Anything outside "0" to "4", null included,
            // throws ArgumentOutOfRangeException.
            switch (fwstring)
            {
                case "0":
                    return ReflexType.Ipsilateral;

                case "1":
                case "2":
                    return ReflexType.Contralateral;

                case "3":
                    return ReflexType.Wideband;

                case "4":
                    return ReflexType.DecayThreshold;

                default:
                    throw new ArgumentOutOfRangeException(string.Format("Invalid Threshold verfification id: {0}", fwstring));
            }
        }

        /// <summary>
        /// Converts the string id to MeasurementType.
        /// </summary>
        /// <param name="fwstring">
        /// The id String (0-4).
        /// </param>
        /// <returns>
        /// The converted MeasurementType.
        /// </returns>
        public static MeasurementType ToMeasurementType(string fwstring)
        {
            // Same code range as ToReflexType, but an unknown code throws a plain Exception rather
            // than an argument exception.
            switch (fwstring)
            {
                case "0":
                    return MeasurementType.TempThreshold;

                case "1":
                    return MeasurementType.UCLThreshold;

                case "2":
                    return MeasurementType.UCL;

                case "3":
                    return MeasurementType.WidebandThreshold;

                case "4":
                    return MeasurementType.DecayThreshold;

                default:
                    throw new Exception("Messed up");
            }
        }

        /// <summary>
        /// To threshold status.
        /// </summary>
        /// <param name="fwstring">
        /// The fw string.
        /// </param>
        /// <param name="autoDetected">if set to <c>true</c> [auto detected].</param>
        /// <returns>
        /// The converted fwstring.
        /// </returns>
        public static ThresholdStatus ToThresholdStatus(string fwstring, bool autoDetected)
        {
            // The initial value is replaced in every branch of the switch below.
            var result = ThresholdStatus.Undefined;

            // The firmware code is combined with the caller's autoDetected flag: "0" with true
            // gives OK, "0" with false gives MissingAutomaticDetection, "1" with true gives
            // ThresholdExceeded, "1" with false gives MissingProbeDisplacement, and any other code
            // gives Undefined whatever the flag.
            switch (fwstring)
            {
                case "0":
                    result = autoDetected ? ThresholdStatus.OK : ThresholdStatus.MissingAutomaticDetection;
                    break;

                case "1":
                    result = autoDetected ? ThresholdStatus.ThresholdExceeded : ThresholdStatus.MissingProbeDisplacement;
                    break;

                default:
                    result = ThresholdStatus.Undefined;
                    break;
            }

            return result;
        }

        /// <summary>
        /// To generator type.
        /// </summary>
        /// <param name="stopCriteria">The stop criteria.</param>
        /// <returns>
        /// The generator type.
        /// </returns>
        public static int ToFwValue(this TympMeasurementStopCriteria stopCriteria)
        {
            // Only StableSweepSweep is sent as 1; every other stop criterion is sent as 0.
            return (stopCriteria == TympMeasurementStopCriteria.StableSweepSweep) ? 1 : 0;
        }

        /// <summary>
        /// Replaces unprintable characters through GetPrintableString and wraps the result in
        /// double quotes, so "ab\tc" becomes "\"ab-c\"". A null value throws, because
        /// GetPrintableString reads text.Length.
        /// </summary>
        public static string ToFwString(this string value)
        {
            var strOut = new StringBuilder();

            var s = GetPrintableString(value);

            strOut.AppendFormat("\"{0}\"", s);

            return strOut.ToString();
        }

        internal static char GetPrintable(char c)
        {
            // The char is cast to byte, so only its low eight bits are tested against the 32 to
            // 127 range; whatever passes is returned as that byte's character, and everything else
            // becomes '-'.
            byte b = (byte)c;
            if (b >= 32 && b <= 127)
            {
                return (char)b;
            }

            return '-';
        }

        /// <summary>
        /// Applies GetPrintable to each character, so the result always has the same length as the
        /// input; an empty string returns an empty string.
        /// </summary>
        internal static string GetPrintableString(string text)
        {
            var sb = new StringBuilder();

            for (int i = 0; i < text.Length; i++)
            {
                sb.Append(GetPrintable(text[i]));
            }

            return sb.ToString();
        }

        /// <summary>
        /// The reflex stimulus field uses "2" for contralateral and "1" for ipsilateral, unlike
        /// ToFwString(StimulusOutput), which uses "1" and "0".
        /// </summary>
        internal static string ToReflexStimulusFwString(this bool contra)
        {
            return contra ? "2" : "1";
        }

        /// <summary>
        /// This string encoding differs from ToFwValue: tones are again their frequency, including
        /// F250 and F6000, but the noises are "0", "1" and "2" instead of 11 to 13. None, Wideband
        /// and unlisted members give "-1".
        /// </summary>
        internal static string ToFwString(this ReflexSignalType reflexsignal)
        {
            switch (reflexsignal)
            {
                case ReflexSignalType.F250:
                    return "250";

                case ReflexSignalType.F500:
                    return "500";

                case ReflexSignalType.F1000:
                    return "1000";

                case ReflexSignalType.F2000:
                    return "2000";

                case ReflexSignalType.F3000:
                    return "3000";

                case ReflexSignalType.F4000:
                    return "4000";

                case ReflexSignalType.F6000:
                    return "6000";

                case ReflexSignalType.NBN:
                    return "0";

                case ReflexSignalType.NBnoise:
                    return "1";

                case ReflexSignalType.SpeechNoise:
                    return "2";

                default:
                    return "-1";
            }
        }

        /// <summary>
        /// Unknown or null codes fall back to Coupler_2cc_HC, so the "4" that ToFwString writes for
        /// None also reads back as Coupler_2cc_HC.
        /// </summary>
        internal static CalibrationCoupler ToCalibrationCoupler(this string fwstring)
        {
            switch (fwstring)
            {
                case "0":
                    return CalibrationCoupler.Coupler_2cc_HC;

                case "1":
                    return CalibrationCoupler.Coupler_1cc_LC;

                case "2":
                    return CalibrationCoupler.Coupler_2cc_LC;

                case "3":
                    return CalibrationCoupler.Coupler_2cc_LC_Unofficial;

                default:
                    return CalibrationCoupler.Coupler_2cc_HC;
            }
        }

        /// <summary>
        /// None has its own code "4", while unlisted values fall back to "0", the code for
        /// Coupler_2cc_HC.
        /// </summary>
        internal static string ToFwString(this CalibrationCoupler coupler)
        {
            switch (coupler)
            {
                case CalibrationCoupler.None:
                    return "4";

                case CalibrationCoupler.Coupler_2cc_HC:
                    return "0";

                case CalibrationCoupler.Coupler_1cc_LC:
                    return "1";

                case CalibrationCoupler.Coupler_2cc_LC:
                    return "2";

                case CalibrationCoupler.Coupler_2cc_LC_Unofficial:
                    return "3";

                default:
                    return "0";
            }
        }

        /// <summary>
        /// Gives each reflex signal a fixed index in the audiometer calibration table: tones use 1,
        /// 2, 4, 6, 7, 8 and 9, and noises use 11 to 13. Indices 3, 5 and 10 are never produced,
        /// and signals without an entry give -1.
        /// </summary>
        internal static int ReflexSignalToAudiometerCalIndex(this ReflexSignalType reflexsignal)
        {
            switch (reflexsignal)
            {
                case ReflexSignalType.F250:
                    return 1;

                case ReflexSignalType.F500:
                    return 2;

                case ReflexSignalType.F1000:
                    return 4;

                case ReflexSignalType.F2000:
                    return 6;

                case ReflexSignalType.F3000:
                    return 7;

                case ReflexSignalType.F4000:
                    return 8;

                case ReflexSignalType.F6000:
                    return 9;

                case ReflexSignalType.NBN:
                    return 11;

                case ReflexSignalType.NBnoise:
                    return 12;

                case ReflexSignalType.SpeechNoise:
                    return 13;

                default:
                    return -1;
            }
        }

        /// <summary>
        /// Exact inverse of ReflexSignalToAudiometerCalIndex for its ten indices, so F2000 becomes
        /// 6 and comes back as F2000. Any other index, including -1 and the unused 3, 5 and 10,
        /// gives Wideband.
        /// </summary>
        internal static ReflexSignalType AudiometerCalIndexToReflexSignal(this int i)
        {
            switch (i)
            {
                case 1:
                    return ReflexSignalType.F250;

                case 2:
                    return ReflexSignalType.F500;

                case 4:
                    return ReflexSignalType.F1000;

                case 6:
                    return ReflexSignalType.F2000;

                case 7:
                    return ReflexSignalType.F3000;

                case 8:
                    return ReflexSignalType.F4000;

                case 9:
                    return ReflexSignalType.F6000;

                case 11:
                    return ReflexSignalType.NBN;

                case 12:
                    return ReflexSignalType.NBnoise;

                case 13:
                    return ReflexSignalType.SpeechNoise;

                default:
                    return ReflexSignalType.Wideband;
            }
        }

        /// <summary>
        /// Codes 1, 2 and 3 all give IEC, so a DIN standard written as "2" by ToFwString reads back
        /// as IEC; other values give Invalid.
        /// </summary>
        internal static CalibrationStandard ToCalibrationStandard(this int fwvalue)
        {
            switch (fwvalue)
            {
                case 0:
                    return CalibrationStandard.ANSI;

                case 1:
                     return CalibrationStandard.IEC;

                case 2:
                case 3:
                     return CalibrationStandard.IEC;
                  
                default:
                     return CalibrationStandard.Invalid;
            }
        }

        internal static HardwareInfo ToHardwareInfo(DeviceInformation di, IList<Capability> capabilities)
        {
            // Each raw probe goes through ToProbe, which returns null for a missing probe. The
            // device's firmware version, production date, segment, hardware version and instrument
            // type are passed to the constructor, and the pressure calibration fields are set
            // afterwards.
            var tc = new HardwareInfo(di.QuickCheckProbe.ToProbe(), di.DiagnosticProbe.ToProbe(), capabilities, di.FirmwareVersion, di.ProductionDate, di.DeviceSegment, di.HardwareVersion, di.DeviceInstrumentType)
                {
                    PressureCalibrationDate = di.PressureCalibrationDate,
                    PressureCalibrationOperatorId = di.PressureCalibrationOperatorId
                };

            // The contraphone is attached only to the diagnostic probe, and only when the device
            // reports one as available; otherwise that probe's contraphone stays as the
            // constructor left it.
            if (di.ContraPhoneAvailable)
            {
                tc.DiagnosticProbe.ContraPhone = di.ContraPhone.ToContraPhone();
            }

            return tc;
        }

        /// <summary>
        /// A null raw contraphone gives null instead of throwing. The raw integer type and
        /// calibration standard are converted through ToContraPhoneType and ToCalibrationStandard;
        /// the calibration date and id are copied as they are.
        /// </summary>
        internal static ContraPhone ToContraPhone(this NorsaVel.Devices.ZodiacRaw.Types.ContraPhone rawphone)
        {
            if (rawphone == null)
            {
                return null;
            }

            var cp = new ContraPhone(rawphone.SerialNumber, rawphone.ProductionDate, rawphone.Type.ToContraPhoneType())
                {
                    CalibrationDate = rawphone.CalibrationDate,
                    CalibrationId = rawphone.CalibrationId,
                    CalibrationStandard = rawphone.CalibrationStandard.ToCalibrationStandard(),
                    ProductionDate = rawphone.ProductionDate,
                    SerialNumber = rawphone.SerialNumber
                };

            return cp;
        }

        /// <summary>
        /// A null raw probe gives null. The probe type goes through ToProbeType, so an unknown
        /// firmware code gives a Probe of type Invalid rather than an error, and the calibration
        /// standard goes through ToCalibrationStandard.
        /// </summary>
        internal static Probe ToProbe(this NorsaVel.Devices.ZodiacRaw.Types.Probe rawprobe)
        {
            if (rawprobe == null)
            {
                return null;
            }

            var p = new Probe(rawprobe.ProbeType.ToProbeType(), rawprobe.SerialNumber, null)
                {
                    AdmittanceCalibrationDate = rawprobe.AdmittanceCalibrationDate,
                    CalibrationDate = rawprobe.CalibrationDate, 
                    CalibrationId = rawprobe.CalibrationId, 
                    CalibrationStandard = rawprobe.CalibrationStandard.ToCalibrationStandard(), 
                    HardwareVersion = rawprobe.HardwareVersion, 
                    ProductionDate = rawprobe.ProductionDate
                };

            return p;
        }

        #endregion
    }
}
