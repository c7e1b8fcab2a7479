using System.Collections.Generic;
using System.Linq;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Audiotrail.Interface;
using BriteMex.Plugin.Aud.AudioTrailFinder;

namespace BriteMex.Plugin.Aud.HughsonWestlakeValidator
{
    /// <summary>How the Hughson-Westlake procedure ended at one frequency.</summary>
    public enum HughsonWestLakeState
    {
        NotCompleted,
        Aborted,
        CompletedRangeLower,
        CompletedRangeUpper,
        CompletedExtendedLower,
        CompletedExtendedUpper,
        CompletedMaxLevelLower,
        CompletedMaxLevelUpper
    }

    /// <summary>A frequency of an audiogram with the state its Hughson-Westlake procedure reached.</summary>
    public interface ITonePointWithHwlState
    {
        int Frequency { get; }
        HughsonWestLakeState HughsonWestLakeState { get; }
    }

    public class TonePointWithHwlState : ITonePointWithHwlState
    {
        public TonePointWithHwlState(int frequency, HughsonWestLakeState state)
        {
            Frequency = frequency;
            HughsonWestLakeState = state;
        }

        public int Frequency { get; private set; }
        public HughsonWestLakeState HughsonWestLakeState { get; private set; }
    }

    /// <summary>
    /// Checks from the trail that each stored threshold was found the Hughson-Westlake way: the
    /// stored level got responses on at least 2 of at most 3 ascending presentations (a
    /// presentation louder than the one before). Lower: the threshold was approached from below
    /// only; Upper: a descending response run reached it too; MaxLevel: stored at the highest
    /// level presented without responses enough to be a threshold. Points stored without any
    /// presentation are not Hughson-Westlake points and are left out.
    /// </summary>
    public static class HughsonWestlakeTrailValidator
    {
        public static IList<ITonePointWithHwlState> Validate(RightLeft ear, ITrailMark[] trail, Transducer transducer)
        {
            var result = new List<ITonePointWithHwlState>();
            if (trail == null)
                return result;

            Routing routing = TrailWalker.ToRouting(ear);
            var frequencies = trail.OfType<StoreTonePointTrailMark>()
                                   .Where(m => m.Ear == routing && m.StimulusTransducer == transducer)
                                   .Select(m => m.Frequency).Distinct();

            foreach (int frequency in frequencies)
            {
                StoreTonePointTrailMark stored = TrailWalker.GetLastStoredPoint(trail, routing, frequency, transducer);
                int storeIndex = System.Array.LastIndexOf(trail, stored);
                var presentations = TrailWalker.GetPresentations(trail.Take(storeIndex), transducer)
                                               .Where(p => p.Ear == routing && p.Frequency == frequency).ToList();
                if (presentations.Count == 0)
                    continue;

                result.Add(new TonePointWithHwlState(frequency, Evaluate(presentations, stored.StimulusLevel)));
            }

            return result;
        }

        private static HughsonWestLakeState Evaluate(IList<Presentation> presentations, double threshold)
        {
            int ascendingAtThreshold = 0;
            int ascendingResponsesAtThreshold = 0;
            bool descendingResponseAtThreshold = false;

            for (int ix = 0; ix < presentations.Count; ix++)
            {
                var p = presentations[ix];
                if (p.Level != threshold)
                    continue;
                bool ascending = ix > 0 && presentations[ix - 1].Level < p.Level;
                if (ascending)
                {
                    ascendingAtThreshold++;
                    if (p.Responded)
                        ascendingResponsesAtThreshold++;
                }
                else if (p.Responded)
                {
                    descendingResponseAtThreshold = true;
                }
            }

            if (ascendingResponsesAtThreshold >= 2 && ascendingAtThreshold <= 3)
                return descendingResponseAtThreshold ? HughsonWestLakeState.CompletedRangeUpper : HughsonWestLakeState.CompletedRangeLower;
            if (ascendingResponsesAtThreshold >= 2)
                return descendingResponseAtThreshold ? HughsonWestLakeState.CompletedExtendedUpper : HughsonWestLakeState.CompletedExtendedLower;

            double maxLevel = presentations.Max(p => p.Level);
            if (threshold >= maxLevel && !presentations.Any(p => p.Level == maxLevel && p.Responded))
                return descendingResponseAtThreshold ? HughsonWestLakeState.CompletedMaxLevelUpper : HughsonWestLakeState.CompletedMaxLevelLower;

            // presented, but the threshold level was left before two ascending responses
            return presentations.Last().Level != threshold ? HughsonWestLakeState.Aborted : HughsonWestLakeState.NotCompleted;
        }
    }
}
