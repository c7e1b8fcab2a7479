/*
 * Holds two Enumx converters for Signal; the tone one hides Mic, SourceA, SourceB, SpeechNoise and
 * ISTS.
 */
using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Aud
{
    public class ToneSignalEnumTypeConverter : EnumTypeConverter
    {
        private ToneSignalEnumTypeConverter()
            : base(typeof(Enumx))
        {
            this.Hide(Signal.Mic);
            this.Hide(Signal.SourceA);
            this.Hide(Signal.SourceB);
            this.Hide(Signal.SpeechNoise);
            this.Hide(Signal.ISTS);
        }
    }

    /// <summary>
    /// Hides the same Signal values as the tone converter except Mic, which stays visible here.
    /// </summary>
    public class PediatricSignalEnumTypeConverter : EnumTypeConverter
    {
        private PediatricSignalEnumTypeConverter()
            : base(typeof(Enumx))
        {
            this.Hide(Signal.SourceA);
            this.Hide(Signal.SourceB);
            this.Hide(Signal.SpeechNoise);
            this.Hide(Signal.ISTS);
        }
    }
}
