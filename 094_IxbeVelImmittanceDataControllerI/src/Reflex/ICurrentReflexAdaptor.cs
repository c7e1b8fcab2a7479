/*
 * Model adaptor fixed to reflex ids and marked as a plain dependency, adding a flag for sequence
 * measurement.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.DataModel.Interface.Reflex;

namespace IxbeVel.Immittance.DataController.Interface.Reflex
{
    public interface ICurrentReflexAdaptor : ICurrentModelAdaptor<ReflexId>, IDependency
    {
        void SetMeasurementInfo(bool isSequence);
    }
}
