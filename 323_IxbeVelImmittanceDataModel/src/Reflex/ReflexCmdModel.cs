/*
 * Turns reflex measurement commands into domain events on this aggregate's event stream, and after
 * many of them asks storage to commit the affected reflex subtype or the whole model. Each Process
 * overload first checks that editing is allowed (several also check the aggregate id), then pushes
 * one event built from the command and the current read model. Curve points are buffered after
 * InitializeReflexCurveCommand and flushed as throttled ReflexPointsStoredEvent batches.
 * Completion and abort force a final flush first. A pause command only sets a flag that the next
 * abort reads.
 */
using NorsaVel.DataModel.Interface;
using NorsaVel.DataStorage.Interface;
using NorsaVel.Utilities;
using IxbeVel.Immittance.DataStorage.Interface;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace IxbeVel.Immittance.DataModel.Reflex
{

    public sealed class ReflexCmdModel :
          CommandModelBase<ReflexId, DateTime, IReflexReadModel, List<ReflexTest>, ReflexTest, IReflexTest>
        , ICmdModel<ReflexId, DateTime, IReflexReadModel, List<ReflexTest>, ReflexTest, IReflexTest>
        , ICommandModel<ReflexId, InitializeReflexCurveCommand>
        , ICommandModel<ReflexId, AddReflexPointsCommand>
        , ICommandModel<ReflexId, CompleteReflexCurveCommand>
        , ICommandModel<ReflexId, AbortReflexCurveCommand>
        , ICommandModel<ReflexId, PauseReflexMeasurementCommand>
        , ICommandModel<ReflexId, ReflexCurveDeleteCommand>
        , ICommandModel<ReflexId, ReflexCurveSetThresholdCommand>
        , ICommandModel<ReflexId, ReflexCurveSetDeflectionTimesCommand>
        , ICommandModel<ReflexId, ReflexCurvesReceivedCommand>
        , ICommandModel<ReflexId, ReflexCurveSwapEarCommand>
        , ICommandModel<ReflexId, ThresholdVerificationCommand>
        , ICommandModel<ReflexId, ReflexUpdateGroupIdCommand>
    {
        /// <summary>
        /// Set only by PauseReflexMeasurementCommand and read and cleared by the next
        /// AbortReflexCurveCommand, which reports it as requestedByUser.
        /// </summary>
        private bool _isMeasurementPaused;
        private IReflexMeasCond _currentReflexMeasCond;
        /// <summary>
        /// Measures time since the last points batch was sent; created by
        /// InitializeReflexCurveCommand and restarted after each non-empty flush.
        /// </summary>
        private Stopwatch _updateEventStopwatch;
        /// <summary>
        /// Points waiting to be sent; null until the first accepted InitializeReflexCurveCommand,
        /// which is how AddReflexPointsCommand detects that no curve has been started.
        /// </summary>
        private List<DeflectionTimePoint> _addedPointsList;

        /// <summary>
        /// The command model builds its own ReflexReadModel for the same id, so the read model it
        /// queries (DefaultReadModel) is created here rather than passed in.
        /// </summary>
        public ReflexCmdModel(ReflexId id, IEventStream<ReflexId> stream, IMessenger messenger, ILogger log) :
            base(id, new ReflexReadModel(id, log), stream, messenger, log, "Reflex")
        {
            _isMeasurementPaused = false;
        }

        ///////////////////////////////InitializeReflexCurveCommand////////////////////////////////
        public void Process(InitializeReflexCurveCommand cmd)
        {
            Logger.WriteVerbose("Process(InitializeReflexCurveCommand): " + cmd.ReflexMeasCond);
            _currentReflexMeasCond = cmd.ReflexMeasCond;

            if (cmd.AggregateId != Id)
            {
                return;
            }

            if (GetEditingAllowed())
            {
                // A fresh list and stopwatch per initialized curve mean any points still unsent
                // from an earlier curve are discarded, and throttling restarts from zero.
                _addedPointsList = new List<DeflectionTimePoint>();
                _updateEventStopwatch = Stopwatch.StartNew();
                // The measurement conditions are wrapped in ImmutableReflexMeasCond before going
                // into the event.
                var evt = new ReflexCurveInitializedEvent(Id, cmd.BaseData, new ImmutableReflexMeasCond(cmd.ReflexMeasCond), cmd.IsSequence);
                StreamPush(cmd.TransactionId, evt);
            }
            else
            {
                Logger.WriteWarning("Process(InitializeReflexCurveCommand) says: GetEditingAllowed failed");
            }
        }

        bool IsValidEnumValue<T>(T value)
        {
            return Enum.IsDefined(typeof(T), value);
        }

        //////////////////////////////AddReflexPointsCommand///////////////////////////////////
        public void Process(AddReflexPointsCommand cmd)
        {
            // Points arriving before any accepted initialize are dropped silently, because the
            // buffer is still null.
            if (!ShouldWeProcess(cmd) || _addedPointsList == null)
            {
                return;
            }

            // Points are only buffered here; they reach the stream when the throttle interval has
            // passed. For example, three commands of 5 points each inside one interval produce a
            // single event carrying 15 points.
            _addedPointsList.AddRange(cmd.Curve);
            SendPointsStoredInList(false);
        }
        /// <summary>
        /// Sends buffered points as one ReflexPointsStoredEvent, at most once per
        /// MinimumMillisecondsToNextUpdateEvent unless force is true. Callers must have run
        /// InitializeReflexCurveCommand first, since both the list and the stopwatch are created
        /// there.
        /// </summary>
        private void SendPointsStoredInList(bool force)
        {
            // Completion and abort pass force=true so the final points go out regardless of
            // timing.
            if (!force && _updateEventStopwatch.ElapsedMilliseconds < MinimumMillisecondsToNextUpdateEvent)
            {
                return;
            }
            // An empty buffer neither sends anything nor restarts the stopwatch, so the next
            // points can go out as soon as they arrive.
            if (_addedPointsList.Count > 0)
            {
                var test = DefaultReadModel.GetCurrentTest(false);
                if(test != null)
                {
                    // The event is tagged with the current test's id and reflex type.
                    var pointsStoredEvent = new ReflexPointsStoredEvent(DefaultReadModel.ModelId, test.TestId, test.ReflexType, _addedPointsList);
                    LogVerbose("SendPointsStoredInList pushing Stream.Push(ReflexPointsStoredEvent)");
                    // This pushes straight to Stream with a newly created TransactionId rather
                    // than any command's transaction id.
                    Stream.Push(new TransactionId(), pointsStoredEvent);
                }
                // The buffer is cleared and the timer restarted even when no current test was
                // found, so those points are not resent later.
                _addedPointsList.Clear();
                _updateEventStopwatch.Restart();
            }
        }

        bool ShouldWeProcess(AddReflexPointsCommand cmd)
        {
            if (cmd.AggregateId != Id)
            {
                Logger.WriteWarning("Process(AddReflexPointsCommand) says: Id mismatch. I'm out of here.");
                return false;
            }

            if (!GetEditingAllowed())
            {
                Logger.WriteWarning("Process(AddReflexPointsCommand) says: Editing is not allowed. I'm out of here.");
                return false;
            }
            return true;
        }

        ///////////////////////////////ReflexCurveDeleteCommand////////////////////////////////
        public void Process(ReflexCurveDeleteCommand cmd)
        {
            // Delete, swap, threshold, deflection-time, verification and group-id commands pass
            // only the editing check; their AggregateId is not compared with Id.
            if (!ShouldWeProcess())
            {
                return;
            }

            var evt = new ReflexCurveDeleteEvent(DefaultReadModel.ModelId, cmd.TestId, cmd.ReflexType);
            StreamPush(cmd.TransactionId, evt);
            // The storage commit follows the event push and is scoped to the command's reflex
            // type, converted through EnumUtil.Convert.
            CommitToStorage(EnumUtil.Convert(cmd.ReflexType), DataModificationIndicator.Delete, CommitScope.Subtype);
        }

        //////////////////////////////ReflexCurveSwapEarCommand//////////////////////////////////
        public void Process(ReflexCurveSwapEarCommand cmd)
        {
            if (!ShouldWeProcess())
            {
                return;
            }

            // The swap goes ahead only if the read model holds at least one test of the command's
            // reflex type; the TestId itself is not looked up.
            var test = DefaultReadModel.Tests.Where(t => t.ReflexType == cmd.ReflexType);
            if (test.Any())
            {
                var evt = new ReflexCurveEarSwappedEvent(DefaultReadModel.ModelId, cmd.TestId, cmd.ReflexType);
                StreamPush(cmd.TransactionId, evt);
                CommitToStorage(EnumUtil.Convert(cmd.ReflexType), DataModificationIndicator.Update, CommitScope.Subtype);
            }
        }

        ///////////////////////////////ThresholdVerificationCommand///////////////////////////////
        public void Process(ThresholdVerificationCommand cmd)
        {
            if (!ShouldWeProcess())
            {
                return;
            }

            StreamPush(cmd.TransactionId, new ThresholdVerificationDataEvent(DefaultReadModel.ModelId, cmd.StimulusOutput,
                cmd.ReflexSignalType, cmd.StimulusLevel, cmd.ThresholdVerification));
        }

        ///////////////////////////////ReflexUpdateGroupIdCommand///////////////////////////////
        public void Process(ReflexUpdateGroupIdCommand cmd)
        {
            if (!ShouldWeProcess())
            {
                return;
            }

            StreamPush(cmd.TransactionId, new ReflexUpdateGroupIdDataEvent(DefaultReadModel.ModelId));
        }

        /// <summary>
        /// Returns a new list, so callers can change it without affecting DefaultReadModel.Tests.
        /// </summary>
        private List<IReflexTest> GetTestsFrom(Ear ear)
        {
            return DefaultReadModel.Tests.Where(t => t.Ear == ear).ToList();
        }

        ///////////////////////////////ReflexCurveSetThresholdCommand///////////////////////////////
        public void Process(ReflexCurveSetThresholdCommand cmd)
        {
            if (!ShouldWeProcess())
            {
                return;
            }

            var evt = new ReflexCurveSetThresholdEvent(DefaultReadModel.ModelId, cmd.TestId, cmd.ReflexType, cmd.ThresholdStatus);
            StreamPush(cmd.TransactionId, evt);
            // The commit indicator depends on the status: UpdateThreshold when
            // ThresholdStatusUtil.IsThreshold says the status is a threshold, UpdateNonThreshold
            // otherwise.
            CommitToStorage(EnumUtil.Convert(cmd.ReflexType), ThresholdStatusUtil.IsThreshold(cmd.ThresholdStatus) ? DataModificationIndicator.UpdateThreshold : DataModificationIndicator.UpdateNonThreshold, CommitScope.Subtype);
        }

        ///////////////////////////////ReflexCurveSetDeflectionTimesCommand//////////////////////
        public void Process(ReflexCurveSetDeflectionTimesCommand cmd)
        {
            if (!ShouldWeProcess())
            {
                return;
            }

            var evt = new ReflexCurveSetDeflectionTimesEvent(DefaultReadModel.ModelId, cmd.TestId, cmd.HalfDeflection);
            StreamPush(cmd.TransactionId, evt);
            // A curve that has just completed is committed as an Insert; setting deflection times
            // on an existing curve is committed as UpdateThreshold.
            CommitToStorage(EnumUtil.Convert(cmd.ReflexType), cmd.CurveHasJustCompleted ? DataModificationIndicator.Insert : DataModificationIndicator.UpdateThreshold, CommitScope.Subtype);
        }

        bool ShouldWeProcess()
        {
            if (!GetEditingAllowed())
            {
                Logger.WriteWarning("ReflexModel.ShouldWeProcess() says: Editing is not allowed. I'm out of here.");
                return false;
            }
            return true;
        }

        ////////////////////////PauseReflexMeasurementCommand///////////////////////////
        public void Process(PauseReflexMeasurementCommand cmd)
        {
            // No event is pushed and no checks are made; the flag only changes how the next abort
            // is reported.
            _isMeasurementPaused = true;
        }

        ///////////////////////////////CompleteReflexCurveCommand///////////////////////////////
        public void Process(CompleteReflexCurveCommand cmd)
        {
            if (cmd.AggregateId != Id)
            {
                return;
            }

            if (!GetEditingAllowed())
            {
                return;
            }
            // Flushing before pushing the completed event puts the last points batch on the stream
            // ahead of the completion.
            SendPointsStoredInList(true);
            
            var test = DefaultReadModel.GetCurrentTest(true);
            var completeEvt = new ReflexCurveCompletedEvent(cmd.AggregateId, test.TestId,
                test.ReflexType, cmd.Deflection, cmd.LastCurveInGroup, cmd.ThresholdStatus,
                cmd.Baseline, cmd.HalfDeflectionTime, cmd.VerificationNeeded);
            StreamPush(cmd.TransactionId, completeEvt);
            // Only the last curve in a group triggers a storage commit; earlier curves in the
            // group produce only the completed event.
            if (cmd.LastCurveInGroup)
            {
                CommitToStorage(EnumUtil.Convert(test.ReflexType), DataModificationIndicator.Insert, CommitScope.Subtype);
            }
        }

        ////////////////////////////AbortReflexCurveCommand////////////////////////////////
        public void Process(AbortReflexCurveCommand cmd)
        {
            if (!ShouldWeProcess(cmd))
            {
                return;
            }

            // Reading and then resetting the flag ties one pause to exactly one abort, so a later
            // abort with no pause is reported as not requested by the user.
            bool requestedByUser = _isMeasurementPaused;
            _isMeasurementPaused = false;

            var test = DefaultReadModel.GetCurrentTest(false);
            // Without a current test nothing is flushed, pushed or committed, but the pause flag
            // has already been cleared above.
            if (test == null)
            {
                return;
            }

            SendPointsStoredInList(true);
            var evt = new ReflexCurveAbortedEvent(cmd.AggregateId, test.TestId, test.ReflexType, requestedByUser);
            StreamPush(cmd.TransactionId, evt);

            var reflexType = test.ReflexType;

            // An aborted curve is committed as an Insert for its reflex type, the same indicator a
            // completed group uses.
            CommitToStorage(EnumUtil.Convert(reflexType), DataModificationIndicator.Insert, CommitScope.Subtype);
        }


        ///////////////////////ReflexCurvesReceivedCommand/////////////////////////
        public void Process(ReflexCurvesReceivedCommand cmd)
        {
            if (cmd.AggregateId != Id)
            {
                return;
            }

            if (!ShouldWeProcess())
            {
                return;
            }

            var evt = new ReflexCurvesDataReceivedEvent(DefaultReadModel.ModelId, cmd.Tests, cmd.DateOfMeasurement);
            StreamPush(cmd.TransactionId, evt);
            // A received set of curves covers the whole reflex data, so the commit uses
            // CommitScope.Model with ImmittanceSubType.Reflex instead of a per-type subtype
            // commit.
            CommitToStorage(ImmittanceSubType.Reflex, DataModificationIndicator.Insert, CommitScope.Model);
        }

        /// <summary>
        /// Does the same checks and logging as the AddReflexPointsCommand overload, with messages
        /// naming the abort command.
        /// </summary>
        private bool ShouldWeProcess(AbortReflexCurveCommand cmd)
        {
            if (cmd.AggregateId != Id)
            {
                Logger.WriteWarning("Process(AbortReflexCurveCommand) says: Id mismatch. I'm out of here.");
                return false;
            }
            if (!GetEditingAllowed())
            {
                Logger.WriteWarning("Process(AbortReflexCurveCommand) says: Editing is not allowed. I'm out of here.");
                return false;
            }
            return true;
        }
    }
}
