/*
 * Builds the ordered list of speech table rows for one audiogram by merging its tests into a set
 * of preconfigured rows. Each test that has points is first paired with the first unclaimed
 * configured row it matches, and the claimed positions are kept in shared state. Unpaired tests
 * become generated rows, sorted by store index and placed around the configured block. Each paired
 * configured row is overwritten in place with its test's values. Every added row takes the next
 * value of a running counter as its Index, so list order and Index agree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using IxbeVel.Audiometry.Calculations;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.SpeechModel.Interface;
using IxbeVel.Audiometry.SpeechPresentation.Interface;
using IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechAudiogramGraph;

namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechTableDynamic
{
    /// <summary>
    /// The claimed-row list and the counter are never reset, so use one instance per GetRows call;
    /// a second call would find earlier rows still claimed and continue numbering from the previous
    /// end.
    /// </summary>
    internal sealed class SpeechRowCalculator
    {
        private readonly ISpeechAudiogramSymbolProvider _symbolProvider;
        private readonly bool _wysiwyg;
        private readonly Speech _currentAudiogram;
        /// <summary>
        /// These row objects themselves are filled in and returned, not copies, so items in the
        /// caller's list change.
        /// </summary>
        private readonly List<SpeechTableRowItem> _configuredRows;
        /// <summary>
        /// Positions in _configuredRows already claimed by a test; filled by
        /// GetMeasurementRowPairsWithSideEffect and counted by DoAllConfiguredRowsHaveData.
        /// </summary>
        private readonly List<int> _indexesOfMatchingConfiguredRows;
        private int _indexCounter;

        internal SpeechRowCalculator(Speech currentAudiogram, List<SpeechTableRowItem> configuredRows, 
            ISpeechAudiogramSymbolProvider symbolProvider, bool wysiwyg)
        {
            _wysiwyg = wysiwyg;
            _configuredRows = configuredRows;
            _currentAudiogram = currentAudiogram;
            _symbolProvider = symbolProvider;
            _indexesOfMatchingConfiguredRows = new List<int>();
            _indexCounter = 0;
        }

        internal List<SpeechTableRowItem> GetRows(IDictionary<AmbientNoiseEvaluation, Brush> ambientNoiseColorTranslation)
        {
            List<SpeechTableRowItem> rows = new List<SpeechTableRowItem>();
            // Must run before DoAllConfiguredRowsHaveData, because it fills the claimed-row list
            // that check counts.
            var measRowPairs = GetMeasurementRowPairsWithSideEffect(_currentAudiogram.Tests, _configuredRows, ambientNoiseColorTranslation);
            // Only unpaired tests become generated rows, in ascending store index; paired tests
            // appear only through their configured row.
            List<SpeechTest> orderedTests = measRowPairs.OrderBy(mrp => mrp.TheMeasurement.Conditions.Index).Where(mrp => mrp.TheRow == null).Select(mrp => mrp.TheMeasurement).ToList();
            var doAllConfiguredRowsHaveData = DoAllConfiguredRowsHaveData();
            var highestConfiguredIndex = GetHighestIndexOfConfiguredMeasurements(measRowPairs);

            // If every configured row got data, generated rows with an index below the latest
            // paired test go above the configured block and later ones below it; otherwise all go
            // above. Example: tests 1 and 4 unpaired, 2 and 3 paired to configured rows A and B
            // gives 1, A, B, 4; if B stays unpaired, the order is 1, 4, A, B.
            foreach (SpeechTest speechMeasurement in orderedTests.Where(meas => !doAllConfiguredRowsHaveData || meas.Conditions.Index < highestConfiguredIndex))
            {
                AddMeasurement(speechMeasurement, rows, ambientNoiseColorTranslation);
            }

            AddConfiguredRows(measRowPairs, rows, ambientNoiseColorTranslation);

            foreach (SpeechTest speechMeasurement in orderedTests.Where(meas => doAllConfiguredRowsHaveData && meas.Conditions.Index > highestConfiguredIndex))
            {
                AddMeasurement(speechMeasurement, rows, ambientNoiseColorTranslation);
            }

            return rows;
        }

        private List<MeasurementRowPair> GetMeasurementRowPairsWithSideEffect(
            IEnumerable<SpeechTest> speechMeasurements, List<SpeechTableRowItem> configuredRows,
            IDictionary<AmbientNoiseEvaluation, Brush> ambientNoiseColorTranslation)
        {
            // TheRowId -1 is never looked up by AddConfiguredRows, which searches from 0 upward,
            // and a null TheRow marks the test as unpaired.
            List<MeasurementRowPair> retVal = speechMeasurements.Select(speechMeas => new MeasurementRowPair() { TheMeasurement = speechMeas, TheRowId = -1 }).ToList();
            foreach (MeasurementRowPair measPair in retVal)
            {
                // Tests without points are never paired; SpeechTestInfoProvider needs at least one
                // point.
                if (measPair.TheMeasurement.Points.Any())
                {
                    SpeechTestInfoProvider testInfoProvider = new SpeechTestInfoProvider(measPair.TheMeasurement, ambientNoiseColorTranslation);
                    for (int rowId = 0; rowId < configuredRows.Count; rowId++)
                    {
                        SpeechTableRowItem row = configuredRows[rowId];
                        // Each configured row is claimed at most once, and tests are visited in
                        // input order, not store-index order, so the first matching test wins and
                        // a later duplicate stays unpaired.
                        if (!_indexesOfMatchingConfiguredRows.Contains(rowId))
                        {
                            if (testInfoProvider.IsMatch(row))
                            {
                                measPair.TheRow = row;
                                measPair.TheRowId = rowId;
                                _indexesOfMatchingConfiguredRows.Add(rowId);
                                break;
                            }
                        }
                    }
                }
            }

            return retVal;
        }

        private bool DoAllConfiguredRowsHaveData()
        {
            // Also true when there are no configured rows, since both counts are zero.
            return _indexesOfMatchingConfiguredRows.Count == _configuredRows.Count;
        }

        private static int GetHighestIndexOfConfiguredMeasurements(List<MeasurementRowPair> measRowPairs)
        {
            IEnumerable<int> matchingMeasurementIndexes =
                measRowPairs.Where(mrp => mrp.TheRow != null).Select(mrp2 => mrp2.TheMeasurement.Conditions.Index).ToList();

            if (matchingMeasurementIndexes.Any() == false)
            {
                return -1;
            }

            return matchingMeasurementIndexes.Max();
        }

        private void AddMeasurement(SpeechTest meas, List<SpeechTableRowItem> rows, IDictionary<AmbientNoiseEvaluation, Brush> ambientNoiseColorTranslation)
        {
            // Tests without points add no row and use no counter value.
            if (!meas.Points.Any())
            {
                return;
            }

            SpeechTestInfoProvider testInfoProvider = new SpeechTestInfoProvider(meas, ambientNoiseColorTranslation);
            SpeechTableRowItem row = testInfoProvider.GetRow(_symbolProvider, _wysiwyg);
            row.StoreIndex = meas.Conditions.Index;
            row.Index = _indexCounter++;
            rows.Add(row);
        }

        private void AddConfiguredRows(List<MeasurementRowPair> measRowPairs, List<SpeechTableRowItem> existingRows, IDictionary<AmbientNoiseEvaluation, Brush> ambientNoiseColorTranslation)
        {
            for (int i = 0; i < _configuredRows.Count; i++)
            {
                SpeechTableRowItem row = _configuredRows[i];

                // Each position is claimed at most once, so SingleOrDefault finds at most one
                // pair; a row without a pair is added with its configured values unchanged.
                MeasurementRowPair thePair = measRowPairs.SingleOrDefault(mrp => mrp.TheRowId == i);
                if (thePair != null)
                {
                    UpdateConfiguredRowWithData(row, thePair.TheMeasurement, ambientNoiseColorTranslation);
                }

                row.Index = _indexCounter++;
                existingRows.Add(row);
            }
        }

        private void UpdateConfiguredRowWithData(SpeechTableRowItem configuredRow, SpeechTest dataSource, 
            IDictionary<AmbientNoiseEvaluation, Brush> ambientNoiseColorTranslation)
        {
            if (!dataSource.Points.Any())
            {
                return;
            }

            SpeechTestInfoProvider testInfoProvider = new SpeechTestInfoProvider(dataSource, ambientNoiseColorTranslation);
            SpeechPoint point = testInfoProvider.GetSpeechPoint();

            // NN and Literal responses show the response's own value as intensity text and clear
            // masking and score.
            if (point.Response == Response.NN || point.Response == Response.Literal)
            {
                configuredRow.Intensity = ResponseExtensions.GetResponseValue(point.Response);
                configuredRow.MaskingIntensity = string.Empty;
                configuredRow.Score = double.NaN;
            }
            else
            {
                bool isHl = point.SpecialSignalsApplied == SpecialSignals.HL;

                if (dataSource.Conditions.SpeechTestType == SpeechTestType.Srt)
                {
                    // SRT tests take their intensity from the SRT calculation over the whole test
                    // rather than from the first point; a null result leaves the intensity null.
                    configuredRow.Intensity = SrtCalculation.Calculate(dataSource, true)?.Intensity.Level.ToString();
                }
                else
                {
                    configuredRow.Intensity = SpeechPointHelper.GetIntensityLevel(point.Intensity, isHl);
                }

                bool isMaskingIntensityHl = point.SpecialSignalsApplied == SpecialSignals.None;
                // The flag passed is true whenever any special signal is applied to the point, the
                // inverse of isMaskingIntensityHl.
                configuredRow.MaskingIntensity = SpeechPointHelper.GetIntensityLevel(point.MaskingIntensity, isMaskingIntensityHl == false);
                configuredRow.Score = testInfoProvider.GetScore();
            }

            // The fields from here on are set for every test with points, including NN and Literal
            // responses.
            configuredRow.AllCorrectScore = testInfoProvider.GetWordScore();
            configuredRow.Info = testInfoProvider.GetInfoText();
            configuredRow.ColorBrush = testInfoProvider.GetColor();

            configuredRow.TargetEarSymbolColorBrush =
                testInfoProvider.GetTargetEarColor(_symbolProvider.GetSymbolAppearance, _wysiwyg);
            configuredRow.MaskSymbolColorBrush =
                testInfoProvider.GetMaskColor(_symbolProvider.GetSymbolAppearance, _wysiwyg);

            configuredRow.TargetEarDbValueColorBrush = dataSource.Conditions.TargetEar.ToEarDefaultColor();
            configuredRow.MaskedDbValueColorBrush = dataSource.Conditions.MaskedEar.ToEarDefaultColor();
            // Hidden, unlike Collapsed, keeps the indicator's layout space.
            configuredRow.NrIndicator = point.Response == Response.NR ? Visibility.Visible : Visibility.Hidden;
            configuredRow.AmbientNoiseStatusColor = testInfoProvider.GetAmbientNoiseStatusColor(ambientNoiseColorTranslation);
            // Ties the configured row to the test's store index, as AddMeasurement does for
            // generated rows.
            configuredRow.StoreIndex = dataSource.Conditions.Index;
        }
    }
}
