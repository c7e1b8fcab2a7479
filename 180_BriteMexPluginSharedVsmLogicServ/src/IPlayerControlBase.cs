/*
 * Contract for sound playback and recording. It lists render and capture devices, validates a
 * device configuration and sets the player up with it. It then drives playing, recording and
 * talk-over through PlayState values. Setting changes are reported through single events, while
 * each player-state event comes as a Sync and an Async variant.
 */
using System;
using System.Collections.Generic;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.SoundUtility;

namespace BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface
{
    public interface IPlayerControlBase
    {
        DeviceConfiguration GetValidatedDeviceConfiguration();

        #region AVAILABLE DEVICES

        List<DSDevice> GetRenderDevices();

        List<DSDevice> GetCaptureDevices();

        IDSDeviceHandlerProvider GetDeviceHandlerProvider();

        #endregion

        /// <summary>
        /// Takes a DeviceConfiguration such as the one GetValidatedDeviceConfiguration returns.
        /// </summary>
        void SetupPlayer(DeviceConfiguration deviceConfiguration);

        bool PlayerIsSetup { get; }

        /// <summary>
        /// Play and Record take the requested new state; the current states are read back from
        /// PlayingState and RecordingState.
        /// </summary>
        void Play(PlayState newState);

        void Record(PlayState newState);

        void TalkOver(bool on);


        #region PlayerSettings

        bool Simulation { get; set; }

        bool RepeatPlaying { get; set; }

        PlayState PlayingState { get; }

        PlayState RecordingState { get; }

        event EventHandler<EventArgs<Volume>> CurrentVolumeChanged;

        event EventHandler<EventArgs<double>> MicrophoneSensitivityChanged;

        event EventHandler<EventArgs<bool>> RepeatPlayingChanged;

        #endregion

        #region PlayerState

        double MicrophoneLevel { get; set; }

        bool RecordingExists { get; }

        event EventHandler<EventArgs<bool>> CdIsPresentChangedSync;

        event EventHandler<EventArgs<bool>> CdIsPresentChangedAsync;

        event EventHandler PlayingAutoStoppedSync;

        event EventHandler PlayingAutoStoppedAsync;

        event EventHandler<EventArgs<PlayState>> RecordStateChangedSync;

        event EventHandler<EventArgs<PlayState>> RecordStateChangedAsync;

        event EventHandler<EventArgs<TimeSpan>> RemainingTimeChangedSync;

        event EventHandler<EventArgs<TimeSpan>> RemainingTimeChangedAsync;

        event EventHandler<EventArgs<VuData>> VuDataChangedSync;

        event EventHandler<EventArgs<VuData>> VuDataChangedAsync;

        #endregion

        #region CdState

        /// <summary>
        /// Returns each available CD drive as a single char.
        /// </summary>
        char[] AvailableCdDrives();

        #endregion
    }
}
