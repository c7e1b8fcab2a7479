/*
 * Sits between the UI and one measuring device chosen through SelectedDevice. It creates or
 * disposes that device, subscribes to its events and turns each event into a DeviceData item on
 * DataQueue. A background thread started by the constructor drains DataQueue and raises NewData,
 * so listeners run on that thread and not on the device's. Each Start method first calls
 * renewDataQueue, which throws if earlier items are still unread, then casts device to the
 * matching interface and starts the measurement. Most failures are queued as a Failed status item
 * instead of being thrown, so callers learn of them through NewData.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml.Serialization;
using BriteMex.Diagnostics;
using BriteMex.GuiTools;
using BriteMex.Plugin;
using BriteMex.SoundCardIO;
using static BriteMex.SoundCardIO.DspLib;
using BriteMex.Utility;

namespace BriteMex.Drivers.AuricalHit
{
	public class AuricalHitDeviceHandler : IDisposable
	{
		/// <summary>
		/// Non-null only while AbortTestSync waits; device_StatusChanged sets it when the Aborted
		/// status arrives, which releases that wait.
		/// </summary>
		AutoResetEvent abortTestSyncDone;
		Thread devDataDequeuerThread;
		/// <summary>
		/// Loop flag for devDataDequeuer; once stopDevDataDequeuer clears it, the thread exits
		/// after its current pass or wait.
		/// </summary>
		bool devDataDequeuerContinue;
		SupportedDevices selectedDevice;
		/// <summary>
		/// Static, so the connect feature is tracked once per process across all handler instances,
		/// not once per handler.
		/// </summary>
		private static bool connectTracked;
		private IAuricalHitDevice<IDeviceOptions> device;
        string debugName = "NA";
        private bool disposed;
		/// <summary>
		/// IsoR series used to convert each incoming spectrum in device_NewFftSpectrum;
		/// SetupFftSpectra changes it.
		/// </summary>
		private IsoRSeries fftSpectraIsoR = IsoRSeries.IsoR10;
		private double fftTimeWindowLength = 100;
		/// <summary>
		/// Signalled each time an item is queued, so the dequeuer wakes at once instead of waiting
		/// out its one-second poll.
		/// </summary>
		AutoResetEvent devDataDequeuerWakeup = new AutoResetEvent(false);

		public AuricalHitDeviceHandler (string debugName)
		{
			this.debugName = debugName;
				
			SelectedDevice = SupportedDevices.NoDevice;
			// The queue must exist before the dequeuer thread starts, because devDataDequeuer
			// reads DataQueue without a null check.
			renewDataQueue ();
			startDevDataDequeuer();
		}

        static ApplicationException NewAppException(string message)
        {
            return new ApplicationException("AuricalHitDeviceHandler exception: " + message);
        }

		/// <summary>
		/// With a device, the Aborted status arrives later through device_StatusChanged; without
		/// one, an Aborted item is queued at once so listeners still see the abort.
		/// </summary>
		public void AbortTest ()
		{
			if (device != null) {
				IAuricalHitStatus aih = (IAuricalHitStatus)device;
				aih.AbortMeasurement ();
			} else {
				onStatusChanged (DeviceStatus.Aborted);
			}
		}

		/// <summary>
		/// Blocks the caller for up to one second until the device reports Aborted; on timeout a
		/// Failed item is queued instead, and the Aborted status can still arrive afterwards.
		/// </summary>
		public void AbortTestSync ()
		{
			if (device != null) {
				// Waits for the Aborted status from the device, which sets the event in device_StatusChanged
				abortTestSyncDone = new AutoResetEvent (false);

				IAuricalHitStatus aih = (IAuricalHitStatus)device;
				aih.AbortMeasurement ();
				if (!abortTestSyncDone.WaitOne(1000)) 
				{
					onStatusFailed(new Exception("AbortTestSync Failed: Abort signal never received from device"));
				}
				// Cleared so that later Aborted statuses from the device no longer touch this
				// event.
				abortTestSyncDone = null;
			} else {
				onStatusChanged (DeviceStatus.Aborted);
			}
		}

		/// <summary>
		/// Maps the enum to the count the device expects, e.g. PPO12 gives 12; any other value
		/// throws ArgumentException.
		/// </summary>
		static int PointsPerOctaveToInt(PointsPerOctave ppo)
		{
			switch (ppo)
			{
				case PointsPerOctave.PPO1:
					return 1;
				case PointsPerOctave.PPO3:
					return 3;
				case PointsPerOctave.PPO6:
					return 6;
				case PointsPerOctave.PPO12:
					return 12;
				case PointsPerOctave.PPO24:
					return 24;
				default:
					throw new ArgumentException("PointsPerOctaveToInt: Unknown PPO: " + ppo);
			}
		}

		/// <summary>
		/// A null device or an unknown PPO throws inside the try, and the catch turns that into a
		/// queued Failed item carrying the message.
		/// </summary>
		public void StartFrequencySweep (double startFreq, double stopFreq, double signalLevel, HitBoxTransducer tranducer, PointsPerOctave pointsPerOctave)
		{
			logVerbose("StartFrequencySweep says hello");
			renewDataQueue();
            try
            {
				var ifaimd = (IAuricalHitMeasuring)device;
				ifaimd.StartFrequencySweep(startFreq, stopFreq, signalLevel, tranducer, PointsPerOctaveToInt(pointsPerOctave));
			}
            catch (Exception ex)
            {
                onStatusFailed("StartFrequencySweep failed: " + ex.Message);
            }
		}

		/// <summary>
		/// Has no try block, so a null device or an unknown PPO throws to the caller.
		/// </summary>
		public void StartBroadbandPinkNoise (double startFreq, double stopFreq, double signalLevel, 
			HitBoxTransducer tranducer, PointsPerOctave pointsPerOctave, double adaptationTime_sec, double measureTime_sec)
		{
			logVerbose("StartFrequencySweep says hello");
			renewDataQueue();

			var ifaimd = (IAuricalHitMeasuring)device;
			ifaimd.StartBroadbandPinkNoise(startFreq, stopFreq, signalLevel, tranducer, PointsPerOctaveToInt(pointsPerOctave), 
				adaptationTime_sec, measureTime_sec);
		}

		// Note that return value also communicated in PortAccess, for which the same null invasion exists.
		public bool RequestPort ()
		{
			if (device == null)
				return false;

			var isd = (ISharedDevice)device;
			return isd.RequestPort ();
		}

		/// <summary>
		/// Does nothing when no device is selected.
		/// </summary>
		public void ReleasePort ()
		{
			if (device == null)
				return;

			var isd = (ISharedDevice)device;
			isd.ReleasePort ();
		}

		// Note that NULL is also a value, but we cannot have below property return it.
		// So a safe, but inconvenient, usage would be: if (DevHandler.Device.PortAccess == true)
		// If we have to return Nullable<bool>, the below property will be difficult to bind to in XAML
		public bool PortAccess 
		{ 
			get {
				if (device == null)
					return false;
				
				var isd = (ISharedDevice)device;
				return isd.PortAccess;
			}
		}

		public void StartInputOutputSweep (double startLevel, double stopLevel, double stepSize, double frequency)
		{
			logVerbose("InputOutputSweep says hello");
			renewDataQueue();

			// Without a device the request becomes a queued Failed item rather than an exception;
			// renewDataQueue above can still throw.
			if (device != null) {
				var ifaimd = (IAuricalHitMeasuring)device;
				ifaimd.StartInputOutputSweep (startLevel, stopLevel, stepSize, frequency);
			} else {
                onStatusFailed("StartInputOutputSweep failed: device is null");
			}
		}

		public void StartThdMeasurements (double signalLevel, HitBoxTransducer transducer, List<double> frequencies)
		{
			logVerbose("StartThdMeasurements says hello");
			renewDataQueue();

			if (device != null) {
				var ifaimd = (IAuricalHitMeasuring)device;
				ifaimd.StartThdMeasurements (signalLevel, transducer, frequencies);
			} else {
				onStatusFailed("AuricalHitDeviceHandler.StartThdMeasurements says: Failure - device is null");
			}
		}


		public void StartBatteryDrainMeasurement (double level, HitBoxTransducer transducer, double frequency)
		{
			logVerbose("StartBatteryDrainMeasurement says hello");
			renewDataQueue();

			if (device != null) {
				var ifaimd = (IAuricalHitMeasuring)device;
				ifaimd.StartBatteryDrainMeasurement (level, transducer, frequency);
			} else {
				onStatusFailed("AuricalHitDeviceHandler.StartBatteryDrainMeasurement says: Failure - device is null");
			}
		}

		public void StartEINMeasurement (int averageTimeMilliSec)
		{
			logVerbose ("StartEINMeasurement says hello");
			renewDataQueue ();

			if (device != null) {
				var ifaimd = (IAuricalHitMeasuring)device;
				ifaimd.StartEINMeasurement (averageTimeMilliSec);
			} else {
				onStatusFailed("AuricalHitDeviceHandler.StartEINMeasurement says: Failure - device is null");
			}
		}

		/// <summary>
		/// Starts the device's combined attack/release run; its NewAttackValue and NewReleaseValue
		/// results both arrive as Value items through device_NewSingleValue.
		/// </summary>
		public void StartAttackTimeMeasurement (double lowLevel, double highLevel, double frequency)
		{
			logVerbose ("StartAttackTimeMeasurement says hello");
			renewDataQueue ();

			if (device != null) {
				var ifaimd = (IAuricalHitMeasuring)device;
				ifaimd.StartAttackReleaseMeasurement (lowLevel, highLevel, frequency);
			} else {
				onStatusFailed("AuricalHitDeviceHandler.StartAttackTimeMeasurement says: Failure - device is null");
			}
		}


		/// <summary>
		/// Only stores the settings and sends nothing to the device; the series applies to spectra
		/// converted after this call.
		/// </summary>
		public void SetupFftSpectra(IsoRSeries isoR, double timeWindowLength)
		{
			this.fftSpectraIsoR = isoR;
			this.fftTimeWindowLength = timeWindowLength;
		}

		public void StartFftSpectra(IsoRSeries isoR, double timeWindowLength, TimeWindowType timewindow = TimeWindowType.Hanning,
			bool autoAdjustCouplerGain = true, MicrophoneGainStep? initialCouplerGainStep = null)
		{
			logVerbose("StartFftSpectra says hello");
			// Stored before the device starts, so the first spectrum event is already converted
			// with the new series.
			SetupFftSpectra(isoR, timeWindowLength);
			renewDataQueue();

			if (device != null) {
				var ifaimd = (IAuricalHitFftSpectra)device;
				ifaimd.StartFftSpectra (fftTimeWindowLength, timewindow, autoAdjustCouplerGain, initialCouplerGainStep);
			} else {
				onStatusFailed("AuricalHitDeviceHandler.StartFftSpectra says: Failure - device is null");
			}
		}

		public void StopFftSpectra()
		{
			logVerbose("StopFftSpectra says hello");

			if (device != null) {
				var ifaimd = (IAuricalHitFftSpectra)device;
				ifaimd.StopFftSpectra();
			} else {
				onStatusFailed("AuricalHitDeviceHandler.StopFftSpectra says: Failure - device is null");
			}
		}
		
		/// <summary>
		/// Does not renew the data queue, so output can start while results are unread; a null
		/// device throws inside the try and becomes a Failed item.
		/// </summary>
		public void StartOutput(HitBoxTransducer transducer, double level_dBFS, string filename, double[] eqLevels161)
		{
			logVerbose("StartOutput [file]: " + filename);

			try 
			{
				var ifaimd = (IAuricalHitFftSpectra)device;
				ifaimd.StartOutput(transducer, level_dBFS, filename, eqLevels161);
			}
            catch (Exception ex)
            {
				onStatusFailed(ex);
			}
		}

		public void StartOutputTone(HitBoxTransducer transducer, double level_dBFS, double frequency, double[] eqLevels161 = null)
		{
			logVerbose("StartOutputTone [Hz]: " + frequency);

			try 
			{
				if (eqLevels161 != null)
				{
					// Interpolates the equalization level at the tone frequency over the 161
					// IsoR80 frequencies, then adds it and a fixed offset of about 9.03 dB; e.g.
					// -20 dBFS with an interpolated eq of -2 becomes about -12.97 dBFS.
					var eq = DspLib.LinearInterpolation(DspLib.IsoR80Fm_161, eqLevels161, frequency);
					level_dBFS += eq + 6.020599913 + 3.010299957;
				}
				var ifaimd = (IAuricalHitFftSpectra)device;
				ifaimd.StartOutputTone(transducer, frequency, level_dBFS);
			}
            catch (Exception ex)
            {
				onStatusFailed(ex);
			}
		}

		public void StopOutput()
		{
			logVerbose("StopOutput says hello");

			if (device != null) {
				var ifaimd = (IAuricalHitFftSpectra)device;
				ifaimd.StopOutput();
			} else {
				onStatusFailed("AuricalHitDeviceHandler.StopOutput says: Failure - device is null");
			}
		}

        public void StartSweepAvg(double level, HitBoxTransducer transducer, List<double> frequencies, bool repeat)
        {
            logVerbose("StartSweepAvg says hello");
            renewDataQueue();
            try
            {
                var ifaimd = (IAuricalHitMeasuring)device;
                ifaimd.StartSweepAvg(level, transducer, frequencies, repeat);
            }
            catch (Exception ex)
            {
                onStatusFailed(ex);
            }
        }

        /// <summary>
        /// Does nothing without a device, whereas StopOutput and StopFftSpectra queue a Failed
        /// item.
        /// </summary>
        public void StopSweepAvg()
        {
            logVerbose("StopSweepAvg says hello");
            try
            {
                if (device != null)
                {
                    var ifaimd = (IAuricalHitMeasuring)device;
                    ifaimd.StopSweepAvg();
                }
            }
            catch (Exception ex)
            {
                onStatusFailed(ex);
            }
        }

		/// <summary>
		/// Drops all unread items by swapping in a new queue; an empty queue is kept as it is.
		/// </summary>
		void clearDataQueue()
		{
			if (DataQueue != null && DataQueue.Count > 0) {
				DataQueue = new ConcurrentQueue<DeviceData>();
			}
		}

		/// <summary>
		/// Throwing on unread items keeps a new measurement from starting while the previous
		/// results are still queued; the dequeuer reads the property on each pass, so it moves to
		/// the new queue.
		/// </summary>
		void renewDataQueue()
		{
			if (DataQueue != null && DataQueue.Count > 0) {
				throw new Exception("renewDataQueue says: The DataQueue is not empty!");
			}

			DataQueue = new ConcurrentQueue<DeviceData>();
		}

		/// <summary>
		/// Any existing thread is stopped first; the thread is a background thread so it does not
		/// keep the process alive, and it runs in an STA apartment.
		/// </summary>
		void startDevDataDequeuer()
		{
			stopDevDataDequeuer();

			devDataDequeuerContinue = true;
			devDataDequeuerThread = new Thread(devDataDequeuer) { Name = "DevDataDequeuer" };
			devDataDequeuerThread.IsBackground = true;
			devDataDequeuerThread.SetApartmentState(ApartmentState.STA);
			devDataDequeuerThread.Start();
		}

		/// <summary>
		/// Does not join the thread; it only clears the flag and wakes it, so the thread may still
		/// be delivering an item when this returns.
		/// </summary>
		void stopDevDataDequeuer()
		{
			devDataDequeuerContinue = false;
			if (devDataDequeuerThread != null)
			{
				devDataDequeuerWakeup.Set();
				devDataDequeuerThread = null;
			}
		}

		public event Action<DeviceData> NewData;

		/// <summary>
		/// Only wakes the dequeuer; delivery itself happens on its thread.
		/// </summary>
		void onNewData()
		{
			devDataDequeuerWakeup.Set();
		}

		void sendNewData(DeviceData devData)
		{
			if (NewData != null) {
				NewData(devData);
			}
		}

		void devDataDequeuer()
		{
			while (devDataDequeuerContinue)
			{
				// Delivers everything currently queued; the outer wait ends on a wakeup or after
				// one second, so a missed signal delays delivery by about a second at most.
				while (devDataDequeuerContinue && DataQueue.TryDequeue(out DeviceData devData))
				{
					sendNewData(devData);
				}
				devDataDequeuerWakeup.WaitOne (1000);
			}
		}

		void onStatusFailed(string message)
		{
			onStatusFailed(new ApplicationException(message));
		}

		/// <summary>
		/// Failures travel through the same queue as data, so listeners see them after any results
		/// queued earlier.
		/// </summary>
		void onStatusFailed(Exception ex)
		{
			DataQueue.Enqueue(new DeviceData(DeviceDataType.DeviceStatus, DeviceStatus.Failed, failedException: ex));
			onNewData();
		}

		void onStatusChanged(DeviceStatus status)
		{
			DataQueue.Enqueue(new DeviceData(DeviceDataType.DeviceStatus, status));
			onNewData();
		}

		public event Action<bool> ConnectedChanged;
		public event Action<Battery> BatteryChanged;
		public event Action<SupportedDevices> SelectedDeviceChanged;

		public SupportedDevices SelectedDevice
		{
			get
			{
				return selectedDevice;
			}
			set
			{
				// The old device is disposed and dropped before the new one is built; a value
				// matching no case leaves device null.
				if (value != selectedDevice) {
					unInitializeDevice();	// uninitialize before assigning new device
					selectedDevice = value;

					switch (selectedDevice) {
						case SupportedDevices.NoDevice:
							device = null;
							break;
						case SupportedDevices.AuricalHitDemo:
							device = new AuricalHitDemoDevice();
							initializeDevice();
							break;
						case SupportedDevices.AuricalHit:
							device = new AuricalHitDevice($"DeviceHandler({debugName})");
							initializeDevice();
							break;
					}
					if (SelectedDeviceChanged != null) {
						SelectedDeviceChanged(selectedDevice);
					}
				}
			}
		}

		void initializeDevice()
		{
			device.ConnectedChanged += device_ConnectedChanged;
			device.NewFrequencyPoint += device_NewFrequencyPoint;
			device.NewFrequencyPoints += device_NewFrequencyPoints;
			device.NewInputOutputPoint += device_NewInputOutputPoint;
			device.NewDistortionPoint += device_NewDistortionPoint;
			device.NewSweepAvgValue += device_NewSweepAvgValue;

			device.NewFftSpectrum += device_NewFftSpectrum;

			// Attack, release and battery drain values share one handler, so their Value items
			// carry nothing that tells them apart.
			device.NewBatteryDrainValue += device_NewSingleValue;
			device.NewAttackValue += device_NewSingleValue;
			device.NewReleaseValue += device_NewSingleValue;
			device.NewEINValue += device_NewEINValue;

			device.BatterySimulatorChanged += device_BatterySimulatorChanged;
			
			device.StatusChanged += device_StatusChanged;
		}

		void unInitializeDevice()
		{
			if (device != null)
			{
				device.Dispose();
				// Setting null makes every property guarded by a null check report that no device
				// is present.
				device = null;
			}
		}

		void device_StatusChanged(DeviceStatus obj)
		{
			if (obj == DeviceStatus.Failed) {
				// A Failed status becomes a Failed item carrying the device's own FailedException;
				// other statuses are queued unchanged, and an Aborted one first releases any
				// AbortTestSync wait.
				onStatusFailed(device.FailedException);
			} else {
				if(obj == DeviceStatus.Aborted && abortTestSyncDone != null) 
				{
					//if onStatusChanged(...) is triggered from AbortTestSync (aTSD != null;), then waiting event is set and the thread then continues.
					abortTestSyncDone.Set();
				}
				onStatusChanged(obj);
			}
		}

		void device_NewDistortionPoint(DistortionPoint dp)
		{
			var deviceData = new DeviceData(DeviceDataType.DistortionPoint, distortionPoint: dp);
			DataQueue.Enqueue(deviceData);
			onNewData();
		}

		void device_NewFrequencyPoint(FrequencyPoint fp)
		{
			DataQueue.Enqueue(new DeviceData(DeviceDataType.FrequencyPoint, frequencyPoint : fp));
			onNewData();
		}

		void device_NewFrequencyPoints(IEnumerable<FrequencyPoint> fps)
		{
			DataQueue.Enqueue(new DeviceData(DeviceDataType.FrequencyPointCollection, frequencyPointCollection : fps));
			onNewData();
		}

		void device_NewInputOutputPoint(InputOutputPoint iop)
		{
			DataQueue.Enqueue(new DeviceData(DeviceDataType.InputOutputPoint, inputOutputPoint: iop));
			onNewData();
		}

		void device_NewSweepAvgValue(double valuedB)
		{
			DataQueue.Enqueue(new DeviceData(DeviceDataType.SweepAvgValue, value:valuedB));
			onNewData();
		}

		void device_NewFftSpectrum(FftData fftData)
		{
			// Both channels are converted with the series current when the spectrum arrives; the
			// raw FftData goes along too, and the series is stored as an int.
			DataQueue.Enqueue(new DeviceData(DeviceDataType.FftData, devieIsoR:(int)fftSpectraIsoR, 
				value2: new Tuple<double[],double[]>(fftData.Ch1RFft(fftSpectraIsoR, true), fftData.Ch2RFft(fftSpectraIsoR, true)),
				fftData: fftData));
			onNewData();
		}

		void device_BatterySimulatorChanged(Battery battery)
		{
			if (BatteryChanged != null) {
				BatteryChanged (battery);
			}
		}

		void device_NewSingleValue(double newValue)
		{
			DataQueue.Enqueue(new DeviceData(DeviceDataType.Value, value: newValue));
			onNewData();
		}

		void device_NewEINValue(double ein, double L0)
		{
			logVerbose ($"device_NewEINValue({ein}; {L0})");
			DataQueue.Enqueue(new DeviceData(DeviceDataType.Values, values: new double[]{ein, L0}));
			onNewData();
		}
		
		void device_ConnectedChanged(DeviceConnectionState obj)
		{
			OdsTrace.Instance.WriteInfo ($"device_ConnectedChanged({obj})");
			if (ConnectedChanged != null) {
				// Only the Connected state gives true.
				ConnectedChanged (obj == DeviceConnectionState.Connected ? true : false);
			}
		}

		public bool Connected
		{
			get
			{
				return device != null && device.Connected;
			}
		}
		public void Disconnect ()
		{
			if (device != null) {
				device.Disconnect ();
			} else {
				throw NewAppException("Disconnect: No device selected!");
			}
		}

		public void Connect ()
		{
			// Throws when no device is selected; the tracked name is read from the device options
			// after Connect returns.
			if (device != null) {
				device.Connect ();
				if (!AuricalHitDeviceHandler.connectTracked)
				{
					BriteMex.Diagnostics.TrackingAnalyst.Instance.TrackFeature("HitDeviceConnect." + device.Options.DisplayName);
					AuricalHitDeviceHandler.connectTracked = true;
				}
			} else {
				throw NewAppException("Connect: No device selected!");
			}
		}

		public BriteMex.Plugin.Device DeviceInfo
		{
			get
			{
				// Builds a fresh object on each read; null when no device is selected or it is not
				// connected.
				if (device != null && device.Connected) {
					BriteMex.Plugin.Device devInfo = new BriteMex.Plugin.Device();
					IDeviceOptions options = device.Options;
					devInfo.DateOfLastCalibration = device.DateOfRefMicCalibration;
					devInfo.Name = options.DeviceName;
					devInfo.SerialNumber = options.SerialNumber;
					return devInfo;
				} else {
					return null;
				}
			}
		}

		public Battery Battery
		{
			get
			{
				// Battery.Undefined when no connected device is present.
				if (device != null && device.Connected) {
					return device.BatterySimulator;
				} else {
					return Battery.Undefined;
				}
				
			}
		}

		public IAuricalHitDevice<IDeviceOptions> IDevice
		{
			get
			{
				// IDevice, FirmwareInfo and CalibrationInfo expose the same device object under
				// different interfaces, and each gives null unless it is connected.
				if (device != null && device.Connected) {
					return device;
				}
				return null;
			}
		}

		public IAuricalHitFirmware FirmwareInfo
		{
			get
			{
				if (device != null && device.Connected) {
					return device;
				}
				return null;
			}
		}

		public IAuricalHitCalibration CalibrationInfo
		{
			get
			{
				if (device != null && device.Connected) {
					return device;
				}
				return null;
			}
		}

		private void logInfo(string message)
		{
            OdsTrace.Instance.WriteInfo("AuricalHitDeviceHandler: " + message);
		}

		private void logVerbose(string message)
		{
			OdsTrace.Instance.WriteVerbose("AuricalHitDeviceHandler: " + message);
		}

		/// <summary>
		/// Replaced rather than cleared by renewDataQueue and clearDataQueue, so a reference taken
		/// earlier can point at a stale queue.
		/// </summary>
		public ConcurrentQueue<DeviceData> DataQueue { get; private set; }
		public double? HitTestValue { get; private set; }

		#region Demo tweeks

		public bool DemoValidationMode
		{
			// False for any non-demo device, and the setter then ignores the value.
			get { return device is AuricalHitDemoDevice && ((AuricalHitDemoDevice) device).ValidationMode; }
			set { if (device is AuricalHitDemoDevice) ((AuricalHitDemoDevice) device).ValidationMode = value; }
		}

		#endregion

		public void Dispose()
		{
			MyDispose();
			GC.SuppressFinalize(this);
		}

		void MyDispose()
		{
			// Runs only once because of disposed; exceptions are swallowed so Dispose and the
			// finalizer both complete.
			if (!disposed)
			{
				try
				{
					stopDevDataDequeuer();
                    unInitializeDevice();
				}
				catch { }	// no matter what, we must continue
			}
			disposed = true;
		}

		/// <summary>
		/// Dispose suppresses finalization, so this runs only when Dispose was never called.
		/// </summary>
		~AuricalHitDeviceHandler()
		{
			MyDispose();
		}
    }
}
