/*
 * Service attribute constants: one shared instance, reentrant calls so operations can invoke
 * client callbacks, and the 131072-item graph limit that ClientBase also uses.
 */
using System.ServiceModel;

namespace BriteMex.Plugin.Oae.WcfUtility
{
    public static class DefaultServiceBehavior
    {
        public const ConcurrencyMode ConcurrencyMode_ = ConcurrencyMode.Reentrant;
        public const InstanceContextMode InstanceContextMode_ = InstanceContextMode.Single;
        public const bool IncludeExceptionDetailInFaults = true;
        public const bool UseSynchronizationContext = false;
        public const int MaxItemsInObjectGraph = 131072; // 2^17
    }
}
