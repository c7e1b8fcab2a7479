/*
 * Collects extension and helper methods that translate between the immittance enums and the
 * numbers, strings, flags and other enums the rest of the program uses. Each mapping is a switch
 * over the known members, and most of them throw ArgumentOutOfRangeException for any value they do
 * not list, so a new enum member needs a case here. Several pairs are inverses: PressureOffset and
 * its double, Admittance and its double, StimulusOutput and its bool, and TympSweepSpeed and its
 * int.
 */
using System;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.Interface.Tymp;
using static IxbeVel.Immittance.Interface.ImmittanceSubType;

namespace IxbeVel.Immittance.Interface
{
    public static class EnumUtil
    {
        /// <summary>
        /// Maps each of the five reflex test types to its immittance subtype; any other value
        /// throws.
        /// </summary>
        public static ImmittanceSubType Convert(this ReflexType reflexType)
        {
            switch (reflexType)
            {
                case ReflexType.Screening:
                    return ReflexScreening;
                case ReflexType.Threshold:
                    return ReflexThreshold;
                case ReflexType.Decay:
                    return ReflexDecay;
                case ReflexType.YMonitoring:
                    return YMonitoring;
                case ReflexType.Latency:
                    return ImmittanceSubType.Latency;
                default:
                    throw new ArgumentOutOfRangeException("unknown ReflexType: " + reflexType);
            }
        }

        /// <summary>
        /// Returns the offset in steps of 5 from -50 to +50, 21 values in all. There is no default
        /// case, so an undefined enum value falls through to the throw after the switch.
        /// </summary>
        public static double Convert(this PressureOffset po)
        {
            switch (po)
            {
                case PressureOffset.Minus50:
                    return -50.0;
                case PressureOffset.Minus45:
                    return -45.0;
                case PressureOffset.Minus40:
                    return -40.0;
                case PressureOffset.Minus35:
                    return -35.0;
                case PressureOffset.Minus30:
                    return -30.0;
                case PressureOffset.Minus25:
                    return -25.0;
                case PressureOffset.Minus20:
                    return -20.0;
                case PressureOffset.Minus15:
                    return -15.0;
                case PressureOffset.Minus10:
                    return -10.0;
                case PressureOffset.Minus5:
                    return -5.0;
                case PressureOffset.Plus50:
                    return 50.0;
                case PressureOffset.Plus45:
                    return 45.0;
                case PressureOffset.Plus40:
                    return 40.0;
                case PressureOffset.Plus35:
                    return 35.0;
                case PressureOffset.Plus30:
                    return 30.0;
                case PressureOffset.Plus25:
                    return 25.0;
                case PressureOffset.Plus20:
                    return 20.0;
                case PressureOffset.Plus15:
                    return 15.0;
                case PressureOffset.Plus10:
                    return 10.0;
                case PressureOffset.Plus5:
                    return 5.0;
                case PressureOffset.Zero:
                    return 0.0;
            }
            throw new ArgumentOutOfRangeException("Unknown PressureOffset: " + po);
        }

        /// <summary>
        /// Truncates toward zero before matching, so 4.9 becomes 4 and throws, -5.7 becomes -5 and
        /// gives Minus5, and 0.9 gives Zero. Only multiples of 5 from -50 to 50 are accepted after
        /// truncation, which makes this the inverse of Convert(PressureOffset).
        /// </summary>
        public static PressureOffset ConvertToPressureOffset(double pressureOffsetDouble)
        {
            int i = (int) pressureOffsetDouble;
            switch (i)
            {
                case -50:
                    return PressureOffset.Minus50;
                case -45:
                    return PressureOffset.Minus45;
                case -40:
                    return PressureOffset.Minus40;
                case -35:
                    return PressureOffset.Minus35;
                case -30:
                    return PressureOffset.Minus30;
                case -25:
                    return PressureOffset.Minus25;
                case -20:
                    return PressureOffset.Minus20;
                case -15:
                    return PressureOffset.Minus15;
                case -10:
                    return PressureOffset.Minus10;
                case -5:
                    return PressureOffset.Minus5;
                case 50:
                    return PressureOffset.Plus50;
                case 45:
                    return PressureOffset.Plus45;
                case 40:
                    return PressureOffset.Plus40;
                case 35:
                    return PressureOffset.Plus35;
                case 30:
                    return PressureOffset.Plus30;
                case 25:
                    return PressureOffset.Plus25;
                case 20:
                    return PressureOffset.Plus20;
                case 15:
                    return PressureOffset.Plus15;
                case 10:
                    return PressureOffset.Plus10;
                case 5:
                    return PressureOffset.Plus5;
                case 0:
                    return PressureOffset.Zero;
            }
            // Values such as 7 that truncate to something other than a listed multiple of 5 end up
            // here.
            throw new ArgumentOutOfRangeException("I can't handle this double: "+pressureOffsetDouble);
        }

        /// <summary>
        /// Standard and ComponentBased both count as compensation in use, and only NoCompensation
        /// returns false.
        /// </summary>
        public static bool IsInUse(this BaselineCompensation baselineCompensation)
        {
            switch (baselineCompensation)
            {
                case BaselineCompensation.Standard:
                case BaselineCompensation.ComponentBased:
                    return true;
                case BaselineCompensation.NoCompensation:
                    return false;
            }
            // Reached only by a value outside the three named members.
            throw new ArgumentOutOfRangeException("Unknown BaselineCompensation: " + baselineCompensation);
        }

        /// <summary>
        /// Db2 and L2Db both give 2, and DbStepSize_3dB and Three both give 3, so the number alone
        /// cannot tell those pairs apart.
        /// </summary>
        public static double Convert(this DbStepSize stepSize)
        {
            switch (stepSize)
            {
                case DbStepSize.ZeroPointFiveDbStepSize:
                    return 0.5;
                case DbStepSize.Db1:
                    return 1;
                case DbStepSize.Db2:
                case DbStepSize.L2Db:
                    return 2;
                case DbStepSize.DbStepSize_3dB:
                case DbStepSize.Three:
                    return 3;
                case DbStepSize.Db5:
                    return 5;
                case DbStepSize.Db10:
                    return 10;
                default:
                    throw new ArgumentOutOfRangeException("stepSize");
            }
        }

        /// <summary>
        /// Maps the five members to 0.01 through 0.05; ConvertToAdmittance reverses it.
        /// </summary>
        public static double Convert(this Admittance admittance)
        {
            switch (admittance)
            {
                case Admittance.mmho0_01:
                    return 0.01;
                case Admittance.mmho0_02:
                    return 0.02;
                case Admittance.mmho0_03:
                    return 0.03;
                case Admittance.mmho0_04:
                    return 0.04;
                case Admittance.mmho0_05:
                    return 0.05;
                default:
                    throw new ArgumentOutOfRangeException("admittance");
            }
        }

        /// <summary>
        /// Uses exact double equality, so the input must match the same literals that Convert
        /// returns: 0.03 gives mmho0_03, but 0.1 * 0.3, which is 0.030000000000000002, throws.
        /// </summary>
        public static Admittance ConvertToAdmittance(double d)
        {
            if (d == 0.01) { return Admittance.mmho0_01; }
            if (d == 0.02) { return Admittance.mmho0_02; }
            if (d == 0.03) { return Admittance.mmho0_03; }
            if (d == 0.04) { return Admittance.mmho0_04; }
            if (d == 0.05) { return Admittance.mmho0_05; }
            throw new ArgumentOutOfRangeException("I cannot handle this double: " + d);
        }

        /// <summary>
        /// Returns a sort key, not a frequency. Unknown and None come first, the pure tones rise
        /// with frequency from 5 to 55, and the three noise types follow at 60, 70 and 80. Sorting
        /// by this key puts Freq4kHz (50) before Freq6kHz (55) and both before BBN (60).
        /// </summary>
        public static int GetOrder(this ReflexSignalType signalType)
        {
            switch (signalType)
            {
                case ReflexSignalType.Unknown:
                    return 0;
                case ReflexSignalType.None:
                    return 2;
                case ReflexSignalType.Freq250Hz:
                    return 5;
                case ReflexSignalType.Freq500Hz:
                    return 10;
                case ReflexSignalType.Freq1kHz:
                    return 20;
                case ReflexSignalType.Freq2kHz:
                    return 30;
                case ReflexSignalType.Freq3kHz:
                    return 40;
                case ReflexSignalType.Freq4kHz:
                    return 50;
                case ReflexSignalType.Freq6kHz:
                    return 55;
                case ReflexSignalType.BBN:
                    return 60;
                case ReflexSignalType.LBN:
                    return 70;
                case ReflexSignalType.HBN:
                    return 80;
                default:
                    throw new ArgumentOutOfRangeException("Unknown ReflexSignalType: " + signalType);
            }
        }

        /// <summary>
        /// The inverse of GetFrom; any value other than Ipsi or Contra throws.
        /// </summary>
        public static bool IsIpsi(this StimulusOutput stimOutput)
        {
            switch (stimOutput)
            {
                case StimulusOutput.Ipsi:
                    return true;
                case StimulusOutput.Contra:
                    return false;
                default:
                    throw new ArgumentOutOfRangeException("Unknown StimulusOutput: "+stimOutput);
            }
        }

        /// <summary>
        /// Every bool has a mapping, so this never throws.
        /// </summary>
        public static StimulusOutput GetFrom(this bool isIpsi)
        {
            return isIpsi ? StimulusOutput.Ipsi : StimulusOutput.Contra;
        }

        /// <summary>
        /// Returns 0 for None and NoThresholdVerification, 1 for Repeat, DoNextLevel and
        /// AlwaysVerify, and 2 for DoNextTwoLevels.
        /// </summary>
        public static int GetNumberOfChecks(this ThresholdVerification verification)
        {
            switch (verification)
            {
                case ThresholdVerification.None:
                case ThresholdVerification.NoThresholdVerification:
                    return 0;
                case ThresholdVerification.Repeat:
                case ThresholdVerification.DoNextLevel:
                case ThresholdVerification.AlwaysVerify:
                    return 1;
                case ThresholdVerification.DoNextTwoLevels:
                    return 2;
                default:
                    throw new ArgumentOutOfRangeException("verification");
            }
        }

        /// <summary>
        /// Truth table of the two flags: tymp only gives Tymp, both give TympAndReflex, screening
        /// only gives ReflexScreening, and neither throws ArgumentException.
        /// </summary>
        public static MeasurementType GetMeasurementType(bool useTymp, bool useScreening)
        {
            if (!useTymp && !useScreening)
            {throw new ArgumentException("At least one parameter must be true");}
            if (useTymp && !useScreening)
            {return MeasurementType.Tymp;}
            // Reached only when useScreening is true, so useTymp alone picks between the combined
            // type and screening only.
            return useTymp ? MeasurementType.TympAndReflex : MeasurementType.ReflexScreening;
        }

        /// <summary>
        /// Only TympAndReflex and ReflexScreening count as reflex. Every other listed type returns
        /// false and an unlisted value throws, so a new MeasurementType member has to be added here
        /// and in IsTymp.
        /// </summary>
        public static bool IsReflex(this MeasurementType measurementType)
        {
            switch (measurementType)
            {
                case MeasurementType.Tymp:
                case MeasurementType.TympManual:
                case MeasurementType.ReflexThresholdManual:
                case MeasurementType.ReflexThresholdAutoSearch:
                case MeasurementType.ReflexDecay:
                case MeasurementType.ReflexLatancy:
                case MeasurementType.Idle:
                case MeasurementType.AwaitingAutoStart:
                case MeasurementType.AwaitingManualTymp:
                case MeasurementType.YRecorder:
                case MeasurementType.ETFP:
                    return false;
                case MeasurementType.TympAndReflex:
                case MeasurementType.ReflexScreening:
                    return true;
                default:
                    throw new ArgumentOutOfRangeException("Unknown MeasurementType: " + measurementType);
            }
        }

        /// <summary>
        /// Only Tymp and TympAndReflex count as tymp, so TympAndReflex is the one type for which
        /// both IsTymp and IsReflex are true.
        /// </summary>
        public static bool IsTymp(this MeasurementType measurementType)
        {
            switch (measurementType)
            {
                case MeasurementType.TympManual:
                case MeasurementType.ReflexScreening:
                case MeasurementType.ReflexThresholdManual:
                case MeasurementType.ReflexThresholdAutoSearch:
                case MeasurementType.ReflexDecay:
                case MeasurementType.ReflexLatancy:
                case MeasurementType.Idle:
                case MeasurementType.AwaitingAutoStart:
                case MeasurementType.AwaitingManualTymp:
                case MeasurementType.YRecorder:
                case MeasurementType.ETFP:
                    return false;
                case MeasurementType.Tymp:
                case MeasurementType.TympAndReflex:
                    return true;
                default:
                    throw new ArgumentOutOfRangeException("Unknown MeasurementType: "+measurementType);
            }
        }

        /// <summary>
        /// Returns the English side name; Ear.Unspecified is not listed and throws through the
        /// default case.
        /// </summary>
        public static string Convert(this Ear ear)
        {
            switch (ear)
            {
                case Ear.Left:
                    return "Left";
                case Ear.Right:
                    return "Right";
                default:
                    throw new ArgumentOutOfRangeException("Unknown ear: "+ear);
            }
        }

        /// <summary>
        /// Steps through a four-state cycle, Y to BandG to B to G and back to Y, so four calls in a
        /// row return the starting value.
        /// </summary>
        public static TympCurvePresentation Toggle(this TympCurvePresentation presentation)
        {
            switch (presentation)
            {
                case TympCurvePresentation.Y:
                    return TympCurvePresentation.BandG;
                case TympCurvePresentation.BandG:
                    return TympCurvePresentation.B;
                case TympCurvePresentation.B:
                    return TympCurvePresentation.G;
                case TympCurvePresentation.G:
                    return TympCurvePresentation.Y;
                default:
                    throw new ArgumentOutOfRangeException("presentation");
            }
        }

        /// <summary>
        /// Both maps to null, so every caller must handle a null result.
        /// </summary>
        public static Ear? GetEar(this LeftRightBoth lrb)
        {
            switch (lrb)
            {
                    case LeftRightBoth.Left:
                    return Ear.Left;
                    case LeftRightBoth.Right:
                    return Ear.Right;
                    case LeftRightBoth.Both:
                    return null;
                default:
                    throw new ArgumentOutOfRangeException("lrb");
            }
        }

        /// <summary>
        /// Never returns Both; Unspecified is rejected with its own message before the default case
        /// is reached.
        /// </summary>
        public static LeftRightBoth FromEar(this Ear ear)
        {
            switch (ear)
            {
                case Ear.Left:
                    return LeftRightBoth.Left;
                case Ear.Right:
                    return LeftRightBoth.Right;
                case Ear.Unspecified:
                    throw new ArgumentOutOfRangeException("No support for Ear.Unspecified");
                default:
                    throw new ArgumentOutOfRangeException("Unknown Ear: "+ear);
            }
        }

        /// <summary>
        /// Swaps Left and Right; Unspecified has no opposite and throws.
        /// </summary>
        public static Ear GetOtherEar(this Ear ear)
        {
            switch (ear)
            {
                case Ear.Left:
                    return Ear.Right;
                case Ear.Right:
                    return Ear.Left;
                case Ear.Unspecified:
                    throw new ArgumentOutOfRangeException("No support for Ear.Unspecified");
                default:
                    throw new ArgumentOutOfRangeException("Unknown Ear: "+ear);
            }
        }

        /// <summary>
        /// Returns the numeric speed, with Manual as 0. Passing each result to ToSpeedEnum gives
        /// back the same member.
        /// </summary>
        public static int Convert(this TympSweepSpeed speed)
        {
            switch (speed)
            {
                case TympSweepSpeed.Speed50:
                    return 50;
                case TympSweepSpeed.Speed100:
                    return 100;
                case TympSweepSpeed.Speed200:
                    return 200;
                case TympSweepSpeed.Speed400:
                    return 400;
                case TympSweepSpeed.Speed600:
                    return 600;
                case TympSweepSpeed.Manual:
                    return 0;
                default:
                    throw new ArgumentOutOfRangeException("Unknown TympSweepSpeed: "+speed);
            }
        }

        /// <summary>
        /// Sorts any int into the nearest supported speed using the cut points 75, 150, 300 and
        /// 500, with zero or less meaning Manual. For example, 120 gives Speed100 and 1000 gives
        /// Speed600. With considerSign true, -200 gives Manual; with it false, the absolute value
        /// is used and -200 gives Speed200.
        /// </summary>
        public static TympSweepSpeed ToSpeedEnum(this int speed, bool considerSign = true)
        {
            // With considerSign false, int.MinValue makes Math.Abs throw OverflowException,
            // because its absolute value does not fit in an int.
            var val = considerSign ? speed : Math.Abs(speed);
            if (val <= 0)
            {
                return TympSweepSpeed.Manual;
            }
            if (val < 75)
            {
                return TympSweepSpeed.Speed50;
            }
            if (val < 150)
            {
                return TympSweepSpeed.Speed100;
            }
            if (val < 300)
            {
                return TympSweepSpeed.Speed200;
            }
            if (val < 500)
            {
                return TympSweepSpeed.Speed400;
            }
            // Everything from 500 upward, with no upper limit, maps to Speed600.
            return TympSweepSpeed.Speed600;
        }
    }
}
