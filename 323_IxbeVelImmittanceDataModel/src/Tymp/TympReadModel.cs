/*
 * Keeps an in-memory list of tympanometry tests for one measurement up to date by applying domain
 * events to it. Each event handler changes the list, the current test or a test's fields, and
 * several of them take LockObject first. A curve runs from its initialized event, through repeated
 * point-stored events, to a completed or aborted event that computes derived values and clears the
 * current test. The list is kept grouped by ear: new tests are inserted after the last test of the
 * same ear, and moves only step over tests of the other ear. Derived values are recomputed
 * whenever the user changes the TPP or a full data set is received.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using ValdaVan.Modules.Common.Logger.Interface;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.TympDerivedCalc;

namespace IxbeVel.Immittance.DataModel.Tymp
{
    public class TympReadModel : ReadModelBase<TympId, DateTime, List<TympTest>, TympTest, ITympTest>, ITympReadModel,
        IQueryModel<TympCurveInitializedEvent>,
        IQueryModel<TympPointsStoredEvent>,
        IQueryModel<TympCurveIncludedChangedEvent>,
        IQueryModel<TympCurveCompletedEvent>,
        IQueryModel<TympCurveAbortedEvent>,
        IQueryModel<TympCurveDeletedEvent>,
        IQueryModel<TympCurveChangedEvent>,
        IQueryModel<TympCurveRearrangedEvent>,
        IQueryModel<TympCurvesDataReceivedEvent>
    {
        public TympReadModel(TympId tympId, ILogger logger)
            : base(tympId, logger)
        {
        }

        public void Process(TympCurveInitializedEvent ev)
        {
            lock (LockObject)
            {
                var test = new TympTest(ev.BaseData)
                {
                    Included = true,
                    IsRunning = true
                };

                // When tymp type calculation is switched off, the user type is preset to Normal,
                // so the test still has a type.
                if (!ev.TympTypeCalculationEnabled)
                {
                    test.TympTypeUser = TympType.Normal;
                }

                test.SetMeasurementConditions(ev.ProbeToneFrequency, ev.SweepSpeed, ev.SweepDirection);
                SetNewCurrentTest(test);
            }
        }

        public void Process(TympPointsStoredEvent ev)
        {
            Logger.WriteVerbose("TympReadModel.Process(TympPointsStoredEvent): " + ev.Curve.Count());
            lock (LockObject)
            {
                // Passing false means a missing current test is tolerated, and points arriving
                // with no running curve are dropped.
                var currentTest = GetCurrentTest(false);
                if(currentTest!=null)
                    currentTest.AddPointsToCurve(ev.Curve);
            }
        }

        public void Process(TympCurveIncludedChangedEvent ev)
        {
            lock (LockObject)
            {
                var test = DataSet.FirstOrDefault(t => t.TestId == ev.TestId);
                if (test == null)
                {
                    throw new ArgumentException(string.Format("No tymp test with curvenumber {0} initialized.", ev.TestId));
                }
                Logger.WriteVerbose("TympReadModel.Process(TympCurveIncludedChangedEvent): " + ev.Included);
                test.Included = ev.Included;
            }
        }

        public void Process(TympCurveCompletedEvent ev)
        {
            lock (LockObject)
            {
                // Unlike the aborted handler, this passes true, so a completion event with no
                // current test is not ignored.
                var currentTest = GetCurrentTest(true);

                currentTest.HighSpeedWarning = ev.HighSpeedWarning;
                currentTest.OriginalDerivedValues = Calculate.Derive(
                    currentTest,
                    BaselineCompensation.NoCompensation,
                    BaselineReference.FirstPoint);

                currentTest.IsRunning = false;

                // A curve that ended without any stored points is removed rather than kept as an
                // empty test.
                if (currentTest.Curve.Count() == 0)
                {
                    RemoveTest(currentTest);
                }

                UnSetCurrentTest();
            }
        }

        public void Process(TympCurveAbortedEvent ev)
        {
            lock (LockObject)
            {
                var currentTest = GetCurrentTest(false);
                if (currentTest != null)
                {
                    currentTest.OriginalDerivedValues = Calculate.Derive(
                        currentTest,
                        BaselineCompensation.NoCompensation,
                        BaselineReference.FirstPoint);

                    currentTest.IsRunning = false;

                    if (currentTest.Curve.Count() == 0)
                    {
                        RemoveTest(currentTest);
                    }
                }
                // The current test is cleared even when none was found, so a later initialized
                // event always starts from a clean state.
                UnSetCurrentTest();
            }
        }

        public void Process(TympCurveDeletedEvent ev)
        {
            lock (LockObject)
            {
                // Deleting all curves only removes tests of the event's ear; tests of the other
                // ear stay.
                if (ev.AllCurvesDeleted)
                    RemoveTests(t => t.Ear == ev.Ear);
                else                
                    RemoveTest(GetTest(ev.TestId, true) as TympTest);
            }
        }

        public void Process(TympCurveChangedEvent ev)
        {
            // Events for another aggregate are ignored, so one model instance only reacts to its
            // own measurement.
            if (ModelId != ev.AggregateId) return;

            var test = DataSet.FirstOrDefault(t => t.TestId == ev.TestId);
            if (test == null)
                return;

            if (ev.TympType.HasValue)
            {
                test.TympTypeUser = ev.TympType.Value;
            }
            if (ev.ChangeEar)
            {
                test.Ear = test.Ear.GetOtherEar();
            }
            // The TPP value from the event is stored and the derived values are recomputed from
            // it; a null value falls back to automatic derivation.
            if (ev.HasTppBeenUpdatedByUser)
            {
                UpdateDerivedValues(test, ev.TppModifiedByUser);
            }
        }

        public void Process(TympCurveRearrangedEvent ev)
        {
            if (ModelId != ev.AggregateId) return;
            switch (ev.RearrangeMode)
            {
                case RearrangeMode.Down:
                    Move(ev.TestId, ev.RearrangeMode);
                    break;
                case RearrangeMode.Up:
                    Move(ev.TestId, ev.RearrangeMode);
                    break;
                // Top is handled by MoveToTop; any other rearrange mode leaves the list unchanged.
                case RearrangeMode.Top:
                    MoveToTop(ev.TestId);
                    break;
            }
        }

        public void Process(TympCurvesDataReceivedEvent ev)
        {
            if (ModelId != ev.AggregateId) return;

            // The whole list is replaced, and each incoming test is copied and has its derived
            // values rebuilt before it is added.
            DataSet.Clear();
            DateOfMeasurement = ev.DateOfMeasurement;

            foreach (var tympTest in ev.TympTests)
            {
                var test = new TympTest(tympTest);
                UpdateDerivedValues(test, test.TppModifiedByUser);
                DataSet.Add(test);
            }
        }

        /// <summary>
        /// Recomputes OriginalDerivedValues and keeps the given TPP on the test. Both branches use
        /// no baseline compensation, with the first point as the baseline reference.
        /// </summary>
        private void UpdateDerivedValues(TympTest tympTest, double? tppModifiedByUser)
        {
            tympTest.TppModifiedByUser = tppModifiedByUser;
            if (!tppModifiedByUser.HasValue)
            {
                tympTest.OriginalDerivedValues = Calculate.Derive(
                    tympTest,
                    BaselineCompensation.NoCompensation,
                    BaselineReference.FirstPoint);
            }
            else
            {
                tympTest.OriginalDerivedValues = Calculate.DeriveUsingTpp(
                    tympTest,
                    tppModifiedByUser.Value,
                    BaselineCompensation.NoCompensation,
                    BaselineReference.FirstPoint);
            }
        }

        /// <summary>
        /// Moves a test one place among tests of its own ear, skipping tests of the other ear. If
        /// no same-ear test exists in that direction, it returns without changing anything.
        /// Example: [L1,R1,L2] with L1 moved Down steps from index 0 to 1 (R) and then 2 (L),
        /// removes index 0 and inserts at 2, giving [R1,L2,L1].
        /// </summary>
        private void Move(int curveNumber, RearrangeMode rearrangeMode)
        {
            var testToMoveIndex = DataSet.FindIndex(x => x.TestId == curveNumber);
            // A clone is taken before the entry is removed from the list, and the clone is what
            // gets reinserted.
            var testToMove = DataSet[testToMoveIndex].Clone() as TympTest;
            var newtestToMoveIndex = testToMoveIndex;
            bool followingIsOfSameEar;

            do
            {
                newtestToMoveIndex = rearrangeMode == RearrangeMode.Down ? newtestToMoveIndex + 1 : newtestToMoveIndex - 1;

                if (newtestToMoveIndex >= DataSet.Count || newtestToMoveIndex == -1) return;

                followingIsOfSameEar = testToMove.Ear == DataSet[newtestToMoveIndex].Ear;

            }
            while (!followingIsOfSameEar);

            // The new index was found before the removal and is used as it stands. Moving Up from
            // 2 to 0 in [L1,R1,L2] gives [L2,L1,R1].
            RemoveTest(testToMoveIndex);
            if (rearrangeMode == RearrangeMode.Down)
                InsertTest(newtestToMoveIndex, testToMove);
            else
                InsertTest(newtestToMoveIndex, testToMove);

        }

        /// <summary>
        /// Removes the test and re-adds it through AddTest. AddTest places it after the last
        /// remaining test of the same ear, or at the end of the list if none is left.
        /// </summary>
        private void MoveToTop(int curveNumber)
        {
            var testToMoveIndex = DataSet.FindIndex(x => x.TestId == curveNumber);
            var testToMove = DataSet[testToMoveIndex].Clone();
            RemoveTest(testToMoveIndex);
            AddTest(testToMove as TympTest);
        }

        /// <summary>
        /// Keeps ears grouped. Example: [L1,R1] plus L2 finds L1 at index 0 and inserts at 1,
        /// giving [L1,L2,R1]. A test whose ear is not present yet is appended.
        /// </summary>
        protected override void AddTest(TympTest test, bool dueToDataUpdated = false)
        {
            var lastTestOfSameEar = DataSet.LastOrDefault(t => t.Ear == test.Ear);
            if (lastTestOfSameEar != null)
                InsertTest(DataSet.LastIndexOf(lastTestOfSameEar) + 1, test);
            else
                DataSet.Add(test);
        }

        private void InsertTest(int index, TympTest test)
        {
            DataSet.Insert(index, test);
        }

        private void RemoveTest(int indexToRemove)
        {
            DataSet.RemoveAt(indexToRemove);
        }

        private void RemoveTests(Func<TympTest, bool> predicate)
        {
            DataSet.RemoveAll(t => predicate(t));
        }
        protected override void RemoveTest(TympTest test)
        {
            DataSet.Remove(test);
        }

        protected override void ClearTests()
        {
            DataSet.Clear();
        }

        public Ear GetEar(int curveNumber)
        {
            var test = GetTympTest(curveNumber);
            if (test != null)
                return test.Ear;
            // When no test has this curve number, the Ear value 0 is returned.
            return 0;
        }

        public ITympTest GetTympTest(int curveNumber)
        {
            // SingleOrDefault throws if two tests share the curve number, and returns null if none
            // matches.
            return (from tympTest in DataSet where tympTest.TestId == curveNumber select tympTest).SingleOrDefault();
        }

        public override void Process(DataModelUpdatedEvent<TympId, DateTime, List<TympTest>> ev)
        {
            if (ModelId != ev.AggregateId) return;
            base.Process(ev);
            // MeasurementId is set only after the base class has applied the update, and only for
            // this model's own aggregate.
            MeasurementId = ev.DataId;
        }

        ITympTest IImmittanceReadModel<ITympTest, TympId, DateTime, List<TympTest>>.GetCurrentTest(bool throwExceptionIfNotFound)
        {
            return GetCurrentTest(throwExceptionIfNotFound);
        }

        public int NextCurveNumber
        {
            get
            {
                // An empty list gives 1. Otherwise the result is one above the largest TestId, so
                // TestIds 1 and 4 give 5, and gaps are not reused.
                if (!DataSet.Any())
                    return 1;
                return DataSet.Max(t => t.TestId) + 1;
            }
        }
    }
}
