/*
 * Picks which reflex test results to show for one ear. Tests are filtered by ear and reflex type,
 * and for a threshold also by stimulus type, probe tone frequency and output. They are then sorted
 * by stimulus level, and the lowest-level test with a qualifying status is picked, falling back to
 * the highest-level one. No state is kept between calls.
 */
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;

namespace IxbeVel.Immittance.DataModel.Reflex
{
    [RegisterType(typeof(IReflexPresentationService))]
    public class ReflexPresentationService : IReflexPresentationService, ISingletonInScopeDependency
    {
        public List<IReflexTest> GetScreeningTestsForPresentation(IEnumerable<IReflexTest> tests, Ear ear)
        {
            return GetTestsForPresentation(tests, ear, ReflexType.Screening);
        }

        public IReflexTest GetThresholdForPresentation(IEnumerable<IReflexTest> allTests, Ear ear, ReflexType testType, ReflexSignalType stimulusType, int probeToneFrequency, StimulusOutput stimulusOutput)
        {
            var thresTests = allTests.Where(t => t.Ear == ear && t.ReflexType == testType && t.StimulusType == stimulusType && t.ProbeToneFrequency == probeToneFrequency && t.StimulusOutput == stimulusOutput);

            // An empty match returns null here; without this check, Last() below would throw.
            if (!(thresTests.Any()))
                return null;

            var thresTestsSorted = thresTests.OrderBy(t => t.StimulusLevel);

            // With levels 80, 85 and 90 and statuses Gone, PresenceOfReflex and AbsenceOfReflex,
            // the 85 test wins; if none qualify, the 90 test is returned.
            var thresholdTest = thresTestsSorted.FirstOrDefault(t => t.ThresholdStatus == ThresholdStatus.AbsenceOfReflex || t.ThresholdStatus == ThresholdStatus.PresenceOfReflex);

            return thresholdTest ?? thresTestsSorted.Last();
        }

        public List<IReflexTest> GetTestsForPresentation(IEnumerable<IReflexTest> tests, Ear ear, ReflexType testType)
        {
            var earFilteredTests = tests.Where(t => t.Ear == ear && t.ReflexType == testType);

            // No matches yields an empty list, not null.
            if (!earFilteredTests.Any())
                return earFilteredTests.ToList();

            var testsGroupedByStimulusType = GroupTestsByStimulusType(earFilteredTests);

            var thresholdTests = new List<IReflexTest>();

            foreach (var tGroup in testsGroupedByStimulusType)
            {
                var orderedTests = tGroup.OrderBy(reflexTest => reflexTest.StimulusLevel);
                // Here any status except Gone qualifies, so one test is kept per stimulus type.
                var threshold = orderedTests.FirstOrDefault(t => t.ThresholdStatus != ThresholdStatus.Gone)
                                ?? orderedTests.Last();

                thresholdTests.Add(threshold);
            }

            // Output follows each test's Order, not group order.
            return thresholdTests.OrderBy(test => test.Order).ToList();
        }

        private static IEnumerable<IGrouping<ReflexSignalType, IReflexTest>> GroupTestsByStimulusType(IEnumerable<IReflexTest> tests)
        {
            return tests
                .GroupBy(reflexTest => reflexTest.StimulusType)
                .Select(g => g);
        }
    }
}
