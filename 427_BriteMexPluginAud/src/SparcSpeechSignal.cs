using System.ComponentModel;

namespace BriteMex.Plugin.Aud
{
    /// <summary>SparcSpeechSignal enum represents the type of SparcSpeechStimulus</summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum SparcSpeechSignal
    {
        /// <summary>MicSwn type of measurement </summary>
        MicSwn,

        /// <summary>SourceASwn type of measurement </summary>
        SourceASwn,

        /// <summary>SourceBSwn type of measurement </summary>
        SourceBSwn,

        /// <summary>SourceASourceB type of measurement </summary>
        SourceASourceB,

        /// <summary>SourceBSourceA type of measurement</summary>
        SourceBSourceA,

        /// <summary>SourceASourceA type of measurement</summary>
        SourceASourceA,

        /// <summary>SourceBSourceB type of measurement</summary>
        SourceBSourceB,

        /// <summary>MicMic type of measurement</summary>
        MicMic,
        // names of the version 424 uses
        LeftRight_Diotic_File = 12288, LeftRight_Diotic_Microphone = 12289, LeftRight_Diotic_Multichannel = 12290, Microphone_File = 12291, Microphone_Multichannel = 12292, Multichannel = 12293, Multichannel_Microphone = 12294, Noise_Noise = 12295,
        // names 433's speech test input uses; a single source (Mic, A, B) is the source with
        // speech-weighted noise, as the three *Swn members are the only single-source ones
        Mic = MicSwn, AC_BC = MicMic, A = SourceASwn, A1_A2 = SourceASourceA, A1_B2 = SourceASourceB,
        B = SourceBSwn, B1_A2 = SourceBSourceA, B1_B2 = SourceBSourceB
    };
}
