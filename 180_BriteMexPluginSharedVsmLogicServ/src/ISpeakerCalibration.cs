using System.Windows.Forms;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;

namespace BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface
{
    /// <summary>
    /// Only Complete and the two limited amplification values mean that the calibration finished.
    /// </summary>
    public enum SpeakerCalibrationResult
    {
        Complete,
        CompleteWithLimitedAmplification,
        CompleteWithVeryLimitedAmplification,
        LevelUnstable,
        LevelTooLow,
        FaultyMicrophone,
        RoomCalibrationVuLevelsTooDifferent,
        // The names the vsm speaker calibration (523) reports: success, limited
        // amplification, no probe signal, faulty microphone, no stable level in time (noisy), the
        // opposite probe out of range (asymmetric), and clipping (no counterpart)
        Success = Complete,
        Limited = CompleteWithLimitedAmplification,
        Disconnected = LevelTooLow,
        Faulty = FaultyMicrophone,
        Noisy = LevelUnstable,
        Asymmetric = RoomCalibrationVuLevelsTooDifferent,
        Clipping = 24576,
        // The names the vsm speaker calibration wizard (119) switches on: complete,
        // complete with very limited (level not stable) or limited (level too low) amplification,
        // clipping, the signal too low, a faulty microphone, the two probes' levels too different
        Ok = Complete,
        VuNotStable = CompleteWithVeryLimitedAmplification,
        VuTooLow = CompleteWithLimitedAmplification,
        ClippingDetected = Clipping,
        SignalTooLow = LevelTooLow,
        FaultyMicroPhone = FaultyMicrophone,
        VULevelsTooDifferent = RoomCalibrationVuLevelsTooDifferent
    }

    /// <summary>
    /// The offsets are computed separately for each ear, and StoreCalibOffset keeps them.
    /// </summary>
    public interface ISpeakerCalibration
    {
        #region Begin Calibration
        event DataReadyEventHandler DataReady;

        bool Connect(IWin32Window ownerWindow);

        void Disconnect();
        #endregion
        ProbeStatus StartCalibration(bool automatic, EarStates ear);

        void StopCalibration();

        ProbeCalibrationData GetProbeCalibration(EarStates side);

        /// <summary>
        /// The name indicates that the level is given in tenths of a decibel, so 650 means 65.0 dB.
        /// </summary>
        SpeakerCalibrationResult SetSpl(EarStates ear, int spldB10);

        double CalibOffsetLeft { get; }

        double CalibOffsetRight { get; }

        void StoreCalibOffset();

        bool IsCalibrated { get; }

        void SetNewCalibrationVolume(double calVol);

        SpeakerCalibrationResult CalculateNewSpeakerCalibrationOffset(EarStates ear);

        /// <summary>
        /// Lists the ears whose microphone was reported faulty, and it goes with the
        /// FaultyMicrophone result.
        /// </summary>
        EarStates FaultyMicrophones { get; }
    }
}
