/*
 * Holds the run state of the simulated tymp, ETFP and reflex measurements, and the stop requests
 * callers raise while these run. Requests are only recorded here. A later call to
 * PossiblyStopTympMeasurement or PossiblyStopReflexMeasurement consumes them, so a stop takes
 * effect at that check rather than at once. The class also counts the remaining reflex threshold
 * checks and records which stimulus and signal combinations a reflex run has passed through.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.TestModel.Interface.Reflex;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.DemoDevices
{
    public sealed class DevMeasurementStateMachine
    {
        private readonly ILogger _logger;


        #region Tymp
        private bool _isTympRunning;
        private TympStopRequest _tympStopRequest;

        internal DevMeasurementStateMachine(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Copies only the reflex state, the measurement to resume, the threshold finding and the
        /// remaining check count. The tymp and ETFP flags, pending stop requests, the reflex stop
        /// flag and the combination history all start at their defaults in the new machine.
        /// </summary>
        internal DevMeasurementStateMachine(DevMeasurementStateMachine oldMachine)
        {
            _logger = oldMachine._logger;
            ReflexMeasurementState = oldMachine.ReflexMeasurementState;
            MeasurementToBeResumed = oldMachine.MeasurementToBeResumed;
            MyThresholdFinding = oldMachine.MyThresholdFinding;
            SetThresholdChecks(oldMachine.NumberOfRemainingThresholdChecks);
        }

        internal bool IsTympRunning
        {
            get { return _isTympRunning; }
            set { _isTympRunning = value; }
        }

        public TympStopRequest TympStopRequest
        {
            get { return _tympStopRequest; }
            set { _tympStopRequest = value; }
        }

        /// <summary>
        /// The request is recorded only while a tymp sweep is running, so a request made before or
        /// after a sweep is dropped rather than stopping the next one.
        /// </summary>
        internal void RequestFullTympMeasurementStop()
        {
            if (IsTympRunning)
            {
                TympStopRequest = TympStopRequest.FullStopRequest;
            }
        }

        internal void RequestTympMeasurementStopWithNewCurve()
        {
            if (IsTympRunning)
            {
                TympStopRequest = TympStopRequest.MakeNewCurveRequest;
            }
        }

        /// <summary>
        /// Consumes the pending request. With none pending, it returns NoRequest and leaves the
        /// sweep running. Otherwise it marks the sweep as stopped, clears the request and returns
        /// it, so the caller can tell a full stop from a new-curve restart.
        /// </summary>
        internal TympStopRequest PossiblyStopTympMeasurement()
        {
            TympStopRequest originalRequest = TympStopRequest;

            if (TympStopRequest == TympStopRequest.NoRequest)
            {
                //nothing will change;
                return TympStopRequest.NoRequest;
            }

            IsTympRunning = false;
            TympStopRequest = TympStopRequest.NoRequest;
            return originalRequest;
        }
        #endregion


        #region Reflex
        private MeasurementState _reflexMeasurementState;
        private ReflexThresholdFinding _myThresholdFinding;
        private int _numberOfRemainingThresholdChecks;
        private bool _reflexStopRequested;
        private Tuple<StimulusOutput, ReflexSignalType> _currentCombo;
        private readonly List<Tuple<StimulusOutput, ReflexSignalType>> _completedCombos = new List<Tuple<StimulusOutput, ReflexSignalType>>();
        internal ReflexMeasurementDescription? MeasurementToBeResumed = null;

        internal MeasurementState ReflexMeasurementState
        {
            get { return _reflexMeasurementState; }
            set { _reflexMeasurementState = value; }
        }

        internal ReflexThresholdFinding MyThresholdFinding
        {
            get { return _myThresholdFinding; }
            set { _myThresholdFinding = value; }
        }

        /// <summary>
        /// Ipsilateral runs start with no threshold found, and every other reflex type starts as if
        /// absence and presence were both found. While the reflex measurement is Stopping, the
        /// finding is left unchanged.
        /// </summary>
        internal void InitThresholdFinding(ReflexType reflexType)
        {
            if (ReflexMeasurementState == MeasurementState.Stopping)
            {
                return;
            }

            MyThresholdFinding = (reflexType == ReflexType.Ipsilateral)
                                     ? ReflexThresholdFinding.NoneFound
                                     : ReflexThresholdFinding.AbsenceAndPresenceFound;
        }

        internal int NumberOfRemainingThresholdChecks
        {
            get { return _numberOfRemainingThresholdChecks; }
        }

        private void SetThresholdChecks(int value)
        {
            _numberOfRemainingThresholdChecks = value;
        }

        internal void InitNumberOfRemainingThresholdChecks(IReflexDeviceSettings reflexDeviceSettings)
        {
            SetThresholdChecks(EnumUtil.GetNumberOfChecks(reflexDeviceSettings.DeviceThresholdVerification));
        }

        /// <summary>
        /// A non-ipsilateral type zeroes the count but does not return, so the finding check below
        /// still runs. The count changes only once absence and presence are both found. Settings
        /// that disable verification set it to 0, and the others decrement it, e.g. 2 becomes 1. An
        /// unlisted setting throws.
        /// </summary>
        internal void UpdateNumberOfRemainingThresholdChecks(IReflexDeviceSettings reflexDeviceSettings)
        {
            if (reflexDeviceSettings.ReflexType != ReflexType.Ipsilateral)
            {
                SetThresholdChecks(0);
            }
            if (MyThresholdFinding != ReflexThresholdFinding.AbsenceAndPresenceFound)
            {
                return;
            }
            switch (reflexDeviceSettings.DeviceThresholdVerification)
            {
                case ThresholdVerification.None:
                case ThresholdVerification.NoThresholdVerification:
                case ThresholdVerification.Off:
                    SetThresholdChecks(0);
                    return;
                case ThresholdVerification.AlwaysVerify:
                case ThresholdVerification.One:
                case ThresholdVerification.Two:
                case ThresholdVerification.Three:
                    SetThresholdChecks(_numberOfRemainingThresholdChecks - 1);
                    return;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        internal bool ReflexStopRequested
        {
            get { return _reflexStopRequested; }
            set { _reflexStopRequested = value; }
        }

        /// <summary>
        /// Active states, including Stopping, set the flag for later consumption; finished states
        /// ignore the request; any other value throws.
        /// </summary>
        internal void RequestReflexMeasurementStop()
        {
            switch (ReflexMeasurementState)
            {
                case MeasurementState.Running:
                case MeasurementState.Paused:
                case MeasurementState.Pausing:
                case MeasurementState.Stopping:
                    ReflexStopRequested = true;
                    break;
                case MeasurementState.Stopped:
                case MeasurementState.Completed:
                case MeasurementState.Error:
                    return;
                default:
                    throw new ArgumentOutOfRangeException("Unknown MeasurementState: " + ReflexMeasurementState);
            }
        }

        //returns false if immediate stop was not possible
        internal bool StopReflexMeasurement()
        {
            // While a tymp or ETFP measurement runs, this returns true and no reflex stop is
            // requested at all. Otherwise a stop is requested, and only a Paused run is stopped
            // right here. In other states the method returns false and leaves any flag it set for
            // PossiblyStopReflexMeasurement.
            if (_isEtfpRunning || _isTympRunning)
            {
                return true;
            }
            RequestReflexMeasurementStop();
            switch (ReflexMeasurementState)
            {
                case MeasurementState.Paused:
                    PossiblyStopReflexMeasurement();
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Consumes the stop flag: it clears the measurement to resume so nothing is left to
        /// resume, moves to Stopped and resets the flag. If no stop was requested, it returns false
        /// and changes nothing.
        /// </summary>
        internal bool PossiblyStopReflexMeasurement()
        {
            if (!ReflexStopRequested)
            {
                return false;
            }

            MeasurementToBeResumed = null;
            ReflexMeasurementState = MeasurementState.Stopped;
            ReflexStopRequested = false;
            return true;
        }

        internal Tuple<StimulusOutput, ReflexSignalType> CurrentCombo
        {
            get { return _currentCombo; }
            // Null and repeated values are ignored, so the history grows only when the combination
            // actually changes. The combination being replaced is moved into the completed list.
            set
            {
                if (value == null)
                {
                    return;
                }
                if (value.Equals(_currentCombo))
                {
                    return;
                }
                var previousCombo = _currentCombo;
                _currentCombo = value;
                _completedCombos.Add(previousCombo);
            }
        }

        /// <summary>
        /// Returns a new list, so callers can change it without touching the history. The current
        /// combination is appended unless the caller says it is still in progress.
        /// </summary>
        internal List<Tuple<StimulusOutput, ReflexSignalType>> GetCompletedCombos(bool currentComboIsComplete = true)
        {
            var result = new List<Tuple<StimulusOutput, ReflexSignalType>>();
            result.AddRange(_completedCombos);
            if (currentComboIsComplete)
            {
                result.Add(CurrentCombo);
            }
            return result;
        }
        #endregion


        /// <summary>
        /// A running tymp sweep reports Running whatever the reflex state is; otherwise the reflex
        /// state is returned as it is.
        /// </summary>
        public MeasurementState TympReflexMeasurementState
        {
            get
            {
                if (IsTympRunning)
                {
                    return MeasurementState.Running;
                }
                return ReflexMeasurementState;
            }
        }

        /// <summary>
        /// Paused, Pausing and Stopping reflex states also count as running, because only Stopped,
        /// Error and Completed are excluded.
        /// </summary>
        internal bool IsMeasurementRunning
        {
            get
            {
                return IsTympRunning || IsEtfpRunning
                    || (ReflexMeasurementState != MeasurementState.Stopped
                    && ReflexMeasurementState != MeasurementState.Error
                    && ReflexMeasurementState != MeasurementState.Completed);
            }
        }

        #region ETFP List
        private bool _isEtfpRunning;

        internal bool IsEtfpRunning
        {
            get { return _isEtfpRunning; }
            set { _isEtfpRunning = value; }
        }
        #endregion

    }
}
