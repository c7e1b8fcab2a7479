using System.ComponentModel;

namespace BriteMex.Plugin.Aud
{
    /// <summary>Defines the types of SNR available for display</summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum SnrMode
    {
        /// <summary>SNR values are off.</summary>
        Off,

        /// <summary>Allow manual changing of SNR values</summary>
        Manual,

        /// <summary>Automatically set SNR values to tone threshold + set point</summary>
        Automatic,

        // name the measurement condition uses for Manual
        On = Manual,
        // names the configuration defaults use
        IgnoreSNR = Off,
		// name 235's unit-test factory uses
		SNR_Speech_Noise = 3,
        // names the Itera/Xeta driver (418) uses
        Database = 20480,
        // names 423 uses (other version)
        DOWN = 12288, NoNoise = 12289, UP = 12290,
        // names 433's speech tables and views use (other version): in quiet is no SNR; the others have no counterpart
        Quiet = Off, Constant = 22717, Averaged = 22718, SRT = 22719, TextAudiometry = 22720,
        // names 431's speech print objects use for no SNR
        None = Off, NonSnr = Off
    }
}
