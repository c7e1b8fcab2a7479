namespace BriteMex.Plugin.Aud.UI {
    using BriteMex.Plugin.Aud.Data.Configuration;
    using BriteMex.Plugin.Aud.Logic;

    /// <summary>
    /// Used to change the stimulus level and the masking level.
    /// </summary>
    internal class WordSettingsChange: CPCommandBase<WordSettings> {
        /// <summary>
        /// Initializes a new instance of the <see cref="WordSettingsChange"/> class. 
        /// Create speech command that sets new speech settings.
        /// </summary>
        /// <param name="audiometer">Audiometer.</param>  
        /// <param name="change">The input that will change the settings.</param>
        /// <param name="config">Configuration.</param>       
        internal WordSettingsChange(IAudioDevice audiometer, WordSettings change, IConfiguration config) : base(audiometer, change, null, config) { }
        
        /// <summary>
        /// Only executable while word lists are in use.
        /// </summary>
        protected internal override bool CanExecute {
            // Both the word list mode and the base conditions must hold, so this command does
            // nothing while word lists are off.
            get {
                return Config.RuntimeState.UsingWordLists && base.CanExecute;
            }
        }

        protected override MeasurementSettings GetMeasurementSettings() {
            var outputSettings = new MeasurementSettings(false);

            IMeasurementSettings currentSettings;
            Audiometer.GetMeasurementSettings(out currentSettings);

            // If the device plays speech from file, select the word list source
            // that matches the stimulus and update the settings of the device accordingly.
            if (currentSettings.MeasCond.SoundSourceSelection == SoundSource.File) {
                // Any stimulus other than contralateral plays from word list channel 1; contralateral plays
                // from channel 2.
                SpeechStimulusSource newWordSource = this.TheNewValue.Stimulus != EarStates.Contralateral ? 
                    SpeechStimulusSource.WordListChannel1 : SpeechStimulusSource.WordListChannel2;

                outputSettings.MeasCond.SpeechStimulusSourceSelection = newWordSource;
            }

            // Contralateral stimulus uses the channel 2 word signal and every other stimulus uses
            // channel 1; the other word signal becomes forbidden.
            Signal allowedSignal = this.TheNewValue.Stimulus == EarStates.Contralateral ?
                                        Signal.Talk2SignalWordsChannel2 : Signal.Talk2SignalWordsChannel1;

            Signal forbiddenSignal = allowedSignal == Signal.Talk2SignalWordsChannel2 ?
                Signal.Talk2SignalWordsChannel1 : Signal.Talk2SignalWordsChannel2;
            
            // Check if the dual-channel mode is Word list, the mask is on, and stimulus is on channel 1,
            // which would not be possible when having a parallel word list.
            if (this.TheNewValue.Masking == EarStates.Ipsilateral) {
                
                // Both channels are checked with no shortcut, so each one holding the forbidden
                // signal is corrected in the same settings object.
                bool ch1Changed = CorrectForbiddenSignal(currentSettings, Channel.Channel1, allowedSignal, forbiddenSignal, outputSettings);
                bool ch2Changed = CorrectForbiddenSignal(currentSettings, Channel.Channel2, allowedSignal, forbiddenSignal, outputSettings);

                // Null is returned when neither channel held the forbidden signal, so the device
                // is left as it is.
                if (!ch1Changed && !ch2Changed) {
                    return null;
                }
                return outputSettings;
            }

            // With masking not ipsilateral, only channel 2 decides whether channel 2 must be
            // switched to the allowed word signal.
            Signal maskSignal = MeasurementSettingsHelper.GetValueSignal(currentSettings, Channel.Channel2);
            // If masking was on, but no noise is selected, or we see no noise on channel 2, make sure we select
            // a NAT word list noise.
            if (maskSignal == forbiddenSignal || maskSignal == Signal.NoiseOn || maskSignal == Signal.NoiseOff) {
                // The allowed signal is written to channel 2, the channel that was tested.
                MeasurementSettingsHelper.
                    SetDeviceSignalChanged(outputSettings, allowedSignal, Config.SpeechMeasurementSettings.SoundSourceSelection, Channel.Channel2, TM.Speech, this.Config, Audiometer);
                return outputSettings;
            }

            // If the settings didn't require any change, return null.
            return null;
        }

        /// <summary>
        /// Returns true only when the channel held the forbidden signal and was switched to the
        /// allowed one in the output settings.
        /// </summary>
        private bool CorrectForbiddenSignal(
            IMeasurementSettings inputMeasSettings,
            Channel inputChannel, 
            Signal theAllowedSignal, 
            Signal theForbiddenSignal, 
            MeasurementSettings outputMeasSettings) {
            if (MeasurementSettingsHelper.GetValueSignal(inputMeasSettings, inputChannel) == theForbiddenSignal) {
                MeasurementSettingsHelper.
                    SetDeviceSignalChanged(outputMeasSettings, theAllowedSignal, Config.SpeechMeasurementSettings.SoundSourceSelection, inputChannel, TM.Speech, this.Config, Audiometer);
                return true;
            }
            return false;
        }
    }
}
