/*
 * Turns an input-condition choice into settings that assign only the channel 1 signal type. Tone
 * input maps to a non-linguistic signal. Any other input uses the configured speech sound source
 * to pick live voice, CD live voice or talker.
 */
namespace BriteMex.Plugin.Aud.UI {
    using BriteMex.Data.Audiogram;
    using AudCommon = BriteMex.Data.Audiogram.AudCommon;
    using BriteMex.Plugin.Aud.Data.Configuration;
    using BriteMex.Plugin.Aud.Logic;

    internal class InputConditionSelection : CPCommandBase<object> {

        /// <summary>
        /// Initializes a new instance of the <see cref="InputConditionSelection"/> class. 
        /// Create speech command that sets new speech settings.
        /// </summary>
        /// <param name="audiometer">Audiometer.</param>
        /// <param name="change">The input that will change the settings.</param>
        /// <param name="config">Configuration.</param>
        internal InputConditionSelection(IAudioDevice audiometer, object change, IConfiguration config) 
            : base(audiometer, change, null, config) { }

        /// <summary>
        /// TheNewValue is cast to InputCondition, so a boxed value of another type throws
        /// InvalidCastException.
        /// </summary>
        protected override MeasurementSettings GetMeasurementSettings() {
            AudCommon.TSignalType signalType;

            if ((InputCondition)this.TheNewValue == InputCondition.Tone) {
                signalType = AudCommon.TSignalType.tstNonLinguistic;
            } else if (this.Config.SpeechMeasurementSettings.SoundSourceSelection == SoundSource.File) {
                signalType = AudCommon.TSignalType.tstLiveVoice;
            } else if (this.Config.SpeechMeasurementSettings.SoundSourceSelection == SoundSource.CD) {
                signalType = AudCommon.TSignalType.tstLiveVoiceCD;
            } else {
                // Any sound source other than File or CD, such as LineIn, falls through to talker.
                signalType = AudCommon.TSignalType.tstTalker;
            }

            // Only SignalType1 is assigned here, and the rest of the object stays as the
            // constructor leaves it.
            return new MeasurementSettings(false) {
                MeasCond = {
                    SignalType1 = signalType
                }
            };
        }
    }
}
