/*
 * An Enumx converter that hides eight Signal values, including SpeechNoise, which the speech
 * masking converter leaves visible.
 */
using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Aud
{
    public class SpeechStimulusSignalT2EnumTypeConverter : EnumTypeConverter
    {
        private SpeechStimulusSignalT2EnumTypeConverter()
            : base(typeof(Enumx))
        {
            this.Hide(Signal.Tone);
            this.Hide(Signal.Warble);
            this.Hide(Signal.NBN_Masking);
            this.Hide(Signal.NBN_Stimulus);
            this.Hide(Signal.SpeechNoise);
            this.Hide(Signal.WhiteNoise);
            this.Hide(Signal.TEN);
            this.Hide(Signal.ISTS);
        }

        /// <summary>
        /// Gives code in the assembly a way past the private constructor; every call builds a new
        /// instance.
        /// </summary>
        internal static SpeechStimulusSignalT2EnumTypeConverter GetConverter()
        {
            return new SpeechStimulusSignalT2EnumTypeConverter();
        }
    }
}
