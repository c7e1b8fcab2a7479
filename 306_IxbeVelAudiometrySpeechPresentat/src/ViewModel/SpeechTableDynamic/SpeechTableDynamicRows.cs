/*
 * Derives speech table row content from one speech test, reading only its first point and its
 * measurement conditions. SpeechTestInfoProvider decides whether a test fits a configured row and
 * builds a complete generated row. It also supplies the individual values and brushes that the row
 * calculator copies into configured rows. SymbolCalculator wraps the symbol provider, choosing the
 * WYSIWYG or plain lookup at construction and turning one EMF symbol id into a text marker.
 * MeasurementRowPair records which configured row position, if any, a test was paired with.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

using NorsaVel.GraphLibrary.Layers.Series;
using IxbeVel.Audiometry.Calculations;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.SpeechModel.Interface;
using IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechAudiogramGraph;
using IxbeVel.Audiometry.SpeechPresentation.Interface;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechTableDynamic
{
    /// <summary>
    /// TheRow null together with TheRowId -1 means the test is unpaired.
    /// </summary>
    internal class MeasurementRowPair
    {
        internal SpeechTest TheMeasurement;
        internal SpeechTableRowItem TheRow;
        internal int TheRowId;
    }

    internal sealed class SpeechTestInfoProvider
    {
        /// <summary>
        /// Joins two ear labels with a space for the binaural case.
        /// </summary>
        public const string EAR_STRING_FORMAT = "{0} {1}";

        private readonly SpeechTest _theTest;
        private IDictionary<AmbientNoiseEvaluation, Brush> _ambientNoiseColorTranslation;
        private readonly SpeechPoint _speechPoint;

        internal SpeechPoint GetSpeechPoint()
        {
            return _speechPoint;
        }
        internal SpeechTestInfoProvider(SpeechTest theTest, IDictionary<AmbientNoiseEvaluation, Brush> ambientNoiseColorTranslation)
        {
            _theTest = theTest;
            // Only the first point is used; a test with no points throws here, so callers check
            // Points.Any() first.
            _speechPoint = _theTest.Points.ToList()[0];
            _ambientNoiseColorTranslation = ambientNoiseColorTranslation;
        }

        /// <summary>
        /// A row matches only when all five derived values equal the row's stored ones, so the ear
        /// label must be in the same combined form GetEarString produces.
        /// </summary>
        internal bool IsMatch(SpeechTableRowItem row)
        {
            string ear = GetEarString();
            string speechTestType = GetTestTypeString();
            string transducer = GetTransducerString();
            double snr = GetSignalToNoiseRatio();
            int? aidedWith = GetAidedNumber();

            // double.Equals treats two NaN values as equal, unlike ==, so a row with no SNR
            // matches a test with no SNR; two null aid numbers also compare equal.
            return row.Ear == ear
                && row.Test == speechTestType
                && row.Transducer == transducer
                && row.SignalToNoiseRatio.Equals(snr)
                && row.AidedNumber == aidedWith;
        }

        internal SpeechTableRowItem GetRow(ISpeechAudiogramSymbolProvider symbolProvider, bool useWysiwyg)
        {
            string test = Common.GetSpeechTestTypeString(_theTest.Conditions.SpeechTestType);

            // A new calculator for each row, carrying the provider and WYSIWYG choice into both
            // symbol lookups below.
            SymbolCalculator symbolCalculator = new SymbolCalculator(symbolProvider, useWysiwyg);

            // The target-ear symbol is looked up for a copy of the point with the second and sixth
            // constructor arguments null. This is the same copy GetTargetEarColor builds, so
            // generated and configured rows pass the same inputs to the appearance lookup.
            SpeechPoint tempPointForSymbol = new SpeechPoint(
                _speechPoint.Intensity,
                null,
                _speechPoint.Response,
                _speechPoint.ScorePct,
                _speechPoint.Words,
                null,
                _speechPoint.AmbientNoiseStatus);

            object symbol = symbolCalculator.GetSymbol(tempPointForSymbol, _theTest.Conditions);
            // Falls back to the target ear's default color when no appearance is returned; the
            // cast requires that default to be a SolidColorBrush.
            SolidColorBrush targetEarColorBrush =
                new SolidColorBrush(symbolCalculator.GetSymbolAppearance(tempPointForSymbol, _theTest.Conditions, useWysiwyg)?.SymbolColor ?? ((SolidColorBrush)GetDefaultTargetEarColor()).Color);

            // The mask symbol uses a copy with a fixed 10 dB HL second argument and an Hl response
            // in place of the point's own values.
            SpeechPoint tempPointForMaskSymbol = new SpeechPoint(
                _speechPoint.Intensity,
                new Intensity(
                    10.0, 
                    Intensity.IntensityUnit.dBHl), 
                SpeechModel.Interface.Response.Hl, 
                _speechPoint.ScorePct, 
                _speechPoint.Words,
                null,
                _speechPoint.AmbientNoiseStatus);

            object maskSymbol = symbolCalculator.GetSymbol(tempPointForMaskSymbol, _theTest.Conditions);
            SolidColorBrush maskColor =
                new SolidColorBrush(symbolCalculator.GetSymbolAppearance(tempPointForMaskSymbol, _theTest.Conditions, useWysiwyg)?.SymbolColor ?? ((SolidColorBrush)GetDefaultMaskColor()).Color);

            Brush ambientNoiseStatusColor = GetAmbientNoiseStatusColor(_ambientNoiseColorTranslation);
            string ear = GetEarString();
            string speechTestType = GetTestTypeString();
            double score = GetScore();
            double wordScore = GetWordScore();
            double snr = GetSignalToNoiseRatio();
            string transducer = GetTransducerString();
            int? aidedWith = GetAidedNumber();
            string info = GetInfoText();
            Brush colorBrush = GetColor();
            Brush targetEarColor = targetEarColorBrush;
            Brush maskColorBrush = maskColor;

            // The last two ear brushes are always the ears' default colors, whereas the symbol
            // brushes above may come from the symbol appearance.
            return new SpeechTableRowItem(
                test,
                symbol,
                maskSymbol,
                ear,
                speechTestType,
                _speechPoint.Intensity,
                _speechPoint.MaskingIntensity,
                score,
                wordScore,
                snr,
                transducer,
                aidedWith,
                info,
                colorBrush,
                targetEarColor,
                maskColorBrush,
                _theTest.Conditions.TargetEar.ToEarDefaultColor(),
                _theTest.Conditions.MaskedEar.ToEarDefaultColor(),
                _speechPoint.Response,
                _speechPoint.SpecialSignalsApplied,
                ambientNoiseStatusColor);
        }


        /// <summary>
        /// Scores apply only to Pb tests; every other test type, and a NaN score, yield NaN.
        /// </summary>
        internal double GetScore()
        {
            if (!double.IsNaN(_speechPoint.ScorePct) && _theTest.Conditions.SpeechTestType == SpeechTestType.Pb)
            {
                return _speechPoint.ScorePct;
            }

            return double.NaN;
        }

        /// <summary>
        /// Same rule as GetScore, applied to the all-correct word score.
        /// </summary>
        internal double GetWordScore()
        {
            if (!double.IsNaN(_speechPoint.AllCorrectScore) && _theTest.Conditions.SpeechTestType == SpeechTestType.Pb)
            {
                return _speechPoint.AllCorrectScore;
            }

            return double.NaN;
        }

        /// <summary>
        /// A binaural test with no special signals is labelled with both ears, since it is
        /// matched by that combined label.
        /// </summary>
        internal string GetEarString()
        {
            if (_theTest.Conditions.TargetEar == Ears.BE
                && _speechPoint.SpecialSignalsApplied == SpecialSignals.None)
            {
                return string.Format(EAR_STRING_FORMAT, Common.GetEarString(Ears.L), Common.GetEarString(Ears.R));
            }

            return Common.GetEarString(_theTest.Conditions.TargetEar);
        }

        internal string GetTestTypeString()
        {
            return Common.GetSpeechTestTypeString(_theTest.Conditions.SpeechTestType);
        }

        internal string GetTransducerString()
        {
            return Common.GetTransducerString(_theTest.Conditions.Transducer.Type);
        }

        internal double GetSignalToNoiseRatio()
        {
            // NaN comes back as NaN and any other value unchanged, so the result is the stored
            // ratio either way; IsMatch handles NaN through Equals.
            if (double.IsNaN(_theTest.Conditions.SignalNoiseRatio))
            {
                return double.NaN;
            }

            return _theTest.Conditions.SignalNoiseRatio;
        }

        internal int? GetAidedNumber()
        {
            return _theTest.Conditions.Aid?.Number;
        }

        internal string GetInfoText()
        {
            return Common.GetTestInfoForSpeechTableNew(_theTest);
        }

        /// <summary>
        /// Black for the same binaural case without special signals that GetEarString labels with
        /// both ears; otherwise the target ear's default color.
        /// </summary>
        internal Brush GetColor()
        {
            if (_theTest.Conditions.TargetEar == Ears.BE
                && _speechPoint.SpecialSignalsApplied == SpecialSignals.None)
            {
                return Brushes.Black;
            }

            return _theTest.Conditions.TargetEar.ToEarDefaultColor();
        }

        internal Brush GetDefaultTargetEarColor()
        {
            return _theTest.Conditions.TargetEar.ToEarDefaultColor();
        }

        internal Brush GetTargetEarColor(Func<SpeechPoint, MeasurementConditions, bool, SymbolAppearance> getSymbolAppearance, bool useWysiwyg)
        {
            SpeechPoint tempPointForSymbol = new SpeechPoint(
                _speechPoint.Intensity,
                null,
                _speechPoint.Response,
                _speechPoint.ScorePct,
                _speechPoint.Words,
                null,
                _speechPoint.AmbientNoiseStatus);

            // A null appearance returns the default brush itself rather than a new
            // SolidColorBrush.
            SymbolAppearance symbolAppearance = getSymbolAppearance(tempPointForSymbol, _theTest.Conditions, useWysiwyg);

            if (symbolAppearance == null)
            {
                return GetDefaultTargetEarColor();
            }

            return new SolidColorBrush(symbolAppearance.SymbolColor);
        }

        internal Brush GetMaskColor(Func<SpeechPoint, MeasurementConditions, bool, SymbolAppearance> getSymbolAppearance, bool useWysiwyg)
        {
            // Same substitute point as the mask symbol in GetRow, so both paths pass the same
            // inputs for the mask color.
            SpeechPoint tempPointForMaskSymbol = new SpeechPoint(
                _speechPoint.Intensity,
                new Intensity(
                    10.0,
                    Intensity.IntensityUnit.dBHl),
                SpeechModel.Interface.Response.Hl,
                _speechPoint.ScorePct,
                _speechPoint.Words,
                null,
                _speechPoint.AmbientNoiseStatus);

            return new SolidColorBrush(
                getSymbolAppearance(tempPointForMaskSymbol, _theTest.Conditions, useWysiwyg)?.SymbolColor ?? ((SolidColorBrush)GetDefaultMaskColor()).Color);
        }

        internal Brush GetAmbientNoiseStatusColor(IDictionary<AmbientNoiseEvaluation, Brush> ambientNoiseColorTranslation)
        {
            // A point without ambient noise status counts as Unknown; an evaluation missing from
            // the dictionary gets a transparent brush, so no color shows.
            var eval = _speechPoint.AmbientNoiseStatus?.Evaluation ?? AmbientNoiseEvaluation.Unknown;
            Brush colorBrush;

            if (!ambientNoiseColorTranslation.TryGetValue(eval, out colorBrush))
            {
                colorBrush = Brushes.Transparent;
            }

            return colorBrush;
        }

        internal Brush GetDefaultMaskColor()
        {
            return _theTest.Conditions.MaskedEar.ToEarDefaultColor();
        }
    }

    internal sealed class SymbolCalculator
    {
        private const string InvalidSymbolId = "85.emf";
        private const string ThresholdLineSymbol = "|";
        private const double SYMBOL_SIZE = 10.0;
        private readonly ISpeechAudiogramSymbolProvider _symbolProvider;

        private readonly bool _useWysiwyg;

        internal SymbolCalculator(ISpeechAudiogramSymbolProvider symbolProvider, bool useWysiwyg)
        {
            _symbolProvider = symbolProvider;
            _useWysiwyg = useWysiwyg;
        }

        internal object GetSymbol(SpeechPoint dummyMaskedPoint, MeasurementConditions conditions)
        {
            // Tests of type None get no symbol, and null goes into the row.
            if (conditions.SpeechTestType == SpeechTestType.None)
            {
                return null;
            }

            // Both lookups use SYMBOL_SIZE for width and height; the mode is fixed per instance.
            ISymbol symbol = _useWysiwyg
                ? _symbolProvider.GetSymbolWysiwyg(dummyMaskedPoint, conditions, SYMBOL_SIZE, SYMBOL_SIZE)
                : _symbolProvider.GetSymbol(dummyMaskedPoint, conditions, SYMBOL_SIZE, SYMBOL_SIZE);
            IEmfSymbolVM vm = symbol.Symbol as IEmfSymbolVM;
            // An EMF symbol whose id equals InvalidSymbolId is shown as the vertical-bar text
            // instead; any other symbol, EMF or not, is returned as is.
            if (vm != null && vm.SymbolId.Equals(InvalidSymbolId))
            {
                return ThresholdLineSymbol;
            }

            return symbol.Symbol;
        }

        /// <summary>
        /// Uses the flag passed in, not the instance's own WYSIWYG setting.
        /// </summary>
        internal SymbolAppearance GetSymbolAppearance(SpeechPoint point, MeasurementConditions conditions, bool useWyswig)
        {
            return _symbolProvider.GetSymbolAppearance(point, conditions, useWyswig);
        }

    }
}
