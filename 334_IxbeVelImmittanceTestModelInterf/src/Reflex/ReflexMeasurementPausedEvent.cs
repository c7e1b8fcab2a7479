/*
 * Immutable event reporting that the reflex measurement on the identified aggregate paused, with a
 * level value stored as a double.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.TestModel.Interface.Reflex
{
    public sealed class ReflexMeasurementPausedEvent
    {
        public ReflexMeasurementPausedEvent(AggregateId id, double level)
        {
            Id = id;
            Level = level;
        }

        public double Level { get; private set; }
        public AggregateId Id { get; private set; }
    }
}
