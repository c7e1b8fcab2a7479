/*
 * Interface with one writable DisableEverythingExceptStop flag; unlike the reflex ipsi panel
 * interfaces, it is registered as ISingletonInScopeDependency.
 */
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.Presentation.Interface
{
    public interface ISequencePlayPanelVm : ISingletonInScopeDependency
    {
        bool DisableEverythingExceptStop { get; set; }
    }
}
