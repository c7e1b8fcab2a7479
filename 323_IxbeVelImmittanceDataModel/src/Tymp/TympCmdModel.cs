/*
 * Handles tympanometry commands for one aggregate id. Each Process overload drops commands for
 * other ids, checks the base class's editing permission, looks at the read model's current test,
 * then pushes an event and often commits with a modification indicator. Points that arrive during
 * a sweep are buffered and sent as one stored-points event at most every 25 ms unless the send is
 * forced. InitializeTympCurveCommand must come first, because it creates the buffer and stopwatch
 * that adding and sending points use. Complete and Abort force a send before their own event, so
 * buffered points are pushed ahead of the closing event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using NorsaVel.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataStorage.Interface;

namespace IxbeVel.Immittance.DataModel.Tymp
{
    public sealed class TympCmdModel
        : CommandModelBase
        <
            TympId, DateTime,
            ITympReadModel, List<TympTest>,
            TympTest, ITympTest
        >,
        ICmdModel
        <
            TympId, DateTime,
            ITympReadModel, List<TympTest>,
            TympTest, ITympTest
        >,
        ICommandModel<TympId, InitializeTympCurveCommand>,
        ICommandModel<TympId, AddTympPointsCommand>,
        ICommandModel<TympId, CompleteTympCurveCommand>,
        ICommandModel<TympId, DeleteTympCurveCommand>,
        ICommandModel<TympId, RearrangeTympCurveCommand>,
        ICommandModel<TympId, ChangeTympCurveCommand>,
        ICommandModel<TympId, SetIncludedTympCurveCommand>,
        ICommandModel<TympId, AbortTympCurveCommand>,
        ICommandModel<TympId, TympCurvesReceivedCommand>
    {
        /// <summary>
        /// Started by Initialize and restarted after each send, so it measures the time since
        /// points were last pushed; it stays null until Initialize runs.
        /// </summary>
        private Stopwatch _updateEventStopwatch;
        /// <summary>
        /// Points received but not yet pushed; it is replaced on each Initialize and cleared after
        /// each send.
        /// </summary>
        private List<AdmittancePressurePoint> _addedPointsList;

        /// <summary>
        /// The read model is built by a static helper because the base constructor needs it before
        /// the instance exists.
        /// </summary>
        public TympCmdModel(
            TympId id,
            IEventStream<TympId> stream, IMessenger messenger,
            ILogger log)
            :
            base(id, TympCmdModel.GetTympReadModel(id, log), stream, messenger, log, "Tymp")
        {

        }

        private static ITympReadModel GetTympReadModel(TympId id, ILogger log)
        {
            return new TympReadModel(id, log);
        }

        #region Process

        /// <summary>
        /// Only one curve may be active, so this returns when the read model already reports a
        /// current test; otherwise it resets the buffer and timer before pushing the initialized
        /// event.
        /// </summary>
        public void Process(InitializeTympCurveCommand cmd)
        {
            if (cmd.AggregateId != Id) return;
            if (!GetEditingAllowed())
            {
                Logger.WriteWarning("Process(InitializeTympCurveCommand) says: Editing is not allowed. I'm out of here.");
                return;
            }

            var currTest = DefaultReadModel.GetCurrentTest();

            if (currTest != null)
            {
                Logger.WriteWarning("Process(InitializeTympCurveCommand) says: Already a test active I'm out of here.");
                return;
            }

            // A new list drops any points left over from an earlier curve.
            _addedPointsList = new List<AdmittancePressurePoint>();

            _updateEventStopwatch = Stopwatch.StartNew();

            var e = new TympCurveInitializedEvent(
                Id, cmd.BaseData, cmd.ProbeToneFrequency, cmd.SweepSpeed, cmd.SweepDirection, cmd.TympTypeCalculationEnabled, cmd.IsSequence);
            StreamPush(cmd.TransactionId, e);
        }

        /// <summary>
        /// Here the editing check runs before the aggregate id check, which is done inside
        /// DeleteTympCurve.
        /// </summary>
        public void Process(DeleteTympCurveCommand cmd)
        {
            if (!GetEditingAllowed()) return;

            DeleteTympCurve(cmd);
        }

        private void DeleteTympCurve(DeleteTympCurveCommand cmd)
        {
            if (cmd.AggregateId != Id) return;

            // When all curves are deleted, the ear comes from the command; otherwise it comes from
            // the one test with this id, and Single throws if there are no matches or more than
            // one.
            var ear = (cmd.DeleteAllCurves ? cmd.Ear :
                        DefaultReadModel.Tests.Single(t => t.TestId == cmd.TestId).Ear);
                
            // An Undefined ear, taken from the command or from the found test, is rejected before
            // any event is pushed.
            if (ear == Ear.Undefined)
                throw new InvalidOperationException("No test found for this curve number: " + cmd.TestId);

            var e = new TympCurveDeletedEvent(Id, cmd.TestId, cmd.DeleteAllCurves, cmd.Ear);
            StreamPush(cmd.TransactionId, e);
            CommitToStorage(ImmittanceSubType.Tymp, DataModificationIndicator.DeleteRowsInParentTableTympTest, CommitScope.Regular);
         }

        public void Process(AddTympPointsCommand cmd)
        {
            if (cmd.AggregateId != Id) return;

            if (GetEditingAllowed())
            {
                // Points pile up in the buffer, and the send below decides whether enough time has
                // passed to push them.
                _addedPointsList.AddRange(cmd.Curve);
                SendPointsStoredInList(false);
            }
        }

        /// <summary>
        /// Unless force is set, points are held while less than 25 ms has passed since the last
        /// send. For example, points added 10 ms after a send wait; the next add at 30 ms pushes
        /// all buffered points in one event and restarts the clock. An empty buffer pushes nothing
        /// and leaves the timer running.
        /// </summary>
        private void SendPointsStoredInList(bool force)
        {

            if (force == false && _updateEventStopwatch.ElapsedMilliseconds < 25)
            {
                // Wait a short while in case there's more AddTympPointsCommands (prevents blocking of UI).
                return;
            }

            if (_addedPointsList.Count > 0)
            {
                var e = new TympPointsStoredEvent(DefaultReadModel.ModelId, _addedPointsList);
                LogVerbose("SendPointsStoredInList pushing Stream.Push(TympPointsStoredEvent)");
                // The event can carry points from several commands, so it gets its own new
                // transaction id instead of any one command's id.
                Stream.Push(new TransactionId(), e);
                // Clear follows the push, so each point is sent once.
                _addedPointsList.Clear();
                _updateEventStopwatch.Restart();
            }
        }

        /// <summary>
        /// The included-changed event is pushed even when editing is not allowed; only the storage
        /// commit depends on that permission.
        /// </summary>
        public void Process(SetIncludedTympCurveCommand cmd)
        {
            if (cmd.AggregateId != Id) return;

            LogVerbose("Process(SetIncludedTympCurveCommand): " + cmd.Included.ToString());

            var e = new TympCurveIncludedChangedEvent(DefaultReadModel.ModelId, cmd.TestId, cmd.Included);
            StreamPush(cmd.TransactionId, e);

            if (GetEditingAllowed())
            {
                CommitToStorage(ImmittanceSubType.Tymp, DataModificationIndicator.ColumnIncludedInParentTableTympTest, CommitScope.Regular);
            }

        }

        /// <summary>
        /// Nothing happens without a current test. A forced send comes first so that every buffered
        /// point is pushed before the completed event, and storage is written only when the current
        /// test's curve holds points.
        /// </summary>
        public void Process(CompleteTympCurveCommand cmd)
        {
            if (cmd.AggregateId != Id) return;
            if (!GetEditingAllowed()) return;

            var currTest = DefaultReadModel.GetCurrentTest();

            if(currTest != null)
            {
                SendPointsStoredInList(true);

                var e = new TympCurveCompletedEvent(DefaultReadModel.ModelId, currTest.TestId, cmd.HighSpeedWarning);
                StreamPush(cmd.TransactionId, e);

                if(currTest.Curve.Any())
                {
                    CommitToStorage(ImmittanceSubType.Tymp, DataModificationIndicator.TympNewTest, CommitScope.Regular);
                }
            }
        }

        /// <summary>
        /// Follows the same path as Complete, but pushes an aborted event. A curve that holds
        /// points is still committed with the new-test indicator.
        /// </summary>
        public void Process(AbortTympCurveCommand cmd)
        {
            if (cmd.AggregateId != Id) return;
            if (!GetEditingAllowed()) return;

            var currTest = DefaultReadModel.GetCurrentTest();

            if (currTest != null)
            {
                SendPointsStoredInList(true);

                var e = new TympCurveAbortedEvent(cmd.AggregateId, currTest.TestId);
                Stream.Push(cmd.TransactionId, e);

                if (currTest.Curve.Any())
                {
                    CommitToStorage(ImmittanceSubType.Tymp, DataModificationIndicator.TympNewTest, CommitScope.Regular);
                }
            }
        }

        /// <summary>
        /// Takes complete tests from the command in one go and commits with Total scope, while the
        /// other handlers here use Regular.
        /// </summary>
        public void Process(TympCurvesReceivedCommand cmd)
        {
            if (cmd.AggregateId != Id) return;

            if (!GetEditingAllowed())
            {
                Logger.WriteWarning("Process(TympCurvesReceivedCommand) says: Editing is not allowed. I'm out of here.");
                return;
            }

            var e = new TympCurvesDataReceivedEvent(Id, cmd.TympTests, cmd.DateOfMeasurement);
            StreamPush(cmd.TransactionId, e);
            CommitToStorage(ImmittanceSubType.Tymp, DataModificationIndicator.TympNewTest, CommitScope.Total);
        }

        public void Process(RearrangeTympCurveCommand cmd)
        {
            if (cmd.AggregateId != Id) return;
            if (!GetEditingAllowed()) return;

            RearrangeTympCurve(cmd);
        }

        /// <summary>
        /// Rearranging is refused while a test is current, that is, while a curve is still being
        /// recorded.
        /// </summary>
        private void RearrangeTympCurve(RearrangeTympCurveCommand cmd)
        {
            var currTest = DefaultReadModel.GetCurrentTest();

            if (currTest != null) return;

            if (cmd.AggregateId != Id) return;

            var e = new TympCurveRearrangedEvent(Id, cmd.TestId, cmd.RearrangeMode);
            StreamPush(cmd.TransactionId, e);
            CommitToStorage(ImmittanceSubType.Tymp, DataModificationIndicator.UpdateRowsInParentTableTympTest, CommitScope.Regular);
        }

        public void Process(ChangeTympCurveCommand cmd)
        {
            if (cmd.AggregateId != Id) return;
            if (!GetEditingAllowed()) return;

            ChangeTympCurve(cmd);
        }

        /// <summary>
        /// Also refused while a test is current. One command can cause up to three separate
        /// commits: type, ear and TPP.
        /// </summary>
        private void ChangeTympCurve(ChangeTympCurveCommand cmd)
        {
            var currentTest = DefaultReadModel.GetCurrentTest();

            if (currentTest != null) return;

            // The ear is read before the event is pushed, so it is the ear as it was before this
            // change.
            var ear = DefaultReadModel.GetEar(cmd.TestId);

            var e = new TympCurveChangedEvent(Id, cmd.TestId, cmd.TympType, cmd.ChangeEar, false);

            if (cmd.HasTppBeenUpdatedByUser)
            {
                // The user's TPP value is attached only when the command flags it as updated.
                e.UpdateTpp(cmd.TppModifiedByUser);
            }

            StreamPush(cmd.TransactionId, e);

            if (cmd.TympType.HasValue)
            {
                CommitToStorage(ImmittanceSubType.Tymp, DataModificationIndicator.ColumnTympTypeInParentTableTympTest, CommitScope.Regular);            
            }
            if (cmd.ChangeEar)
            {
                // The commit indicator is chosen from the old ear. A test that was on Right and
                // has ChangeEar set commits the left-ear column; any other old ear commits the
                // right-ear column.
                CommitToStorage(ImmittanceSubType.Tymp, 
                    ear == Ear.Right ? DataModificationIndicator.ColumnEarLeftInParentTableTympTest : DataModificationIndicator.ColumnEarRigthInParentTableTympTest, CommitScope.Regular);
            }
            if (cmd.HasTppBeenUpdatedByUser)
            {
                CommitToStorage(ImmittanceSubType.Tymp, DataModificationIndicator.ColumnBasicTestPressureInRelatedTableTempEvalCurveTest, CommitScope.Regular);
            }
        }
        #endregion
    }
}
