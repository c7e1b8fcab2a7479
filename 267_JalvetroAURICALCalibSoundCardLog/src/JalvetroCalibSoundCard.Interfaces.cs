using System;

/// Jalvetro Audio drivers' interface

namespace Jalvetro.AURICALCalibSoundCard.Logic
{
    /// <summary>
    /// This interface is exposed by the instance returned by the program loader
    /// </summary>
    public interface IJalvetroCalibSoundCard : IDisposable
    {
        /// <summary>
        /// Connects to hardware
        /// </summary>
        void Connect(System.ComponentModel.ISynchronizeInvoke syncObject);

        /// <summary>
        /// Closes connection to hardware
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Returns false on failure, with the reason in errorCode; compare it against
        /// SystemCheckError values.
        /// </summary>
        bool Perform_Calibration(SpeakerChannel spkCh, out int errorCode);
        /// <summary>
        /// Abort calibration
        /// </summary>
        void Abort_Calibration();
        /// <summary>
        /// Find start volume depending on speaker nbr selected
        /// </summary>
        int FindStartVolumeGainPC(SpeakerChannel spkCh);
        /// <summary>
        /// set speaker configuration
        /// </summary>
        /// <param name="spkConfig"></param>
        void Set_SpeakerConfig(int spkConfig);
        /// <summary>
        /// get speaker configuration
        /// </summary>
        int Get_SpeakerConfig();

        /// <summary>
        /// get calibration status
        /// </summary>
        int Get_CalibStatus();

        /// <summary>
        /// get LastCalibDateTime
        /// </summary>
        string Get_LastCalibDateTime();

        /// <summary>
        /// Turns equalization off for the speakers; the microphone offset is set apart through
        /// Set_MicOffset.
        /// </summary>
        void Disable_Equalization();

        /// <summary>
        /// Set microphone equalisation
        /// </summary>
        /// <param name="offset_dB"></param>
        void Set_MicOffset(double offset_dB);

        /// <summary>
        /// Get microphone equalisation used for SPL
        /// </summary>
        double Get_MicOffset();

        /// <summary>
        /// Get LastCalibDateTime
        /// </summary>
        string Get_LastMicrophoneCalibDateTime();

        /// <summary>
        /// Set microphone Password
        /// </summary>
        /// <param name="newPassword"></param>
        void Set_MicPassword(string newPassword);

        /// <summary>
        /// Get microphone Password
        /// </summary>
        string Get_MicPassword();
        /// <summary>
        /// Start the microphone auto-calibration: play sweep and record, calculate calibration factor, and store calibration average factor in the persistent memory
        /// </summary>
        /// <returns>Operation result</returns>
        bool Perform_MicCalibration();

    }
}
