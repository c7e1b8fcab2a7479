/*
 * Declares the adaptor to the current ETFP model, keyed by ETFPId and registered as a dependency.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.DataModel.Interface.ETFP;

namespace IxbeVel.Immittance.DataController.Interface.ETFP
{
    public interface ICurrentETFPAdaptor : ICurrentModelAdaptor<ETFPId>, IDependency
    {
    }
}
