using System.ComponentModel;

namespace BriteMex.Plugin.Aud
{
    /// <summary>Microphone selection.</summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum MicrophoneSelection
    {
        /// <summary>Table</summary>
        Table,

        /// <summary>Headset</summary>
        Headset,
        // names the configuration defaults use
        ActivePatient = Table,
        // names of the version 424 uses: the desktop microphone is the table one
        Desktop = Table,
        // names 423 uses (other version)
        Faster = 12289, Slower = 12290,
        // names 433's monitor levels use
        HeadsetMicrophone = Headset, DesktopMicrophone = Desktop,
        // names 432 uses (other version): the headset microphone switched on, as its caller says
        MicrophoneOn = Headset
    };
}
