/*
 * Runs the calibration and check routines of an immittance device and reports their progress
 * through a calibration sink. The routines are admittance calibration, pressure sensor
 * calibration, manual and safety pressure tests, probe check, and level (probe tone and reflex
 * stimulus) calibration. Public start methods send device commands, set _calibrationType and
 * either return or hand off to a long-running worker task that polls readings every 100 ms until
 * _pressureCalRunning is cleared. Device event handlers (Handle_*) feed asynchronous results back
 * into the same state. CalibrationEnded is the common exit: it resets _calibrationType to None and
 * notifies the sink. The sink must be set before any routine runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Threading;
using System.Threading.Tasks;
using NorsaVel.Devices.ZodiacRaw;
using NorsaVel.Devices.ZodiacRaw.Commands;
using NorsaVel.NumLib;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.Zodiac.Commands;
using IxbeVel.Immittance.Zodiac.Interface.Calibration;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.Zodiac.Handlers
{
	internal class CalibrationHandler : HandlerBase, IZodiacCalibration
	{
		private enum CalibrationType
		{
			None,
			Admittance,
			PressureSensor,
			PressureManual,
			PressureSafety,
			ProbeCheck,
			Level
		}

		/// <summary>
		/// Marks which routine is active; None means idle. StartProbeCheck refuses to start unless
		/// it is None, and AbortCalibration uses it to pick the stop action.
		/// </summary>
		private CalibrationType _calibrationType;
		/// <summary>
		/// Dereferenced directly by nearly every method and handler, so SetCalibrationSink must be
		/// called before any start method or device event.
		/// </summary>
		private IZodiacCalibrationSink _calibrationSink;
		/// <summary>
		/// Probe used by admittance commands and events; the level start methods also overwrite it.
		/// </summary>
		private ProbeType _calibrationProbe;
		private bool _admittanceAutoSave;
		/// <summary>
		/// Current pressure worker; PressureWorkerStart waits on it before replacing it.
		/// </summary>
		private Task _pressureCalTask;
		/// <summary>
		/// Written by SetTargetPressure on the caller's thread and by the sensor calibration worker
		/// as it advances its steps; each worker loop reads it every cycle.
		/// </summary>
		private double _pressureCalTarget;
		private bool _pressureCalSafetyTestPositive;
		private bool _pressureCalTurnOnRegulation;
		/// <summary>
		/// Set to NaN at each worker start, so the first comparison with _pressureCalTarget is
		/// unequal (NaN equals nothing) and the first target is sent to the pump.
		/// </summary>
		private double _pressureCalTargetPrev;
		/// <summary>
		/// Cooperative stop flag: every pressure worker loop tests it each cycle, and clearing it
		/// ends the loop within about one 100 ms interval.
		/// </summary>
		private bool _pressureCalRunning;
		/// <summary>
		/// Cleared by AbortCalibration and set to the contra flag by LevelStartReflexStimulus.
		/// </summary>
		private bool _needDelayBeforeContraReflexStimulus;
		/// <summary>
		/// Calibration points keyed by pressure: 0 for the first point and the operator's gauge
		/// reading for each later point.
		/// </summary>
		private SortedDictionary<double, PressureData> _pressureCalData;
		/// <summary>
		/// Null until the operator supplies a value through PressureGaugeReading; the sensor worker
		/// consumes it and resets it to null at each step.
		/// </summary>
		private double? _pressureGaugeReading;
		/// <summary>
		/// Target cycle time of the polling loops in milliseconds.
		/// </summary>
		private const int MillisecInterval = 100;
		/// <summary>
		/// Outcome of the running admittance calibration, updated by Handle_ADMITTANCECALIBRESULT
		/// and read when the final event arrives.
		/// </summary>
		private CalibrationInfo _admittanceCalibrationInfo;
		/// <summary>
		/// One-shot timer that stops level output after 60 s.
		/// </summary>
		private Timer _levelPlayingTimeout;

		public CalibrationHandler(ZodiacDevice dev, ILogger logger) : base(dev, logger)
		{
		}

		#region Admittance

		public void StartAdmittanceCalibration(ProbeType probe, bool calibrateDynamicProbetone, bool autosave)
		{
			// The default probe tone is switched on first; Handle_ADMITTANCECALIBEVENT switches it
			// off again when the calibration finishes or fails.
			Dev.TrackFeature("PcAdmittanceCalibration");
			Dev.ExecuteCommand(new DEFAULTPROBETONE_Command(true));
			_calibrationType = CalibrationType.Admittance;
			_calibrationProbe = probe;
			_admittanceAutoSave = autosave;
			// The sink is told about the start only when the device accepts the start command. If
			// it rejects it, _calibrationType stays Admittance and nothing is reported.
			if (Dev.ExecuteCommand(new ADMITTANCECALIBSTART_Command(ADMITTANCECALIBSTART_Arg.Start, calibrateDynamicProbetone)))
			{
				_admittanceCalibrationInfo = CalibrationInfo.StartStandardCalibration;
				_calibrationSink.CalibrationInfo(probe, CalibrationInfo.StartStandardCalibration, null);
			}
		}

		public void SaveAdmittanceCalibration(ProbeType probeType)
		{
			// Both commands target _calibrationProbe, the probe from StartAdmittanceCalibration,
			// while the cache date below is chosen by the probeType argument. The && stops at the
			// first failed command and reports Error.
			if (
				Dev.ExecuteCommand(new SAVELEVELCALIB_Command(_calibrationProbe, false)) && 
				Dev.ExecuteCommand(new ADMITTANCECALDATE_Command(_calibrationProbe, DateTime.Now))
			)
			{
				if (probeType == ProbeType.Diagnostic)
				{
					Dev.Cache.HardwareInfo.DiagnosticProbe.AdmittanceCalibrationDate = DateTime.Now;
				}
				else
				{
					Dev.Cache.HardwareInfo.ScreenerProbe.AdmittanceCalibrationDate = DateTime.Now;
				}
				_admittanceCalibrationInfo = CalibrationInfo.AdmittanceCalibrationEnded_Saved;
				StatusSink.HardwareInfoChanged(Dev.Cache.HardwareInfo);
				CalibrationEnded(CalibrationInfo.AdmittanceCalibrationEnded_Saved);
			}
			else
			{
				CalibrationEnded(CalibrationInfo.Error);
			}
		}

		// Unit:	Hz								S
		// Format:	f0, H0(f0), Y0(f0), g0, Φ0
		public IList<Tuple<int, Complex, Complex, double, double>> GetAdmittanceCalibrationData(ProbeType probe)
		{
			// Reads the five calibration entries (indices 0 to 4) one command at a time.
			var data = new List<Tuple<int, Complex, Complex, double, double>>();
			for (int i = 0; i < 5; i++)
			{
				var eadmittanceCal = new EADMITTANCECAL_Command(probe, i);
				if (!Dev.ExecuteCommand(eadmittanceCal))
				{
					// On the first failed read the entries gathered so far are returned; for
					// example, a failure at index 3 yields a list of 3 tuples.
					return data; 
				}
				data.Add(new Tuple<int, Complex, Complex, double, double>(
					eadmittanceCal.Frequency, eadmittanceCal.H0, eadmittanceCal.Y0, eadmittanceCal.CorrectionGain, eadmittanceCal.CorrectionPhase
				));
			}
			return data;
		}

		#endregion Admittance

		#region Common

		public bool AbortCalibration()
		{
			// Cleared even when nothing is running, so the next contra reflex stimulus gets its
			// start delay again.
			_needDelayBeforeContraReflexStimulus = false;
			if (_calibrationType == CalibrationType.None)
			{
				return false;
			}
			// ProbeCheck and other types have no stop action here; they only end through
			// CalibrationEnded below.
			switch(_calibrationType)
			{
			case CalibrationType.Admittance:
				// Sends the start command with its stop argument as raw text with a 1000 ms
				// timeout, without waiting for success.
				Dev.ExecuteText("ADMITTANCECALIBSTART 1 0", 1000, false);
				break;
			case CalibrationType.PressureSensor:
			case CalibrationType.PressureManual:
			case CalibrationType.PressureSafety:
				// For a running pressure worker, PressureWorkerStop also calls CalibrationEnded,
				// so the sink hears AbortCalibration from both places.
				PressureWorkerStop();
				break;
			case CalibrationType.Level:
				LevelStopOutput();
				break;
			}
			CalibrationEnded(CalibrationInfo.AbortCalibration);
			return true;
		}

		/// <summary>
		/// Always reports against Dev.ActiveProbe, not _calibrationProbe.
		/// </summary>
		private void CalibrationEnded(CalibrationInfo info, object infoValue = null)
		{
			_calibrationType = CalibrationType.None;
			_calibrationSink.CalibrationInfo(Dev.ActiveProbe, info, infoValue);
		}

		#endregion Common

		#region PressureSystem

		public void StartManualPressureTest()
		{
			_calibrationType = CalibrationType.PressureManual;
			// The worker runs on its own task, so the sink may get readings before the start
			// notice below.
			PressureWorkerStart(PressureWorkerManualTest);
			_calibrationSink.CalibrationInfo(Dev.ActiveProbe, CalibrationInfo.StartManualPressureTest, null);
		}

		/// <summary>
		/// Blocks the caller for about 4 s of sleeps plus command time while the pump is prepared.
		/// </summary>
		public void StartPressureSafetyTest(ProbeType probetype, bool positive)
		{
			bool ok = true;
			_calibrationType = CalibrationType.PressureSafety;
			_pressureCalSafetyTestPositive = positive;
			// Check safety before proceeding
			// Go to neutral position, open the valve
			ok = ok & Dev.ExecuteTextAck("TSTPMPSAFETYPRSRELHWIRQEN");
			ok = ok & Dev.ExecuteTextAck("TSTPMPSETAIRRELVALVE 0");
			ok = ok & Dev.ExecuteTextAck("TSTPMPGOTOCPOS", 5000);
			Thread.Sleep(1000);
			// The motor first runs against the test direction (the negated flag), then, after the
			// valve is switched, slowly in the test direction.
			ok = ok & Dev.ExecuteCommand(new TSTPMPSETMOTORRPM_Command(!_pressureCalSafetyTestPositive, 400, 15000));
			Thread.Sleep(2000);
			ok = ok & Dev.ExecuteTextAck("TSTPMPSETAIRRELVALVE 1");
			Thread.Sleep(1000);
			ok = ok & Dev.ExecuteCommand(new TSTPMPSETMOTORRPM_Command(_pressureCalSafetyTestPositive, 20, 15000));
			// If any step failed, no worker starts and the sink gets no start notice.
			if (!ok)
			{
				return;
			}
			PressureWorkerStart(PressureWorkerSafetyValveTest);
			_calibrationSink.CalibrationInfo(Dev.ActiveProbe, CalibrationInfo.StartPressureSafetyTest, null);
		}

		public void StartPressureSensorCalibration()
		{
			_calibrationType = CalibrationType.PressureSensor;
			// Dropping stored points makes AnyPressureCalibrationToStore return false for this
			// probe until the new run completes.
			Cache.PressureCalDataToBeStored[Dev.ActiveProbe] = null;
			PressureWorkerStart(PressureWorkerSensorCalibration);
			_calibrationSink.CalibrationInfo(Dev.ActiveProbe, CalibrationInfo.StartPressureSensorCalibration, null);
		}

		private void PressureWorkerStop()
		{
			// _pressureCalRunning makes this idempotent, so the worker exit path and
			// AbortCalibration can both call it.
			if (_pressureCalRunning == false)
			{
				// Ok, already stopped
				return;
			}
			_pressureCalRunning = false;
			// Sets the air release valve to 0 and sends the pump to its centre position before the
			// abort is reported.
			Dev.ExecuteTextAck("TSTPMPSETAIRRELVALVE 0");
			Dev.ExecuteTextAck("TSTPMPGOTOCPOS");
			CalibrationEnded(CalibrationInfo.AbortCalibration);
		}

		private void PressureWorkerStart(Action worker)
		{
			// Reset here and again inside each worker, so the first loop pass always sends the
			// current target.
			_pressureCalTargetPrev = Double.NaN;

			// Any earlier worker is told to stop and given up to 1 s to finish before it is
			// replaced.
			if (_pressureCalTask != null && _pressureCalTask.IsCompleted == false)
			{
				_pressureCalRunning = false;
				_pressureCalTask.Wait(1 * 1000);
				_pressureCalTask.Dispose();
			}
			_pressureCalRunning = true;
			_pressureCalTask = new Task(worker, TaskCreationOptions.LongRunning);
			_pressureCalTask.Start();
		}

		/// <summary>
		/// Walks the pump through the targets 0, -600, -300, 200 and 400. At each step it waits for
		/// stable readings and, from the second step on, for an operator gauge reading, then
		/// records a point. After the fifth point it parks the data in the cache.
		/// </summary>
		private void PressureWorkerSensorCalibration()
		{
			try
			{
				_pressureCalTargetPrev = Double.NaN;
				Stopwatch stopwatch = Stopwatch.StartNew(), valueTimer = Stopwatch.StartNew();
				READPRESSURE_Command readPressure = new READPRESSURE_Command();
				READADC_Command readADC = new READADC_Command();
				PressureDataAnalyzer averages = new PressureDataAnalyzer();
				_pressureCalTarget = 0;
				_pressureGaugeReading = null;
				bool gaugeNotReady = true;
				// Time at which the current target was set; the settle and leak checks measure
				// from it.
				long aboutToChangeTargetTimer = stopwatch.ElapsedMilliseconds;
				_pressureCalData = new SortedDictionary<double, PressureData>();
				// Stops when the flag is cleared or either read command fails; in those cases
				// nothing is stored.
				while (_pressureCalRunning == true && Dev.ExecuteCommand(readPressure) && Dev.ExecuteCommand(readADC))
				{
					// A NaN pressure on the active probe ends the run: the abort is reported
					// first, then StoreAsCalibrationError.
					if(Double.IsNaN(readPressure.Pressure(Dev.ActiveProbe)))
					{
						AbortCalibration();
						CalibrationEnded(CalibrationInfo.StoreAsCalibrationError);
						return;
					}
					int stopwatchTimeStamp = (int)stopwatch.ElapsedMilliseconds;
					averages.AddData(new PressureDataTime(stopwatchTimeStamp, readPressure, readADC));
					// A target of 0 is not sent to the pump, but it is still recorded as sent.
					if (_pressureCalTargetPrev != _pressureCalTarget)
					{
						if (_pressureCalTarget != 0.0 && Dev.ExecuteCommand(new TSTPMPSETPUMPPRES_Command(_pressureCalTarget, true)) == false)
						{
							AbortCalibration();
							return;
						}
						_pressureCalTargetPrev = _pressureCalTarget;
					}

					double pport = Dev.ActiveProbe == ProbeType.Screener ? readPressure.ScrPressure : readPressure.DiagPressure;
					_calibrationSink.PressureReading(0.001 * stopwatchTimeStamp, _pressureCalTarget, pport, readPressure.DevicePressure);

					// Keeps only the last 1000 ms of samples before analysing.
					averages.ScrapOldData(stopwatchTimeStamp, 1000);
					Tuple<PressureData, PressureData> pressureTuple = averages.Analyze();

					// Keeps a 100 ms cadence. For example, if the reads took 30 ms the loop sleeps
					// 70 ms; if they took more than 100 ms it does not sleep.
					int waitTime = (int)(MillisecInterval - valueTimer.ElapsedMilliseconds);
					if (waitTime > 0)
					{
                    		Thread.Sleep(waitTime);
					}

					valueTimer.Restart();

					int timeStampForReveivedDataEarliestForStoring = (int)(stopwatch.ElapsedMilliseconds - aboutToChangeTargetTimer);
					// Points are judged only after more than 1 s at the current target.
					if (timeStampForReveivedDataEarliestForStoring > 1000)
					{
						// Hysteresis: while readings are unsettled, a Item2 value above 1 counts
						// as changing, but once settled it takes more than 2. This keeps the state
						// from flickering near the limit.
						double maximumLevelForUnstablePressure = gaugeNotReady ? 1 : 2;
						double minmumPressureIsAlwaysGiven = 1.5;
						bool pressureIsChanging = 
							pressureTuple.Item2.Pressure(Dev.ActiveProbe) > maximumLevelForUnstablePressure || 
							pressureTuple.Item2.PPump > maximumLevelForUnstablePressure;

						// The pump must also be within 1.5 of the target; for example, a PPump of
						// -597.9 at target -600 differs by 2.1 and counts as changing.
						pressureIsChanging |= Math.Abs(pressureTuple.Item1.PPump - _pressureCalTarget) > minmumPressureIsAlwaysGiven;

						gaugeNotReady = pressureIsChanging;

						int target = (int)_pressureCalTarget;
						_calibrationSink.PressureGaugeReadingRequest(target, pressureTuple.Item1.PPump, pressureTuple.Item1.Pressure(Dev.ActiveProbe), pressureIsChanging);
						// After more than 2 s, a pump more than 20 away from the target is treated
						// as a leak; for example, -570 at target -600 aborts the run.
						if (timeStampForReveivedDataEarliestForStoring > 2 * 1000 && Math.Abs(target - pressureTuple.Item1.PPump) > 20)
						{
							AbortCalibration();
							SendPressureCannotBeReachedDueToLeak(_pressureCalTarget);
							return;
						}
						// The target-0 point needs only stable readings, not a gauge value, and is
						// stored under key 0. Each later step needs a gauge reading instead.
						if (target == 0 && gaugeNotReady == false)
						{
							// SortedDictionary.Add throws on a duplicate key, so a gauge reading
							// equal to an earlier key ends the run through the catch below with
							// Error.
							_pressureCalData.Add(0, pressureTuple.Item1);
							aboutToChangeTargetTimer = stopwatch.ElapsedMilliseconds;
							// -20 * 30 is -600; the next step checks target == -600.
							_pressureCalTarget = -20 * 30;
						}
						if (target == -20 * 30 && _pressureGaugeReading.HasValue)
						{
							// Each later point is keyed by the operator's gauge value and holds
							// the measured data; clearing the reading forces a fresh entry at the
							// next target.
							_pressureCalData.Add(_pressureGaugeReading.Value, pressureTuple.Item1);
							aboutToChangeTargetTimer = stopwatch.ElapsedMilliseconds;
							_pressureGaugeReading = null;
							_pressureCalTarget = -10 * 30;
						}
						if (target == -10 * 30 && _pressureGaugeReading.HasValue)
						{
							_pressureCalData.Add(_pressureGaugeReading.Value, pressureTuple.Item1);
							aboutToChangeTargetTimer = stopwatch.ElapsedMilliseconds;
							_pressureGaugeReading = null;
							_pressureCalTarget = 200;
						}
						if (target == 200 && _pressureGaugeReading.HasValue)
						{
							_pressureCalData.Add(_pressureGaugeReading.Value, pressureTuple.Item1);
							aboutToChangeTargetTimer = stopwatch.ElapsedMilliseconds;
							_pressureGaugeReading = null;
							_pressureCalTarget = 400;
						}
						if (target == 400 && _pressureGaugeReading.HasValue)
						{
							_pressureCalData.Add(_pressureGaugeReading.Value, pressureTuple.Item1);
							// The points are parked in the cache for PressureCalibrationSave.
							// Clearing _pressureCalRunning ends the loop.
							Cache.PressureCalDataToBeStored[Dev.ActiveProbe] = _pressureCalData;
							_pressureCalRunning = false;
							Dev.ExecuteTextAck("TSTPMPSETAIRRELVALVE 0");
							Dev.ExecuteTextAck("TSTPMPGOTOCPOS");
							CalibrationEnded(CalibrationInfo.PressureSensorCalibrationEnded);
						}
					}
				}
			}
			catch(Exception ex)
			{
				// The exception is passed to the sink as the info value.
				CalibrationEnded(CalibrationInfo.Error, ex);
			}
			finally
			{
				LogVerbose("PressureWorkerSensorCalibration ended");
			}
		}

		public void PressureCalibrationSave(ProbeType probetype, string operatorid)
		{
			// Requires data parked by a completed sensor calibration; the cache entry is cleared
			// only after every command succeeds.
			var storage = Cache.PressureCalDataToBeStored[probetype];

		    // Steps run in order (main unit calibration, ADC read, probe calibration, probe info),
		    // and the first failure reports StoreAsCalibrationError and leaves the data in the
		    // cache.
		    if (!Dev.ExecuteCommand(new MAINUNITHWPRESSURECAL_Command(storage, operatorid, DateTime.Now)))
		    {
				CalibrationEnded(CalibrationInfo.StoreAsCalibrationError);
				return;
		    }
			var eadc = new EMAINUNITHWADCCAL_Command();
			// Refresh the value just in case
			if (!Dev.ExecuteCommand(eadc))
			{
				CalibrationEnded(CalibrationInfo.StoreAsCalibrationError);
				return;
            }
			// The probe's port index is shifted by one. For example, a port of 0 gives port 1 and
			// uses ADC1; any other result uses ADC2.
			int port = (probetype == ProbeType.Screener ? Dev.DeviceInformation.QuickCheckProbe.Port : Dev.DeviceInformation.DiagnosticProbe.Port) + 1;
			double peakAdcWithZeroPressure = port == 1 ? eadc.ADC1 : eadc.ADC2;
			PRESSURECAL_Command pressurecal = new PRESSURECAL_Command(probetype, storage, peakAdcWithZeroPressure, port);
			PROBEINFO_Command probeinfo = new PROBEINFO_Command(probetype.ToFwString(), operatorid, DateTime.Now);
		    if (!Dev.ExecuteCommand(pressurecal) || !Dev.ExecuteCommand(probeinfo))
		    {
				CalibrationEnded(CalibrationInfo.StoreAsCalibrationError);
				return;
		    }
			// Also update the findings in the hardware
			var probe = probetype == ProbeType.Diagnostic ? Cache.HardwareInfo.DiagnosticProbe : Cache.HardwareInfo.ScreenerProbe;
			// The cache is updated only after the device accepted all commands, and
			// HardwareInfoChanged publishes it.
			probe.CalibrationDate = DateTime.Now;
			probe.CalibrationId = operatorid;
			Cache.HardwareInfo.PressureCalibrationDate = DateTime.Now;
			Cache.HardwareInfo.PressureCalibrationOperatorId = operatorid;
			StatusSink.HardwareInfoChanged(Cache.HardwareInfo);

			Cache.PressureCalDataToBeStored[probetype] = null;
			CalibrationEnded(CalibrationInfo.CalibrationStored);
		}

		public void PressureGaugeReading(double pressure)
		{
			// Read by the sensor calibration worker on its next cycle; only the value present when
			// the worker checks it is used.
			_pressureGaugeReading = pressure;
		}

		public void SetTargetPressure(double p, bool turnOnRegulation)
		{
			// Not applied at once; the running worker notices the change against
			// _pressureCalTargetPrev within one cycle. The regulation flag is used only by the
			// manual test worker.
			_pressureCalTarget = p;
			_pressureCalTurnOnRegulation = turnOnRegulation;
		}

		public void SetCalibrationSink(IZodiacCalibrationSink sink)
		{
			_calibrationSink = sink;
		}

		/// <summary>
		/// Follows targets set through SetTargetPressure, streams readings to the sink, and checks
		/// for leaks. It ends when the flag is cleared or a pressure read fails.
		/// </summary>
		private void PressureWorkerManualTest()
		{
			try
			{
				_pressureCalTargetPrev = Double.NaN;
				Stopwatch stopwatch = Stopwatch.StartNew(), valueTimer = Stopwatch.StartNew(), manualPumpIndicatorTimer = new Stopwatch();
				READPRESSURE_Command readPressure = new READPRESSURE_Command();
				READADC_Command readADC = new READADC_Command();
				PressureDataAnalyzer averages = new PressureDataAnalyzer();

				// The ADC is read only once; every sample reuses that reading.
				if (Dev.ExecuteCommand(readADC) == false)
				{
					PressureWorkerStop();
					return;
				}
				while (_pressureCalRunning == true && Dev.ExecuteCommand(readPressure))
				{
					// Each new target is sent with the current regulation flag and restarts the 3
					// s grace timer; a rejected command ends with StoreAsCalibrationError.
					if(_pressureCalTargetPrev != _pressureCalTarget)
					{
						if(Dev.ExecuteCommand(new TSTPMPSETPUMPPRES_Command(_pressureCalTarget, _pressureCalTurnOnRegulation)) == false)
						{
							CalibrationEnded(CalibrationInfo.StoreAsCalibrationError);
							return;
						}
						manualPumpIndicatorTimer.Restart();
						_pressureCalTargetPrev = _pressureCalTarget;
					}

					double pport = Dev.ActiveProbe == ProbeType.Screener ? readPressure.ScrPressure : readPressure.DiagPressure;
					int timeStampForPlotting = (int)stopwatch.ElapsedMilliseconds;
					averages.AddData(new PressureDataTime(timeStampForPlotting, readPressure, readADC));
					_calibrationSink.PressureReading(0.001 * stopwatch.ElapsedMilliseconds, _pressureCalTarget, pport, readPressure.DevicePressure);
					// The grace timer only starts on the first target change, so no leak check
					// runs before any target is set.
					if(manualPumpIndicatorTimer.ElapsedMilliseconds > 3 * 1000)
					{
						averages.ScrapOldData(timeStampForPlotting, 1000);
						Tuple<PressureData, PressureData> pressureTuple = averages.Analyze();
						// More than 100 away after the 3 s grace is treated as a leak; for
						// example, a pump at 180 against a target of 300 aborts.
						if(Math.Abs(pressureTuple.Item1.PPump - _pressureCalTarget) > 100)
						{
							AbortCalibration();
							SendPressureCannotBeReachedDueToLeak(_pressureCalTarget);
							return;
						}
					}
					int waitTime = (int)(MillisecInterval - valueTimer.ElapsedMilliseconds);
					if (waitTime > 0)
					{
	                   		Thread.Sleep(waitTime);
					}
					valueTimer.Restart();
				}
				// Reached when the loop ends; PressureWorkerStop does nothing if the flag was
				// already cleared.
				PressureWorkerStop();
			}
			catch
			{
			}
		}

		/// <summary>
		/// The target is formatted with no decimals, for example -600.4 becomes "-600", into the
		/// resource message.
		/// </summary>
		private void SendPressureCannotBeReachedDueToLeak(double target)
		{
			SendError(new Exception(String.Format(Resource.PressureCannotBeReachedDueToLeak, target.ToString("F0"))));
		}

		/// <summary>
		/// Only streams readings to the sink for at most 20 s; the pump movement was set up by
		/// StartPressureSafetyTest.
		/// </summary>
		private void PressureWorkerSafetyValveTest()
		{
			try
			{
				Stopwatch stopwatch = Stopwatch.StartNew(), valueTimer = Stopwatch.StartNew();
				READPRESSURE_Command readPressure = new READPRESSURE_Command();

				// Ends on the stop flag, a failed read, or the 20 s limit, whichever comes first.
				while (_pressureCalRunning == true && Dev.ExecuteCommand(readPressure) && stopwatch.ElapsedMilliseconds < 20 * 1000)
				{
					double pport = Dev.ActiveProbe == ProbeType.Screener ? readPressure.ScrPressure : readPressure.DiagPressure;
					_calibrationSink.PressureReading(0.001 * stopwatch.ElapsedMilliseconds, _pressureCalTarget, pport, readPressure.DevicePressure);
					int waitTime = (int)(MillisecInterval - valueTimer.ElapsedMilliseconds);
					if (waitTime > 0)
					{
	                   		Thread.Sleep(waitTime);
					}
					valueTimer.Restart();
				}
				PressureWorkerStop();
			}
			catch
			{
			}
		}

#endregion Pressure

		#region Event Handling

		public void Handle_TSTPMPSETPRESSTATUSEVENT(string arg)
		{
			string[] values = FwStringParser.SplitQuoted(arg);
			// The first field is negated: a false value means the pressure test is running.
			bool calibrating = !FwConvert.ToBool(values[0]);
			_calibrationSink.CalibrationInfo(Dev.ActiveProbe, calibrating ? CalibrationInfo.PressureTestStarted : CalibrationInfo.PressureTestEnded);
            // When the device reports the test ended while a worker still runs, the running
            // routine is aborted.
            if (calibrating == false && _pressureCalRunning == true)
            {
                AbortCalibration();
            }
		}

		public void Handle_TSTPMPSAFETYPRSRELHWEVENT(string arg)
		{
			// Not needed in PC
		}

		#endregion EventHandling

		#region Probe check

		/// <summary>
		/// Fields are admittance, admittance error, ipsi check and leak check, in that order; this
		/// event ends the probe check begun by ProbeCheckWorker.
		/// </summary>
		public void Handle_PRBCHKRESULT(string arg)
		{
            string[] args = FwStringParser.SplitQuoted(arg);
            double probeCheckAdmittance = FwConvert.ToDouble(args[0]);
            var check = new ProbeCheckResult(probeCheckAdmittance, args[1].ToAdmittanceError(),
                args[2].ToIpsiCheckResult(), args[3].ToLeakCheckResult());
            _calibrationSink.ProbeCheckResult(check);
            // Resetting to None lets a new probe check or calibration start.
            _calibrationType = CalibrationType.None;
        }

		#endregion Probe check

		#region Admittance

		public void Handle_ADMITTANCECALIBEVENT(string arg)
		{
			string[] values = FwStringParser.SplitQuoted(arg);
			// A first field of "4" is handled as the final event of the admittance calibration;
			// any other value is a cavity status update.
			if (values[0] == "4")
			{
				// A second field of "0" is the success path; any other value reports
				// AbortCalibration.
				if (values[1] == "0")
				{
					// Only a result of AdmittanceCalibrationEnded from
					// Handle_ADMITTANCECALIBRESULT is turned into NotSaved or, when autosave is on
					// and both save commands succeed, Saved.
					if (_admittanceCalibrationInfo == CalibrationInfo.AdmittanceCalibrationEnded)
					{
						_admittanceCalibrationInfo = CalibrationInfo.AdmittanceCalibrationEnded_NotSaved;
						if (_admittanceAutoSave && 
							Dev.ExecuteCommand(new SAVELEVELCALIB_Command(_calibrationProbe, false)) && 
							Dev.ExecuteCommand(new ADMITTANCECALDATE_Command(_calibrationProbe, DateTime.Now))
						)
						{
							if (_calibrationProbe == ProbeType.Diagnostic)
							{
								Dev.Cache.HardwareInfo.DiagnosticProbe.AdmittanceCalibrationDate = DateTime.Now;
							}
							else
							{
								Dev.Cache.HardwareInfo.ScreenerProbe.AdmittanceCalibrationDate = DateTime.Now;
							}
							_admittanceCalibrationInfo = CalibrationInfo.AdmittanceCalibrationEnded_Saved;
							StatusSink.HardwareInfoChanged(Dev.Cache.HardwareInfo);
						}
					}
					// With autosave the run ends with the stored outcome. Without it the sink gets
					// NotSaved, but the calibration is not ended here, so
					// SaveAdmittanceCalibration can still save it.
					if(_admittanceAutoSave)
					{
						CalibrationEnded(_admittanceCalibrationInfo);
					}
					else
					{
						_calibrationSink.CalibrationInfo(_calibrationProbe, CalibrationInfo.AdmittanceCalibrationEnded_NotSaved);
					}
				}
				else
				{
					CalibrationEnded(CalibrationInfo.AbortCalibration);
				}
				// Both the success and failure paths switch the default probe tone off and clear
				// the calibration type.
				Dev.ExecuteCommand(new DEFAULTPROBETONE_Command(false));
				_calibrationType = CalibrationType.None;
			}
			else
			{
				CalibrationCavity cavity = values[0].ToCalibrationCavity();
				CalibrationCavityStatus status = values[1].ToCalibrationCavityStatus();
				_calibrationSink.AdmittanceCalibrationCavityStatus(_calibrationProbe, cavity, status);
			}
		}

		public void Handle_ADMITTANCECALIBERROR(string arg)
		{
			string[] values = FwStringParser.SplitQuoted(arg);
			int errorcode = FwConvert.ToInt(values[0]);
			CalibrationCavity cavity = values[1].ToCalibrationCavity();
			double volume = FwConvert.ToDouble(values[2]);
            FwConvert.ToDouble(values[3]);

			// Only error code 226 is forwarded, with its cavity and volume; other codes are parsed
			// and dropped.
			if(errorcode == 226)
			{
				_calibrationSink.CalibrationInfo(_calibrationProbe, CalibrationInfo.AdmittanceCalibrationCouldNotSeeConstantDuctAdmittance, new Tuple<CalibrationCavity, double>(cavity, volume));
			}
        }

		public void Handle_ADMITTANCECALIBRESULT(string arg)
		{
			string[] values = FwStringParser.SplitQuoted(arg);
            FwConvert.ToInt(values[0]);
			CalibrationInfo calibrationInfo = values[1].ToAdmittanceCalibrationInfo();
			// An AutoSaving state is kept and not overwritten by later results.
			if (_admittanceCalibrationInfo != CalibrationInfo.AdmittanceCalibrationEnded_AutoSaving)
			{
				_admittanceCalibrationInfo = calibrationInfo;
			}
        }

		public void Handle_ADMITTANCECALIBH0Y0(string arg)
		{
			FwStringParser.SplitQuoted(arg);
		}

		#endregion Admittance

		#region Probe check

		public void AbortProbeCheck()
		{
            // Only a running probe check is aborted; clearing the type also makes the waiting
            // ProbeCheckWorker exit.
            if (_calibrationType != CalibrationType.ProbeCheck)
            {
                return;
            }
			_calibrationType = CalibrationType.None;
			Dev.ExecuteCommand(new ABORT_Command(), false);
		}

		public void StartProbeCheck(bool forceStart = false)
		{
            Dev.TrackFeature("PcProbeCheck");
			// Any device activity is aborted before the busy check, even when the method then
			// returns because another routine is active.
			Dev.Abort();
			if (_calibrationType != CalibrationType.None)
			{
				return;
			}
			_calibrationType = CalibrationType.ProbeCheck;

			// Wait fast, user cannot interrupt this anyway
			if (!Dev.WaitForIdleState(1 * 1000))
			{
				// The type is reset so a later attempt can start.
				SendError(new Exception("StartProbeCheck WaitForIdleState"));
				_calibrationType = CalibrationType.None;
				return;
			}

			// Waiting for the cavity runs off the caller's thread.
			Task task = new Task(() => {ProbeCheckWorker(forceStart);}, TaskCreationOptions.LongRunning);
            task.Start();
        }

		private void ProbeCheckWorker(bool forceStart)
		{
			LogVerbose("ProbeCheck started looking out for cavity");
			// Polls every 100 ms until the device is ready for measurement, the check is
			// cancelled, or forceStart skips the wait.
			while (Dev.ReadyForMeasurement == false && _calibrationType == CalibrationType.ProbeCheck && !forceStart)
			{
				Thread.Sleep(MillisecInterval);
			}

			if (_calibrationType != CalibrationType.ProbeCheck)
			{
				// Cancelled
				return;
			}
			LogVerbose("ProbeCheck found cavity");
            _calibrationSink.ProbeCheckStarted();
			// The result normally arrives later through Handle_PRBCHKRESULT; a rejected start
			// command is reported at once as a command failure.
			if(!Dev.ExecuteCommand(new PRBCHKSTART_Command(), false))
			{
				_calibrationSink.ProbeCheckResult(new ProbeCheckResult(Double.NaN,
					AdmittanceError.CommandError, IpsiCheckResult.CheckFailedCommand, LeakCheckResult.CheckFailedCommand));
				_calibrationType = CalibrationType.None;
			}
		}

		#endregion Probe check

		public bool AnyPressureCalibrationToStore(ProbeType probetype)
		{
			// True only between a completed sensor calibration and a successful
			// PressureCalibrationSave for that probe.
			return Cache.PressureCalDataToBeStored[probetype] != null;
		}

		public string GetCalibrationPassword()
		{
			var ecalibpassword = new ECALIBPASSWORD_Command();
			// Returns null when the read command fails.
			return Dev.ExecuteCommand(ecalibpassword) ? ecalibpassword.Password : null;
		}

		public void SetCalibrationPassword(string pw)
		{
			Dev.ExecuteCommand(new CALIBPASSWORD_Command(pw));
		}

		private void LevelPlayingTimerStart()
		{
			if (_levelPlayingTimeout != null)
			{
				_levelPlayingTimeout.Dispose();
				_levelPlayingTimeout = null;
			}
			// A period of -1 (Timeout.Infinite) makes the timer fire once, 60 s after the start.
			// Any earlier timer is disposed first, so each new level start restarts the countdown.
			_levelPlayingTimeout = new Timer(LevelPlayingTimerTime, null, 60*1000, -1);
		}

		private void LevelPlayingTimerTime(Object obj)
		{
			// Runs on a thread-pool thread, not the caller's.
			LevelStopOutput();
		}

		public void LevelStopOutput()
		{
			// Also called directly by AbortCalibration; disposing the timer first stops a pending
			// timeout from running it a second time.
			if (_levelPlayingTimeout != null)
			{
				_levelPlayingTimeout.Dispose();
				_levelPlayingTimeout = null;
			}
			var defaultprobetone1 = new DEFAULTPROBETONE_Command(false);
			var abort = new ABORT_Command();
			Dev.ExecuteCommand(defaultprobetone1, false);
			Dev.ExecuteCommand(abort, false);
			CalibrationEnded(CalibrationInfo.LevelTestEnded);
		}

		// Save parameters to cache if not done yet
		private LevelCalibration LevelCalibration
		{
			get
			{
				// Built lazily on first access from the device readings for each transducer the
				// hardware reports. Later calls reuse the cached object, and the save methods
				// refresh it with initialize false.
				if(Cache.LevelCalibration == null)
				{
					Cache.LevelCalibration = new LevelCalibration();
					if(Dev.HardwareInfo.ScreenerProbeAvailable)
					{
						LevelCalibrationUpdateProbeTone(Cache.LevelCalibration, ProbeType.Screener, true);
						LevelCalibrationUpdateReflex(Cache.LevelCalibration, ProbeType.Screener, false, true);
					}
					if(Dev.HardwareInfo.DiagnosticProbeAvailable)
					{
						LevelCalibrationUpdateProbeTone(Cache.LevelCalibration, ProbeType.Diagnostic, true);
						LevelCalibrationUpdateReflex(Cache.LevelCalibration, ProbeType.Diagnostic, false, true);
					}
					if(Dev.HardwareInfo.ContraPhoneAvailable)
					{
						LevelCalibrationUpdateReflex(Cache.LevelCalibration, ProbeType.Diagnostic, true, true);
					}
				}
				return Cache.LevelCalibration;
			}
		}

		public ILevelCalibration GetLevelCalibration()
		{
			return LevelCalibration;
		}

		private void LevelCalibrationUpdateProbeTone(LevelCalibration lc, ProbeType probe, bool initialize)
		{
			if(initialize)
			{
				// With initialize true, Dictionary.Add throws if the probe already has an entry,
				// so initializing happens once per probe.
				lc.ProbeToneLevels.Add(probe, new ProbetoneTransducerCal());
				lc.ProbeToneCouplers.Add(probe, CalibrationCoupler.IEC711Ear);
			}
			var tl = lc.ProbeToneLevels[probe];
			CalibrationCoupler coupler = CalibrationCoupler.None; // Initialize avoids build warning
			// If a read fails partway, the method returns before the coupler is written, so the
			// earlier coupler (IEC711Ear on first build) stays.
			for (int i = 0; i < 5; i++)
			{
				var eadmittanceCal = new EADMITTANCECAL_Command(probe, i);
				if (!Dev.ExecuteCommand(eadmittanceCal))
				{
					return; 
				}
				if (initialize)
				{
					tl.Add_EADMITTANCECAL_Reading(eadmittanceCal);
				}
				else
				{
					tl.Set_EADMITTANCECAL_Reading(eadmittanceCal);
				}
				coupler = eadmittanceCal.CalibrationCoupler;
			}
			// The coupler kept is the one from the last entry read, index 4.
			lc.ProbeToneCouplers[probe] = coupler;
		}

		private void LevelCalibrationUpdateReflex(LevelCalibration lc, ProbeType probe, bool contra, bool initialize)
		{
			// The third argument selects which set is read: false here for sensitivities, true
			// later for RETSPLs.
			var eadmittancecal = new EAUDIOMETERCAL_Command(probe, contra, false);
			if (!Dev.ExecuteCommand(eadmittancecal))
			{
				return;
			}
			var key = LevelCalibration.ToReflexTransducerKey(probe, contra);
			if (initialize)
			{
				lc.ReflexLevels.Add(key, new ReflexTransducerCal());
			}
			var rc = lc.ReflexLevels[key];
			rc.Coupler = eadmittancecal.CalibrationCoupler;
			rc.Sensitivities = eadmittancecal.AllValues;
			// With initialize, one signal entry is created per returned key; without it, existing
			// entries are updated, so the keys must match those from the first build.
			foreach(var val in eadmittancecal.Values)
			{
				if (initialize)
				{
					var rs = new ReflexSignalCal();
					rc.Add(val.Key, rs);
				}
				rc[val.Key].Sensitivity = val.Value;
			}
			// If this second read fails, the sensitivities are already updated but the RETSPLs
			// keep their old values.
			var reteadmittancecal = new EAUDIOMETERCAL_Command(probe, contra, true);
			if (!Dev.ExecuteCommand(reteadmittancecal))
			{
				return;
			}
			rc.RETSPLs = reteadmittancecal.AllValues;
			foreach (var val in reteadmittancecal.Values)
			{
				rc[val.Key].RETSPL = val.Value;
			}
		}

		public void LevelStartReflexStimulus(ProbeType probe, bool contra, ReflexSignalType signal, double level_dBHL)
		{
			// The 1.5 s sleep runs only for a contra request when the previous start was not
			// contra; consecutive contra starts skip it until AbortCalibration clears the flag.
			if (contra && !_needDelayBeforeContraReflexStimulus)
			{
				// This is needed before the contra reflex signal is heard, delay must occur on this thread.
				Thread.Sleep(1500);
			}
			_calibrationProbe = probe;
			var key = LevelCalibration.ToReflexTransducerKey(probe, contra);
			var rc = LevelCalibration.ReflexLevels[key];
			_needDelayBeforeContraReflexStimulus = contra;
			var setlevelcalib = new SETLEVELCALIB_Command(contra.ToReflexStimulusFwString(), level_dBHL, signal.ToFwString());
			// On a rejected level command nothing else changes: no timer, no type, no notice.
			if (!Dev.ExecuteCommand(setlevelcalib))
			{
				return;
			}
			LevelPlayingTimerStart();
			_calibrationType = CalibrationType.Level;
			CalibrationInfo info = contra ? CalibrationInfo.ContraReflexLevelTestStarted : CalibrationInfo.IpsilateralReflexLevelTestStarted;
			_calibrationSink.CalibrationInfo(probe, info);
		}

		public void LevelSetSensitivityReflexStimulus(ProbeType probe, bool contra, ReflexSignalType signal, double sensitivity)
		{
			var key = LevelCalibration.ToReflexTransducerKey(probe, contra);
			var rc = LevelCalibration.ReflexLevels[key];
			int i = signal.ReflexSignalToAudiometerCalIndex();
			// Only one entry changes, but the whole sensitivity array is sent back with the
			// current coupler.
			rc.Sensitivities[i] = sensitivity;
			var audiometercal = new AUDIOMETERCAL_Command(probe, contra, false, rc.Coupler, rc.Sensitivities);
			Dev.ExecuteCommand(audiometercal);
		}

		public void LevelChangeContraPhoneCalibrationCoupler(CalibrationCoupler coupler)
		{
			var rc = LevelCalibration.ReflexLevels[ReflexTransducerKey.Contra];
			var retSPLs = CouplerRETSPLs.GetContraRETSPLs(coupler);
			// Moves each RETSPL to the new coupler's value and adjusts sensitivity by the same dB
			// change. For example, 10 to 12 dB multiplies the sensitivity by dBToAmp(2); signals
			// the coupler lacks keep their RETSPL, a 0 dB change.
			for (int i = 0; i < rc.RETSPLs.Count; i++)
			{
				var signal = i.AudiometerCalIndexToReflexSignal();
				double retSPL;
				if (!retSPLs.TryGetValue(signal, out retSPL))
				{
					retSPL = rc.RETSPLs[i];
				}
				double gainCorrection = retSPL - rc.RETSPLs[i];
				rc.RETSPLs[i] = retSPL;
				rc.Sensitivities[i] *= Functions.dBToAmp(gainCorrection);
			}
			rc.Coupler = coupler;
			// Sensitivities are written before RETSPLs; if either command fails the cached values
			// already changed, and the cache is not re-read.
			var acs = new AUDIOMETERCAL_Command(ProbeType.Diagnostic, true, false, rc.Coupler, rc.Sensitivities);
			if (!Dev.ExecuteCommand(acs))
			{
				return;
			}
			var acr = new AUDIOMETERCAL_Command(ProbeType.Diagnostic, true, true, rc.Coupler, rc.RETSPLs);
			if (!Dev.ExecuteCommand(acr))
			{
				return;
			}
			// Re-reads the contra values from the device so the cache matches what was stored.
			LevelCalibrationUpdateReflex(LevelCalibration, ProbeType.Diagnostic, true, false);
            StatusSink.HardwareInfoChanged(Dev.HardwareInfo);
		}

		public void LevelSaveReflexStimulusSensitivities(ProbeType probeType, bool contra, string operatorid)
		{
			var key = LevelCalibration.ToReflexTransducerKey(probeType, contra);
			var rc = LevelCalibration.ReflexLevels[key];
			var savelevelcalib = new SAVELEVELCALIB_Command(probeType, contra);
			// For contra the firmware target is "2" in place of the probe's firmware string; the
			// same substitution is used for PROBECALNORM below.
			var probeInfo = new PROBEINFO_Command(contra ? "2" : probeType.ToFwString(), operatorid, DateTime.Now);
			if (!Dev.ExecuteCommand(savelevelcalib) || !Dev.ExecuteCommand(probeInfo))
			{
				CalibrationEnded(CalibrationInfo.StoreAsCalibrationError);
				return;
			}

			// Set only when the stored standard was not yet Calibrated, so PROBECALNORM is sent
			// once rather than on every save.
			bool needCalibrationStatus = false;

			// Save operator id info to cache
			if (contra)
			{
				Cache.HardwareInfo.ContraPhone.CalibrationDate = DateTime.Now;
				Cache.HardwareInfo.ContraPhone.CalibrationId = operatorid;
				if (Cache.HardwareInfo.ContraPhone.CalibrationStandard != CalibrationStandard.Calibrated) 
					// Only updated cache if different (save command is always called)
				{
					Cache.HardwareInfo.ContraPhone.CalibrationStandard = CalibrationStandard.Calibrated;
					needCalibrationStatus = true;
				}
			}
			else
			{
				var probe = probeType == ProbeType.Diagnostic ? Cache.HardwareInfo.DiagnosticProbe : Cache.HardwareInfo.ScreenerProbe;
				probe.CalibrationDate = DateTime.Now;
				probe.CalibrationId = operatorid;
				if ((needCalibrationStatus = probe.CalibrationStandard != CalibrationStandard.Calibrated)) 
					// Only updated cache if different (save command is always called)
				{
					probe.CalibrationStandard = CalibrationStandard.Calibrated;
					needCalibrationStatus = true;
				}
			}

			// command if needed, optimization to less commands
			if (needCalibrationStatus)
			{
				var probeCalNorm = new PROBECALNORM_Command( contra ? "2" : probeType.ToFwString(), CalibrationStandard.Calibrated );
				if (!Dev.ExecuteCommand(probeCalNorm))
				{
					CalibrationEnded(CalibrationInfo.StoreAsCalibrationError);
					return;
				}
			}

			StatusSink.HardwareInfoChanged(Cache.HardwareInfo);
			// Re-reads the saved values into the cached level calibration after the hardware info
			// is published.
			LevelCalibrationUpdateReflex(LevelCalibration, probeType, contra, false);
			_calibrationSink.CalibrationInfo(probeType, contra ? CalibrationInfo.ContraReflexLevelTestCalibrationStored : CalibrationInfo.IpsilateralReflexLevelTestCalibrationStored);
		}

		public void LevelStartProbeTone(ProbeType probe, int frequency, double level_dBSPL)
		{
			_calibrationProbe = probe;
			var tl = LevelCalibration.ProbeToneLevels[probe];
			// "0" selects the probe tone output, where the reflex start passes a contra-derived
			// string.
			var setlevelcalib = new SETLEVELCALIB_Command("0", level_dBSPL, frequency.ToString());
			var defaultprobetone1 = new DEFAULTPROBETONE_Command(true);
			if (!Dev.ExecuteCommand(setlevelcalib) || !Dev.ExecuteCommand(defaultprobetone1))
			{
				return;
			}
			LevelPlayingTimerStart();
			_calibrationType = CalibrationType.Level;
			_calibrationSink.CalibrationInfo(probe, CalibrationInfo.ProbeToneLevelTestStarted);
		}

		public void LevelSetSensitivityProbeTone(ProbeType probe, int frequency, double sensitivity)
		{
			var tl = LevelCalibration.ProbeToneLevels[probe];
			tl.Sensitivity[frequency] = sensitivity;
			// Index 3 of the stored EADMITTANCECAL arguments for this frequency is the string sent
			// to the device; the frequency must be a key already loaded from the device.
			string frequency_string = tl.EADMITTANCECAL_Args[frequency][3];
			var setprobetonesensitivity = new SETPROBETONESENSITIVITY_Command(probe, frequency_string, sensitivity);
			Dev.ExecuteCommand(setprobetonesensitivity);
		}

		public void LevelSaveProbeToneSensitivities(ProbeType probeType, string operatorid)
		{
			var tl = LevelCalibration.ProbeToneLevels[probeType];
			var savelevelcalib = new SAVELEVELCALIB_Command(probeType, false);
			var probeInfo = new PROBEINFO_Command(probeType.ToFwString(), operatorid, DateTime.Now);
			if (!Dev.ExecuteCommand(savelevelcalib) || !Dev.ExecuteCommand(probeInfo))
			{
				CalibrationEnded(CalibrationInfo.StoreAsCalibrationError);
				return;
			}

			var probe = probeType == ProbeType.Diagnostic ? Cache.HardwareInfo.DiagnosticProbe : Cache.HardwareInfo.ScreenerProbe;
			probe.CalibrationDate = DateTime.Now;
			probe.CalibrationId = operatorid;
			StatusSink.HardwareInfoChanged(Cache.HardwareInfo);
			// Re-reads all five probe tone entries so the cache matches the saved values.
			LevelCalibrationUpdateProbeTone(LevelCalibration, probeType, false);
			_calibrationSink.CalibrationInfo(probeType, CalibrationInfo.ProbeToneLevelTestCalibrationStored);
		}

	}
}
