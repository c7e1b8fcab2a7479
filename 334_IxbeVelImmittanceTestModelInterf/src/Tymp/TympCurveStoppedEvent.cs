using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.TestModel.Interface.Tymp
{
    /// <summary>
    /// HighSpeedWarning defaults to false when it is not given; IsComplete (true unless given) tells
    /// a completed sweep from an aborted one.
    /// </summary>
    public sealed class TympCurveStoppedEvent : IxbeVel.Immittance.Interface.EventBase<AggregateId>
    {
        public TympCurveStoppedEvent(AggregateId id, bool highSpeedWarning = false, bool isComplete = true) : base(id)
        {
            HighSpeedWarning = highSpeedWarning;
            IsComplete = isComplete;
        }

        public bool HighSpeedWarning { get; private set; }

        public bool IsComplete { get; private set; }

    }
}
