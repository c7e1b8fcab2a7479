using System;

using BriteMex.SoundUtility;
using BriteMex.Drivers.PortTypes;
using BriteMex.Diagnostics;

namespace BriteMex.Drivers.AuricalHit
{
    // Interfaces

    public interface IAuricalHitStatus
    {
        /// <summary>
        /// Subscribers receive each new DeviceStatus as it changes, so they don't need to poll for
        /// it.
        /// </summary>
        event Action<DeviceStatus> StatusChanged;
        void AbortMeasurement();
        /// <summary>
        /// This lets a caller read a failure after the fact, independently of the StatusChanged
        /// event.
        /// </summary>
        Exception FailedException { get; }
    }

    public interface IAuricalHitCalibrationInfo
    {
        // Get the dates of calibration
        DateTime DateOfRefMicCalibration { get; }
        DateTime DateOfCouplerMicCalibration { get; }
        // Get the name of the technician performing the calibration
        string IdentityOfRefMicCalibTechnician { get; }
        string IdentityOfCouplerMicCalibTechnician { get; }
        // Get information about the microphones - for ACS reporting
        long GetMicSerialNumber(HitBoxMicrophone mic);
        string GetPeNote(HitBoxMicrophone mic);
        string GetProdSwVersion(HitBoxMicrophone mic);
        string GetProdSwAgileNumber(HitBoxMicrophone mic);
    }

    public interface IAuricalHitSoundCard
    {
        string SoundCardFriendlyName { get; }
        USB_ID SoundCardUsbId { get; }

        /// <summary>
        /// These are plain channel indices on the sound card named above, not the microphone enum.
        /// </summary>
        int SoundCardRefMicChannel { get; }
        int SoundCardCouplerMicChannel { get; }

        /// <summary>
        /// Each speaker maps to a SpeakerChannels value, while the microphones map to int indices.
        /// </summary>
        SpeakerChannels SoundCardFrontSpeakerChannel { get; }
        SpeakerChannels SoundCardBackSpeakerChannel { get; }
    }

    // This is used for firmware update
    // All C-shell devices must support the firmware info
    public interface IAuricalHitFirmwareInfo
    {
        string FirmwareVersion { get; }
    }

}
