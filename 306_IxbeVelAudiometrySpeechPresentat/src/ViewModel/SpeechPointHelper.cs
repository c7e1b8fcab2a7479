/*
 * Converts one SpeechPoint into the display strings and brushes for a speech table cell. The
 * constructor picks one of three paths: it leaves everything unset for a null point, fills every
 * text field with CNT or DNT for an untested point, and otherwise formats the levels and scores.
 * Intensity and masking levels use invariant culture and may be bracketed. Scores use one decimal
 * in the installed UI culture. IntensityHelper and AmbientNoiseStatusHelper wrap a single string
 * each.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using NorsaVel.Utilities;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.SpeechModel.Interface;

namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel
{
    public class SpeechPointHelper
    {
        public SpeechPointHelper(SpeechPoint speechPoint, bool binaural,
            IDictionary<AmbientNoiseEvaluation, Brush> ambientNoiseColorTranslation)
        {
            // A null point leaves every property null and NrIndicator Hidden.
            if (speechPoint == null)
            {
                return;
            }

            // Intensity, masking, scores and noise status all show the same abbreviation. Masking
            // is null when binaural, and NrIndicator stays Hidden.
            if (speechPoint.Response == Response.CouldNotTest
                || speechPoint.Response == Response.DidNotTest)
            {
                var result = speechPoint.Response.GetResponseValue();
                Intensity = new IntensityHelper(result);
                MaskingIntensity = binaural ? null : new IntensityHelper(result);
                ScorePct = result;
                AllCorrectScore = result;
                AmbientNoiseStatus = new AmbientNoiseStatusHelper(result);
                AmbientNoiseStatusColor = GetAmbientNoiseStatusColor(speechPoint, ambientNoiseColorTranslation);
                return;
            }

            // Intensity is bracketed only under Ipsi. Masking is bracketed in every case except
            // Contra, so with no special signal it still shows as "[50]".
            var isSignalMasked = speechPoint.SpecialSignalsApplied == SpecialSignals.Ipsi;
            Intensity = new IntensityHelper(GetIntensityLevel(speechPoint.Intensity, isSignalMasked));
            var isNoiseMasked = speechPoint.SpecialSignalsApplied == SpecialSignals.Contra;
            MaskingIntensity = new IntensityHelper(GetIntensityLevel(speechPoint.MaskingIntensity, !isNoiseMasked));
            // Uses one decimal, e.g. 66.666 gives "66.7", or "66,7" where the installed UI culture
            // uses a decimal comma. NaN gives null, leaving the cell empty.
            ScorePct = DoubleToRoundAndStringConverter(speechPoint.ScorePct);
            AllCorrectScore = DoubleNanToStringNullConverter(speechPoint.AllCorrectScore);
            // When there is no status, AmbientNoiseStatus stays null, but the colour is still
            // looked up as Unspecified.
            if (speechPoint.AmbientNoiseStatus != null)
            {
                AmbientNoiseStatus = new AmbientNoiseStatusHelper(speechPoint.AmbientNoiseStatus.Evaluation.ToString());
            }
            AmbientNoiseStatusColor = GetAmbientNoiseStatusColor(speechPoint, ambientNoiseColorTranslation);
            // The no-response marker is visible only for NoResponse.
            NrIndicator = speechPoint.Response == Response.NoResponse ? Visibility.Visible : Visibility.Hidden;
        }

        public IntensityHelper Intensity { get; private set; }

        public IntensityHelper MaskingIntensity { get; private set; }

        public string ScorePct { get; private set; }

        public string AllCorrectScore { get; private set; }

        public AmbientNoiseStatusHelper AmbientNoiseStatus { get; private set; }

        public Brush AmbientNoiseStatusColor { get; private set; }

        public Visibility NrIndicator { get; private set; } = Visibility.Hidden;

        private Brush GetAmbientNoiseStatusColor(SpeechPoint speechPoint, IDictionary<AmbientNoiseEvaluation, Brush> ambientNoiseColorTranslation)
        {
            // A missing status counts as Unspecified, so the dictionary can still give it a
            // colour.
            AmbientNoiseEvaluation detailedInformation = speechPoint.AmbientNoiseStatus?.Evaluation ?? AmbientNoiseEvaluation.Unspecified;

            Brush noiseColor;
            // An evaluation missing from the dictionary falls back to Transparent rather than
            // throwing.
            if (!ambientNoiseColorTranslation.TryGetValue(detailedInformation, out noiseColor))
            {
                noiseColor = Brushes.Transparent;
            }
            return noiseColor;
        }

        internal static string DoubleNanToStringNullConverter(double doubleValue)
        {
            if (double.IsNaN(doubleValue))
            {
                return null;
            }
            return doubleValue.ToString("F1", CultureInfo.InstalledUICulture);
        }

        internal static string DoubleToRoundAndStringConverter(double doubleValue)
        {
            if (double.IsNaN(doubleValue))
            {
                return null;
            }
            return Math.Round(doubleValue, 1).ToString("F1", CultureInfo.InstalledUICulture);
        }

        /// <summary>
        /// Writes the full invariant-culture level, e.g. 45 becomes "45", or "[45]" when masked.
        /// Returns null for a null intensity or a NaN level.
        /// </summary>
        public static string GetIntensityLevel(Intensity intensity, bool showAsMasked)
        {
            if (intensity != null && !double.IsNaN(intensity.Level))
            {
                return showAsMasked ? $"[{intensity.Level.ToString(CultureInfo.InvariantCulture)}]" : intensity.Level.ToString(CultureInfo.InvariantCulture);
            }
            return null;
        }
    }

    public class IntensityHelper
    {
        public string Level { get; private set; }

        public IntensityHelper(string level)
        {
            Level = level;
        }
    }

    public class AmbientNoiseStatusHelper
    {
        public string Evaluation { get; private set; }
        
        public AmbientNoiseStatusHelper(string evaluation)
        {
            Evaluation = evaluation;
        }
    }
}
