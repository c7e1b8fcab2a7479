using System.Linq;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Enumeration representing the background noise (NBN) standard
    /// </summary>
    public enum MpanlStandard
    {
        /// <summary>
        /// Undefined
        /// </summary>
        Unknown,

        /// <summary>
        /// ANSI S3.1-1999 (R2003)[2]
        /// NOTE: Noah/SPIRIT is equal to the ANSI S3.1-1999 (R2003) standard while using additions from ISO 8253-1.
        /// The version from ISO 8253-1 (4.1) was used until Noah 4.74.x.
        /// For the MEM dBHL-level correction, the ISO 8253-1:1998 are used.
        /// </summary>
        ANSI_S3_1_1999,

        /// <summary>
        /// ISO 8253-1:2010[3]
        /// NOTE: Noah/SIRIT is equal to the ISO 8253-1:1998( with corrections ) standard.
        /// For the MEM dBHL-level correction, the ISO 8253-1:1998 are used.
        /// </summary>
        ISO_8253_1_2010,

        /// <summary>Hearsafe</summary>
        Hearsafe,

        // names the converters and the noise handler use for the members above
        ANSI3_1_1999 = ANSI_S3_1_1999,
        Ansi = ANSI_S3_1_1999,
        ISO8253_1_2010 = ISO_8253_1_2010
    };

}
