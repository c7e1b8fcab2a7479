/*
 * Keeps a live view of immittance readings: probe status, current pressure and admittance, the
 * baseline, a rolling window of admittance-over-time points, the active measurement type and the
 * TPP of the latest qualifying test. The view is filled only by the messenger events registered in
 * the constructor, and each handler updates state and then broadcasts OnlineValuesUpdatedEvent so
 * listeners re-read the properties. Curve, model and ear events all lead to UpdateTpp, which
 * re-selects the test for the current ear. The time-point list and its running clock are shared
 * between the online-values handler and readers, guarded by one lock object.
 */
namespace IxbeVel.Immittance.DeviceValues
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Numerics;

    using Jalvetro.Framework.DI.Interface.Register;
    using NorsaVel.DataModel.Interface;
    using IxbeVel.Immittance.DataController.Interface;
    using IxbeVel.Immittance.DataController.Interface.Tymp;
    using IxbeVel.Immittance.DataModel.Interface.Tymp;
    using IxbeVel.Immittance.DeviceValues.Interface;
    using IxbeVel.Immittance.Interface;
    using IxbeVel.Immittance.Interface.Tymp;
    using IxbeVel.Immittance.MeasurementSettings.Interface;
    using IxbeVel.Immittance.TestModel.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface;
    using ValdaVan.Modules.Common.Logger.Interface;

    /// <summary>
    /// The attribute registers this class under IOnlineValues, so consumers resolve it through that
    /// interface.
    /// </summary>
    [RegisterType(typeof(IOnlineValues))]
    public class OnlineValuesReadModel : IOnlineValues, IGlobalSingletonDependency
    {
        #region Fields

        private ProbeStatus _probeStatus;

        private double _currentPressure;

        private readonly object _lockObject = new object();

        private readonly DateTime _startTime = DateTime.Now;

        private ITympTest _currentTppTest;

        private Complex _admittanceBaseLine;

        private readonly IMessenger _messenger;

        private MeasurementType _activeMeasurementType = MeasurementType.Tpp;

        /// <summary>
        /// Newest point first, and each Time is seconds since the first point stored after the last
        /// reset, trimmed to roughly the last 10 seconds.
        /// </summary>
        private List<AdmittanceTimePoint> _admittanceTimePoints = new List<AdmittanceTimePoint>();

        private readonly ITympController _tympController;

        private readonly IGeneralMeasurementSettings _generalMs;

        private readonly ILogger _logger;

        /// <summary>
        /// Event time of the last stored sample, read to compute the gap to the next one; it stays
        /// null until a first point is stored.
        /// </summary>
        private DateTime? _previous;

        /// <summary>
        /// Running sum of the gaps between stored samples in seconds, used as the Time of each new
        /// point.
        /// </summary>
        private double _totalTime;

        #endregion

        public OnlineValuesReadModel(IMessenger messenger, ITympController tympController, ISettingsRepository msRepo, ILogger logger)
        {
            this._messenger = messenger;
            this._tympController = tympController;
            this._logger = logger;

            this._probeStatus = ProbeStatus.Unknown;
            // The settings object is fetched once and kept, and its Ear is read again on every
            // UpdateTpp call.
            this._generalMs = (IGeneralMeasurementSettings)msRepo.GetSettings(GeneralMeasurementSettingModelId.UniqueId);

            // Picks up a model that already exists before any event arrives; since _currentTppTest
            // starts null, any matching test found here triggers a send.
            var model = tympController.GetCurrentModel();
            if (model != null)
            {
                this.UpdateTpp(model.ModelId);
            }

            // register for events that we need to build up the read model
            this._messenger.Register<OnlineValuesChangedEvent>(this, this.HandleEvent);
            this._messenger.Register<ProbeStatusChangedEvent>(this, this.HandleEvent);
            this._messenger.Register<DataModelUpdatedEvent<TympId, DateTime, List<TympTest>>>(
                this,
                this.HandleEvent);
            this._messenger.Register<ActiveModelChangedEvent<TympId>>(this, this.HandleEvent);
            this._messenger.Register<TympCurveCompletedEvent>(this, this.HandleEvent);
            this._messenger.Register<TympCurveAbortedEvent>(this, this.HandleEvent);
            this._messenger.Register<TympCurveRearrangedEvent>(this, this.HandleEvent);
            this._messenger.Register<TympCurveDeletedEvent>(this, this.HandleEvent);
            this._messenger.Register<GeneralMeasurementSettingsUpdatedEvent>(this, this.HandleEvent);
            this._messenger.Register<ActiveMeasurementTypeChangedEvent>(this, this.HandleEvent);
            this._messenger.Register<TympCurveChangedEvent>(this, this.HandleEvent);
            this._messenger.Register<TympCurvesDataReceivedEvent>(this, this.HandleEvent);
        }

        #region Event Handling

        /// <summary>
        /// The six curve events update without forcing, so listeners hear about them only when the
        /// selected test changes.
        /// </summary>
        private void HandleEvent(TympCurvesDataReceivedEvent ev)
        {
            this.UpdateTpp(ev.AggregateId);
        }

        private void HandleEvent(TympCurveChangedEvent ev)
        {
            this.UpdateTpp(ev.AggregateId);
        }

        private void HandleEvent(TympCurveRearrangedEvent ev)
        {
            this.UpdateTpp(ev.AggregateId);
        }

        private void HandleEvent(TympCurveDeletedEvent ev)
        {
            this.UpdateTpp(ev.AggregateId);
        }

        private void HandleEvent(TympCurveCompletedEvent ev)
        {
            this.UpdateTpp(ev.AggregateId);
        }

        private void HandleEvent(TympCurveAbortedEvent ev)
        {
            this.UpdateTpp(ev.AggregateId);
        }

        private void HandleEvent(ProbeStatusChangedEvent ev)
        {
            this.Process(ev);
        }

        private void HandleEvent(OnlineValuesChangedEvent ev)
        {
            lock (this._lockObject)
            {
                // These values are updated even when the sample is NaN; only the time-point step
                // below is skipped.
                this._currentPressure = ev.CurrentAdmittancePressurePoint.Pressure;
                this.CurrentAdmittance = ev.CurrentAdmittancePressurePoint.Admittance;
                this._admittanceBaseLine = ev.AdmittanceBaseLine;
                // A NaN in either magnitude skips the point and leaves _previous alone, so the
                // next valid gap also covers the skipped samples.
                if (!double.IsNaN(this.CurrentAdmittance.Magnitude) && !double.IsNaN(this._admittanceBaseLine.Magnitude))
                {
                    if (this._admittanceTimePoints.Count > 0)
                    {
                        // _previous is set whenever a point was stored, so it has a value here.
                        // Example: samples 0.5 s apart with _totalTime 3.0 give a new point at
                        // 3.5.
                        var time = (ev.Time - this._previous.Value).TotalSeconds;
                        this._totalTime += time;
                        this._admittanceTimePoints.Insert(
                            0,
                            new AdmittanceTimePoint(
                                this._totalTime,
                                this.CurrentAdmittance,
                                this._admittanceBaseLine));
                    }
                    else
                    {
                        // The first point after a reset starts the clock at 0, matching
                        // _totalTime, which is 0 then.
                        this._admittanceTimePoints.Insert(
                            0,
                            new AdmittanceTimePoint(0, this.CurrentAdmittance, this._admittanceBaseLine));
                    }

                    if (this._admittanceTimePoints.Count > 0)
                    {
                        // Drops points 10 s or more older than the newest, but only once the
                        // newest Time exceeds 10. Example: newest 12.5 removes Time up to 2.5,
                        // while newest 10.0 removes nothing. The newest point never matches, so
                        // only Process can empty the list.
                        this._admittanceTimePoints.RemoveAll(
                            atp =>
                                {
                                    return this._admittanceTimePoints.First().Time - atp.Time >= 10.0
                                           && this._admittanceTimePoints.First().Time - 10.0 > 0.0;
                                });
                    }

                    this._previous = ev.Time;
                }
            }

            // Sent outside the lock and for every event, including NaN samples that stored no
            // point.
            this._messenger.Send(new OnlineValuesUpdatedEvent());
        }

        private void HandleEvent(ActiveModelChangedEvent<TympId> ev)
        {
            // Forced, so a model switch always notifies even if the same test stays selected.
            this.UpdateTpp(ev.AggregateId, true);
        }

        private void HandleEvent(DataModelUpdatedEvent<TympId, DateTime, List<TympTest>> ev)
        {
            this.UpdateTpp(ev.AggregateId, true);
        }

        private void HandleEvent(GeneralMeasurementSettingsUpdatedEvent ev)
        {
            // Only an ear change re-selects; using the controller's current id means UpdateTpp's
            // id check passes whenever a model exists.
            if (ev.HasNewEar())
            {
                this.UpdateTpp(this._tympController.GetCurrentModelId());
            }
        }

        private void HandleEvent(ActiveMeasurementTypeChangedEvent ev)
        {
            // Stored without the lock and announced right away; nothing else depends on it here.
            this._activeMeasurementType = ev.MeasurementType;
            this._messenger.Send(new OnlineValuesUpdatedEvent());
        }

        private void UpdateTpp(TympId tympId, bool forceUpdate = false)
        {
            // Events for a model that is not the controller's current one are ignored, and so is an
            // ear change while there is no current model yet. This also means GetCurrentModel
            // below refers to the same model.
            if (this._tympController.GetCurrentModelId() != tympId || tympId == null)
            {
                return;
            }

            // Takes the last test in the model's order for the configured ear, leaving out
            // SearchTpp sweeps; the result is null when there is no model or no such test.
            var newTest = this._tympController.GetCurrentModel()
                ?.Tests.Where(
                    t => 
                        t.Ear == this._generalMs.Ear
                        && t.SweepSpeed != TympSweepSpeed.SearchTpp)
                .LastOrDefault();

            // Change means null-ness differs, or both exist with different TestIds; when newTest
            // is non-null and null-ness matches, _currentTppTest is also non-null, so the TestId
            // access is reached only then.
            if (forceUpdate || (newTest == null) != (this._currentTppTest == null)
                || (newTest != null && newTest.TestId != this._currentTppTest.TestId))
            {
                this._currentTppTest = newTest;
                this._messenger.Send(new OnlineValuesUpdatedEvent());
            }
        }

        #endregion

        #region Properties

        public ProbeStatus ProbeStatus => this._probeStatus;

        public Complex CurrentAdmittance { get; private set; }

        /// <summary>
        /// Returns 0.0 when there is no test, no derived values or a NaN TPP, so 0 cannot be told
        /// apart from a measured 0.
        /// </summary>
        public double CurrentTpp
        {
            get
            {
                if (this._currentTppTest == null
                    || this._currentTppTest.OriginalDerivedValues == null)
                {
                    return 0.0;
                }

                var tpp = this._currentTppTest.OriginalDerivedValues.Tpp;
                return double.IsNaN(tpp) ? 0.0 : tpp;
            }
        }

        public double CurrentPressure => this._currentPressure;

        public Complex AdmittanceBaseLine => this._admittanceBaseLine;

        public ReadOnlyCollection<AdmittanceTimePoint> AdmittanceTimePoints
        {
            get
            {
                lock (this._lockObject)
                {
                    // A copy is taken under the lock, so callers see a stable snapshot that later
                    // inserts and removals do not change.
                    return this._admittanceTimePoints.ToList().AsReadOnly();
                }
            }
        }

        public MeasurementType ActiveMeasurementType => this._activeMeasurementType;

        #endregion

        #region Public Methods
        public void Process(ProbeStatusChangedEvent ev)
        {
            // Ignore is sticky only against Active: an Active event is dropped while ignored, but
            // any other status replaces Ignore.
            if (ev.ProbeStatus == ProbeStatus.Active && this._probeStatus == ProbeStatus.Ignore)
            {
                return;
            }

            this._probeStatus = ev.ProbeStatus;
            // NotUsed resets the rolling admittance window so the next valid sample starts a fresh
            // time axis.
            if (this._probeStatus == ProbeStatus.NotUsed)
            {
                lock (this._lockObject)
                {
                    // A new list is assigned rather than cleared. Views handed out earlier keep
                    // the old points. _totalTime restarts at 0; _previous is not touched here.
                    this._admittanceTimePoints = new List<AdmittanceTimePoint>();
                    this._totalTime = 0;
                }
            }

            // Sent for every accepted event, even when the status value did not change.
            this._messenger.Send(new OnlineValuesUpdatedEvent());
        }
        #endregion
    }
}
