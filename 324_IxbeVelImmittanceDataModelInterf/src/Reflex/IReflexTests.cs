/*
 * A cloneable list of reflex tests with queries over it: the tests to store, a threshold lookup
 * returning Maybe, a partition by probe tone frequency and ear, infos per reflex type, and
 * filtering by info or predicate.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
    public interface IReflexTests : IList<IReflexTest>, ICloneable
    {
        List<IReflexTest> TestsToStore { get; }

        Maybe<IReflexTest> GetTestWithThreshold(ReflexTestInfo info);

        List<Tuple<int, Ear, IReflexTests>> GetPartitionByProbeToneFrequencyAndEar();

        List<ReflexTestInfo> GetReflexTestInfos(ReflexType reflexType);

        IReflexTests GetMatchingTests(ReflexTestInfo info);

        IReflexTests GetMatchingTests(Func<IReflexTest, bool> predicate);
    }
}
