/*
 * Translates between the UI's enums and the data and logic layers' enums for speech test type, ear
 * side, aided condition, word scoring and plot symbol, as stateless extension and static methods.
 * Speech test and aided values map pair by pair through switches, and each equality method accepts
 * exactly the pairs its matching Convert produces. Ear values go through an integer bit code: both
 * ToInt overloads encode a flag set the same way, and GetSideFromInt decodes it into a Side.
 * Unrecognised values throw ArgumentOutOfRangeException, except in GetSymbol, which reports an
 * error and falls back to a default.
 */
using BriteMex.Plugin.Aud.UI.Speech.ViewModel;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Aud.UI
{
    using BriteMex.Plugin.Aud.Logic;
    using BriteMex.Plugin;

    internal static class WpfEnumUtil
    {
        /// <summary>
        /// Maps each measurement type to the UI test type of the same name, with None becoming
        /// UNDEF; any other value throws.
        /// </summary>
        internal static SpeechTestType Convert(this SpeechMeasurementType smType)
        {
            switch (smType)
            {
                case SpeechMeasurementType.SDT:
                    return SpeechTestType.SDT;
                case SpeechMeasurementType.SRT:
                    return SpeechTestType.SRT;
                case SpeechMeasurementType.MCL:
                    return SpeechTestType.MCL;
                case SpeechMeasurementType.UCL:
                    return SpeechTestType.UCL;
                case SpeechMeasurementType.WRS:
                    return SpeechTestType.WRS;
                case SpeechMeasurementType.None:
                    return SpeechTestType.UNDEF;
                default:
                    throw new System.ArgumentOutOfRangeException($"Unknown SpeechMeasurementType: {smType}");
            }
        }

        // To make the code look not as reversed. The sole purpose is to make SpeechRowData.TestMeasurementEquality symmetric,
        // since I don't always know which order the compared values are in.
        internal static bool SpeechTestTypeEquality(this SpeechTestType uiType, SpeechMeasurementType smType)
        {
            // Accepts exactly the pairs that Convert(SpeechMeasurementType) produces, so
            // Convert(sm) == ui and ui.SpeechTestTypeEquality(sm) agree for every named member.
            switch (uiType)
            {
                case SpeechTestType.SDT:
                    return smType == SpeechMeasurementType.SDT;
                case SpeechTestType.SRT:
                    return smType == SpeechMeasurementType.SRT;
                case SpeechTestType.MCL:
                    return smType == SpeechMeasurementType.MCL;
                case SpeechTestType.UCL:
                    return smType == SpeechMeasurementType.UCL;
                case SpeechTestType.WRS:
                    return smType == SpeechMeasurementType.WRS;
                case SpeechTestType.UNDEF:
                    return smType == SpeechMeasurementType.None;
                default:
                    throw new System.ArgumentOutOfRangeException($"Unknown SpeechTestType: {uiType}");
            }
        }

        /// <summary>
        /// Comparing the shared integer codes lets two flag enums with different member names, Bin
        /// and Binaural, match as sets; Left|Right on either side encodes to 6.
        /// </summary>
        internal static bool EarEquality(this Side uiEar, EarStates dataEar)
        {
            return ToInt(uiEar) == ToInt(dataEar);
        }

        /// <summary>
        /// Round-trips through the integer code, so each EarStates flag that ToInt checks turns
        /// into the Side flag with the same bit.
        /// </summary>
        internal static Side Convert(this EarStates ear)
        {
            return GetSideFromInt(ToInt(ear));
        }

        /// <summary>
        /// Gives each checked flag its own bit (None 1, Left 2, Right 4, Bin 8) and sums them, so a
        /// combination like Left|Bin becomes 10; the Side overload below must keep the same bit
        /// order.
        /// </summary>
        private static int ToInt(EarStates ear)
        {
            int res = 0;

            if (ear.HasFlag(EarStates.None))
            {
                res++;
            }
            if (ear.HasFlag(EarStates.Left))
            {
                res += 2;
            }
            if (ear.HasFlag(EarStates.Right))
            {
                res += 4;
            }
            if (ear.HasFlag(EarStates.Bin))
            {
                res += 8;
            }

            return res;
        }

        private static int ToInt(Side side)
        {
            int res = 0;

            if (side.HasFlag(Side.None))
            {
                res++;
            }
            if (side.HasFlag(Side.Left))
            {
                res += 2;
            }
            if (side.HasFlag(Side.Right))
            {
                res += 4;
            }
            if (side.HasFlag(Side.Binaural))
            {
                res += 8;
            }

            return res;
        }

        /// <summary>
        /// Reads the code back bit by bit from lowest to highest, and each matching bit ORs its
        /// Side flag onto the starting value.
        /// </summary>
        private static Side GetSideFromInt(int i)
        {
            Side res = Side.UNDEF;

            if (i % 2 == 1)
            {
                res |= Side.None;
            }

            // In integer arithmetic i / 2 * 2 / 2 equals i / 2, which drops the bit just tested;
            // for i = 6, bit 1 is clear, copy becomes 3 (Left set), then 1 (Right set), then 0.
            var copy = i / 2 * 2 / 2;
            if (copy % 2 == 1)
            {
                res |= Side.Left;
            }

            copy = copy / 2 * 2 / 2;
            if (copy % 2 == 1)
            {
                res |= Side.Right;
            }

            copy = copy / 2 * 2 / 2;
            if (copy % 2 == 1)
            {
                res |= Side.Binaural;
            }

            return res;
        }

        /// <summary>
        /// Accepts exactly the pairs that Convert(AidedCondition) below produces, keeping the two
        /// methods consistent.
        /// </summary>
        internal static bool AidedEquality(this AidedMode uiAided, AidedCondition dataAided)
        {
            switch (uiAided)
            {
                case AidedMode.UnAided:
                    return dataAided == AidedCondition.Unaided;
                case AidedMode.Aided1:
                    return dataAided == AidedCondition.Aided1;
                case AidedMode.Aided2:
                    return dataAided == AidedCondition.Aided2;
                default:
                    throw new System.ArgumentOutOfRangeException($"Unknown SpeechRowEntry.AidedModes: {uiAided}");
            }
        }

        internal static AidedMode Convert(this AidedCondition dataAided)
        {
            switch (dataAided)
            {
                case AidedCondition.Unaided:
                    return AidedMode.UnAided;
                case AidedCondition.Aided1:
                    return AidedMode.Aided1;
                case AidedCondition.Aided2:
                    return AidedMode.Aided2;
                default:
                    throw new System.ArgumentOutOfRangeException($"Unknown AidedCondition: {dataAided}");
            }
        }

        /// <summary>
        /// For which is wrong, correct or number.
        /// </summary>
        internal static ScoreState GetOppositeScoreState(WordCounterMode wordCounterMode)
        {
            switch (wordCounterMode)
            {
                case WordCounterMode.Wrong:
                {
                    return ScoreState.Correct;
                }

                case WordCounterMode.Correct:
                {
                    return ScoreState.Wrong;
                }

                case WordCounterMode.Number:
                {
                    return ScoreState.Number;
                }

                default:
                {
                    throw new System.ArgumentOutOfRangeException($"Unknown WordCounterMode: {wordCounterMode}");
                }
            }
        }

        public static Symbols GetSymbol(BriteMex.Data.Audiogram.AudCommon.TSignalOutput signalOutput)
        {
            // The checks run right, then left, then binaural, and the first match wins, so an
            // output that passes more than one check gets the earlier symbol.
            if (MeasCondHelper.IsRight(signalOutput))
            {
                return Symbols.Circle;
            }

            if (MeasCondHelper.IsLeft(signalOutput))
            {
                return Symbols.Cross;
            }

            if (MeasCondHelper.IsBinaural(signalOutput))
            {
                return Symbols.Triangle;
            }

            // After reporting the unhandled output, the method still returns Circle, so callers
            // get a symbol whenever the trace call returns.
            OdsTrace.Instance.WriteErrorAndFail($"WpfEnumUtil.GetSymbol says: I can't handle this TSignalOutput: {signalOutput}");
            return Symbols.Circle;
        }
    }
}
