/*
 * Resolves report keys that need no attributes into display strings for one audio measurement.
 * GetValue tries the key forms in a fixed order: the speech regex, the tone channel regex, the
 * free-field regex, a reflective tone decay lookup, and then a table of exact names. Anything
 * unmatched yields an empty string. Matched regex groups are turned into enums and integers and
 * passed to the class's getters, which read the chosen measurement and the tone view options.
 */
using System;
using System.Text.RegularExpressions;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Audiogram.Aud200_2;
using BriteMex.Plugin.Aud.Logic;
using SpeechMeasurementType = BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType;
using TSignalOutput = BriteMex.Data.Audiogram.AudCommon.TSignalOutput;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    internal partial class KeyValueProvider
    {
        /// <summary>
        /// The speech keys: [Aided1|Aided2] Sdt/Srt/Mcl/Ucl/Sn or WrsN (the N-th word score curve), the value
        /// (Score, AllCorrectScore, Sn, Note), Masking, the side, and the mid/corner colour cell.
        /// </summary>
        private static readonly Regex SpeechKey = new Regex(
            @"^AS_(?:Aided([12]))?(Sdt|Srt|Mcl|Ucl|Sn|Wrs([1-4]))(Score|AllCorrectScore|Sn|Note)?(Masking)?(Both|Bin|Left|Right)?(Masking)?(?:_Color_(mid|corner)1)?$");

        /// <summary>The masking level and BSA keys: channel (ACR ... IPBin, User1-3) and frequency.</summary>
        private static readonly Regex ToneChannelKey = new Regex(@"^TO_(MaskingLevel|BSA_)(\w+?)_(\d+)$");

        /// <summary>
        /// Group 1 is the side and group 2 the frequency, e.g. To_FFLeftHI_1000 reads GetFFLHI at
        /// 1000.
        /// </summary>
        private static readonly Regex FreeFieldHiKey = new Regex(@"^To_FF(Left|Right)HI_(\d+)$");

        public KeyValueProvider()
        {
            // Each provider instance gets its own repository.
            myAudioMeasurementRepo = new AudioMeasurementRepository();
            // the user's view options of the plug-in (general) and of its speech and tone test modalities, in ViewOptions' order
            OptionTypes = new[] { "User.BriteMex.Plugin.Aud.AudPlugin", "User.BriteMex.Plugin.Aud.SpeechAudiogram", "User.BriteMex.Plugin.Aud.ToneAudiogram" };
        }

        /// <summary>
        /// The value of a report key that needs no attributes, read from the measurement the keyed-attribute
        /// lookup chose (_audioMeasurement). Keys with nothing measured give an empty string.
        /// </summary>
        private string GetValue(string keyValue)
        {
            IAudioMeasurement m = _audioMeasurement;
            // With no chosen measurement every key gives an empty string, so nothing is printed.
            if (m == null || string.IsNullOrEmpty(keyValue))
            {
                return string.Empty;
            }

            // All three patterns are anchored with ^ and $, so a key must match as a whole; a
            // speech key is tried before any tone form.
            Match match = SpeechKey.Match(keyValue);
            if (match.Success)
            {
                return GetSpeechValue(match, m);
            }

            match = ToneChannelKey.Match(keyValue);
            if (match.Success)
            {
                // For TO_BSA_ACR_1000, the lazy group 2 stops at "ACR", giving so_ACR and 1000.
                // Enum.Parse throws ArgumentException if "so_" plus group 2 names no TSignalOutput
                // member.
                var output = (TSignalOutput)Enum.Parse(typeof(TSignalOutput), "so_" + match.Groups[2].Value);
                // int.Parse throws OverflowException for a digit run beyond the Int32 range.
                int frequency = int.Parse(match.Groups[3].Value);
                if (match.Groups[1].Value == "MaskingLevel")
                {
                    return GetMaskingLevelTone(m, output, frequency);
                }
                // BSA is read from the test ear's or the masking ear's curve as the masking table is placed
                _bsaPredicateProvider = _toneViewOptions == null
                    ? (IBsaPredicateProvider)new NoToneViewOptions()
                    : _toneViewOptions.MaskingTablePlacement == MaskingTablePlacement.TestEarGraph
                        ? (IBsaPredicateProvider)new BsaPredicateProviderForTestEar()
                        : new BsaPredicateProviderForMaskingEar();
                // Without tone view options NoToneViewOptions is used; any placement other than
                // TestEarGraph reads from the masking ear's curve.
                return GetBsa(m, output, frequency);
            }

            match = FreeFieldHiKey.Match(keyValue);
            if (match.Success)
            {
                int frequency = int.Parse(match.Groups[2].Value);
                // The regex admits only Left or Right, so anything not "Left" is the right ear.
                return match.Groups[1].Value == "Left" ? GetFFLHI(m, frequency) : GetFFRHI(m, frequency);
            }

            if (keyValue.StartsWith("TO_Decay"))
            {
                // TO_DecayRight05KHZ reads ToneDecay.Right05KHZ
                var decay = typeof(ToneDecay).GetProperty(keyValue.Substring("TO_Decay".Length));
                // GetProperty is case-sensitive, so an unknown suffix yields null and an empty
                // string. The cast throws InvalidCastException if the named property is not a
                // ToneDecayResult.
                return decay == null || m.ToneDecay == null ? string.Empty : getToneDecay((ToneDecayResult)decay.GetValue(m.ToneDecay, null));
            }

            // Exact names only; any key not listed falls through to the empty string below.
            switch (keyValue)
            {
                case "TO_PtaLeft": return GetPtaAC(TSignalOutput.so_ACL, TSignalOutput.so_IPL, m);
                case "TO_PtaRight": return GetPtaAC(TSignalOutput.so_ACR, TSignalOutput.so_IPR, m);
                case "TO_BCLeft": return GetPtaBC(TSignalOutput.so_BCL, m);
                case "TO_BCRight": return GetPtaBC(TSignalOutput.so_BCR, m);
                case "TO_SiiLeft": return GetPtaSII(TSignalOutput.so_ACL, TSignalOutput.so_IPL, m);
                case "TO_SiiRight": return GetPtaSII(TSignalOutput.so_ACR, TSignalOutput.so_IPR, m);
                case "TO_CptAmaLeft": return GetCptAma(TSignalOutput.so_ACL, TSignalOutput.so_IPL, m);
                case "TO_CptAmaRight": return GetCptAma(TSignalOutput.so_ACR, TSignalOutput.so_IPR, m);
                // conditions of the report: non-empty shows the CPT-AMA part (or the part without it)
                case "TO_CptAmaOn": return _toneViewOptions != null && _toneViewOptions.ShowCptAma ? "1" : string.Empty;
                // The mirror of TO_CptAmaOn, so exactly one of the two is non-empty; without view
                // options, Off gives "1".
                case "TO_CptAmaOff": return _toneViewOptions != null && _toneViewOptions.ShowCptAma ? string.Empty : "1";
                case "TO_MeasurementConditions": return NotesMeasCondString(m);
                case "TO_AcTransducer":
                    // The left ear's curve is preferred; the right one is used only when the left
                    // has none.
                    IToneAudiogram ac = GetToneAudiogram(m, TSignalOutput.so_ACL, TSignalOutput.so_IPL) ?? GetToneAudiogram(m, TSignalOutput.so_ACR, TSignalOutput.so_IPR);
                    return ac == null ? string.Empty : TransducerString(ac.MeasCond.TransType1);
                case "TO_Weber": return getWeber(m);
                case "TO_RinneRight": return m.Rinne == null ? string.Empty : ConvertRinne(m.Rinne.Right);
                case "TO_RinneLeft": return m.Rinne == null ? string.Empty : ConvertRinne(m.Rinne.Left);
                case "TO_Stenger": return ConvertStenger(m.StengerTone);
                case "AS_Stenger": return ConvertStenger(m.StengerSpeech);
                // An empty reliability prints nothing rather than the enum's text.
                case "TO_Reliability": return m.Reliability == ReliabilityResult.Empty ? string.Empty : EnumTypeConverter.ConvertToString(m.Reliability);
                case "TO_AudMethod": return m.AudMethod == BriteMex.Data.Audiogram.AudCommon.ToneAudiogramType.Undefined ? string.Empty : EnumTypeConverter.ConvertToString(m.AudMethod);
                case "ABLB_MeasurementConditions": return getTransducerInfo(m.ABLBAudiogram);
                case "MLD_MeasurementConditions": return getTransducerInfo(m.MLDAudiogram);
                case "TO_ActionDate": return GetCurvesDate(m);
            }
            return string.Empty;
        }

        private string GetSpeechValue(Match key, IAudioMeasurement m)
        {
            // A missing Aided group means Unaided, e.g. AS_SrtLeft is unaided while
            // AS_Aided2SrtLeft is Aided2.
            var aided = key.Groups[1].Value == "1" ? AidedCondition.Aided1 : key.Groups[1].Value == "2" ? AidedCondition.Aided2 : AidedCondition.Unaided;
            string test = key.Groups[2].Value;
            // WrsN is the N-th word recognition curve; the closing Sn of a run is the SRT's signal-to-noise ratio
            int curveIndex = key.Groups[3].Success ? int.Parse(key.Groups[3].Value) - 1 : 0;
            // AS_Wrs3ScoreRight gives curve index 2 and WRS; AS_SnBoth has no Wrs digit and no
            // named test, so it becomes SRT with index 0.
            var type = key.Groups[3].Success ? SpeechMeasurementType.WRS
                : test == "Sdt" ? SpeechMeasurementType.SpeechDetectionThreshold
                : test == "Mcl" ? SpeechMeasurementType.MCL
                : test == "Ucl" ? SpeechMeasurementType.UCL
                : SpeechMeasurementType.SRT;
            string value = key.Groups[4].Value;
            // A note depends only on the aided condition, the test and the curve, so side and
            // masking are not read for it.
            if (value == "Note")
            {
                return GetCommonDesrciption(aided, type, curveIndex, m);
            }

            string sideName = key.Groups[6].Value;
            // Both, Bin and no side at all map to EarStates.Both.
            var side = sideName == "Left" ? EarStates.Left : sideName == "Right" ? EarStates.Right : EarStates.Both;
            // Masking may be written before or after the side, and either position selects the
            // masking result.
            var result = key.Groups[5].Success || key.Groups[7].Success ? SpeechResult.Masking : SpeechResult.Threshold;

            // A colour cell key takes precedence over the value group.
            if (key.Groups[8].Success)
            {
                return key.Groups[8].Value == "mid"
                    ? GetPathToGifInColor_Mid1(aided, type, result, side, curveIndex, m)
                    : GetPathToGifInColor_Corner1(aided, type, result, side, curveIndex, m);
            }
            if (value == "Score")
            {
                return GetSpeechScore(aided, type, side, curveIndex, m);
            }
            if (value == "AllCorrectScore")
            {
                return GetSpeechAllCorrectScore(aided, type, side, curveIndex, m);
            }
            // Sn can come either as the value or as the test itself, e.g. AS_SnLeft.
            if (value == "Sn" || test == "Sn")
            {
                return GetSpeechSn(aided, type, side, curveIndex, m);
            }
            // With no value group the key asks for the threshold, masked or not, of the chosen
            // side.
            return GetSpeechThreshold(aided, type, result, side, curveIndex, m);
        }
    }
}
