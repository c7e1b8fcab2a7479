using BriteMex.LowLevelUtility;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>Enum helpers of the loudness scaling views.</summary>
    internal static class EnumHelper
    {
        /// <summary>The other ear: Left for Right, Right for Left.</summary>
        public static RightLeft GetOtherSide(RightLeft side)
        {
            return side == RightLeft.Left ? RightLeft.Right : RightLeft.Left;
        }
    }
}
