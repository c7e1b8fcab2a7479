/*
 * Extends the button configuration with read-only DPIO settings: minimum, maximum and step for L1
 * and L2, one frequency, a sweep direction and per-point acceptance criteria. Only Title and
 * ActiveInSequence from the base can be set.
 */
#region Using directives

using BriteMex.Plugin.Oae.Common.Types;

#endregion // Using directives

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    /// <summary>
    /// Interface for the button config of the DPIO measurement
    /// </summary>
    public interface IDpIoButtonConfig : IButtonConfig
    {
        #region Properties

        int L1Minimum
        {
            get;
        }

        int L1Maximum
        {
            get;
        }

        int L2Minimum
        {
            get;
        }

        int L2Maximum
        {
            get;
        }

        int L1Step
        {
            get;
        }

        int L2Step
        {
            get;
        }

        double Frequency
        {
            get;
        }

        SweepDirection SweepDirection
        {
            get;
        }

        /// <summary>
        /// This is the same criteria type that the DPOAE button interface exposes.
        /// </summary>
        IAcceptanceCriteriaPoint AcceptanceCriteriaPoint
        {
            get;
        }
        #endregion // Properties
    }
}
