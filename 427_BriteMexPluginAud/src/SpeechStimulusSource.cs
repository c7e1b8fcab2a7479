using System.ComponentModel;

namespace BriteMex.Plugin.Aud
{
    /// <summary> Speech Stimulus Sources enumeration</summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum SpeechStimulusSource
    {
        /// <summary>Channel A - Nominal Level</summary>
        SourceA,

        /// <summary>Channel B - High Level</summary>
        SourceB,

        // name the input number conversion uses for the member above
        Input1 = SourceA
    };
}
