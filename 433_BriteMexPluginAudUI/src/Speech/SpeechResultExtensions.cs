/*
 * Extension methods that fill a speech results table row (SpeechRowEntry) from one of three
 * sources: a measurement condition, a recorded speech measurement, or a manual-entry setup.
 * ApplyMeascondToResult sets the test type, ear, transducer, aiding, tag, info text and row
 * symbols. ApplyMeasurementToResult reads the first curve point, or an SRT computed from the whole
 * curve, to set the view mode, score, word score, SNR and the level and visibility of each
 * channel. ApplyManualEntrySettingsToResult enables the same columns but leaves every value as
 * NaN. Both apply paths store as MyTag a condition clone made by GetMeasCondForRow.
 */
using System.Linq;
using System.Windows.Media;

using BriteMex.Data.Audiogram;
using BriteMex.Data.Audiogram.Aud200_9;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.Speech.ViewModel;


namespace BriteMex.Plugin.Aud.UI.Speech
{
    // The data format namespace the code names as AudCommon (a using directive does not bring in
    // the namespaces under BriteMex.Data.Audiogram).
    using AudCommon = BriteMex.Data.Audiogram.AudCommon;

    public static class SpeechResultExtensions
    {
        public static void Clear(this SpeechRowEntry sRE)
        {
            // Resets the row by delegating to ApplyInitalValues; no field is set here directly.
            sRE.ApplyInitalValues();
        }

        public static void ApplyMeascondToResult(this SpeechRowEntry sRE, IMeasCond mc, bool useWordListNameIfPresent = true, string description = "")
        {
            sRE.MySpeechTestType = SpeechTypeConverters.CnvTestTypes.Convert(mc.SpeechMeasurementType);
            sRE.Ear = SpeechTypeConverters.CnvSide.Convert(SpeechTableHandlerBase.GetEarstates(mc));
            sRE.Transducer = SpeechTypeConverters.CnvTransducer.Convert(MeasCondHelper.GetTransducerViaStimulusOutput(mc));
            sRE.TransducersOn = true;
            sRE.Aided = SpeechTypeConverters.CnvAiding.Convert(mc.Condition1.AidedConditionFromTHICondition());
            sRE.ApplySettingsOn = true;
            sRE.MyTag = GetMeasCondForRow(mc);
            // The word list name is used if the caller asks for it, or if the row is predefined
            // and not a measurement. For example, false passed in with IsPredefined true and
            // IsMeasurement false still yields true.
            bool useWordLisyNameIfPresent = useWordListNameIfPresent || (sRE.IsPredefined && !sRE.IsMeasurement);
            sRE.SetInfo(mc, useWordLisyNameIfPresent, description);

            // Symbols are derived from mc last, after all other row fields are set.
            UpdateSymbols(sRE, mc);
        }

        private static MeasCond GetMeasCondForRow(IMeasCond measCond)
        {
            // The filter nulls the six pulse and warble modulation fields; the filtered clone
            // becomes the row's MyTag in both apply methods.
            var filter = new MeasCond() { PulseModFreq1 = null, PulseModFreq2 = null, WarbleModFreq1 = null, WarbleModFreq2 = null, WarbleModSize1 = null, WarbleModSize2 = null };
            return MeasCond.GetFilteredCloneFrom(measCond, filter);
        }

        private static void UpdateSymbols(SpeechRowEntry sRE, IMeasCond mc)
        {
            // The point is built from constants, not from any measurement, and serves only as
            // input to the symbol conversion.
            var testSP = new SpeechPoint(500, -32767, 0, 0, AmbientNoiseStatus.ANNone);
            Symbols symbols = WpfSpeechSymbolProvider.Convert(mc, testSP);
            sRE.Symbol = WpfSpeechSymbolProvider.Instance.GetCachedUIElement(symbols, Colors.White, ToneShape.PointStatus.Deactivated);
            
            // The masked symbol is the same flag set with Speechsymmasking ORed in, drawn in the
            // same white, deactivated style.
            symbols = symbols | Symbols.Speechsymmasking;
            sRE.MaskedSymbol = WpfSpeechSymbolProvider.Instance.GetCachedUIElement(symbols, Colors.White, ToneShape.PointStatus.Deactivated);
        }

        public static void EnableWordScoreVisibility(this SpeechRowEntry sRE, bool visible)
        {
            sRE.IsWordScoreVisible = visible;
        }

        public static void ApplyMeasurementToResult(this SpeechRowEntry sRE, ISpeechMeasurement meas, bool useWordListNameIfPresent)
        {
            // With an empty curve the row is left entirely unchanged.
            if (meas.Curve.Count <= 0)
                return;

            // Only the first point supplies status, score and intensities; the whole curve is read
            // only in the SRT case below.
            ISpeechPoint sp = meas.Curve[0];
            var mc = meas.MeasCond;

            sRE.IdSpeechMeasurement_fk = meas.Index;
            sRE.SetInfo(mc, useWordListNameIfPresent, meas.Description);
            sRE.MyTag = GetMeasCondForRow(mc);
            sRE.ScoreOn = false;
            sRE.SNROn = false;
            sRE.SNR = double.NaN;
            sRE.StoreIndex = mc.Index;

            // we need to show the SRT value in the correct channel column!
            short correctIntensity1 = sp.Intensity1;
            short correctIntensity2 = sp.Intensity2;
            if (mc.SpeechMeasurementType == AudCommon.SpeechMeasurementType.SRT && meas.Curve.Count > 1)
            {
                // calc the correct SRT value by the curve (without compensation, as the graph's
                // threshold line in SpeechUpdater: points on one side of 50% only give no threshold)
                short? hlLevel = SrtCalculation.Calculate(meas.Curve, false).Intensity1;
                // If the calculation yields no value or ValueNotSet, channel 1 keeps the first
                // point's intensity; channel 2 is cleared anyway, so a multi-point SRT shows a
                // level only in the left column.
                if (hlLevel.HasValue && hlLevel.Value != Constants.ValueNotSet)
                    correctIntensity1 = hlLevel.Value;
                correctIntensity2 = Constants.ValueNotSet;
            }
            // Stored intensities are in tenths of a dB; the floating-point division keeps the
            // tenths, so 655 becomes 65.5. A missing level becomes NaN instead of
            // a number.
            double level1 = correctIntensity1 != Constants.ValueNotSet ? correctIntensity1 / 10.0 : double.NaN;
            // Any other status leaves ViewMode as it was before this call.
            switch (sp.Status)
            {
                case AudCommon.TPointStatus.Nreached:
                    sRE.ViewMode = LevelViewMode.NR;
                    break;
                case AudCommon.TPointStatus.Dnt:
                    sRE.ViewMode = LevelViewMode.DNT;
                    break;
                case AudCommon.TPointStatus.Cnt:
                    sRE.ViewMode = LevelViewMode.CNT;
                    break;
            }

            // DNT and CNT rows skip the whole score and level block, so ScoreOn and SNROn stay
            // false and the level fields keep their earlier values.
            bool hasScore = sp.Status != AudCommon.TPointStatus.Dnt && sp.Status != AudCommon.TPointStatus.Cnt;
            if (hasScore)
            {
                // A score shows only for Score tests with a stored score; otherwise
                // CalculateTheScore returns NaN.
                sRE.ScoreOn = mc.SpeechMeasurementType == AudCommon.SpeechMeasurementType.Score && sp.Score != Constants.ValueNotSet;
                sRE.Score = CalculateTheScore(sRE.ScoreOn, sp.Score);

                sRE.WordScoreOn = mc.SpeechMeasurementType == AudCommon.SpeechMeasurementType.Score && sp.Score != Constants.ValueNotSet;
                sRE.WordScore = sRE.WordScoreOn ? sp != null ? CalculateTheWordScore(sp) : double.NaN : double.NaN;
                // SNR shows only for Score tests whose SNR mode is not Constant and whose SNR
                // value is set.
                sRE.SNROn = mc.SpeechMeasurementType == AudCommon.SpeechMeasurementType.Score &&
                            mc.SpeechMeasurementSnrMode != SnrMode.Constant &&
                            mc.SpeechMeasurementSNRinDB != Constants.ValueNotSet;
                sRE.SNR = sRE.SNROn ? mc.SpeechMeasurementSNRinDB : double.NaN;

                sRE.LeftdBLevel = level1;
                sRE.LeftColumnEar = SpeechTypeConverters.CnvSide.Convert(MeasCondHelper.GetSide(mc.SignalOutput1));
                sRE.IsLeftdBLevelVisible = correctIntensity1 != Constants.ValueNotSet;
                // Masking visibility is judged on the corrected intensity, not necessarily the raw
                // first-point value.
                sRE.IsLeftLevelMaskingVisible = MeasCondHelper.IsChannel1Noise(mc, correctIntensity1);

                double level2 = correctIntensity2 != Constants.ValueNotSet ? correctIntensity2 / 10.0 : double.NaN;
                sRE.RightdBLevel = level2;
                sRE.RightColumnEar = SpeechTypeConverters.CnvSide.Convert(MeasCondHelper.GetSide(mc.SignalOutput2));
                sRE.IsRightdBLevelVisible = correctIntensity2 != Constants.ValueNotSet;
                sRE.IsRightLevelMaskingVisible = MeasCondHelper.IsChannel2Noise(mc, correctIntensity2);
            }

            // The levels area stays visible for DNT/CNT rows even with no level. For example,
            // status Dnt gives hasScore false, so the result is true.
            sRE.IsLevelsVisible = sRE.IsLeftdBLevelVisible || sRE.IsRightdBLevelVisible || !hasScore;
        }

        private static double CalculateTheWordScore(ISpeechPoint sp)
        {
            // possibleScore counts presented sentences; totalAllScored counts presented sentences
            // that have a positive ScoreCount equal to TotalCount. For example, 8 presented and 6
            // fully scored gives 6/8*10000 = 7500 passed on. With none presented, 0/0.0 is NaN.
            var possibleScore = sp.InternalSpeechSentenceList.SentenceDataList.Count(ssd => ssd.HasBeenPresented);
            int totalAllScored = 0;
            sp.InternalSpeechSentenceList.SentenceDataList.Where(a => a.HasBeenPresented && a.ScoreCount > 0 && a.ScoreCount == a.TotalCount)
                                                           .ToList()
                                                           .ForEach(a => totalAllScored++);
            var percentResultInHundredPercentsBy1000 = (totalAllScored / (double)possibleScore) * 10000;
            return SpeechHelpers.SpeechScoreToPercentage(percentResultInHundredPercentsBy1000);
        }

        private static double CalculateTheScore(bool isScoreOn, short inputScore)
        {
            // A disabled score is NaN rather than zero, so it cannot be mistaken for a real 0%.
            if (!isScoreOn)
                return double.NaN;
            return SpeechHelpers.SpeechScoreToPercentage(inputScore);
        }
        
        public static void ApplyManualEntrySettingsToResult(this SpeechRowEntry sRE, IMeasCond mc)
        {
            // Unlike the measurement path, the SNR flag here does not require a stored SNR value,
            // and all values start as NaN for the user to type in.
            sRE.ScoreOn = false;
            sRE.SNROn = false;
            sRE.SNR = double.NaN;
            sRE.StoreIndex = mc.Index;

            sRE.ScoreOn = mc.SpeechMeasurementType == AudCommon.SpeechMeasurementType.Score;
            sRE.Score = double.NaN;

            sRE.WordScoreOn = mc.SpeechMeasurementType == AudCommon.SpeechMeasurementType.Score;
            sRE.WordScore = double.NaN;

            sRE.SNROn = mc.SpeechMeasurementType == AudCommon.SpeechMeasurementType.Score &&
                        mc.SpeechMeasurementSnrMode != SnrMode.Constant;
            sRE.SNR = double.NaN;

            sRE.LeftdBLevel = double.NaN;
            sRE.LeftColumnEar = SpeechTypeConverters.CnvSide.Convert(MeasCondHelper.GetSide(mc.SignalOutput1));
            // Both level columns are shown empty. Left masking is hidden while right masking is
            // shown.
            sRE.IsLeftdBLevelVisible = true;
            sRE.IsLeftLevelMaskingVisible = false;

            sRE.RightdBLevel = double.NaN;
            sRE.RightColumnEar = SpeechTypeConverters.CnvSide.Convert(MeasCondHelper.GetSide(mc.SignalOutput2));
            sRE.IsRightdBLevelVisible = true;
            sRE.IsRightLevelMaskingVisible = true;
            sRE.IsLevelsVisible = true;
        }

        private static string CreateLegendText(IMeasCond imc, bool useWordListNameIfPresent)
        {
            // Delegates to CreateLegendTextEx with a fixed true second argument and the caller's
            // word-list flag.
            return SpeechMeasurementAll.CreateLegendTextEx(imc, true, useWordListNameIfPresent);
        }
    }
}
