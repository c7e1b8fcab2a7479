/*
 * Relays seven reflex events from the messenger to the reflex model as commands, each under a new
 * TransactionId. The handlers are registered in the constructor, but nothing is sent until
 * ConnectModels has set both the model id and the sender id. A null for either id stops all
 * relaying. SetMeasurementInfo sets the sequence flag that each later curve start carries into its
 * InitializeReflexCurveCommand.
 */
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.DataController.Interface.Reflex;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.TestModel.Interface.Reflex;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataController.Reflex
{
    /// <summary>
    /// Carries what the measurement's reflex sink reports into the active reflex model: a started
    /// curve, its points (as deflections from the baseline they carry), its end (completed with its
    /// results, or aborted), a pause, curves read back from the device, a threshold verification
    /// and a new group become the reflex model's commands. Events that name a measurement are
    /// taken only from the connected one; the verification and group events name none.
    /// </summary>
    [RegisterType(typeof(ICurrentReflexAdaptor))]
    public class CurrentReflexAdaptor : ICurrentReflexAdaptor
    {
        private readonly IMessenger _messenger;
        private ReflexId _modelId;
        private AggregateId _senderId;
        /// <summary>
        /// Read only when a curve starts. Changing it affects the next
        /// InitializeReflexCurveCommand, not commands already sent.
        /// </summary>
        private bool _isSequence;

        public CurrentReflexAdaptor(IMessenger messenger)
        {
            _messenger = messenger;
            _messenger.Register<ReflexCurveInitiatedEvent>(this, HandleEvent);
            _messenger.Register<ReflexPointsMeasuredEvent>(this, HandleEvent);
            _messenger.Register<ReflexCurveStoppedEvent>(this, HandleEvent);
            _messenger.Register<ReflexMeasurementPausedEvent>(this, HandleEvent);
            _messenger.Register<ReflexCurvesTestReceivedEvent>(this, HandleEvent);
            _messenger.Register<ThresholdVerificationTestEvent>(this, HandleEvent);
            _messenger.Register<ReflexUpdateGroupIdTestEvent>(this, HandleEvent);
        }

        /// <summary>
        /// Calling again retargets the adaptor at once: from then on, events from the old sender
        /// are dropped and commands go to the new model.
        /// </summary>
        public void ConnectModels(ReflexId modelId, AggregateId senderId)
        {
            _modelId = modelId;
            _senderId = senderId;
        }

        public void SetMeasurementInfo(bool isSequence)
        {
            _isSequence = isSequence;
        }

        private bool IsConnected
        {
            get { return _modelId != null && _senderId != null; }
        }

        /// <summary>
        /// The static Equals tolerates null, so an event with a null id is rejected rather than
        /// throwing. A null _senderId is already excluded by IsConnected.
        /// </summary>
        private bool IsFromSender(AggregateId id)
        {
            return IsConnected && Equals(id, _senderId);
        }

        private void HandleEvent(ReflexCurveInitiatedEvent ev)
        {
            if (!IsFromSender(ev.Id)) return;
            _messenger.Send(new InitializeReflexCurveCommand(new TransactionId(), _modelId, ev.BaseData, ev.ReflexMeasCond, _isSequence));
        }

        private void HandleEvent(ReflexPointsMeasuredEvent ev)
        {
            if (!IsFromSender(ev.Id)) return;
            // Each measured point is wrapped in a DeflectionTimePoint. ToList copies the result,
            // so the command holds a finished list rather than a lazy query over ev.Curve.
            _messenger.Send(new AddReflexPointsCommand(new TransactionId(), _modelId,
                ev.Curve.Select(p => new DeflectionTimePoint(p)).ToList()));
        }

        private void HandleEvent(ReflexCurveStoppedEvent ev)
        {
            if (!IsFromSender(ev.Id)) return;
            // A complete curve sends its deflection, sequence end, verification need, threshold
            // status, baseline and half-deflection time. An incomplete curve is aborted with only
            // the model id.
            if (ev.IsCurveComplete)
            {
                _messenger.Send(new CompleteReflexCurveCommand(new TransactionId(), _modelId, ev.Deflection, ev.LastCurveInSequence,
                    ev.VerificationNeeded, ev.ThresholdStatus, ev.Baseline, ev.HalfDeflectionTime));
            }
            else
            {
                _messenger.Send(new AbortReflexCurveCommand(new TransactionId(), _modelId));
            }
        }

        private void HandleEvent(ReflexMeasurementPausedEvent ev)
        {
            if (!IsFromSender(ev.Id)) return;
            _messenger.Send(new PauseReflexMeasurementCommand(new TransactionId(), _modelId));
        }

        private void HandleEvent(ReflexCurvesTestReceivedEvent ev)
        {
            // This event identifies its measurement by AggregateId instead of Id; the same sender
            // check applies.
            if (!IsFromSender(ev.AggregateId)) return;
            _messenger.Send(new ReflexCurvesReceivedCommand(new TransactionId(), _modelId,
                ev.Tests.Select(t => new ImmutableReflexTest(t)).ToList(), ev.DateOfMeasurement));
        }

        private void HandleEvent(ThresholdVerificationTestEvent ev)
        {
            // Only the connection is checked, so while connected any such event reaches the
            // current model, whichever measurement raised it. The group event below works the same
            // way.
            if (!IsConnected) return;
            _messenger.Send(new ThresholdVerificationCommand(new TransactionId(), _modelId, ev.StimulusOutput, ev.ReflexSignalType,
                ev.StimulusLevel, ev.ThresholdVerification));
        }

        private void HandleEvent(ReflexUpdateGroupIdTestEvent ev)
        {
            if (!IsConnected) return;
            _messenger.Send(new ReflexUpdateGroupIdCommand(new TransactionId(), _modelId));
        }
    }
}
