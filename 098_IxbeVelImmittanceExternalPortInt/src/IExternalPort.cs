/*
 * Commands an external caller can issue: open device selection, or activate tymp screening, reflex
 * threshold or reflex decay.
 */
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.ExternalPort.Interface
{
    public interface IExternalPort : ISingletonInScopeDependency
    {
        void OpenDeviceSelection();
        void ActivateTympScreening();
        void ActivateReflexThreshold();
        void ActivateReflexDecay();
    }
}
