/*
 * Command to the measurement handler saying whether to resume a paused measurement.
 */
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.TestModel.Interface
{
    public class ResumeMeasurementCommand : IxbeVel.Immittance.Interface.CommandBase<MeasurementHandlerId>
    {
        public bool Resume { get; private set; }
        public bool IsHighSoundPause { get; private set; }
        /// <summary>
        /// IsHighSoundPause defaults to true when omitted, so callers must pass false explicitly to
        /// clear it.
        /// </summary>
        public ResumeMeasurementCommand(TransactionId transactionId, MeasurementHandlerId aggregateId, bool resume, bool isHighSoundPause = true)
            : base(transactionId, aggregateId)
        {
            Resume = resume;
            IsHighSoundPause = isHighSoundPause;
        }
    }
}
