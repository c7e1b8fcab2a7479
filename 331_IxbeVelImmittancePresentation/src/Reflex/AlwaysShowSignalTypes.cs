/*
 * Builds placeholder reflex tests for signal types that should always be shown. Each requested
 * signal type is paired with every relevant probe tone frequency, for both ears. The frequency set
 * merges fixed defaults with the frequencies already used by stored tests of the same reflex type.
 * The result is exposed through Tests.
 */
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Immittance.DataController.Interface.Reflex;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.MeasurementSettings.Interface;

namespace IxbeVel.Immittance.Presentation.Reflex
{
    sealed internal class AlwaysShowSignalTypes
    {
        private readonly List<IReflexTest> _tests;

        internal List<IReflexTest> Tests { get { return _tests; } }

        internal AlwaysShowSignalTypes(List<KeyValuePair<ReflexSignalType, bool>> alwaysShowSignalTypes,
            IGeneralMeasurementSettings generalMs, IReflexController reflexController, ReflexType reflexType)
        {
            _tests = new List<IReflexTest>();

            // With no signal types requested, Tests stays empty and the controller is never
            // queried.
            if (!alwaysShowSignalTypes.Any())
                return;

            // 226 is always present. The general probe tone joins it unless it already is 226 or
            // the reflex type is Decay.
            var defaultProbeToneFrequencyList = new List<int> { 226 };
            if (generalMs.ProbeToneFrequency != 226 && reflexType != ReflexType.Decay)
                defaultProbeToneFrequencyList.Add(generalMs.ProbeToneFrequency);

            // A null TestsToStore yields an empty sequence, so only the defaults remain.
            var existingUniqueProbeToneFrequencyList = reflexController.GetCurrentModel().ReflexTests.GetMatchingTests(t => t.ReflexType == reflexType).TestsToStore?.Select(t => t.ProbeToneFrequency).Distinct() ?? new List<int>();

            // Union drops duplicates and keeps the defaults first. For example, general 1000 with
            // stored {226, 678} gives {226, 1000, 678}.
            var existingDefaultProbeToneFrequencyList = defaultProbeToneFrequencyList.Union(existingUniqueProbeToneFrequencyList).ToList();

            foreach (var signalType in alwaysShowSignalTypes)
            {
                foreach (var probeToneFrequency in existingDefaultProbeToneFrequencyList)
                {
                    // Each pair is right then left, crossed output, number 0. Two signal types
                    // over three frequencies give 12 tests.
                    var test1 = new ReflexTest(0, Ear.Right, reflexType) { ProbeToneFrequency = probeToneFrequency, StimulusType = signalType.Key, StimulusOutput = StimulusOutput.Crossed };
                    var test2 = new ReflexTest(0, Ear.Left, reflexType) { ProbeToneFrequency = probeToneFrequency, StimulusType = signalType.Key, StimulusOutput = StimulusOutput.Crossed };

                    _tests.Add(test1);
                    _tests.Add(test2);
                }
            }
        }
    }
}
