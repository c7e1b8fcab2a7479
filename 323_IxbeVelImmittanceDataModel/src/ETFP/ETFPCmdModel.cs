/*
 * Turns ETFP commands into events on the aggregate's event stream, and commits finished changes to
 * storage. Every handler ignores commands whose AggregateId differs from this model's Id, and does
 * nothing when GetEditingAllowed returns false. A curve is recorded in a fixed order:
 * InitializeETFPCurveCommand starts it, any number of AddETFPPointsCommand append points, and
 * CompleteETFPCurveCommand or AbortETFPCurveCommand ends it. The private in-progress flag enforces
 * that order. Completion, deletion, tube-opening updates, ear swaps and received curves call
 * CommitToStorage after pushing their event, while initialize, add-points and abort push without
 * committing.
 */
using System;
using System.Collections.Generic;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.ETFP;
using NorsaVel.DataModel.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.DataStorage.Interface;

using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.Immittance.DataModel.ETFP
{
    public sealed class ETFPCmdModel : CommandModelBase<ETFPId, DateTime, IETFPReadModel, List<ETFPTest>, ETFPTest, IETFPTest>,
                            ICmdModel<ETFPId, DateTime, IETFPReadModel, List<ETFPTest>, ETFPTest, IETFPTest>,
                            ICommandModel<ETFPId, InitializeETFPCurveCommand>,
                            ICommandModel<ETFPId, AddETFPPointsCommand>,
                            ICommandModel<ETFPId, CompleteETFPCurveCommand>,
                            ICommandModel<ETFPId, AbortETFPCurveCommand>,
                            ICommandModel<ETFPId, DeleteETFPCurveCommand>,
                            ICommandModel<ETFPId, ETFPUpdateTubeOpeningCommand>,
                            ICommandModel<ETFPId, SwapEarETFPCurveCommand>,
                            ICommandModel<ETFPId, ETFPCurvesReceivedCommand>
    {
        /// <summary>
        /// True from an accepted initialize command until the next accepted complete or abort.
        /// While it is false, add-points and complete commands are ignored; it starts false in the
        /// constructor.
        /// </summary>
        private bool _isCurrentCurveBeingMeasured;

        /// <summary>
        /// Builds a new ETFPReadModel with the same id and logger and passes it to the base class
        /// along with the stream, messenger, logger and the "ETFP" label.
        /// </summary>
        public ETFPCmdModel(ETFPId id,
                         IEventStream<ETFPId> stream,
                         IMessenger messenger,
                         ILogger log)
            : base(id, new ETFPReadModel(id, log), stream, messenger, log, "ETFP")
        {
            this._isCurrentCurveBeingMeasured = false;
        }


        public void Process(InitializeETFPCurveCommand cmd)
        {
            if (cmd.AggregateId != this.Id)
            {
                return;
            }

            if (this.GetEditingAllowed())
            {
                var ev = new ETFPCurveInitializedEvent(this.Id, cmd.BaseData, cmd.SweepSpeed, cmd.SweepDirection, cmd.PositivePressure, cmd.NegativePressure);
                base.StreamPush(cmd.TransactionId, ev);

                // The flag is set after the event is pushed. A second initialize while a curve is
                // running is not rejected: it keeps the flag true and starts a fresh curve.
                this._isCurrentCurveBeingMeasured = true;
            }
        }


        public void Process(AddETFPPointsCommand cmd)
        {
            if (cmd.AggregateId != this.Id)
            {
                return;
            }

            // Points that arrive before initialize, or after complete or abort, are dropped
            // silently with no event.
            if (this.GetEditingAllowed() && this._isCurrentCurveBeingMeasured)
            {
                var ev = new ETFPPointsStoredEvent(this.DefaultReadModel.ModelId, cmd.Curve);
                this.Stream.Push(cmd.TransactionId, ev);
            }
        }


        public void Process(CompleteETFPCurveCommand cmd)
        {
            if (cmd.AggregateId != this.Id)
            {
                return;
            }

            if (!(this.GetEditingAllowed()))
            {
                return;
            }

            if (this._isCurrentCurveBeingMeasured)
            {
                var ev = new ETFPCurveCompletedEvent(this.DefaultReadModel.ModelId, cmd.TubeOpenings);
                base.StreamPush(cmd.TransactionId, ev);

                // Clearing the flag makes a repeated complete or late points for this curve do
                // nothing.
                this._isCurrentCurveBeingMeasured = false;
                
                // Storage is committed once per completed curve, not per batch of points, using
                // the same AllMeasurementTypes scope as delete, update and swap.
                CommitToStorage(ImmittanceSubType.ETFP, DataModificationIndicator.NewTestCreated, CommitScope.AllMeasurementTypes);
            }
        }


        public void Process(AbortETFPCurveCommand cmd)
        {
            // The in-progress flag is cleared only when the aggregate id matches, so an abort
            // for another model leaves a running curve here untouched.
            if (this.GetEditingAllowed())
            {
                if (cmd.AggregateId == this.Id)
                {
                    this._isCurrentCurveBeingMeasured = false;
                    var ev = new ETFPCurveAbortedEvent(this.DefaultReadModel.ModelId);
                    this.Stream.Push(cmd.TransactionId, ev);
                }
                else
                {
                    string details = cmd.AggregateId == this.Id ? "Model id is OK." : "Model id mismatch.";
                    Logger.WriteVerbose("ETFPModel.AbortETFPCurve says: I'm out of here. Details on next line.");
                    Logger.WriteVerbose(details);
                }
            }
            else
            {
                Logger.WriteVerbose("ETFPModel.Process(AbortETFPCurveCommand) says: I'm out of here.");
            }
        }


        /// <summary>
        /// Like the other handlers, delete compares cmd.AggregateId and ignores delete commands
        /// meant for another model.
        /// </summary>
        public void Process(DeleteETFPCurveCommand cmd)
        {
            if (!this.GetEditingAllowed())
            {
                return;
            }

            if (cmd.AggregateId != this.Id)
            {
                return;
            }

            // Deletion does not check the in-progress flag, so a delete is still pushed while a
            // curve is being measured.
            var ev = new ETFPCurveDeletedEvent(this.DefaultReadModel.ModelId, cmd.TestId);
            base.StreamPush(cmd.TransactionId, ev);
           
            CommitToStorage(ImmittanceSubType.ETFP, DataModificationIndicator.TestDeleted, CommitScope.AllMeasurementTypes);
        }


        public void Process(ETFPUpdateTubeOpeningCommand cmd)
        {
            if (this.GetEditingAllowed())
            {
                if (cmd.AggregateId != this.Id)
                {
                    return;
                }

                // cmd.Updates is passed through as is; the read model applies each entry by
                // removing the old opening and then adding the new one.
                var ev = new ETFPUpdatedTubeOpeningEvent(this.DefaultReadModel.ModelId, cmd.TestId, cmd.Updates);
                base.StreamPush(cmd.TransactionId, ev);
                
                CommitToStorage(ImmittanceSubType.ETFP, DataModificationIndicator.TestUpdated, CommitScope.AllMeasurementTypes);
            }
        }

        public void Process(SwapEarETFPCurveCommand cmd)
        {
            // A swap needs at least one test in the read model. With none, no event is pushed and
            // nothing is committed. The editing and count checks run before the id check.
            if (this.GetEditingAllowed() && this.DefaultReadModel.Tests.Count > 0)
            {
                if (cmd.AggregateId != this.Id)
                {
                    return;
                }


                var ev = new ETFPEarSwappedEvent(this.DefaultReadModel.ModelId);
                base.StreamPush(cmd.TransactionId, ev);
                
                CommitToStorage(ImmittanceSubType.ETFP, DataModificationIndicator.SwapEar, CommitScope.AllMeasurementTypes);
            }
        }

        public void Process(ETFPCurvesReceivedCommand cmd)
        {
            if (!(this.GetEditingAllowed()))
            {
                return;
            }

            if (cmd.AggregateId != this.Id)
            {
                return;
            }

            var ev = new ETFPCurvesDataReceivedEvent(this.DefaultReadModel.ModelId, cmd.Tests, cmd.DateOfMeasurement);
            base.StreamPush(cmd.TransactionId, ev);

            // This commit uses CommitScope.AllRecodingsForPatient instead of AllMeasurementTypes.
            // The read model replaces its whole data set with the received tests.
            CommitToStorage(ImmittanceSubType.ETFP, DataModificationIndicator.NewTestCreated, CommitScope.AllRecodingsForPatient);
        }
    }
}
