using System;
using BriteMex.SoundUtility;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// The members the audiometer driver (413) uses: a sound control bound to the audiometer's
    /// USB sound card, its instances by key, and saving and restoring the control state across a
    /// reconnect.
    /// </summary>
    public partial class AudSoundControl
    {
        /// <summary>
        /// A sound control for the sound card named soundDevice (or set later with SetIdentifier
        /// and SetUsbId), registered under key when one is given. volume is the mixer level in
        /// percent that a controlled mixer is set to.
        /// </summary>
        public AudSoundControl(string soundDevice, string key, int volume, bool controlMixer, string owner)
            : this(soundDevice, controlMixer, owner)
        {
            Volume = volume;
            if (key != null)
            {
                Register(key, this);
            }
        }

        /// <summary>The mixer level in percent given at creation.</summary>
        public int Volume { get; private set; }

        /// <summary>Raised now and then while a blocking call (PlaySync) waits, so the caller can keep its device alive.</summary>
        public event EventHandler PulsingDuringBlockingMethods;

        public void SetUsbId(USB_ID usbId)
        {
            UsbId = usbId;
        }

        /// <summary>The name of the sound card this control plays on.</summary>
        public void SetIdentifier(string identifier)
        {
            SoundDevice = identifier;
        }

        public static void SetInstance(string key, AudSoundControl audSoundControl)
        {
            Register(key, audSoundControl);
        }

        /// <summary>Stops every registered sound control.</summary>
        public void StopAllInstances()
        {
            lock (instances)
            {
                foreach (var control in instances.Values)
                {
                    control.Stop();
                }
            }
        }

        /// <summary>Stops the sound control registered under key, if there is one.</summary>
        public void StopInstance(string key)
        {
            var control = (AudSoundControl)Instance(key);
            if (control != null)
            {
                control.Stop();
            }
        }

        /// <summary>A copy of the current source, playback and equalizer settings.</summary>
        public AudSoundControlState GetSoundControlState()
        {
            return new AudSoundControlState
            {
                PlayState = state.PlayState,
                PlayToEndOfStream = state.PlayToEndOfStream,
                RepeatPlaying = state.RepeatPlaying,
                EqualizerOn = state.EqualizerOn,
                SoundSourceSelection = state.SoundSourceSelection,
                FileSelection = state.FileSelection,
                CdDrive = state.CdDrive,
                CdTrackIndex = state.CdTrackIndex,
                PlayStartPosmSec = state.PlayStartPosmSec,
                PlayDurationmSec = state.PlayDurationmSec,
                EqualizerValues_dB = state.EqualizerValues_dB,
                EqualizerFrequencies = state.EqualizerFrequencies,
                SamplerateRequest = state.SamplerateRequest
            };
        }

        /// <summary>Takes back settings saved with GetSoundControlState; plays again when it was playing then.</summary>
        public void RestoreSoundControlState(AudSoundControlState saved)
        {
            state.PlayToEndOfStream = saved.PlayToEndOfStream;
            state.RepeatPlaying = saved.RepeatPlaying;
            state.EqualizerOn = saved.EqualizerOn;
            state.SoundSourceSelection = saved.SoundSourceSelection;
            state.FileSelection = saved.FileSelection;
            state.CdDrive = saved.CdDrive;
            state.CdTrackIndex = saved.CdTrackIndex;
            state.EqualizerValues_dB = saved.EqualizerValues_dB;
            state.EqualizerFrequencies = saved.EqualizerFrequencies;
            state.SamplerateRequest = saved.SamplerateRequest;
            if (saved.PlayState == PlayState.Playing)
            {
                Play(saved.PlayStartPosmSec, saved.PlayDurationmSec);
            }
        }
    }
}
