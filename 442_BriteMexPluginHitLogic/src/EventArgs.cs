using BriteMex.Plugin.Hit.Common;

namespace BriteMex.Plugin.Hit.Logic
{
    /// <summary>
    /// Raised by TestHandler.PreconditionRequired before a test whose preconditions (pure-tone
    /// settings, telecoil, RTS output level of the hearing aid) are not fulfilled yet. The handler
    /// shows them to the user and sets Answer; without an answer the queued tests are skipped.
    /// </summary>
    public class PrecondEventArg
    {
        public PrecondEventArg(Preconditions preconditions, HiTestTypes nextTest, bool moreTestsToRun)
        {
            Preconditions = preconditions;
            NextTest = nextTest;
            MoreTestsToRun = moreTestsToRun;
            Answer = PrecondAnswer.NoAnswer;
        }

        /// <summary>
        /// The preconditions the user must fulfil before NextTest runs.
        /// </summary>
        public Preconditions Preconditions { get; private set; }

        /// <summary>
        /// The test that waits for the preconditions.
        /// </summary>
        public HiTestTypes NextTest { get; private set; }

        /// <summary>
        /// True when more tests are queued after NextTest.
        /// </summary>
        public bool MoreTestsToRun { get; private set; }

        public PrecondAnswer Answer { get; set; }
    }

    /// <summary>
    /// Raised by TestHandler.RefTestGainAdjustment while the SPA frequency meter runs: the user
    /// turns the hearing aid's gain until the meter shows SpaFreqMeterRef at the input level
    /// SpaFreqMeterLevel; the handler sets the gain reached (SpaFreqMeterActual) and the Answer.
    /// </summary>
    public class RefTestGainEventArg
    {
        public RefTestGainEventArg(double spaFreqMeterRef, double spaFreqMeterLevel)
        {
            SpaFreqMeterRef = spaFreqMeterRef;
            SpaFreqMeterLevel = spaFreqMeterLevel;
            Answer = RefTestGainAnswer.NoAnswer;
        }

        public double SpaFreqMeterRef { get; private set; }

        public double SpaFreqMeterLevel { get; private set; }

        public double SpaFreqMeterActual { get; set; }

        public RefTestGainAnswer Answer { get; set; }
    }
}
