/*
 * Interface with a writable IsEnabled flag and a get-only ShowReflexButtons, so callers can enable
 * the panel but can only read whether reflex buttons show.
 */
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.Presentation.Interface
{
    public interface IReflexButtonPanelVmScreening : IDependency
    {
        bool IsEnabled { get; set; }
        bool ShowReflexButtons { get; }
    }
}
