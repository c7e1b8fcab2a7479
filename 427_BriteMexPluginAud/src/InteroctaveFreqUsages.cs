using System;

namespace BriteMex.Plugin.Aud
{
    /// <summary>Describes inter octave frequency usage.</summary>
    [Flags]
    public enum InteroctaveFreqUsages
    {
        /// <summary>Use none.</summary>
        UseNone = 0,
        /// <summary>Use 750Hz interval.</summary>
        Use750Hz = 0x1,
        /// <summary>Use 1500Hz interval.</summary>
        Use1500Hz = 0x2,
        /// <summary>Use 3000Hz interval.</summary>
        Use3000Hz = 0x4,
        /// <summary>Use 6000Hz interval.</summary>
        Use6000Hz = 0x8,
        /// <summary>Use them all</summary>
        UseThemAll = 0xF,
        // names the configuration uses
        Bit2 = Use750Hz, Bit3 = Use1500Hz, Bit4 = Use3000Hz, Bit5 = Use6000Hz
    }
}
