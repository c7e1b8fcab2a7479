/*
 * Dependency interface that converts one raw action record into an impedance session object.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Solnotia.SyraRix.Interface;
using BriteMex.Data.Impedance100_3;

namespace IxbeVel.Immittance.ActionDeserializer.Interface
{
    public interface IImmittanceActionDeserializer : IDependency
    {
        ImpedanceSession Deserialize(ISolnotiaActionData action);
    }
}
