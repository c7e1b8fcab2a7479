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
    };
}
