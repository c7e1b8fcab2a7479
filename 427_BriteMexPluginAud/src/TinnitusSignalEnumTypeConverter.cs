/*
 * Unlike most of its sibling converters, this one is built on Enum2x; it hides Mic, SourceA,
 * SourceB, SpeechNoise, TEN and ISTS.
 */
namespace BriteMex.Plugin.Aud
{
    using NorsaVel.BinarySerializer;

    public class TinnitusSignalEnumTypeConverter : EnumTypeConverter
    {
        private TinnitusSignalEnumTypeConverter()
            : base(typeof(Enum2x))            
        {
            this.Hide(Signal.Mic);
            this.Hide(Signal.SourceA);
            this.Hide(Signal.SourceB);
            this.Hide(Signal.SpeechNoise);
            this.Hide(Signal.TEN);
            this.Hide(Signal.ISTS);

        }
    }
}
