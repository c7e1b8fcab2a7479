/*
 * Interface pairing a writable DisableEverythingExceptStop flag with a get-only
 * ShowMeasurementButtons, registered through IDependency.
 */
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.Presentation.Interface.TympScreening
{
    public interface ITympButtonPanelVm : IDependency
    {
        bool DisableEverythingExceptStop { get; set; }
        bool ShowMeasurementButtons { get; }
    }
}
