using System;

using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.SoundUtility;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Wraps playback for one sound setup; Instance(key) gives further instances for other keys.
    /// </summary>
    public interface IAudSoundControl
    {
        /// <summary>
        /// Setup of sound playing
        /// </summary>
        /// <param name="soundSource">typically WaveFile or C2T or Speech. Alternatively: WavFile2, WavFile3 or WavFile4 for multi-sound sources </param>
        /// <param name="fileSelection">Sound source wave file, or SoundList for multiple sound sources. OK null or empty string for CdPlayer</param>
        /// <param name="cdDrive">CD Drive,  OK default Space</param>
        /// <param name="cdTrackIndex">If soundSource is CdPlayer: Track index</param>
        /// <param name="stopPlayback">If playback is currently on, stop it. ONLY checked if soundSource, fileSelection, cdDrive, or cdTrackIndex have changed </param>
        void ChangeSetup(SoundSource soundSource, string fileSelection, char cdDrive = ' ', int cdTrackIndex = 0, bool stopPlayback = true);
        /// <summary>
        /// Picks the source without touching the file, drive or track that ChangeSetup would set at
        /// the same time.
        /// </summary>
        void SoundSourceSelection(SoundSource soundSource);
        string FileSelection { get; set; }
        object Tag { get; set; }

        void SelectDrive(char drive);
        void SelectTrackIndex(int trackIndex);
        bool DefaultSoundCardConflict { get; }

        //Functions
        void Play();
        void PlaySync();
        /// <summary>
        /// Start and duration are both in milliseconds.
        /// </summary>
        void Play(int startPosmSec, int durationmSec);
        void PlayWithCurrentStartAndDuration();
        /// <summary>
        /// Play returns at once and can be stopped here; PlaySync blocks until playback ends and
        /// can only be cut short through Pause.
        /// </summary>
        void Stop(bool clearGraphs = false);  //Note: PlaySync is not compatible with Play (cannot be stopped) where as PlaySync can be stopped by calling Pause
        void Pause();
        bool RepeatPlaying { set; get; }
        /// <summary>
        /// The two arrays are paired by index, so each frequency needs a gain in dB at the same
        /// position.
        /// </summary>
        void SetEqualizer(double[] frequencies, double[] equalizerValues_dB);
        void SetEqualizerBandpass(double f0, double f1, double gain_dB);
        bool EqualizerOn { set; get; }

       StereoMix MixA { set; get; }
       StereoMix MixB { set; get; }

       /// <summary>
       /// Null leaves the sample rate to the device.
       /// </summary>
       int? SamplerateRequest { set; get; }

       PlayState State { get; }

       bool PlayToEndOfStream { set; get; }

       /// <summary>
       /// Returns the control registered under key, so several sound sources can be driven on their
       /// own.
       /// </summary>
       IAudSoundControl Instance(string key);

       string SoundDevice { get; }
       /// <summary>
       /// Null when no DDL is connected.
       /// </summary>
       USB_ID UsbId { get; } // Identifies the connected DDL, if any
       char[] AvailableCDDrives { get; }
       bool AudioCdIsPresent { get; }

       ICdContent GetCDContent();

        event EventHandler<EventArgs<bool>> CdIsPresentChanged;
        event EventHandler DeviceLost;
        event EventHandler PlayingAutoStopped;
        event EventHandler<EventArgs<bool>> Presenting;
        event EventHandler<EventArgs<MeasurementState>> PlayStateChanged;
        event EventHandler<EventArgs<TimeSpan>> RemainingTimeChanged;
        event EventHandler<EventArgs<TimeSpan>> TimePositionChanged;
        event EventHandler<WarningEventArgs> Warning;

        /// <summary>
        /// Get play/rec start message
        /// </summary>
        int StartMsec { get; set; }
        /// <summary>
        /// Get play/rec duration message
        /// </summary>
        int DurationMsec { get; }
        /// <summary>
        /// Get play/rec stop message
        /// </summary>
        int StopMsec { get; }
        /// <summary>
        /// Play position in ms from measurement start
        /// </summary>
        int PositionMsec { get; }
        /// <summary>
        /// Time remaining of Play/Rec message
        /// </summary>
        TimeSpan RemainingTime { get; }

        /// <summary>
        /// Declared here as well as on any implementation, so callers must release each instance
        /// they obtain, including those from Instance.
        /// </summary>
        void Dispose();
    }

}
