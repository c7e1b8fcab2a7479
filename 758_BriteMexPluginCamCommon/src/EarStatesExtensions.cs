using System;

namespace BriteMex.Plugin.Cam.Common
{
    public static class EarStatesExtensions
    {
        /// <summary>
        /// Left for Right and Right for Left; the images of one ear move to the other with it.
        /// </summary>
        public static EarStates GetOtherSide(this EarStates side)
        {
            switch (side)
            {
                case EarStates.Left:
                    return EarStates.Right;
                case EarStates.Right:
                    return EarStates.Left;
                default:
                    throw new ArgumentOutOfRangeException("side");
            }
        }
    }
}
