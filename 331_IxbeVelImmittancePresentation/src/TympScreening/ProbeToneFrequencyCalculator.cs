/*
 * Chooses the probe tone frequency for the current tymp. It takes the highest frequency among the
 * included tests in scope, or the general measurement setting when no test qualifies. In binaural
 * view, all included tests are in scope. They are also all in scope when one ear's highest tone is
 * the default and the other ear's is higher. Otherwise only tests for the selected ear count.
 */
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;

namespace IxbeVel.Immittance.Presentation.TympScreening
{
    internal sealed class ProbeToneFrequencyCalculator
    {
        private const int DefaultProbeToneFrequency = 226;

        private readonly ITympReadModel _currentTymp;
        private readonly IGeneralMeasurementSettings _generalMs;
        private readonly ITympScreeningViewOptions _tympScreeningVo;

        internal ProbeToneFrequencyCalculator(ITympReadModel currentTymp, IGeneralMeasurementSettings generalMs, ITympScreeningViewOptions tympScreeningVo)
        {
            _currentTymp = currentTymp;
            _generalMs = generalMs;
            _tympScreeningVo = tympScreeningVo;
        }

        internal int GetProbeToneFrequency()
        {
            var tests = GetTestsForProbeToneFrequencyCalculation();

            // For example, tests at 226 and 1000 give 1000, while an empty list falls back to the
            // general setting.
            return (tests.Count == 0) ? _generalMs.ProbeToneFrequency : tests.Max(t => t.ProbeToneFrequency);
        }

        private List<ITympTest> GetTestsForProbeToneFrequencyCalculation()
        {
            // A missing model or test list yields an empty list, which leads to the
            // general-setting fallback.
            if (_currentTymp == null || _currentTymp.Tests == null)
            {
                return new List<ITympTest>();
            }

            // Excluded tests never take part in the choice.
            var tests = _currentTymp.Tests.Where(t => t.Included).ToList();

            if (_tympScreeningVo.UseBinauralView) return tests;

            if ((ShouldWeReturnAllTests(tests))) return tests;

            // An ear with no included tests yields an empty list here, so the general setting is
            // used.
            return tests.Where(t => t.Ear == _generalMs.Ear).ToList();
        }

        private static bool ShouldWeReturnAllTests(List<ITympTest> tests)
        {
            var right = tests.Where(t => t.Ear == Ear.Right).OrderBy(t => t.ProbeToneFrequency).LastOrDefault();
            // The value -10 marks an ear with no included test; it neither equals nor exceeds 226,
            // so that ear never makes the check pass.
            var rightFrequency = right == null ? -10 : right.ProbeToneFrequency;
            var left = tests.Where(t => t.Ear == Ear.Left).OrderBy(t => t.ProbeToneFrequency).LastOrDefault();
            var leftFrequency = left == null ? -10 : left.ProbeToneFrequency;

            // For example, right at 226 and left at 1000 returns true, so 1000 is shown for either
            // ear. Right at 226 with no left test returns false.
            return (rightFrequency == DefaultProbeToneFrequency && leftFrequency > DefaultProbeToneFrequency)
                   || (leftFrequency == DefaultProbeToneFrequency && rightFrequency > DefaultProbeToneFrequency);
        }
    }
}
