/*
 * A reflex read model keyed by ReflexId and DateTime whose data items are lists of ReflexTest,
 * adding collections of reflex tests and thresholds.
 */
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
    public interface IReflexReadModel : IImmittanceReadModel<IReflexTest, ReflexId, System.DateTime, System.Collections.Generic.List<ReflexTest>>
    {
        IReflexTests ReflexTests { get; }
        IReflexThresholds ReflexThresholds { get; }
    }
}
