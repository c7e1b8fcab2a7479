using BriteMex.Utility;
using BriteMex.Plugin.Hit.Common;

namespace BriteMex.Plugin.Hit.Logic
{
    /// <summary>
    /// This enumaration is used to identify what the users answer regarding precondition for a test
    /// </summary>
    public enum PrecondAnswer
    {
        Fulfilled,
        SkipAll,
        FulfilledAndDone,
        /// <summary>
        /// NoAnswer comes last, so it is the highest value and the other answers keep their
        /// positions.
        /// </summary>
        NoAnswer
    }

    /// <summary>
    /// This enumaration is used to identify what the users answer regarding ref test gain
    /// </summary>
    public enum RefTestGainAnswer
    {
        Complete,
        Cancel,
        /// <summary>
        /// NoAnswer means the user made no choice, which is different from an explicit Cancel.
        /// </summary>
        NoAnswer,
        // names the test screen (441) uses
        Ok = Complete,
        Abort = Cancel
    }
}
