/*
 * Interface for a view model that exposes one writable IsEnabled flag and is registered through
 * IDependency.
 */
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.Presentation.Interface
{
    public interface IThresholdMeasurementTypeVm : IDependency
    {
        bool IsEnabled { get; set; }
    }
}
