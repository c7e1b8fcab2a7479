/*
 * Simulates the device behind IUsbLite so that DP and TE measurements can run without hardware,
 * filling result objects with random data shaped to look like real responses. Simulation is active
 * only while an XML configuration file can be found, and its contents set the delays, the noise
 * and which test kinds are offered. DP tests are driven by the caller's polling: the start call
 * builds a DpRuntime, each results poll produces at most one frequency point once the configured
 * measure time has passed, and the spectrum calls read back the points stored there. TE tests run
 * on a thread-pool worker that adds one sweep into running sums per rate interval, while results
 * calls average those sums. Stop, pause and continue reach the worker only through shared bool
 * fields, and every random draw goes through one locked Random instance.
 */
using NorsaVel.DeepClone;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Utility;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Oae.Logic.DeviceControl
{
	/// <summary>
	/// Members of IUsbLite are implemented explicitly, so they are reachable only through an
	/// interface reference, and calls from inside the class cast this to IUsbLite.
	/// </summary>
	class UsbLiteTestDevice : IUsbLite, IDisposable
	{
		/// <summary>
		/// The file name searched for in each candidate directory by GetConfigFilePath, and written
		/// by TestMethodCreateConfigFile.
		/// </summary>
		public static string TestDeviceConfigurationFileName = "OaeTestDevice.xml";

		/// <summary>
		/// Nothing is loaded; whether the simulation answers depends only on the configuration file
		/// being found.
		/// </summary>
		void IUsbLite.LoadDll(string dllLocation)
		{
		}

		DeviceType IUsbLite.DeviceType
		{
			get { return DeviceType.USB; }
		}

		public string Name
		{
			get { return "Demo Device"; }
		}

		/// <summary>
		/// Fails with DLLHasNotBeenLoaded when no configuration is found; otherwise blocks the
		/// caller for FirmWareDownloadDelay milliseconds before reporting success.
		/// </summary>
		int IUsbLite.IHSOtoInitialize(SetupParameters SetupParameters)
		{
			if (TestDeviceConfig == null)
				return IHSOtoErrors.DLLHasNotBeenLoaded;

			Thread.Sleep(TestDeviceConfig.FirmWareDownloadDelay);
			return 0;
		}

		/// <summary>
		/// Reports a device as present, with product type HermesUsb and serial 0, whether or not a
		/// configuration file exists; dllLocation is not read.
		/// </summary>
		bool IUsbLite.IHSOtoDeviceAvailable(StringBuilder dllLocation, ref int productType, ref int deviceSerialNum)
		{
			deviceSerialNum = 0;
			productType = IHSOtoProductTypes.HermesUsb;
			return true;
		}

		int IUsbLite.IHSOtoDeviceStop()
		{
			throw new NotImplementedException();
		}

		string IUsbLite.IHSOtoVer()
		{
			return "OAE Test Device";
		}

		string IUsbLite.IHSOtoDSPFileVer()
		{
			return "20120000";
		}

		string IUsbLite.IHSOtoFirmwareVer()
		{
			return "20120000";
		}

		/// <summary>
		/// Encodes the configured test kinds: DP and TE give 100, DP only gives 101, TE only gives
		/// 102, and neither, or no configuration, gives 0.
		/// </summary>
		int IUsbLite.IHSOtoFSet()
		{
			if (TestDeviceConfig == null)
				return 0;

			if (TestDeviceConfig.IsDpDevice && TestDeviceConfig.IsTeDevice)
				return 100;
			if (TestDeviceConfig.IsDpDevice)
				return 101;
			if (TestDeviceConfig.IsTeDevice)
				return 102;
			return 0;
		}

		/// <summary>
		/// The calibration date comes from the configuration when present, otherwise a fixed date
		/// is used; the version is 1 and the return value 0 in both cases.
		/// </summary>
		int IUsbLite.IHSOtoReadEPROMCalibration(IHSOtoCalType iHSOtoCalType)
		{
			if (TestDeviceConfig != null)
			{
				iHSOtoCalType.ver = 1;
				iHSOtoCalType.year = TestDeviceConfig.CalibrationDate.Year;
				iHSOtoCalType.month = TestDeviceConfig.CalibrationDate.Month;
				iHSOtoCalType.day = TestDeviceConfig.CalibrationDate.Day;
			}
			else
			{
				iHSOtoCalType.ver = 1;
				iHSOtoCalType.year = 2013;
				iHSOtoCalType.month = 2;
				iHSOtoCalType.day = 1;
			}

			return 0;
		}

		/// <summary>
		/// Writes a configuration with DpGramPointMeasureTime 300 and the current time as
		/// calibration date to the C:\ root, overwriting any existing file; other fields keep the
		/// defaults of TestDeviceConfig.
		/// </summary>
		private void TestMethodCreateConfigFile()
		{
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(TestDeviceConfig));
			TestDeviceConfig testDeviceConfig = new TestDeviceConfig();
			testDeviceConfig.DpGramPointMeasureTime = 300;
			testDeviceConfig.CalibrationDate = DateTime.Now;

			using (Stream stream = new FileStream(Path.Combine(@"c:\", TestDeviceConfigurationFileName), FileMode.Create))
				xmlSerializer.Serialize(stream, testDeviceConfig);
		}

		/// <summary>
		/// Cache shared by every instance; it is cleared whenever no file is found, so removing the
		/// file turns the simulation off at the next access.
		/// </summary>
		private static TestDeviceConfig testDeviceConfig;

		/// <summary>
		/// Each read goes through TestDeviceConfig and therefore probes the file system again.
		/// </summary>
		public static bool UseTestDevice
		{
			get { return TestDeviceConfig != null; }
		}

		/// <summary>
		/// Every access first searches for the file; the cache is used only while a file is found.
		/// A file that fails to deserialize yields null without being cached, so the next access
		/// tries to read it again.
		/// </summary>
		private static TestDeviceConfig TestDeviceConfig
		{
			get
			{
				String path = GetConfigFilePath();

				if (path == null)
				{
					testDeviceConfig = null;
					return null;
				}

				if (testDeviceConfig != null)
					return testDeviceConfig;

				XmlSerializer xmlSerializer = new XmlSerializer(typeof(TestDeviceConfig));
				using (Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
				{
					try
					{
						testDeviceConfig = (TestDeviceConfig)xmlSerializer.Deserialize(stream);
						return testDeviceConfig;
					}
					catch (Exception)
					{
						return null;
					}
				}
			}
		}

		/// <summary>
		/// Search order is the installation base directory, then the C:\ root, then the root of
		/// each removable drive in the order GetDrives returns them; the first existing file wins,
		/// and null means none was found.
		/// </summary>
		private static String GetConfigFilePath()
		{
			if (File.Exists(Path.Combine(InstalledInfo.BaseDirectory, TestDeviceConfigurationFileName)))
				return Path.Combine(InstalledInfo.BaseDirectory, TestDeviceConfigurationFileName);
			if (File.Exists(Path.Combine(@"C:\", TestDeviceConfigurationFileName)))
				return Path.Combine(@"C:\", TestDeviceConfigurationFileName);
			foreach (DriveInfo driveInfo in DriveInfo.GetDrives())
				if (driveInfo.DriveType == DriveType.Removable && File.Exists(Path.Combine(driveInfo.RootDirectory.FullName, TestDeviceConfigurationFileName)))
					return Path.Combine(driveInfo.RootDirectory.FullName, TestDeviceConfigurationFileName);
			return null;
		}

		#region DP Test

		/// <summary>
		/// Scale factors for the six distortion products in CalculateFrequency order. With L2 = 60
		/// and F2 = 3000, GetSubPointResult centres sub-point 0 at 20 and sub-point 5 at 4, before
		/// random variation.
		/// </summary>
		private double[] dpFactor = { 1, 0.9, 0.6, 0.5, 0.3, 0.2 };
		/// <summary>
		/// Both are set by IHSOtoDpTestStart, and the results and spectrum calls read them, so a DP
		/// start must come first.
		/// </summary>
		private DpSetUpShort dpSetup;
		private DpRuntime dpRuntime;

		/// <summary>
		/// Progress of one simulated DP test: refTicks is the earliest time for the next point,
		/// pointIndex the point to produce next, blockCnt the completed passes, and result the
		/// accumulated points and status.
		/// </summary>
		class DpRuntime
		{
			internal long refTicks;
			internal DpResult result = new DpResult();
			internal int blockCnt;
			internal int pointIndex;

			internal DpRuntime(DpSetUpShort dpSetup)
			{
				// The first point becomes available DpGramPointMeasureTime milliseconds after
				// start; 300 ms is 3,000,000 ticks at 10,000 ticks per millisecond.
				refTicks = DateTime.Now.Ticks + TestDeviceConfig.DpGramPointMeasureTime * TimeSpan.TicksPerMillisecond;
				// A high-to-low sweep begins at the last frequency and counts down.
				this.pointIndex = dpSetup.highToLow ? dpSetup.noOfFrequencies - 1 : 0;
			}
		}

		/// <summary>
		/// Blocks for DpGramInitialmeasurementDelay before replacing setup and runtime, so each
		/// start discards earlier points; doProbefit is not read.
		/// </summary>
		int IUsbLite.IHSOtoDpTestStart(DpSetUpShort dpSetup, bool doProbefit)
		{
			if (TestDeviceConfig == null || !TestDeviceConfig.IsDpDevice)
				return IHSOtoErrors.DLLHasNotBeenLoaded;

			Thread.Sleep(TestDeviceConfig.DpGramInitialmeasurementDelay);
			this.dpSetup = dpSetup;
			dpRuntime = new DpRuntime(dpSetup);

			return IHSOtoErrors.NoError;
		}

		/// <summary>
		/// Succeeds for a DP configuration but does not change the running simulation.
		/// </summary>
		int IUsbLite.IHSOtoDPReTestRequest(int dpIndexRequest, int ClearAverage, int ReCalibrate)
		{
			if (TestDeviceConfig == null || !TestDeviceConfig.IsDpDevice)
				return IHSOtoErrors.DLLHasNotBeenLoaded;

			return IHSOtoErrors.NoError;
		}

		/// <summary>
		/// An index of -1 continues the sweep; any other value selects the point to produce next
		/// (see CreateDpResults).
		/// </summary>
		int IUsbLite.IHSOtoDpTestResults(DpResult dpTestResult, int index)
		{
			if (TestDeviceConfig == null || !TestDeviceConfig.IsDpDevice)
				return IHSOtoErrors.DLLHasNotBeenLoaded;

			CreateDpResults(dpSetup, dpRuntime, dpTestResult, index);
			return IHSOtoErrors.NoError;
		}

		/// <summary>
		/// Called on every results poll. Before refTicks it returns a copy of the last result
		/// marked Measuring; afterwards it restarts the timer, generates the point at pointIndex,
		/// stores it in the runtime result and moves pointIndex on.
		/// </summary>
		private void CreateDpResults(DpSetUpShort dpSetup, DpRuntime dpRuntime, DpResult dpTestResult, int index)
		{
			if (dpRuntime.refTicks > DateTime.Now.Ticks)
			{
				CopyElements(dpTestResult, dpRuntime.result);
				dpTestResult.DpStatus = DpStatus.Measuring;
				return;
			}

			// The timer restarts from the current time rather than from the previous refTicks, so
			// slow polling stretches the test instead of producing several points at once.
			dpRuntime.refTicks = DateTime.Now.Ticks + TestDeviceConfig.DpGramPointMeasureTime * TimeSpan.TicksPerMillisecond;

			// Set before the range check, so a stopped result still names the index that was
			// requested.
			dpRuntime.result.DpPointIndex = dpRuntime.pointIndex;

			// An out-of-range index, for example one passed explicitly by the caller, ends the
			// test with StoppedSuccess and no point is generated.
			if (dpRuntime.pointIndex < 0 || dpRuntime.pointIndex >= dpSetup.dpPointsSetup.Length)
			{
				dpRuntime.result.DpStatus = DpStatus.StoppedSuccess;
				CopyElements(dpTestResult, dpRuntime.result);
				return;
			}
			DpPointSetup dpPoint = dpSetup.dpPointsSetup[dpRuntime.pointIndex];
			DpPoint pointResult = DpPoint.CreateDpPoint();
			// The measured stimulus levels are the set levels with up to ±2 of random deviation.
			pointResult.A1 = dpPoint.L1 + RandomVariance(2);
			pointResult.A2 = dpPoint.L2 + RandomVariance(2);
			pointResult.F1 = dpPoint.F1;
			pointResult.F2 = dpPoint.F2;
			pointResult.C1 = RandomValue(0, 10);
			pointResult.C2 = RandomValue(0, 10);
			pointResult.F1Bin = CalculateBin(pointResult.F1);
			pointResult.F2Bin = CalculateBin(pointResult.F2);
			pointResult.InitialNoise = RandomValue(-5, 15);
			pointResult.L1 = dpPoint.L1;
			pointResult.L2 = dpPoint.L2;
			// The count grows with completed blocks: with sweepPerBlock 8, every point produced
			// during the second block (blockCnt 1) reports 16.
			pointResult.AcceptedSweepCount = dpSetup.sweepPerBlock * (dpRuntime.blockCnt + 1);
			pointResult.RejectedSweepcount = 0;

			for (int i = 0; i < 6; i++)
				pointResult.dpSubPoints[i] = GetSubPointResult(dpSetup, dpRuntime.pointIndex, i);

			dpRuntime.result.DpPoints[dpRuntime.pointIndex] = pointResult;

			dpRuntime.result.DpStatus = DpStatus.Acquirinq;

			// Advancing wraps at either end and counts one block per wrap. Example: 4 frequencies,
			// low to high, blockCount 2: points 0 to 3, wrap to 0 with blockCnt 1, points 0 to 3
			// again, wrap with blockCnt 2, and the status becomes StoppedSuccess.
			if (index == -1)
			{
				if (dpSetup.highToLow == true)
				{
					dpRuntime.pointIndex--;

					if (dpRuntime.pointIndex < 0)
					{
						dpRuntime.pointIndex = dpSetup.noOfFrequencies - 1;
						dpRuntime.blockCnt++;
						if (dpRuntime.blockCnt == dpSetup.blockCount)
							dpRuntime.result.DpStatus = DpStatus.StoppedSuccess;
					}
				}
				else
				{
					dpRuntime.pointIndex++;

					if (dpRuntime.pointIndex >= dpSetup.noOfFrequencies)
					{
						dpRuntime.pointIndex = 0;
						dpRuntime.blockCnt++;
						if (dpRuntime.blockCnt == dpSetup.blockCount)
							dpRuntime.result.DpStatus = DpStatus.StoppedSuccess;
					}
				}
			}
			else
				dpRuntime.pointIndex = index;

			// The caller's object is filled from the runtime result through CopyElements instead
			// of being handed the runtime instance.
			CopyElements(dpTestResult, dpRuntime.result);
		}

		/// <summary>
		/// The DP level is (random ±2 + L2/3 − |F2 − 3000|/400) × factor, which peaks at F2 = 3000
		/// and drops 1 per 400 Hz away. With L2 55, F2 4000 and index 1 (factor 0.9) this gives
		/// (18.33 − 2.5 ± 2) × 0.9 ≈ 14.25 ± 1.8. Noise is drawn from −5 to 15, so the SNR can be
		/// negative.
		/// </summary>
		private DpSubPoint GetSubPointResult(DpSetUpShort dpSetup, int pointIndex, int dpIndex)
		{
			DpSubPoint dpSubPoint = new DpSubPoint();
			double factor = dpFactor[dpIndex];
			dpSubPoint.Dp = (RandomValue(-2, 2) + dpSetup.dpPointsSetup[pointIndex].L2 / 3 - Math.Abs(dpSetup.dpPointsSetup[pointIndex].F2 - 3000) / 400) * factor;
			dpSubPoint.Freq = CalculateFrequency(dpIndex, dpSetup.dpPointsSetup[pointIndex].F1, dpSetup.dpPointsSetup[pointIndex].F2);
			dpSubPoint.Bin = CalculateBin(dpSubPoint.Freq);
			dpSubPoint.Noise = RandomValue(-5, 15);
			dpSubPoint.NoiseStdDeviation = RandomValue(1, 5);
			dpSubPoint.Snr = dpSubPoint.Dp - dpSubPoint.Noise;

			return dpSubPoint;
		}

		/// <summary>
		/// pointIndex must name a point already produced by a results poll, because the peaks are
		/// taken from the point stored in the runtime result.
		/// </summary>
		int IUsbLite.IHSOtoDpFrequencySpectrum(int pointIndex, DpFrequencySpectrum Spectrum)
		{
			if (TestDeviceConfig == null || !TestDeviceConfig.IsDpDevice)
				return IHSOtoErrors.DLLHasNotBeenLoaded;

			CreateDpFrequencySpectrum(dpSetup, dpRuntime, pointIndex, Spectrum);
			return IHSOtoErrors.NoError;
		}

		/// <summary>
		/// Order matters: the background overwrites every bin first, then the distortion and
		/// stimulus peaks are added; SetPeak works relative to the value already in the centre bin.
		/// </summary>
		private void CreateDpFrequencySpectrum(DpSetUpShort dpSetup, DpRuntime dpRuntime, int pointIndex, DpFrequencySpectrum spectrum)
		{
			CreateBackgroundSpectrum(spectrum.values);
			AddDps(dpSetup.dpPointsSetup[pointIndex].F1, dpSetup.dpPointsSetup[pointIndex].F2, spectrum.values, dpRuntime.result.DpPoints[pointIndex]);
			AddL1L2(dpSetup.dpPointsSetup[pointIndex], spectrum.values, dpRuntime.result.DpPoints[pointIndex]);
		}

		/// <summary>
		/// The stimulus tones at F1 and F2 are drawn at the measured levels A1 and A2.
		/// </summary>
		private void AddL1L2(DpPointSetup dpPoint, double[] spectrum, DpPoint pointResult)
		{
			int dpBin = CalculateBin(dpPoint.F1);
			SetPeak(dpBin, pointResult.A1, spectrum);
			dpBin = CalculateBin(dpPoint.F2);
			SetPeak(dpBin, pointResult.A2, spectrum);
		}

		/// <summary>
		/// Products at zero or negative frequency are skipped, since they would map to bin 0 or a
		/// negative bin. With f1 = 1000 and f2 = 1400, 4f1 − 3f2 = −200 is left out.
		/// </summary>
		private void AddDps(double f1, double f2, double[] spectrum, DpPoint pointResult)
		{
			for (int i = 0; i < 6; i++)
			{
				double dpFrequency = CalculateFrequency(i, f1, f2);

				if (dpFrequency <= 0)
					continue;

				int dpBin = CalculateBin(dpFrequency);
				SetPeak(dpBin, pointResult.dpSubPoints[i].Dp, spectrum);
			}
		}

		/// <summary>
		/// Adds a raised-cosine bump whose half-width grows with frequency: range = dpBin/80 + 2,
		/// so bin 400 spreads 7 bins to each side. At i = 0 the sine is 1 and the bin gains
		/// 2·factor, which brings the centre exactly to peakValue; at ±range the sine is −1 and
		/// nothing is added. Only neighbours are range-checked against 2048; the centre bin is read
		/// before that check.
		/// </summary>
		private void SetPeak(int dpBin, double peakValue, double[] spectrum)
		{
			int range = dpBin / 80 + 2;
			double factor = (peakValue - spectrum[dpBin]) / 2;
			for (int i = -range; i <= range; i++)
			{
				int bin = dpBin + i;
				if (bin >= 0 && bin < 2048)
					spectrum[bin] += factor + Math.Sin(Math.PI / 2 + i * Math.PI / range) * factor;
			}
		}

		/// <summary>
		/// The cast truncates, so a frequency between two bin boundaries maps to the lower bin.
		/// </summary>
		private int CalculateBin(double f)
		{
			return (int)(f / DpFrequencySpectrum.BinSize);
		}

		/// <summary>
		/// The six distortion-product frequencies. For f1 = 1000 and f2 = 1200 they are 800, 1400,
		/// 600, 1600, 400 and 1800; any other index gives 0, which AddDps skips.
		/// </summary>
		private double CalculateFrequency(int dpIndex, double f1, double f2)
		{
			switch (dpIndex)
			{
				case 0:
					return 2 * f1 - f2;
				case 1:
					return 2 * f2 - f1;
				case 2:
					return 3 * f1 - 2 * f2;
				case 3:
					return 3 * f2 - 2 * f1;
				case 4:
					return 4 * f1 - 3 * f2;
				case 5:
					return 4 * f2 - 3 * f1;
			}
			return 0;
		}

		/// <summary>
		/// Every bin gets a fresh noise floor from −8 to −5, erasing earlier content.
		/// </summary>
		private void CreateBackgroundSpectrum(double[] spectrum)
		{
			for (int i = 0; i < spectrum.Length; i++)
			{
				spectrum[i] = RandomValue(-8, -5);
			}
		}

		int IUsbLite.IHSOtoDpTimeData(int pointIndex, DpTimeSpectrum Spectrum)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Setup and runtime are not cleared, so later result polls still see the last DP state.
		/// </summary>
		int IUsbLite.IHSOtoDpTestStop()
		{
			return IHSOtoErrors.NoError;
		}

		#endregion DP Test

		#region TE Test

		/// <summary>
		/// Both start as default objects so the fields are not null before the first TE start,
		/// which replaces them.
		/// </summary>
		private TeSetup teSetup = new TeSetup();
		private TeRuntime teRuntime = new TeRuntime(new TeSetup());

		/// <summary>
		/// State of one TE measurement, written by the worker thread and read by result calls. The
		/// sums hold totals; UpdateTeResult divides them by the accepted-sweep count.
		/// </summary>
		class TeRuntime
		{
			internal long refTicks;
			internal int acceptedSweeps;
			internal int rejectedSweeps;
			internal TeTimeSpectrum Buffer1Sum = new TeTimeSpectrum();
			internal TeTimeSpectrum Buffer2Sum = new TeTimeSpectrum();
			internal TeFrequencySpectrum SignalSum = new TeFrequencySpectrum();
			internal TeFrequencySpectrum NoiseSum = new TeFrequencySpectrum();
			internal double ResponseLevel;
			internal double NoiseLevel;
			internal double CrossCorrelation;
			internal TeBandType[] TeBands;
			internal int amplitude;
			internal TeFrequencySpectrum InitialSignal = new TeFrequencySpectrum();
			internal TeFrequencySpectrum InitialNoise = new TeFrequencySpectrum();
			internal bool measuringFinished;

			internal TeRuntime(TeSetup dpSetup)
			{
				refTicks = NextTick(DateTime.Now.Ticks, dpSetup.Rate);
			}

			/// <summary>
			/// The interval is 1000/rate milliseconds; a rate of 80 gives 12.5 ms, that is 125,000
			/// ticks.
			/// </summary>
			internal long NextTick(long currentTick, double rate)
			{
				return currentTick + (long)(1000 / rate * TimeSpan.TicksPerMillisecond);
			}
		}

		private const double frequencyMax = 5500;
		private const double frequencyModulationPeriodTime = 8000;
		private const double baseFrequencyPeriodTime = 700;
		private const double baseAmplitudeTE = 75;
		private const double baseAmplitudeSE = 30;

		/// <summary>
		/// Breakpoints of the envelope in CreateBaseBuffer, with times on the same scale as t =
		/// i·25. aFactor and dFactor also serve as upper bounds for random factors elsewhere.
		/// </summary>
		private const double aTime = 0, aFactor = 0.4;
		private const double bTime = 5000, bFactor = 1.1;
		private const double cTime = 8000, cFactor = 1.2;
		private const double dTime = 13000, dFactor = 0.3;

		/// <summary>
		/// Edges of the TE bands; CreateInitialTeSebands builds five bands, so it reads the first
		/// five entries.
		/// </summary>
		private double[] lowerFrequencies = { 750, 1250, 1750, 2500, 3500, double.NaN };
		private double[] upperFrequencies = { 1250, 1750, 2500, 3500, 4500, double.NaN };

		/// <summary>
		/// Blocks for TeInitialmeasurementDelay, replaces setup and runtime, and draws the
		/// amplitude as 0.5 to 1.5 times the base (30 for spontaneous, 75 otherwise; a draw of 1.2
		/// for TE gives 90). It then builds the initial spectra and bands and queues the worker.
		/// </summary>
		int IUsbLite.IHSOtoTETestStart(TeSetup teSetup, bool doProbeFit)
		{
			if (TestDeviceConfig == null || !TestDeviceConfig.IsTeDevice)
				return IHSOtoErrors.DLLHasNotBeenLoaded;

			Thread.Sleep(TestDeviceConfig.TeInitialmeasurementDelay);
			this.teSetup = teSetup;
			teRuntime = new TeRuntime(teSetup);
			teRuntime.amplitude = (int)(RandomValue(0.5, 1.5) * (teSetup.Spontaneous ? baseAmplitudeSE : baseAmplitudeTE));
			if (teSetup.Spontaneous)
			{
				teRuntime.InitialSignal = CreateSeFrequencySpectrum(RandomValue(1, 2));
				teRuntime.InitialNoise = CreateTeFrequencySpectrum(RandomValue(-30, -20));
			}
			else
			{
				teRuntime.InitialSignal = CreateTeFrequencySpectrum(RandomValue(-1, 1));
				teRuntime.InitialNoise = CreateTeFrequencySpectrum(RandomValue(-10, 0));
			}
			teRuntime.TeBands = CreateInitialTeSebands(teRuntime.InitialSignal, teRuntime.InitialNoise);

			teRuntime.ResponseLevel = teRuntime.TeBands.Average(band => band.RespLevel);
			teRuntime.NoiseLevel = teRuntime.ResponseLevel - teRuntime.TeBands.Average(band => band.RespSNR);
			teRuntime.ResponseLevel = teRuntime.TeBands.Average(band => band.RespLevel);
			teRuntime.NoiseLevel = teRuntime.ResponseLevel - teRuntime.TeBands.Average(band => band.RespSNR);
			teRuntime.CrossCorrelation = teRuntime.TeBands.Average(band => band.RespCC);

			// The flag is set after queuing, and the worker clears it when its loop ends.
			if (teMeasurementThreadRunning)
				return IHSOtoErrors.TeAlreadyStarted;

			tePaused = false;
			stopTe = false;
			ThreadPool.QueueUserWorkItem(x => MeasureTe());
			teMeasurementThreadRunning = true;
			return IHSOtoErrors.NoError;
		}

		/// <summary>
		/// Each of the five bands reads the signal and noise spectra at its centre-frequency bin:
		/// SNR = level − noise, and RespCC is drawn between aFactor (0.4) and 1.
		/// </summary>
		private TeBandType[] CreateInitialTeSebands(TeFrequencySpectrum initialSignal, TeFrequencySpectrum initialNoise)
		{
			TeBandType[] bands = new TeBandType[5];
			for (int i = 0; i < bands.Length; i++)
			{
				TeBandType band = new TeBandType();
				band.StartFreq = lowerFrequencies[i];
				band.EndFreq = upperFrequencies[i];
				band.RespCC = RandomValue(aFactor, 1);
				int binIndex = (int)(band.CenterFrequency / TeFrequencySpectrum.BinSize);
				band.RespLevel = band.RespEnergy = initialSignal[binIndex];
				double noise = initialNoise[binIndex];
				band.RespSNR = band.RespLevel - noise;
				band.NoiseEnergy = noise;

				bands[i] = band;
			}
			return bands;
		}

		int IUsbLite.IHSOtoTETestResults(TeResult teResult)
		{
			if (TestDeviceConfig == null || !TestDeviceConfig.IsTeDevice)
				return IHSOtoErrors.DLLHasNotBeenLoaded;

			UpdateTeResult(teResult);
			return IHSOtoErrors.NoError;
		}

		/// <summary>
		/// Returns 0.33 whatever window is given.
		/// </summary>
		int IUsbLite.IHSOtoSpecialCC(double StartMs, double EndMs, ref double CC)
		{
			CC = 0.33;
			return IHSOtoErrors.NoError;
		}

		/// <summary>
		/// Gives the same freshly generated random responses as IHSOtoLastMeatalResponse.
		/// </summary>
		int IUsbLite.IHSOtoTEMeatalResponse(TeTimeSpectrum timeSpectrum, MeatalFrequencySpectrum frequencySpectrum)
		{
			return ((IUsbLite)this).IHSOtoLastMeatalResponse(timeSpectrum, frequencySpectrum);
		}

		/// <summary>
		/// The worker checks stopTe on every loop pass of about 10 ms and then exits; this call
		/// does not wait for it.
		/// </summary>
		int IUsbLite.IHSOtoTETestStop()
		{
			if (TestDeviceConfig == null || !TestDeviceConfig.IsTeDevice)
				return IHSOtoErrors.DLLHasNotBeenLoaded;

			stopTe = true;
			tePaused = false;
			return IHSOtoErrors.NoError;
		}

		/// <summary>
		/// While paused, the worker skips sweeps and refTicks stays where it was, so after
		/// continuing it produces one sweep per 10 ms loop pass until refTicks catches up.
		/// </summary>
		int IUsbLite.IHSOtoTETestPause()
		{
			if (!tePaused)
				tePaused = true;
			return IHSOtoErrors.NoError;
		}

		int IUsbLite.IHSOtoTETestContinue()
		{
			if (tePaused)
				tePaused = false;
			return IHSOtoErrors.NoError;
		}

		/// <summary>
		/// The level is truncated to int; 14.9 becomes 14. UpdateTeRuntime uses it as the
		/// acceptance threshold.
		/// </summary>
		int IUsbLite.IHSOtoSetArtifactRejectLevel(double artifactLevel)
		{
			teSetup.ArtifactLevel = (int)artifactLevel;
			return IHSOtoErrors.NoError;
		}

		/// <summary>
		/// Runs on a thread-pool thread. It polls every 10 ms, adds one sweep per elapsed rate
		/// interval, and ends after a stop request or once SweepCnt sweeps have been accepted.
		/// </summary>
		private void MeasureTe()
		{
			if (Thread.CurrentThread.Name == null)
				Thread.CurrentThread.Name = "TestDevice_MeasureTe";

			while (!stopTe && teRuntime.acceptedSweeps < teSetup.SweepCnt)
			{
				if (DateTime.Now.Ticks > teRuntime.refTicks && !tePaused)
				{
					UpdateTeRuntime();
					// Advancing from the previous reference rather than from the current time
					// keeps the average rate. Rates above 100 per second still lag, because at
					// most one sweep is made per loop pass.
					teRuntime.refTicks = teRuntime.NextTick(teRuntime.refTicks, teSetup.Rate);
				}
				Thread.Sleep(10);
			}

			teMeasurementThreadRunning = false;
		}

		private void UpdateTeRuntime()
		{
			// The draw is uniform in [0, 20), so a sweep is accepted with probability
			// ArtifactLevel/20; 15 gives 75%. At 0 or below no sweep is accepted and the loop ends
			// only on stop; at 20 or above every sweep is accepted.
			bool acceptSweep = RandomValue(0, 20) < teSetup.ArtifactLevel;
			if (acceptSweep)
				teRuntime.acceptedSweeps++;
			else
				teRuntime.rejectedSweeps++;

			if (acceptSweep)
			{
				// Both buffers start from the same waveform and get independent noise, so they
				// differ only by that noise.
				TeTimeSpectrum Buffer1 = CreateBaseBuffer();
				TeTimeSpectrum Buffer2 = (TeTimeSpectrum)Buffer1.Clone();
				AddNoise(Buffer1, TestDeviceConfig.TeMaxNoise);
				AddNoise(Buffer2, TestDeviceConfig.TeMaxNoise);
				Sum(teRuntime.Buffer1Sum, Buffer1);
				Sum(teRuntime.Buffer2Sum, Buffer2);
				// Clones keep the variance from building up in the stored initial spectra.
				TeFrequencySpectrum Sig = (TeFrequencySpectrum)teRuntime.InitialSignal.Clone();
				TeFrequencySpectrum Noise = (TeFrequencySpectrum)teRuntime.InitialNoise.Clone();
				AddVariance(Sig);
				Sum(teRuntime.SignalSum, Sig);
				AddVariance(Noise);
				Sum(teRuntime.NoiseSum, Noise);
			}

			// measuringFinished is set only here, and it switches the status reported by
			// UpdateTeResult to Finished.
			if (teRuntime.acceptedSweeps >= teSetup.SweepCnt)
				teRuntime.measuringFinished = true;
		}

		/// <summary>
		/// Adds independent ±5 to each of the 512 bins.
		/// </summary>
		private void AddVariance(TeFrequencySpectrum spectrum)
		{
			for (int i = 0; i < 512; i++)
				spectrum[i] += RandomVariance(5);
		}

		private void Sum(TeTimeSpectrum sumSpectrum, TeTimeSpectrum addSpectrum)
		{
			for (int i = 0; i < 1024; i++)
				sumSpectrum[i] += addSpectrum[i];
		}

		private void Average(TeTimeSpectrum averageSpectrum, TeTimeSpectrum sumSpectrum, int cnt)
		{
			for (int i = 0; i < 1024; i++)
				averageSpectrum[i] = sumSpectrum[i] / cnt;
		}

		private void Sum(TeFrequencySpectrum sumSpectrum, TeFrequencySpectrum addSpectrum)
		{
			for (int i = 0; i < 512; i++)
				sumSpectrum[i] += addSpectrum[i];
		}

		private void Average(TeFrequencySpectrum averageSpectrum, TeFrequencySpectrum sumSpectrum, int cnt)
		{
			for (int i = 0; i < 512; i++)
				averageSpectrum[i] = sumSpectrum[i] / cnt;
		}

		/// <summary>
		/// Rebuilds the whole result on every poll from the current sums, so values change as the
		/// worker adds sweeps.
		/// </summary>
		private void UpdateTeResult(TeResult result)
		{
			// Before the first accepted sweep the sums are still empty, so the count used for
			// averaging is at least 1.
			int averageCnt = Math.Max(teRuntime.acceptedSweeps, 1);
			Average(result.Buffer1, teRuntime.Buffer1Sum, averageCnt);
			Average(result.Buffer2, teRuntime.Buffer2Sum, averageCnt);
			Average(result.Signal, teRuntime.SignalSum, averageCnt);
			Average(result.Noise, teRuntime.NoiseSum, averageCnt);

			result.AcceptedSweepCnt = teRuntime.acceptedSweeps;
			result.RejectedSweepCnt = teRuntime.rejectedSweeps;

			for (int i = 0; i < 5; i++)
			{
				result.TeBand[i] = UpdateBand(teRuntime.TeBands[i], result.Signal, result.Noise);
			}

			// The overall values are means over the five bands; the noise level is the mean level
			// minus the mean SNR.
			result.ResponseLevel = result.TeBand.Average(band => band.RespLevel);
			result.RespEnergy = result.TeBand.Average(band => band.RespLevel);
			result.NoiseLevel = result.ResponseLevel - result.TeBand.Average(band => band.RespSNR);
			result.NoiseEnergy = result.ResponseLevel - result.TeBand.Average(band => band.RespSNR);
			result.CrossCorrelation = result.TeBand.Average(band => band.RespCC);
			// The flag turns on once the accepted sweeps reach MeatalContaminationCount from the
			// configuration.
			result.MeatalContaminationFlag = teRuntime.acceptedSweeps >= TestDeviceConfig.MeatalContaminationCount;
			result.InEarCorrectionLevel = 11;

			// Finished takes precedence, then Aquiring while the worker runs; after a stop before
			// completion the status is NoAquisition.
			if (teRuntime.measuringFinished)
				result.TeStatus = TeStatus.Finished;
			else if (teMeasurementThreadRunning)
				result.TeStatus = TeStatus.Aquiring;
			else
				result.TeStatus = TeStatus.NoAquisition;
		}

		/// <summary>
		/// RespCC drifts by up to ±0.2 around the start value on each poll and is capped at 1.
		/// Level and noise come from the averaged spectra at the centre bin, and RespSNR subtracts
		/// that noise from the level stored at start (runtimeband.RespLevel).
		/// </summary>
		private TeBandType UpdateBand(TeBandType runtimeband, TeFrequencySpectrum signalSpectrum, TeFrequencySpectrum noiseSpectrum)
		{
			TeBandType band = new TeBandType();
			band.StartFreq = runtimeband.StartFreq;
			band.EndFreq = runtimeband.EndFreq;
			band.RespCC = Math.Min(runtimeband.RespCC + RandomVariance(0.2), 1);
			int binIndex = (int)(runtimeband.CenterFrequency / TeFrequencySpectrum.BinSize);
			band.RespLevel = band.RespEnergy = signalSpectrum[binIndex];
			double noise = noiseSpectrum[binIndex];
			band.RespSNR = runtimeband.RespLevel - noise;
			band.NoiseEnergy = noise;
			return band;
		}

		/// <summary>
		/// The shape is sin((f/5500)^0.65·π): 0 at 0 Hz, rising to 1 near 1890 Hz, back to 0 at
		/// 5500. A ripple of random period and strength is added, then 0 maps to −30 and 1 to
		/// maxLevel; with maxLevel 0, a shape value of 0.5 gives −15. Bins above frequencyMax are
		/// not written.
		/// </summary>
		private TeFrequencySpectrum CreateTeFrequencySpectrum(double maxLevel)
		{
			double backgroundLevel = -30;

			double frequencyModulation = RandomValue(200, 800);
			double factor = RandomValue(0.05, 0.2);

			TeFrequencySpectrum teFrequencySpectrum = new TeFrequencySpectrum();
			for (int bin = 0; bin < 512 && bin < frequencyMax / TeFrequencySpectrum.BinSize; bin++)
			{
				double freq = bin * TeFrequencySpectrum.BinSize;
				double level = Math.Sin(Math.Pow(freq / frequencyMax, 0.65) * Math.PI);
				double testValue = Math.Sin(freq / frequencyModulation * 2 * Math.PI);
				level += factor * testValue;
				// Near a zero of the ripple its period and strength are redrawn, with the strength
				// bound now aFactor (0.4) instead of 0.2.
				if (testValue < 0.005)
				{
					frequencyModulation = RandomValue(200, 800);
					factor = RandomValue(0.05, aFactor);
				}

				level = level * (maxLevel - backgroundLevel) + backgroundLevel;
				teFrequencySpectrum[bin] = level;
			}

			return teFrequencySpectrum;
		}

		/// <summary>
		/// Each bin gets −20 ± maxLevel, then 0 to 3 peaks at random frequencies below 5000 with
		/// levels from −11 to −6, each split between two neighbouring bins by its fractional
		/// position.
		/// </summary>
		private TeFrequencySpectrum CreateSeFrequencySpectrum(double maxLevel)
		{
			TeFrequencySpectrum teFrequencySpectrum = new TeFrequencySpectrum();
			// background noise
			for (int i = 0; i < 512; i++)
				teFrequencySpectrum[i] += RandomVariance(maxLevel) + -20;
			int aSig = RandomValue(0, 4);
			// single signals

			for (int i = 0; i < aSig; i++)
			{
				int x = RandomValue(0, 5000);
				double y = RandomValue(9, 14) + -20;
				int bin = (int)(x / TeFrequencySpectrum.BinSize);
				double mod = (x % TeFrequencySpectrum.BinSize) / TeFrequencySpectrum.BinSize;

				teFrequencySpectrum[bin] = CalculatePeakPin(teFrequencySpectrum[bin], y, 1 - mod);
				teFrequencySpectrum[bin + 1] = CalculatePeakPin(teFrequencySpectrum[bin + 1], y, mod);
			}

			return teFrequencySpectrum;
		}

		/// <summary>
		/// Adds the weighted peak to the base in the log10 domain: log10(10^base + 10^peak·w). With
		/// base −20 and peak −8, w = 1 gives about −8 and w = 0.5 about −8.30.
		/// </summary>
		private double CalculatePeakPin(double baseValue, double peakValue, double modValue)
		{
			return Math.Log10(Math.Pow(10, baseValue) + Math.Pow(10, peakValue) * modValue);
		}

		/// <summary>
		/// The noise bound scales with the amplitude drawn at start; TeMaxNoise 0.5 and amplitude
		/// 80 give ±40 per sample.
		/// </summary>
		private void AddNoise(TeTimeSpectrum teTimeSpectrum, double maxNoise)
		{
			for (int i = 0; i < 1024; i++)
				teTimeSpectrum[i] += RandomVariance(maxNoise * teRuntime.amplitude);
		}

		/// <summary>
		/// Samples sit at t = i·25. The main sine has period 700, stretched by w, which swings
		/// between 0.9 and 1.1 every 8000. A second sine (period 300 to 500, random phase, 0.2 to
		/// 0.3 of the amplitude) is added, and the sum is weighted by the envelope, for example
		/// 0.75 at t = 2500, and 0.3 from t = 13000 on.
		/// </summary>
		private TeTimeSpectrum CreateBaseBuffer()
		{
			double frequencyModulation = RandomValue(300, 500);
			double phase = RandomValue(-frequencyModulation / 2, frequencyModulation / 2);
			double factor = RandomValue(0.2, dFactor);

			TeTimeSpectrum teTimeSpectrum = new TeTimeSpectrum();
			for (int i = 0; i < 1024; i++)
			{
				double t = i * 25;
				double w = 1;
				w += 0.1 * Math.Cos(t / frequencyModulationPeriodTime * 2 * Math.PI);
				double dFreq = teRuntime.amplitude * Math.Sin(t / w / baseFrequencyPeriodTime * 2 * Math.PI);
				double dFreq2 = Math.Sin((t + phase) / frequencyModulation * 2 * Math.PI) * factor * teRuntime.amplitude;
				dFreq += dFreq2;
				double weight = 1;
				if (t < aTime)
					weight = aFactor;
				else if (t >= aTime && t < bTime)
					weight = Interpolate(t, aTime, aFactor, bTime, bFactor);
				else if (t >= bTime && t < cTime)
					weight = Interpolate(t, bTime, bFactor, cTime, cFactor);
				else if (t >= cTime && t < dTime)
					weight = Interpolate(t, cTime, cFactor, dTime, dFactor);
				else
					weight = dFactor;
				dFreq *= weight;
				teTimeSpectrum[i] = dFreq;
			}

			return teTimeSpectrum;
		}

		/// <summary>
		/// Writes the first 500 samples of each averaged buffer, space-separated, one line per
		/// buffer, to a file on the C:\ root that it overwrites.
		/// </summary>
		private void TestTeTimeResult()
		{
			TeResult teResult = new TeResult();
			UpdateTeResult(teResult);
			StringBuilder stringBuilder = new StringBuilder();
			using (Stream stream = File.Open("C:\\teresult.txt", FileMode.Create, FileAccess.Write))
			using (StreamWriter writer = new StreamWriter(stream))
			{
				int d = 500;
				for (int i = 0; i < d; i++)
				{
					stringBuilder.Append(teResult.Buffer1[i]);
					stringBuilder.Append(' ');
				}
				writer.WriteLine(stringBuilder.ToString());
				stringBuilder.Clear();
				for (int i = 0; i < d; i++)
				{
					stringBuilder.Append(teResult.Buffer2[i]);
					stringBuilder.Append(' ');
				}
				writer.WriteLine(stringBuilder.ToString());
			}
		}

		/// <summary>
		/// Starts a TE measurement with a fixed setup and polls every 200 ms, tracing counts and
		/// sample values, until the status leaves Aquiring.
		/// </summary>
		private void TeMeasureTest()
		{
			TeSetup dNLSetupOut = new TeSetup
			{
				Level = 70,
				Rate = 80,
				SweepCnt = 400,
				ArtifactLevel = 15,
				StimDuration = 75,
				StimFreq = 0,
				StimWindow = WindowFunction.StimWinHanning,
				DNLRflag = false,
				Spontaneous = false
			};
			((IUsbLite)this).IHSOtoTETestStart(dNLSetupOut, false);
			TeResult result = new TeResult();
			do
			{
				Thread.Sleep(200);
				((IUsbLite)this).IHSOtoTETestResults(result);
				OdsTrace.Instance.WriteVerbose(string.Format(
					"Te Measurement result. Accepted Sweep = {4,4}, Rejected sweep = {5,4} BufferA [0] = {0,5:f2} BufferB [0] = {1,5:f2} Signal @ 1kHz = {2,5:f2} Noise @ 1kHz = {3,5:f2}",
					result.Buffer1[0], result.Buffer2[0], result.Signal[26], result.Noise[26], result.AcceptedSweepCnt, result.RejectedSweepCnt));
			} while (result.TeStatus == TeStatus.Aquiring);
			OdsTrace.Instance.WriteVerbose("Te Measurement Finished");
		}

		/// <summary>
		/// Linear interpolation; for t = 2500 between (0, 0.4) and (5000, 1.1) it gives 0.5·0.7 +
		/// 0.4 = 0.75.
		/// </summary>
		private double Interpolate(double time, double time1, double factor1, double time2, double factor2)
		{
			return (time - time1) / (time2 - time1) * (factor2 - factor1) + factor1;
		}

		/// <summary>
		/// Blocks 250 ms, then returns level 10 ± 5 and volume 2 ± 1; measurement is left
		/// unchanged.
		/// </summary>
		int IUsbLite.IHSOtoProbeFit(ref double level, ref double measurement, ref double volume)
		{
			Thread.Sleep(250);
			level = 10 + RandomVariance(5);
			volume = 2 + RandomVariance(1);

			return IHSOtoErrors.NoError;
		}

		int IUsbLite.IHSOtoProbeFitStart(ref double level, ref double measurement, ref double volume)
		{
			return 0;
		}

		int IUsbLite.IHSOtoProbeFitRead(ref double level, ref double measurement, ref double volume)
		{
			return 0;
		}

		int IUsbLite.IHSOtoProbeFitFinish()
		{
			return 0;
		}

		/// <summary>
		/// Every call generates new random time and frequency responses.
		/// </summary>
		int IUsbLite.IHSOtoLastMeatalResponse(TeTimeSpectrum timeSpectrum, MeatalFrequencySpectrum frequencySpectrum)
		{
			CreateMeatalTimeResponse(timeSpectrum);
			CreateMeatalFrequencyResponse(frequencySpectrum);
			return IHSOtoErrors.NoError;
		}

		/// <summary>
		/// Below 3000 Hz the value is (1 + |sin(2π(f/3000)^1.5)|)·level·0.5^(f/1500) −
		/// f/meatalChance·level. The int overload makes meatalChance 9000 or 12000 and level 50 to
		/// 69; level 60 and chance 12000 give about 46.4 at 1500 Hz. Above that, each bin adds the
		/// last slope divided by its distance, then every bin gets ±2.
		/// </summary>
		private void CreateMeatalFrequencyResponse(MeatalFrequencySpectrum frequencySpectrum)
		{
			double meatalFrequencyRange = 3000;
			double meatalResonatorHalbTime = 1500;

			double meatalChance = RandomValue(3, 5) * meatalFrequencyRange;
			int level = RandomValue(50, 70);
			int lastBins = 0;
			for (int bin = 0; bin < 512; bin++)
			{
				double f = bin * TeFrequencySpectrum.BinSize;
				if (f < meatalFrequencyRange)
				{
					frequencySpectrum[bin] = (1 + Math.Abs(Math.Sin(2 * Math.PI * Math.Pow(f, 1.5) / Math.Pow(meatalFrequencyRange, 1.5)))) * level * Math.Pow(0.5, f / meatalResonatorHalbTime) - f / meatalChance * level;
					lastBins = bin;
				}
				else
				{
					double last = frequencySpectrum[lastBins] - frequencySpectrum[lastBins - 1];
					frequencySpectrum[bin] = frequencySpectrum[bin - 1] + last / (bin - lastBins);
				}
			}
			for (int bin = 0; bin < 512; bin++)
				frequencySpectrum[bin] += RandomVariance(2);
		}

		/// <summary>
		/// Before the random delay (70 to 129) samples are ±1000 noise. After it comes a negative
		/// sine with period 170 to 229, halving every 200 to 399 time units, scaled by 80000 to
		/// 99999 and jittered.
		/// </summary>
		private void CreateMeatalTimeResponse(TeTimeSpectrum timeSpectrum)
		{
			int meatalPeriodTime = RandomValue(170, 230);
			int meatalChance = RandomValue(200, 400);
			int meatalDelay = RandomValue(70, 130);
			int meatalAmplitude = RandomValue(80000, 100000);
			for (int pos = 0; pos < 1024; pos++)
			{
				double time = 25 * pos;
				if (time < meatalDelay)
				{
					timeSpectrum[pos] = RandomVariance(1000);
				}
				else
				{
					time -= meatalDelay;
					timeSpectrum[pos] = -(Math.Sin(2 * Math.PI * (time / meatalPeriodTime)) + RandomVariance(0.4)) * meatalAmplitude * Math.Pow(0.5, time / meatalChance) + RandomVariance(4000);
				}
			}
		}

		#endregion TE Test

		/// <summary>
		/// Copies the members of input into output; the caller's object comes first.
		/// </summary>
		private void CopyElements(DpResult output, DpResult input)
		{
			Clone.CopyElements(output, input, typeof(DpResult));
		}

		#region Random

		/// <summary>
		/// One generator serves the worker and caller threads; each helper takes its lock because
		/// System.Random is not thread-safe.
		/// </summary>
		private Random random = new Random();

		private double RandomValue(double min, double max)
		{
			lock (random)
			{
				return random.NextDouble() * (max - min) + min;
			}
		}

		/// <summary>
		/// Returns min to max − 1 by truncation; RandomValue(0, 4) yields 0 to 3. Calls with two
		/// int arguments pick this overload.
		/// </summary>
		private int RandomValue(int min, int max)
		{
			lock (random)
			{
				return (int)(random.NextDouble() * (max - min)) + min;
			}
		}

		/// <summary>
		/// True with a probability of chanceOfTrue percent.
		/// </summary>
		private bool RandomChance(int chanceOfTrue)
		{
			lock (random)
			{
				return random.Next(100) < chanceOfTrue;
			}
		}

		/// <summary>
		/// Uniform in [−variance, variance).
		/// </summary>
		private double RandomVariance(double variance)
		{
			return RandomValue(-variance, variance);
		}

		#endregion Random

		#region IDisposable(es) gibt hier noch kein Dispose zum überschreiben...

		/// <summary>
		/// Only requests a stop; a running TE worker exits within one loop pass, and the call does
		/// not wait for it.
		/// </summary>
		public void Dispose()
		{
			stopTe = true;
		}

		#endregion IDisposable(es) gibt hier noch kein Dispose zum überschreiben...

		/// <summary>
		/// These flags are read and written by both the worker thread and the caller's thread.
		/// </summary>
		private bool stopTe;
		private bool tePaused;
		private bool teMeasurementThreadRunning;
	}
}
