/*
 * Runs calibration and test sessions on the device through AuricalHitDeviceHandler. The public
 * start methods set currentTest and ask the handler for a sweep, spectrum or measurement. The
 * handler's NewData callback then passes each result to a method chosen by data type and by
 * currentTest. Results collect in the Meas* properties, and progress and status go out through the
 * TestPercentDone, Status and NewVuMeterValues events. In validation and environment mode, each
 * Done or Failed status starts the next test in the chain on a new background thread. Because of
 * that, currentTest and testState are shared between device callbacks and those threads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using BriteMex.SoundCardIO;
using static BriteMex.SoundCardIO.DspLib;

namespace BriteMex.Drivers.AuricalHit;

public class CalibrationWizard : IDisposable
{
	/// <summary>
	/// Picks which chain of tests handleDeviceStatus follows when a test ends; Idle starts no
	/// follow-on test.
	/// </summary>
	private enum TestState
	{
		Idle,
		Validation,
		Environment
	}

	private static void logVerbose(string message)
	{
		OdsTrace.Instance.WriteVerbose("CalibrationWizard: " + message);
	}

	private static void logError(string message)
	{
		OdsTrace.Instance.WriteError("CalibrationWizard: " + message);
	}

	private const double testValueFreqSweepStart = 100.0;

	private const double testValueFreqSweepStop = 10000.0;

	private const double testValueRearFreqSweepStart = 200.0;

	private const double testValueRearFreqSweepStop = 2000.0;

	private const PointsPerOctave testValueFreqSweepPPO = PointsPerOctave.PPO24;

	private const double testValueIoStart = 50.0;

	private const double testValueIoStop = 90.0;

	private const double testValueIoStep = 2.0;

	/// <summary>
	/// Length of the FFT noise test in seconds; handleFftSpectrum stops the spectra once its
	/// stopwatch passes 30000 ms.
	/// </summary>
	private const double testValueFftNoiseSecs = 30.0;

	private const double testValueFftNoiseWindowMilliSec = 200.0;

	public const IsoRSeries TestValueFftIsoR = IsoRSeries.IsoR80;

	private CalibrationWizard.TestState testState = CalibrationWizard.TestState.Idle;

	/// <summary>
	/// Index into the IsoR80 table of the band whose summed level feeds the VU meter during coupler
	/// mic calibration; StartCouplerMicCalibration sets it again each time.
	/// </summary>
	private int couplerMicCalFreqIndex = 80;

	private int refMicCalFreqIndex = 80;

	private CalibrationTest currentTest = CalibrationTest.None;

	private AuricalHitDeviceHandler deviceHandler;

	public Form WizForm;

	/// <summary>
	/// Number of spectra added into MeasFftNoiseSqSum, so a caller can divide each bin's sum by it
	/// to get a mean power.
	/// </summary>
	public int MeasFftNoiseSqSumCount;

	private Thread startTestThread;

	private Stopwatch fftStopWatch;

	public event Action<double, double> NewVuMeterValues;

	public event Action<int> TestPercentDone;

	public event Action<CalibrationTest, DeviceStatus> Status;

	/// <summary>
	/// Connects to the chosen device and stops any test, output, FFT spectra or sweep averaging
	/// before subscribing to its data and connection events.
	/// </summary>
	public CalibrationWizard(SupportedDevices device)
	{
		deviceHandler = new AuricalHitDeviceHandler("CalibWizard");
		deviceHandler.SelectedDevice = device;
		deviceHandler.RequestPort();
		deviceHandler.Connect();
		deviceHandler.AbortTest();
		deviceHandler.StopOutput();
		deviceHandler.StopFftSpectra();
		deviceHandler.StopSweepAvg();
		deviceHandler.StopFftSpectra();
		deviceHandler.NewData += handleDataFromDevice;
		deviceHandler.ConnectedChanged += deviceHandler_ConnectedChanged;
		Identity = "";
	}

	public SupportedDevices GetSelectedDevice()
	{
		return deviceHandler.SelectedDevice;
	}

	public long HitBoxSn => deviceHandler.DeviceInfo.SerialNumber;

	public string FirmwareVersion => ((IAuricalHitFirmwareInfo)deviceHandler.FirmwareInfo).FirmwareVersion;

	public IAuricalHitCalibration Info => deviceHandler.CalibrationInfo;

	public bool Connected => deviceHandler.Connected;

	/// <summary>
	/// Dispatches by data type; any other type is logged as an error and dropped.
	/// </summary>
	private void handleDataFromDevice(DeviceData devData)
	{
		switch (devData.Type)
		{
		case DeviceDataType.DeviceStatus:
			handleDeviceStatus(devData.DeviceStatus.Value);
			break;
		case DeviceDataType.FrequencyPoint:
			handleFrequencyPoint(devData.FrequencyPoint);
			break;
		case DeviceDataType.InputOutputPoint:
			handleIOPoint(devData.InputOutputPoint);
			break;
		case DeviceDataType.FftData:
			handleFftSpectrum(devData.PairOfValues);
			break;
		case DeviceDataType.DistortionPoint:
			handleDistPoint(devData.DistortionPoint);
			break;
		case DeviceDataType.Values:
			handleValuesData(devData.Values);
			break;
		default:
			logError("handleDataFromDevice - Unexpected data: " + devData.ToDescString() + " end");
			break;
		}
	}

	/// <summary>
	/// When the connection drops, closes the wizard form if one is set, ignores any exception from
	/// Close and clears the reference.
	/// </summary>
	private void deviceHandler_ConnectedChanged(bool connected)
	{
		if (!connected && WizForm != null)
		{
			try
			{
				WizForm.Close();
			}
			catch
			{
			}
			WizForm = null;
		}
	}

	/// <summary>
	/// Power-sums the bin at index with the two bins on each side: each dB value becomes a squared
	/// magnitude, they are added, and the sum goes back to dB, so five equal bins give about
	/// 10·log10(5) ≈ 7 dB more than one. Nearer the ends it returns the single bin, and for index 0
	/// or the last element it returns 0.
	/// </summary>
	private double dBSum(double[] values, int index)
	{
		if (index - 2 > 0 && index + 2 < values.Length - 1)
		{
			return DspLib.AbsSqTodB(DspLib.dBToAbsSq(values[index]) + DspLib.dBToAbsSq(values[index - 2]) + DspLib.dBToAbsSq(values[index - 1]) + DspLib.dBToAbsSq(values[index + 1]) + DspLib.dBToAbsSq(values[index + 2]));
		}
		if (index > 0 && index < values.Length - 1)
		{
			return values[index];
		}
		return 0.0;
	}

	/// <summary>
	/// Item1 and Item2 hold the two channels' per-bin levels in dB; the calibration tests only feed
	/// the VU meter, while the noise test accumulates them.
	/// </summary>
	private void handleFftSpectrum(Tuple<double[], double[]> values)
	{
		switch (currentTest)
		{
		case CalibrationTest.TestCouplerMicCalibration:
		{
			double obj2 = dBSum(values.Item1, couplerMicCalFreqIndex);
			double arg6 = dBSum(values.Item2, couplerMicCalFreqIndex);
			if (this.NewVuMeterValues != null)
			{
				this.NewVuMeterValues(obj2, arg6);
			}
			break;
		}
		case CalibrationTest.TestRefMicCalibration:
		{
			double obj = dBSum(values.Item1, refMicCalFreqIndex);
			double arg5 = dBSum(values.Item2, refMicCalFreqIndex);
			if (this.NewVuMeterValues != null)
			{
				this.NewVuMeterValues(obj, arg5);
			}
			break;
		}
		case CalibrationTest.TestFftNoise:
		{
			// Adds each frame's squared magnitudes per bin for later averaging; the first frame
			// after startTest nulls the sum seeds the arrays and sets the count to 1.
			if (MeasFftNoiseSqSum != null)
			{
				for (int l = 0; l < MeasFftNoiseSqSum.Item1.Length; l++)
				{
					MeasFftNoiseSqSum.Item1[l] += DspLib.dBToAbsSq(values.Item1[l]);
					MeasFftNoiseSqSum.Item2[l] += DspLib.dBToAbsSq(values.Item2[l]);
				}
				MeasFftNoiseSqSumCount++;
			}
			else
			{
				MeasFftNoiseSqSum = new Tuple<double[], double[]>((double[])values.Item1.Clone(), (double[])values.Item1.Clone());
				for (int k = 0; k < MeasFftNoiseSqSum.Item1.Length; k++)
				{
					MeasFftNoiseSqSum.Item1[k] = DspLib.dBToAbsSq(values.Item1[k]);
					MeasFftNoiseSqSum.Item2[k] = DspLib.dBToAbsSq(values.Item2[k]);
				}
				MeasFftNoiseSqSumCount = 1;
			}
			// Peak hold: each bin keeps the highest dB level seen, seeded from a copy of the first
			// frame.
			if (MeasFftNoisePeak != null)
			{
				for (int m = 0; m < MeasFftNoisePeak.Item1.Length; m++)
				{
					if (values.Item1[m] > MeasFftNoisePeak.Item1[m])
					{
						MeasFftNoisePeak.Item1[m] = values.Item1[m];
					}
					if (values.Item2[m] > MeasFftNoisePeak.Item2[m])
					{
						MeasFftNoisePeak.Item2[m] = values.Item2[m];
					}
				}
			}
			else
			{
				MeasFftNoisePeak = new Tuple<double[], double[]>((double[])values.Item1.Clone(), (double[])values.Item2.Clone());
			}
			// After 30 s the spectra are stopped, but progress divides by 31 s, so it reads about
			// 97% at the stop point (30000 / 31000 ≈ 0.968).
			if ((double)fftStopWatch.ElapsedMilliseconds > 30000.0)
			{
				deviceHandler.StopFftSpectra();
			}
			sendTestFractionDone((double)fftStopWatch.ElapsedMilliseconds / 31000.0);
			break;
		}
		}
	}

	private void handleFrequencyPoint(FrequencyPoint fp)
	{
		switch (currentTest)
		{
		case CalibrationTest.TestFront90:
			MeasFreqRespFront90.Add(fp);
			break;
		case CalibrationTest.TestFront60:
			MeasFreqRespFront60.Add(fp);
			break;
		case CalibrationTest.TestBack70:
			MeasFreqRespBack70.Add(fp);
			break;
		}
		// Progress is the log-frequency position in the 100 Hz to 10 kHz span, e.g. 1 kHz gives
		// (ln 1000 − ln 100) / (ln 10000 − ln 100) = 0.5; the back sweep, run from 200 Hz to 2
		// kHz, therefore reports about 15% to 65%.
		double fractionDone = (Math.Log(fp.Freq) - Math.Log(100.0)) / (Math.Log(10000.0) - Math.Log(100.0));
		sendTestFractionDone(fractionDone);
	}

	private void handleIOPoint(InputOutputPoint iop)
	{
		MeasIoFront.Add(iop);
		// Maps inputs 50 to 90 onto 0..1, e.g. an input of 70 gives 0.5.
		double fractionDone = (iop.Input - 50.0) / 40.0;
		sendTestFractionDone(fractionDone);
	}

	private void handleDistPoint(DistortionPoint distPoint)
	{
		MeasDistPoints.Add(distPoint);
	}

	private void handleValuesData(double[] values)
	{
		if (currentTest == CalibrationTest.TestNoise)
		{
			// During the noise test the first value is the EIN result; values arriving in other
			// tests are ignored.
			MeasEinNoise = values[0];
		}
	}

	private void sendTestFractionDone(double fractionDone)
	{
		// Rounds to the nearest whole percent and clamps to 0..100, e.g. 0.675 gives 68 and 1.2
		// gives 100.
		int num = (int)(100.0 * fractionDone + 0.5);
		if (num < 0)
		{
			num = 0;
		}
		if (num > 100)
		{
			num = 100;
		}
		sendTestPercentDone(num);
	}

	private void sendTestPercentDone(int percent)
	{
		if (this.TestPercentDone != null)
		{
			this.TestPercentDone(percent);
		}
	}

	private void sendStatus(CalibrationTest test, DeviceStatus devStatus)
	{
		if (this.Status != null)
		{
			this.Status(test, devStatus);
		}
	}

	/// <summary>
	/// Reports the status first, then on Done or Failed moves on in the current mode's chain, so a
	/// failed test still moves on: validation runs Front90, Front60, Back70, IoFront1kHz,
	/// ThdFront90 and Noise; environment runs Front90, Back70 and FftNoise. Aborted returns to
	/// Idle.
	/// </summary>
	private void handleDeviceStatus(DeviceStatus devStatus)
	{
		sendStatus(currentTest, devStatus);
		switch (devStatus)
		{
		case DeviceStatus.Done:
		case DeviceStatus.Failed:
			if (testState == CalibrationWizard.TestState.Validation)
			{
				switch (currentTest)
				{
				// TestNoise is the last validation test and starts no further test.
				case CalibrationTest.TestNoise:
					break;
				case CalibrationTest.TestFront90:
					startTestInNewThread(CalibrationTest.TestFront60);
					break;
				case CalibrationTest.TestFront60:
					startTestInNewThread(CalibrationTest.TestBack70);
					break;
				case CalibrationTest.TestBack70:
					startTestInNewThread(CalibrationTest.TestIoFront1kHz);
					break;
				case CalibrationTest.TestIoFront1kHz:
					startTestInNewThread(CalibrationTest.TestThdFront90);
					break;
				case CalibrationTest.TestThdFront90:
					startTestInNewThread(CalibrationTest.TestNoise);
					break;
				default:
					currentTest = CalibrationTest.None;
					testState = CalibrationWizard.TestState.Idle;
					break;
				}
			}
			// Checked after the validation switch; once that switch's default has set Idle this
			// test is false, so one status advances at most one chain.
			if (testState == CalibrationWizard.TestState.Environment)
			{
				switch (currentTest)
				{
				case CalibrationTest.TestFront90:
					startTestInNewThread(CalibrationTest.TestBack70);
					break;
				case CalibrationTest.TestBack70:
					startTestInNewThread(CalibrationTest.TestFftNoise);
					break;
				default:
					currentTest = CalibrationTest.None;
					testState = CalibrationWizard.TestState.Idle;
					break;
				}
			}
			break;
		case DeviceStatus.Aborted:
			currentTest = CalibrationTest.None;
			testState = CalibrationWizard.TestState.Idle;
			break;
		}
	}

	/// <summary>
	/// Finds the first IsoR80 band whose centre is at or above calFrequency and starts spectra on
	/// that same series; handleFftSpectrum then reports the level around that band. No tone is
	/// started here.
	/// </summary>
	public void StartCouplerMicCalibration(double calFrequency, double calLevel)
	{
		currentTest = CalibrationTest.TestCouplerMicCalibration;
		couplerMicCalFreqIndex = 0;
		while (DspLib.IsoR80Fm[couplerMicCalFreqIndex] < calFrequency)
		{
			couplerMicCalFreqIndex++;
		}
		// The spectrum is requested as R80, the same table the index is searched in.
		deviceHandler.StartFftSpectra(IsoRSeries.IsoR80, 500.0, TimeWindowType.Flattop_3);
	}

	/// <summary>
	/// Same as the coupler case at a fixed 1 kHz, plus a 1 kHz tone at -16 from the front speaker
	/// so the reference mic has a signal to read.
	/// </summary>
	public void StartRefMicCalibration()
	{
		currentTest = CalibrationTest.TestRefMicCalibration;
		refMicCalFreqIndex = 0;
		while (DspLib.IsoR80Fm[refMicCalFreqIndex] < 1000.0)
		{
			refMicCalFreqIndex++;
		}
		deviceHandler.StartFftSpectra(IsoRSeries.IsoR80, 500.0, TimeWindowType.Flattop_3);
		((IAuricalHitFftSpectra)deviceHandler.IDevice).StartOutputTone(HitBoxTransducer.FrontSpeaker, 1000.0, -16.0);
	}

	/// <summary>
	/// startTest replaces each list with a new empty one when its test starts; a reader holding the
	/// old list keeps the previous run's points.
	/// </summary>
	public List<FrequencyPoint> MeasFreqRespFront90 { get; private set; }

	public List<FrequencyPoint> MeasFreqRespFront60 { get; private set; }

	public List<FrequencyPoint> MeasFreqRespBack70 { get; private set; }

	public Tuple<double[], double[]> MeasFftNoiseSqSum { get; private set; }

	public Tuple<double[], double[]> MeasFftNoisePeak { get; private set; }

	public List<InputOutputPoint> MeasIoFront { get; private set; }

	public List<DistortionPoint> MeasDistPoints { get; private set; }

	/// <summary>
	/// Null until the noise test delivers its value; startTest clears it each run.
	/// </summary>
	public double? MeasEinNoise { get; private set; }

	public void AbortMeasurements()
	{
		deviceHandler.AbortTest();
	}

	/// <summary>
	/// Starts the environment chain at Front90; handleDeviceStatus starts the later tests as each
	/// one ends.
	/// </summary>
	public void MakeEnvironmentMeasurements()
	{
		deviceHandler.DemoValidationMode = true;
		testState = CalibrationWizard.TestState.Environment;
		startTest(CalibrationTest.TestFront90);
	}

	public void MakeValidationMeasurements()
	{
		deviceHandler.DemoValidationMode = true;
		testState = CalibrationWizard.TestState.Validation;
		startTest(CalibrationTest.TestFront90);
	}

	/// <summary>
	/// Later tests in a chain start on a new background STA thread rather than inside the status
	/// callback that ended the previous test.
	/// </summary>
	private void startTestInNewThread(CalibrationTest test)
	{
		startTestThread = new Thread(startTestObject)
		{
			Name = "StartTestThread"
		};
		startTestThread.IsBackground = true;
		startTestThread.SetApartmentState(ApartmentState.STA);
		startTestThread.Start(test);
	}

	private void startTestObject(object test)
	{
		startTest((CalibrationTest)test);
	}

	/// <summary>
	/// Sets currentTest before asking the device to start, so incoming data is routed to the new
	/// test's handlers; each case clears its result store first.
	/// </summary>
	private void startTest(CalibrationTest test)
	{
		currentTest = test;
		switch (test)
		{
		case CalibrationTest.TestFront90:
			MeasFreqRespFront90 = new List<FrequencyPoint>();
			deviceHandler.StartFrequencySweep(100.0, 10000.0, 90.0, HitBoxTransducer.FrontSpeaker, PointsPerOctave.PPO24);
			break;
		case CalibrationTest.TestFront60:
			MeasFreqRespFront60 = new List<FrequencyPoint>();
			deviceHandler.StartFrequencySweep(100.0, 10000.0, 60.0, HitBoxTransducer.FrontSpeaker, PointsPerOctave.PPO24);
			break;
		case CalibrationTest.TestBack70:
			MeasFreqRespBack70 = new List<FrequencyPoint>();
			deviceHandler.StartFrequencySweep(200.0, 2000.0, 70.0, HitBoxTransducer.BackSpeaker, PointsPerOctave.PPO24);
			break;
		case CalibrationTest.TestIoFront1kHz:
			MeasIoFront = new List<InputOutputPoint>();
			deviceHandler.StartInputOutputSweep(50.0, 90.0, 2.0, 1000.0);
			break;
		case CalibrationTest.TestThdFront90:
			MeasDistPoints = new List<DistortionPoint>();
			deviceHandler.StartThdMeasurements(90.0, HitBoxTransducer.FrontSpeaker, new List<double> { 500.0, 800.0, 1600.0 });
			break;
		case CalibrationTest.TestNoise:
			MeasEinNoise = null;
			deviceHandler.StartEINMeasurement(500);
			break;
		case CalibrationTest.TestFftNoise:
			MeasFftNoiseSqSum = null;
			MeasFftNoisePeak = null;
			// This stopwatch drives both the 30 s stop and the progress in handleFftSpectrum.
			fftStopWatch = Stopwatch.StartNew();
			deviceHandler.StartFftSpectra(IsoRSeries.IsoR80, 200.0, TimeWindowType.Flattop_3, autoAdjustCouplerGain: true, MicrophoneGainStep.Plus18dB);
			break;
		}
	}

	/// <summary>
	/// Stops output and spectra and aborts any test, ignoring any exception.
	/// </summary>
	public void StopCalibration()
	{
		try
		{
			deviceHandler.StopOutput();
			deviceHandler.StopFftSpectra();
			deviceHandler.AbortTest();
		}
		catch
		{
		}
	}

	/// <summary>
	/// Subtracts micOffset from the stored coupler-mic 1 kHz offset rather than replacing it, e.g.
	/// a stored 2.0 and a micOffset of 0.5 store 1.5; it also records Identity and the date.
	/// </summary>
	public void SaveCouplerValues(DateTime couplerMicDate, double micOffset)
	{
		deviceHandler.CalibrationInfo.IdentityOfCouplerMicCalibTechnician = Identity;
		deviceHandler.CalibrationInfo.DateOfCouplerMicCalibration = couplerMicDate;
		double value = deviceHandler.CalibrationInfo.GetMic1kHzOffset(HitBoxMicrophone.CouplerMic) - micOffset;
		deviceHandler.CalibrationInfo.SetMic1kHzOffset(HitBoxMicrophone.CouplerMic, value);
	}

	/// <summary>
	/// Unlike the coupler case, the reference-mic offset is replaced outright and no identity is
	/// recorded.
	/// </summary>
	public void SaveRefValues(DateTime micDate, double newOffset)
	{
		deviceHandler.CalibrationInfo.DateOfRefMicCalibration = micDate;
		deviceHandler.CalibrationInfo.SetMic1kHzOffset(HitBoxMicrophone.ReferenceMic, newOffset);
	}

	public string Identity { get; set; }

	public void Dispose()
	{
		deviceHandler.Dispose();
	}
}
