/*
 * A tymp read model that adds the next curve number and a lookup of the ear for a given curve
 * number.
 */
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    public interface ITympReadModel : IImmittanceReadModel<ITympTest, TympId, System.DateTime, System.Collections.Generic.List<TympTest>>
    {
        int NextCurveNumber { get; }
        Ear GetEar(int curveNumber);
    }
}
