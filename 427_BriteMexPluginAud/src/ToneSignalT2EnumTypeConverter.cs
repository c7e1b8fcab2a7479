/*
 * An Enumx converter that hides Mic, SourceA, SourceB, NBN_Masking, SpeechNoise, WhiteNoise and
 * ISTS, and hides TEN as well unless a feature license allows it.
 */
using NorsaVel.BinarySerializer;
using BriteMex.LowLevelUtility;
using BriteMex.License;

namespace BriteMex.Plugin.Aud
{
    public class ToneSignalT2EnumTypeConverter : EnumTypeConverter
    {
        private ToneSignalT2EnumTypeConverter()
            : base(typeof(Enumx))
        {
            this.Hide(Signal.Mic);
            this.Hide(Signal.SourceA);
            this.Hide(Signal.SourceB);
            this.Hide(Signal.NBN_Masking);
            this.Hide(Signal.SpeechNoise);
            this.Hide(Signal.WhiteNoise);
            // The license is checked once, at construction, so an existing instance keeps its TEN
            // choice; any result other than true hides TEN.
            if (LazySingletonBase<FeatureLicenseControl>.Instance.IsFeatureEnabled(ControledFeatures.ENDBOSModule) != true)
            {
                this.Hide(Signal.TEN);
            }
            this.Hide(Signal.ISTS);
        }
    }
}
