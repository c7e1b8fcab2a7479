/*
 * Constants for callback attribute arguments: concurrent callbacks, no synchronization-context
 * marshalling, and exception details in faults.
 */
using System.ServiceModel;
using System.ServiceModel.Description;

namespace BriteMex.Plugin.Oae.WcfUtility
{
    public class DefaultCallbackBehavior
    {
        public const ConcurrencyMode ConcurrencyMode_ = ConcurrencyMode.Multiple;
        public const bool UseSynchronizationContext = false;
        public const bool IncludeExceptionDetailInFaults = true;
    }
}
