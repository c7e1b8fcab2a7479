/*
 * Holds the ETFP tests for one model and rebuilds them by applying the events the command model
 * produces. Most handlers take LockObject while they change DataSet or the current test, so code
 * that shares that lock sees each update as a whole. A curve's life runs through the current test:
 * the initialized event creates it, points events append to it, and the completed or aborted event
 * unsets it. Other events edit stored tests by id, flip every test's ear, or replace the whole
 * data set with received tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValdaVan.Modules.Common.Logger.Interface;

using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.ETFP;

using IxbeVel.Immittance.Interface;

using NorsaVel.DataModel.Interface;

using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.Immittance.DataModel.ETFP
{
    public class ETFPReadModel: ReadModelBase<ETFPId, DateTime, List<ETFPTest>, ETFPTest, IETFPTest>, IETFPReadModel,
            IQueryModel<ETFPCurveInitializedEvent>,
            IQueryModel<ETFPPointsStoredEvent>,
            IQueryModel<ETFPCurveCompletedEvent>,
            IQueryModel<ETFPCurveAbortedEvent>,
            IQueryModel<ETFPUpdatedTubeOpeningEvent>,
            IQueryModel<ETFPCurveDeletedEvent>,
            IQueryModel<ETFPEarSwappedEvent>,
            IQueryModel<ETFPCurvesDataReceivedEvent>
    {
        public ETFPReadModel(ETFPId etfpId, ILogger logger)
            : base(etfpId, logger)
        {
        }


        /// <summary>
        /// On this path at most one test is kept per ear: an existing test with the same Ear is
        /// removed through RemoveTest before the new one is appended. dueToDataUpdated is not used.
        /// </summary>
        protected override void AddTest(ETFPTest test, bool dueToDataUpdated)
        {
            ETFPTest oldTest = this.DataSet.FirstOrDefault(t => t.Ear == test.Ear);
            if (oldTest != null)
            {
                this.RemoveTest(oldTest);
            }

            this.DataSet.Add(test);
        }
        
        public void Process(ETFPCurveInitializedEvent ev)
        {
            lock (this.LockObject)
            {
                // Starting a curve for an ear discards that ear's earlier test, while a test for
                // the other ear stays.
                ETFPTest oldTest = this.DataSet.FirstOrDefault(t => t.Ear == ev.BaseData.Ear);
                if (oldTest != null)
                {
                    this.RemoveTest(oldTest);
                }

                var newMeas = new ETFPTest(ev.BaseData);
                newMeas.AddMeasurementConditions(ev.SweepSpeed, ev.SweepDirection, ev.PositivePressure, ev.NegativePressure);

                // The new test becomes the current one; the points and completed handlers below
                // reach it through GetCurrentTest.
                this.SetNewCurrentTest(newMeas);
            }
        }


        public void Process(ETFPPointsStoredEvent ev)
        {
            lock (this.LockObject)
            {
                // Passes true for throwExceptionIfNotFound. The command model pushes points events
                // only while a curve is in progress.
                this.GetCurrentTest(true)
                    .AddPointsToCurve(ev.Curve);
            }
        }


        public void Process(ETFPCurveCompletedEvent ev)
        {
            lock (this.LockObject)
            {
                // The completion's tube openings replace the test's list as a whole, and then the
                // current test is unset.
                this.GetCurrentTest(true)
                    .TubeOpenings = ev.TubeOpenings;

                this.UnSetCurrentTest();
            }
        }


        public void Process(ETFPCurveAbortedEvent ev)
        {
            lock (this.LockObject)
            {
                // Only the current-test marker is cleared; this handler does not remove the test
                // from DataSet.
                this.UnSetCurrentTest();
            }
        }


        public void Process(ETFPUpdatedTubeOpeningEvent ev)
        {
            lock (this.LockObject)
            {
                // Passes false for the not-found flag. An update for an unknown test id is
                // ignored, as is a test that is not an ETFPTest, because the cast gives null.
                var testToBeUpdated = this.GetTest(ev.TestId, false) as ETFPTest;
                if (testToBeUpdated != null)
                {
                    foreach (var upd in ev.Updates)
                    {
                        // Updates are applied in list order. With both old and new set, an entry
                        // replaces an opening; with only old, it deletes one; with only new, it
                        // adds one. The old opening is the first whose Open and Close both equal
                        // the update's values.
                        if (upd.OldTubeOpening != null)
                        {
                            var oldTO = testToBeUpdated.TubeOpenings.FirstOrDefault(t => t.Open.Equals(upd.OldTubeOpening.Open) && t.Close.Equals(upd.OldTubeOpening.Close));
                            testToBeUpdated.TubeOpenings.Remove(oldTO);
                        }
                        if (upd.NewTubeOpening != null)
                        {
                            testToBeUpdated.TubeOpenings.Add(new ETFPTubeOpening(upd.NewTubeOpening));
                        }
                    }
                }
            }
        }


        public void Process(ETFPCurveDeletedEvent ev)
        {
            lock (this.LockObject)
            {
                // Passes true here, unlike the tube-opening update, which tolerates a missing id.
                var testToBeDeleted = this.GetTest(ev.TestId, true) as ETFPTest;
                this.DataSet.Remove(testToBeDeleted);
            }
        }


        public void Process(ETFPEarSwappedEvent ev)
        {
            lock (this.LockObject)
            {
                // Changes Ear in place on each existing test object; no tests are added or
                // removed.
                foreach (ETFPTest t in this.Tests)
                {
                    Ear switchedEar = (t.Ear).GetOtherEar();
                    t.Ear = switchedEar;
                }
            }
        }


        /// <summary>
        /// Unlike the other handlers, this one does not go through AddTest. The whole data set is
        /// replaced, so received tests are not deduplicated by ear.
        /// </summary>
        public void Process(ETFPCurvesDataReceivedEvent ev)
        {
            // The id check runs outside the lock and returns without touching any state.
            if (this.ModelId != ev.AggregateId)
            {
                return;
            }

            lock (this.LockObject)
            {
                this.DataSet.Clear();

                this.DateOfMeasurement = ev.DateOfMeasurement;

                foreach (ImmutableETFPTest t in ev.Tests)
                {
                    // Each received immutable test is wrapped in a new mutable ETFPTest; this
                    // handler does not set a current test.
                    this.DataSet.Add(new ETFPTest(t));
                }
            }
            
        }

        /// <summary>
        /// Explicit interface member that forwards the flag to the base GetCurrentTest and returns
        /// its result as IETFPTest.
        /// </summary>
        IETFPTest IImmittanceReadModel<IETFPTest, ETFPId, DateTime, List<ETFPTest>>.GetCurrentTest(bool throwExceptionIfNotFound)
        {
            return this.GetCurrentTest(throwExceptionIfNotFound);
        }

        public override void Process(DataModelUpdatedEvent<ETFPId, DateTime, List<ETFPTest>> ev)
        {
            // MeasurementId is set before base.Process runs, so the base handling already sees the
            // new DataId.
            this.MeasurementId = ev.DataId;

            base.Process(ev);
        }
    }



}
