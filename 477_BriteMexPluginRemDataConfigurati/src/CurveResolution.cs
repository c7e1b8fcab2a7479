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
    }
}
