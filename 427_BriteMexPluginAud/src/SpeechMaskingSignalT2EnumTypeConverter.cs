/*
 * An Enumx converter that hides seven Signal values; unlike the speech stimulus converter, it
 * leaves SpeechNoise visible.
 */
using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Aud
{
    public class SpeechMaskingSignalT2EnumTypeConverter : EnumTypeConverter
    {
        private SpeechMaskingSignalT2EnumTypeConverter()
            : base(typeof(Enumx))
        {
            this.Hide(Signal.Tone);
            this.Hide(Signal.Warble);
            this.Hide(Signal.NBN_Masking);
            this.Hide(Signal.NBN_Stimulus);            
            this.Hide(Signal.WhiteNoise);
            this.Hide(Signal.TEN);
            this.Hide(Signal.ISTS);
        }

        /// <summary>
        /// The constructor is private, so code in the assembly obtains instances here; every call
        /// returns a new one.
        /// </summary>
        internal static SpeechMaskingSignalT2EnumTypeConverter GetConverter()
        {
            return new SpeechMaskingSignalT2EnumTypeConverter();
        }
    }
}
