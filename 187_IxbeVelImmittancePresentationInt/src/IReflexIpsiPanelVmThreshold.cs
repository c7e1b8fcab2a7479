/*
 * Interface exposing one writable DisableEverythingExceptStop flag, the same single member as the
 * decay and latency variants.
 */
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.Presentation.Interface
{
    public interface IReflexIpsiPanelVmThreshold : IDependency
    {
        bool DisableEverythingExceptStop { get; set; }
    }
}
