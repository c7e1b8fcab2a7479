/*
 * Declares five read-write bool switches, one for each overlay: normative data, noise floor, one
 * and two standard deviations, and internal noise level.
 */
#region Using directives

#endregion // Using directives

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    public interface IOaeOverlaySelection
    {
        bool NormativeData
        {
            get;
            set;
        }

        bool NoiseFloor
        {
            get;
            set;
        }

        bool OneStandardDeviation
        {
            get;
            set;
        }

        bool TwoStandardDeviation
        {
            get;
            set;
        }

        bool InternalNoiseLevel
        {
            get;
            set;
        }
    }
}
