using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Solnotia.SyraRix.Interface;
using BriteMex.Data.RemHit.Rem200_7XML;

namespace IxbeVel.Pmm.ActionDeserializer.Interface
{
    /// <summary>
    /// Reads the REM session of a stored Pmm action, in the current XML format; null when the
    /// action holds none.
    /// </summary>
    public interface IPmmActionDeserializer : IDependency
    {
        RemSession Deserialize(ISolnotiaActionData action);
    }
}
