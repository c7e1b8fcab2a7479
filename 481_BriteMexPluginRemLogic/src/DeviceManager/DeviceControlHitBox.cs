using System;
using System.Linq;
using BriteMex.Drivers;
using BriteMex.Drivers.AuricalHit;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.SoundCardIO;
using static BriteMex.Plugin.Rem.Types;
using WarningEventHandler = BriteMex.Plugin.Rem.Types.WarningEventHandler;
using WarningEventArgs = BriteMex.Plugin.Rem.Types.WarningEventArgs;

namespace BriteMex.Plugin.Rem.Logic.DeviceManager
{
    /// <summary>
    /// The HIT-Box (test chamber) as the REM device manager measures with it in place of the
    /// probe device (selectedDc, for the RECD coupler measurement): the HIT driver's device
    /// (387: the box, or its demo device) delivers FFT spectra of its reference (channel 1) and
    /// coupler (channel 2) microphones; each spectrum is passed on as the 161-point reference
    /// and probe curves in cB (OnFWEvent).
    /// </summary>
    public class DeviceControlHitBox : DeviceControl
    {
        private const int NoContent = -32767;

        /// <summary>FFT window length (ms) the box analyses its microphones with.</summary>
        private const double FftWindowLengthMs = 200;

        private IAuricalHitDevice<IDeviceOptions> device;
        private bool measuring;

        /// <summary>The HIT driver device the box is reached through (the equalization opens its own).</summary>
        public static SupportedDevices AuricalHitDeviceType { get; set; } = SupportedDevices.AuricalHit;

        /// <summary>Reference (Item1) and coupler/probe (Item2) spectrum, 161 points in cB.</summary>
        public new event EventHandler<EventArgs<Tuple<int[], int[]>>> OnFWEvent;

        public event WarningEventHandler Warning;

        public DeviceControlHitBox()
            : base(DeviceType.Eagle)
        {
        }

        public IAuricalHitDevice<IDeviceOptions> Device
        {
            get
            {
                if (device == null)
                {
                    if (AuricalHitDeviceType == SupportedDevices.AuricalHitDemo)
                        device = new AuricalHitDemoDevice();
                    else
                        device = new AuricalHitDevice("REM DeviceControlHitBox");
                }
                return device;
            }
        }

        public DateTime DateOfRefMicCalibration
        {
            get { return IsConnected(false) ? Device.DateOfRefMicCalibration : DateTime.MinValue; }
        }

        public void Connect()
        {
            try
            {
                if (!Device.Connected)
                    Device.Connect();
            }
            catch (Exception e)
            {
                RaiseWarning(ErrorCode.HitBoxNotConnected, e.Message);
            }
        }

        public override void Disconnect()
        {
            if (device == null)
                return;
            StopMeasurement();
            if (device.Connected)
                device.Disconnect();
        }

        public override bool IsConnected(bool pollDevice)
        {
            return device != null && device.Connected;
        }

        /// <summary>
        /// The box's state for the REM configuration check: not connected, a firmware upgrade
        /// waiting, or ready. silent: nothing is shown here either way.
        /// </summary>
        public ConfigurationStatus CheckDevice(bool silent)
        {
            if (!IsConnected(false))
                return ConfigurationStatus.TestChamberNotConnected;
            if (Device.FwUpgrNeeded())
                return ConfigurationStatus.TestChamberFirmwareUpgradeAvailable;
            return ConfigurationStatus.Ready;
        }

        public override ProbeStatus StartMeasurementFFT(FftParameters parameters, DeviceGainSetting deviceGainSetting)
        {
            return StartMeasurementFFT(parameters, deviceGainSetting, MeasurementMode.FFT);
        }

        /// <summary>
        /// Starts the box's spectra; the coupler gain follows the level unless a manual gain is
        /// asked for. The box has its microphones built in, so no probe is ever missing; a box
        /// that is not connected reports none found.
        /// </summary>
        public ProbeStatus StartMeasurementFFT(FftParameters parameters, DeviceGainSetting deviceGainSetting, MeasurementMode measurementMode)
        {
            if (!IsConnected(false))
            {
                RaiseWarning(ErrorCode.HitBoxNotConnected, "The HIT-Box is not connected.");
                return ProbeStatus.None;
            }
            if (measuring)
                Device.StopFftSpectra();
            Device.NewFftSpectrum -= OnNewFftSpectrum;
            Device.NewFftSpectrum += OnNewFftSpectrum;
            Device.StartFftSpectra(FftWindowLengthMs, DspLib.TimeWindowType.Hanning, deviceGainSetting != DeviceGainSetting.Manual, null);
            measuring = true;
            return ProbeStatus.OK;
        }

        public override void StopMeasurement()
        {
            if (device == null || !measuring)
                return;
            device.NewFftSpectrum -= OnNewFftSpectrum;
            device.StopFftSpectra();
            measuring = false;
        }

        public void EnableOrDisableFftDataLogging(bool enable)
        {
            var hitDevice = device as AuricalHitDevice;
            if (hitDevice != null)
                hitDevice.EnableOrDisableFftDataLogging(enable);
            var demoDevice = device as AuricalHitDemoDevice;
            if (demoDevice != null)
                demoDevice.EnableOrDisableFftDataLogging(enable);
        }

        private void OnNewFftSpectrum(FftData fftData)
        {
            var handler = OnFWEvent;
            if (handler == null)
                return;
            int[] reference = ToCentiBel161(fftData.Ch1Fft, fftData.FrequencyResolution);
            int[] probe = ToCentiBel161(fftData.Ch2Fft, fftData.FrequencyResolution);
            handler(this, new EventArgs<Tuple<int[], int[]>>(Tuple.Create(reference, probe)));
        }

        /// <summary>The spectrum's levels in the 161 bands of the REM curves, in cB.</summary>
        private static int[] ToCentiBel161(double[] fft, double frequencyResolution)
        {
            double[] bands = DspLib.ConvertToCustomFrequencies(DspLib.IsoR80Fm_161, fft, frequencyResolution, false);
            return bands.Select(b => b > 0 ? (int)Math.Round(10 * DspLib.AbsSqTodB(b * b, -200)) : NoContent).ToArray();
        }

        private void RaiseWarning(ErrorCode errorCode, string message)
        {
            if (Warning != null)
                Warning(this, new WarningEventArgs(errorCode, Guid.Empty, message));
        }

        public override void Dispose()
        {
            Disconnect();
            if (device != null)
            {
                device.Dispose();
                device = null;
            }
            base.Dispose();
        }
    }
}
