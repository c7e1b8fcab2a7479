/*
 * Interface exposing one writable DisableEverythingExceptStop flag, the same single member as the
 * latency and threshold variants.
 */
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.Presentation.Interface
{
    public interface IReflexIpsiPanelVmDecay: IDependency
    {
        bool DisableEverythingExceptStop { get; set; }
    }
}
