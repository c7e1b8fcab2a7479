/*
 * Fills a probe-tone results table with reflex latency values and keeps track of which result is
 * selected. UpdateReflexResults keeps only latency tests. It then makes the table hold one
 * right-ear (red) and one left-ear (blue) subtable for each probe-tone frequency in those tests.
 * Each subtable gets one column per stimulus type, showing the last ipsi and the last contra
 * half-deflection time. Each subtable it creates has its PropertyChanged event hooked. When a
 * subtable's selected result changes, SelectedSubtable is updated, selections in other subtables
 * are cleared, and SelectedThresholdChangedEvent is raised.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.UIElements;

namespace IxbeVel.Immittance.Presentation.Reflex
{
    public class LatencyResultUpdater
    {
        private readonly ReflexProbeToneResultsTableVM _resultsTable;
        /// <summary>
        /// Guard against re-entry while the selected subtable is being changed.
        /// </summary>
        private bool _doNotUpdateSelectedSubtable;
        private ReflexResultTableVM _selectedSubtable;
        
        /// <summary>
        /// Builds its own results table with a fixed label, for when no table is passed in.
        /// </summary>
        public LatencyResultUpdater() : this(new ReflexProbeToneResultsTableVM("No debug string"))
        { }

        public LatencyResultUpdater(ReflexProbeToneResultsTableVM resultsTable)
        {
            _resultsTable = resultsTable;
        }

        private ReflexResultTableVM CreateLatencyResultTable(int probeToneFreq, bool isRed)
        {
            var reflexResultTableVM = new ReflexResultTableVM {ProbeToneFrequency = probeToneFreq, IsRed = isRed};
            // Every subtable created here is watched, so a click on one of its results feeds back
            // into SelectedSubtable.
            reflexResultTableVM.PropertyChanged += ReflexLatencyResultTable_PropertyChanged;
            return reflexResultTableVM;
        }

        private void ReflexLatencyResultTable_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ReflexResultTableVM.SelectedResult):
                {
                    SelectedSubtable = GetNewValueForSelectedTable(sender);

                    break;
                }
            }
        }

        /// <summary>
        /// Returns null when the sender is not a subtable or has nothing selected. This clears
        /// SelectedSubtable when a result is deselected.
        /// </summary>
        private ReflexResultTableVM GetNewValueForSelectedTable(object sender)
        {
            var latencyResultTableVm = sender as ReflexResultTableVM;

            if (latencyResultTableVm == null)
            {
                return null;
            }

            if (!latencyResultTableVm.IsResultSelected)
            {
                return null;
            }

            return latencyResultTableVm;
        }

        public void UpdateReflexResults(List<IReflexTest> tests)
        {
            // Convert to an empty list if needed, for graphics clearing convenience.
            var newTests = tests == null 
                ? new List<IReflexTest>()
                : tests.Where(t => t.ReflexType == ReflexType.Latency).ToList();

            // This runs before the empty check, so a list with no latency tests also removes all
            // subtables.
            TrimProbeToneFrequencies(newTests);

            if (!newTests.Any())
            {
                return;
            }

            var testsGroupedByProbeToneAndEar = ((IReflexTests)new ReflexTests(newTests)).GetPartitionByProbeToneFrequencyAndEar();
            // Results are cleared in every subtable only when there are tests, so subtables with
            // no tests in this batch end up empty.
            System.Array.ForEach(ResultsTable.ProbeSignalResults.ToArray(), subtable => subtable.ClearResults());
            foreach (var keyValuePair in testsGroupedByProbeToneAndEar)
            {
                var probeToneFreq = keyValuePair.Item1;
                // Right ear maps to the red subtable and left ear to blue. The same rule is used
                // in TrimProbeToneFrequencies and SetCurrentReflex.
                var isRed = keyValuePair.Item2 == Ear.Right;
                var tableForEarAndProbeTone = ResultsTable.ProbeSignalResults.FirstOrDefault(vm =>
                    vm.ProbeToneFrequency == probeToneFreq && vm.IsRed == isRed);
                
                if (tableForEarAndProbeTone != null)
                {
                    var partition = keyValuePair.Item3;
                    // Columns follow the order in which each stimulus type first appears in the
                    // partition.
                    var probeTonePartitions = partition.GroupBy(t => t.StimulusType).ToList();

                    // Clear existing results, and create number of colums needed, (indicated after split by unique stimuli)
                    tableForEarAndProbeTone.ClearResults();
                    tableForEarAndProbeTone.PossiblyExtendResults(probeTonePartitions.Count(), true);

                    // Run through colums and fill out result texts
                    var i = 0;
                    foreach (var stimulusGroup in probeTonePartitions)
                    {
                        // Column represent the different stimulus types, (noise/1000/2000 Hz), 
                        // and this is done by grouping by stimulus type. For each of those, I need to extract
                        // ipsi and contra tests.
                        var column = tableForEarAndProbeTone.Results[i++];
                        // If a stimulus type was tested more than once on a side, only the last
                        // test is shown.
                        var ipsiTest = stimulusGroup.LastOrDefault(t => t.StimulusOutput == StimulusOutput.Ipsi);
                        var contraTest = stimulusGroup.LastOrDefault(t => t.StimulusOutput == StimulusOutput.Contra);
                        
                        UpdateSingleResult(column, ipsiTest, contraTest);
                    }
                }
            }

            PossiblySelectAThresholdResult();
        }

        /// <summary>
        /// Tries to make sure that the sub tables have the same number of result columns as frequencies being
        /// tested.
        /// </summary>
        /// <param name="testList"></param>
        private void TrimProbeToneFrequencies(List<IReflexTest> testList)
        {
            var testProbeToneFrequencies = testList.Select(t => t.ProbeToneFrequency).Distinct().ToList();
            var existingProbeToneFrequencies = ResultsTable.ProbeSignalResults.Select(ept => ept.ProbeToneFrequency).ToList();

            // Add all in newFS that is not already in existingFS
            var probeTonesToAdd = testProbeToneFrequencies.Except(existingProbeToneFrequencies).ToArray();
            foreach (var probeToneToAdd in probeTonesToAdd)
            {
                var latencyResultTableVmRed = CreateLatencyResultTable(probeToneToAdd, true);
                ResultsTable.AddToProbeSignalResults(latencyResultTableVmRed);
                var latencyResultTableVmBlue = CreateLatencyResultTable(probeToneToAdd, false);
                ResultsTable.AddToProbeSignalResults(latencyResultTableVmBlue);
            }

            // Remove all in existingFS that is not wanted by newFS
            var probeTonesToDelete = existingProbeToneFrequencies.Except(testProbeToneFrequencies).ToArray();
            foreach (var obsoleteProbeTone in probeTonesToDelete)
            {
                var latencyResultTableVmRed = ResultsTable.ProbeSignalResults.First(r => r.ProbeToneFrequency == obsoleteProbeTone && r.IsRed);
                ResultsTable.RemoveFromProbeSignalResults(latencyResultTableVmRed);
                var latencyResultTableVmBlue = ResultsTable.ProbeSignalResults.First(r => r.ProbeToneFrequency == obsoleteProbeTone && !r.IsRed);
                ResultsTable.RemoveFromProbeSignalResults(latencyResultTableVmBlue);
            }
        }

        private void UpdateSingleResult(ReflexResultVM resultVm, IReflexTest ipsiTest, IReflexTest contraTest)
        {
            // The column's frequency label is set from whichever of ipsi or contra is present. If
            // both are present, the contra call runs second with the same stimulus type.
            if (ipsiTest != null)
            {
                resultVm.SetFrequency(ipsiTest.StimulusType.ReflexSignalTypeToString(), ipsiTest.StimulusType);
                // A test with a TestId of zero or less still sets the column's label but leaves
                // its latency text unchanged.
                if (ipsiTest.TestId > 0)
                {
                    // Invariant culture with one decimal keeps a dot separator on every system.
                    // For example, 12.345 becomes "12.3" followed by the short seconds unit.
                    resultVm.IpsiText = ipsiTest.HalfDeflectionTime.ToString("F1", CultureInfo.InvariantCulture) + " " + StringResource.SecondsShort; 
                }
            }

            if (contraTest != null)
            {
                resultVm.SetFrequency(contraTest.StimulusType.ReflexSignalTypeToString(), contraTest.StimulusType);
                if (contraTest.TestId > 0)
                {
                    resultVm.ContraText = contraTest.HalfDeflectionTime.ToString("F1", CultureInfo.InvariantCulture) + " " + StringResource.SecondsShort;
                }
            }
        }

        /// <summary>
        /// Keeps any selection the user already made. Otherwise it selects the first result of the
        /// first subtable that has results, and does nothing if no subtable has any.
        /// </summary>
        private void PossiblySelectAThresholdResult()
        {
            if (ResultsTable.ProbeSignalResults.Any())
            {
                // Don't highlight first if one is already highlighted.
                if (ResultsTable.ProbeSignalResults.Any(s => s.IsResultSelected))
                {
                    return;
                }
                var firstSubTable = ResultsTable.ProbeSignalResults.FirstOrDefault(s => s.HasResults);
                firstSubTable?.SelectFirstResult();
            }
        }

        public ReflexProbeToneResultsTableVM ResultsTable
        {
            get { return _resultsTable; }
        }

        /// <summary>
        /// Selects the ipsi or contra cell for the given stimulus, probe tone and ear. It does
        /// nothing if no matching subtable or column exists.
        /// </summary>
        public void SetCurrentReflex(ReflexSignalType stimulusType, StimulusOutput stimulusOutput, int probeToneFrequency, Ear ear)
        {
            var isRed = ear == Ear.Right;
            var subtable = ResultsTable.ProbeSignalResults.FirstOrDefault(subT => subT.ProbeToneFrequency == probeToneFrequency && subT.IsRed == isRed);
            if (subtable == null)
            {
                return;
            }

            // Columns are matched on the stimulus type that SetFrequency stored as the column's
            // frequency object.
            var resultVm = subtable.Results.FirstOrDefault(column => (ReflexSignalType) column.FrequencyObject == stimulusType);
            if (resultVm == null)
            {
                return;
            }

            if (stimulusOutput == StimulusOutput.Ipsi)
            {
                subtable.SelectReflexIpsi(resultVm);
            }
            else
            {
                subtable.SelectReflexContra(resultVm);
            }
        }

        // This should be be set by the user manually clicking, or automatically if there is only one result.
        public ReflexResultTableVM SelectedSubtable
        {
            get { return _selectedSubtable; }
            set
            {
                if (_doNotUpdateSelectedSubtable)
                {
                    return;
                }

                // With the flag set, any path that reaches this setter during the update returns
                // at once. An example is a subtable's SelectedResult change caused by clearing its
                // selection.
                _doNotUpdateSelectedSubtable = true;
                ClearOtherSelectedResults(value);
                SelectedSubtable = value;
                _doNotUpdateSelectedSubtable = false;
                _selectedSubtable = value;
                // The event is raised after the flag is reset and the new value is stored, so
                // handlers that read SelectedSubtable see the new value.
                SelectedThresholdChangedEvent?.Invoke(this, System.EventArgs.Empty);
            }
        }

        private void ClearOtherSelectedResults(ReflexResultTableVM selectedSubtable)
        {
            // Unselect others
            var tablesToClearSelection = ResultsTable.ProbeSignalResults.Where(subtable => subtable != selectedSubtable).ToArray();
            System.Array.ForEach(tablesToClearSelection, r=> r.ClearSelectedResults());
        }

        public event System.EventHandler<System.EventArgs> SelectedThresholdChangedEvent;
    }
}
