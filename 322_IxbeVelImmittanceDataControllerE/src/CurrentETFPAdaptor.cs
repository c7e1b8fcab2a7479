/*
 * Forwards ETFP events from one measurement, the sender given to ConnectModels, as commands to one
 * ETFP model. The constructor registers for four event types, but every event is dropped until
 * ConnectModels has supplied both ids. Each forwarded command carries a new TransactionId and the
 * connected model id. Curve start, points, stop and received tests map one to one onto model
 * commands.
 */
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.DataController.Interface.ETFP;
using IxbeVel.Immittance.DataModel.Interface.ETFP;
using IxbeVel.Immittance.TestModel.Interface.ETFP;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataController.ETFP
{
    /// <summary>
    /// Carries what the measurement's ETFP sink reports into the active ETFP model: a started
    /// curve, its points, its end (completed with the tube openings, or aborted), and curves read
    /// back from the device become the ETFP model's commands. Only events of the connected
    /// measurement are taken.
    /// </summary>
    [RegisterType(typeof(ICurrentETFPAdaptor))]
    public class CurrentETFPAdaptor : ICurrentETFPAdaptor
    {
        private readonly IMessenger _messenger;
        private ETFPId _modelId;
        private AggregateId _senderId;

        public CurrentETFPAdaptor(IMessenger messenger)
        {
            _messenger = messenger;
            _messenger.Register<ETFPCurveInitiatedEvent>(this, HandleEvent);
            _messenger.Register<ETFPPointsMeasuredEvent>(this, HandleEvent);
            _messenger.Register<ETFPCurveStoppedEvent>(this, HandleEvent);
            _messenger.Register<ETFPCurvesTestReceivedEvent>(this, HandleEvent);
        }

        /// <summary>
        /// Calling again rebinds the adaptor: from then on, events from the earlier sender are
        /// ignored.
        /// </summary>
        public void ConnectModels(ETFPId modelId, AggregateId senderId)
        {
            _modelId = modelId;
            _senderId = senderId;
        }

        private bool IsFromSender(AggregateId id)
        {
            // Both ids must be set before anything passes. The sender match uses object.Equals on
            // the AggregateId.
            return _modelId != null && _senderId != null && Equals(id, _senderId);
        }

        private void HandleEvent(ETFPCurveInitiatedEvent ev)
        {
            if (!IsFromSender(ev.AggregateId)) return;
            _messenger.Send(new InitializeETFPCurveCommand(new TransactionId(), _modelId, ev.BaseData, ev.SweepSpeed,
                ev.SweepDirection, ev.PositivePressure, ev.NegativePressure));
        }

        private void HandleEvent(ETFPPointsMeasuredEvent ev)
        {
            if (!IsFromSender(ev.AggregateId)) return;
            _messenger.Send(new AddETFPPointsCommand(new TransactionId(), _modelId, ev.Curve));
        }

        private void HandleEvent(ETFPCurveStoppedEvent ev)
        {
            if (!IsFromSender(ev.AggregateId)) return;
            // A complete curve passes its tube openings on. Any other stop aborts the model's
            // curve and carries no openings.
            if (ev.IsComplete)
            {
                _messenger.Send(new CompleteETFPCurveCommand(new TransactionId(), _modelId, ev.TubeOpenings));
            }
            else
            {
                _messenger.Send(new AbortETFPCurveCommand(new TransactionId(), _modelId));
            }
        }

        private void HandleEvent(ETFPCurvesTestReceivedEvent ev)
        {
            if (!IsFromSender(ev.AggregateId)) return;
            // Each received test is wrapped in an ImmutableETFPTest. The list is built at once,
            // before the command is sent.
            _messenger.Send(new ETFPCurvesReceivedCommand(new TransactionId(), _modelId,
                ev.Tests.Select(t => new ImmutableETFPTest(t)).ToList(), ev.DateOfMeasurement));
        }
    }
}
