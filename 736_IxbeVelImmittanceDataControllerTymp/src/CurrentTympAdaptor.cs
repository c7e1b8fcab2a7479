using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.TestModel.Interface.Tymp;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataController.Tymp
{
    /// <summary>
    /// Carries what the measurement's tymp sink reports into the active tymp model: a started
    /// curve, its points, its end, and curves read back from the device become the tymp model's
    /// commands. Only events of the connected measurement are taken.
    /// </summary>
    [RegisterType(typeof(ICurrentTympAdaptor))]
    public class CurrentTympAdaptor : ICurrentTympAdaptor
    {
        private readonly IMessenger _messenger;
        private TympId _modelId;
        private AggregateId _senderId;
        private bool _isSequence;

        public CurrentTympAdaptor(IMessenger messenger)
        {
            _messenger = messenger;
            _messenger.Register<TympCurveInitiatedEvent>(this, HandleEvent);
            _messenger.Register<TympPointsMeasuredEvent>(this, HandleEvent);
            _messenger.Register<TympCurveStoppedEvent>(this, HandleEvent);
            _messenger.Register<TympCurvesTestReceivedEvent>(this, HandleEvent);
        }

        public void ConnectModels(TympId modelId, AggregateId senderId)
        {
            _modelId = modelId;
            _senderId = senderId;
        }

        public void SetMeasurementInfo(bool isSequence)
        {
            _isSequence = isSequence;
        }

        private bool IsFromSender(AggregateId id)
        {
            return _modelId != null && _senderId != null && Equals(id, _senderId);
        }

        private void HandleEvent(TympCurveInitiatedEvent ev)
        {
            if (!IsFromSender(ev.AggregateId)) return;
            _messenger.Send(new InitializeTympCurveCommand(new TransactionId(), _modelId, ev.BaseData, ev.ProbeToneFrequency,
                ev.SweepSpeed, ev.SweepDirection, ev.TympTypeCalculationEnabled, _isSequence));
        }

        private void HandleEvent(TympPointsMeasuredEvent ev)
        {
            if (!IsFromSender(ev.AggregateId)) return;
            _messenger.Send(new AddTympPointsCommand(new TransactionId(), _modelId, ev.Curve));
        }

        /// <summary>
        /// The sink tells a completed sweep from an aborted one; an aborted curve keeps the points
        /// measured so far.
        /// </summary>
        private void HandleEvent(TympCurveStoppedEvent ev)
        {
            if (!IsFromSender(ev.AggregateId)) return;
            if (ev.IsComplete)
            {
                _messenger.Send(new CompleteTympCurveCommand(new TransactionId(), _modelId, ev.HighSpeedWarning));
            }
            else
            {
                _messenger.Send(new AbortTympCurveCommand(new TransactionId(), _modelId));
            }
        }

        private void HandleEvent(TympCurvesTestReceivedEvent ev)
        {
            if (!IsFromSender(ev.AggregateId)) return;
            _messenger.Send(new TympCurvesReceivedCommand(new TransactionId(), _modelId,
                ev.TympTests.Select(t => new ImmutableTympTest(t)).ToList(), ev.DateOfMeasurement));
        }
    }
}
