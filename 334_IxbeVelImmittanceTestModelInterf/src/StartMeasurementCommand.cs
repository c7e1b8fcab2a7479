/*
 * Command telling the measurement handler to start measuring, with a flag marking whether the
 * start belongs to a sequence.
 */
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.TestModel.Interface
{
    public sealed class StartMeasurementCommand : IxbeVel.Immittance.Interface.CommandBase<MeasurementHandlerId>
    {
        private readonly bool _isSequence;

        /// <summary>
        /// isSequence defaults to false, so IsSequence stays false unless the caller passes true.
        /// </summary>
        public StartMeasurementCommand(TransactionId transactionId, MeasurementHandlerId aggregateId, bool isSequence = false)
            : base(transactionId, aggregateId)
        {
            _isSequence = isSequence;
        }

        public bool IsSequence
        {
            get { return _isSequence; }
        }
    }
}
