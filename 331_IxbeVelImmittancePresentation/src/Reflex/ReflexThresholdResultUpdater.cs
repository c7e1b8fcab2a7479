/*
 * Builds and maintains reflex threshold result tables, one subtable per probe tone and ear, and
 * tracks which single result the user has selected. UpdateReflexResults makes the set of subtables
 * match the probe tones in the tests, refills their columns, sorts them and then reselects a
 * result. It first tries the cached per-ear selection and otherwise falls back to the first
 * subtable with measured data. Selection changes reported by a subtable's PropertyChanged for
 * "SelectedResult" go through SetSelectedSubtable. That method updates the cache, clears the other
 * subtables and raises SelectedThresholdChangedEvent through the SelectedSubtable setter. The
 * cache is kept separately per ear, and _isRed chooses which ear's values are used.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using NorsaVel.MeasureControls;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.UIElements;
using IxbeVel.Immittance.Utility;

namespace IxbeVel.Immittance.Presentation.Reflex
{
#pragma warning disable
    public sealed class ReflexThresholdResultUpdater
    {
        /// <summary>
        /// Cached selection for each ear, kept so the same result can be reselected after the
        /// tables are rebuilt; the left and right fields are filled only by SetCachedValues.
        /// </summary>
        private string _selectedFrequencyLeft;
        private string _selectedFrequencyRight;
        /// <summary>
        /// Ear whose cached values are used for reselection: true means right, false left, and null
        /// means no ear, which blocks the cached path and most fallbacks.
        /// </summary>
        private bool? _isRed;
        private bool? _isIpsiSelectedLeft;
        private bool? _isIpsiSelectedRight;
        private int _probeToneLeft;
        private int _probeToneRight;

        /// <summary>
        /// The table this updater fills; every subtable created here is added to it and subscribed
        /// to.
        /// </summary>
        private readonly ReflexProbeToneResultsTableVM _resultsTable;

        /// <summary>
        /// Creates its own results table, passing the same debug string to both objects.
        /// </summary>
        internal ReflexThresholdResultUpdater(string debugString = "No debug string")
            : this(new ReflexProbeToneResultsTableVM(debugString), debugString) { }

        internal ReflexThresholdResultUpdater(ReflexProbeToneResultsTableVM resultsTable, string debugString = "No debug string")
        {
            _resultsTable = resultsTable;

            DebugString = debugString;
        }

        /// <summary>
        /// Subscribes the new subtable's PropertyChanged so that a selection made inside it is
        /// reported back to this updater.
        /// </summary>
        private ReflexResultTableVM CreateThresholdResultTable(int probeToneFreq, bool isRed)
        {
            var thresholdResultVm = new ReflexResultTableVM()
            {
                ProbeToneFrequency = probeToneFreq,
                IsRed = isRed
            };

            thresholdResultVm.PropertyChanged += ReflexThresholdResultTable_PropertyChanged;

            return thresholdResultVm;
        }

        /// <summary>
        /// Reacts only to "SelectedResult"; every other property change is ignored.
        /// </summary>
        private void ReflexThresholdResultTable_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var thresholdResultVm = sender as ReflexResultTableVM;

            switch (e.PropertyName)
            {
                case "SelectedResult":
                    SetSelectedSubtable(thresholdResultVm);
                    break;
            }
        }

        public ReflexProbeToneResultsTableVM ResultsTable
        {
            get { return _resultsTable; }
        }

        internal void SetCurrentReflex(ReflexSignalType stimulusType, StimulusOutput stimulusOutput, int probeToneFrequency, Ear ear)
        {
            // Caches the selection before looking anything up, so even when no matching subtable
            // or column exists yet, a later UpdateReflexResults can still reselect it.
            SetCachedValues(ear == Ear.Right, probeToneFrequency, EnumUtil.ReflexSignalTypeToString(stimulusType), stimulusOutput == StimulusOutput.Ipsi);

            var isRed = ear == Ear.Right;

            var subTable = ResultsTable.ProbeSignalResults.FirstOrDefault(subT => subT.ProbeToneFrequency == probeToneFrequency && subT.IsRed == isRed);

            if (subTable == null)
                return;

            // Columns are matched by the display string of the stimulus type, the same string that
            // UpdateSingleResult writes through SetFrequency.
            var result = subTable.Results.FirstOrDefault(column => column.Frequency == EnumUtil.ReflexSignalTypeToString(stimulusType));

            if (result == null) return;

            if (stimulusOutput == StimulusOutput.Ipsi)
                subTable.SelectReflexIpsi(result);
            else
                subTable.SelectReflexContra(result);
        }

        public event EventHandler<ReflexResultTableChangedEventArgs> SelectedThresholdChangedEvent;
        /// <summary>
        /// Set while SetSelectedSubtable is clearing other subtables and assigning the selection;
        /// any SelectedResult notifications arriving in that window are ignored rather than
        /// re-entering.
        /// </summary>
        private bool _protectSelectedSubtable;
        private ReflexResultTableVM _selectedSubtable;

        public ReflexResultTableVM SelectedSubtable
        {
            get => _selectedSubtable;
            // The event is raised only when there is a subscriber and the new value is non-null,
            // so clearing the selection notifies no one.
            set
            {
                _selectedSubtable = value;

                if (SelectedThresholdChangedEvent == null) return;
                if (SelectedSubtable == null) return;
                var eventArgs = GetEventArgs();
                SelectedThresholdChangedEvent(this, eventArgs);
            }
        }

        private ReflexResultTableChangedEventArgs GetEventArgs()
        {
            // With no selected result, the arguments report ReflexSignalType.None and Ipsi;
            // otherwise the column's FrequencyObject is cast back to the signal type it was stored
            // as.
            var reflexSignalType = SelectedSubtable.SelectedResult == null ? ReflexSignalType.None : (ReflexSignalType) SelectedSubtable.SelectedResult.FrequencyObject;

            var stimulusOutput = SelectedSubtable.SelectedResult == null || SelectedSubtable.SelectedResult.IsIpsiSelected
                ? StimulusOutput.Ipsi
                : StimulusOutput.Contra;

            var ear = SelectedSubtable.IsRed ? Ear.Right : Ear.Left;

            return new ReflexResultTableChangedEventArgs(SelectedSubtable.ProbeToneFrequency, ear, reflexSignalType, stimulusOutput);
        }

        /// <summary>
        /// Caches the ipsi flag as the negation of IsContraSelected, so a result with neither side
        /// selected is cached as ipsi; a null selection leaves the cache unchanged.
        /// </summary>
        private void SetSelectedSubtable(ReflexResultTableVM newSelection)
        {
            if (_protectSelectedSubtable)
                return;

            if (newSelection?.SelectedResult != null)
            {
                SetCachedValues(newSelection.IsRed, newSelection.ProbeToneFrequency, newSelection.SelectedResult.Frequency, !newSelection.SelectedResult.IsContraSelected);
            }

            _protectSelectedSubtable = true;
            ClearOtherSelectedResults(newSelection);
            SelectedSubtable = newSelection;
            _protectSelectedSubtable = false;
        }

        /// <summary>
        /// The right-ear slot is written only when isRed is true and isIpsiSelected is non-null;
        /// every other combination, including isRed = true with isIpsiSelected = null, writes the
        /// left-ear slot.
        /// </summary>
        private void SetCachedValues(bool? isRed, int probeTone, string frequency, bool? isIpsiSelected)
        {
            _isRed = isRed;

            if (_isRed.HasValue && isIpsiSelected.HasValue && _isRed.Value)
            {
                _probeToneRight = probeTone;
                _selectedFrequencyRight = frequency;
                _isIpsiSelectedRight = isIpsiSelected;
            }
            else
            {
                _probeToneLeft = probeTone;
                _selectedFrequencyLeft = frequency;
                _isIpsiSelectedLeft = isIpsiSelected;
            }
        }

        /// <summary>
        /// Clears only the left-ear slot, because SetCachedValues with a null ear writes there; the
        /// right-ear values survive. Passing null to ClearOtherSelectedResults clears every
        /// subtable, and the setter raises no event for null.
        /// </summary>
        internal void NullifySelectedSubTable()
        {
            SetCachedValues(null, 0, null, null);
            _isRed = null;
            ClearOtherSelectedResults(null);
            SelectedSubtable = null;
        }

        private void ClearOtherSelectedResults(ReflexResultTableVM selectedSubtable)
        {
            // Snapshots to an array before clearing, so that changes caused by
            // ClearSelectedResults do not disturb the enumeration.
            var updaters = ResultsTable.ProbeSignalResults.Where(subtable => subtable != selectedSubtable).ToArray();
            Array.ForEach(updaters, r => r.ClearSelectedResults());
        }

        /// <summary>
        /// Produces text such as "Ipsi (right stimulus ear) - 1000" from resource strings, but only
        /// when the selected side has its level text; otherwise it returns an empty string.
        /// </summary>
        internal string GetReflexDescription()
        {
            if (SelectedSubtable == null || SelectedSubtable.SelectedResult == null)
                return "";

            var col = SelectedSubtable.SelectedResult;

            var ret = "";

            if (col.IsIpsiSelected && col.IpsiText != null ||
                col.IsContraSelected && col.ContraText != null)
                ret = $"{(col.IsIpsiSelected ? StringResource.Ipsi : StringResource.Contra)} ({GetStimulusEar(SelectedSubtable.IsRed, col.IsIpsiSelected)}) - {col.Frequency}";

            return ret;
        }

        /// <summary>
        /// An ipsi stimulus is in the probe ear and a contra stimulus is in the opposite ear: right
        /// probe with ipsi gives right, right with contra gives left, left with ipsi gives left,
        /// and left with contra gives right.
        /// </summary>
        private string GetStimulusEar(bool isRed, bool isIpsiSelected)
        {
            if (isRed && isIpsiSelected)
                return StringResource.strStimulusEarRight;
            if (isRed && !isIpsiSelected)
                return StringResource.strStimulusEarLeft;
            if (!isRed && isIpsiSelected)
                return StringResource.strStimulusEarLeft;
            return StringResource.strStimulusEarRight;
        }



        #region New Test Selection Senario

        /// <summary>
        /// Refreshes the cache from the current selection first, so that the clearing that follows
        /// does not lose it.
        /// </summary>
        internal void UpdateReflexResults(List<IReflexTest> tests, List<IReflexTest> alwaysShowTests, bool forceEar = true)
        {
            if (SelectedSubtable != null && SelectedSubtable.SelectedResult != null)
            {
                SetCachedValues(SelectedSubtable.IsRed, SelectedSubtable.ProbeToneFrequency, SelectedSubtable.SelectedResult.Frequency, !SelectedSubtable.SelectedResult.IsContraSelected);
            }

            if (alwaysShowTests != null)
            {
                // Always-shown tests are appended to the caller's tests list unless a Reflex test
                // with the same probe tone, ear and stimulus type is already there.
                foreach (var test in alwaysShowTests)
                {
                    var match = tests.FirstOrDefault(t =>
                        t.ReflexType == ReflexType.Reflex &&
                        t.ProbeToneFrequency == test.ProbeToneFrequency &&
                        t.Ear == test.Ear &&
                        t.StimulusType == test.StimulusType);

                    if (match == null)
                    {
                        tests.Add(test);
                    }
                }
            }

            // Only Reflex-type tests decide which probe-tone subtables exist; a null list removes
            // all of them.
            if (tests == null)
                TrimProbeToneFrequencies(null);
            else
            {
                TrimProbeToneFrequencies(tests.Where(t => t.ReflexType == ReflexType.Reflex).ToList());
            }

            // With no tests, the tables are only trimmed: they are not cleared, refilled or
            // reselected.
            if (tests == null || !tests.Any())
                return;

            Array.ForEach(ResultsTable.ProbeSignalResults.ToArray(), subtable => subtable.ClearResults());
            // Each tuple holds a probe tone, an ear and the tests for that pair, which map onto
            // exactly one subtable.
            foreach (var tuple in ((IReflexTests)new ReflexTests(tests)).GetPartitionByProbeToneFrequencyAndEar())
            {
                var probeFreq = tuple.Item1;
                var isRed = tuple.Item2 == Ear.Right;
                var currentTestsInPartitionToDisplay = ExtractTestsToDisplay(tuple.Item1, tuple.Item2, tuple.Item3);

                // is there anything to do?
                if (currentTestsInPartitionToDisplay.Any())
                {
                    var resultTableVm = ResultsTable.ProbeSignalResults.FirstOrDefault(resultTableVm1 => resultTableVm1.ProbeToneFrequency == probeFreq && resultTableVm1.IsRed == isRed);

                    if (resultTableVm != null)
                    {
                        resultTableVm.ClearResults();

                        // index counts columns appended for tests that found no reusable column;
                        // such a test is written to column index - 1, and a test that found a
                        // column is written there instead.
                        var index = 0;
                        foreach (var test in currentTestsInPartitionToDisplay)
                        {
                            var matchingIndex = GetMatchingIndex(resultTableVm, test);

                            if (matchingIndex == null)
                                ++index;

                            resultTableVm.PossiblyExtendResults(index, false);

                            var columnIndex = matchingIndex == null ? index - 1 : matchingIndex.Value;

                            UpdateSingleResult(resultTableVm.Results[columnIndex], test);
                        }

                        // Marks the subtable as refreshed once all of its columns have been
                        // written.
                        resultTableVm.SetHasBeenUpdated(true);
                    }
                }
            }

            // Sorting happens before reselection, so the fallback's FirstOrDefault and
            // SelectFirstResult follow the sorted order.
            _resultsTable.SortResults();

            PossiblySelectAThresholdResult(forceEar);
        }

        /// <summary>
        /// Switches the cached ear and reselects; with forceEar set to true, the fallback will not
        /// jump to a subtable of the other ear that has measured data.
        /// </summary>
        internal void SetSelectedReflexToCached( Ear selectedEar )
        {
            _isRed = selectedEar == Ear.Right;

            PossiblySelectAThresholdResult(true);
        }

        /// <summary>
        /// Brings the subtables into line with the distinct probe tones in the tests. For example,
        /// current {226} and new {226, 1000} adds a right and a left subtable for 1000, while new
        /// {} removes both 226 subtables.
        /// </summary>
        private void TrimProbeToneFrequencies(List<IReflexTest> tests)
        {
            IEnumerable<IReflexTest> currentTests = null;
            if (tests != null)
            {
                currentTests = tests;
            }

            var currentProbeTones = ResultsTable.ProbeSignalResults.Select(ept => ept.ProbeToneFrequency).ToList();
            var newProbeTones = (currentTests == null) ? new List<int>() : currentTests.Select(t => t.ProbeToneFrequency).Distinct().ToList();

            foreach (var probeTone in newProbeTones.Except(currentProbeTones).ToArray())
            {
                ResultsTable.AddToProbeSignalResults(CreateThresholdResultTable(probeTone, true));
                ResultsTable.AddToProbeSignalResults(CreateThresholdResultTable(probeTone, false));
            }

            foreach (var probeTone in currentProbeTones.Except(newProbeTones).ToArray())
            {
                RemoveFromProbeSignalResults(probeTone, true);
                RemoveFromProbeSignalResults(probeTone, false);
            }
        }

        /// <summary>
        /// Compares the sorted distinct probe tones of the tests with those of the tables; a null
        /// test list matches only an empty table collection.
        /// </summary>
        private static bool Match(ObservableCollection<ReflexResultTableVM> probeToneTables, List<IReflexTest> tests)
        {
            if (tests == null)
            {
                return !probeToneTables.Any();
            }

            var currentProbeTones = tests.Select(t => t.ProbeToneFrequency).Distinct().OrderBy(i => i).ToList();
            var newProbeTones = probeToneTables.Select(probeToneTable => probeToneTable.ProbeToneFrequency).Distinct().OrderBy(i => i).ToList();

            return LinqUtil.AreEqual(currentProbeTones, newProbeTones);
        }

        /// <summary>
        /// Relies on a subtable existing for this tone and ear, since First throws otherwise;
        /// TrimProbeToneFrequencies always adds both ears together.
        /// </summary>
        private void RemoveFromProbeSignalResults(int probeToneFrequency, bool isRed)
        {
            var toRemove = ResultsTable.ProbeSignalResults.First(r => r.ProbeToneFrequency == probeToneFrequency && r.IsRed == isRed);

            ResultsTable.RemoveFromProbeSignalResults(toRemove);

            // Once the last subtable is gone, the selection is cleared through the normal path.
            if (ResultsTable.CountProbeSignalResults() == 0)
            {
                SetSelectedSubtable(null);
            }
        }

        /// <summary>
        /// Stimulus types are gathered from all of the tests' Reflex entries, not only this ear's,
        /// and then looked up within this ear's tests; the result is ordered by each test's Order.
        /// </summary>
        private static List<IReflexTest> ExtractTestsToDisplay(int probeToneFrequency, Ear ear, IReflexTests tests)
        {
            var ret = new List<IReflexTest>();

            if (!tests.Any())
                return ret;

            // The probeToneFrequency parameter is passed on to AccumulateTestsToDisplay for each
            // lookup.
            var allowedStimulusTypes = tests.GetReflexTestInfos(ReflexType.Reflex).Select(t => t.StimulusType).Distinct();

            var isRedEar = ear == Ear.Right;
            var eachEarTests = tests.GetMatchingTests(t => t.Ear == ear);

            foreach (var signalType in allowedStimulusTypes)
            {
                AccumulateTestsToDisplay(isRedEar, probeToneFrequency, signalType, eachEarTests, ret);
            }

            return ret.OrderBy(test => test.Order).ToList();
        }

        /// <summary>
        /// A test with a threshold is preferred; otherwise, among the matching tests, the one with
        /// the highest StimulusOutput value is taken, or null if none match.
        /// </summary>
        private static IReflexTest GetTestToDisplay(IReflexTests tests, ReflexTestInfo testInfo)
        {
            var match = tests.GetTestWithThreshold(testInfo);

            return match.Any() ? match.First() : tests.GetMatchingTests(testInfo).OrderBy(t => t.StimulusOutput).LastOrDefault();
        }

        /// <summary>
        /// Looks up at most two tests per stimulus type, once with true and once with false as the
        /// ReflexTestInfo flag, and adds each one that is found.
        /// </summary>
        private static void AccumulateTestsToDisplay(bool isRed, int probeToneFrequency, ReflexSignalType signalType, IReflexTests tests, List<IReflexTest> accumulator)
        {
            var test = GetTestToDisplay(tests, new ReflexTestInfo(isRed, probeToneFrequency, signalType, true, ReflexType.Reflex));

            if (test != null)
            {
                accumulator.Add(test);
            }

            test = GetTestToDisplay(tests, new ReflexTestInfo(isRed, probeToneFrequency, signalType, false, ReflexType.Reflex));

            if (test != null)
            {
                accumulator.Add(test);
            }
        }

        /// <summary>
        /// Returns the first column whose two update flags are both clear. Otherwise it returns the
        /// first column whose FrequencyObject equals the test's stimulus type, skipping columns
        /// with contraHasBeenUpdated set for an ipsi test or ipsiHasBeenUpdated set for a contra
        /// test. It returns null when no column qualifies.
        /// </summary>
        private static int? GetMatchingIndex(ReflexResultTableVM resultTable, IReflexTest test)
        {
            var test1StimulusIsIpsi = test.StimulusOutput == StimulusOutput.Ipsi;

            for (var i = 0; i < resultTable.ResultCount; i++)
            {
                var result = resultTable.GetResult(i);
                var contraHasBeenUpdated = result.GetHasBeenUpdated(true);
                var ipsiHasBeenUpdated = result.GetHasBeenUpdated(false);

                if (!ipsiHasBeenUpdated && !contraHasBeenUpdated)
                {
                    return i;
                }

                if ((test1StimulusIsIpsi && contraHasBeenUpdated) || (!test1StimulusIsIpsi && ipsiHasBeenUpdated))
                    continue;

                if (result.FrequencyObject == null)
                    continue;
                var reflexSignalType = (ReflexSignalType)result.FrequencyObject;

                if (test.StimulusType == reflexSignalType)
                    return i;
            }

            return null;
        }

        /// <summary>
        /// Reads _isRed.Value before checking HasValue, so callers must make sure an ear is cached;
        /// PossiblySelectAThresholdResult calls it only after a check that includes
        /// _isRed.HasValue.
        /// </summary>
        private bool SetSelectionWhenDataAvailable()
        {
            var probeToneFrequency = _isRed.Value ? _probeToneRight : _probeToneLeft;
            var selectedFrequency = _isRed.Value ? _selectedFrequencyRight : _selectedFrequencyLeft;
            var isIpsiSelected = _isRed.Value ? _isIpsiSelectedRight : _isIpsiSelectedLeft;

            if (_isRed.HasValue && isIpsiSelected.HasValue && selectedFrequency != null)
            {
                // Find me the subtable that matches the threshold and has been updated
                var subTable = ResultsTable.ProbeSignalResults.FirstOrDefault(
                    tVm => tVm.IsRed == _isRed.Value && tVm.ProbeToneFrequency == probeToneFrequency &&
                           tVm.Results.Any(x => x.Frequency == selectedFrequency && (x.IsContraMeasured || x.IsIpsiMeasured)));

                // Returns true once a matching subtable exists, even when no result on the cached
                // side is measured; in that case nothing is selected and the fallback is skipped.
                if (subTable != null)
                {
                    // Find me the result that has a value
                    var result = isIpsiSelected.Value ? subTable.Results.FirstOrDefault(tVm => tVm.IsIpsiMeasured && tVm.Frequency == selectedFrequency) : subTable.Results.FirstOrDefault(tVm =>
                        tVm.IsContraMeasured && tVm.Frequency == selectedFrequency);
                    if (result != null)
                    {
                        if (isIpsiSelected.Value)
                        {
                            subTable.SelectReflexIpsi(result);
                        }
                        else
                        {
                            subTable.SelectReflexContra(result);
                        }
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The cached selection is attempted only if some subtable has measured data and an ear is
        /// cached; otherwise the fallback runs.
        /// </summary>
        private void PossiblySelectAThresholdResult(bool forceEar)
        {
            if (!ResultsTable.ProbeSignalResults.Any())
                return;

            if (ResultsTable.ProbeSignalResults.Any(s => s.HasResults && _isRed.HasValue && s.Results.Any(x => x.IsContraMeasured || x.IsIpsiMeasured)) && SetSelectionWhenDataAvailable())
            {
                return;
            }

            SelectThresholdFallBack(forceEar);
        }

        /// <summary>
        /// Searches in order for the cached ear's first subtable with measured data, then (unless
        /// forceEar) any subtable with measured data, then the cached ear's first subtable with
        /// results; if all fail, the selection is cleared.
        /// </summary>
        private void SelectThresholdFallBack(bool forceEar)
        {
            ReflexResultTableVM newSelection = null;

            if (_isRed.HasValue)
            {
                // s.IsRed is compared with the nullable _isRed, so this matches only when the
                // cached ear has a value.
                newSelection = ResultsTable.ProbeSignalResults.FirstOrDefault(s => (s.HasResults && s.IsRed == _isRed && s.Results.Any(x => x.IsContraMeasured || x.IsIpsiMeasured)));
            }

            // We may get to this point and the cached ear hasn't been considered yet.
            if (newSelection == null && !forceEar)
            {
                newSelection = ResultsTable.ProbeSignalResults.FirstOrDefault(s => (s.HasResults && s.Results.Any(x => x.IsContraMeasured || x.IsIpsiMeasured)));
            }

            if (newSelection == null)
            {
                newSelection = ResultsTable.ProbeSignalResults.FirstOrDefault(s => (s.HasResults && s.IsRed == _isRed && _isRed != null));
            }

            if (newSelection == null)
            {
                SetSelectedSubtable(null);
                return;
            }

            // SelectFirstResult acts on the subtable; SelectedSubtable changes only if that raises
            // a SelectedResult notification handled by this updater.
            newSelection.SelectFirstResult();

            // Recaches from whatever selection is now current, so later rebuilds return to it.
            if (SelectedSubtable != null && SelectedSubtable.SelectedResult != null)
            {
                SetCachedValues(SelectedSubtable.IsRed, SelectedSubtable.ProbeToneFrequency, SelectedSubtable.SelectedResult.Frequency, !SelectedSubtable.SelectedResult.IsContraSelected);
            }
        }

        /// <summary>
        /// Writes the stimulus type as both the display string and the FrequencyObject, which
        /// GetMatchingIndex and GetEventArgs later cast back.
        /// </summary>
        private static void UpdateSingleResult(ReflexResultVM resultVm, IReflexTest test)
        {
            resultVm.SetFrequency(EnumUtil.ReflexSignalTypeToString(test.StimulusType), test.StimulusType);

            var testStimulusLevelText = EnumUtil.GetStimulusLevelText(test);
            var isIpsi = test.StimulusOutput == StimulusOutput.Ipsi;

            // A test with a TestId of zero writes no level text; the measured flag for its side is
            // cleared instead.
            if (test.TestId != 0)
            {
                if (isIpsi)
                    resultVm.IpsiText = testStimulusLevelText;
                else
                    resultVm.ContraText = testStimulusLevelText;
            }
            else
            {
                if (isIpsi)
                    resultVm.IsIpsiMeasured = false;
                else
                    resultVm.IsContraMeasured = false;
            }

            // The side is marked updated in every case, so GetMatchingIndex treats this column as
            // occupied for that side.
            resultVm.SetHasBeenUpdated(isIpsi, true);
        }

        /// <summary>
        /// Label passed in at construction; the constructors also hand it to the results table they
        /// create.
        /// </summary>
        public String DebugString { get; private set; }

        #endregion
    }
}
#pragma warning restore
