using BriteMex.Plugin.Hit.Common;

namespace BriteMex.Plugin.Hit.Logic
{
    /// <summary>
    /// The value that marks a measurement value as not measured (the hardware's bad number), so
    /// that CommonConstants.IsNotANumber recognises it.
    /// </summary>
    public static class Nonsense
    {
        public const double value = CommonConstants.NotANumber;
    }
}
