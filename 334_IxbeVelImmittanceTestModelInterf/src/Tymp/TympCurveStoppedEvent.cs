using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.TestModel.Interface.Tymp
{
    /// <summary>
    /// HighSpeedWarning defaults to false when it is not given.
    /// </summary>
    public sealed class TympCurveStoppedEvent : IxbeVel.Immittance.Interface.EventBase<AggregateId>
    {
        public TympCurveStoppedEvent(AggregateId id, bool highSpeedWarning = false) : base(id)
        {
            HighSpeedWarning = highSpeedWarning;
        }

        public bool HighSpeedWarning { get; private set; }

    }
}
