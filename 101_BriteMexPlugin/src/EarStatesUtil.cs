using System;

namespace BriteMex.Plugin
{
    /// <summary>
    /// Utilities to work with the <see cref="EarStates" /> enum.
    /// </summary>
    public static class EarStatesUtil
    {
        /// <summary>
        /// Throws an <see cref="ArgumentOutOfRangeException" /> if the given <paramref name="side" /> is not either 
        /// <see cref="EarStates.Right" /> or <see cref="EarStates.Left" />.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <exception cref="ArgumentOutOfRangeException">If the given <paramref name="side" /> is not either 
        /// <see cref="EarStates.Right" /> or <see cref="EarStates.Left" />.</exception>
        public static void ThrowExceptionIfNotRightOrLeft(EarStates side)
        {
            // Any value other than Right or Left throws, including None, Undefined, Both and
            // numeric values cast to EarStates.
            if (side != EarStates.Right && side != EarStates.Left)
            {
                throw new ArgumentOutOfRangeException("The side must be either right or left!");
            }
        }
    }
}
