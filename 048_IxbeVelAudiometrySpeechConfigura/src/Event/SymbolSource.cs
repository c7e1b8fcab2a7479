/*
 * Names where speech symbol definitions come from; Default is an alias of FileSystem.
 */
namespace IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Event
{
    using System.Runtime.Serialization;

    [DataContract]
    public enum SymbolSource
    {
        [EnumMember]
        FileSystem,
        [EnumMember]
        External,
        // names the speech configuration model (304) uses
        Default = FileSystem
    }
}
