/*
 * Keeps a probe-tone results table of reflex decay measurements in step with a list of tests and
 * keeps track of which single result the user has selected. UpdateReflexResults adds or removes
 * one right-ear and one left-ear subtable per probe tone and refills their columns from the tests.
 * It then restores the previous selection from per-ear cached values, or falls back to a first
 * result. Each subtable's SelectedResult change goes through SetSelectedSubtable, which clears
 * selections in the other subtables and publishes the new selection through SelectedSubtable and
 * its event. The _isRed flag chooses which ear's cached probe tone, stimulus frequency and
 * ipsi/contra choice are read when restoring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Immittance.UIElements;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;

namespace IxbeVel.Immittance.Presentation.Reflex
{
    public class ReflexDecayResultUpdater
    {
        #region fields

        /// <summary>
        /// Cached selection per ear, written only by SetCachedValues. The right-ear slots are used
        /// when the ear is true, and the left-ear slots otherwise, including when any value is
        /// null.
        /// </summary>
        private string _selectedFrequencyLeft;
        private string _selectedFrequencyRight;
        /// <summary>
        /// Ear whose cache is used when restoring a selection: true is right, false is left, and
        /// null means no ear, which turns off restoring in PossiblySelectAThresholdResult.
        /// </summary>
        private bool? _isRed;

        private bool? _isIpsiSelectedLeft;
        private bool? _isIpsiSelectedRight;

        private int _probeToneLeft;
        private int _probeToneRight;

        private readonly ReflexProbeToneResultsTableVM _resultsTable;

        /// <summary>
        /// Set only while SetSelectedSubtable clears the other tables and assigns the selection, so
        /// that change notifications raised during that time are ignored.
        /// </summary>
        bool _doNotUpdateSelectedSubtable = false; // to prevent recursive calls

        /// <summary>
        /// Raised from the SelectedSubtable setter only when the new value is not null, so clearing
        /// the selection sends no event.
        /// </summary>
        public event EventHandler<ReflexResultTableChangedEventArgs> SelectedReflexResultTableChangedEvent;

        private ReflexResultTableVM _selectedSubtable;

        #endregion fields

        public ReflexDecayResultUpdater()
            : this(new ReflexProbeToneResultsTableVM("No debug string"))
        {

        }

        public ReflexDecayResultUpdater(ReflexProbeToneResultsTableVM resultsTable)
        {
            _resultsTable = resultsTable;
        }

        /// <summary>
        /// Each created subtable is subscribed to so that a user's selection inside it reaches
        /// SetSelectedSubtable. Tables are always created in right/left pairs by
        /// TrimProbeToneFrequencies.
        /// </summary>
        private ReflexResultTableVM CreateDecayResultTable(int probeToneFreq, bool isRed)
        {
            var vm = new ReflexResultTableVM()
            {
                ProbeToneFrequency = probeToneFreq,
                IsRed = isRed
            };
            vm.PropertyChanged += ReflexDecayResultTable_PropertyChanged;
            return vm;
        }

        /// <summary>
        /// Only SelectedResult changes matter. A table whose result was deselected gives null here,
        /// which clears the overall selection.
        /// </summary>
        private void ReflexDecayResultTable_PropertyChanged(Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var table = GetNewValueForSelectedTable(sender);

            switch(e.PropertyName)
            {
                case "SelectedResult":
                    SetSelectedSubtable(table);
                    break;
            }
        }

        /// <summary>
        /// Returns the sender only when it is a result table that currently has a result selected,
        /// and null in every other case.
        /// </summary>
        private ReflexResultTableVM GetNewValueForSelectedTable(Object sender)
        {
            var isresultTabled = sender as ReflexResultTableVM;
            if (isresultTabled == null)
            {
                return null;
            }

            if (!isresultTabled.IsResultSelected)
            {
                return null;
            }

            return isresultTabled;
        }

        /// <summary>
        /// Full refresh. It first caches the current selection, then merges tests and rebuilds the
        /// subtables and columns. Finally it sorts and restores a selection. Tests in
        /// alwaysShowTests are appended to the caller's own list, and only when no decay test with
        /// the same probe tone, ear and stimulus type is already there.
        /// </summary>
        internal void UpdateReflexResults(List<IReflexTest> tests, List<IReflexTest> alwaysShowTests = null, bool forceEar = true)
        {
            // The selection must be cached before ClearResults wipes it, so that
            // PossiblySelectAThresholdResult can find the same column again afterwards.
            if (SelectedSubtable != null && SelectedSubtable.SelectedResult != null)
            {
                SetCachedValues(
                    SelectedSubtable.IsRed,
                    SelectedSubtable.ProbeToneFrequency,
                    SelectedSubtable.SelectedResult.Frequency,
                    !SelectedSubtable.SelectedResult.IsContraSelected);
            }

            if (alwaysShowTests != null)
            {
                foreach (IReflexTest test in alwaysShowTests)
                {
                    if (!tests.Any(t => t.ReflexType == ReflexType.Decay
                                        && t.ProbeToneFrequency == test.ProbeToneFrequency
                                        && t.Ear == test.Ear
                                        && t.StimulusType == test.StimulusType))
                    {
                        tests.Add(test);
                    }
                }
            }

            var decayTests = tests == null ? new List<IReflexTest>() : tests.Where(t => t.ReflexType == ReflexType.Decay).ToList();

            // Trimming happens before the empty check, so an update with no decay tests still
            // removes every subtable and clears the selection, but leaves the old selection
            // untouched in the cache.
            TrimProbeToneFrequencies(decayTests);

            if (!decayTests.Any())
            {
                return;
            }
            
            // Every subtable is cleared first, so an ear/probe-tone pair with no tests in this
            // update ends up empty rather than keeping stale values.
            Array.ForEach(ResultsTable.ProbeSignalResults.ToArray(), subtable => subtable.ClearResults());
            foreach (var group in ((IReflexTests)new ReflexTests(decayTests)).GetPartitionByProbeToneFrequencyAndEar())
            {
                var probeToneFreq = group.Item1;
                var isRed = group.Item2 == Ear.Right;
                var resultTable = ResultsTable.ProbeSignalResults.FirstOrDefault(vm => vm.ProbeToneFrequency == probeToneFreq && vm.IsRed == isRed);
                if (resultTable != null)
                {
                    // One column per stimulus type. For example, two tests of one type and one of
                    // another give two columns, filled in GroupBy order. SortResults then reorders
                    // them.
                    var signalGroups = group.Item3.GroupBy(t => t.StimulusType).ToList();
                    resultTable.ClearResults();
                    resultTable.PossiblyExtendResults(signalGroups.Count(), true);
                    int index = 0;
                    foreach (var signalGroup in signalGroups)
                    {
                        var resultVm = resultTable.Results[index++];

                        // When a stimulus type was measured more than once on the same side, the
                        // last test in the list wins.
                        var ipsiTest = signalGroup.LastOrDefault(t => t.StimulusOutput == StimulusOutput.Ipsi);
                        var contraTest = signalGroup.LastOrDefault(t => t.StimulusOutput == StimulusOutput.Contra);

                        UpdateSingleResult(resultVm, ipsiTest, contraTest);
                    }
                }
            }

            _resultsTable.SortResults();

            // With forceEar set, the fallback never switches to the other ear's subtable to find
            // measured data.
            PossiblySelectAThresholdResult(forceEar);
        }

        public ReflexProbeToneResultsTableVM ResultsTable
        {
            get { return _resultsTable; }
        }

        /// <summary>
        /// Records the given reflex as the cached selection for its ear and then selects the
        /// matching column in the matching subtable. It returns quietly when either is not present.
        /// The side-specific select call is expected to raise SelectedResult, which is routed
        /// through SetSelectedSubtable.
        /// </summary>
        public void SetCurrentReflex(ReflexSignalType stimulusType, StimulusOutput stimulusOutput, int probeToneFrequency, Ear ear)
        {
            SetCachedValues(
                ear == Ear.Right,
                probeToneFrequency,
                EnumUtil.ReflexSignalTypeToString(stimulusType),
                (stimulusOutput == StimulusOutput.Ipsi));

            var isRed = ear == Ear.Right;
            var subtable = ResultsTable.ProbeSignalResults.FirstOrDefault(subT => subT.ProbeToneFrequency == probeToneFrequency && subT.IsRed == isRed);
            if (subtable == null)
            {
                return;
            }

            var resultVm = subtable.Results.FirstOrDefault(column => (ReflexSignalType)column.FrequencyObject == stimulusType);
            if(resultVm == null)
            {
                return;
            }

            if(stimulusOutput == StimulusOutput.Ipsi)
            {
                subtable.SelectReflexIpsi(resultVm);
            }
            else
            {
                subtable.SelectReflexContra(resultVm);
            }
        }

        /// <summary>
        /// Switches the active ear and restores that ear's last cached selection, or falls back to
        /// a result on the same ear.
        /// </summary>
        internal void SetSelectedReflexToCached(Ear selectedEar)
        {
            _isRed = (selectedEar == Ear.Right);
            PossiblySelectAThresholdResult(true);
        }

        /// <summary>
        /// Resets the left-ear cache and the active ear, and clears the selection in every
        /// subtable, because the null argument excludes none of them. The right-ear cache is kept.
        /// </summary>
        internal void NullifySelectedSubTable()
        {
            SetCachedValues(null, 0, null, null);
            _isRed = null;
            ClearOtherSelectedResults(null);
            SelectedSubtable = null;
        }

        /// <summary>
        /// Builds text such as "Ipsi (stimulus ear) - frequency - 95 dB" for the selected side. It
        /// returns an empty string when nothing is selected or the selected side has no half-life
        /// text.
        /// </summary>
        internal string GetReflexDescription()
        {
            if (SelectedSubtable == null ||
                SelectedSubtable.SelectedResult == null)
            {
                return "";
            }

            var res = SelectedSubtable.SelectedResult;
            var desc = "";
            if ((res.IsIpsiSelected && res.IpsiText != null) ||
                (res.IsContraSelected && res.ContraText != null))
            {
                desc = string.Format("{0} ({1}) - {2} - {3}",
                    res.IsIpsiSelected ? StringResource.Ipsi : StringResource.Contra,
                    GetStimulusEar(SelectedSubtable.IsRed, res.IsIpsiSelected),
                    res.Frequency,
                    res.IsIpsiSelected ? res.IpsiStimulusLevel : res.ContraStimulusLevel);
            }

            return desc;
        }

        /// <summary>
        /// For ipsi, the stimulus ear is the probe ear. For contra, it is the opposite ear. So a
        /// contra result in the right-ear table gives the left stimulus ear.
        /// </summary>
        private string GetStimulusEar(bool isRed, bool isIpsiSelected)
        {
            if (isRed && isIpsiSelected)
            {
                return StringResource.strStimulusEarRight;
            }
            if (isRed && !isIpsiSelected)
            {
                return StringResource.strStimulusEarLeft;
            }
            if (!isRed && isIpsiSelected)
            {
                return StringResource.strStimulusEarLeft;
            }
            return StringResource.strStimulusEarRight;
        }

        /// <summary>
        /// Makes the set of subtables match the probe tones in the tests. For example, tests at
        /// tones 226 and 1000 with existing tables for 226 and 678 add a pair for 1000 and remove
        /// the pair for 678. Removal expects both the right and the left table to exist for each
        /// obsolete tone.
        /// </summary>
        private void TrimProbeToneFrequencies(List<IReflexTest> testList)
        {
            IEnumerable<int> toneFreqs = testList.Select(t => t.ProbeToneFrequency).Distinct().ToList();
            IEnumerable<int> pVmToneFreqs = ResultsTable.ProbeSignalResults.Select(ept => ept.ProbeToneFrequency).ToList();

            foreach (int missingTone in toneFreqs.Except(pVmToneFreqs).ToArray())
            {
                ResultsTable.AddToProbeSignalResults(CreateDecayResultTable(missingTone, true));
                ResultsTable.AddToProbeSignalResults(CreateDecayResultTable(missingTone, false));
            }

            foreach (int obsoleteProbeTone in pVmToneFreqs.Except(toneFreqs).ToArray())
            {
                ReflexResultTableVM a = ResultsTable.ProbeSignalResults.First(r => r.ProbeToneFrequency == obsoleteProbeTone && r.IsRed == true);
                ResultsTable.RemoveFromProbeSignalResults(a);

                ReflexResultTableVM b = ResultsTable.ProbeSignalResults.First(r => r.ProbeToneFrequency == obsoleteProbeTone && r.IsRed == false);
                ResultsTable.RemoveFromProbeSignalResults(b);
            }

            if (ResultsTable.CountProbeSignalResults() == 0)
            {
                SetSelectedSubtable(null);
            }
        }

        /// <summary>
        /// Fills one column from the latest ipsi and contra tests. A test with TestId not above
        /// zero only marks its side as not measured and leaves its text and level as they were.
        /// </summary>
        private void UpdateSingleResult(ReflexResultVM resultVm, IReflexTest ipsiTest, IReflexTest contraTest)
        {
            if (ipsiTest != null)
            {
                resultVm.SetFrequency(EnumUtil.ReflexSignalTypeToString(ipsiTest.StimulusType), ipsiTest.StimulusType);
                if (ipsiTest.TestId > 0)
                {
                    resultVm.IpsiText = FormatHalfLife(ipsiTest.HalfDeflectionTime, ipsiTest.IsRunning);
                    if (!double.IsNaN(ipsiTest.StimulusLevel))
                    {
                        // A level of 95 gives "95 dB". A NaN level gives an empty string.
                        resultVm.IpsiStimulusLevel = String.Format("{0} dB", ipsiTest.StimulusLevel);
                    }
                    else
                    {
                        resultVm.IpsiStimulusLevel = "";
                    }
                }
                else
                {
                    resultVm.IsIpsiMeasured = false;
                }
            }

            if (contraTest != null)
            {
                resultVm.SetFrequency(EnumUtil.ReflexSignalTypeToString(contraTest.StimulusType), contraTest.StimulusType);

                if (contraTest.TestId > 0)
                {
                    resultVm.ContraText = FormatHalfLife(contraTest.HalfDeflectionTime, contraTest.IsRunning);
                    if (!double.IsNaN(contraTest.StimulusLevel))
                    {
                        resultVm.ContraStimulusLevel = String.Format("{0} dB", contraTest.StimulusLevel);
                    }
                    else
                    {
                        resultVm.ContraStimulusLevel = "";
                    }
                }
                else
                {
                    resultVm.IsContraMeasured = false;
                }
            }
        }

        /// <summary>
        /// Gives "*" while the test is running, for zero or negative values and for NaN. Otherwise
        /// it gives one decimal in invariant culture, so 2.46 becomes "2.5".
        /// </summary>
        private string FormatHalfLife(double d, bool isRunning)
        {
            string result = "*";
            if (isRunning || d <= 0)
            {
                return result;
            }

            if (!double.IsNaN(d))
            {
                result = d.ToString("F1", System.Globalization.CultureInfo.InvariantCulture);
            }
            return result;
        }

        public ReflexResultTableVM SelectedSubtable
        {
            get { return _selectedSubtable; }
            set
            {
                _selectedSubtable = value;
                if (SelectedReflexResultTableChangedEvent != null && SelectedSubtable != null)
                {
                    var eventArgs = GetEventArgs();
                    SelectedReflexResultTableChangedEvent(this, eventArgs);
                }
            }
        }

        /// <summary>
        /// Only a known true ear with a known ipsi/contra choice writes the right-ear slots. Every
        /// other combination, including the all-null reset, writes the left-ear slots.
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
        /// The caller must make sure _isRed has a value, because .Value is read before the check.
        /// It returns true as soon as a matching subtable is found, even when no column on the
        /// cached side was measured, and in that case the fallback is skipped and nothing is
        /// selected.
        /// </summary>
        private bool SetSelectionWhenDataAvailable()
        {
            var probeToneFrequency = _isRed.Value ? _probeToneRight : _probeToneLeft;
            var selectedFrequency = _isRed.Value ? _selectedFrequencyRight : _selectedFrequencyLeft;
            var isIpsiSelected = _isRed.Value ? _isIpsiSelectedRight : _isIpsiSelectedLeft;

            if (_isRed.HasValue && isIpsiSelected.HasValue && selectedFrequency != null)
            {
                // The subtable must belong to the cached ear and probe tone and have a column with
                // the cached stimulus frequency that was measured on either side.
                var subtable = ResultsTable.ProbeSignalResults.FirstOrDefault(tVm => tVm.IsRed == _isRed.Value && tVm.ProbeToneFrequency == probeToneFrequency && tVm.Results.Any(x => x.Frequency == selectedFrequency && (x.IsContraMeasured || x.IsIpsiMeasured)));
                if (subtable != null)
                {
                    var resultVm = isIpsiSelected.Value
                                       ? subtable.Results.FirstOrDefault(tVm => tVm.IsIpsiMeasured && tVm.Frequency == selectedFrequency)
                                       : subtable.Results.FirstOrDefault(tVm => tVm.IsContraMeasured && tVm.Frequency == selectedFrequency);

                    if(resultVm != null)
                    {
                        if (isIpsiSelected.Value)
                        {
                            subtable.SelectReflexIpsi(resultVm);
                        }
                        else
                        {
                            subtable.SelectReflexContra(resultVm);
                        }

                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// First tries to restore the active ear's cached selection, and uses the fallback only
        /// when that finds no matching subtable. Restoring is skipped entirely when _isRed is null,
        /// because then anyDataAvailable is false.
        /// </summary>
        private void PossiblySelectAThresholdResult(bool forceEar)
        {
            if (!ResultsTable.ProbeSignalResults.Any())
            {
                return;
            }

            var anyDataAvailable = ResultsTable.ProbeSignalResults.Any(s => s.HasResults && _isRed.HasValue && s.Results.Any(x =>x.IsContraMeasured || x.IsIpsiMeasured));

            if (anyDataAvailable)
            {
                if (SetSelectionWhenDataAvailable())
                {
                    return;
                }
            }

            SelectThresholdFallBack(forceEar);
        }

        /// <summary>
        /// Looks in three steps: a table on the active ear with measured data, then, unless
        /// forceEar is set, any table with measured data, and last any table on the active ear that
        /// has results. If all three fail, the selection is cleared.
        /// </summary>
        private void SelectThresholdFallBack(bool forceEar)
        {
            ReflexResultTableVM subTable = null;
            if (_isRed.HasValue)
            {
                subTable = ResultsTable.ProbeSignalResults.FirstOrDefault(s => s.HasResults && s.IsRed == _isRed && s.Results.Any(x => x.IsContraMeasured || x.IsIpsiMeasured));
            }

            if (subTable == null && !forceEar)
            {
                subTable = ResultsTable.ProbeSignalResults.FirstOrDefault(s => s.HasResults && s.Results.Any(x => x.IsContraMeasured || x.IsIpsiMeasured));
            }

            if (subTable == null)
            {
                subTable = ResultsTable.ProbeSignalResults.FirstOrDefault(s => s.HasResults && (s.IsRed == _isRed && _isRed != null));
            }

            if (subTable == null) // a measurement hasn't been selected yet
            {
                SetSelectedSubtable(null);
                return;
            }

            // SelectedSubtable reflects this table in the caching below only if this call raises
            // the SelectedResult change handled in ReflexDecayResultTable_PropertyChanged.
            subTable.SelectFirstResult();

            if (SelectedSubtable != null && SelectedSubtable.SelectedResult != null)
            {
                SetCachedValues(
                    SelectedSubtable.IsRed,
                    SelectedSubtable.ProbeToneFrequency,
                    SelectedSubtable.SelectedResult.Frequency,
                    !SelectedSubtable.SelectedResult.IsContraSelected);
            }
        }

        /// <summary>
        /// Caches a non-null selection that has a result and then clears the other tables. The
        /// selection is published only when the call is not nested inside another one.
        /// </summary>
        private void SetSelectedSubtable(ReflexResultTableVM newSelection)
        {
            if (_doNotUpdateSelectedSubtable)
            {
                return; // prevents too much recursive logic
            }

            // SelectedResult.IsContraSelected is negated to store ipsi, so a result with neither
            // side selected is cached as ipsi.
            if (newSelection != null && newSelection.SelectedResult != null)
            {
                SetCachedValues(
                    newSelection.IsRed,
                    newSelection.ProbeToneFrequency,
                    newSelection.SelectedResult.Frequency,
                    !newSelection.SelectedResult.IsContraSelected);
            }

            // avoids recursive calls to this function when clearing the old selected results:
            _doNotUpdateSelectedSubtable = true;

            ClearOtherSelectedResults(newSelection);

            SelectedSubtable = newSelection;

            _doNotUpdateSelectedSubtable = false;
        }

        /// <summary>
        /// Describes the current selection for listeners. Ipsi is reported when no result is
        /// selected. The setter calls this only when SelectedSubtable is not null.
        /// </summary>
        private ReflexResultTableChangedEventArgs GetEventArgs()
        {
            ReflexSignalType stimulusType = GetSignalType();
            StimulusOutput stimulusOutput = (SelectedSubtable.SelectedResult == null || SelectedSubtable.SelectedResult.IsIpsiSelected ? StimulusOutput.Ipsi : StimulusOutput.Contra);
            Ear curEar = (SelectedSubtable.IsRed ? Ear.Right : Ear.Left);
            return new ReflexResultTableChangedEventArgs(SelectedSubtable.ProbeToneFrequency, curEar, stimulusType, stimulusOutput);
        }

        /// <summary>
        /// BorderBand_520 is used as the default when no result is selected or the selected column
        /// holds no ReflexSignalType.
        /// </summary>
        private ReflexSignalType GetSignalType()
        {
            if (SelectedSubtable.SelectedResult == null)
            {
                return ReflexSignalType.BorderBand_520;
            }

            if (!(SelectedSubtable.SelectedResult.FrequencyObject is ReflexSignalType))
            {
                return ReflexSignalType.BorderBand_520;
            }

            return (ReflexSignalType)SelectedSubtable.SelectedResult.FrequencyObject;
        }

        // Used for UI. Decay tables for several probe tones may exist.
        // Clear the selected results of all of them except the given table.

        private void ClearOtherSelectedResults(ReflexResultTableVM selectedSubtable)
        {
            // Passing null clears the selection in every subtable.
            Array.ForEach(ResultsTable.ProbeSignalResults.Where(subtable => subtable != selectedSubtable).ToArray(), r => r.ClearSelectedResults());
        }
    }
}
