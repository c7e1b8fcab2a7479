using System;
using System.Collections.Generic;
using System.Windows.Forms;

using BriteMex.Diagnostics;
using BriteMex.Drivers;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager;
using BriteMex.Plugin.Vsm.Data.Configuration;
using BriteMex.Plugin.Vsm.Logic.ServiceInterface;

namespace BriteMex.Plugin.Vsm.Logic.DeviceManager
{
    /// <summary>
    /// The VSM device manager: the SpeechLink device of the shared device manager, with the
    /// selected and known devices kept in the persisted configuration, the live FFT data written
    /// into the state store, the probe calibrations and the tube calibrations of the configuration.
    /// </summary>
    public class DeviceManager : DeviceManagerBase
    {
        private readonly IVsmData liveFftData;
        private readonly IVsmData vuData;
        private readonly FftPointCollection tubeCalibrationLeft;
        private readonly FftPointCollection tubeCalibrationRight;
        private readonly PersistedConfiguration persistedConfiguration;
        private readonly Dictionary<DeviceObjectId, object> deviceObjects = new Dictionary<DeviceObjectId, object>();
        private FftParameters runningParameters;
        private readonly FftHelper spectra;

        public DeviceManager(IVsmData liveFftData, IVsmData vuData, FftPointCollection tubeCalibrationLeft,
            FftPointCollection tubeCalibrationRight, PersistedConfiguration persistedConfiguration)
            : base(DeviceType.SpeechLink100, persistedConfiguration)
        {
            this.liveFftData = liveFftData;
            this.vuData = vuData;
            this.tubeCalibrationLeft = tubeCalibrationLeft;
            this.tubeCalibrationRight = tubeCalibrationRight;
            this.persistedConfiguration = persistedConfiguration;
            // The device's spectra get the peak and averaging of the measurement and go to the live data.
            spectra = new FftHelper((ISetLiveFftData)liveFftData);
            dc.FftSpectra += dc_FftSpectra;
        }

        private void dc_FftSpectra(int[] left, int[] right)
        {
            FftParameters parameters = runningParameters;
            if (parameters == null || SuppressMeasurement)
                return;
            spectra.UpdateLiveData(new LiveDataSet { ValidEars = parameters.Side, AverageCurveLeft = new FftCurve(left), AverageCurveRight = new FftCurve(right) });
            // The views draw the average and peak curves of the measured ears.
            DataReadySet ready = DataReadySet.None;
            if (parameters.Side != EarStates.Right)
                ready |= DataReadySet.FftLeft | DataReadySet.PeakLeft;
            if (parameters.Side != EarStates.Left)
                ready |= DataReadySet.FftRight | DataReadySet.PeakRight;
            OnOnDataReady(this, new DataReadyEventArgs(ready));
        }

        protected override string FriendlyNameUsedForScanning
        {
            get { return "SpeechLink;"; }
        }

        protected override string FirmwareFilename
        {
            get { return @"Firmware\SpeechLink.bin"; }
        }

        protected override string MinRequiredFirmwareVersion
        {
            get { return "1.0"; }
        }

        protected override string MaxRequiredFirmwareVersion
        {
            get { return "1.99"; }
        }

        public override DeviceInfo SelectedDevice
        {
            get { return persistedConfiguration.SelectedDevice; }
            set { persistedConfiguration.SelectedDevice = value; }
        }

        protected override DeviceList KnownDevices
        {
            get { return persistedConfiguration.KnownDevices; }
        }

        #region Connection

        public bool IsConnected(bool pollDevice, IWin32Window ownerWindow)
        {
            return IsConnected(pollDevice);
        }

        public void Disconnect(IWin32Window ownerWindow)
        {
            runningParameters = null;
            Disconnect();
        }

        public void AbortConnect(IWin32Window ownerWindow)
        {
            runningParameters = null;
            AbortConnect();
        }

        /// <summary>The OTOair dongle's serial link and its firmware upgrade (none while no dongle is in use).</summary>
        public BTSerial FirmwareUpgradeInterface
        {
            get { return null; }
        }

        /// <summary>The probe on each ear as the device reports it.</summary>
        public Dictionary<EarStates, ProbeType> AttachedProbeType
        {
            get
            {
                var probes = new Dictionary<EarStates, ProbeType>();
                ProbeType probe = IsConnected(false) ? ProbeType.Std : ProbeType.NotConnected;
                probes[EarStates.Left] = probe;
                probes[EarStates.Right] = probe;
                return probes;
            }
        }

        #endregion

        #region Device objects

        public object get_DeviceObject(DeviceObjectId deviceObjectId)
        {
            if (deviceObjectId == DeviceObjectId.DeviceInfo)
                return GetDeviceInfo();
            object value;
            if (deviceObjects.TryGetValue(deviceObjectId, out value))
                return value;
            // Flags and counters the device has not reported yet read as 0.
            return 0;
        }

        public void set_DeviceObject(DeviceObjectId deviceObjectId, object deviceObject)
        {
            deviceObjects[deviceObjectId] = deviceObject;
            OnOnDeviceObjectChanged(this, new DeviceObjectEventArgs(deviceObjectId, deviceObject));
        }

        #endregion

        #region Measurements

        public ProbeStatus StartMeasurementFFT(FftParameters parameters)
        {
            ResetFftPeakCurves();
            return ResumeMeasurementFFT(parameters);
        }

        /// <summary>Starts the FFT measurement again without clearing the peak curves.</summary>
        public ProbeStatus ResumeMeasurementFFT(FftParameters parameters)
        {
            SuppressMeasurement = false;
            spectra.Setup(parameters.PeakHoldTimeMS, parameters.PeakFallTimeMS, parameters.PeakFallStepdB10, parameters.Averaging);
            ProbeStatus status = selectedDc.StartMeasurementFFT(parameters);
            Measuring = status != ProbeStatus.None;
            if (Measuring)
                runningParameters = parameters;
            return status;
        }

        /// <summary>
        /// Starts a tube calibration: the FFT measurement with the calibration sound at
        /// refLeveldB10 (tenths of a dB) at the probe tubes.
        /// </summary>
        public ProbeStatus StartMeasurementTC(FftParameters parameters, int refLeveldB10)
        {
            MeasuringTC = true;
            ProbeStatus status = ResumeMeasurementFFT(parameters);
            if (status == ProbeStatus.None)
                MeasuringTC = false;
            return status;
        }

        public void StopMeasurement()
        {
            SuppressMeasurement = true;
            if (selectedDc.IsConnected())
                selectedDc.StopMeasurement();
            Measuring = false;
            MeasuringTC = false;
            runningParameters = null;
            SuppressMeasurement = false;
        }

        /// <summary>Clears the peak-hold curves of the live data of both ears.</summary>
        public void ResetFftPeakCurves()
        {
            liveFftData.LiveFftData[EarStates.Left].ResetPeakHold();
            liveFftData.LiveFftData[EarStates.Right].ResetPeakHold();
            spectra.ResetFftPeakCurves();
        }

        #endregion

        #region Probe calibration

        /// <summary>
        /// The probe calibration of one ear; readFromDevice reads it from the device again,
        /// otherwise the one read at connect (or last set) is given.
        /// </summary>
        public ProbeCalibrationData GetProbeCalibration(EarStates ear, bool readFromDevice)
        {
            if (readFromDevice && IsConnected(false))
            {
                if (ear == EarStates.Left)
                    _probecalibrationDataLeft = dc.GetProbeCalibration(EarStates.Left);
                else
                    _probecalibrationDataRight = dc.GetProbeCalibration(EarStates.Right);
            }
            return ear == EarStates.Left ? _probecalibrationDataLeft : _probecalibrationDataRight;
        }

        public void SetProbeCalibration(EarStates ear, ProbeCalibrationData calibration)
        {
            if (ear == EarStates.Left)
                _probecalibrationDataLeft = calibration;
            else
                _probecalibrationDataRight = calibration;
            dc.SetProbeCalibration(ear, calibration);
        }

        public void SaveProbeCalibration(EarStates ear, int password)
        {
            dc.SaveProbeCalibration(ear, password);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && Measuring)
                StopMeasurement();
            base.Dispose(disposing);
        }
    }
}
