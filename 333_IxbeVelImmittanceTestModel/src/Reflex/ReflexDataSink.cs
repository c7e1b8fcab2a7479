/*
 * Relays reflex measurement callbacks from a device as messenger events, most tagged with this
 * sink's aggregate id. AssociateDevice registers the sink with a device. Curve start, point
 * batches, completion, Y-monitoring completion, abort, pause and received tests each map to one
 * event, and some of these calls also write a verbose log line. When a decay curve starts, the
 * sink first sends a command updating the decay stimulus level setting, then announces the curve.
 * Threshold verification and group id update events are sent without the aggregate id.
 */
using System.Collections.Generic;
using System.Numerics;
using IxbeVel.Immittance.TestModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.Utility;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.Reflex;

namespace IxbeVel.Immittance.TestModel.Reflex
{
    class ReflexDataSink : DataSinkBase, IReflexDataSink
    {
        IReflexDevice _device;

        public ReflexDataSink(AggregateId id,
                              IMessenger messenger,
                              ILogger logger) : base(id, messenger, logger)
        {

        }

        /// <summary>
        /// Stores the device and registers this sink with it for callbacks; a null device is stored
        /// but nothing is registered.
        /// </summary>
        public void AssociateDevice(IReflexDevice device)
        {
            _device = device;

            if (_device != null)
                _device.SetReflexDataSink(this);
        }

        public void ReflexCurveStarted(Ear ear, ProbeType probetype, IReflexMeasCond reflexMeasCond)
        {
            _logger.WriteVerbose("ReflexDataSink.ReflexCurveStarted:" + reflexMeasCond);

            // Only decay reflexes push their stimulus level into the decay measurement settings,
            // and that command goes out before the curve-initiated event.
            if (reflexMeasCond.ReflexType == ReflexType.Decay)
                SetDecayStimulusLevel(reflexMeasCond.StimulusLevel);

            TestBaseData testBaseData = new TestBaseData(ear, probetype, _deviceDataLevel, _deviceString, _deviceSerialNo);
            _messenger.Send(new ReflexCurveInitiatedEvent(_id, testBaseData, reflexMeasCond));
        }

        /// <summary>
        /// Builds a one-entry settings map keyed by StimulusLevel, boxing the level as object, and
        /// sends it as a command under a fresh transaction id; for example a level of 80 becomes a
        /// single StimulusLevel entry holding 80.
        /// </summary>
        private void SetDecayStimulusLevel(double level)
        {
            var toCommand = new Dictionary<ReflexDecayMeasurementSettingId, object>()
            {
                {ReflexDecayMeasurementSettingId.StimulusLevel, level}
            };

            var command = new SetReflexDecayMeasurementSettingsCommand(new TransactionId(), toCommand);
            _messenger.Send(command);
        }

        public void ReflexPointsMeasured(List<AdmittanceTimePoint> curve)
        {
            _logger.WriteVerbose("ReflexDataSink.ReflexPointsMeasured " + AdmittanceTimePoint.CurveToString(curve));
            _messenger.Send(new ReflexPointsMeasuredEvent(_id, curve));
        }

        public void ReflexCurveCompleted(Complex deflection, 
                                          bool lastCurveInSequence, 
                                          bool verificationNeeded, 
                                         ThresholdStatus thresholdStatus,
                                         Complex baseline,
                                         double halfDeflectionTime)
        {
            // Optional tags are concatenated only when their flag is set: with lastCurveInSequence
            // true and verificationNeeded false the text reads
            // "ReflexDataSink.ReflexCurveCompleted: LastCurveInSequence ThresholdStatus : "
            // followed by the status.
            _logger.WriteVerbose("ReflexDataSink.ReflexCurveCompleted: " + 
                                 (lastCurveInSequence ? "LastCurveInSequence " : "") +
                                 (verificationNeeded ? "LastCurveForSignalType " : "") +
                                 "ThresholdStatus : " + 
                                 thresholdStatus); 

            _messenger.Send(new ReflexCurveStoppedEvent(_id, deflection, lastCurveInSequence, verificationNeeded, 
                                                        thresholdStatus, baseline, halfDeflectionTime));
        }

        public void YMonitoringCurveCompleted()
        {
            _logger.WriteVerbose("ReflexDataSink.YMonitoringCurveCompleted");
            // Uses the id-only stopped event, the same form as an abort, so no deflection,
            // baseline or threshold status is reported.
            _messenger.Send(new ReflexCurveStoppedEvent(_id));
        }

        public void ReflexMeasurementPaused(double level)
        {
            // Carries the level supplied by the caller and, unlike curve start and completion,
            // writes no log line.
            ReflexMeasurementPausedEvent evt = new ReflexMeasurementPausedEvent(_id, level);
            _messenger.Send(evt);
        }

        public void ReflexCurveAborted()
        {
            // Sends the same id-only stopped event as Y-monitoring completion, so listeners
            // receive no deflection or threshold data.
            _messenger.Send(new ReflexCurveStoppedEvent(_id));
        }

        public void ReflexCurvesReceived(List<IReflexTest> tests, System.DateTime dateOfMeasurement)
        {
            // Forwards the received test list unchanged together with the measurement date.
            _messenger.Send(new ReflexCurvesTestReceivedEvent(_id, tests, dateOfMeasurement));
        }

        public void ThresholdVerification(StimulusOutput stimulusOutput, 
                                          ReflexSignalType reflexSignalType, 
                                          double stimulusLevel,
                                          ThresholdVerification thresholdVerification)
        {
            // Unlike the curve events, this one carries no aggregate id, only the stimulus output,
            // signal type, level and verification result.
            _messenger.Send(new ThresholdVerificationTestEvent(stimulusOutput, 
                                                               reflexSignalType, 
                                                               stimulusLevel, 
                                                               thresholdVerification));
        }

        public void UpdateGroupId()
        {
            // Sent with no aggregate id and no payload.
            _messenger.Send(new ReflexUpdateGroupIdTestEvent());
        }
    }
}
