namespace BriteMex.Plugin.Rem.Data.Configuration
{
    using System.ComponentModel;
    using System.Xml.Serialization;

    using BriteMex.Plugin.Rem.DataTypes;

    /// <summary>Displayed resolution of the calculated target compression ratio presentation</summary>
    [XmlType(Namespace = "BriteMex.Plugin.Rem.Data.Configuration")]
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum CompressionRatioResolution
    {
        /// <summary>Each input level point is rounded to nearest one third octave</summary>
        One3rdOctave,

        /// <summary>Each input level point is rounded to nearest octave</summary>
        OneOctave,

        // The resolutions the Pmm reporting configuration (350) parses; no counterpart
        Integer = 49152,
        HalfDecimal = 49153,
        // the REM graph's (494) resolutions: the octave labels (21-to-7 reference curves,
        // one label in three); the T-bar has no counterpart
        RIXToR21 = OneOctave,
        TBar = 49665,
    }
}
