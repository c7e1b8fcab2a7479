/*
 * Runs an ETFP pressure sweep on the Zodiac device and turns its text replies into pressure/time
 * points and tube openings for a data sink. StartMeasurement checks that the device is ready,
 * stores the settings and sends a start command. Handle_ETFPD then adds one point per device
 * message, and Handle_ENDETFP reports the tube openings and resets. The stored settings act as the
 * running flag: StopMeasurement, StopPump and Handle_ETFPD do nothing while they are null, and
 * Clear nulls them. SetETFPDataSink must be called first, because StartMeasurement returns
 * silently without a sink.
 */
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.TestModel.Interface.ETFP;
using IxbeVel.Immittance.Zodiac.Commands;
using IxbeVel.Immittance.Zodiac.Interface;
using NorsaVel.Devices.ZodiacRaw;
using NorsaVel.Devices.ZodiacRaw.Commands;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.Zodiac.Handlers
{
    internal class ETFPMeasurementHandler : HandlerBase
    {
        public ETFPMeasurementHandler(ZodiacDevice dev, ILogger logger) : base(dev, logger)
        {
        }

        public void StartMeasurement(IETFPDeviceSettings settings)
        {
	        LogVerbose("StartMeasurement()");
	        // Nothing is sent and no state changes if the device is disconnected, not idle, not
	        // ready, or no sink is set.
	        if (!Dev.IsConnected || _etfpDataSink == null || !Dev.IsInIdleState || !Dev.ReadyForMeasurement) return;
	        _etfpDataCurve = new List<PressureTimePoint>();
	        _settings = settings;

	        // Elapsed time is reset only when no measurement type is active, so a restart while
	        // the device still reports ETFP keeps counting from the previous time.
	        if (Dev.MeasurementType == MeasurementType.None)
	        {
		        _totalTime = 0;
	        }

	        double pressure;
	        // Only Positive selects the positive pressure; any other direction uses the negative
	        // one.
	        if (settings.SweepDirection == SweepDirection.Positive)
	        {
		        pressure = settings.PositivePressure;
	        }
	        else
	        {
		        pressure = settings.NegativePressure;
	        }

	        // The same interval sent to the device here also spaces the timestamps in
	        // Handle_ETFPD.
	        var cmd = new ETFP_Command((int)ETFPStates.Start, settings.Ear, pressure, settings.SweepSpeed, measurementInterval);

	        if (Dev.ExecuteCommand(cmd))
	        {
		        // The curve-started notice and the type switch happen only on the first successful
		        // start, not on repeated starts of an ETFP measurement.
		        if (Dev.MeasurementType != MeasurementType.ETFP)
		        {
			        _etfpDataSink.ETFPCurveStarted(settings.Ear, settings.SweepSpeed, settings.SweepDirection, settings.PositivePressure, settings.NegativePressure);
			        Dev.MeasurementType = MeasurementType.ETFP;
		        }
	        }
	        else
	        {
		        // When the command fails, the device is marked stopped, but the settings stay
		        // stored.
		        Dev.Stopped();
	        }
        }

        public void SetETFPDataSink(IETFPDataSink sink)
        {
            _etfpDataSink = sink;
        }

        public void StopMeasurement()
        {
	        if (_settings != null)
	        {
		        Clear();
		        Dev.Abort();
	        }
        }

        public void StopPump()
        {
	        if (_settings != null)
	        {
		        double pressure;
		        if (_settings.SweepDirection == SweepDirection.Positive)
		        {
			        pressure = _settings.PositivePressure;
		        }
		        else
		        {
			        pressure = _settings.NegativePressure;
		        }

		        // Reuses the stored ear and pressure with a fixed speed of 50. Settings are not
		        // cleared, so point messages that arrive afterwards are still recorded.
		        var cmd = new ETFP_Command((int)ETFPStates.Stop, _settings.Ear, pressure, 50, measurementInterval);
		        Dev.ExecuteCommand(cmd);
	        }
        }

        public void Handle_ETFPD(string arg)
        {
	        var args = FwStringParser.SplitQuoted(arg, true);
	        // Points that arrive after Clear are discarded.
	        if (_settings == null) return;
	        // Each message advances time by 200 × 0.001 = 0.2, so after a reset the third point is
	        // stamped 0.6.
	        _totalTime += measurementInterval * .001;
	        var data = new PressureTimePoint(FwConvert.ToDouble(args[0]), _totalTime);
	        _etfpDataCurve.Add(data);
	        // Each point is also forwarded at once, as a one-element list.
	        _etfpDataSink.ETFPPointsMeasured(new List<PressureTimePoint> { data });
        }

        public void Handle_ENDETFP(string arg)
        {
	        // There is no settings check here, so this runs even when no sweep is active, as long
	        // as a sink is set.
	        var args = FwStringParser.SplitQuoted(arg, true);
	        var openings = GetTubeOpenings(args);
	        _etfpDataSink.ETFPCurveCompleted(openings);
	        Clear();
        }

		/// <summary>
		/// Reads eight values as four opening/closing pairs, with times 5, 10, 15 and 20. A pair
		/// where both values are NaN is dropped, so the result holds zero to four openings.
		/// </summary>
		private List<ETFPTubeOpening> GetTubeOpenings(string[] args)
		{
			var openings = new List<ETFPTubeOpening>();
			if (ValidateTubeOpening(FwConvert.ToDouble(args[0]), 5, FwConvert.ToDouble(args[1]), 5, out ETFPTubeOpening tubeOpening))
				openings.Add(tubeOpening);
			if (ValidateTubeOpening(FwConvert.ToDouble(args[2]), 10, FwConvert.ToDouble(args[3]), 10, out tubeOpening))
				openings.Add(tubeOpening);
			if (ValidateTubeOpening(FwConvert.ToDouble(args[4]), 15, FwConvert.ToDouble(args[5]), 15, out tubeOpening))
				openings.Add(tubeOpening);
			if (ValidateTubeOpening(FwConvert.ToDouble(args[6]), 20, FwConvert.ToDouble(args[7]), 20, out tubeOpening))
				openings.Add(tubeOpening);
			return openings;
		}

		/// <summary>
		/// NaN means no point was reported. For example, opening 12.0 and closing NaN at time 10
		/// give an opening whose open point is (12.0, 10) and whose close point is null.
		/// </summary>
		public static bool ValidateTubeOpening(double opening, int openingTime, double closing, int closingTime, out ETFPTubeOpening tubeOpening)
		{
			PressureTimePoint? _open = double.IsNaN(opening) ? (PressureTimePoint?)null : new PressureTimePoint(opening, openingTime);
			PressureTimePoint? _close = double.IsNaN(closing) ? (PressureTimePoint?)null : new PressureTimePoint(closing, closingTime);
			if (!_open.HasValue && !_close.HasValue)
			{
				tubeOpening = null;
				return false;
			}
			tubeOpening = new ETFPTubeOpening(_open, _close);
			return true;
		}

		/// <summary>
		/// Because this nulls the settings, later point and stop calls are ignored until the next
		/// start.
		/// </summary>
		private void Clear()
        {
	        _etfpDataCurve = new List<PressureTimePoint>();
	        _settings = null;
	        _totalTime = 0;
        }

        private IETFPDataSink _etfpDataSink;
        private IETFPDeviceSettings _settings;
        private List<PressureTimePoint> _etfpDataCurve;
        private double _totalTime;

        private readonly double measurementInterval = 200;
    }
}
