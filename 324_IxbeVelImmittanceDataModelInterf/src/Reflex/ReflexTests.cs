/*
 * Read-only collection that holds TypedClone results of the reflex tests it is given and answers
 * queries over them. Every query that returns a new ReflexTests passes its tests through
 * TypedClone again. The queries pick the tests to store, find a matching test with a threshold,
 * partition tests by probe-tone frequency and ear, and filter tests by info or by predicate.
 * ScreeningTestComparer decides which screening test is kept for each signal type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.Utility;
using StimulusOutput = IxbeVel.Immittance.Interface.Reflex.StimulusOutput;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
    public class ReflexTests : ReadOnlyCollection<IReflexTest>, IReflexTests
    {
        /// <summary>
        /// Two constructors are needed because an IList of ReflexTest does not convert to an IList
        /// of IReflexTest. Both store what TypedClone returns for each test.
        /// </summary>
        public ReflexTests(IList<IReflexTest> reflexTests) : base(CloneMethod(reflexTests)) { }
        public ReflexTests(IList<ReflexTest> reflexTests) : base(CloneMethod(reflexTests)) { }

        public object Clone()
        {
            // The collection itself is passed as the list, so every test is cloned once more into
            // the new collection.
            return new ReflexTests(this);
        }

        private static List<IReflexTest> CloneMethod(IList<IReflexTest> reflexTests)
        {
            // A null list or a null element throws; an empty list gives an empty collection.
            var clones = new List<IReflexTest>();
            foreach (var test in reflexTests)
            {
                clones.Add(test.TypedClone());
            }
            return clones;
        }

        private static List<IReflexTest> CloneMethod(IList<ReflexTest> reflexTests)
        {
            var clones = new List<IReflexTest>();
            foreach (var test in reflexTests)
            {
                clones.Add(test.TypedClone());
            }
            return clones;
        }

        /// <summary>
        /// Gets the tests that are stored to DB.
        /// Needed to exclude screenings that are not the loudest.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public List<IReflexTest> TestsToStore
        {
            // Trace: with the finished tests Stimulus A at 10:00, Screening B at 10:05 and
            // Screening B at 10:10 of one signal type, the result is A followed by the 10:10
            // screening.
            get
            {
                // Select tests with ReflexType that is not Screening.
                var newTests = (from test in this
                                where test.ReflexType != ReflexType.Screening
                                select test).ToList();

                // Select the loudest screening for each signal type.
                newTests.AddRange(this.GetLoudestScreeningTests);

                // Running tests are removed only after the screening choice. If a screening of
                // some signal type is still running, that screening is the one chosen, so the type
                // ends up with no screening in the result.
                return (from test in newTests                        
                        where test.IsRunning == false
                        orderby test.MeasurementStart
                        select test).ToList(); 
            }
        }

        public Maybe<IReflexTest> GetTestWithThreshold(ReflexTestInfo info)
        {
            // Returns the first matching test, in collection order, whose ThresholdStatus is not
            // None; otherwise it returns a Maybe made with no value.
            return GetTestWithThreshold(Items, info);
        }

        internal static Maybe<IReflexTest> GetTestWithThreshold(IEnumerable<IReflexTest> tests, ReflexTestInfo info)
        {
            var matchingTest = GetThresholdStatusOfMatchingTests(
                tests.Where(test => Matches(test, info)));

            if (matchingTest != null &&
                matchingTest.ThresholdStatus != ThresholdStatus.None)
            {
                return new Maybe<IReflexTest>(matchingTest);
            }
            else
            {
                return new Maybe<IReflexTest>();
            }
        }

        public static IReflexTest GetThresholdStatusOfMatchingTests(IEnumerable<IReflexTest> matchingTests)
        {
            // Returns null when no test has a status other than None, which includes an empty
            // sequence.
            return matchingTests.FirstOrDefault(test =>
                test.ThresholdStatus != ThresholdStatus.None);
        }

        internal static bool Matches(IReflexTest test, ReflexTestInfo info)
        {
            var isIpsiTest = test.StimulusOutput == StimulusOutput.Ipsilateral;

            // info.IsRed must equal whether the test's ear is Right, and info.IsIpsi must equal
            // whether its output is Ipsilateral. Only Stimulus-type tests can match, whatever
            // info.ReflexType holds.
            return (test.Ear == Immittance.Interface.Ear.Right) == info.IsRed &&
                   test.ReflexType == ReflexType.Stimulus &&
                   test.ProbeToneFrequency == info.ProbeToneFrequency &&
                   test.StimulusType == info.StimulusType &&
                   isIpsiTest == info.IsIpsi;
        }

        /// <summary>
        /// Entries come in the order Enum.GetValues gives, which is sorted by the unsigned
        /// magnitude of the values.
        /// </summary>
        internal List<IReflexTest> GetLoudestScreeningTests
        {
            get
            {
                // Gives at most one test per ReflexSignalType value, and signal types with no
                // screening are skipped. Enum.GetValues lists a value once per name, and the enum
                // has several names for one value, so the values are taken once each.
                return (from ReflexSignalType signalType in Enum.GetValues(typeof(ReflexSignalType)).Cast<ReflexSignalType>().Distinct() 
                        select GetLoudestScreeningTest(this, signalType) into loudestTest
                        where loudestTest != null
                        select loudestTest).ToList();
            }
        }

        private static IReflexTest GetLoudestScreeningTest(IEnumerable<IReflexTest> tests, ReflexSignalType signalType)
        {
            var screeningTestsForSignalType = (from test in tests
                                               where test.ReflexType == ReflexType.Screening &&
                                                     test.StimulusType == signalType
                                               select test).ToList();

            if (!screeningTestsForSignalType.Any())
            {
                return null;
            }

            // The comparer ranks running tests above finished ones, and otherwise later starts
            // above earlier ones. Last therefore picks a running test if there is one, else the
            // latest finished test. OrderBy is stable, so among equal starts the later test in the
            // collection wins.
            return screeningTestsForSignalType.OrderBy(test => test, new ScreeningTestComparer()).Last();
        }

        public List<Tuple<int, Immittance.Interface.Ear, IReflexTests>> GetPartitionByProbeToneFrequencyAndEar()
        {
            // Tuple compares by its items, so Distinct yields one pair for each frequency and ear
            // present. Each partition is a new ReflexTests, so its tests are cloned again.
            return (from probeToneFreqAndEar in (from test in Items
                    select new Tuple<int, Immittance.Interface.Ear>(test.ProbeToneFrequency, test.Ear)).Distinct()
                select GetProbeToneFrequencyAndEarAndTests(probeToneFreqAndEar)).ToList();
        }

        private Tuple<int, Immittance.Interface.Ear, IReflexTests> GetProbeToneFrequencyAndEarAndTests(Tuple<int, Immittance.Interface.Ear> probeToneFreqAndEar)
        {                                              
            var reflexTests =
            new ReflexTests((from test in Items
                         where test.ProbeToneFrequency == probeToneFreqAndEar.Item1 &&
                               test.Ear == probeToneFreqAndEar.Item2
                         select test).ToList());

            return new Tuple<int, Immittance.Interface.Ear, IReflexTests>(probeToneFreqAndEar.Item1, probeToneFreqAndEar.Item2, reflexTests);
        }

        public List<ReflexTestInfo> GetReflexTestInfos(ReflexType reflexType)
        {
            // Yields one info per test, so duplicates stay when several tests share ear,
            // frequency, stimulus type, output side and reflex type.
            return (from test in Items
                    let info = GetInfo(test)
                    where info.ReflexType == reflexType
                    select info).ToList();
        }

        private static ReflexTestInfo GetInfo(IReflexTest test)
        {
            return new ReflexTestInfo(test.Ear == Immittance.Interface.Ear.Right,
                                      test.ProbeToneFrequency,
                                      test.StimulusType,
                                      test.StimulusOutput == StimulusOutput.Ipsilateral,
                                      test.ReflexType);
        }

        public IReflexTests GetMatchingTests(ReflexTestInfo info)
        {
            // Uses the same filter as GetTestWithThreshold but keeps every match, including tests
            // whose ThresholdStatus is None.
            return new ReflexTests((from test in Items
                                    where Matches(test, info)
                                    select test).ToList());
        }

        public IReflexTests GetMatchingTests(Func<IReflexTest,bool> predicate)
        {
            return new ReflexTests((from test in Items
                                    where predicate.Invoke(test)
                                    select test).ToList());
        }

        public override bool Equals(object obj)
        {
            var refObj = obj as ReflexTests;
            // Only another ReflexTests, or a subclass of it, can be equal; the item comparison is
            // left to AreEqual.
            if (refObj == null)
            {
                return false;
            }
            return this.Items.AreEqual(refObj.Items);
        }
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public override int GetHashCode()
        {
            // A constant hash stays consistent with Equals whatever AreEqual compares, but every
            // instance lands in the same bucket of a hash-based collection.
            return 43; // any random number
        }
    }

    /// <summary>
    /// Compares based on MeasurementStart of the test.
    /// </summary>
    public sealed class ScreeningTestComparer : IComparer<IReflexTest>
    {
        /// <summary>
        /// Finished tests sort before running ones, and two tests in the same running state are
        /// compared by MeasurementStart. For example, a finished test at 10:00 against a running
        /// test at 09:00 gives -1.
        /// </summary>
        public int Compare(IReflexTest test1, IReflexTest test2)
        {
            if (test1.IsRunning == false && test2.IsRunning)
            {
                return -1;
            }
            if (test1.IsRunning && test2.IsRunning == false)
            {
                return 1;
            }
            return CompareMeasurementStart(test1, test2);
        }

        private static int CompareMeasurementStart(IReflexTest test1, IReflexTest test2)
        {
            // Compares raw Ticks, so DateTimeKind is ignored; equal ticks give 0.
            if (test1.MeasurementStart.Ticks > test2.MeasurementStart.Ticks)
            {
                return 1;
            }
            if (test2.MeasurementStart.Ticks > test1.MeasurementStart.Ticks)
            {
                return -1;
            }
            return 0;
        }
    }
}
