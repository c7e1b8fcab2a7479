/*
 * Groups reflex tests under a five-part key made of ear, probe tone frequency, stimulus output,
 * stimulus type and reflex type. Static helpers compare tests through that key, clear threshold
 * statuses on matching tests, and remove matching tests. FixThresholdStatus repairs a list so that
 * at most one test per key keeps a status.
 */
using System;
using System.Collections.Generic;
using NorsaVel.Utilities;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using Ear = IxbeVel.Immittance.Interface.Ear;
using ReflexType = IxbeVel.Immittance.Interface.ReflexType;

namespace IxbeVel.Immittance.DataModel.Reflex
{
    public static class ReflexThresholdSelector
    {
        public static bool HasSameKey(this ReflexTest a, ReflexTest b)
        {
            // Builds a key from b and then one from a, so each call creates two key objects.
            return HasSameKey(a, new ReflexThresholdKey(b));
        }

        public static bool HasSameKey(this ReflexTest a, ReflexThresholdKey kb)
        {
            var ka = new ReflexThresholdKey(a);
            return ka.Equals(kb);
        }

        public static void ClearThresholdStatus(List<ReflexTest> tests, ReflexThresholdKey key)
        {
            foreach (var reflexTest in tests)
            {
                // Only the status is reset; the tests stay in the list.
                if (reflexTest.ThresholdStatus != ThresholdStatus.None && HasSameKey(reflexTest, key))
                    reflexTest.ThresholdStatus = ThresholdStatus.None;
            }
        }

        public static void ClearOtherThresholdStatus(IList<ReflexTest> tests, ReflexTest test)
        {
            var key = new ReflexThresholdKey(test);
            foreach (var reflexTest in tests)
            {
                // Reference inequality lets the given test keep its status even though its own key
                // matches.
                if (reflexTest.ThresholdStatus != ThresholdStatus.None && reflexTest != test && HasSameKey(reflexTest, key))
                    reflexTest.ThresholdStatus = ThresholdStatus.None;
            }
        }
        public static void RemoveTestsWithKey(IList<ReflexTest> tests, ReflexThresholdKey key)
        {
            // Iterates over a copy, because removing from the list that is being enumerated would
            // break the enumeration.
            foreach (var reflexTest in new List<ReflexTest>(tests))
            {
                if (HasSameKey(reflexTest, key))
                {
                    tests.Remove(reflexTest);
                }
            }
        }

        /// <summary>
        /// Walks the list in order and keeps, per key, the test that currently wins in a
        /// dictionary. When a second test with the same key also has a status, one of the two keeps
        /// it and the other is set to None. Returns true if any such conflict was found.
        /// </summary>
        public static bool FixThresholdStatus(IList<ReflexTest> tests)
        {
            var hadErrors = false;
            var dict = new Dictionary<ReflexThresholdKey, ReflexTest>();
            foreach (var reflexTest in tests)
            {
                if (reflexTest.ThresholdStatus != ThresholdStatus.None)
                {
                    ReflexTest previousTest;
                    var key = new ReflexThresholdKey(reflexTest);
                    if (dict.TryGetValue(key, out previousTest))
                    {
                        hadErrors = true;
                        bool isThreshold;
                        // A status for which IsThreshold is true beats one for which it is false.
                        // Between two threshold statuses the lower level wins: 90 and 85 dB keep
                        // 85. Between two non-threshold statuses the higher level wins: 90 and 85
                        // keep 90. On equal levels the earlier test wins.
                        if (!reflexTest.ThresholdStatus.IsThreshold() && previousTest.ThresholdStatus.IsThreshold())
                            isThreshold = false;
                        else if (reflexTest.ThresholdStatus.IsThreshold() && !previousTest.ThresholdStatus.IsThreshold())
                            isThreshold = true;
                        else if (reflexTest.ThresholdStatus.IsThreshold())
                            isThreshold = reflexTest.StimulusLevel < previousTest.StimulusLevel;
                        else
                            isThreshold = reflexTest.StimulusLevel > previousTest.StimulusLevel;
                        if (isThreshold)
                        {
                            // The winner replaces the dictionary entry, so later tests with this
                            // key are compared against it.
                            dict[key] = reflexTest;
                            previousTest.ThresholdStatus = ThresholdStatus.None;
                        }
                        else
                        {
                            reflexTest.ThresholdStatus = ThresholdStatus.None;
                        }
                    }
                    else
                    {
                        dict.Add(key, reflexTest);
                    }
                }
            }
            return hadErrors;
        }
    }

    /// <summary>
    /// Key values are copied from the test at construction and are never changed afterwards.
    /// </summary>
    public class ReflexThresholdKey : EquatableObject<ReflexThresholdKey>
    {
        public ReflexThresholdKey(IReflexTest test)
        {
            Ear = test.Ear;
            ProbeToneFrequency = test.ProbeToneFrequency;
            StimulusOutput = test.StimulusOutput;
            StimulusType = test.StimulusType;
            ReflexType = test.ReflexType;
        }

        public int ProbeToneFrequency { get; private set; }
        public StimulusOutput StimulusOutput { get; private set; }
        public ReflexSignalType StimulusType { get; private set; }
        public ReflexType ReflexType { get; private set; }
        public Ear Ear { get; private set; }

        protected override bool Immutable 
        { 
            get { return true; }
        }

        protected override IEnumerable<object> Reflect()
        {
            // These values are what the key hands to its base class for comparison; adding or
            // removing one changes which tests count as the same key.
            return new List<object>{ Ear, ProbeToneFrequency, StimulusOutput, StimulusType, ReflexType };
        }
    }
}
