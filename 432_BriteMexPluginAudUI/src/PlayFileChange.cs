/*
 * Starts, stops or pauses sound-file playback on the device, but only while the Speech test mode
 * is active. The state carried by the PlaySoundFile picks the branch. Run may start playback and
 * then always asks the device to update the word list presenter. Stop and Pause first clear
 * play-to-end-of-stream, then call the player only if it is not already in that state.
 */
namespace BriteMex.Plugin.Aud.UI {
    using System;
    using BriteMex.Plugin.Aud.Data.Configuration;
    using BriteMex.Plugin.Aud.Logic;
    using BriteMex.SoundUtility;

    internal class PlayFileChange : ChangeMeasurementDataCurrrent<PlaySoundFile> {
        /// <summary>
        /// Set at construction and checked at the start of Execute. In any mode other than Speech,
        /// the command does nothing.
        /// </summary>
        private TM activeTM;

        internal PlayFileChange(IAudioDevice audiometer, PlaySoundFile playSoundFile, TM activeTM, IConfiguration config) : base(audiometer, playSoundFile, null) {
            this.activeTM = activeTM;
            // Config is assigned here because the base constructor is not given it.
            this.Config = config;
        }

        protected internal override void Execute() {
            if (this.activeTM != TM.Speech) {
                return;
            }

            // A FileNotFoundException from any step is caught and ignored. Changes made before it,
            // such as PlayToEndOfStream, stay in place.
            try
            {
                PlaySoundFile playSoundFile = this.TheNewValue;

                // State values other than Run, Stop and Pause match no case and change nothing.
                switch (playSoundFile.State) {
                    // Play-to-end is turned on only when word lists are in use and the word list
                    // mode is FixedSpeech, and off in every other case.
                    case MeasurementState.Run:
                        ((IMeasurementDevice)Audiometer).AudSoundControl.PlayToEndOfStream =
                         this.Config.RuntimeState.UsingWordLists && this.Config.SpeechMeasurementSettings.WordListMode == WordListMode.FixedSpeech;

                        // When word lists are used for live voice, no playback starts, but the
                        // presenter update below still runs.
                        if (Config.RuntimeState.WordListForLiveVoice == false) {
                            // A player that is already running is started again only in
                            // FixedSpeech mode. Otherwise, Run while running leaves it as it is.
                            if (((IMeasurementDevice)Audiometer).AudSoundControl.State != PlayState.Running ||
                                        this.Config.SpeechMeasurementSettings.WordListMode == WordListMode.FixedSpeech) {
                                // Start and duration both at Int32.MinValue mean no range is
                                // given. Any other pair is passed on as the range to play.
                                if (playSoundFile.StartPosition == Int32.MinValue && playSoundFile.Duration == Int32.MinValue) {
                                    ((IMeasurementDevice)Audiometer).AudSoundControl.Play();
                                } else {
                                    ((IMeasurementDevice)Audiometer).AudSoundControl.Play(playSoundFile.StartPosition, playSoundFile.Duration);
                                }
                            }
                        }
                        Audiometer.ChangeMeasurementSetting(MeasurementSettingsChange.WordListPresenter);
                        break;
                    case MeasurementState.Stop:
                        if (((IMeasurementDevice)Audiometer).AudSoundControl.PlayToEndOfStream) {
                            ((IMeasurementDevice)Audiometer).AudSoundControl.PlayToEndOfStream = false;
                        }
                        // Stop is sent only when the player is not already stopped, so repeated
                        // Stop commands make no extra player call.
                        if (((IMeasurementDevice)Audiometer).AudSoundControl.State != PlayState.Stopped) {
                            ((IMeasurementDevice)Audiometer).AudSoundControl.Stop(false);
                        }
                        break;
                    case MeasurementState.Pause:
                        if (((IMeasurementDevice)Audiometer).AudSoundControl.PlayToEndOfStream) {
                            ((IMeasurementDevice)Audiometer).AudSoundControl.PlayToEndOfStream = false;
                        }
                        // Pause is sent only when the player is not already paused.
                        if (((IMeasurementDevice)Audiometer).AudSoundControl.State != PlayState.Paused) {
                            ((IMeasurementDevice)Audiometer).AudSoundControl.Pause();
                        }
                        break;
                }
            }
            catch (System.IO.FileNotFoundException) {}
        }
    }
}
