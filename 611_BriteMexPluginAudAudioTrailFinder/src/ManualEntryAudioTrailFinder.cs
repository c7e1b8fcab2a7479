using System.Linq;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Audiotrail.Interface;

namespace BriteMex.Plugin.Aud.AudioTrailFinder
{
    /// <summary>
    /// Tells whether a stored point was entered by hand: no tone was presented to that ear at that
    /// frequency with that transducer before the point was stored.
    /// </summary>
    public static class ManualEntryAudioTrailFinder
    {
        /// <summary>
        /// True when the trail stores a point for the ear and frequency that no presentation
        /// preceded. A trail without such a stored point (or no trail) finds nothing: false.
        /// The test mode names the measurement asked about (threshold search or UCL); the trail
        /// marks the audiometer mode, so both look for the stored tone points.
        /// </summary>
        public static bool Validate(RightLeft ear, ITrailMark[] trail, int frequency, TestMode testMode, Transducer transducer)
        {
            if (trail == null || trail.Length == 0)
                return false;

            Routing routing = TrailWalker.ToRouting(ear);
            StoreTonePointTrailMark stored = TrailWalker.GetLastStoredPoint(trail, routing, frequency, transducer);
            if (stored == null)
                return false;

            int storeIndex = System.Array.LastIndexOf(trail, stored);
            var before = trail.Take(storeIndex);
            return !TrailWalker.GetPresentations(before, transducer).Any(p => p.Ear == routing && p.Frequency == frequency);
        }
    }
}
