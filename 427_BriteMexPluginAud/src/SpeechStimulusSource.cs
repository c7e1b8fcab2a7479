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

        // names the input number conversion and the configuration use for SourceA
        Input1 = SourceA,
        // names the configuration uses
        Default = SourceA,
        // names the configuration defaults use
        Internal = SourceA,
        // names 423 uses (other version): the default source every test but speech resets to
        Lou1 = SourceA,
        // names 433's speech test input uses
        A = SourceA, B = SourceB,
        // names 432 uses (other version): the word list channels of a speech file, no counterpart
        WordListChannel1 = 28672, WordListChannel2 = 28673,
        // the main CD input 432's speech defaults select (the first source)
        MainCd = SourceA
    };
}
