/*
 * Model adaptor fixed to tymp ids and marked as a plain dependency, adding a flag for sequence
 * measurement.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.DataModel.Interface.Tymp;

namespace IxbeVel.Immittance.DataController.Interface.Tymp
{
    public interface ICurrentTympAdaptor : ICurrentModelAdaptor<TympId>, IDependency
    {
        void SetMeasurementInfo(bool isSequence);
    }
}
