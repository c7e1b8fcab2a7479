namespace BriteMex.Plugin.Rem.Data.Configuration
{
    using System.ComponentModel;
    using System.Xml.Serialization;

    using BriteMex.Plugin.Rem.DataTypes;

    /// <summary>Resolution of the target presentation</summary>
    [XmlType(Namespace = "BriteMex.Plugin.Rem.Data.Configuration")]
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum CurveResolution
    {
        /// <summary>Each octave shall be displayed with 3 points only</summary>
        Show3PointsPerOctave,

        /// <summary>Each octave shall be displayed with 24 points</summary>
        Show24PointsPerOctave,
        // the REM service interface's (489) names: the high (24 points per octave) resolution
        High = Show24PointsPerOctave,
        // the REM process's (500) name of the high resolution
        High_161 = Show24PointsPerOctave,
    }
}
