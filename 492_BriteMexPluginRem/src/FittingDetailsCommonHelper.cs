using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Plugin.Rem.DataTypes;
using IxbeVel.MeasurementMetaData.Interface;
using Types = BriteMex.Plugin.Rem.Types;

namespace BriteMex.Plugin.Rem
{
    /// <summary>
    /// Class to provide the parameters representing the data in Value Reference Depository (VRD)
    /// in order to avoid repeating querying of the data from VRD.
    /// </summary>
    public class FittingDetailsCommonHelper : IFittingDetailsCommon
    {
        /// <summary>
        /// Snapshot of the fitting details taken once; every property except ClientGender has a
        /// private setter, so only ClientGender can change after construction.
        /// </summary>
        public FittingDetailsCommonHelper(
            AppliedReurType appliedReur,
            AppliedRecdType appliedRecd,
            Types.FittingMode fittingMode,
            TCouplerType couplerType,
            TFittingRule fittingRule,
            string ruleName,
            Gender clientgender)
        {
            // Each argument is stored as given with no null or range check, so a null ruleName
            // stays null and must be handled by readers.
            AppliedReur = appliedReur;
            AppliedRecd = appliedRecd;
            FittingMode = fittingMode;
            CouplerType = couplerType;
            FittingRule = fittingRule;
            RuleName = ruleName;
            ClientGender = clientgender;
        }

        /// <summary>
        /// Unlike the other properties this one is publicly settable, so callers may change the
        /// gender after construction.
        /// </summary>
        public Gender ClientGender { get; set; }

        /// <summary>
        /// REURType to determine if REUR is applied and to where it is apllied.
        /// </summary>
        public AppliedReurType AppliedReur { get; private set; }

        /// <summary>
        /// RECDType to determine if RECD is applied and to where it is applied.
        /// </summary>
        public AppliedRecdType AppliedRecd { get; private set; }

        /// <summary>
        /// FittingMethod to determine which fitting method is being used.
        /// </summary>
        public Types.FittingMode FittingMode { get; private set; }

        /// <summary>
        /// After Rule has been applied, there may be a different coupler applied.
        /// </summary>
        public TCouplerType CouplerType { get; private set; }

        /// <summary>
        /// The fitting rule as an enum value; RuleName carries the display name separately, so the
        /// two can disagree if callers pass mismatched values.
        /// </summary>
        public TFittingRule FittingRule { get; private set; }

        /// <summary>
        /// Name of the rule used.
        /// </summary>
        public string RuleName { get; private set; }
    }
}
