/*
 * Extension helpers for Ear. They return the other ear, choose an EarStates value from an ear and
 * a view mode, and list every Ear value.
 */
using System;
using System.Linq;
using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.Common.Types
{
    public static class EarHelper
    {
        public static Ear GetOppositeEar(this Ear ear)
        {
            switch (ear)
            {
                case Ear.Left:
                    return Ear.Right;
                case Ear.Right:
                    return Ear.Left;
                default:
                    // Any value other than Left or Right, including one cast from an integer,
                    // throws.
                    throw new ArgumentOutOfRangeException(string.Format("{0} not supported", ear));
            }
        }

        
        public static EarStates GetEarstates(this Ear ear, ViewMode viewMode)
        {
            switch (viewMode)
            {
                case ViewMode.Binaural:
                    return EarStates.Binaural;
                default:
                    // Outside Binaural mode only Left gives LeftEar; every other ear value, not
                    // just Right, gives RightEar.
                    switch (ear)
                    {
                        case Ear.Left:
                            return EarStates.LeftEar;
                        default:
                            return EarStates.RightEar;
                    }
            }
        }

        /// <summary>
        /// Built once at type initialization, in the order Enum.GetValues returns, which is by
        /// underlying value.
        /// </summary>
        public static readonly Ear[] EarValues =
            (from object ear in Enum.GetValues(typeof (Ear)) select (Ear)ear).ToArray();
    }
}
