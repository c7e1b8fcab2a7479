/*
 * Keeps a read model of reflex tests for one measurement by replaying domain events into DataSet,
 * locking LockObject in some handlers. Handlers add, remove or update tests and set a stale flag
 * instead of recomputing thresholds, so the thresholds are rebuilt lazily on the next read of
 * ReflexThresholds. A group id counter, raised by its own event and reset after a full data model
 * update, tags each new curve and limits which tests threshold verification may pick.
 * ReflexRepository supplies the concrete command and read model for each ReflexId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.DataModel.Reflex
{
    public sealed class ReflexReadModel : ReadModelBase<ReflexId, DateTime, List<ReflexTest>, ReflexTest, IReflexTest>,
        IReflexReadModel,
        IQueryModel<ReflexPointsStoredEvent>,
        IQueryModel<ReflexCurveDeleteEvent>,
        IQueryModel<ReflexCurveSetThresholdEvent>,
        IQueryModel<ReflexCurveSetDeflectionTimesEvent>,
        IQueryModel<ReflexCurveInitializedEvent>,
        IQueryModel<ReflexCurveCompletedEvent>,
        IQueryModel<ReflexCurveAbortedEvent>,
        IQueryModel<ReflexCurvesDataReceivedEvent>,
        IQueryModel<ReflexCurveEarSwappedEvent>,
        IQueryModel<ThresholdVerificationDataEvent>,
        IQueryModel<ReflexUpdateGroupIdDataEvent>,
        IQueryModel<OpenForEditUpdatedEvent<ReflexId>>
    {
        /// <summary>
        /// Cached thresholds, rebuilt from Tests only when _reflexThresholdsNeedsUpdate is set, so
        /// several events in a row cost one recompute.
        /// </summary>
        private ReflexThresholds _reflexThresholds;
        private bool _reflexThresholdsNeedsUpdate;
        /// <summary>
        /// Group id stamped on each new curve; threshold verification only considers tests whose
        /// GroupId equals it.
        /// </summary>
        private int _newGroupId;

        public ReflexReadModel(ReflexId reflexId, ILogger logger)
            : base(reflexId, logger)
        {
            _reflexThresholds = new ReflexThresholds();
        }

        public void Process(ReflexPointsStoredEvent ev)
        {
            lock (LockObject)
            {
                // With false, no current test gives null, so points arriving when no curve is
                // current are dropped.
                var test = GetCurrentTest(false);
                if (test != null)
                {
                    Logger.WriteVerbose("ReflexReadModel.Process(ReflexPointsStoredEvent): " + test.Curve.Count());
                    test.AddPointsToCurve(ev.Curve);
                }
            }
        }

        public void Process(ReflexCurveEarSwappedEvent ev)
        {
            lock (LockObject)
            {
                // Every test of the event's reflex type changes ear, not only the one named by
                // TestId, which appears only in the error text.
                var tests = DataSet.Where(t => t.ReflexType == ev.ReflexType).ToList();
                if (!tests.Any())
                {
                    throw new ArgumentException(
                        string.Format("ReflexCurveEarSwappedEvent processor says: No test found. TestId = {0}.",
                            ev.TestId));
                }
                foreach (var test in tests)
                {
                    var opEar = test.Ear.GetOtherEar();
                    test.Ear = opEar;
                }
                // Only stapedius swaps mark thresholds stale; other types change ear without a
                // recompute.
                if (ev.ReflexType == ReflexType.StapediusMuscleReflex)
                {
                    _reflexThresholdsNeedsUpdate = true;
                }
            }
        }

        public void Process(ReflexCurveDeleteEvent ev)
        {
            lock (LockObject)
            {
                // A positive TestId removes that one test.
                if (ev.TestId > 0)
                {
                    var test = GetTest(ev.TestId, true);
                    DataSet.Remove(test as ReflexTest);
                    // Thresholds are marked stale after the curve is removed.
                    _reflexThresholdsNeedsUpdate = true;
                }
                // TestId -1 removes every test of the reflex type; zero and other negative ids
                // change nothing.
                if (ev.TestId == -1)
                {
                    DataSet.RemoveAll(t => t.ReflexType == ev.ReflexType);
                    _reflexThresholdsNeedsUpdate = true;
                }
            }
        }

        public void Process(ReflexCurveSetThresholdEvent ev)
        {
            lock (LockObject)
            {
                var test = GetTest(ev.TestId, true) as ReflexTest;
                // A non-None status first has the selector clear statuses using this test's
                // threshold key, then assigns the new one; None skips the clearing.
                if (ev.ReflexStatus != ThresholdStatus.None)
                {
                    ReflexThresholdSelector.ClearThresholdStatus(DataSet, new ReflexThresholdKey(test));
                }
                test.ThresholdStatus = ev.ReflexStatus;
                _reflexThresholdsNeedsUpdate = true;
            }
        }

        public void Process(ReflexCurveSetDeflectionTimesEvent ev)
        {
            lock (LockObject)
            {
                var test = GetTest(ev.TestId, true) as ReflexTest;
                test.HalfDeflectionTime = ev.HalfDeflectionTime;
            }
        }

        public void Process(ReflexCurveInitializedEvent ev)
        {
            lock (LockObject)
            {
                // A new curve starts running with a NaN half deflection time until a completion or
                // deflection-times event supplies a value.
                ReflexTest test = new ReflexTest(ev.BaseData)
                {
                    ReflexType = ev.ReflexType,
                    IsRunning = true,
                    HalfDeflectionTime = double.NaN
                };
                test.SetMeasurementConditions(ev.ReflexMeasCond);

                SetNewCurrentTest(test);
                // Stamped after SetNewCurrentTest, with whatever group counter is current at that
                // moment.
                test.GroupId = _newGroupId;
                _reflexThresholdsNeedsUpdate = true;
            }
        }

        public void Process(ReflexCurveCompletedEvent ev)
        {
            lock (LockObject)
            {
                ReflexTest test = GetCurrentTest(true);
                // Other tests lose their status before this one is updated, so the completed curve
                // can hold TheOne.
                if (ev.ThresholdStatus.IsTheOne())
                {
                    ReflexThresholdSelector.ClearOtherThresholdStatus(DataSet, test);
                }
                test.IsRunning = false;
                test.UpdateOnCompletion(ev.Deflection, ev.ThresholdStatus, ev.Baseline, ev.HalfDeflectionTime,
                    ev.VerificationNeeded);
                // Clearing the current test afterwards makes later point events drop their data
                // until a new curve is initialized.
                UnSetCurrentTest();
                _reflexThresholdsNeedsUpdate = true;
            }
        }

        public void Process(ReflexCurveAbortedEvent ev)
        {
            lock (LockObject)
            {
                // A paused measurement leaves the current test running and in place.
                if (ev.MeasurementWasPaused)
                {
                    return;
                }
                var test = GetCurrentTest(false);
                if (test == null)
                {
                    // No current test so we exit, normal if pause is invoked
                    return;
                }
                test.IsRunning = false;
                var reflexType = test.ReflexType;
                // Aborted plain reflex curves are removed; decay curves are kept but stopped, as
                // are types with no case.
                switch (reflexType)
                {
                    case ReflexType.StapediusMuscleReflex:
                    case ReflexType.AcousticReflex:
                        RemoveTest(test);
                        break;
                    case ReflexType.StapediusMuscleReflexDecay:
                        break;
                    case ReflexType.AcousticReflexDecay:
                        break;
                }
                _reflexThresholdsNeedsUpdate = true;
            }
        }

        public void Process(ReflexCurvesDataReceivedEvent ev)
        {
            // Events for another aggregate are ignored; the whole DataSet is then replaced by
            // copies of the received tests.
            if (ModelId != ev.AggregateId) return;

            DataSet.Clear();
            foreach (var reflexTest in ev.Tests)
            {
                DataSet.Add(new ReflexTest((IReflexTest)reflexTest));
            }
            _reflexThresholdsNeedsUpdate = true;
        }

        public void Process(ThresholdVerificationDataEvent ev)
        {
            if (ModelId != ev.AggregateId) return;

            ReflexTest selectedTest = null;
            // Candidates share the stimulus output, type and level, belong to the current group
            // and were TheOne during measurement; the newest TestId comes first.
            var testsWithMatchingStimulus = DataSet
                .Where(t => t.StimulusOutput == ev.StimulusOutput 
                && t.StimulusType == ev.ReflexSignalType 
                && t.StimulusLevel == ev.StimulusLevel
                && t.GroupId == _newGroupId
                && t.ThresholdStatusDuringMeasurement == ThresholdStatus.TheOne)
                .OrderByDescending(t => t.TestId)
                .ToList();
            // Click and dialog verification pick the newest candidate.
            if (ev.ThresholdVerification == ThresholdVerification.ThresholdVerificationClick ||
                ev.ThresholdVerification == ThresholdVerification.ThresholdVerificationDialog)
            {
                selectedTest = testsWithMatchingStimulus.FirstOrDefault();
            }
            else if (ev.ThresholdVerification == ThresholdVerification.ThresholdVerificationAuto)
            {
                //First one is from RS measurement when TheOne is running so remove it
                if (testsWithMatchingStimulus.Count > 1)
                {
                    testsWithMatchingStimulus.RemoveAt(0);
                }              
                selectedTest = testsWithMatchingStimulus.FirstOrDefault();
            }
            // Any other verification kind, or no candidate, leaves every status unchanged.
            if (selectedTest != null)
            {
                // The chosen test becomes the only TheOne after the selector clears the others.
                ReflexThresholdSelector.ClearOtherThresholdStatus(DataSet, selectedTest);
                selectedTest.ThresholdStatus = ThresholdStatus.TheOne;
            }
        }

        public void Process(ReflexUpdateGroupIdDataEvent ev)
        {
            if (ModelId != ev.AggregateId) return;
            // Starts a new group for curves initialized after this event.
            _newGroupId++;
        }

        /// <summary>
        /// Writes one verbose line per test, prefixed with the given context.
        /// </summary>
        private void LogCurrentTests(string context)
        {
            foreach (var reflexTest in DataSet)
            {
                Logger.WriteVerbose("ReflexReadModel-" + context + ": " + reflexTest);
            }
        }

        public override
            void Process(DataModelUpdatedEvent<ReflexId, DateTime, List<ReflexTest>> ev)
        {
            if (ModelId != ev.AggregateId) return;
            // After the base update, recruitment measurement tests are removed and the selector
            // repairs threshold statuses.
            base.Process(ev);
            MeasurementId = ev.DataId;
            DataSet.RemoveAll(t => t.StimulusType == ReflexSignalType.RecruitmentMeasurement);
            ReflexThresholdSelector.FixThresholdStatus(DataSet);
            // Example: loaded groups 0, 1, 1 set the counter to 2; an empty set keeps the old
            // counter.
            if (DataSet.Count > 0)
            {
                _newGroupId = DataSet.Max(t => t.GroupId) + 1;
            }
            _reflexThresholdsNeedsUpdate = true;
        }

        protected override void AddTest(ReflexTest test, bool dueToDataUpdated)
        {
            // Tests loaded by a data update are appended as they are, without replacing tests that
            // share a key.
            if (dueToDataUpdated)
            {
                DataSet.Add(test);
                return;
            }
            var testKeyOfInput = new ReflexThresholdKey(test);
            // A new acoustic reflex or growth test replaces tests with the same threshold key;
            // decay tests and types with no case are appended beside existing ones.
            switch (test.ReflexType)
            {
                case ReflexType.AcousticReflexGrowth:
                case ReflexType.AcousticReflex:
                    ReflexThresholdSelector.RemoveTestsWithKey(DataSet, testKeyOfInput);
                    break;
                case ReflexType.StapediusMuscleReflexDecay:
                    break;
                case ReflexType.AcousticReflexDecay:
                    break;
            }
            DataSet.Add(test);
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the typed GetCurrentTest and returns
        /// the result as IReflexTest.
        /// </summary>
        IReflexTest IImmittanceReadModel<IReflexTest, ReflexId, DateTime, List<ReflexTest>>.GetCurrentTest(
            bool throwExceptionIfNotFound)
        {
            return GetCurrentTest(throwExceptionIfNotFound);
        }

        /// <summary>
        /// A new wrapper over Tests is built on each read.
        /// </summary>
        public IReflexTests ReflexTests
        {
            get { return new ReflexTests(Tests); }
        }

        public IReflexThresholds ReflexThresholds
        {
            get
            {
                // Recomputes only when a handler has marked the thresholds stale, then clears the
                // flag until the next change.
                if (_reflexThresholdsNeedsUpdate)
                {
                    _reflexThresholds.UpdateReflexThresholds(Tests);
                    _reflexThresholdsNeedsUpdate = false;
                }
                return _reflexThresholds;
            }
        }
    }

    /// <summary>
    /// Registered under both the reflex repository interface and the generic command model
    /// repository interface.
    /// </summary>
    [RegisterType(typeof(IReflexRepository<ICmdModel<ReflexId, DateTime, IReflexReadModel, List<ReflexTest>, ReflexTest, IReflexTest>>))]
    [RegisterType(typeof(ICommandModelRepository<ReflexId>))]
    public class ReflexRepository :
        ModelRepositoryBase<
            ReflexId, DateTime, ICmdModel<ReflexId, DateTime, IReflexReadModel, List<ReflexTest>, ReflexTest, IReflexTest>,
            IReflexReadModel, List<ReflexTest>, IReflexTest, ReflexTest>,
        IReflexRepository<ICmdModel<ReflexId, DateTime, IReflexReadModel, List<ReflexTest>, ReflexTest, IReflexTest>>
    {
        public ReflexRepository(Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve lazyResolver, Jalvetro.Framework.DI.Interface.IObjectFactory<IEventStream<ReflexId>> streamFactory,
            DataStorage.Interface.IDataStorage<ReflexId> dataStorage,
            IMessenger messenger, ILogger log)
            : base(lazyResolver, streamFactory, dataStorage, messenger, log)
        {
            DebugString = "ReflexRepository";
            log.WriteVerbose(DebugString + " Constructed");
        }
        /// <summary>
        /// Overrides that create the concrete ReflexCmdModel and ReflexReadModel for a given id.
        /// </summary>
        protected override ICmdModel<ReflexId, DateTime, IReflexReadModel, List<ReflexTest>, ReflexTest, IReflexTest> CreateCommandModel(ReflexId id, IEventStream<ReflexId> stream, IMessenger messenger, ILogger logger)
        {
            return new ReflexCmdModel(id, stream, messenger, logger);
        }
        protected override IReflexReadModel CreateReadModel(ReflexId id, ILogger logger)
        {
            return new ReflexReadModel(id, logger);
        }
    }
}
