/*
 * Runs tympanometry on the device in three modes: an automatic pressure sweep, a manual tymp where
 * the caller steers pressure, and a resting-pressure mode that holds pressure after the curve is
 * closed. A non-null _measurementSettings marks an active measurement. The start methods set it,
 * StopMeasurement and Handle_ENDTYMP clear it, and Handle_TYMPD and the delayed pressure sender
 * check it. _mutex serialises stopping, ending and pressure sending, and _reTymp carries the
 * resting-pressure state into the next manual start.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using NorsaVel.Devices.ZodiacRaw;
using NorsaVel.Devices.ZodiacRaw.Commands;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.TestModel.Interface.Tymp;
using IxbeVel.Immittance.Zodiac.Commands;
using ValdaVan.Modules.Common.Logger.Interface;


namespace IxbeVel.Immittance.Zodiac.Handlers
{
    internal class TympMeasurementHandler : HandlerBase
    {
        private ITympDeviceSettings _measurementSettings;
        private readonly Stopwatch _lastCompletedSw = Stopwatch.StartNew();
        /// <summary>
        /// Latest pressure requested through UpdatePressure; the delayed sender reads it after
        /// waiting, so the most recent value is the one sent.
        /// </summary>
        private double _lastUpdatePressure;
        /// <summary>
        /// True while a delayed send task runs, during which further updates only change
        /// _lastUpdatePressure.
        /// </summary>
        private bool _lastUpdateActive;
        private object _mutex = new object();

        private ITympDataSink _tympDataSink;

        public TympMeasurementHandler(ZodiacDevice dev, ILogger logger) : base(dev, logger)
        {
            _reTymp = false;
        }

        /// <summary>
        /// Time since the last manual pressure command, used to space sends at least 200 ms apart.
        /// </summary>
        private Stopwatch _lastUpdatePressureStopwatch = Stopwatch.StartNew();
        /// <summary>
        /// Set by StopTympButKeepPressure, so the next manual start skips the TYMPMAN command and
        /// only reopens the curve.
        /// </summary>
        private bool _reTymp;

        /// <summary>
        /// Returns with no effect when the device is disconnected or not ready, or when no tymp
        /// sink is set; no outcome is reported to the caller.
        /// </summary>
        public void StartTympMeasurement(ITympDeviceSettings settings, bool isManual, double? manualTympPressure)
        {
            if (!Dev.IsConnected || _tympDataSink == null || !Dev.ReadyForMeasurement)
            {
                return;
            }

            Dev.Started();

            // ProbeB picks the screener values and any other probe the diagnostic values.
            var useScreener = Dev.ActiveProbe == ProbeType.ProbeB;

            if (!isManual)
            {
                var command = new TYMPSWEEP_Command(
                    settings.Ear,
                    1,
                    settings.ProbeToneFrequency,
                    useScreener ? settings.MinimumPressureScreener : settings.MinimumPressureDiagnostic,
                    useScreener ? settings.MaximumPressureScreener : settings.MaximumPressureDiagnostic,
                    useScreener ? settings.SweepDirectionScreener : settings.SweepDirectionDiagnostic,
                    useScreener ? settings.PumpSpeedScreener : settings.PumpSpeedDiagnostic,
                    useScreener ? FwConvertTypes.ToFwValue(settings.TympMeasurementStopCriteriaScreener) : FwConvertTypes.ToFwValue(settings.TympMeasurementStopCriteriaDiagnostic));

                // The sweep is sent only if the device reaches idle within the 1000 limit given to
                // WaitForIdleState. If it does not, or the command is rejected, Dev.Stopped undoes
                // Dev.Started.
                if (Dev.WaitForIdleState(1000) && Dev.ExecuteCommand(command, true))
                {
                    _measurementSettings = settings;
                    var pumpSpeed = Dev.ActiveProbe == ProbeType.ProbeB ? settings.PumpSpeedScreener : settings.PumpSpeedDiagnostic;
                    // The same pump speed that was sent is reported to the sink, converted with
                    // ToSpeedEnum.
                    _tympDataSink.TympCurveStarted(settings.Ear, settings.ProbeToneFrequency, pumpSpeed.ToSpeedEnum(true), Dev.ActiveProbe == ProbeType.ProbeB ? settings.SweepDirectionScreener : settings.SweepDirectionDiagnostic, Dev.ActiveProbe, useScreener ? settings.TympTypeCalculationEnabledScreener : settings.TympTypeCalculationEnabledDiagnostic);
                    Dev.MeasurementType = MeasurementType.Tymp;
                    return;
                }

                Dev.Stopped();
                return;
            }

            if (!_reTymp)
            {
                // manualTympPressure must have a value here, because Nullable.Value throws
                // InvalidOperationException when it is null.
                var command = new TYMPMAN_Command(
                    settings.Ear,
                    1,
                    settings.ProbeToneFrequency,
                    manualTympPressure.Value,
                    200,
                    0);

                if (Dev.ExecuteCommand(command, true))
                {
                    _measurementSettings = settings;

                    // ReSharper disable once UnusedVariable
                    var pumpSpeed = Dev.ActiveProbe == ProbeType.ProbeB ? settings.PumpSpeedScreener : settings.PumpSpeedDiagnostic;
                    // Manual curves report speed 0 converted with ToSpeedEnum instead of a pump
                    // speed.
                    _tympDataSink.TympCurveStarted(settings.Ear, settings.ProbeToneFrequency, 0.ToSpeedEnum(true), Dev.ActiveProbe == ProbeType.ProbeB ? settings.SweepDirectionScreener : settings.SweepDirectionDiagnostic, Dev.ActiveProbe, useScreener ? settings.TympTypeCalculationEnabledScreener : settings.TympTypeCalculationEnabledDiagnostic);
                    Dev.MeasurementType = MeasurementType.ManualTymp;
                    return;
                }

                Dev.Stopped();
                return;
            }

            // Re-tymp path: no command is sent and only the curve is reopened, although
            // Dev.Started was still called above.
            _measurementSettings = settings;
            // ReSharper disable once UnusedVariable
            var pumpSpeed3 = Dev.ActiveProbe == ProbeType.ProbeB ? settings.PumpSpeedScreener : settings.PumpSpeedDiagnostic;
            _tympDataSink.TympCurveStarted(settings.Ear, settings.ProbeToneFrequency, 0.ToSpeedEnum(true), Dev.ActiveProbe == ProbeType.ProbeB ? settings.SweepDirectionScreener : settings.SweepDirectionDiagnostic, Dev.ActiveProbe, useScreener ? settings.TympTypeCalculationEnabledScreener : settings.TympTypeCalculationEnabledDiagnostic);
            Dev.MeasurementType = MeasurementType.ManualTymp;
            _reTymp = false;
        }

        /// <summary>
        /// Closes the curve but keeps _measurementSettings, so TYMPD values still update the
        /// current values and pressure updates are still sent in resting-pressure mode.
        /// </summary>
        public void StopTympButKeepPressure()
        {
            lock (_mutex)
            {
                _reTymp = true;
                Dev.MeasurementType = MeasurementType.TympRestingPressure;
                _tympDataSink.TympCurveCompleted(false);
            }
        }

        /// <summary>
        /// Reports completion only if a measurement is active and does not call Dev.Stopped; it
        /// also clears the resting-pressure state.
        /// </summary>
        public void StopMeasurement()
        {
            lock (_mutex)
            {
                if (_measurementSettings != null)
                {
                    _tympDataSink.TympCurveCompleted(false);
                    _measurementSettings = null;
                }

                _reTymp = false;
            }
        }

        public void SetTympDataSink(ITympDataSink sink)
        {
            _tympDataSink = sink;
        }

        /// <summary>
        /// Throttles manual pressure: an unchanged value is ignored, and while a delayed send is
        /// pending a new value only replaces the stored one.
        /// </summary>
        public void UpdatePressure(double pressure)
        {
            if (pressure == _lastUpdatePressure)
            {
                return;
            }

            _lastUpdatePressure = pressure;

            if (_lastUpdateActive)
            {
                return;
            }

            var task = new Task(UpdatePressureDelayed);
            task.Start();
        }

        public void UpdatePressureDelayed()
        {
            _lastUpdateActive = true;

            try
            {
                // For example, if the last send was 50 ms ago the task sleeps 150 ms, and after
                // 200 ms or more it goes straight to the lock.
                if (_lastUpdatePressureStopwatch.ElapsedMilliseconds < 200)
                {
                    Thread.Sleep((int)(200 - _lastUpdatePressureStopwatch.ElapsedMilliseconds));
                }

                lock (_mutex)
                {
                    // With no active measurement nothing is sent and the stopwatch is not
                    // restarted.
                    if (_measurementSettings == null)
                    {
                        return;
                    }

                    Dev.ExecuteCommand(new TYMPMANUPD_Command(_lastUpdatePressure), false);
                    _lastUpdatePressureStopwatch.Restart();
                }
            }
            finally
            {
                _lastUpdateActive = false;
            }
        }

        public void SetMeasurementSettings(ITympDeviceSettings measurementSettings)
        {
            _measurementSettings = measurementSettings;
        }

        /// <summary>
        /// Tokens: 0 pressure, 1 admittance, 2 phase. Points with any NaN value are dropped. Curve
        /// points reach the sink only during a sweep or a manual tymp, while resting-pressure mode
        /// reports current values only.
        /// </summary>
        public void Handle_TYMPD(string arg)
        {
            if (Dev.MeasurementType == MeasurementType.Tymp || Dev.MeasurementType == MeasurementType.ManualTymp || Dev.MeasurementType == MeasurementType.TympRestingPressure)
            {
                var tokens = FwStringParser.SplitQuoted(arg, true);

                if (_measurementSettings == null)
                {
                    return;
                }

                var pressure = FwConvert.ToDouble(tokens[0]);
                var admittance = FwConvert.ToDouble(tokens[1]);
                var phase = FwConvert.ToDouble(tokens[2]);

                if (double.IsNaN(pressure) || double.IsNaN(admittance) || double.IsNaN(phase))
                {
                    return;
                }

                var admittancePressurePoint = new AdmittancePressurePoint(phase, pressure, admittance);

                if (Dev.MeasurementType == MeasurementType.Tymp || Dev.MeasurementType == MeasurementType.ManualTymp)
                {
                    _tympDataSink.TympPointsMeasured(new List<AdmittancePressurePoint> { admittancePressurePoint });
                }

                StatusSink.CurrentValuesChanged(Dev.LastAdmittanceBaseline, admittancePressurePoint, DateTime.Now);
            }
        }

        /// <summary>
        /// Token 0 is the aborted flag, and the callback is ignored when no measurement is active.
        /// Resetting _lastUpdatePressure to 0 means a later UpdatePressure(0) is ignored while any
        /// other value is sent.
        /// </summary>
        public void Handle_ENDTYMP(string arg)
        {
            lock (_mutex)
            {
                if (_measurementSettings == null)
                {
                    return;
                }

                var tokens = FwStringParser.SplitQuoted(arg, true);
                var aborted = FwConvert.ToBool(tokens[0]);

                _tympDataSink.TympCurveCompleted(aborted);

                _measurementSettings = null;

                Dev.Stopped();
                _reTymp = false;
                _lastUpdatePressure = 0;
            }
        }
    }
}
