/*
 * Groups four tone audiogram curves into one mutable holder: an HTL and a UCL curve for each of
 * the left and right ears. The constructor sets all four, and each property reads or replaces its
 * own backing field without any checks.
 */
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Vsm.VsmTypes;

namespace BriteMex.Plugin.Vsm.Data.StateStore
{
    public class SimulatorAudiogram
    {
        /// <summary>
        /// Arguments are stored as given, with no null check. All four share one type, so passing
        /// them out of the order left HTL, left UCL, right HTL, right UCL still compiles.
        /// </summary>
        public SimulatorAudiogram(IToneAudiogramCurve htlLeft, IToneAudiogramCurve uclLeft,
            IToneAudiogramCurve htlRight, IToneAudiogramCurve uclRight)
        {
            HtlLeft = htlLeft;
            UclLeft = uclLeft;
            HtlRight = htlRight;
            UclRight = uclRight;
        }

        public IToneAudiogramCurve HtlLeft
        {
            get { return htlLeft; }
            set { htlLeft = value; }
        }
        public IToneAudiogramCurve UclLeft
        {
            get { return uclLeft; }
            set { uclLeft = value; }
        }
        public IToneAudiogramCurve HtlRight
        {
            get { return htlRight; }
            set { htlRight = value; }
        }
        public IToneAudiogramCurve UclRight
        {
            get { return uclRight; }
            set { uclRight = value; }
        }

        private IToneAudiogramCurve htlLeft;
        private IToneAudiogramCurve uclLeft;
        private IToneAudiogramCurve htlRight;
        private IToneAudiogramCurve uclRight;
    }
}
