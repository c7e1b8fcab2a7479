/*
 * A service, registered as ISingletonInScopeDependency, that selects reflex tests for one ear to
 * present. It returns screening tests, tests of one reflex type, or a single threshold test
 * matched by reflex type, stimulus type, probe tone frequency and stimulus output.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
    public interface IReflexPresentationService : ISingletonInScopeDependency
    {
        List<IReflexTest> GetScreeningTestsForPresentation(IEnumerable<IReflexTest> tests, Ear ear);
        IReflexTest GetThresholdForPresentation(IEnumerable<IReflexTest> tests, Ear ear, ReflexType testType, ReflexSignalType stimulusType, int probeToneFrequency, StimulusOutput stimulusOutput);
        List<IReflexTest> GetTestsForPresentation(IEnumerable<IReflexTest> tests, Ear ear, ReflexType testType);
    }
}
