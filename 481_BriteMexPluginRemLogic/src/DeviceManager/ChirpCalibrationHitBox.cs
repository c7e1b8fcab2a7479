/*
 * Runs a chirp equalization on a HitBox speaker and turns the 161-value result into a room
 * calibration. The same values go into the left, right and binaural ear states, and the
 * calibration is passed to the device manager. CalibrationEnded then reports success, or an error
 * code mapped from the equalization status. The Calibrating flag is set only while the synchronous
 * PerformCalibration call is running.
 */
using System;
using NorsaVel.BinarySerializer;
using BriteMex.Diagnostics;
using BriteMex.Drivers.AuricalHit;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.Logic.SoundControl;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceControlTypes;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Rem.Data.Configuration;

namespace BriteMex.Plugin.Rem.Logic.DeviceManager
{
    public class ChirpCalibrationHitBox : IChirpCalibration
    {
        private DeviceManager dm;

        private DeviceControlHitBox dcHitBox;
        /// <summary>
        /// Set on entry to PerformCalibration and cleared after the event fires; it is read through
        /// Calibrating.
        /// </summary>
        private bool calibrating;

        internal ChirpCalibrationHitBox(DeviceControlHitBox dcHitBox, DeviceManager dm)
        {
            this.dm = dm;
            this.dcHitBox = dcHitBox;
        }

        public bool PerformCalibration(RemSoundControl sc, PersistedConfiguration pc, ReadOnly ro, EarStates earStates, bool calibrateSecondarySpeaker)
        {
            this.calibrating = true;
            // Output is switched to the speaker before the measurement starts, so the chirp plays
            // through it.
            sc.OutputSelector = OutputSelection.Speaker;

            OdsTrace.Instance.WriteVerbose("Start HitBox chirp calibration");
            // The secondary-speaker flag picks Transducer2; otherwise Transducer1 is measured.
            var equalizationResult =
                EqualizeService.PerformBoxEqualization_161(
                    DeviceControlHitBox.AuricalHitDeviceType, (calibrateSecondarySpeaker ? HitBoxTransducer.Transducer2 : HitBoxTransducer.Transducer1), 137.5);

            OdsTrace.Instance.WriteVerbose("HitBox chirp calibration ended result: " + equalizationResult.Status.ToString());

            if (equalizationResult.Status == EqualizationStatus.Success)
            {
                var roomCalibration = new RoomCalibration();
                // The loop stops at the shorter of the two sequences, so extra values on either
                // side are ignored.
                for (int i = 0; i < roomCalibration.RoomCalibration161Average.Count && i < equalizationResult.EqualizationR161.Length; i++)
                {
                    // Each value is scaled by ten and truncated toward zero, so 1.27 becomes 12
                    // and -0.35 becomes -3.
                    roomCalibration[EarStates.LeftEarActive][i] = (int)(10*equalizationResult.EqualizationR161[i]);
                    roomCalibration[EarStates.RightEarActive][i] = (int)(10 * equalizationResult.EqualizationR161[i]);
                    roomCalibration[EarStates.BinauralEarActive][i] = (int)(10 * equalizationResult.EqualizationR161[i]);
                }
                dm.SendRoomCalibrationChanged(roomCalibration, false, calibrateSecondarySpeaker);

                CalibrationEnded.Invoke(this, new EventArgs<CalibrationResult>(CalibrationResult.Create(true, equalizationResult.Message, 0, 0, ErrorCode.NoError, calibrateSecondarySpeaker)));
            }
            else
            {
                // On any non-success status, only the error code differs from the success path;
                // the message is still passed through.
                ErrorCode errorCode = GetErrorCode(equalizationResult.Status);
                CalibrationEnded.Invoke(this,
                    new EventArgs<CalibrationResult>(CalibrationResult.Create(false, equalizationResult.Message, 0, 0, errorCode, calibrateSecondarySpeaker)));
            }

            this.calibrating = false;

            // Returns true whatever the outcome, so callers must read the result from
            // CalibrationEnded.
            return true;
        }

        /// <summary>
        /// Timeout maps to a microphone error, and any status without its own case falls back to
        /// the maximum-level error.
        /// </summary>
        private ErrorCode GetErrorCode(EqualizationStatus equalizationStatus)
        {
            switch (equalizationStatus)
            {
                case EqualizationStatus.Timeout:
                    return ErrorCode.MicrophoneOutOfRange;
                case EqualizationStatus.ExceedsMaximumLevel:
                    return ErrorCode.CalibrationExceedsMaximumLevel;
                case EqualizationStatus.ExceedsMinimumLevel:
                    return ErrorCode.CalibrationExceedsMinimumLevel;
                case EqualizationStatus.Success:
                    return ErrorCode.NoError;
                default:
                    return ErrorCode.CalibrationExceedsMaximumLevel;
            }
        }

        public void Cancel()
        {
            // not needed.
        }

        public bool Calibrating
        {
            get
            {
                return this.calibrating;
            }
        }

        public event EventHandler<EventArgs<CalibrationResult>> CalibrationEnded;

        public MeasurementDevice MeasurementDevice
        {
            get
            {
                return MeasurementDevice.HitBox;
            }
        }
    }
}
