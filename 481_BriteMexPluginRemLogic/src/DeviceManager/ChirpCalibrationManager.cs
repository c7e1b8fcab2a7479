using System;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Logic.SoundControl;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using static BriteMex.Plugin.Rem.Types;
using WarningEventHandler = BriteMex.Plugin.Rem.Types.WarningEventHandler;
using WarningEventArgs = BriteMex.Plugin.Rem.Types.WarningEventArgs;

namespace BriteMex.Plugin.Rem.Logic.DeviceManager
{
    /// <summary>
    /// The chirp (speaker) calibration of the measurement device in use, as the device manager
    /// hands it out (DeviceManager.ChirpCalibrationManager): the chirp calibration on the probe
    /// device, or the box equalization of the HIT-Box when the HIT-Box measures (FreeFitRECD).
    /// The device manager tells it the device (SetMeasurementDevice); calls go to that device's
    /// calibration, and the end of either calibration and the warnings of the probe-device one
    /// are passed on.
    /// </summary>
    internal class ChirpCalibrationManager : IChirpCalibration, IDisposable
    {
        private readonly ChirpCalibration chirpCalibration;
        private readonly ChirpCalibrationHitBox chirpCalibrationHitBox;
        private IChirpCalibration current;
        private bool disposed;

        public event EventHandler<EventArgs<CalibrationResult>> CalibrationEnded;

        public event WarningEventHandler Warning;

        internal ChirpCalibrationManager(DeviceControl dc, DeviceControlHitBox dcHitBox, DeviceManager dm)
        {
            chirpCalibration = new ChirpCalibration(dc, dm);
            chirpCalibrationHitBox = new ChirpCalibrationHitBox(dcHitBox, dm);
            chirpCalibration.CalibrationEnded += OnCalibrationEnded;
            chirpCalibrationHitBox.CalibrationEnded += OnCalibrationEnded;
            chirpCalibration.Warning += OnWarning;
            current = chirpCalibration;
        }

        /// <summary>
        /// Selects the calibration of the device: the HIT-Box one for the HIT-Box (FreeFitRECD),
        /// the chirp calibration on the probe device for every other device.
        /// </summary>
        public void SetMeasurementDevice(MeasurementDevice measurementDevice)
        {
            if (measurementDevice == MeasurementDevice.HitBox)
                current = chirpCalibrationHitBox;
            else
                current = chirpCalibration;
        }

        public bool PerformCalibration(RemSoundControl sc, PersistedConfiguration pc, ReadOnly ro, EarStates earStates,
            bool calibrateSecondarySpeaker)
        {
            return current.PerformCalibration(sc, pc, ro, earStates, calibrateSecondarySpeaker);
        }

        public void Cancel()
        {
            current.Cancel();
        }

        public bool Calibrating
        {
            get { return current.Calibrating; }
        }

        public MeasurementDevice MeasurementDevice
        {
            get { return current.MeasurementDevice; }
        }

        private void OnCalibrationEnded(object sender, EventArgs<CalibrationResult> e)
        {
            if (CalibrationEnded != null)
                CalibrationEnded(sender, e);
        }

        private void OnWarning(object sender, WarningEventArgs e)
        {
            if (Warning != null)
                Warning(sender, e);
        }

        public void Dispose()
        {
            if (disposed)
                return;
            chirpCalibration.CalibrationEnded -= OnCalibrationEnded;
            chirpCalibrationHitBox.CalibrationEnded -= OnCalibrationEnded;
            chirpCalibration.Warning -= OnWarning;
            chirpCalibration.Dispose();
            disposed = true;
        }
    }
}
